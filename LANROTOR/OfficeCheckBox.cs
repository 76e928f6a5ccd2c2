using System;
using System.Drawing;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Check box drawn as an OfficeButton; checked, it shows the pressed face.
	/// </summary>
	public sealed class OfficeCheckBox : CheckBox
	{
		private Image imageDown;
		private Image imageOver;
		private bool superselect;
		private Color superselectColor = Color.Blue;
		private bool enableSuperselection;
		private bool over;
		private bool down;

		public OfficeCheckBox()
		{
			// OfficePainter.Styles hands all the painting to OnPaint, so the face is drawn by
			// OfficePainter alone.
			SetStyle(OfficePainter.Styles, true);
		}

		public Image ImageDown { get { return imageDown; } set { imageDown = value; Invalidate(); } }
		public Image ImageOver { get { return imageOver; } set { imageOver = value; Invalidate(); } }
		public bool Superselect { get { return superselect; } set { superselect = value; Invalidate(); } }
		public Color SuperselectColor { get { return superselectColor; } set { superselectColor = value; Invalidate(); } }
		public bool EnableSuperselection { get { return enableSuperselection; } set { enableSuperselection = value; Invalidate(); } }

		protected override void OnMouseEnter(EventArgs e) { over = true; Invalidate(); base.OnMouseEnter(e); }
		protected override void OnMouseLeave(EventArgs e) { over = false; Invalidate(); base.OnMouseLeave(e); }
		/// <summary>
		/// Only the left button shows the pressed face; over and down feed the painter.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e) { down = e.Button == MouseButtons.Left; Invalidate(); base.OnMouseDown(e); }
		protected override void OnMouseUp(MouseEventArgs e) { down = false; Invalidate(); base.OnMouseUp(e); }

		protected override void OnPaint(PaintEventArgs e)
		{
			// Superselection shows only while EnableSuperselection is set, and the focus cue only
			// when focused and cues are shown.
			OfficePainter.Paint(this, e.Graphics, over, down, Checked, imageOver, imageDown, enableSuperselection && superselect, superselectColor, Focused && ShowFocusCues);
		}
	}
}
