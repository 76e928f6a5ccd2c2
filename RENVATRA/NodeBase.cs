using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RENVATRA.Dialogs;

namespace RENVATRA
{
	/// <summary>
	/// Defines the standard behavior for nodes used by RENVATRA.Dialogs.CustomTreeView2.
	/// </summary>
	public abstract class NodeBase<NodeT, CollectionT> : INode
		where NodeT : NodeBase<NodeT, CollectionT>, new()
		where CollectionT : NodeCollectionBase<NodeT, CollectionT>, new()
	{
		#region Fields & Events (16)

		private CollectionT nodes;

		/// <summary>
		/// Indicates whether a node should be checked.
		/// </summary>
		protected bool isChecked;

		/// <summary>
		/// The family member relationship for this item.
		/// </summary>
		protected CollectionT family = default(CollectionT);

		private int height = -1;
		private bool isExpanded = true;
		private bool isLink;
		private bool isVisible = true;
		private bool showCheckBox;
		private bool showRadioButton;
		private object tag;
		private string text;
		private int top;

		/// <summary>
		///  Occurs when the checked state changed.
		/// </summary>
		public event EventHandler CheckedChanged;

		/// <summary>
		/// Occurs when the expanded state changed.
		/// </summary>
		public event EventHandler ExpandedChanged;

		/// <summary>
		/// Occurs when a node belongs to a family.
		/// </summary>
		public event EventHandler FamilySet;

		/// <summary>
		/// Occurs when the node height changes.
		/// </summary>
		public event EventHandler HeightChanged;

		/// <summary>
		/// Occurs when the show checkbox state changed.
		/// </summary>
		public event EventHandler ShowCheckBoxChanged;

		/// <summary>
		/// 	Occurs when the show radiobutton state changes.
		/// </summary>
		public event EventHandler ShowRadioButtonChanged;

		/// <summary>
		/// Occurs when the display text changed.
		/// </summary>
		public event EventHandler TextChanged;

		/// <summary>
		/// Occurs when the visible state changed.
		/// </summary>
		public event EventHandler VisibleChanged;

		#endregion Fields & Events

		#region Construction (1)

		/// <summary>
		/// Creates an instance of the Node class.
		/// </summary>
		public NodeBase()
		{
			// Every node starts with an empty child collection, so Nodes is non-null after
			// construction.
			Nodes = new CollectionT();
		}

		#endregion Construction

		#region Properties (41)

		/// <summary>
		/// Gets the collection of child nodes.
		/// </summary>
		public CollectionT Nodes
		{
			get
			{
				return nodes;
			}
			set
			{
				// SetParent runs before the field changes, so the new collection already points at
				// this node when the family is notified. Passing null fails at the cast call.
				if (nodes != value)
				{
					((INodeCollection)value).SetParent(this);
					nodes = value;
					if (Family != null)
					{
						Family.OnChanged(EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Gets the collection of sibling nodes.
		/// </summary>
		public CollectionT Family
		{
			get
			{
				return family;
			}
		}

		/// <summary>
		/// Gets the parent node.
		/// </summary>
		public NodeT Parent
		{
			get
			{
				if (family == null)
					return null;
				// The result is null when the collection's parent is not a NodeT, which marks a
				// top-level node.
				return family.Parent as NodeT;
			}
		}

		/// <summary>
		/// Gets the tree view that contains this Node.
		/// </summary>
		public RENVATRA.Dialogs.CustomTreeView2 TreeView
		{
			get
			{
				if (family == null)
					return null;
				return family.TreeView;
			}
		}

		/// <summary>
		/// Gets the zero-based index of the current Node within the family collection.
		/// </summary>
		public int Index
		{
			get
			{
				if (Family == null)
					return -1;
				return Family.IndexOf((NodeT)this);
			}
		}

		/// <summary>
		/// Gets the next adjacent node, regardless of visibility state.
		/// </summary>
		public NodeT Next
		{
			get
			{
				if (Family == null)
					return null;
				// Next walks depth-first in pre-order: the first child, else the next sibling,
				// else the next sibling of the nearest ancestor that has one. For A{A1, A2}, B the
				// order is A, A1, A2, B, and B yields null.
				if (Nodes.Count > 0)
					return Nodes[0];
				var index = Family.IndexOf((NodeT)this) + 1;
				var node = (NodeT)this;
				// Climbs while the current node is the last in its family. The loop ends with null
				// once it passes the top-level collection.
				while (index >= node.Family.Count)
				{
					node = node.Parent;
					if (node == null)
						return null;
					index = node.Family.IndexOf(node) + 1;
				}
				return node.Family[index];
			}
		}

		/// <summary>
		/// Gets the previous adjacent node, regardless of visibility state.
		/// </summary>
		public NodeT Previous
		{
			get
			{
				if (Family == null)
					return null;
				// Previous mirrors Next: the deepest last descendant of the previous sibling, else
				// the parent. For A{A1, A2}, B, Previous of B is A2.
				var index = Index;
				if (index > 0)
				{
					var node = family[index - 1];
					while (node.Nodes.Count > 0)
					{
						node = node.Nodes[node.Nodes.Count - 1];
					}
					return node;
				}
				return Parent;
			}
		}

		/// <summary>
		/// Gets the next sibling of the node, regardless of visibility state.
		/// </summary>
		public NodeT NextSibling
		{
			get
			{
				if (Family == null)
					return null;
				var index = Index;
				index++;
				if (index >= Family.Count)
					return null;
				return Family[index];
			}
		}

		/// <summary>
		/// Gets the pervious sibling of the node, regardless of visibility state.
		/// </summary>
		public NodeT PreviousSibling
		{
			get
			{
				if (Family == null)
					return null;
				var index = Index;
				index--;
				if (index < 0)
					return null;
				return Family[index];
			}
		}

		/// <summary>
		/// Gets the next visible node.
		/// </summary>
		public NodeT NextVisible
		{
			get
			{
				if (Family == null)
					return null;
				var node = (NodeT)this;
				// The do-while never returns the starting node. IsVisible also hides nodes under
				// collapsed ancestors, so collapsed branches are skipped.
				do
				{
					node = node.Next;
				}
				while (node != null && !node.IsVisible);
				return node;
			}
		}

		/// <summary>
		/// Gets the previous visible node.
		/// </summary>
		public NodeT PreviousVisible
		{
			get
			{
				if (Family == null)
					return null;
				var node = (NodeT)this;
				do
				{
					node = node.Previous;
				}
				while (node != null && !node.IsVisible);
				return node;
			}
		}

		/// <summary>
		/// Gets the current level of the node.
		/// </summary>
		public int Level
		{
			get
			{
				int level = 0;
				var node = Parent;
				while (node != null)
				{
					level++;
					node = node.Parent;
				}
				return level;
			}
		}

		/// <summary>
		/// Gets the perceived level of the node.
		/// The perceived level relies on the visible state of parent nodes.
		/// </summary>
		public int PerceivedLevel
		{
			get
			{
				int level = 0;
				var node = Parent;
				while (node != null)
				{
					// Only visible ancestors count. A node whose parent has IsVisible set to false
					// has Level 2 under a visible grandparent but PerceivedLevel 1.
					if (node.IsVisible) level++;
					node = node.Parent;
				}
				return level;
			}
		}

		// INode implementation
		INodeCollection INode.Nodes
		{
			get
			{
				return Nodes;
			}
			set
			{
				Nodes = (CollectionT)value;
			}
		}
		INodeCollection INode.Family
		{
			get
			{
				return family;
			}
		}
		INode INode.Parent
		{
			get
			{
				return Parent;
			}
		}
		INode INode.Next
		{
			get
			{
				return Next;
			}
		}
		INode INode.Previous
		{
			get
			{
				return Previous;
			}
		}
		INode INode.NextSibling
		{
			get
			{
				return NextSibling;
			}
		}
		INode INode.PreviousSibling
		{
			get
			{
				return PreviousSibling;
			}
		}
		INode INode.NextVisible
		{
			get
			{
				return NextVisible;
			}
		}
		INode INode.PreviousVisible
		{
			get
			{
				return PreviousVisible;
			}
		}

		/// <summary>
		/// Gets the bounds of the node relative to its surrounding tree.
		/// </summary>
		public Rectangle Bounds
		{
			get
			{
				if (TreeView == null)
					return Rectangle.Empty;
				// Bounds span the full surface width. The tree supplies top through INode.Top.
				return new Rectangle(0, top, TreeView.surface.Width, Height);
			}
		}

		int INode.Top
		{
			get
			{
				return top;
			}
			set
			{
				top = value;
			}
		}

		/// <summary>
		/// Gets the delimited text of the full path of the node, starting at the topmost root node.
		/// </summary>
		public virtual string FullPath
		{
			get
			{
				var s = Text;
				var node = Parent;
				while (node != null)
				{
					// Text is joined with "/" from the root down. A null Text contributes an empty
					// segment.
					s = node.Text + "/" + s;
					node = node.Parent;
				}
				return s;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the node is checked.
		/// </summary>
		public bool IsChecked
		{
			get
			{
				return isChecked;
			}
			set
			{
				if (isChecked != value)
				{
					// Checking a radio node first unchecks every node in its family, even siblings
					// that show check boxes. Each sibling raises its own events. Unchecking never
					// touches siblings.
					if(value && ShowRadioButton && (Family!=null))
					{
						for(int i=0;i<family.Count;i++)
						{
							NodeT n=family[i];
							n.IsChecked=false;
						}
					}

					// The field is assigned after the loop, so the loop's write to this node is a
					// no-op because it is still unchecked then.
					isChecked = value;
					OnCheckedChanged(EventArgs.Empty);

					if (Family != null)
					{
						Family.OnNodeChecked(new CustomTreeViewEventArgs(this));
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Node is expanded.
		/// If true, the node is expanded; otherwise, false.
		/// </summary>
		public bool IsExpanded
		{
			get
			{
				return isExpanded;
			}
			set
			{
				if (isExpanded != value)
				{
					isExpanded = value;
					OnExpandedChanged(EventArgs.Empty);

					if (Family != null)
					{
						Family.OnNodeToggled(new CustomTreeViewEventArgs(this));
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether this node
		/// is used like hyperlink.
		/// </summary>
		public bool IsLink
		{
			get
			{
				return isLink;
			}
			set
			{
				if (isLink != value)
				{
					isLink = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the node is visible.
		/// </summary>
		public virtual bool IsVisible
		{
			get
			{
				// The getter returns false under any collapsed ancestor, whatever was last set.
				// The setter stores only this node's own flag.
				var node = Parent;
				while (node != null)
				{
					if (!node.IsExpanded)
						return false;
					node = node.Parent;
				}
				return isVisible;
			}
			set
			{
				if (isVisible != value)
				{
					isVisible = value;
					OnVisibleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the height of the node.
		/// </summary>
		public int Height
		{
			get
			{
				// A node outside a tree always reports height 0. Any negative stored height, the
				// initial -1 included, falls back to the tree's item height.
				if (TreeView == null)
					return 0;
				if (height >= 0)
				{
					return height;
				}
				return TreeView.ItemHeightInternal;
			}
			set
			{
				if (height != value)
				{
					height = value;
					OnHeightChanged(EventArgs.Empty);
					if (Family != null)
					{
						Family.OnNodeHeightChanged(new CustomTreeViewEventArgs(this));
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the node's check box is displayed when
		/// the CustomTreeView2.CheckBoxes property is set to true.
		/// </summary>
		public virtual bool ShowCheckBox
		{
			get
			{
				return showCheckBox;
			}
			set
			{
				if (showCheckBox != value)
				{
					showCheckBox = value;
					// Check box and radio button are mutually exclusive. Turning one on switches
					// the other off, and that change event fires before this one. The recursion
					// stops because setting false never calls back.
					if (value)
						ShowRadioButton = false;
					OnShowCheckBoxChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the node's radio button is displayed when
		/// the CustomTreeView2.CheckBoxes property is set to true.
		/// </summary>
		public virtual bool ShowRadioButton
		{
			get
			{
				return showRadioButton;
			}
			set
			{
				if (showRadioButton != value)
				{
					showRadioButton = value;
					if (value)
						ShowCheckBox = false;
					OnShowRadioButtonChanged(System.EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the object that contains data about the node.
		/// </summary>
		public virtual object Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}

		/// <summary>
		/// Gets or sets the text displayed in the node's label.
		/// </summary>
		public virtual string Text
		{
			get
			{
				return text;
			}
			set
			{
				if (text != value)
				{
					text = value;
					OnTextChanged(EventArgs.Empty);
					if (Family != null)
					{
						Family.OnNodeTextChanged(new CustomTreeViewEventArgs(this));
					}
				}
			}
		}

		#endregion Properties

		#region Methods (10)

		/// <summary>
		/// Start editing the label of this node.
		/// </summary>
		public void BeginEdit()
		{
			TreeView.BeginEdit(this);
		}

		/// <summary>
		/// Creates a clone of this node.
		/// </summary>
		/// <returns>The clone of this node.</returns>
		public virtual NodeT Clone()
		{
			// MemberwiseClone copies event subscribers, Tag and text by reference.
			var clone = (NodeT)MemberwiseClone();
			// Family is cleared before Nodes is set, so the Nodes setter does not notify the
			// original node's family. The clone starts detached.
			clone.family = null;
			clone.Nodes = Nodes.Clone();
			return clone;
		}

		/// <summary>
		/// Collapses the node.
		/// </summary>
		public void Collapse()
		{
			IsExpanded = false;
		}

		/// <summary>
		/// Draws content in tree view on specified pixel position.
		/// </summary>
		/// <param name="e">The information about drawing of a tree node.</param>
		public virtual void Draw(DrawNodeEventArgs2 e)
		{
			Rectangle textBounds = e.textBounds;
			string text = Text;

			// Drawing needs the node to be in a tree, and so do BeginEdit and Refresh.
			Font font = TreeView.Font;
			Brush foreBrush = null;

			#region Determine font and brush
			if (TreeView.Drawing == CustomDrawing.MatchSystem)
			{
				if (e.isSelected)
				{
					foreBrush = SystemBrushes.HighlightText;
				}
				else if (e.isHighlighted)
				{
					foreBrush = SystemBrushes.HighlightText;
				}
				else
				{
					foreBrush = SystemBrushes.WindowText;
				}
			}
			else if (TreeView.Drawing == CustomDrawing.LANROTOR)
			{
				foreBrush = TreeView.brushForeground;
				if (e.isHighlighted)
				{
					font = new Font(font, FontStyle.Underline);
				}
			}
			#endregion

			// Draw text
			e.graphics.DrawString(text, font, foreBrush, textBounds, TreeView.StringFormat);
		}

		/// <summary>
		/// Expands the node.
		/// </summary>
		public void Expand()
		{
			IsExpanded = true;
		}

		/// <summary>
		/// Inserts a node at the next adjacent place within the node family.
		/// The return value is the zero-based index at which the node is inserted,
		/// or -1 if the node is already inserted and wasn't moved.
		/// </summary>
		/// <param name="node">The node to insert.</param>
		/// <returns>The index of the inserted node.</returns>
		public int Insert(INode node)
		{
			// Index is -1 without a family, so index becomes 0 there, but the method returns -1
			// without inserting. Otherwise the node lands directly after this one.
			int index = Index + 1;
			if (Family != null)
				Family.Insert(index, (NodeT)node);
			else return -1;
			return index;
		}

		/// <summary>
		/// Refresh this node.
		/// </summary>
		public void Refresh()
		{
			TreeView.RefreshNode(this);
		}

		/// <summary>
		/// Removes this node from the family.
		/// </summary>
		public void Remove()
		{
			if (Family != null)
				Family.Remove((NodeT)this);
		}

		/// <summary>
		/// Toggles the expanded state of the node.
		/// </summary>
		public void Toggle()
		{
			IsExpanded = !IsExpanded;
		}

		/// <summary>
		/// Returns a human-readable string that represents this instance.
		/// </summary>
		public override string ToString()
		{
			// Returns the raw text, which may be null.
			return this.text;
		}

		#endregion Methods

		#region INode Members

		INode INode.Clone()
		{
			return Clone();
		}

		#endregion

		#region Internal Methods

		internal void SetFamily(CollectionT family)
		{
			// FamilySet fires only on an actual change of collection.
			if (this.family != family)
			{
				this.family = family;
				OnFamilySet(EventArgs.Empty);
			}
		}

		#endregion Internal Methods

		#region Event Handling (9)

		/// <summary>
		/// Called when the CheckedChanged events occurs.
		/// </summary>
		protected virtual void OnCheckedChanged(EventArgs e)
		{
			if (CheckedChanged != null)
			{
				CheckedChanged(this, e);
			}
		}

		/// <summary>
		/// Called when the ExpandedChanged events occurs.
		/// </summary>
		protected virtual void OnExpandedChanged(EventArgs e)
		{
			if (ExpandedChanged != null)
			{
				ExpandedChanged(this, e);
			}
		}

		/// <summary>
		/// Called when the FamilySet events occurs.
		/// </summary>
		protected virtual void OnFamilySet(EventArgs e)
		{
			if (FamilySet != null)
			{
				FamilySet(this, e);
			}
		}

		/// <summary>
		/// Called when the HeightChanged events occurs.
		/// </summary>
		protected virtual void OnHeightChanged(EventArgs e)
		{
			if (HeightChanged != null)
			{
				HeightChanged(this, e);
			}
		}

		/// <summary>
		/// Called when the ShowCheckBoxChanged events occurs.
		/// </summary>
		protected virtual void OnShowCheckBoxChanged(EventArgs e)
		{
			if (ShowCheckBoxChanged != null)
			{
				ShowCheckBoxChanged(this, e);
			}
		}

		/// <summary>
		/// Called when the ShowRadioButtonChanged event occurs.
		/// </summary>
		protected virtual void OnShowRadioButtonChanged(EventArgs e)
		{
			if (ShowRadioButtonChanged != null)
			{
				ShowRadioButtonChanged(this,e);
			}
		}

		/// <summary>
		/// Called when the TextChanged events occurs.
		/// </summary>
		protected virtual void OnTextChanged(EventArgs e)
		{
			if (TextChanged != null)
			{
				TextChanged(this, e);
			}
		}

		/// <summary>
		/// Called when the VisibleChanged events occurs.
		/// </summary>
		protected virtual void OnVisibleChanged(EventArgs e)
		{
			if (VisibleChanged != null)
			{
				VisibleChanged(this, e);
			}
		}

		#endregion Event Handling
	}

}
