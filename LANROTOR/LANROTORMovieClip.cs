// Owner: ui-shell
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// A picture that acts as a button: it shows Image, ImageOver while the mouse is over it, and
	/// Image greyed when disabled. It takes the size of its Image.
	/// </summary>
	public class LANROTORMovieClip : Control
	{
		private Image image;
		private Image imageOver;
		private bool isMouseOver;

		public LANROTORMovieClip()
		{
			// The control paints itself, double-buffered, and SupportsTransparentBackColor lets
			// the back colour be transparent.
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
			this.BackColor = Color.Transparent;
			this.Cursor = Cursors.Hand;
		}

		public Image Image
		{
			get { return this.image; }
			set
			{
				this.image = value;
				// A null image keeps the last size and paints nothing.
				if(value != null)
					this.Size = value.Size;
				this.Invalidate();
			}
		}

		public Image ImageOver
		{
			get { return this.imageOver; }
			set { this.imageOver = value; this.Invalidate(); }
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			this.isMouseOver = true;
			this.Invalidate();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			this.isMouseOver = false;
			this.Invalidate();
			base.OnMouseLeave(e);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			// The hand shows only while the picture can be clicked.
			this.Cursor = this.Enabled ? Cursors.Hand : Cursors.Default;
			this.Invalidate();
			base.OnEnabledChanged(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if(this.image == null)
				return;
			// Disabled wins over hover; ImageOver is drawn only when it is set, and Image
			// otherwise.
			if(!this.Enabled)
				ControlPaint.DrawImageDisabled(e.Graphics, this.image, 0, 0, Color.Transparent);
			else if(this.isMouseOver && this.imageOver != null)
				e.Graphics.DrawImage(this.imageOver, 0, 0, this.imageOver.Width, this.imageOver.Height);
			else
				e.Graphics.DrawImage(this.image, 0, 0, this.image.Width, this.image.Height);
		}
	}
}
