// Owner: order-of-service
using System;
using RENVATRA;
using RENVATRA.Recordsets;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// A record that holds an order of elements (a liturgy, a rite, a service): the elements are
	/// kept as a script in the record's "elements" column and read into a collection whose owner
	/// is the record.
	/// </summary>
	public abstract class LiturgyRecordGeneric<ElementT,
		OwnerT,
		RecordsetT,
		CollectionT,
		ModuleT> : ModuleRecord<OwnerT, RecordsetT, ModuleT>
			where OwnerT		: LiturgyRecordGeneric<ElementT, OwnerT, RecordsetT, CollectionT, ModuleT>, new()
			where ElementT		: LiturgyElementGeneric<CollectionT, ElementT, OwnerT, RecordsetT, ModuleT>, new()
			where CollectionT	: LiturgyElementCollectionGeneric<CollectionT, ElementT, OwnerT, RecordsetT, ModuleT>, new()
			where RecordsetT	: ModuleRecordset<OwnerT, RecordsetT, ModuleT>
			where ModuleT		: Hymnal
	{
		/// <summary>
		/// The record's elements: read from the "elements" column when first asked for; setting
		/// them makes this record their owner.
		/// </summary>
		public virtual CollectionT elements
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// The elements written as the script the "elements" column holds.
		/// </summary>
		public string WriteToScript(CollectionT elements)
		{
			throw new NotImplementedException("skeleton");
		}
	}
}
