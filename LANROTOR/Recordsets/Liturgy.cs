// Owner: order-of-service
using System;
using RENVATRA;
using RENVATRA.Recordsets;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// A liturgy of a hymnal: a named order of elements that a service starts from.
	/// </summary>
	public sealed class Liturgy : LiturgyRecordGeneric<LiturgyElement, Liturgy, Liturgies, LiturgyElementCollection, Hymnal>
	{
		private static Record2FieldSchema[] _schema = new Record2FieldSchema[] {
			new Record2FieldSchema("id", typeof(Guid)),
			new Record2FieldSchema("created2", typeof(byte[]), 8),
			new Record2FieldSchema("createdBy", typeof(string), 50),
			new Record2FieldSchema("modified2", typeof(byte[]), 8),
			new Record2FieldSchema("modifiedBy", typeof(string), 50),
			new Record2FieldSchema("order", typeof(int)),
			new Record2FieldSchema("name", typeof(string), 150),
			new Record2FieldSchema("category", typeof(string), 100),
			new Record2FieldSchema("elements", typeof(byte[]))
		};

		protected override Record2FieldSchema[] schema { get { return _schema; } }

		/// <summary>
		/// No liturgy: what a lookup that finds none gives (Liturgies.CreateDefaults makes it).
		/// </summary>
		public static Liturgy Empty;

		public override string ToString()
		{
			return this.name;
		}
	}

	public sealed class Liturgies : ModuleRecordset<Liturgy, Liturgies, Hymnal>
	{
		public Liturgies(Hymnal hymnal)
			: base(hymnal, new string[] { "order", "name", "category" }, "Liturgies")
		{
		}

		protected internal override bool Save(Liturgy record, long timestamp)
		{
			record.OnSaving();
			return base.Save(record, timestamp);
		}

		/// <summary>
		/// Liturgy.Empty, the liturgy a lookup that finds none gives.
		/// </summary>
		protected override Liturgy[] CreateDefaults()
		{
			// One Empty serves every hymnal's liturgies.
			if ((object)Liturgy.Empty == null)
			{
				Liturgy.Empty = new Liturgy();
				Liturgy.Empty.id = Guid.Empty;
				Liturgy.Empty.name = "None";
				Liturgy.Empty.AcceptChanges();
			}
			return new Liturgy[] { Liturgy.Empty };
		}
	}

	/// <summary>
	/// An element of a liturgy.
	/// </summary>
	public sealed class LiturgyElement : LiturgyElementGeneric<LiturgyElementCollection, LiturgyElement, Liturgy, Liturgies, Hymnal>
	{
		public override Role Role
		{
			get
			{
				if (role == null)
					role = LANROTOR.Package.System.Roles.Find(roleID);

				return role;
			}
			set
			{
				if (value == null)
					value = LANROTOR.Recordsets.Role.Empty;
				role = value;
				roleID = value.id;
			}
		}
	}

	/// <summary>
	/// The elements of a liturgy (or of one of its elements).
	/// </summary>
	public sealed class LiturgyElementCollection : LiturgyElementCollectionGeneric<LiturgyElementCollection, LiturgyElement, Liturgy, Liturgies, Hymnal>
	{
		public LiturgyElementCollection()
		{
		}

		/// <summary>
		/// The elements of a service as a liturgy's: what saving a service's order as a liturgy
		/// stores.
		/// </summary>
		public LiturgyElementCollection(ServiceElementCollection elements)
		{
			// Each element keeps what its script holds that a liturgy element reads: its role,
			// name and settings, and its standard and suggested contents, not the content the
			// user chose in its place.
			Script script = new Script();
			elements.WriteScript(ref script);
			int index = 0;
			ReadScript(Script.GetTags(script.ToString()), ref index);
		}
	}
}
