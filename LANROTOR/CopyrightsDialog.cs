using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LANROTOR;
using LANROTOR.Recordsets;
using RENVATRA.Dialogs;
using LANROTOR.UITypeEditors;

namespace LANROTOR
{
	public sealed class CopyrightsDialog : DialogBase
	{
		private System.ComponentModel.IContainer components;
		private LANROTOR.UITypeEditors.CopyrightsEditor copyrightsEditor;

		public CopyrightsDialog(LANROTOR.Recordsets.CopyrightCollection copyrights, LANROTOR.Recordsets.StanzaCollection stanzas,
			CreditType[] validTypes, Hymnal hymnal)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Must run after InitializeComponent, because that is where the editor is created.
			copyrightsEditor.Init(copyrights, stanzas, validTypes, false, hymnal);
		}

		public LANROTOR.Recordsets.CopyrightCollection Copyrights
		{
			get
			{
				return copyrightsEditor.Copyrights;
			}
		}

		private void copyrightsEditor_ValidityChanged(object sender, EventArgs e)
		{
			// Wired to the editor's ValidityChanged event in InitializeComponent, so an invalid
			// edit cannot be confirmed with OK.
			btnOK.Enabled = copyrightsEditor.IsValid;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.copyrightsEditor = new LANROTOR.UITypeEditors.CopyrightsEditor();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(375, 249);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(456, 249);
			this.btnCancel.TabIndex = 2;
			// 
			// copyrightsEditor
			// 
			this.copyrightsEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.copyrightsEditor.Location = new System.Drawing.Point(16, 16);
			this.copyrightsEditor.Name = "copyrightsEditor";
			this.copyrightsEditor.Padding = new System.Windows.Forms.Padding(0, 15, 78, 0);
			this.copyrightsEditor.Size = new System.Drawing.Size(509, 228);
			this.copyrightsEditor.TabIndex = 0;
			this.copyrightsEditor.ValidityChanged += new System.EventHandler(this.copyrightsEditor_ValidityChanged);
			// 
			// CopyrightsDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(541, 284);
			this.Controls.Add(this.copyrightsEditor);
			this.Name = "CopyrightsDialog";
			this.Controls.SetChildIndex(this.btnOK, 0);
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.Controls.SetChildIndex(this.copyrightsEditor, 0);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
