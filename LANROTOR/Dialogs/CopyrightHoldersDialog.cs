using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using LANROTOR.Recordsets;

namespace LANROTOR.Dialogs
{
    public sealed class CopyrightHoldersDialog : RENVATRA.Dialogs.DialogBase
    {
        #region Variables
        CopyrightHolders copyrightHolders;
        CopyrightHolder copyrightHolder;

        private IContainer components;
        private RecordTree recordTree;
        private Label labelCopyrightHolders;
        private Button btnAdd;
        private Button btnDelete;
        private Panel panelLeftBottom;
        private Panel panelLeft;
        private CopyrightHolderEditor2 copyrightHolderEditor;
        #endregion Variables

        #region Constructor
        public CopyrightHoldersDialog(CopyrightHolders copyrightHolders)
        {
            this.InitializeComponent();
            // The constructor only stores the recordset; the tree is not bound to it until OnLoad.
            this.copyrightHolders = copyrightHolders;
        }
        #endregion Constructor
        
        #region Overrides
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The base load runs first, then the tree is given the recordset to list.
            this.recordTree.Recordset = this.copyrightHolders;
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Overrides

        #region Control Event Handlers

        private void recordTree_RecordSelected(object sender, RecordTreeEventArgs e)
        {
            if(e.Record is CopyrightHolder)
            {
                this.copyrightHolderEditor.CopyrightHolder = (CopyrightHolder) e.Record;
                // OK follows the validity of the newly shown record.
                this.btnOK.Enabled = this.copyrightHolderEditor.IsValid;
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            this.recordTree.AppendNew();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            this.copyrightHolder = null;
            this.recordTree.DeleteNode(this.recordTree.SelectedNode, true);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The editor writes its values first and the recordset saves after, so Save sees the
            // latest edits.
            this.copyrightHolderEditor.SaveCopyrightHolder();
            this.copyrightHolders.Save();
        }
        
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // This runs on every close, after OK as well as after Cancel.
            this.copyrightHolders.Revert();
        }
        private void copyrightHolderEditor_ValidityChanged(object sender, EventArgs e)
        {
            this.btnOK.Enabled = this.copyrightHolderEditor.IsValid;
        }

        private void recordTree_RecordSelecting(object sender, RecordSelectingEventArgs e)
        {
            // Setting Cancel keeps the selection on a holder whose IsValid is false, so the user
            // must fix it before moving on; records of other types never block the move.
            if(e.OldRecord is CopyrightHolder)
            {
                CopyrightHolder holder = (CopyrightHolder) e.OldRecord;
                if(holder.IsValid == false)
                {
                    e.Cancel = true;
                }
            }
        }

        #endregion Control Event Handlers

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.labelCopyrightHolders = new Label();
            this.btnAdd = new Button();
            this.btnDelete = new Button();
            this.panelLeftBottom = new Panel();
            this.panelLeft = new Panel();
            this.recordTree = new RecordTree();
            this.copyrightHolderEditor = new CopyrightHolderEditor2();
            this.panelLeftBottom.SuspendLayout();
            this.panelLeft.SuspendLayout();
            this.SuspendLayout();
            //
            // btnOK
            //
            this.btnOK.Location = new Point(570, 323);
            this.btnOK.TabIndex = 2;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            //
            // btnCancel
            //
            this.btnCancel.Location = new Point(651, 323);
            this.btnCancel.TabIndex = 3;
            //
            // labelCopyrightHolders
            //
            this.labelCopyrightHolders.Dock = DockStyle.Top;
            this.labelCopyrightHolders.Location = new Point(0, 0);
            this.labelCopyrightHolders.Name = "labelCopyrightHolders";
            this.labelCopyrightHolders.Size = new Size(208, 16);
            this.labelCopyrightHolders.TabIndex = 0;
            this.labelCopyrightHolders.Text = "Copyright holders:";
            //
            // btnAdd
            //
            this.btnAdd.Location = new Point(1, 6);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(80, 24);
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            //
            // btnDelete
            //
            this.btnDelete.Location = new Point(89, 6);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new Size(80, 24);
            this.btnDelete.TabIndex = 1;
            this.btnDelete.Text = "Delete";
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            //
            // panelLeftBottom
            //
            this.panelLeftBottom.Controls.Add(this.btnDelete);
            this.panelLeftBottom.Controls.Add(this.btnAdd);
            this.panelLeftBottom.Dock = DockStyle.Bottom;
            this.panelLeftBottom.Location = new Point(0, 270);
            this.panelLeftBottom.Name = "panelLeftBottom";
            this.panelLeftBottom.Size = new Size(208, 32);
            this.panelLeftBottom.TabIndex = 2;
            //
            // panelLeft
            //
            this.panelLeft.Controls.Add(this.recordTree);
            this.panelLeft.Controls.Add(this.labelCopyrightHolders);
            this.panelLeft.Controls.Add(this.panelLeftBottom);
            this.panelLeft.Dock = DockStyle.Left;
            this.panelLeft.Location = new Point(16, 16);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Padding = new Padding(0, 0, 16, 0);
            this.panelLeft.Size = new Size(224, 302);
            this.panelLeft.TabIndex = 0;
            //
            // recordTree
            //
            this.recordTree.AllowDrop = true;
            this.recordTree.AutoScroll = true;
            this.recordTree.BackColor = SystemColors.Window;
            this.recordTree.BorderStyle = BorderStyle.Fixed3D;
            this.recordTree.Dock = DockStyle.Fill;
            this.recordTree.Drawing = RENVATRA.Dialogs.CustomDrawing.Standard;
            this.recordTree.EnableDrag = true;
            this.recordTree.LabelEdit = true;
            this.recordTree.Location = new Point(0, 16);
            this.recordTree.Name = "recordTree";
            this.recordTree.OwnerDraw = false;
            this.recordTree.SaveOnDelete = true;
            this.recordTree.Size = new Size(208, 254);
            this.recordTree.TabIndex = 1;
            this.recordTree.UseLANROTORDrawing = false;
            this.recordTree.RecordSelecting += new RecordSelectingEventHandler(this.recordTree_RecordSelecting);
            this.recordTree.RecordSelected += new RecordTreeEventHandler(this.recordTree_RecordSelected);
            //
            // copyrightHolderEditor
            //
            this.copyrightHolderEditor.Dock = DockStyle.Fill;
            this.copyrightHolderEditor.Location = new Point(240, 16);
            this.copyrightHolderEditor.Name = "copyrightHolderEditor";
            this.copyrightHolderEditor.Size = new Size(480, 302);
            this.copyrightHolderEditor.TabIndex = 1;
            this.copyrightHolderEditor.ValidityChanged += new EventHandler(this.copyrightHolderEditor_ValidityChanged);
            //
            // CopyrightHoldersDialog
            //
            this.ClientSize = new Size(736, 358);
            this.Controls.Add(this.copyrightHolderEditor);
            this.Controls.Add(this.panelLeft);
            this.MinimumSize = new Size(744, 387);
            this.Name = "CopyrightHoldersDialog";
            this.Text = "Edit Copyright Holders";
            this.Controls.SetChildIndex(this.btnOK, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.panelLeft, 0);
            this.Controls.SetChildIndex(this.copyrightHolderEditor, 0);
            this.panelLeftBottom.ResumeLayout(false);
            this.panelLeft.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion Windows Form Designer generated code
    }
}
