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
		/// No tune: what a lookup that finds none gives (Tunes.CreateDefaults makes it).
		/// </summary>
		public static Tune Empty;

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
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public CopyrightCollection copyrights
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public override string ToString()
		{
			return this.name;
		}
	}

	public sealed class Tunes : ModuleRecordset<Tune, Tunes, Hymnal>
	{
		public Tunes(Hymnal hymnal)
			: base(hymnal, new string[] { "order", "name", "alternate", "meter" }, "Tunes")
		{
		}

		/// <summary>
		/// Tune.Empty, the tune a lookup that finds none gives.
		/// </summary>
		protected override Tune[] CreateDefaults()
		{
			throw new NotImplementedException("skeleton");
		}
	}

	/// <summary>
	/// Tunes gathered from several hymnals.
	/// </summary>
	public sealed class TuneCollection : Collection<Tune>
	{
	}
}
