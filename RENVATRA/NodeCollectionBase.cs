/*
 * Keeps an ordered list of tree nodes and ties each node to this collection while it is held, so
 * nodes and collections alternate to form a tree. Every insert, replace or removal goes through
 * Assimilate or Unassimilate to set or clear the node's family, then raises Changed. A collection
 * that has a parent never raises Changed or the node notifications itself; it forwards them up
 * through parent nodes until the root collection fires its own event. Only the root stores the
 * tree view.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using RENVATRA.Dialogs;

namespace RENVATRA
{

	public abstract class NodeCollectionBase<NodeT, CollectionT> : INodeCollection, IList, ICollection, IEnumerable
		where NodeT : NodeBase<NodeT, CollectionT>, new()
		where CollectionT : NodeCollectionBase<NodeT, CollectionT>, new()
	{
		#region Events

		public event EventHandler Changed;
		public event CustomTreeViewEventHandler NodeAssimilated;
		public event CustomTreeViewEventHandler NodeChecked;
		public event CustomTreeViewEventHandler NodeHeightChanged;
		public event CustomTreeViewEventHandler NodeTextChanged;
		public event CustomTreeViewEventHandler NodeToggled;
		public event EventHandler ParentSet;
		public event EventHandler TreeViewChanged;

		#endregion

		private CustomTreeView2 tree;
		private NodeT parent = default(NodeT);
		private Collection<NodeT> List = new Collection<NodeT>();

		public int Count
		{
			get {
				return List.Count;
			}
		}

		public int CountAll
		{
			get
			{
				int count = 0;
				// Counts this level plus all descendants depth-first; e.g. two nodes where the
				// first holds three childless children gives 2 + 3 + 0 + 0 + 0 = 5.
				CountElementsRecursive((CollectionT)this, ref count);
				return count;
			}
		}

		public INode Parent
		{
			get {
				return parent;
			}
		}

		public CustomTreeView2 TreeView
		{
			get {
				// Nested collections defer to their parent node, so only the root's stored tree,
				// set through SetTreeView, is used.
				if (Parent != null)
					return Parent.TreeView;
				else
					return tree;
			}
		}

		public NodeT this[int index]
		{
			get {
				return List[index];
			}
			set {
				// The replaced node loses its family before the new one gains it, and one Changed
				// covers the whole swap.
				Unassimilate(List[index]);
				Assimilate(value);
				List[index] = value;
				OnChanged(EventArgs.Empty);
			}
		}
		
		public int Add(NodeT value)
		{
			Assimilate(value);
			List.Add(value);
			OnChanged(EventArgs.Empty);
			// Returns the first matching position, so if the same node is already present earlier,
			// that earlier index is returned.
			return IndexOf(value);
		}

		public void Add(params NodeT[] nodes)
		{
			for (int i = 0; i < nodes.Length; i++)
				Add(nodes[i]);
		}
		
		public NodeT Append()
		{
			NodeT node = new NodeT();
			Add(node);
			return node;
		}
		
		public void Clear()
		{
			int count = Count;
			for(int i = 0; i < count; i++)
			{
				// Always takes index 0 because each removal shifts the rest down. Count is
				// captured first since it shrinks in the loop. Changed fires once at the end, even
				// when the collection was already empty.
				Unassimilate(this[0]);
				List.RemoveAt(0);
			}
			OnChanged(EventArgs.Empty);
		}
		
		public virtual CollectionT Clone()
		{
			// Builds a fresh collection with no parent or tree view and adds a clone of each node,
			// so each clone is assimilated into the copy, not into this collection.
			CollectionT nc = new CollectionT();
			for(int i = 0; i < Count; i++)
			{
				NodeT node = this[i];
				nc.Add( (NodeT)node.Clone() );
			}
			return nc;
		}
		
		public bool Contains(NodeT value)
		{
			return List.Contains(value);
		}
		
		public void CopyTo(Array array, int index)
		{
		}
		
		public int IndexOf(NodeT value)
		{
			return List.IndexOf(value);
		}
		
		public void Insert(int index, NodeT value)
		{
			// Negative indexes throw, while any index at or past the end appends through Add, so
			// Insert(10, n) on a three-item list places n at index 3.
			if(index < 0)
				throw new ArgumentException();
			if(index >= List.Count)
			{
				Add(value);
				return;
			}
			Assimilate(value);
			List.Insert(index, value);
			OnChanged(EventArgs.Empty);
		}
		
		public IEnumerator GetEnumerator()
		{
			return List.GetEnumerator();
		}
		
		public void Remove(NodeT value)
		{
			Unassimilate(value);
			List.Remove(value);
			OnChanged(EventArgs.Empty);
		}

		public void RemoveAt(int index)
		{
			// Goes through Remove so the node's family is cleared and Changed is raised, as for a
			// direct removal.
			Remove(this[index]);
		}

		#region INodeCollection Members

		INode INodeCollection.this[int index]
		{
			get {
				return (INode)this[index];
			}
			set {
				if(value is NodeT)
					this[index] = (NodeT)value;
				else
					throw new ArgumentException("value must be of type NodeT.");
			}
		}
		
		INodeCollection INodeCollection.Clone()
		{
			return Clone();
		}

		#endregion

		#region IList members

		object IList.this[int index]
		{
			get {
				return this[index];
			}
			set {
				if(value is NodeT)
					this[index] = (NodeT)value;
				else
					throw new ArgumentException("value must be of type NodeT.");
			}
		}
		
		int IList.Add(object value)
		{
			// Null fails the type test, so these untyped members throw ArgumentException for null
			// as well as for foreign types.
			if(value is NodeT)
				return Add((NodeT)value);
			else
				throw new ArgumentException("value must be of type NodeT.");
		}
		
		bool IList.Contains(object value)
		{
			if(value is NodeT)
				return Contains((NodeT)value);
			else
				throw new ArgumentException("value must be of type NodeT.");
		}
		
		int IList.IndexOf(object value)
		{
			if(value is NodeT)
				return IndexOf((NodeT)value);
			else
				throw new ArgumentException("value must be of type NodeT.");
		}
		
		void IList.Insert(int index, object value)
		{
			if(value is NodeT)
				Insert(index, (NodeT)value);
			else
				throw new ArgumentException("value must be of type NodeT.");
		}
		
		bool IList.IsFixedSize
		{
			get{
				return false;
			}
		}
		
		bool IList.IsReadOnly
		{
			get{
				return false;
			}
		}
		
		void IList.Remove(object value)
		{
			if(value is NodeT)
				Remove((NodeT)value);
			else
				throw new ArgumentException("value must be of type NodeT.");
		}

		#endregion

		#region ICollection members

		bool ICollection.IsSynchronized
		{
			get { return ((ICollection)List).IsSynchronized; }
		}

		object ICollection.SyncRoot
		{
			get { return ((ICollection)List).SyncRoot; }
		}

		#endregion

		protected virtual void Assimilate(NodeT node)
		{
			node.SetFamily((CollectionT)this);
			// Raised before the caller inserts the node into the list, so a handler reached
			// through NodeAssimilated sees the node's family set but the node not yet in the
			// collection.
			OnNodeAssimilated(new CustomTreeViewEventArgs(node));
		}
		
		protected virtual void Unassimilate(NodeT node)
		{
			node.SetFamily(default(CollectionT));
		}

		private void CountElementsRecursive(CollectionT collection, ref int count)
		{
			count += collection.Count;
			for (int i = 0; i < collection.Count; i++)
			{
				NodeT node = collection[i];
				CountElementsRecursive(node.Nodes, ref count);
			}
		}

		protected internal virtual void OnChanged(EventArgs e)
		{
			// Each notification below climbs one level per call, going to the parent node and then
			// to that node's family, until the root raises its own event. If a parent node has no
			// family, the notification stops and nothing is raised.
			if (Parent != null)
			{
				NodeT node = (NodeT)Parent;
				if (node.Family != null)
				{
					CollectionT collection = (CollectionT)node.Family;
					collection.OnChanged(e);
				}
			}
			else if (Changed != null)
				Changed(this, e);
		}

		protected internal virtual void OnNodeAssimilated(CustomTreeViewEventArgs e)
		{
			if (Parent != null)
			{
				NodeT node = (NodeT)Parent;
				if (node.Family != null)
				{
					CollectionT collection = (CollectionT)node.Family;
					collection.OnNodeAssimilated(e);
				}
			}
			else if (NodeAssimilated != null)
				NodeAssimilated(this, e);
		}

		protected internal virtual void OnNodeChecked(CustomTreeViewEventArgs e)
		{
			if (Parent != null)
			{
				NodeT node = (NodeT)Parent;
				if (node.Family != null)
				{
					CollectionT collection = (CollectionT)node.Family;
					collection.OnNodeChecked(e);
				}
			}
			else if (NodeChecked != null)
				NodeChecked(this, e);
		}

		protected internal virtual void OnNodeHeightChanged(CustomTreeViewEventArgs e)
		{
			if (Parent != null)
			{
				NodeT node = (NodeT)Parent;
				if (node.Family != null)
				{
					CollectionT collection = (CollectionT)node.Family;
					collection.OnNodeHeightChanged(e);
				}
			}
			else if (NodeHeightChanged != null)
				NodeHeightChanged(this, e);
		}

		protected internal virtual void OnNodeTextChanged(CustomTreeViewEventArgs e)
		{
			if (Parent != null)
			{
				NodeT node = (NodeT)Parent;
				if (node.Family != null)
				{
					CollectionT collection = (CollectionT)node.Family;
					collection.OnNodeTextChanged(e);
				}
			}
			else if (NodeTextChanged != null)
				NodeTextChanged(this, e);
		}

		protected internal virtual void OnNodeToggled(CustomTreeViewEventArgs e)
		{
			if (Parent != null)
			{
				NodeT node = (NodeT)Parent;
				if (node.Family != null)
				{
					CollectionT collection = (CollectionT)node.Family;
					collection.OnNodeToggled(e);
				}
			}
			else if (NodeToggled != null)
				NodeToggled(this, e);
		}

		protected virtual void OnTreeViewChanged(EventArgs e)
		{
			if (TreeViewChanged != null)
				TreeViewChanged(this, e);
		}

		protected virtual void OnParentSet(EventArgs e)
		{
			if (ParentSet != null)
				ParentSet(this, e);
		}

		INodeCollection INodeCollection.RootCollection
		{
			get {
				INodeCollection c = this;
				// Climbs parent item to parent family until a collection with no parent, or whose
				// parent item is held by no collection, is reached.
				while (c.Parent != null && c.Parent.Family != null)
					c = c.Parent.Family;
				return c;
			}
		}

		void RENVATRA.INodeCollection.SetTreeView(RENVATRA.Dialogs.CustomTreeView2 tree)
		{
			// Throws for any collection that has a parent node, which keeps the tree view on the
			// root only.
			if (Parent != null)
				throw new Exception("Only set the treeview of the root collection");
			// Assigning the same tree again raises no TreeViewChanged.
			if (this.tree != tree)
			{
				this.tree = tree;
				OnTreeViewChanged(EventArgs.Empty);
			}
		}

		void RENVATRA.INodeCollection.SetParent(INode node)
		{
			// Null and nodes of other types fail the type test and throw, so the parent can be
			// replaced here but never cleared.
			if (node is NodeT)
			{
				parent = (NodeT)node;
				OnParentSet(EventArgs.Empty);
			}
			else
				throw new ArgumentException("value must be of type NodeT.");
		}

	}

}
