// Owner: ui-content
using System;
using System.Drawing;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// Cuts a picture of music into slices (a MusicSliceView with OK and Cancel).
	/// </summary>
	public class MusicSliceDialog : RENVATRA.Dialogs.DialogBase
	{
		private Label labelInstructions;
		private Panel panelMusic;
		private MusicSliceView musicSliceView;

		public MusicSliceDialog(Bitmap music)
		{
			this.InitializeComponent();
			// The panel scrolls when the view is larger than the panel.
			this.musicSliceView.Music = music;
		}

		private void InitializeComponent()
		{
			this.labelInstructions = new Label();
			this.panelMusic = new Panel();
			this.musicSliceView = new MusicSliceView();
			this.SuspendLayout();
			this.btnOK.Location = new Point(446, 525);
			this.btnCancel.Location = new Point(527, 525);
			this.labelInstructions.Location = new Point(16, 12);
			this.labelInstructions.Name = "labelInstructions";
			this.labelInstructions.Size = new Size(586, 32);
			this.labelInstructions.Text = "Click between the lines of music to cut the picture into them; click a cut again to take it away. Right-click a part that is not a line of a stanza (a title, an introduction) to mark it.";
			this.panelMusic.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.panelMusic.AutoScroll = true;
			this.panelMusic.BorderStyle = BorderStyle.FixedSingle;
			this.panelMusic.Controls.Add(this.musicSliceView);
			this.panelMusic.Location = new Point(16, 48);
			this.panelMusic.Name = "panelMusic";
			this.panelMusic.Size = new Size(586, 467);
			this.musicSliceView.Location = new Point(0, 0);
			this.musicSliceView.Name = "musicSliceView";
			this.ClientSize = new Size(618, 560);
			this.Controls.Add(this.labelInstructions);
			this.Controls.Add(this.panelMusic);
			this.FormBorderStyle = FormBorderStyle.Sizable;
			this.Name = "MusicSliceDialog";
			this.Text = "Lutheran Service Builder - Slice Music";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The slices marked.
		/// </summary>
		public MusicSliceCollection MusicSliceCollection
		{
			get { return this.musicSliceView.MusicSliceCollection; }
		}
	}
}
