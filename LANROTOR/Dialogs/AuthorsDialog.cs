/*
 * Shows a dialog whose docked editor is filled from the given credits, stanzas and allowed credit
 * types. OK is enabled or disabled each time the editor reports a validity change, and Authors
 * reads the editor's current collection back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RENVATRA.Dialogs;
using LANROTOR.Recordsets;

namespace LANROTOR.Dialogs
{
	/// <summary>
	/// Edits a copy of the credits through the editor; Authors returns the editor's result.
	/// </summary>
	public sealed class AuthorsDialog : DialogBase
	{
		private System.ComponentModel.IContainer components;
		private LANROTOR.UITypeEditors.AuthorsEditor authorsEditor;
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.authorsEditor = new LANROTOR.UITypeEditors.AuthorsEditor();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(371, 249);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(452, 249);
			this.btnCancel.TabIndex = 2;
			// 
			// authorsEditor
			// 
			this.authorsEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.authorsEditor.Location = new System.Drawing.Point(16, 16);
			this.authorsEditor.Name = "authorsEditor";
			this.authorsEditor.Padding = new System.Windows.Forms.Padding(0, 15, 78, 0);
			this.authorsEditor.Size = new System.Drawing.Size(505, 228);
			this.authorsEditor.TabIndex = 0;
			this.authorsEditor.ValidityChanged += new System.EventHandler(this.authorsEditor_ValidityChanged);
			// 
			// AuthorsDialog
			// 
			this.ClientSize = new System.Drawing.Size(537, 284);
			this.Controls.Add(this.authorsEditor);
			this.Name = "AuthorsDialog";
			this.Controls.SetChildIndex(this.btnOK, 0);
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.Controls.SetChildIndex(this.authorsEditor, 0);
			this.ResumeLayout(false);

		}

		public AuthorsDialog(AuthorCollection authors, StanzaCollection stanzas,
			CreditType[] validTypes)
			: base()
		{
			InitializeComponent();

			authorsEditor.Init(authors, stanzas, validTypes, false);
		}

		public AuthorCollection Authors
		{
			get
			{
				return authorsEditor.Authors;
			}
		}

		private void authorsEditor_ValidityChanged(object sender, System.EventArgs e)
		{
			// OK follows the editor's validity each time it changes, so confirming is only
			// possible with valid entries.
			btnOK.Enabled = authorsEditor.IsValid;
		}
	}
}
