// Owner: hymnody
using System;
using RENVATRA;
using RENVATRA.Recordsets;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// A stanza of a hymn: its number, its text (HTML) and how it is sung (a refrain, a doxology,
	/// chosen by default).
	/// </summary>
	public sealed class Stanza : ModuleRecord<Stanza, Stanzas, Hymnal>
	{
		/// <summary>
		/// The column order, types and sizes here define the stored record, and each name must
		/// match the keys used by the indexer in the properties and by the field switches below.
		/// The scripture column holds one string of up to 65535 characters, while text is kept as a
		/// byte array.
		/// </summary>
		private static Record2FieldSchema[] _schema = new Record2FieldSchema[] {
			new Record2FieldSchema("id", typeof(Guid)),
			new Record2FieldSchema("created2", typeof(byte[]), 8),
			new Record2FieldSchema("createdBy", typeof(string), 50),
			new Record2FieldSchema("modified2", typeof(byte[]), 8),
			new Record2FieldSchema("modifiedBy", typeof(string), 50),
			new Record2FieldSchema("order", typeof(int)),
			new Record2FieldSchema("hymnID", typeof(Guid)),
			new Record2FieldSchema("number", typeof(string), 50),
			new Record2FieldSchema("language", typeof(string), 50),
			new Record2FieldSchema("scripture", typeof(string), 65535),
			new Record2FieldSchema("isSelectedDefault", typeof(bool)),
			new Record2FieldSchema("authors", typeof(byte[])),
			new Record2FieldSchema("isRefrain", typeof(bool)),
			new Record2FieldSchema("isDoxological", typeof(bool)),
			new Record2FieldSchema("name", typeof(string), 150),
			new Record2FieldSchema("text", typeof(byte[]))
		};

		protected override Record2FieldSchema[] schema { get { return _schema; } }

		public Guid hymnID
		{
			// A missing or non-Guid value reads as Guid.Empty instead of failing on the cast.
			get { object v = this["hymnID"]; return v is Guid ? (Guid)v : Guid.Empty; }
			set { this["hymnID"] = value; }
		}

		public string number
		{
			get { object v = this["number"]; return v is string ? (string)v : ""; }
			// Null is stored as an empty string, matching the getter's fallback, so number never
			// returns null.
			set { this["number"] = value ?? ""; }
		}

		public string language
		{
			get { object v = this["language"]; return v is string ? (string)v : ""; }
			set { this["language"] = value ?? ""; }
		}

		/// <summary>
		/// The scripture references of the stanza, a line each in the column.
		/// </summary>
		public string[] scripture
		{
			// The column holds a single string that PreLoadField turns into this array, and the
			// cast yields null whenever the stored value is not a string array.
			get { return this["scripture"] as string[]; }
			set { this["scripture"] = value; }
		}

		public bool isSelectedDefault
		{
			get { object v = this["isSelectedDefault"]; return v is bool ? (bool)v : false; }
			set { this["isSelectedDefault"] = value; }
		}

		public bool isRefrain
		{
			get { object v = this["isRefrain"]; return v is bool ? (bool)v : false; }
			set { this["isRefrain"] = value; }
		}

		public bool isDoxological
		{
			get { object v = this["isDoxological"]; return v is bool ? (bool)v : false; }
			set { this["isDoxological"] = value; }
		}

		/// <summary>
		/// The stanza's text as HTML (stored as UTF-8).
		/// </summary>
		public string text
		{
			// Holds the string that PreLoadField decoded from the byte array column, and
			// PreSaveField encodes it back when saving.
			get { return this["text"] as string; }
			set { this["text"] = value; }
		}

		/// <summary>
		/// The stanza's name, or its number when it has none.
		/// </summary>
		public override string ToString()
		{
			string name = this.name;
			return name.Length > 0 ? name : this.number;
		}

		protected internal override object PreLoadField(string field, object value)
		{
			// The base conversion runs first, so the per-column handling works on its output, and
			// fields not named in the switch pass through unchanged.
			value = base.PreLoadField(field, value);
			switch (field)
			{
				case "scripture":
					return PreLoadStrings(value as string);
				case "text":
					return PreLoadString(value as byte[]);
			}
			return value;
		}

		protected internal override object PreSaveField(string field, object value)
		{
			// Mirrors PreLoadField in reverse: the scripture array and the text string are turned
			// back into their column forms before saving.
			value = base.PreSaveField(field, value);
			switch (field)
			{
				case "scripture":
					return PreSaveStrings(value as string[]);
				case "text":
					return PreSaveString(value as string);
			}
			return value;
		}
	}
}
