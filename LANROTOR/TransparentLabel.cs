/*
 * Draws text with no background of its own, so the parent shows through. Painting takes two
 * passes: the first asks the parent to repaint the area under the label, children included, and
 * the nested paint this triggers draws the text in ForeColor at (1,1).
 */
using System.Windows.Forms;
using System.Drawing;

namespace LANROTOR {
	// http://blogs.msdn.com/msdnts/archive/2006/11/29/draw-transparent-controls-over-controls-with-runtime-background-images.aspx
	// http://bytes.com/groups/net-c/460577-paint-transparent-user-control
	// http://www.codeproject.com/KB/buttons/TranslabelDemo.aspx
	public sealed class TransparentLabel : Control {
		bool bPaintOnce;

		public TransparentLabel() {
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.SetStyle(ControlStyles.StandardClick | ControlStyles.UserMouse | ControlStyles.StandardDoubleClick, true);
		}

		protected override CreateParams CreateParams {
			get {
				CreateParams ret = base.CreateParams;
				ret.ExStyle |= 32;
				return ret;
			}
		}

		public override string Text {
			get {
				return base.Text;
			}
			set {
				base.Text = value;
				// Refresh repaints at once, so the new text is drawn over a freshly repainted
				// parent background.
				this.Refresh();
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e) {
			// Don't call the base OnPaintBackground(), because that will
			// draw the background which we *don't* want.
		}

		/// <summary>
		/// bPaintOnce alternates, and the Update call runs the nested paint synchronously; that
		/// nested paint takes the else branch and resets the flag for the next cycle.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			if (!bPaintOnce) {
				bPaintOnce = true;
				this.Parent.Invalidate(
					new Rectangle(this.Location, this.Size), true);
				this.Parent.Update();
			} else {
				bPaintOnce = false;
				using (SolidBrush brush = new SolidBrush(this.ForeColor)) {
					e.Graphics.DrawString(this.Text, this.Font, brush, 1, 1);
				}
			}
		}
	}
}
