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
			get { object v = this["hymnID"]; return v is Guid ? (Guid)v : Guid.Empty; }
			set { this["hymnID"] = value; }
		}

		public string number
		{
			get { object v = this["number"]; return v is string ? (string)v : ""; }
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
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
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
		/// The stanza's text as HTML.
		/// </summary>
		public string text
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public override string ToString()
		{
			throw new NotImplementedException("skeleton");
		}
	}
}
