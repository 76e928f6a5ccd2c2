/*
 * Draws a tree node as a hyperlink: dark blue text, red while the mouse is down, and underlined
 * only while hovered.
 */
using System.Drawing;
using System.Windows.Forms;
using RENVATRA.Dialogs;

namespace RENVATRA
{
	public sealed class LinkNode : RENVATRA.Dialogs.CustomNode
	{
		private Brush brush = new SolidBrush(Color.FromArgb(61, 79, 145));
		private Font font = new Font("Verdana", 7.5f, FontStyle.Regular);

		public LinkNode(string text) : base(text)
		{
			IsLink = true;
		}

		public override void Draw(DrawNodeEventArgs2 e)
		{
			Rectangle r = e.textBounds;
			string s = Text;

			Brush b = e.isMouseDown ? Brushes.Red : brush;

			e.graphics.DrawString(s, font, b, r, TreeView.StringFormat);

			if (e.isMouseOver)
			{
				SizeF rectf = new SizeF(r.Width, r.Height);
				SizeF size = e.graphics.MeasureString(s, font, rectf, TreeView.StringFormat);

				using (Pen p = new Pen(b))
					e.graphics.DrawLine(p, r.X + 2, r.Y + 13, r.X + size.Width - 4, r.Y + 13);
			}
		}
	}
}
