// Owner: ui-shell
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// A picture that acts as a button: it shows Image, ImageOver while the mouse is over it, and
	/// Image greyed when disabled.
	/// </summary>
	public class LANROTORMovieClip : Control
	{
		private Image image;
		private Image imageOver;

		public Image Image
		{
			get { return this.image; }
			set { this.image = value; this.Invalidate(); }
		}

		public Image ImageOver
		{
			get { return this.imageOver; }
			set { this.imageOver = value; this.Invalidate(); }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			throw new NotImplementedException("skeleton");
		}
	}
}
