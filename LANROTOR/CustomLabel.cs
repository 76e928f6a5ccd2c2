/*
 * Label that paints itself: it fills the clipped area with BackColor, then draws Text over the
 * whole control in ForeColor, dimmed when the control is disabled.
 */
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace LANROTOR {
	public sealed class CustomLabel : Label {
		public CustomLabel() {
			InitializeComponent();
		}
		private void InitializeComponent() {
		}
		protected override void OnPaint(PaintEventArgs e) {
			// first draw a filled background
			using(SolidBrush bkg = new SolidBrush(BackColor))
				e.Graphics.FillRectangle(bkg, e.ClipRectangle);

			Color clr = ForeColor;
			// Disabled text keeps ForeColor's RGB but uses alpha 140 of 255, so the background
			// partly shows through.
			if(!Enabled) clr = Color.FromArgb(140, ForeColor.R, ForeColor.G, ForeColor.B);

			// second draw the text
			StringFormat fmt = new StringFormat();
			RectangleF rect = new RectangleF(0, 0, Width, Height);
			using(SolidBrush txt = new SolidBrush(clr))
				e.Graphics.DrawString(Text, Font, txt, rect, fmt);
		}
	}
}
