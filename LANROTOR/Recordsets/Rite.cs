// Owner: order-of-service
using System;
using RENVATRA;
using RENVATRA.Recordsets;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// A rite of a hymnal: an order of elements under one root element, inserted into a service
	/// whole or as its title.
	/// </summary>
	public sealed class Rite : LiturgyRecordGeneric<RiteElement, Rite, Rites, RiteElementCollection, Hymnal>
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
		/// The rite's root element, which holds the rite's elements.
		/// </summary>
		public RiteElement rootElement
		{
			get
			{
				RiteElementCollection elements = this.elements;
				// A rite not given its elements yet gets its root.
				if (elements.Count == 0)
				{
					RiteElement root = new RiteElement();
					root.Role = LANROTOR.Recordsets.Role.Rite;
					root.Name = this.name;
					elements.Add(root);
				}
				return elements[0];
			}
		}

		public override string ToString()
		{
			return this.name;
		}
	}

	public sealed class Rites : ModuleRecordset<Rite, Rites, Hymnal>
	{
		public Rites(Hymnal hymnal)
			: base(hymnal, new string[] { "order", "name", "category" }, "Rites")
		{
		}

		protected internal override bool Save(Rite record, long timestamp)
		{
			record.OnSaving();
			return base.Save(record, timestamp);
		}
	}

	/// <summary>
	/// An element of a rite.
	/// </summary>
	public sealed class RiteElement : LiturgyElementGeneric<RiteElementCollection, RiteElement, Rite, Rites, Hymnal>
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
	/// The elements of a rite element.
	/// </summary>
	public sealed class RiteElementCollection : LiturgyElementCollectionGeneric<RiteElementCollection, RiteElement, Rite, Rites, Hymnal>
	{
	}
}
