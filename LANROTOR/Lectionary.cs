using System;
using System.Text;

namespace LANROTOR
{
	using LANROTOR.Recordsets;

	/// <summary>
	/// This LANROTOR.Lectionary object provides the user with direct, comprehensive programatic access to the 
	/// databases of the LANROTOR Lectionary module.  The purpose of this class is to hide the details of this 
	/// particular module from the other modules and the external user, allowing this module, encapsulated 
	/// as this class, to be used with minimal knowledge of how it is implemented.
	/// </summary>
	/// <remarks>
	/// Lectionary objects 
	/// would not typically be created, but instead retrieved from a LectionaryCollection, accessed statically with 
	/// the GetLectionaries method.  This collection ultimate insures that only one instance of this object will be  
	/// created for use throughout the entire program.  The programmer must remember that the LANROTOR user has the 
	/// ability to delete a Lectionary at any time through the Module Manager utility.
	/// </remarks>
	/// <seealso cref="LectionaryCollection"/>
	public sealed class Lectionary : Module
	{
		static LectionaryCollection lectionaries;
		HymnalCollection hymnals;

		Holidays holidays;
		Propers propers;
		Suggestions suggestions;
		ModuleProperties properties;
		
		/// <summary>A protected constructor that creates an object of this class.
		/// </summary>
		/// <exception cref="ModuleException">This exception is thrown when the metadata and data files for all LANROTOR modules 
		/// fail to pass various integrity check, if the the user did not provide both a copyright and license key, or 
		/// if the module's data simply cannot be read.</exception>
		protected internal Lectionary(string dataPath, string username, string name, HymnalCollection hymnals, ModuleOpenMode openMode):base(dataPath, username, @"Lectionaries\", name, openMode)
		{
			this.hymnals = hymnals;
			holidays = new Holidays(this);
			propers = new Propers(this);
			suggestions = new Suggestions(this);
			properties = new ModuleProperties(this);
		}
		/// <summary>Provides read-only access to the HymnalCollection owned by the Library that owns this Lectionary.
		/// </summary>
		public HymnalCollection Hymnals
		{
			get{return hymnals;}
		}
		/// <summary>The length of the series for this lectionary.
		/// </summary>
		public int SeriesLength
		{
			get
			{
				// The property is stored as UTF-8 text. A missing or non-numeric value falls back
				// to the lectionary's name, and that value is written back so later reads parse
				// directly.
				byte[] data = Properties["SeriesLength"];
				string str = Encoding.UTF8.GetString(data);
				int length;
				if(int.TryParse(str, out length))
				{
					return length;
				}
				switch(Name)
				{
					case "One-Year":
						SeriesLength = 1;
						return 1;
					case "Three-Year":
						SeriesLength = 3;
						return 3;
					default:
						// Any name other than One-Year or Three-Year, with no stored length,
						// throws here.
						throw new Exception("Unrecognized Lectionary Name");
				}
			}
			set
			{
				byte[] data = Encoding.UTF8.GetBytes(value.ToString());
				Properties["SeriesLength"] = data;
			}
		}
		/// <summary>Year 1 of the series which defines year indexes.
		/// </summary>
		public int YearOne
		{
			get
			{
				string str = Encoding.UTF8.GetString(Properties["year"]);
				if(str.Length == 0)
				{
					int year = DateTime.Today.Year;
					YearOne = year;
					return year;
				}
				return int.Parse(str);
			}
			set
			{
				Properties["year"] = Encoding.UTF8.GetBytes(value.ToString());
			}
		}
		/// <summary>Gets the index of the current year based on the lectionary's series length and the 
		/// year the lectionary was opened by the user.
		/// </summary>
		/// <returns></returns>
		public int GetIndexForDate()
		{
			return GetIndexForDate(DateTime.Today);
		}
		/// <summary>Gets the lectionary year index of a date.
		/// </summary>
		/// <param name="date"></param>
		/// <returns></returns>
		public int GetIndexForDate(DateTime date)
		{
			// time keeping
			Year seriesStartYear = new Year(YearOne);
			Year year = new Year(date.Year);
			int diff = year.year-seriesStartYear.year;
			// Dates before Advent One belong to the church year that began the previous Advent, so
			// they count one year less.
			if(date.Ticks < year.AdventOne.Ticks ) 
			{ 
				diff--;
			}
			// arithmetic bounds checking
			int serLength = SeriesLength;
			while(diff < 0) diff += serLength;
			while(diff >= serLength) diff-=serLength;
			return diff;
		}
		/// <summary>Provides access to the collection of holidays for this lectionary.  If the
		/// lectionary is not open, then the lectionary will be opened at this time.
		/// </summary>
		/// <value>A Holidays object.</value>
		public Holidays Holidays
		{
			// The recordset is opened lazily on first access and kept open for later calls.
			get{if(!holidays.IsOpen)holidays.Open();return holidays;}
		}
		/// <summary>Provides access to all the propers, or readings, for this lectionary.  If the
		/// lectionary is not open, then the lectionary will be opened at this time.
		/// </summary>
		/// <value>A Propers object.</value>
		public Propers Propers
		{
			get{if(!propers.IsOpen)propers.Open();return propers;}
		}
		/// <summary>Provides access to the collection of hymn-reading suggestions for this lectionary.  If the
		/// lectionary is not open, then the lectionary will be opened at this time.
		/// </summary>
		/// <value>A Suggestions object.</value>
		public Suggestions Suggestions
		{
			get{if(!suggestions.IsOpen)suggestions.Open(); return suggestions;}
		}
		/// <summary>Provides the table prefix of this lectionary used for the Remote Data Transfer
		/// Protocol.
		/// </summary>
		/// <remarks>Typically in the form of 'RENVATRA_LANROTOR_LECTIONARY_GUID'.</remarks>
		public override string RemoteTablePrefix
		{
			// The ID is written in "N" format, 32 hex digits with no dashes, in lower case.
			get{return string.Format("RENVATRA_LANROTOR_LECTIONARY_{0}", ID.ToString("N").ToLower());}
		}
		///<summary>Provides an array of the recordsets of this lectionary for easy
		/// opening, closing, reading, and writing.
		/// </summary>
		protected override IUpdatableTable[] GetRecordsetCollection()
		{
			// The order here sets the order in which the base class opens, reads and writes the
			// tables.
			return new IUpdatableTable[3]{propers, holidays, suggestions};
		}
		/// <summary>Provides the filename with extension for this module's database file.
		/// </summary>
		protected override string ResourceName
		{
			get {return "lectionary.mdb";}
		}
		/// <summary>Provides a general indentifier for a particular instance of a module.
		/// </summary>
		/// <returns>The lectionary's name followed by " Lectionary".</returns>
		public override string ToString()
		{
			return Name+" Lectionary";
		}
		
		/// <summary>Provides the lectionaries available to the LANROTOR program.
		/// </summary>
		/// <param name="dataPath">The path of the user's root data directory..</param>
		/// <param name="username">The user name of the current user.</param>
		/// <param name="system">The system preferences object that defines which lectionary is the primary.</param>
		/// <param name="openMode">If the lectionary should remain open after loading has finished.</param>
		/// <returns>A collection of all lectionaries available.</returns>
		/// <seealso cref="SystemModule"/>
		/// <seealso cref="ModuleOpenMode"/>
		public static LectionaryCollection GetLectionaries(string dataPath, string username, SystemModule system, ModuleOpenMode openMode)
		{
			return GetLectionaries(dataPath, username, LANROTOR.Hymnal.GetHymnals(dataPath, username, system, openMode), openMode);
		}

		/// <summary>Provides the lectionaries available to the LANROTOR program.
		/// </summary>
		/// <param name="dataPath">The path of the user's root data directory.</param>
		/// <param name="username">The user name of the current user.</param>
		/// <param name="hymnals">The collectionof hymnals available.</param>
		/// <param name="openMode">If the lectionary should remain open after loading has finished.</param>
		/// <returns>A collection of all lectionaries available.</returns>
		public static LectionaryCollection GetLectionaries(string dataPath, string username, HymnalCollection hymnals, ModuleOpenMode openMode)
		{
			// The collection is built only once per process. Later calls return the cached
			// collection and ignore their arguments.
			if (lectionaries == null)
			{
				lectionaries = new LectionaryCollection(dataPath, username, extension, hymnals, openMode);
			}
			return lectionaries;
		}

		/// <summary>
		/// Intialize a new Lectionary.
		/// </summary>
		/// <param name="path">The full path to the lectionary.</param>
		/// <returns></returns>
		public static bool Create(string path)
		{
			return CreateModule("lectionary.mdb", path);
		}
	}
}
