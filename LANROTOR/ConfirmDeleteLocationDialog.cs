// Owner: ui-shell
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Asks the user to confirm deleting a location (and all its services); OK deletes, Cancel
	/// (the default) keeps it.
	/// </summary>
	public class ConfirmDeleteLocationDialog : RENVATRA.Dialogs.DialogBase
	{
		private System.Windows.Forms.PictureBox pictureWarning;
		private System.Windows.Forms.Label labelMessage;

		public ConfirmDeleteLocationDialog(string message)
		{
			this.InitializeComponent();
			this.labelMessage.Text = message;
		}

		/// <summary>
		/// Cancel is the accept button, so Enter keeps the location; only the Delete button (btnOK)
		/// deletes it.
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureWarning = new System.Windows.Forms.PictureBox();
			this.labelMessage = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureWarning)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureWarning
			// 
			this.pictureWarning.Image = SystemIcons.Warning.ToBitmap();
			this.pictureWarning.Location = new System.Drawing.Point(16, 16);
			this.pictureWarning.Name = "pictureWarning";
			this.pictureWarning.Size = new System.Drawing.Size(32, 32);
			this.pictureWarning.TabIndex = 2;
			this.pictureWarning.TabStop = false;
			// 
			// labelMessage
			// 
			this.labelMessage.Location = new System.Drawing.Point(60, 16);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(290, 100);
			this.labelMessage.TabIndex = 3;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(194, 130);
			this.btnOK.Text = "Delete";
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(275, 130);
			// 
			// ConfirmDeleteLocationDialog
			// 
			this.AcceptButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(360, 165);
			this.Controls.Add(this.pictureWarning);
			this.Controls.Add(this.labelMessage);
			this.Name = "ConfirmDeleteLocationDialog";
			this.Text = "Delete Location";
			((System.ComponentModel.ISupportInitialize)(this.pictureWarning)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
