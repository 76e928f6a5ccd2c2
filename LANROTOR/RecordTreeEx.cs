// Owner: ui-content
using System;
using RENVATRA;
using RENVATRA.Dialogs;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// A record tree that lists the records of a recordset under their categories, with a link at
	/// its top that makes a new record.
	/// </summary>
	public class RecordTreeEx : RecordTree
	{
		/// <summary>
		/// The link node "New Hymn..." (after the type shown); null before a recordset is shown.
		/// </summary>
		private LinkNode nodeNew;

		/// <summary>
		/// The user asks for a new record.
		/// </summary>
		public event EventHandler NewRecord;

		/// <summary>
		/// Lists the records of the recordset (called typeName, as "Hymn", "Element"), under a link
		/// that asks for a new one. The tree, disabled until then, is enabled with a recordset.
		/// </summary>
		public void DisplayRecordset(IRecordset recordset, string typeName)
		{
			this.Enabled = recordset != null;
			this.SetRecordset(recordset);
			this.nodeNew = new LinkNode(String.Format("New {0}...", typeName));
			this.Nodes.Insert(0, this.nodeNew);
		}

		protected virtual void OnNewRecord(EventArgs e)
		{
			if (this.NewRecord != null)
				this.NewRecord(this, e);
		}

		protected override void OnLinkClicked(CustomTreeViewEventArgs e)
		{
			base.OnLinkClicked(e);
			if (e.Node == this.nodeNew)
				this.OnNewRecord(EventArgs.Empty);
		}

		// The link is neither a record nor a category: it is not selected, dragged, dropped on,
		// drawn as a category or deleted.
		public override bool CanSelectNodeInternal(INode node)
		{
			return node != this.nodeNew && base.CanSelectNodeInternal(node);
		}

		public override bool CanDragNode(INode dragNode)
		{
			return dragNode != this.nodeNew && base.CanDragNode(dragNode);
		}

		public override bool CanReorderToNode(INode dragNode, ref INode dropTarget)
		{
			return dropTarget != this.nodeNew && base.CanReorderToNode(dragNode, ref dropTarget);
		}

		public override bool CanNodeHaveChildren(INode node)
		{
			return node != this.nodeNew && base.CanNodeHaveChildren(node);
		}

		protected override bool CanDeleteNode(INode node, bool prompt)
		{
			return node != this.nodeNew && base.CanDeleteNode(node, prompt);
		}

		/// <summary>
		/// First shown, the tree's window is made anew in its parent's: a tree measures its nodes
		/// (a Graphics of its window) as it is laid out, so a hidden one has a window before its
		/// parent, which Mono leaves under its parking window when the tree is shown.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			if (this.Visible && this.IsHandleCreated && !this.shown) {
				this.shown = true;
				this.RecreateHandle();
			}
			base.OnVisibleChanged(e);
		}

		private bool shown;

		protected override void OnDrawNode(DrawNodeEventArgs2 e)
		{
			if (e.node == this.nodeNew) {
				e.DrawDefault();
				e.node.Draw(e);
				return;
			}
			base.OnDrawNode(e);
		}
	}
}
