using System;
using System.Drawing;
using System.Windows.Forms;
using RENVATRA;

namespace LANROTOR
{
	public delegate void CustomComboDropDownEventHandler(object sender, CustomComboDropDownEventArgs e);

	/// <summary>
	/// Raised before the list of a CustomComboBox opens. A handler that shows its own list sets
	/// IsHandled, and the box's list then stays closed.
	/// </summary>
	public sealed class CustomComboDropDownEventArgs : EventArgs
	{
		public bool IsHandled;
	}

	/// <summary>
	/// Combo box that can draw a flat black border, like CustomCheckedListBox, and whose DropDown
	/// event lets a handler take the place of the list.
	/// </summary>
	public sealed class CustomComboBox : ComboBox
	{
		private const int WM_PAINT = 0x000F;
		private const int WM_NCPAINT = 0x0085;

		private bool useBlackBorder;

		public new event CustomComboDropDownEventHandler DropDown;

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

		protected override void OnDropDown(EventArgs e)
		{
			CustomComboDropDownEventArgs args = new CustomComboDropDownEventArgs();
			if (DropDown != null)
				DropDown(this, args);
			base.OnDropDown(e);
			// The list is already opening; it is closed once the opening has finished.
			if (args.IsHandled)
				BeginInvoke(new MethodInvoker(delegate { DroppedDown = false; }));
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
