// Owner: hymnody
using System;
using System.ComponentModel;
using System.Globalization;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// Shows a key in a property grid in its written form ("F#", "Bbm") and reads it back from
	/// that form; the keys are offered as a list.
	/// </summary>
	public sealed class KeySignatureConverter : EnumConverter
	{
		public KeySignatureConverter()
			: base(typeof(KeySignature))
		{
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
				return Globals.StringToKeySignature((string)value);
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is KeySignature)
				return Globals.KeySignatureToString((KeySignature)value);
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
