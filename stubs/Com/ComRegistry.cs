// Stands in for COM's registry of classes, which Mono does not have (its Type.GetTypeFromProgID throws
// NotImplementedException): a ProgID names the loaded class that carries it in a [ProgId] attribute,
// as registering a class would have named it.
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace LANROTOR
{
	public static class ComRegistry
	{
		/// <summary>
		/// The loaded class whose [ProgId] is progID (without regard to case, as COM compares
		/// them), or null when no loaded class has it.
		/// </summary>
		public static Type GetTypeFromProgID(string progID)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type type in types)
				{
					if (type == null || !type.IsClass || !type.IsDefined(typeof(ProgIdAttribute), false))
						continue;
					ProgIdAttribute attribute = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute), false);
					if (string.Equals(attribute.Value, progID, StringComparison.OrdinalIgnoreCase))
						return type;
				}
			}
			return null;
		}
	}
}
