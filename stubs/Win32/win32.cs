// Stands in for the user32.dll calls of the HTML editor (SetFocus, GetFocus, GetKeyState,
// GetMessagePos, GetMessageTime, SendMessage), on Mono's controls through the stand-in of
// NativeMethods: handles are control handles, the key state is the one the program's message loop
// has seen.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RENVATRA.Dialogs.Html
{
	public static class win32
	{
		/// <summary>
		/// Focuses the window and returns the window that had the focus.
		/// </summary>
		public static IntPtr SetFocus(IntPtr hWnd)
		{
			IntPtr previous = NativeMethods.GetFocus();
			Control control = Control.FromHandle(hWnd);
			if (control == null)
				return IntPtr.Zero;
			control.Focus();
			return previous;
		}

		public static IntPtr GetFocus()
		{
			return NativeMethods.GetFocus();
		}

		public static short GetKeyState(int nVirtKey)
		{
			return NativeMethods.KeyState(nVirtKey);
		}

		/// <summary>
		/// The cursor position in screen coordinates, x in the low word and y in the high word.
		/// </summary>
		public static int GetMessagePos()
		{
			Point position = Control.MousePosition;
			return (position.X & 0xFFFF) | (position.Y << 16);
		}

		/// <summary>
		/// Milliseconds since the system started, the clock of message times.
		/// </summary>
		public static int GetMessageTime()
		{
			return Environment.TickCount;
		}

		public static int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
		{
			return NativeMethods.SendMessage(hWnd, msg, wParam, lParam);
		}
	}
}
