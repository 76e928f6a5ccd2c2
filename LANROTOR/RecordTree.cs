/*
 * Shows the records of an IRecordset as a tree. A node whose Tag is an IRecord is a record, and a
 * node with a null Tag is a category that can hold other nodes. Relist rebuilds every node from
 * the recordset. Append subscribes to each record's NameChanged and CategoryChanged events and
 * stores the node back on the record, and FindRecord uses that link to find a record's node
 * without searching. Changes made in the tree flow back to the records: label edits rename them,
 * drags and sorts renumber their order and can change their category, and deleting a node deletes
 * the record. Selecting a node first raises the cancellable RecordSelecting event and then
 * RecordSelected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using RENVATRA;
using RENVATRA.Dialogs;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	public class RecordTree : CustomTreeView2
	{
		#region Instance Methods
//――――――――――――――――――――――――――――――――――――――

		public RecordTree()
		{
			InitializeComponent();
			// Set after InitializeComponent, so these values replace whatever the designer setup
			// left.
			this.Toggle  = NodeToggleAgent.SimpleArrow;
			this.Drawing = CustomDrawing.WinTheme;
		}

		//
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AllowReorder = true;
			this.ItemIndent = 4;
			this.Name = "RecordTree";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		//
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
		#region Instance Properties
//――――――――――――――――――――――――――――――――――――――

		//
		[Browsable(false)]
		[ReadOnly(true)]
		public IRecordset Recordset {
			// Assigning a recordset rebuilds the whole tree at once.
			get { return recordset; }
			set { SetRecordset(value); }
		}

		//
		[Browsable(false)]
		[ReadOnly(true)]
		public IRecord SelectedRecord {
			// A category node has no IRecord in its Tag, so selecting one yields null here. The
			// setter uses the record's stored node, and a null record clears the selection.
			get {
				INode node = this.SelectedNode;
				return ((node != null) ? (node.Tag as IRecord) : null);
			}
			set { this.SelectedNode = FindRecord(value); }
		}

		//
		public bool UseLANROTORDrawing {
			// Only WinTheme counts as true; any other drawing mode reads as false, and setting
			// false switches to Simple.
			get { return (Drawing == CustomDrawing.WinTheme); }
			set { Drawing = value ? CustomDrawing.WinTheme : CustomDrawing.Simple; }
		}

		//
		public bool SaveOnDelete {
			get { return saveOnDelete; }
			set { saveOnDelete = value; }
		}

		#endregion
		#region Instance Methods
//――――――――――――――――――――――――――――――――――――――

		public void SetRecordset(IRecordset value)
		{
			SetRecordset(value, null);
		}

		//
		public void SetRecordset(IRecordset value, ProgressedMethodArgs e)
		{
			this.recordset = value;
			Relist(e);
		}

		//
		public void Relist()
		{
			Relist(null);
		}

		//
		public void Relist(ProgressedMethodArgs e)
		{
			// The nodes are built into a fresh collection and assigned in one step; when a
			// progress argument is given, Value2 counts up to recordset.Count.
			CustomNodeCollection nodes = new CustomNodeCollection();
			if (recordset != null) {
				if (e != null) {
					e.Maximum2 = recordset.Count;
					e.Value2 = 0;
				}
				foreach (IRecord record in recordset) {
					this.Append(nodes, record);
					if (e != null) {
						e.Value2++;
					}
				}
			}

			this.Nodes = nodes;
			this.ScrollToTop();
			// After a rebuild nothing is selected, so listeners are told with a null node and a
			// null record.
			this.OnRecordSelected(null, null);
		}

		//
		public INode AppendNew()
		{
			return this.AppendNew(true);
		}

		//
		public INode AppendNew(bool editLabel)
		{
			// The recordset creates the new record, so a recordset must be set before this is
			// called.
			INode node = this.AppendNew(recordset.Append());
			if (editLabel) {
				node.BeginEdit();
			}
			return node;
		}

		//
		public INode AppendNew(IRecord record)
		{
			// Determine its folder/category:
			INode selectedNode = this.SelectedNode;
			// Climbs from the selected node to the nearest category node and uses its FullPath as
			// the record's category. If nothing is selected, or no category node is found above
			// it, the record's category is left as it was.
			while (selectedNode != null) {
				if (selectedNode.Tag != null) {
					selectedNode = selectedNode.Parent;
				} else {
					record.SetCategory(selectedNode.FullPath);
					break;
				}
			}

			// Add the item:
			INode node = this.Append((CustomNodeCollection)this.Nodes, record);
			this.SelectedNode = node;
			return node;
		}

		//
		public void AddCategory()
		{
			// With static categories no category node may be added.
			if (recordset.HasStaticCategories) {
				MessageBox.Show("That action is not valid for the current IRecordset.", "Cannot Change Categories", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			// Built from text only, the node has a null Tag and so becomes a top-level category;
			// label editing starts right away so the user can rename it.
			INode node = new CustomNode("New Category");
			this.BeginUpdate();
			this.Nodes.Add(node);
			this.EndUpdate();
			this.SelectedNode = node;
			node.BeginEdit();
		}

		//
		public void Duplicate()
		{
			IRecord record = this.SelectedRecord;
			if (record != null) {
				IRecord copy = record.Clone();

				// Picks the first name no record uses: "Copy of X", then "Copy 2 of X", "Copy 3 of
				// X", and so on. If "Copy of X" and "Copy 2 of X" both exist, the copy gets "Copy
				// 3 of X". The test uses string.Equals, which is case-sensitive.
				bool dup;
				int n = 2;
				string newName;
				if (recordset != null) {
					newName = "Copy of " + copy.name;
					dup = false;
					for (int i = 0; i < recordset.Count; ++i) {
						if (recordset[i].name.Equals(newName)) {
							dup = true;
							break;
						}
					}
					while (dup) {
						dup = false;
						newName = "Copy " + n + " of " + copy.name;
						++n;
						for (int i = 0; i < recordset.Count; ++i) {
							if (recordset[i].name.Equals(newName)) {
								dup = true;
								break;
							}
						}
					}
					copy.name = newName;
				}

				recordset.Add(copy);
				// The original record is still selected, so AppendNew climbs from it and gives the
				// copy the same category.
				AppendNew(copy);
			}
		}

		//
		public void SaveOrderOfNodes()
		{
			// Order numbers are written with the recordset's SuspendReorder flag set, and the flag
			// is cleared when numbering ends.
			recordset.SuspendReorder = true;
			int nextIndex = 0;
			SaveOrderOfNodes(this.Nodes, ref nextIndex);
			recordset.SuspendReorder = false;
		}

		//
		private INode Append(CustomNodeCollection nodes, IRecord record)
		{
			// Removing before adding keeps a handler from being attached twice when the same
			// record is appended again, as happens on a relist or a category change.
			record.NameChanged -= record_NameChanged;
			record.NameChanged += record_NameChanged;
			record.CategoryChanged -= record_CategoryChanged;
			record.CategoryChanged += record_CategoryChanged;

			CustomNode node = new CustomNode(record);
			// This back-link is what FindRecord, record_NameChanged and record_CategoryChanged use
			// to find the node.
			record.node = node;

			nodes.AddUsingPath(node, record.GetCategory());

			return node;
		}

		//
		private INode FindRecord(IRecord record)
		{
			return record != null ? record.node : null;
		}

		//
		public INode FindRecordWithText(string text)
		{
			// An empty search text matches nothing.
			if (text.Length == 0) {
				return null;
			}
			return this.FindRecordWithTextRecursive(this.Nodes, text);
		}

		//
		private INode FindRecordWithTextRecursive(INodeCollection nodes, string text)
		{
			foreach (INode node in nodes)
			{
				// Node text goes through Utilities.ProcessString before the prefix test, while the
				// search text is used as given; only record nodes can match, but category nodes
				// are searched into depth-first and the first match is returned.
				string nodeText = Utilities.ProcessString(node.Text, true, true, true);

				if (node.Tag != null && nodeText.StartsWith(text)) {
					return node;
				}

				INode result = this.FindRecordWithTextRecursive(node.Nodes, text);
				if (result != null) {
					return result;
				}
			}
			return null;
		}

		//
		public event RecordSelectingEventHandler RecordSelecting;

		//
		public event RecordTreeEventHandler RecordSelected;

		//
		protected virtual void OnRecordSelected(INode node, IRecord record)
		{
			if (RecordSelected != null) {
				RecordSelected(this, new RecordTreeEventArgs(node, record));
			}
		}

		//
		private void SaveOrderOfNodes(INodeCollection nodes, ref int nextIndex)
		{
			if (nodes == null) {
				return;
			}

			foreach (RENVATRA.INode node in nodes)
			{
				if (node.Tag is IRecord) {
					IRecord record = (IRecord)node.Tag;
					record.order = nextIndex;
					nextIndex++;
				}
				this.SaveOrderOfNodes(node.Nodes, ref nextIndex);
			}
		}

		#endregion
		#region User Input Methods
//――――――――――――――――――――――――――――――――――――――

		//
		protected override void OnBeforeSelect(CustomTreeViewCancelEventArgs e)
		{
			// Any handler can set Cancel, which stops the selection change; the base handler is
			// called either way.
			RecordSelectingEventArgs args = new RecordSelectingEventArgs(
				this.SelectedNode, e.Node);
			if (RecordSelecting != null) {
				RecordSelecting(this, args);
			}
			if (args.Cancel) {
				e.Cancel = true;
			}
			base.OnBeforeSelect(e);
		}

		//
		protected override void OnAfterSelect(System.EventArgs e)
		{
			base.OnAfterSelect(e);

			INode node = this.SelectedNode;
			IRecord record = (node != null) ? (node.Tag as IRecord) : null;

			this.OnRecordSelected(node, record);
		}

		//
		protected override void OnBeforeLabelEdit(BeforeNodeLabelEditEventArgs e)
		{
			// Record labels can always be edited; category labels can only be edited when
			// categories are not static.
			if (e.Node != null && !(e.Node.Tag is IRecord) && recordset.HasStaticCategories) {
				e.Cancel = true;
			}
		}

		//
		protected override void OnAfterLabelEdit(AfterNodeLabelEditEventArgs e)
		{
			IRecord record = null;

			if (e.Node != null) {
				record = (e.Node.Tag as IRecord);
			}

			if (record != null) {
				// Renaming goes through the record, which keeps the tree label and the record name
				// the same.
				record.name = e.Label;
			}
		}

		//
		protected override bool CanDeleteNode(INode node, bool prompt)
		{
			// Without a prompt, deletion is always allowed. A record asks for confirmation using
			// its type name and ToString, an empty category is deleted without asking, and a
			// category with children asks before deleting all of them.
			if (!prompt) {
				return true;
			}

			if (node.Tag is IRecord) {
				IRecord record = (IRecord)node.Tag;

				StringBuilder sb = new StringBuilder();
				sb.Append("Do you want to delete the ");
				sb.Append(record.GetType().Name);
				sb.Append(" \"");
				sb.Append(record.ToString());
				sb.Append("\"?");

				return MessageBox.Show(
					sb.ToString(),
					String.Format("Delete {0}", record.GetType().Name),
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question)
					==
					DialogResult.Yes;
			}

			if (node.Nodes.Count == 0) {
				return true;
			}

			return MessageBox.Show(
				String.Format("Do you want to delete the category \"{0}\" and all the records it contains?", node.Text),
				"Delete Node",
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question)
				==
				DialogResult.Yes;
		}

		//
		protected override void RemoveNode(RENVATRA.INode node)
		{
			if (node == null) {
				return;
			}

			// A record is deleted, and saved as well when SaveOnDelete is set. A category's
			// children are removed one by one through this method, so the records under it get the
			// same handling.
			if (node.Tag is IRecord) {
				IRecord record = (IRecord)node.Tag;
				record.Delete();
				if (this.SaveOnDelete)
					record.Save();
			} else {
				while (node.Nodes.Count > 0) {
					// Always index 0, because each call is expected to take that child out of
					// node.Nodes; otherwise the loop would not end.
					this.RemoveNode(node.Nodes[0]);
				}
			}
			base.RemoveNode(node);
		}

		//
		public override bool CanReorderToNode(INode dragNode, ref INode dropTarget)
		{
			if (!base.CanReorderToNode(dragNode, ref dropTarget)) {
				return false;
			}
			return true;
		}

		//
		protected override void OnDragReorder(CustomDragDropEventArgs e)
		{
			INode oldNode = e.DragNode;
			// The path is captured before the base moves the node, so the record's category is
			// only changed when the move put it under a different path.
			string oldPath = oldNode.FullPath;

			base.OnDragReorder(e);
			// Renumbers every record in its new tree order after the move.
			this.SaveOrderOfNodes();

			INode newNode = e.DragNode;
			if (newNode.Tag is IRecord) {
				IRecord record = (IRecord)newNode.Tag;
				if (oldPath != newNode.FullPath) {
					// The IRecord's category must be modified by the treeview: remove the name of the
					// node, then trim the last folder seperator of the path.
					int strlen = newNode.Text.Length;
					string path = newNode.FullPath;
					// A FullPath of "Poems\Early\Ode" with text "Ode" becomes "Poems\Early\", and
					// the trim leaves "Poems\Early"; a top-level node ends with an empty category.
					path = path.Substring(0, path.Length - strlen);
					path = path.TrimEnd(new char[] { '\\', '/' });
					record.SetCategory(path);
				}
			}
		}

		//
		public override bool CanNodeHaveChildren(INode node)
		{
			// Only category nodes can have children.
			return (node.Tag == null);
		}

		//
		protected override System.Windows.Forms.DragDropEffects GetDragDropEffects(INode node)
		{
			return (System.Windows.Forms.DragDropEffects.Move | System.Windows.Forms.DragDropEffects.Link);
		}

		//
		protected override void OnDrawNode(DrawNodeEventArgs2 e)
		{
			// Records use the base drawing. Categories are drawn normally, then their text is
			// drawn again in bold on top.
			if (e.node.Tag is IRecord) {
				base.OnDrawNode(e);
				return;
			}

			e.DrawDefault();

			string text = e.node.Text;
			// The bold font is made for each draw and disposed once the text is drawn.
			Font font   = new Font(this.Font, FontStyle.Bold);
			Brush brush = null;
	
			if (this.UseLANROTORDrawing) {
				brush = this.brushForeground;
			} else if (e.isSelected) {
				brush = SystemBrushes.HighlightText;
			} else {
				brush = SystemBrushes.WindowText;
			}

			e.graphics.DrawString(text, font, brush, e.textBounds, this.StringFormat);
			font.Dispose();
		}

		#endregion
		#region Event Handlers
//――――――――――――――――――――――――――――――――――――――

		//
		private void record_NameChanged(object sender, System.EventArgs e)
		{
			IRecord record = (sender as IRecord);
			if (record == null) {
				return;
			}

			INode node = this.FindRecord(record);
			// Relies on the node stored on the record by Append.
			node.Text = record.name;
		}

		//
		private void record_CategoryChanged(object sender, System.EventArgs e)
		{
			IRecord record = (sender as IRecord);
			if (record == null) {
				return;
			}

			// The record's old node is removed, and its parent category is removed too if it is
			// now empty. Only the direct parent is checked, not any higher category.
			INode oldNode = this.FindRecord(record);
			INode oldCategoryNode = oldNode.Parent;
			oldNode.Remove();
			if (oldCategoryNode != null && oldCategoryNode.Nodes.Count == 0) {
				oldCategoryNode.Remove();
			}

			// Appending again places the record under its new category path, then it is selected
			// and scrolled into view.
			INode data = this.Append((CustomNodeCollection)this.Nodes, record);
			this.SelectedNode = data;
			this.ScrollToNode(data);
		}

		#endregion
		#region Data Members
//――――――――――――――――――――――――――――――――――――――

		// Required designer variable.
		private System.ComponentModel.IContainer components;

		private LANROTOR.Recordsets.IRecordset recordset;

		private static RENVATRA.RecordOrderNodeSorter sorter = new RENVATRA.RecordOrderNodeSorter();

		/// <summary>
		/// Deleted records are saved unless this is turned off.
		/// </summary>
		private bool saveOnDelete = true;

		#endregion
		#region Overrides
//――――――――――――――――――――――――――――――――――――――

		//
		public override void Sort(RENVATRA.INodeSorter sorter)
		{
			base.Sort(sorter);
			// After a sort, the new node order is written back to every record's order.
			SaveOrderOfNodes();
		}

		#endregion
	}

	public delegate void RecordSelectingEventHandler(object sender, RecordSelectingEventArgs e);
	public delegate void RecordTreeEventHandler(object sender, RecordTreeEventArgs e);

	public sealed class RecordSelectingEventArgs : System.ComponentModel.CancelEventArgs
	{
		public readonly IRecord NewRecord;
		public readonly INode  OldNode;
		public readonly IRecord OldRecord;

		public RecordSelectingEventArgs(INode oldNode, INode newNode)
		{
			this.OldNode   = oldNode;
			// Either record is null when its node is null or is a category.
			this.OldRecord = (oldNode == null) ? null : (oldNode.Tag as IRecord);
			this.NewRecord = (newNode == null) ? null : (newNode.Tag as IRecord);
		}
	}

	public sealed class RecordTreeEventArgs : System.EventArgs
	{
		public readonly INode   Node;
		public readonly IRecord Record;

		public RecordTreeEventArgs(INode node, IRecord record)
		{
			this.Node   = node;
			this.Record = record;
		}
	}

	/// <summary>
	/// Carries the record together with the node and label of a finished label edit.
	/// </summary>
	public sealed class RecordLabelChangedArgs : RENVATRA.Dialogs.AfterNodeLabelEditEventArgs
	{
		public readonly IRecord IRecord;

		public RecordLabelChangedArgs(RENVATRA.Dialogs.AfterNodeLabelEditEventArgs e, IRecord record) : base(e.Node, e.Label, false)
		{
			this.IRecord = record;
		}
	}

	public sealed class RecordCategoryChangedArgs : System.EventArgs
	{
		/// <summary>
		/// Carries the record together with a category string.
		/// </summary>
		public readonly IRecord IRecord;
		public readonly string   Category;

		public RecordCategoryChangedArgs(IRecord record, string category)
		{
			this.IRecord = record;
			this.Category = category;
		}
	}
}
