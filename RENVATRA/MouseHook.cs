using System;
using System.Runtime.InteropServices;

namespace RENVATRA
{
	/// <summary>
	/// While installed, raises MouseMove whenever the mouse moves; Control.MousePosition tells where.
	/// </summary>
	public sealed class MouseHook : IDisposable
	{
		private const int WM_MOUSEMOVE = 0x0200;

		private IntPtr hook = IntPtr.Zero;
		/// <summary>
		/// Held for as long as the hook lives, so the collector keeps the callback.
		/// </summary>
		private LowLevelMouseProc proc;

		public event EventHandler MouseMove;

		public MouseHook()
		{
			proc = new LowLevelMouseProc(HookProc);
		}

		public void Install()
		{
			if (hook != IntPtr.Zero) return;
			hook = NativeMethods.SetWindowsHookEx(NativeMethods.WH_MOUSE_LL, proc, Marshal.GetHINSTANCE(typeof(MouseHook).Module), 0);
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

		private int HookProc(int nCode, IntPtr wParam, ref MSLLHOOKSTRUCT lParam)
		{
			if (nCode >= 0 && wParam.ToInt32() == WM_MOUSEMOVE && MouseMove != null)
				MouseMove(this, EventArgs.Empty);
			return NativeMethods.CallNextHookEx(hook, nCode, wParam, ref lParam);
		}
	}
}
