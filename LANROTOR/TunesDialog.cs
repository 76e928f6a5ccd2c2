/*
 * A dialog that lists the tune records in a tree on the left and edits the selected tune on the
 * right. The constructor prepares the editor, and OnLoad then binds the tree to the Tunes
 * recordset. Selecting a tune hands it to the editor, and the OK button is enabled only while the
 * editor reports the tune as valid. Moving away from an invalid tune is cancelled, with warnings
 * for empty fields. OK saves the recordset, and every close then calls Revert on it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RENVATRA.Dialogs;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// Allows editing of the tunes
	/// </summary>
	public sealed class TunesDialog : DialogBase
	{
		private System.ComponentModel.IContainer components = null;

		private RecordTree recordTree;
		private System.Windows.Forms.Label labelTunes;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Panel panelLeftBottom;
		private LANROTOR.TuneEditor tuneEditor;
		private System.Windows.Forms.Panel panelLeft;
		#region Protected data

		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here, and only on an explicit dispose; the
			// base class handles the rest.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
		
		#region Private fields

		/// <summary>
		/// The recordset from the constructor: the tree displays it, OK saves it and closing
		/// reverts it.
		/// </summary>
		private Tunes tunes;

		#endregion

		#region Private methods

		private void InitializeComponent()
		{
			this.labelTunes = new System.Windows.Forms.Label();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.panelLeftBottom = new System.Windows.Forms.Panel();
			this.panelLeft = new System.Windows.Forms.Panel();
			this.recordTree = new RecordTree();
			this.tuneEditor = new LANROTOR.TuneEditor();
			this.panelLeftBottom.SuspendLayout();
			this.panelLeft.SuspendLayout();
			this.SuspendLayout();
			this.btnOK.Location = new System.Drawing.Point(361, 430);
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnCancel.Location = new System.Drawing.Point(442, 430);
			this.btnCancel.TabIndex = 2;
			// 
			// labelTunes
			// 
			this.labelTunes.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelTunes.Location = new System.Drawing.Point(0, 0);
			this.labelTunes.Name = "labelTunes";
			this.labelTunes.Size = new System.Drawing.Size(208, 16);
			this.labelTunes.TabIndex = 0;
			this.labelTunes.Text = "Tunes:";
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(1, 6);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(80, 24);
			this.btnAdd.TabIndex = 0;
			this.btnAdd.Text = "Add";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Location = new System.Drawing.Point(89, 6);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(80, 24);
			this.btnDelete.TabIndex = 1;
			this.btnDelete.Text = "Delete";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// panelLeftBottom
			// 
			this.panelLeftBottom.Controls.Add(this.btnDelete);
			this.panelLeftBottom.Controls.Add(this.btnAdd);
			this.panelLeftBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelLeftBottom.Location = new System.Drawing.Point(0, 377);
			this.panelLeftBottom.Name = "panelLeftBottom";
			this.panelLeftBottom.Size = new System.Drawing.Size(208, 32);
			this.panelLeftBottom.TabIndex = 2;
			// 
			// panelLeft
			// 
			this.panelLeft.Controls.Add(this.recordTree);
			this.panelLeft.Controls.Add(this.labelTunes);
			this.panelLeft.Controls.Add(this.panelLeftBottom);
			this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelLeft.Location = new System.Drawing.Point(16, 16);
			this.panelLeft.Name = "panelLeft";
			this.panelLeft.Padding = new System.Windows.Forms.Padding(0, 0, 16, 0);
			this.panelLeft.Size = new System.Drawing.Size(224, 409);
			this.panelLeft.TabIndex = 12;
			// 
			// recordTree
			// 
			this.recordTree.AllowDrop = true;
			this.recordTree.AutoScroll = true;
			this.recordTree.BackColor = System.Drawing.SystemColors.Window;
			this.recordTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.recordTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.recordTree.Drawing = CustomDrawing.AllCustomDraw;
			this.recordTree.EnableDrag = true;
			this.recordTree.LabelEdit = true;
			this.recordTree.Location = new System.Drawing.Point(0, 16);
			this.recordTree.Name = "recordTree";
			this.recordTree.OwnerDraw = false;
			this.recordTree.SaveOnDelete = true;
			this.recordTree.Size = new System.Drawing.Size(208, 361);
			this.recordTree.TabIndex = 1;
			this.recordTree.UseLANROTORDrawing = false;
			this.recordTree.RecordSelecting += new RecordSelectingEventHandler(this.recordTree_RecordSelecting);
			this.recordTree.RecordSelected += new RecordTreeEventHandler(this.recordTree_RecordSelected);
			// 
			// tuneEditor
			// 
			this.tuneEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tuneEditor.Location = new System.Drawing.Point(240, 16);
			this.tuneEditor.Name = "tuneEditor";
			this.tuneEditor.Size = new System.Drawing.Size(271, 409);
			this.tuneEditor.TabIndex = 0;
			this.tuneEditor.UseCustomControls = false;
			this.tuneEditor.ValidityChanged += new System.EventHandler(this.tuneEditor_ValidityChanged);
			// 
			// TunesDialog
			// 
			this.ClientSize = new System.Drawing.Size(527, 465);
			this.Controls.Add(this.tuneEditor);
			this.Controls.Add(this.panelLeft);
			this.Name = "TunesDialog";
			this.Text = "Lutheran Service Builder - Edit Tunes";
			this.Controls.SetChildIndex(this.btnOK, 0);
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.Controls.SetChildIndex(this.panelLeft, 0);
			this.Controls.SetChildIndex(this.tuneEditor, 0);
			this.panelLeftBottom.ResumeLayout(false);
			this.panelLeft.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Public methods

		public TunesDialog(Tunes tunes)
		{
			InitializeComponent();

			this.tunes = tunes;
			// Runs before OnLoad binds the tree, so the editor is ready before any record can be
			// selected.
			tuneEditor.Init(tunes.Module);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			recordTree.Recordset = tunes;
		}

		private void recordTree_RecordSelected(object sender, RecordTreeEventArgs e)
		{
			// Non-tune records leave the editor and OK button as they were.
			if (e.Record is Tune)
			{
				tuneEditor.Tune = (Tune)e.Record;
				// The OK button is re-checked against the newly shown tune, because the previous
				// tune may have had a different validity.
				btnOK.Enabled = tuneEditor.IsValid;
			}
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// New records are created through the tree, so the tree creates and shows the node
			// itself.
			recordTree.AppendNew();
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			recordTree.DeleteNode(recordTree.SelectedNode, true);
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// This save must come before OnClosed, which reverts the recordset afterwards.
			tunes.Save();
		}

		/// <summary>
		/// Runs on every close, OK included; the OK handler saves before this.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed (e);
			tunes.Revert();
		}

		private void tuneEditor_ValidityChanged(object sender, System.EventArgs e)
		{
			btnOK.Enabled = tuneEditor.IsValid;
		}

		/// <summary>
		/// Blocks leaving an invalid tune. Each empty field shows its own warning, so one tune can
		/// raise up to four boxes in a row.
		/// </summary>
		private void recordTree_RecordSelecting(object sender, LANROTOR.RecordSelectingEventArgs e)
		{
			if (e.OldRecord is Tune)
			{
				Tune tune = (Tune)e.OldRecord;
				if (!tune.IsValid)
				{
					// Cancelling keeps the old record selected, but the field checks below still
					// run and can each show a warning.
					e.Cancel = true;
				}
				if (tune.name == null || tune.name.Length == 0)
				{
					MessageBox.Show("Please enter a valid name for this tune.", "Lutheran Service Builder", 
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					// If the meter is also empty, its Select runs later and takes the focus.
					tuneEditor.textName.Select();
				}
				if (tune.meter == null || tune.meter.Length == 0)
				{
					MessageBox.Show("Please enter a valid meter for this tune.", "Lutheran Service Builder", 
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					tuneEditor.textMeter.Select();
				}
				if (tune.authors == null || tune.authors.Count == 0)
				{
					MessageBox.Show("You must enter the composer of this tune.", "Lutheran Service Builder", 
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				if (tune.copyrights == null || tune.copyrights.Count == 0)
				{
					MessageBox.Show("You must enter the copyright information for this tune.", "Lutheran Service Builder", 
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}
		#endregion
	}
}
