using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace RENVATRA.Dialogs
{
	/// <summary>
	/// Paints a check box: itself in its State, and the check boxes of a tree's nodes.
	/// </summary>
	public class CheckBoxDrawer : Control
	{
		private CheckBoxState state = CheckBoxState.UncheckedNormal;

		public CheckBoxDrawer()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
		}

		public CheckBoxState State
		{
			get { return state; }
			set
			{
				if (state != value)
				{
					state = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Paints a check box in the state, centred in the bounds.
		/// </summary>
		public void Draw(Graphics graphics, Rectangle bounds, CheckBoxState state)
		{
			Size glyph = CheckBoxRenderer.GetGlyphSize(graphics, state);
			CheckBoxRenderer.DrawCheckBox(graphics, new Point(bounds.Left + (bounds.Width - glyph.Width) / 2, bounds.Top + (bounds.Height - glyph.Height) / 2), state);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Draw(e.Graphics, ClientRectangle, state);
			base.OnPaint(e);
		}
	}

	/// <summary>
	/// Paints a radio button: itself in its State, and the radio buttons of a tree's nodes.
	/// </summary>
	public class RadioButtonDrawer : Control
	{
		private RadioButtonState state = RadioButtonState.UncheckedNormal;

		public RadioButtonDrawer()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
		}

		public RadioButtonState State
		{
			get { return state; }
			set
			{
				if (state != value)
				{
					state = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Paints a radio button in the state, centred in the bounds.
		/// </summary>
		public void Draw(Graphics graphics, Rectangle bounds, RadioButtonState state)
		{
			Size glyph = RadioButtonRenderer.GetGlyphSize(graphics, state);
			RadioButtonRenderer.DrawRadioButton(graphics, new Point(bounds.Left + (bounds.Width - glyph.Width) / 2, bounds.Top + (bounds.Height - glyph.Height) / 2), state);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Draw(e.Graphics, ClientRectangle, state);
			base.OnPaint(e);
		}
	}
}
