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
		private MusicSliceView musicSliceView;

		public MusicSliceDialog(Bitmap music)
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.musicSliceView = new MusicSliceView();
			this.Controls.Add(this.musicSliceView);
		}

		/// <summary>
		/// The slices marked.
		/// </summary>
		public MusicSliceCollection MusicSliceCollection
		{
			get { throw new NotImplementedException("skeleton"); }
		}
	}
}
