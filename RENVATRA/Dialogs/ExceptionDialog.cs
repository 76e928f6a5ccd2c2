using System;
using System.Drawing;
using System.Windows.Forms;

namespace RENVATRA.Dialogs
{
	/// <summary>
	/// Tells the user of an error and shows its report (program, customer number, time, system and
	/// the exception), which the user can copy for customer support. Continue (OK) goes on with
	/// the program, where that is offered; Quit (Cancel) is for ending it.
	/// </summary>
	public sealed class ExceptionDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureIcon;
		private System.Windows.Forms.Label labelText;
		private System.Windows.Forms.TextBox textReport;
		private System.Windows.Forms.Button btnCopy;
		private System.Windows.Forms.Button btnContinue;
		private System.Windows.Forms.Button btnQuit;

		/// <summary>
		/// An error the user may go on after or quit for.
		/// </summary>
		public ExceptionDialog(Exception exception, string customerNumber)
			: this(exception, true, customerNumber)
		{
		}

		/// <param name="canContinue">Whether the program can go on; if not, only Quit is offered.</param>
		public ExceptionDialog(Exception exception, bool canContinue, string customerNumber)
		{
			InitializeComponent();

			Bitmap icon = SystemIcons.Error.ToBitmap();
			// The box takes the icon's own size, which need not be the 32 by 32 set in the
			// designer. At the default SizeMode, a larger icon would be cut off.
			pictureIcon.Size = icon.Size;
			pictureIcon.Image = icon;
			// Without Continue, the dialog can only end as Cancel: by Quit, by Escape or by the
			// close box.
			btnContinue.Visible = canContinue;
			labelText.Text = canContinue
				? "An error occurred in Lutheran Service Builder. You can continue or quit the program. "
					+ "If the error comes again, copy the report below and send it to customer support."
				: "An error occurred in Lutheran Service Builder, and the program must close. "
					+ "Copy the report below and send it to customer support.";
			textReport.Text = string.Format("Lutheran Service Builder {0}\r\nCustomer number: {1}\r\nTime: {2}\r\nSystem: {3}\r\n\r\n{4}",
				Application.ProductVersion, customerNumber, DateTime.Now.ToString("u"), Environment.OSVersion, exception);
		}

		private void InitializeComponent()
		{
			this.pictureIcon = new System.Windows.Forms.PictureBox();
			this.labelText = new System.Windows.Forms.Label();
			this.textReport = new System.Windows.Forms.TextBox();
			this.btnCopy = new System.Windows.Forms.Button();
			this.btnContinue = new System.Windows.Forms.Button();
			this.btnQuit = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureIcon
			// 
			this.pictureIcon.Location = new System.Drawing.Point(11, 11);
			this.pictureIcon.Name = "pictureIcon";
			this.pictureIcon.Size = new System.Drawing.Size(32, 32);
			this.pictureIcon.TabIndex = 0;
			this.pictureIcon.TabStop = false;
			// 
			// labelText
			// 
			this.labelText.Location = new System.Drawing.Point(59, 11);
			this.labelText.Name = "labelText";
			this.labelText.Size = new System.Drawing.Size(401, 52);
			this.labelText.TabIndex = 1;
			// 
			// textReport
			// 
			this.textReport.Location = new System.Drawing.Point(59, 68);
			this.textReport.Multiline = true;
			this.textReport.Name = "textReport";
			this.textReport.ReadOnly = true;
			this.textReport.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textReport.Size = new System.Drawing.Size(401, 160);
			this.textReport.TabIndex = 2;
			this.textReport.WordWrap = false;
			// 
			// btnCopy
			// 
			this.btnCopy.Location = new System.Drawing.Point(59, 240);
			this.btnCopy.Name = "btnCopy";
			this.btnCopy.Size = new System.Drawing.Size(100, 23);
			this.btnCopy.TabIndex = 3;
			this.btnCopy.Text = "&Copy Report";
			this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
			// 
			// btnContinue
			// 
			this.btnContinue.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnContinue.Location = new System.Drawing.Point(304, 240);
			this.btnContinue.Name = "btnContinue";
			this.btnContinue.Size = new System.Drawing.Size(75, 23);
			this.btnContinue.TabIndex = 4;
			this.btnContinue.Text = "C&ontinue";
			// 
			// btnQuit
			// 
			this.btnQuit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnQuit.Location = new System.Drawing.Point(385, 240);
			this.btnQuit.Name = "btnQuit";
			this.btnQuit.Size = new System.Drawing.Size(75, 23);
			this.btnQuit.TabIndex = 5;
			this.btnQuit.Text = "&Quit";
			// 
			// ExceptionDialog
			// 
			this.AcceptButton = this.btnContinue;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnQuit;
			this.ClientSize = new System.Drawing.Size(472, 275);
			this.Controls.Add(this.pictureIcon);
			this.Controls.Add(this.labelText);
			this.Controls.Add(this.textReport);
			this.Controls.Add(this.btnCopy);
			this.Controls.Add(this.btnContinue);
			this.Controls.Add(this.btnQuit);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExceptionDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Lutheran Service Builder - Error";
			((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// The message above the report.
		/// </summary>
		public string LabelText
		{
			get { return labelText.Text; }
			set { labelText.Text = value; }
		}

		private void btnCopy_Click(object sender, EventArgs e)
		{
			// The report always holds its heading lines, so it is never empty, which SetText would
			// refuse.
			Clipboard.SetText(textReport.Text);
		}
	}
}
