using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace RENVATRA.Dialogs
{
	public delegate void CustomTreeViewEventHandler(object sender, CustomTreeViewEventArgs e);
	public delegate void CustomTreeViewCancelEventHandler(object sender, CustomTreeViewCancelEventArgs e);
	public delegate void CustomTreeViewCanDropEventHandler(object sender, CustomTreeViewCanDropEventArgs e);
	public delegate void AfterNodeLabelEditEventHandler(object sender, AfterNodeLabelEditEventArgs e);
	public delegate void BeforeNodeLabelEditEventHandler(object sender, BeforeNodeLabelEditEventArgs e);
	public delegate void CustomDragDropEventHandler(object sender, CustomDragDropEventArgs e);
	public delegate void DrawNodeEventHandler2(object sender, DrawNodeEventArgs2 e);
	public delegate void ResultTreeSearchEventHandler(object sender, ResultTreeSearchEventArgs e);

	/// <summary>
	/// The node that an event of a CustomTreeView2 or of its node collections is about.
	/// </summary>
	public class CustomTreeViewEventArgs : EventArgs
	{
		private INode node;

		public CustomTreeViewEventArgs(INode node)
		{
			this.node = node;
		}

		public INode Node
		{
			get { return node; }
		}
	}

	/// <summary>
	/// A node about to be selected, highlighted or deleted; a handler sets Cancel to prevent it.
	/// </summary>
	public class CustomTreeViewCancelEventArgs : CancelEventArgs
	{
		private INode node;

		public CustomTreeViewCancelEventArgs(INode node, bool cancel) : base(cancel)
		{
			this.node = node;
		}

		public INode Node
		{
			get { return node; }
		}
	}

	/// <summary>
	/// Asks whether a node dragged from elsewhere may be dropped on the target; a handler sets
	/// Result. Nothing may be dropped unless a handler allows it.
	/// </summary>
	public class CustomTreeViewCanDropEventArgs : EventArgs
	{
		private INode dragNode;
		private INode dropTarget;
		private bool result;

		public CustomTreeViewCanDropEventArgs(INode dragNode, INode dropTarget)
		{
			this.dragNode = dragNode;
			this.dropTarget = dropTarget;
		}

		public INode DragNode
		{
			get { return dragNode; }
		}

		public INode DropTarget
		{
			get { return dropTarget; }
		}

		public bool Result
		{
			get { return result; }
			set { result = value; }
		}
	}

	/// <summary>
	/// The text a node's label was edited to; a handler sets Cancel to keep the old text.
	/// </summary>
	public class AfterNodeLabelEditEventArgs : CancelEventArgs
	{
		private INode node;
		private string label;

		public AfterNodeLabelEditEventArgs(INode node, string label, bool cancel) : base(cancel)
		{
			this.node = node;
			this.label = label;
		}

		public INode Node
		{
			get { return node; }
		}

		public string Label
		{
			get { return label; }
		}
	}

	/// <summary>
	/// A node's label about to be edited; a handler sets Cancel to prevent the edit or MaxLength
	/// to limit the text.
	/// </summary>
	public class BeforeNodeLabelEditEventArgs : CancelEventArgs
	{
		private INode node;
		private string label;
		private int maxLength = 32767;

		public BeforeNodeLabelEditEventArgs(INode node, string label, bool cancel) : base(cancel)
		{
			this.node = node;
			this.label = label;
		}

		public INode Node
		{
			get { return node; }
		}

		public string Label
		{
			get { return label; }
		}

		/// <summary>
		/// The longest text the label may take; a text box's own limit unless a handler sets it.
		/// </summary>
		public int MaxLength
		{
			get { return maxLength; }
			set { maxLength = value; }
		}
	}

	/// <summary>
	/// A drag over or a drop on a CustomTreeView2: the dragged node, the node under the mouse and
	/// where the node would go.
	/// </summary>
	public class CustomDragDropEventArgs : EventArgs
	{
		private DragEventArgs dragEventArgs;
		private DropAction dropAction;
		private INode dropTarget;
		private bool handled;

		public CustomDragDropEventArgs(DragEventArgs e, DropAction dropAction, INode dropTarget)
		{
			this.dragEventArgs = e;
			this.dropAction = dropAction;
			this.dropTarget = dropTarget;
		}

		/// <summary>
		/// The node carried by the drag data; null when it carries none.
		/// </summary>
		public INode DragNode
		{
			get { return CustomTreeView2.GetDragNode(dragEventArgs); }
		}

		public INode DropTarget
		{
			get { return dropTarget; }
		}

		public DropAction DropAction
		{
			get { return dropAction; }
		}

		public bool Handled
		{
			get { return handled; }
			set { handled = value; }
		}
	}
}
