// Owner: ui-shell
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// File ▸ Export ▸ Data: the user chooses which of his own records (copyright holders, tunes,
	/// hymns, elements, collects, liturgies) to export; all are chosen at first.
	/// </summary>
	public class ExportDataDialog : RENVATRA.Dialogs.DialogBase
	{
		private readonly Hymnal hymnal;
		private System.Windows.Forms.Label labelInstructions;
		private System.Windows.Forms.TreeView treeRecords;
		private bool checking;

		public ExportDataDialog(Hymnal hymnal)
		{
			this.hymnal = hymnal;
			this.InitializeComponent();
			// The kinds in the order they are written, so that a record comes after those it
			// names (a hymn after its tune and copyright holders, a liturgy after its elements).
			this.AddKind("Copyright Holders", hymnal.CopyrightHolders.ToArray());
			this.AddKind("Tunes", hymnal.Tunes.ToArray());
			this.AddKind("Hymns", hymnal.Hymns.ToArray());
			this.AddKind("Elements", hymnal.Elements.ToArray());
			this.AddKind("Collects", hymnal.Collects.ToArray());
			this.AddKind("Liturgies", hymnal.Liturgies.ToArray());
		}

		private void AddKind(string kind, IRecord[] records)
		{
			if(records.Length == 0)
				return;
			TreeNode kindNode = new TreeNode(kind);
			kindNode.Checked = true;
			foreach(IRecord record in records)
			{
				TreeNode node = new TreeNode(record.name.Length > 0 ? record.name : record.ToString());
				node.Tag = record;
				node.Checked = true;
				kindNode.Nodes.Add(node);
			}
			this.treeRecords.Nodes.Add(kindNode);
		}

		private void InitializeComponent()
		{
			this.labelInstructions = new System.Windows.Forms.Label();
			this.treeRecords = new System.Windows.Forms.TreeView();
			this.SuspendLayout();
			// 
			// labelInstructions
			// 
			this.labelInstructions.Location = new System.Drawing.Point(12, 12);
			this.labelInstructions.Name = "labelInstructions";
			this.labelInstructions.Size = new System.Drawing.Size(336, 32);
			this.labelInstructions.TabIndex = 2;
			this.labelInstructions.Text = "Check the worship resources of your own that you would like to export.";
			// 
			// treeRecords
			// 
			this.treeRecords.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.treeRecords.CheckBoxes = true;
			this.treeRecords.Location = new System.Drawing.Point(12, 48);
			this.treeRecords.Name = "treeRecords";
			this.treeRecords.Size = new System.Drawing.Size(336, 240);
			this.treeRecords.TabIndex = 3;
			this.treeRecords.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeRecords_AfterCheck);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(192, 300);
			this.btnOK.Text = "Export";
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(273, 300);
			// 
			// ExportDataDialog
			// 
			this.ClientSize = new System.Drawing.Size(360, 335);
			this.Controls.Add(this.labelInstructions);
			this.Controls.Add(this.treeRecords);
			this.Name = "ExportDataDialog";
			this.Text = "Export Data";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// A kind checks or clears all its records.
		/// </summary>
		private void treeRecords_AfterCheck(object sender, TreeViewEventArgs e)
		{
			if(this.checking || e.Node.Tag != null)
				return;
			this.checking = true;
			foreach(TreeNode node in e.Node.Nodes)
				node.Checked = e.Node.Checked;
			this.checking = false;
		}

		/// <summary>
		/// The records chosen, each hymn followed by its stanzas.
		/// </summary>
		public Collection<IRecord> Records
		{
			get
			{
				Collection<IRecord> records = new Collection<IRecord>();
				foreach(TreeNode kindNode in this.treeRecords.Nodes)
				{
					foreach(TreeNode node in kindNode.Nodes)
					{
						if(!node.Checked)
							continue;
						records.Add((IRecord)node.Tag);
						Hymn hymn = node.Tag as Hymn;
						if(hymn == null)
							continue;
						foreach(Stanza stanza in this.hymnal.Stanzas)
							if(stanza.hymnID == hymn.id)
								records.Add(stanza);
					}
				}
				return records;
			}
		}
	}
}
