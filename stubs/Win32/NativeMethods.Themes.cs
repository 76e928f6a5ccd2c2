// Stands in for the Windows API's visual styles (uxtheme.dll) and the version query of the common
// controls (comctl32.dll DllGetVersion). Mono draws no visual styles, so themes are off: no theme
// data opens, theme drawing fails with E_HANDLE, and the common controls report version 5.82, the
// one without visual styles. Only the parent background is drawn, as it is without themes.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RENVATRA
{
	public static partial class NativeMethods
	{
		private const int S_OK = 0;
		private const int E_HANDLE = unchecked((int)0x80070006);

		public static IntPtr OpenThemeData(IntPtr hwnd, string classList)
		{
			return IntPtr.Zero;
		}

		public static int CloseThemeData(IntPtr hTheme)
		{
			return hTheme == IntPtr.Zero ? E_HANDLE : S_OK;
		}

		public static int GetThemeBackgroundContentRect(IntPtr hTheme, IntPtr hdc, int partId, int stateId, ref RECT pBoundingRect, out RECT pContentRect)
		{
			pContentRect = pBoundingRect;
			return E_HANDLE;
		}

		public static int IsThemeBackgroundPartiallyTransparent(IntPtr hTheme, int partId, int stateId)
		{
			return 0;
		}

		public static int DrawThemeBackground(IntPtr hTheme, IntPtr hdc, int partId, int stateId, ref RECT pRect, IntPtr pClipRect)
		{
			return E_HANDLE;
		}

		/// <summary>
		/// Fills the rectangle of the device context with the background colour of the window's
		/// parent, inside the device context's clip region.
		/// </summary>
		public static int DrawThemeParentBackground(IntPtr hwnd, IntPtr hdc, ref RECT prc)
		{
			Control control = Control.FromHandle(hwnd);
			DeviceContext dc = FindDeviceContext(hdc);
			if (control == null || control.Parent == null || dc == null)
				return E_HANDLE;
			using (Graphics graphics = Graphics.FromHdc(hdc))
			using (Brush brush = new SolidBrush(control.Parent.BackColor))
			{
				graphics.Clip = dc.clip;
				graphics.FillRectangle(brush, Rectangle.FromLTRB(prc.Left, prc.Top, prc.Right, prc.Bottom));
			}
			return S_OK;
		}

		public static bool IsThemeActive()
		{
			return false;
		}

		public static bool IsAppThemed()
		{
			return false;
		}

		public static int DllGetVersion(ref DLLVersionInfo pdvi)
		{
			pdvi.dwMajorVersion = 5;
			pdvi.dwMinorVersion = 82;
			pdvi.dwBuildNumber = 0;
			pdvi.dwPlatformID = 2;
			return S_OK;
		}
	}
}
