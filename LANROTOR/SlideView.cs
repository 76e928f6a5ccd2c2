// Owner: presentation
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Shows one slide, scaled to the control.
	/// </summary>
	public sealed class SlideView : UserControl
	{
		private Slide slide;

		public SlideView()
		{
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		/// <summary>
		/// The slide shown (null for none).
		/// </summary>
		public Slide Slide
		{
			get { return this.slide; }
			set { this.slide = value; this.Invalidate(); }
		}

		/// <summary>
		/// The slide as it is drawn at its own size (Slide.InternalWidth by InternalHeight), made
		/// as large as the control allows and centred in it.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (this.slide == null)
				return;
			float scale = Math.Min(this.ClientSize.Width / Slide.InternalWidth, this.ClientSize.Height / Slide.InternalHeight);
			GraphicsState state = e.Graphics.Save();
			e.Graphics.TranslateTransform((this.ClientSize.Width - Slide.InternalWidth * scale) / 2, (this.ClientSize.Height - Slide.InternalHeight * scale) / 2);
			e.Graphics.ScaleTransform(scale, scale);
			e.Graphics.SetClip(new RectangleF(0, 0, Slide.InternalWidth, Slide.InternalHeight));
			this.slide.Draw(e.Graphics);
			e.Graphics.Restore(state);
		}
	}
}
