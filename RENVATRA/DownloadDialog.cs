/*
 * A modal form that downloads one URI to a local path and closes itself when the transfer ends.
 * The constructor only prepares a WebClient and subscribes its two events. The download starts
 * once the form is shown. Progress events update the bar and the label. The completion event sets
 * DialogResult and closes the form. The Cancel button only asks WebClient to stop, and the
 * completion event does the closing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace RENVATRA {
	/// <summary>
	/// Dialog that downloads a file and shows its progress.
	/// </summary>
	public sealed class DownloadDialog : System.Windows.Forms.Form {
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Label labelText;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
		
		private Uri source;
		private string destination;
		private string filename;
		private WebClient web;

		public DownloadDialog(Uri source, string destination) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.source = source;
			this.destination = destination;
			// Only used in the label text. For example, a destination of "C:\tmp\setup.exe"
			// displays as "setup.exe".
			filename = Path.GetFileName(destination);
			
			web = new WebClient();
			web.DownloadFileCompleted += new AsyncCompletedEventHandler(web_DownloadFileCompleted);
			web.DownloadProgressChanged += new DownloadProgressChangedEventHandler(web_DownloadProgressChanged);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (web != null) {
					web.Dispose();
				}
				if (components != null) {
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
		private void InitializeComponent() {
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.labelText = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(17, 32);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(304, 16);
			this.progressBar.TabIndex = 1;
			// 
			// labelText
			// 
			this.labelText.Location = new System.Drawing.Point(17, 16);
			this.labelText.Name = "labelText";
			this.labelText.AutoEllipsis = true;
			this.labelText.Size = new System.Drawing.Size(304, 16);
			this.labelText.TabIndex = 0;
			this.labelText.Text = "Progress:";
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(132, 56);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// DownloadDialog
			// 
			this.ClientSize = new System.Drawing.Size(338, 91);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.labelText);
			this.Controls.Add(this.progressBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DownloadDialog";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Lutheran Service Builder";
			this.ResumeLayout(false);
		}
		#endregion
		
		protected override void OnShown(EventArgs e) {
			base.OnShown(e);
			// Starting here instead of in the constructor means the window exists before any event
			// arrives. WebClient raises its events through the synchronization context captured at
			// this call, so the handlers can touch controls directly.
			web.DownloadFileAsync(source, destination);
		}
		
		private void web_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e) {
			// update fields
			SizeInBytesUnits units = Utilities.GetSizeInBytesUnits(e.TotalBytesToReceive);
			progressBar.Value = e.ProgressPercentage;
			labelText.Text = string.Format("Downloading {0}... ({1} of {2})", filename, Utilities.SizeInBytesToString(e.BytesReceived, units, DisplayUnits.None), Utilities.SizeInBytesToString(e.TotalBytesToReceive, units, DisplayUnits.Abbreviation));
		}

		private void web_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e) {
			// close dialog - release handle on file
			if (e.Error != null) DebugLog.WriteLine("DownloadDialog.web_DownloadFileCompleted: " + e.Error.Message);
			// An error or a cancellation both give DialogResult.Cancel, so callers cannot tell
			// them apart from the result alone.
			this.DialogResult = (e.Cancelled || e.Error != null) ? DialogResult.Cancel : DialogResult.OK;
			this.Close();
		}

		private void btnCancel_Click(object sender, EventArgs e) {
			// This does not close the form. The completion event follows with Cancelled set, and
			// that handler closes it.
			web.CancelAsync();
		}
	}
}
