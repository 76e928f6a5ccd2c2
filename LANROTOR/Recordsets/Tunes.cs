// Owner: hymnody
using System;
using System.Collections.ObjectModel;
using RENVATRA;
using RENVATRA.Recordsets;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// A hymn tune: its name (and an alternate name), its meter, its composers and copyrights.
	/// </summary>
	public sealed class Tune : ModuleRecord<Tune, Tunes, Hymnal>
	{
		private static Record2FieldSchema[] _schema = new Record2FieldSchema[] {
			new Record2FieldSchema("id", typeof(Guid)),
			new Record2FieldSchema("created2", typeof(byte[]), 8),
			new Record2FieldSchema("createdBy", typeof(string), 50),
			new Record2FieldSchema("modified2", typeof(byte[]), 8),
			new Record2FieldSchema("modifiedBy", typeof(string), 50),
			new Record2FieldSchema("order", typeof(int)),
			new Record2FieldSchema("name", typeof(string), 150),
			new Record2FieldSchema("alternate", typeof(string), 150),
			new Record2FieldSchema("meter", typeof(string), 50),
			new Record2FieldSchema("authors", typeof(byte[])),
			new Record2FieldSchema("copyrights", typeof(byte[]))
		};

		protected override Record2FieldSchema[] schema { get { return _schema; } }

		/// <summary>
		/// No tune: what a lookup that finds none gives (HymnalCollection.FindTune); it has the
		/// empty id and is in no recordset.
		/// </summary>
		public static readonly Tune Empty = CreateEmpty();

		private static Tune CreateEmpty()
		{
			Tune empty = new Tune();
			empty.id = Guid.Empty;
			return empty;
		}

		public string alternate
		{
			get { object v = this["alternate"]; return v is string ? (string)v : ""; }
			set { this["alternate"] = value ?? ""; }
		}

		public string meter
		{
			get { object v = this["meter"]; return v is string ? (string)v : ""; }
			set { this["meter"] = value ?? ""; }
		}

		/// <summary>
		/// The composers of the tune.
		/// </summary>
		public AuthorCollection authors
		{
			get { return this["authors"] as AuthorCollection; }
			set { this["authors"] = value; }
		}

		public CopyrightCollection copyrights
		{
			get { return this["copyrights"] as CopyrightCollection; }
			set { this["copyrights"] = value; }
		}

		public override string ToString()
		{
			return this.name;
		}

		/// <summary>
		/// The credits from their stored form; a credit stored without a type is the tune's.
		/// </summary>
		protected internal override object PreLoadField(string field, object value)
		{
			value = base.PreLoadField(field, value);
			switch (field)
			{
				case "authors":
					return PreLoadAuthors(this, PreLoadBinary(value), CreditType.Tune);
				case "copyrights":
					return PreLoadCopyrights(this, PreLoadBinary(value), CreditType.Tune);
			}
			return value;
		}

		protected internal override object PreSaveField(string field, object value)
		{
			value = base.PreSaveField(field, value);
			switch (field)
			{
				case "authors":
					return PreSaveAuthors(value as AuthorCollection);
				case "copyrights":
					return PreSaveCopyrights(value as CopyrightCollection);
			}
			return value;
		}
	}

	public sealed class Tunes : ModuleRecordset<Tune, Tunes, Hymnal>
	{
		public Tunes(Hymnal hymnal)
			: base(hymnal, new string[] { "order", "name", "alternate", "meter" }, "Tunes")
		{
		}
	}

	/// <summary>
	/// Tunes gathered from several hymnals.
	/// </summary>
	public sealed class TuneCollection : Collection<Tune>
	{
	}
}
