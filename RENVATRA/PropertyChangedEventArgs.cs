using System;

namespace RENVATRA
{
	/// <summary>
	/// custom event args, so any event handlers for PropertyChanged can know the property, section, and file being played with
	/// </summary>
	public sealed class PropertyChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Names the file, section and property involved so one handler can serve several IniFile
		/// instances.
		/// </summary>
		private IniFile iniFile;
		private string section;
		private string property;

		public PropertyChangedEventArgs(IniFile iniFile, string section, string property)
		{
			this.iniFile = iniFile;
			this.section = section;
			this.property = property;
		}

		#region Properties
		public IniFile IniFile
		{
			get { return iniFile; }
		}
		public string Section
		{
			get { return section; }
		}
		public string Property
		{
			get { return property; }
		}
		#endregion
	}
}
