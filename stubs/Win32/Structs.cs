// Stands in for the Windows API: the structures and constants of windef.h, winuser.h, wingdi.h and
// commdlg.h that the callers of the stand-in (NativeMethods) pass to it or read from it.
using System;
using System.Runtime.InteropServices;

namespace RENVATRA
{
	/// <summary>
	/// A rectangle by its edges, in pixels.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;

		public RECT(int left, int top, int right, int bottom)
		{
			this.Left = left;
			this.Top = top;
			this.Right = right;
			this.Bottom = bottom;
		}
	}

	/// <summary>
	/// The scroll bar parameters read by GetScrollInfo; fMask says which of them are asked for.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct SCROLLINFO
	{
		public uint cbSize;
		public uint fMask;
		public int nMin;
		public int nMax;
		public uint nPage;
		public int nPos;
		public int nTrackPos;
	}

	/// <summary>
	/// The parameters and results of GetSaveFileName. lpstrFilter holds description and pattern
	/// pairs separated by NULs; lpstrFile returns the chosen path.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct OPENFILENAME
	{
		public int lStructSize;
		public IntPtr hwndOwner;
		public IntPtr hInstance;
		public string lpstrFilter;
		public string lpstrCustomFilter;
		public int nMaxCustFilter;
		public int nFilterIndex;
		public string lpstrFile;
		public int nMaxFile;
		public string lpstrFileTitle;
		public int nMaxFileTitle;
		public string lpstrInitialDir;
		public string lpstrTitle;
		public int Flags;
		public short nFileOffset;
		public short nFileExtension;
		public string lpstrDefExt;
		public IntPtr lCustData;
		public OFNHookProcDelegate lpfnHook;
		public string lpTemplateName;
		public IntPtr pvReserved;
		public int dwReserved;
		public int FlagsEx;
	}

	/// <summary>
	/// The OPENFILENAME flags under their Windows names.
	/// </summary>
	public static class OpenFileOptions
	{
		public const int OFN_OVERWRITEPROMPT = OFN.OVERWRITEPROMPT;
		public const int OFN_HIDEREADONLY = OFN.HIDEREADONLY;
		public const int OFN_ENABLEHOOK = OFN.ENABLEHOOK;
		public const int OFN_PATHMUSTEXIST = OFN.PATHMUSTEXIST;
		public const int OFN_NOTESTFILECREATE = OFN.NOTESTFILECREATE;
		public const int OFN_EXPLORER = OFN.EXPLORER;
	}

	/// <summary>
	/// Window messages that a dialog hook receives.
	/// </summary>
	public static class WM
	{
		public const int WM_DESTROY = 0x0002;
		public const int WM_NOTIFY = 0x004E;
		public const int WM_INITDIALOG = 0x0110;
	}

	/// <summary>
	/// A logical font, filled by Font.ToLogFont. A class, so that the call fills this object.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public class LOGFONT
	{
		public int lfHeight;
		public int lfWidth;
		public int lfEscapement;
		public int lfOrientation;
		public int lfWeight;
		public byte lfItalic;
		public byte lfUnderline;
		public byte lfStrikeOut;
		public byte lfCharSet;
		public byte lfOutPrecision;
		public byte lfClipPrecision;
		public byte lfQuality;
		public byte lfPitchAndFamily;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string lfFaceName;
	}
}
