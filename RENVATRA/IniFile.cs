/*
 * Holds INI data in memory as section-to-property-to-value dictionaries, read from the path at
 * construction and written back by Save. Getters return the default, and log to DebugLog, when a
 * section or property is missing; the typed getters also return it when parsing fails. Setters add
 * or overwrite a value, mark the data changed and raise PropertyAdded or PropertyChanged, saving
 * first when SaveOnChange is set. Load goes through the indexer setter, with events and change
 * tracking muted by suppressEvent. Multi-strings are stored as one value joined by "||".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;

namespace RENVATRA
{
	/// <summary>
	/// This is a way to store and retrieve section-property values from plain text INI files
	/// </summary>
	public class IniFile
	{
		/// <summary>
		/// The default string comparer is used, so section and property names are case-sensitive.
		/// </summary>
		private Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>();
		private string path;
		/// <summary>
		/// Set to true only by Revert's reload, so values read from disk then raise no events, set
		/// no change flag and trigger no save.
		/// </summary>
		private bool suppressEvent = false;
		private bool hasChanges = false;
		private bool saveOnChange = false;

		#region Properties
		public bool SaveOnChange
		{
			get { return saveOnChange; }
			set { saveOnChange = value; }
		} // bool SaveOnChange
		#endregion

		#region Indexers

		public string this[string section, string property]
		{
			// A missing entry reads as an empty string, and the miss is logged.
			get { return this.GetString(section, property, ""); }
			set { this.SetString(section, property, value); }
		} //string this[section, property]
		#endregion Indexers


		/// <summary>
		/// If no file exists the data starts empty, and the first Save after a value is set creates
		/// the file.
		/// </summary>
		public IniFile(string path)
		{
			this.path = path;

			if (File.Exists(this.path))
			{ this.Load(false); }
		} //IniFile()

		#region Getters

		/// <summary>
		/// Extracts the value for the specified section-property combo.
		/// </summary>
		/// <param name="section">The section containing the property.</param>
		/// <param name="property">The <i>property</i> containing the value to extract.</param>
		public string GetString(string section, string property, string defaultValue)
		{
			if (sections.ContainsKey(section))
			{
				Dictionary<string, string> properties = sections[section];
				if (properties.ContainsKey(property))
				{
					return properties[property];
				}
				else
				{
					DebugLog.WriteLine("IniFile.GetPropertyValue( " + property + " ): Property not found.");
					return defaultValue;
				}
			}
			else
			{
				DebugLog.WriteLine("IniFile.GetPropertyValue( " + property + " ): Section not found: '" + section + "'.");
				return defaultValue;
			}
		} //string GetString( section, property, default )
		public bool GetBool(string section, string property, bool defaultValue)
		{
			bool result;
			// The default is passed as text and parsed back. bool.ToString gives "True" or
			// "False", and TryParse accepts either case.
			string settingValue = GetString(section, property, defaultValue.ToString());
			if (!bool.TryParse(settingValue, out result))
			{ return defaultValue; }
			else
			{ return result; }
		} //bool GetBool( section, property, default )
		public int GetInt(string section, string property, int defaultValue)
		{
			int result;
			string settingValue = GetString(section, property, defaultValue.ToString());
			if (!int.TryParse(settingValue, out result))
			{ return defaultValue; }
			else
			{ return result; }
		} //int GetInt( section, property, default )
		public string[] GetMultiString(string section, string property, string[] defaultValue)
		{
			// The default is joined with "||" and then split again, so {"a","b"} comes back
			// unchanged, but an empty default array comes back as one empty string.
			string result = GetString(section, property, CompressStrings(defaultValue));
			return ExplodeStrings(result);
		} // string[] GetMultiString( section, property, default )
		#endregion

		#region Setters
		public void SetString(string section, string property, string value)
		{
			if (!sections.ContainsKey(section))
			{
				sections.Add(section, new Dictionary<string, string>());
			}
			Dictionary<string, string> properties = sections[section];
			// Setting a value equal to the stored one does nothing: no flag, no save and no event.
			if (!properties.ContainsKey(property))
			{
				properties.Add(property, value);
				if (!this.suppressEvent)
				{
					hasChanges = true;
					// The save runs before the event is raised, so handlers find the file already
					// written.
					if (SaveOnChange)
					{ Save(); }
					OnPropertyAdded(new PropertyChangedEventArgs(this, section, property));
				}
			}
			else if (properties[property] != value)
			{
				properties[property] = value;
				if (!this.suppressEvent)
				{
					hasChanges = true;
					if (SaveOnChange)
					{ Save(); }
					OnPropertyChanged(new PropertyChangedEventArgs(this, section, property));
				}
			}
		} //void SetString( section, property, value )
		public void SetBool(string section, string property, bool value)
		{ SetString(section, property, value.ToString()); }
		public void SetInt(string section, string property, int value)
		{ SetString(section, property, value.ToString()); }
		public void SetMultiString(string section, string property, string[] value)
		{ SetString(section, property, CompressStrings(value)); }
		#endregion

		public bool HasChanges
		{
			get { return hasChanges; }
		} // bool HasChanges

		public bool Contains(string section, string property)
		{
			if (!sections.ContainsKey(section))
			{ return false; }
			Dictionary<string, string> properties = sections[section];
			return properties.ContainsKey(property);
		} //bool Contains( section, property )

		public void Revert()
		{
			this.Load(true);
		} //void Revert()

		public void Save()
		{
			// When nothing has changed, the file is not rewritten.
			if (!HasChanges)
			{ return; } // nothing changed, no reason to sllllooooowly write the file again

			try
			{
				StringBuilder fileContents = new StringBuilder();
				// Sections are written in dictionary order, each followed by a blank line. Values
				// are written as they are, with no escaping.
				foreach (string section in sections.Keys)
				{
					fileContents.AppendFormat("[{0}]\r\n", section);
					foreach (string property in sections[section].Keys)
					{ fileContents.AppendFormat("{0}={1}\r\n", property, sections[section][property]); }
					fileContents.AppendLine();
				}
				File.WriteAllText(path, fileContents.ToString());
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("IniFile.Save: " + ex.Message);
				DebugLog.WriteLine(ex.StackTrace);
			}
			// The flag is cleared even if the write threw, so later Save calls do nothing until
			// another value changes.
			hasChanges = false;
		} //void Save()

		#region Events
		private void Load(bool suppressEvent)
		{
			// Revert passes true and the constructor passes false; finally resets the flag either
			// way. Entries already in memory are not cleared, so entries missing from the file
			// stay after a reload.
			this.suppressEvent = suppressEvent;
			try
			{

			string[] lines = File.ReadAllLines(this.path);
			int propertyIndex;
			string line;
			string property;
			string section = "";

			foreach (string line2 in lines)
			{
				propertyIndex = line2.IndexOf('=');
				// Only an '=' after the first character makes a property line. The value is
				// everything after the first '=', so "a=b=c" gives property "a" with value "b=c",
				// and neither part is trimmed.
				if (propertyIndex > 0)
				{
					property = line2.Substring(0, propertyIndex);
					this[section, property] = line2.Substring(propertyIndex + 1);
				}
				else
				{
					// Any other line becomes a section name once it is trimmed and its brackets
					// removed, and blank lines keep the current section. Properties that come
					// before any header go under the initial unnamed section.
					line = line2.Trim();
					line = line.Replace("[", "");
					line = line.Replace("]", "");
					if (line.Length > 0)
					{ section = line; }
				}
			}
			hasChanges = false;

			}
			finally
			{
				this.suppressEvent = false;
			}
		} //void Load()

		public event PropertyChangedEventHandler PropertyAdded;
		protected virtual void OnPropertyAdded(PropertyChangedEventArgs e)
		{
			if (PropertyAdded != null)
			{ PropertyAdded(this, e); }
		} //void OnPropertyAdded( PropertyChangedEventArgs )

		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{ PropertyChanged(this, e); }
		} //void OnPropertyChanged( PropertyChangedEventArgs )

		#endregion Events

		#region Commpressing and expanding multi-strings

		private string[] ExplodeStrings(string value)
		{
			// Empty entries are kept, so "a||||b" splits into three parts with an empty one in the
			// middle.
			string[] result = value.Split(
				new string[] { "||" }, System.StringSplitOptions.None);
			return result;
		}

		private string CompressStrings(string[] value)
		{
			string next;
			string result = "";
			string separator = "";
			// Every element after the first is prefixed with "||", and an element that itself
			// contains "||" is split apart again when read.
			for (int index = 0; index < value.Length; index++)
			{
				next = value[index];
				result += separator + next;
				separator = "||";
			}
			return result;
		}

		#endregion Commpressing and expanding multi-strings

	} //class IniFile
}
