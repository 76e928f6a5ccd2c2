// Stands in for the Windows API's device contexts (gdi32.dll CreateCompatibleDC, DeleteDC,
// ExcludeClipRect; user32.dll GetDCEx, GetWindowDC, ReleaseDC). A device context handed out here is
// the HDC of a Graphics (Graphics.GetHdc): of a small bitmap for a memory DC, of the control for a
// window DC. Releasing it releases the HDC and disposes the Graphics.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RENVATRA
{
	public static partial class NativeMethods
	{
		private const int REGION_ERROR = 0;
		private const int COMPLEXREGION = 3;

		/// <summary>
		/// A device context: the Graphics whose HDC it is, the bitmap of a memory DC, and the clip
		/// region left after ExcludeClipRect.
		/// </summary>
		private sealed class DeviceContext
		{
			public Graphics graphics;
			public Bitmap bitmap;
			public Region clip = new Region();
		}

		private static readonly Dictionary<IntPtr, DeviceContext> deviceContexts = new Dictionary<IntPtr, DeviceContext>();

		private static IntPtr OpenDeviceContext(Graphics graphics, Bitmap bitmap)
		{
			DeviceContext dc = new DeviceContext();
			dc.graphics = graphics;
			dc.bitmap = bitmap;
			IntPtr hdc = graphics.GetHdc();
			lock (deviceContexts)
				deviceContexts[hdc] = dc;
			return hdc;
		}

		private static DeviceContext FindDeviceContext(IntPtr hdc)
		{
			DeviceContext dc;
			lock (deviceContexts)
				deviceContexts.TryGetValue(hdc, out dc);
			return dc;
		}

		private static bool CloseDeviceContext(IntPtr hdc)
		{
			DeviceContext dc;
			lock (deviceContexts)
			{
				if (!deviceContexts.TryGetValue(hdc, out dc))
					return false;
				deviceContexts.Remove(hdc);
			}
			dc.graphics.ReleaseHdc(hdc);
			dc.graphics.Dispose();
			if (dc.bitmap != null)
				dc.bitmap.Dispose();
			dc.clip.Dispose();
			return true;
		}

		/// <summary>
		/// A memory device context, which holds a 1x1 bitmap until another is selected into it.
		/// </summary>
		public static IntPtr CreateCompatibleDC(IntPtr hdc)
		{
			Bitmap bitmap = new Bitmap(1, 1);
			return OpenDeviceContext(Graphics.FromImage(bitmap), bitmap);
		}

		public static bool DeleteDC(IntPtr hdc)
		{
			return CloseDeviceContext(hdc);
		}

		/// <summary>
		/// The device context of a window; zero when the handle is no window of this program.
		/// </summary>
		public static IntPtr GetDCEx(IntPtr hwnd, IntPtr hrgn, int flags)
		{
			Control control = Control.FromHandle(hwnd);
			if (control == null)
				return IntPtr.Zero;
			return OpenDeviceContext(control.CreateGraphics(), null);
		}

		public static IntPtr GetWindowDC(IntPtr hwnd)
		{
			return GetDCEx(hwnd, IntPtr.Zero, DCX.WINDOW);
		}

		/// <summary>
		/// 1 when the device context was released, 0 when it was not one of this program's.
		/// </summary>
		public static int ReleaseDC(IntPtr hwnd, IntPtr hdc)
		{
			return CloseDeviceContext(hdc) ? 1 : 0;
		}

		/// <summary>
		/// Takes the rectangle out of the device context's clip region and returns the kind of
		/// region left, or ERROR for an unknown device context.
		/// </summary>
		public static int ExcludeClipRect(IntPtr hdc, int left, int top, int right, int bottom)
		{
			DeviceContext dc = FindDeviceContext(hdc);
			if (dc == null)
				return REGION_ERROR;
			dc.clip.Exclude(Rectangle.FromLTRB(left, top, right, bottom));
			return COMPLEXREGION;
		}
	}
}
