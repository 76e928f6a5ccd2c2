using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using RENVATRA;
using RENVATRA.Dialogs;
using RENVATRA.Dialogs.Html;
using RENVATRA.Recordsets;


namespace LANROTOR.Recordsets
{
	/// <summary>
	/// Child list of one element, or the root list of a liturgy record. Events are passed up
	/// through the parent element's Family until a collection without an element parent raises
	/// them.
	/// </summary>
	public abstract class LiturgyElementCollectionGeneric<CollectionT,
		ElementT,
		OwnerT,
		RecordsetT,
		ModuleT> : NodeCollectionBase<ElementT, CollectionT>
			where OwnerT		: LiturgyRecordGeneric<ElementT, OwnerT, RecordsetT, CollectionT, ModuleT>, new()
			where ElementT		: LiturgyElementGeneric<CollectionT, ElementT, OwnerT, RecordsetT, ModuleT>, new()
			where CollectionT	: LiturgyElementCollectionGeneric<CollectionT, ElementT, OwnerT, RecordsetT, ModuleT>, new()
			where RecordsetT	: ModuleRecordset<OwnerT, RecordsetT, ModuleT>
			where ModuleT		: Hymnal
	{
		private OwnerT owner = null;

		public LiturgyElementCollectionGeneric()
		{
		}

		/// <summary>
		/// This event fires when an xml element package gets changed.  The EventArgs
		/// object bubbles up from the deepest package changed, and includes the node 
		/// owning the package, as well as the the new package that is changed.
		/// </summary>
		public event CustomTreeViewEventHandler ElementPackageChanged;
		/// <summary>
		/// This event fires when a property changes in a contained element.
		/// </summary>
		public event NodePropertyChangedEventHandler ElementPropertyChanged;

		protected internal virtual void OnElementPackageChanged(CustomTreeViewEventArgs e)
		{
			// Only the outermost collection raises ElementPackageChanged. Nested collections
			// forward the event to their parent's Family.
			CollectionT family = ((Parent as ElementT) == null) ? null : (Parent as ElementT).Family;
			// if parent is from a different family, bubble event up to that family
			if (family != null)
				family.OnElementPackageChanged(e);
			else if(ElementPackageChanged != null)
				ElementPackageChanged(this, e);
		}

		protected override void Unassimilate(ElementT value)
		{
			// An element removed from an options group always leaves with its selection cleared.
			if (value.IsOption) value.IsOptionSelected = false;
			base.Unassimilate(value);
		}

		/// <summary>
		/// Depth-first search in document order that includes all descendants. Returns an empty
		/// array when nothing matches.
		/// </summary>
		public ElementT[] FindRole(Role role)
		{
			Collection<ElementT> outputTemp = new Collection<ElementT>();
			FindRoleRecursive((CollectionT)this, role, ref outputTemp);
			ElementT[] output = new ElementT[outputTemp.Count];
			outputTemp.CopyTo(output, 0);
			return output;
		}
		private void FindRoleRecursive(
			CollectionT elements,
			Role role,
			ref Collection<ElementT> output)
		{
			foreach (ElementT elementT in elements)
			{
				if (elementT.Role == role)
					output.Add(elementT);
				FindRoleRecursive(elementT.Elements, role, ref output);
			}
		}

		/// <summary>
		/// Returns the Liturgy Record owner, if any, otherwise null.
		/// </summary>
		public OwnerT Owner
		{
			// Only the root collection stores an owner. Nested collections ask their parent
			// element, which asks its own Family, and so on up to the root.
			get	{ return (Parent == null) ? owner : (Parent as ElementT).Owner; }
		}
		internal void SetOwner(OwnerT owner)
		{
			this.owner = owner;
			// Every descendant is notified, because each of them resolves Owner through this root.
			OnOwnerSetRecursive((CollectionT)this);
		}

		protected override void OnParentSet(EventArgs e)
		{
			base.OnParentSet(e);
			// should be called whenever parent is set
			OnOwnerSetRecursive((CollectionT)this);
		}

		private void OnOwnerSetRecursive(CollectionT elements)
		{
			foreach (ElementT elementT in elements)
			{
				elementT.OnOwnerSet();
				OnOwnerSetRecursive(elementT.Elements);
			}
		}

		/// <summary>
		/// Writes the elements as the script their record stores: a tag of each element's
		/// attributes, followed by its own elements between GROUP tags when it has any.
		/// </summary>
		public void WriteScript(ref Script script)
		{
			foreach (ElementT elementT in this)
			{
				script.BeginTag();
				elementT.WriteAttributes(ref script);
				script.EndTag();
				if (elementT.Elements.Count > 0)
				{
					script.OpenGroup();
					elementT.Elements.WriteScript(ref script);
					script.CloseGroup();
				}
			}
		}

		/// <summary>
		/// Appends the elements that WriteScript wrote, from the tag at index up to the end of the
		/// script or of the group it is in; index is left on that group's closing tag.
		/// </summary>
		internal void ReadScript(string[] tags, ref int index)
		{
			ElementT elementT = null;
			for (; index < tags.Length; index++)
			{
				if (tags[index] == "</GROUP>")
					return;
				if (tags[index] == "<GROUP>")
				{
					index++;
					// A group with no element before it is read into this collection.
					(elementT == null ? (CollectionT)this : elementT.Elements).ReadScript(tags, ref index);
					continue;
				}
				elementT = new ElementT();
				foreach (HtmlAttribute attribute in HtmlParser.GetTagAttributes(tags[index]))
					elementT.ReadAttribute(attribute);
				Add(elementT);
			}
		}

		protected internal virtual void OnNodePropertyChanged(NodePropertyChangedEventArgs e)
		{
			// When there is a parent element whose Family is null, the event is dropped rather
			// than raised here.
			ElementT element = Parent as ElementT;
			if (element != null)
			{
				// if parent is from a different family, bubble event up to that family
				if (element.Family != null)
					element.Family.OnNodePropertyChanged(e);
				return;
			}
			if (ElementPropertyChanged != null)
				ElementPropertyChanged(this, e);
		}
	}
}
