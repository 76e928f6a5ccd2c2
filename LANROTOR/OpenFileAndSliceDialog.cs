// Owner: ui-content
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Chooses a picture file to insert, and whether the picture of music is cut into slices.
	/// </summary>
	public class OpenFileAndSliceDialog : RENVATRA.Dialogs.DialogBase
	{
		private Label labelFile;
		private TextBox textFile;
		private Button btnBrowse;
		private CheckBox checkSlice;
		private OpenFileDialog openFileDialog;

		public OpenFileAndSliceDialog()
		{
			this.InitializeComponent();
			// OK stays off until the text names a file that exists.
			this.btnOK.Enabled = false;
		}

		private void InitializeComponent()
		{
			this.labelFile = new Label();
			this.textFile = new TextBox();
			this.btnBrowse = new Button();
			this.checkSlice = new CheckBox();
			this.openFileDialog = new OpenFileDialog();
			this.SuspendLayout();
			this.btnOK.Location = new Point(246, 105);
			this.btnCancel.Location = new Point(327, 105);
			this.labelFile.AutoSize = true;
			this.labelFile.Location = new Point(16, 16);
			this.labelFile.Text = "Picture file:";
			this.textFile.Location = new Point(16, 34);
			this.textFile.Name = "textFile";
			this.textFile.Size = new Size(300, 20);
			this.textFile.TextChanged += new EventHandler(this.textFile_TextChanged);
			this.btnBrowse.Location = new Point(322, 32);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new Size(80, 23);
			this.btnBrowse.Text = "Browse...";
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
			this.checkSlice.AutoSize = true;
			this.checkSlice.Location = new Point(16, 66);
			this.checkSlice.Name = "checkSlice";
			this.checkSlice.Text = "The picture is music: cut it into its lines (systems).";
			this.ClientSize = new Size(418, 140);
			this.Controls.Add(this.labelFile);
			this.Controls.Add(this.textFile);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.checkSlice);
			this.Name = "OpenFileAndSliceDialog";
			this.Text = "Lutheran Service Builder - Insert Picture";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// The kinds of file offered, as OpenFileDialog.Filter.
		/// </summary>
		public string Filter
		{
			get { return this.openFileDialog.Filter; }
			set { this.openFileDialog.Filter = value; }
		}

		public string FileName
		{
			// Trimmed, so spaces typed around a path do not fail File.Exists.
			get { return this.textFile.Text.Trim(); }
		}

		/// <summary>
		/// Whether the picture is cut into slices (systems).
		/// </summary>
		public bool SliceImage
		{
			get { return this.checkSlice.Checked; }
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			// Browse starts from whatever is typed.
			this.openFileDialog.FileName = this.FileName;
			if (this.openFileDialog.ShowDialog(this) == DialogResult.OK)
				this.textFile.Text = this.openFileDialog.FileName;
		}

		/// <summary>
		/// OK needs a file that is there.
		/// </summary>
		private void textFile_TextChanged(object sender, EventArgs e)
		{
			this.btnOK.Enabled = File.Exists(this.FileName);
		}

		protected override void Dispose(bool disposing)
		{
			// The file dialog is not a child control, so it is disposed here.
			if (disposing)
				this.openFileDialog.Dispose();
			base.Dispose(disposing);
		}
	}
}
