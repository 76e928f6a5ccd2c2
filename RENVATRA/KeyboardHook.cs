using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RENVATRA
{
	/// <summary>
	/// While installed, raises KeyDown and KeyUp for every key pressed and released; a handler that
	/// clears AllowKey keeps the key from reaching any window.
	/// </summary>
	public sealed class KeyboardHook : IDisposable
	{
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_KEYUP = 0x0101;
		private const int WM_SYSKEYDOWN = 0x0104;
		private const int WM_SYSKEYUP = 0x0105;

		private IntPtr hook = IntPtr.Zero;
		/// <summary>
		/// Held for as long as the hook lives, so the collector keeps the callback.
		/// </summary>
		private LowLevelKeyboardProc proc;

		public event KeyboardHookEventHandler KeyDown;
		public event KeyboardHookEventHandler KeyUp;

		public KeyboardHook()
		{
			proc = new LowLevelKeyboardProc(HookProc);
		}

		/// <summary>
		/// Starts raising the events; installing twice installs once.
		/// </summary>
		public void Install()
		{
			if (hook != IntPtr.Zero) return;
			hook = NativeMethods.SetWindowsHookEx(NativeMethods.WH_KEYBOARD_LL, proc, Marshal.GetHINSTANCE(typeof(KeyboardHook).Module), 0);
		}

		public void Uninstall()
		{
			if (hook == IntPtr.Zero) return;
			NativeMethods.UnhookWindowsHookEx(hook);
			hook = IntPtr.Zero;
		}

		public void Dispose()
		{
			Uninstall();
		}

		private int HookProc(int nCode, IntPtr wParam, ref KBDLLHOOKSTRUCT lParam)
		{
			if (nCode >= 0)
			{
				KeyboardHookEventArgs e = new KeyboardHookEventArgs((Keys)lParam.vkCode);
				int message = wParam.ToInt32();
				if (message == WM_KEYDOWN || message == WM_SYSKEYDOWN)
				{
					if (KeyDown != null) KeyDown(e);
				}
				else if (message == WM_KEYUP || message == WM_SYSKEYUP)
				{
					if (KeyUp != null) KeyUp(e);
				}
				// A key kept back goes no further, not even to the hooks installed before this one.
				if (!e.AllowKey) return 1;
			}
			return NativeMethods.CallNextHookEx(hook, nCode, wParam, ref lParam);
		}
	}

	/// <summary>
	/// The key of a KeyboardHook event; AllowKey starts true.
	/// </summary>
	public sealed class KeyboardHookEventArgs : EventArgs
	{
		private Keys key;
		private bool allowKey = true;

		public KeyboardHookEventArgs(Keys key)
		{
			this.key = key;
		}

		public Keys Key
		{
			get { return key; }
		}

		public bool AllowKey
		{
			get { return allowKey; }
			set { allowKey = value; }
		}
	}
}
