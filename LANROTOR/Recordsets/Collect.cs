// Owner: calendar
using System;
using RENVATRA;
using RENVATRA.Recordsets;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// A collect of a hymnal: its topic and its short and long texts (HTML).
	/// </summary>
	public sealed class Collect : ModuleRecord<Collect, Collects, Hymnal>
	{
		private static Record2FieldSchema[] _schema = new Record2FieldSchema[] {
			new Record2FieldSchema("id", typeof(Guid)),
			new Record2FieldSchema("created2", typeof(byte[]), 8),
			new Record2FieldSchema("createdBy", typeof(string), 50),
			new Record2FieldSchema("modified2", typeof(byte[]), 8),
			new Record2FieldSchema("modifiedBy", typeof(string), 50),
			new Record2FieldSchema("order", typeof(int)),
			new Record2FieldSchema("name", typeof(string), 150),
			new Record2FieldSchema("topic", typeof(string), 100),
			new Record2FieldSchema("textShort", typeof(byte[])),
			new Record2FieldSchema("textLong", typeof(byte[]))
		};

		protected override Record2FieldSchema[] schema { get { return _schema; } }

		public string topic
		{
			get { object v = this["topic"]; return v is string ? (string)v : ""; }
			set { this["topic"] = value ?? ""; }
		}

		/// <summary>
		/// The short form of the collect as HTML.
		/// </summary>
		public string textShort
		{
			get { return this["textShort"] as string; }
			set { this["textShort"] = value; }
		}

		/// <summary>
		/// The long form of the collect as HTML.
		/// </summary>
		public string textLong
		{
			get { return this["textLong"] as string; }
			set { this["textLong"] = value; }
		}

		/// <summary>
		/// The texts are stored as UTF-8 bytes.
		/// </summary>
		protected internal override object PreLoadField(string field, object value)
		{
			value = base.PreLoadField(field, value);
			switch (field)
			{
				case "textShort":
				case "textLong":
					return PreLoadString(value as byte[]);
			}
			return value;
		}

		protected internal override object PreSaveField(string field, object value)
		{
			value = base.PreSaveField(field, value);
			switch (field)
			{
				case "textShort":
				case "textLong":
					return PreSaveString(value as string);
			}
			return value;
		}

		public override string ToString()
		{
			return this.name;
		}
	}

	public sealed class Collects : ModuleRecordset<Collect, Collects, Hymnal>
	{
		public Collects(Hymnal hymnal)
			: base(hymnal, new string[] { "order", "name", "topic", "textShort" }, "Collects")
		{
		}
	}
}
