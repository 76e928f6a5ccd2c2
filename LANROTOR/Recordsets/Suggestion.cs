// Owner: calendar
using System;
using System.Collections.ObjectModel;
using RENVATRA;
using RENVATRA.Recordsets;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// A hymn a lectionary suggests for a day in a year of its series, of a kind (the hymn of the
	/// day, a hymn for the readings, another hymn).
	/// </summary>
	public sealed class Suggestion : ModuleRecord<Suggestion, Suggestions, Lectionary>
	{
		private static Record2FieldSchema[] _schema = new Record2FieldSchema[] {
			new Record2FieldSchema("id", typeof(Guid)),
			new Record2FieldSchema("created2", typeof(byte[]), 8),
			new Record2FieldSchema("createdBy", typeof(string), 50),
			new Record2FieldSchema("modified2", typeof(byte[]), 8),
			new Record2FieldSchema("modifiedBy", typeof(string), 50),
			new Record2FieldSchema("order", typeof(int)),
			new Record2FieldSchema("holidayID", typeof(Guid)),
			new Record2FieldSchema("hymnID", typeof(Guid)),
			new Record2FieldSchema("year", typeof(int)),
			new Record2FieldSchema("type", typeof(int))
		};

		protected override Record2FieldSchema[] schema { get { return _schema; } }

		public Guid holidayID
		{
			get { object v = this["holidayID"]; return v is Guid ? (Guid)v : Guid.Empty; }
			set { this["holidayID"] = value; }
		}

		public Guid hymnID
		{
			get { object v = this["hymnID"]; return v is Guid ? (Guid)v : Guid.Empty; }
			set { this["hymnID"] = value; }
		}

		/// <summary>
		/// The year of the lectionary's series (from 0).
		/// </summary>
		public int year
		{
			get { object v = this["year"]; return v is int ? (int)v : 0; }
			set { this["year"] = value; }
		}

		public SuggestionType type
		{
			get { object v = this["type"]; return v is int ? (SuggestionType)(int)v : SuggestionType.HymnOfTheDay; }
			set { this["type"] = (int)value; }
		}

		/// <summary>
		/// The day of the suggestion, looked up in its lectionary (Holiday.Empty when it has none).
		/// </summary>
		public Holiday Holiday
		{
			get { return this.Module.Holidays.Find(this.holidayID); }
		}

		/// <summary>
		/// The suggested hymn, looked up in the hymnals (null when none has it).
		/// </summary>
		public Hymn Hymn
		{
			get
			{
				string hymnal = "";
				return this.Module.Hymnals.FindHymn(this.hymnID, ref hymnal);
			}
		}
	}

	public sealed class Suggestions : ModuleRecordset<Suggestion, Suggestions, Lectionary>
	{
		public Suggestions(Lectionary lectionary)
			: base(lectionary, new string[] { "order", "holidayID", "hymnID", "year", "type" }, "Suggestions")
		{
		}
	}

	public sealed class SuggestionCollection : Collection<Suggestion>
	{
	}
}
