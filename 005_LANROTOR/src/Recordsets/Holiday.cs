// Owner: calendar
using System;
using System.Drawing;
using RENVATRA;
using RENVATRA.Recordsets;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// A day of a lectionary's church year (a Sunday, a festival, an occasion, a secular holiday):
	/// its names, its kind and colour, the rule that gives its date in a year, the liturgy it
	/// suggests, and the propers and hymns the lectionary gives it.
	/// </summary>
	public sealed class Holiday : ModuleRecord<Holiday, Holidays, Lectionary>
	{
		private static Record2FieldSchema[] _schema = new Record2FieldSchema[] {
			new Record2FieldSchema("id", typeof(Guid)),
			new Record2FieldSchema("created2", typeof(byte[]), 8),
			new Record2FieldSchema("createdBy", typeof(string), 50),
			new Record2FieldSchema("modified2", typeof(byte[]), 8),
			new Record2FieldSchema("modifiedBy", typeof(string), 50),
			new Record2FieldSchema("order", typeof(int)),
			new Record2FieldSchema("name", typeof(string), 150),
			new Record2FieldSchema("fullName", typeof(string), 255),
			new Record2FieldSchema("type", typeof(int)),
			new Record2FieldSchema("color", typeof(int)),
			new Record2FieldSchema("date", typeof(string), 50),
			new Record2FieldSchema("season", typeof(string), 50),
			new Record2FieldSchema("liturgyHymnalName", typeof(string), 255),
			new Record2FieldSchema("liturgyID", typeof(Guid))
		};

		protected override Record2FieldSchema[] schema { get { return _schema; } }

		/// <summary>
		/// No day: what a lookup that finds none gives (Holidays.CreateDefaults makes it).
		/// </summary>
		public static Holiday Empty;

		public string fullName
		{
			get { object v = this["fullName"]; return v is string ? (string)v : ""; }
			set { this["fullName"] = value ?? ""; }
		}

		public HolidayType type
		{
			get { object v = this["type"]; return v is int ? (HolidayType)(int)v : HolidayType.Seasonal; }
			set { this["type"] = (int)value; }
		}

		/// <summary>
		/// The day's colour (Color.Empty for the season's).
		/// </summary>
		public Color color
		{
			get { object v = this["color"]; return v is int ? Color.FromArgb((int)v) : Color.Empty; }
			set { this["color"] = value.ToArgb(); }
		}

		/// <summary>
		/// The rule that gives the day's date in a year.
		/// </summary>
		public string date
		{
			get { object v = this["date"]; return v is string ? (string)v : ""; }
			set { this["date"] = value ?? ""; }
		}

		/// <summary>
		/// The season the day belongs to.
		/// </summary>
		public Season season
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// The liturgy the day suggests (Liturgy.Empty for none).
		/// </summary>
		public Liturgy Liturgy
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// The day's propers in each year of the lectionary's series (indexed from 0).
		/// </summary>
		public ProperCollection[] propersForYear
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// The hymns the lectionary suggests for the day in the year of its series, of the kind.
		/// </summary>
		public SuggestionCollection GetSuggestions(int year, SuggestionType type)
		{
			throw new NotImplementedException("skeleton");
		}

		public override string ToString()
		{
			throw new NotImplementedException("skeleton");
		}
	}

	public sealed class Holidays : ModuleRecordset<Holiday, Holidays, Lectionary>
	{
		public Holidays(Lectionary lectionary)
			: base(lectionary, new string[] { "order", "name", "fullName", "type", "color", "date" }, "Holidays")
		{
		}

		/// <summary>
		/// Holiday.Empty, the day a lookup that finds none gives.
		/// </summary>
		protected override Holiday[] CreateDefaults()
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// The days of the lectionary dated in the year.
		/// </summary>
		public ChurchYear GetChurchYear(int year)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// The occasions (days of no fixed date) the user can choose for a service.
		/// </summary>
		public HolidayInstance[] GetOccasions()
		{
			throw new NotImplementedException("skeleton");
		}
	}
}
