using System;
using System.Drawing;
using System.Windows.Forms;

namespace RENVATRA.Dialogs
{
	/// <summary>
	/// The base of the program's dialogs: a fixed dialog with an OK button, which closes it with OK,
	/// and a Cancel button, which closes it with Cancel, at its bottom right. Enter and Escape press
	/// them.
	/// </summary>
	public class DialogBase : System.Windows.Forms.Form
	{
		protected System.Windows.Forms.Button btnOK;
		protected System.Windows.Forms.Button btnCancel;

		public DialogBase()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.btnOK = new DialogButton();
			this.btnCancel = new DialogButton();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(194, 165);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(275, 165);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			// 
			// DialogBase
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(360, 200);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogBase";
			// The margin the dialogs' docked contents keep, the buttons' row below them.
			this.Padding = new System.Windows.Forms.Padding(16, 16, 16, 40);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Lutheran Service Builder";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// A button that closes its dialog with its DialogResult after its Click handlers have run,
		/// as on Windows. Mono closes a modal form (OnClosing, OnClosed) as soon as its DialogResult
		/// is set, which a plain button does before raising Click. A handler that gives the form a
		/// result itself keeps it.
		/// </summary>
		private sealed class DialogButton : System.Windows.Forms.Button
		{
			protected override void OnClick(EventArgs e)
			{
				Form form = this.FindForm();
				DialogResult result = this.DialogResult;
				if (form == null || !form.Modal || result == DialogResult.None)
				{
					base.OnClick(e);
					return;
				}
				this.DialogResult = DialogResult.None;
				try
				{
					base.OnClick(e);
				}
				finally
				{
					this.DialogResult = result;
				}
				if (form.DialogResult == DialogResult.None)
					form.DialogResult = result;
			}
		}
	}
}
