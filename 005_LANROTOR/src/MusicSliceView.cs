// Owner: ui-content
using System;
using System.Drawing;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// Shows a picture of music on which the user marks where it is cut into slices (systems).
	/// </summary>
	public class MusicSliceView : UserControl
	{
		private Bitmap music;

		/// <summary>
		/// The picture sliced.
		/// </summary>
		public Bitmap Music
		{
			get { return this.music; }
			set { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// The slices the marks give.
		/// </summary>
		public MusicSliceCollection MusicSliceCollection
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// The zoom in percent.
		/// </summary>
		public int Zoom
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}
	}
}
