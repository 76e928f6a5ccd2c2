using System.Drawing;
using System.Windows.Forms;
using RENVATRA;

namespace LANROTOR
{
	/// <summary>
	/// Date picker that can draw a flat black border, like CustomCheckedListBox.
	/// </summary>
	public sealed class CustomDateTimePicker : DateTimePicker
	{
		private const int WM_PAINT = 0x000F;
		private const int WM_NCPAINT = 0x0085;

		private bool useBlackBorder;

		public bool UseBlackBorder
		{
			get { return useBlackBorder; }
			set
			{
				// Without visual styles the black border is forced off, as in CustomCheckedListBox.
				useBlackBorder = value && Application.RenderWithVisualStyles;
				Invalidate();
			}
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			// Painting the client area can cover the border, so it is drawn after either paint.
			if (useBlackBorder && (m.Msg == WM_NCPAINT || m.Msg == WM_PAINT))
				Utilities.DrawFlatNCBorder(this, ref m, Color.Black);
		}
	}
}
