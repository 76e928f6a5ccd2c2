// Owner: ui-content
using System;
using System.Drawing;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// Chooses one of a hymnal's tunes (a double click chooses at once).
	/// </summary>
	public class TuneChooser : RENVATRA.Dialogs.DialogBase
	{
		private ListBox listTunes;

		public TuneChooser(Tunes tunes, Tune selected)
		{
			this.InitializeComponent();
			// The list is sorted, so its order can differ from the order of tunes.
			foreach (Tune tune in tunes)
				this.listTunes.Items.Add(tune);
			this.listTunes.SelectedItem = selected;
		}

		private void InitializeComponent()
		{
			this.listTunes = new ListBox();
			this.SuspendLayout();
			this.btnOK.Location = new Point(126, 325);
			this.btnCancel.Location = new Point(207, 325);
			this.listTunes.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.listTunes.IntegralHeight = false;
			this.listTunes.Location = new Point(16, 16);
			this.listTunes.Name = "listTunes";
			this.listTunes.Size = new Size(266, 299);
			this.listTunes.Sorted = true;
			this.listTunes.DoubleClick += new EventHandler(this.listTunes_DoubleClick);
			this.ClientSize = new Size(298, 360);
			this.Controls.Add(this.listTunes);
			this.Name = "TuneChooser";
			this.Text = "Lutheran Service Builder - Tunes";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The tune chosen (Tune.Empty for none).
		/// </summary>
		public Tune SelectedTune
		{
			// With nothing selected this gives Tune.Empty, never null.
			get { return (this.listTunes.SelectedItem as Tune) ?? Tune.Empty; }
		}

		private void listTunes_DoubleClick(object sender, EventArgs e)
		{
			if (this.listTunes.SelectedItem != null) {
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}
	}
}
