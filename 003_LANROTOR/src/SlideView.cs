// Owner: presentation
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Shows one slide, scaled to the control.
	/// </summary>
	public sealed class SlideView : UserControl
	{
		private Slide slide;

		/// <summary>
		/// The slide shown (null for none).
		/// </summary>
		public Slide Slide
		{
			get { return this.slide; }
			set { this.slide = value; this.Invalidate(); }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			throw new NotImplementedException("skeleton");
		}
	}
}
