using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace RENVATRA.Dialogs
{
	/// <summary>
	/// Asks for a folder: typed in or chosen with Browse. OK takes it once it is given.
	/// </summary>
	public sealed class GetLocationDialog : DialogBase
	{
		private System.Windows.Forms.Label labelPath;
		private System.Windows.Forms.TextBox textPath;
		private System.Windows.Forms.Button btnBrowse;

		/// <param name="path">The folder to start with.</param>
		public GetLocationDialog(string path)
		{
			InitializeComponent();
			// Setting the text raises TextChanged, which enables OK when the start is not blank.
			// An empty start leaves OK disabled, as the designer set it.
			textPath.Text = path ?? "";
		}

		private void InitializeComponent()
		{
			this.labelPath = new System.Windows.Forms.Label();
			this.textPath = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Enabled = false;
			this.btnOK.Location = new System.Drawing.Point(304, 72);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(385, 72);
			// 
			// labelPath
			// 
			this.labelPath.AutoSize = true;
			this.labelPath.Location = new System.Drawing.Point(12, 12);
			this.labelPath.Name = "labelPath";
			this.labelPath.Size = new System.Drawing.Size(51, 13);
			this.labelPath.TabIndex = 2;
			this.labelPath.Text = "&Location:";
			// 
			// textPath
			// 
			this.textPath.Location = new System.Drawing.Point(12, 32);
			this.textPath.Name = "textPath";
			this.textPath.Size = new System.Drawing.Size(367, 20);
			this.textPath.TabIndex = 3;
			this.textPath.TextChanged += new System.EventHandler(this.textPath_TextChanged);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(385, 30);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(75, 23);
			this.btnBrowse.TabIndex = 4;
			this.btnBrowse.Text = "&Browse...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// GetLocationDialog
			// 
			this.ClientSize = new System.Drawing.Size(472, 107);
			this.Controls.Add(this.labelPath);
			this.Controls.Add(this.textPath);
			this.Controls.Add(this.btnBrowse);
			this.Name = "GetLocationDialog";
			this.Text = "Lutheran Service Builder - Location";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// The folder given.
		/// </summary>
		public string Path
		{
			get { return textPath.Text; }
		}

		private void textPath_TextChanged(object sender, EventArgs e)
		{
			// Text that is only blanks does not count. Path still returns the text untrimmed.
			btnOK.Enabled = textPath.Text.Trim().Length > 0;
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				// Only an existing folder is preselected.
				if (Directory.Exists(textPath.Text))
					dialog.SelectedPath = textPath.Text;
				if (dialog.ShowDialog(this) == DialogResult.OK)
					textPath.Text = dialog.SelectedPath;
			}
		}
	}
}
