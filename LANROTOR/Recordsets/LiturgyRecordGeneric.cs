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
		/// The collection whose changes are the record's ElementsChanged.
		/// </summary>
		private CollectionT watched;
		private bool internalSet;
		/// <summary>
		/// The elements as the record last read or wrote them.
		/// </summary>
		private string savedScript;

		/// <summary>
		/// Whether the record is making itself the owner of elements it has read (or copied), so
		/// the elements keep the settings they have.
		/// </summary>
		protected bool IsInternalSet
		{
			get { return this.internalSet; }
		}

		/// <summary>
		/// The record's elements: read from the "elements" column when first asked for; setting
		/// them makes this record their owner.
		/// </summary>
		public virtual CollectionT elements
		{
			get
			{
				CollectionT elements = (CollectionT)this["elements"];
				if ((object)elements.Owner != (object)this)
					this.SetOwnerOf(elements, true);
				return elements;
			}
			set
			{
				this["elements"] = value;
				if ((object)value.Owner != (object)this)
					this.SetOwnerOf(value, false);
				// Set again, the same elements are still written at the next save.
				this.MarkChanged("elements");
				this.OnElementsChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Makes this record the owner of the elements and watches them, no longer the elements it
		/// held before, for changes.
		/// </summary>
		private void SetOwnerOf(CollectionT elements, bool internalSet)
		{
			if (this.watched != null && this.watched != elements)
				this.watched.Changed -= new EventHandler(this.elements_Changed);
			this.internalSet = internalSet;
			try
			{
				elements.SetOwner((OwnerT)this);
			}
			finally
			{
				this.internalSet = false;
			}
			if (this.watched != elements)
			{
				this.watched = elements;
				elements.Changed += new EventHandler(this.elements_Changed);
			}
		}

		/// <summary>
		/// Elements were set, added, moved or removed.
		/// </summary>
		protected virtual void OnElementsChanged(EventArgs e)
		{
		}

		private void elements_Changed(object sender, EventArgs e)
		{
			this.OnElementsChanged(e);
		}

		/// <summary>
		/// Before the record is written: elements read and changed since (in place, as the
		/// outline and the content and slide editors change them) are marked to be written.
		/// </summary>
		internal void OnSaving()
		{
			Record2Field field = this.fields[this.IndexOf("elements")];
			CollectionT elements = (field.currentValue != null ? field.currentValue : field.originalValue) as CollectionT;
			if (elements == null)
				return;
			string script = this.WriteToScript(elements);
			if (field.currentValue == null && script != this.savedScript)
				this.MarkChanged("elements");
			this.savedScript = script;
		}

		/// <summary>
		/// The elements written as the script the "elements" column holds.
		/// </summary>
		public string WriteToScript(CollectionT elements)
		{
			Script script = new Script();
			elements.WriteScript(ref script);
			return script.ToString();
		}

		/// <summary>
		/// A copy gets copies of the elements, not the elements themselves.
		/// </summary>
		protected override Record2Field CloneField(string fieldName, Record2Field field)
		{
			field = base.CloneField(fieldName, field);
			if (fieldName == "elements")
			{
				if (field.currentValue is CollectionT)
					field.currentValue = ((CollectionT)field.currentValue).Clone();
				if (field.originalValue is CollectionT)
					field.originalValue = ((CollectionT)field.originalValue).Clone();
			}
			return field;
		}

		protected internal override object PreLoadField(string field, object value)
		{
			value = base.PreLoadField(field, value);
			if (field != "elements")
				return value;
			CollectionT elements = new CollectionT();
			int index = 0;
			this.savedScript = PreLoadString(value as byte[]);
			elements.ReadScript(Script.GetTags(this.savedScript), ref index);
			return elements;
		}

		protected internal override object PreSaveField(string field, object value)
		{
			value = base.PreSaveField(field, value);
			if (field != "elements")
				return value;
			return PreSaveString(this.WriteToScript((CollectionT)value));
		}
	}
}
