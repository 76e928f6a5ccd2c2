// Owner: calendar
using System;
using System.Collections.Generic;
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
			new Record2FieldSchema("color", typeof(string), 50),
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
		/// The day's colour (Color.Empty for the season's), stored as LiturgicalColor writes it
		/// ("Green", "Other: d9ca78").
		/// </summary>
		public Color color
		{
			get { object v = this["color"]; return v is string ? LiturgicalColor.Parse((string)v).color : Color.Empty; }
		}

		/// <summary>
		/// The rule that gives the day's date in a year (see ChurchYear); "" for a day of no
		/// fixed date.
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
			get { return Season.Parse(this["season"] as string); }
		}

		/// <summary>
		/// The liturgy the day suggests (Liturgy.Empty for none).
		/// </summary>
		public Liturgy Liturgy
		{
			get
			{
				if (this.Module == null)
					return Liturgy.Empty;
				string hymnal = this["liturgyHymnalName"] as string;
				object id = this["liturgyID"];
				return this.Module.Hymnals.FindLiturgy(id is Guid ? (Guid)id : Guid.Empty, ref hymnal);
			}
		}

		/// <summary>
		/// The day's propers in each year of the lectionary's series (indexed from 0).
		/// </summary>
		public ProperCollection[] propersForYear
		{
			get
			{
				ProperCollection[] propers = new ProperCollection[this.Module.SeriesLength];
				for (int i = 0; i < propers.Length; i++)
					propers[i] = this.Module.Propers[this.id, i];
				return propers;
			}
		}

		/// <summary>
		/// The hymns the lectionary suggests for the day in the year of its series, of the kind.
		/// </summary>
		public SuggestionCollection GetSuggestions(int year, SuggestionType type)
		{
			SuggestionCollection suggestions = new SuggestionCollection();
			if (this.Module == null)
				return suggestions;
			foreach (Suggestion suggestion in this.Module.Suggestions)
			{
				if (suggestion.holidayID == this.id && suggestion.year == year && suggestion.type == type)
					suggestions.Add(suggestion);
			}
			return suggestions;
		}

		public override string ToString()
		{
			return this.name;
		}
	}

	public sealed class Holidays : ModuleRecordset<Holiday, Holidays, Lectionary>
	{
		public Holidays(Lectionary lectionary)
			: base(lectionary, new string[] { "order", "name", "fullName", "type", "color", "date", "season" }, "Holidays")
		{
		}

		/// <summary>
		/// Holiday.Empty, the day a lookup that finds none gives.
		/// </summary>
		protected override Holiday[] CreateDefaults()
		{
			Holiday.Empty = new Holiday();
			Holiday.Empty.id = Guid.Empty;
			return new Holiday[] { Holiday.Empty };
		}

		/// <summary>
		/// The days of the lectionary dated in the year.
		/// </summary>
		public ChurchYear GetChurchYear(int year)
		{
			return new ChurchYear(year, this);
		}

		/// <summary>
		/// The occasions (days of no fixed date) the user can choose for a service.
		/// </summary>
		public HolidayInstance[] GetOccasions()
		{
			List<HolidayInstance> occasions = new List<HolidayInstance>();
			foreach (Holiday holiday in this)
			{
				if (holiday.type == HolidayType.Occasion)
					occasions.Add(new HolidayInstance(holiday, 0));
			}
			return occasions.ToArray();
		}
	}
}
