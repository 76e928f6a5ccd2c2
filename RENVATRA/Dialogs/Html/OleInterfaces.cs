using System;
using System.Runtime.InteropServices;

namespace RENVATRA.Dialogs.Html
{
	// The OLE interfaces between the HTML document object and the HtmlSite that hosts it, hand-declared
	// with the members and parameters the editor and its site use.

	public interface IOleCommandTarget
	{
		/// <summary>Fills each command's cmdf with 1 (supported), 2 (enabled) and 4 (latched);
		/// returns 0.</summary>
		int QueryStatus(ref Guid cmdGroup, int cCmds, OLECMD[] prgCmds, ref OLECMDTEXT cmdText);
		/// <summary>Returns 0 when the command ran; cmdExecOpt 1 lets the command ask the user,
		/// 2 does not.</summary>
		int Exec(ref Guid cmdGroup, uint cmdID, uint cmdExecOpt, ref object pvaIn, ref object pvaOut);
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct OLECMD
	{
		public int cmdID;
		public int cmdf;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct OLECMDTEXT
	{
		/// <summary>1 asks QueryStatus for the command's name.</summary>
		public int cmdtextf;
		public string rgwz;
	}

	/// <summary>COM's service provider (not System.IServiceProvider): the object asked for is
	/// returned as an interface pointer, which the caller releases.</summary>
	public interface IServiceProvider
	{
		int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject);
	}

	public interface IOleObject
	{
		void SetClientSite(IOleClientSite clientSite);
		/// <summary>Shows the document in place as a child of hwndParent; returns 0.</summary>
		int DoVerb(int verb, IntPtr msg, IOleClientSite activeSite, int index, IntPtr hwndParent, IntPtr posRect);
		int Close(int saveOption);
	}

	public interface IOleClientSite
	{
		/// <summary>Called by the document once its window is shown in the site's window.</summary>
		int ShowObject();
	}

	public interface IOleWindow
	{
		int GetWindow(out IntPtr hwnd);
	}

	public interface IOleInPlaceActiveObject : IOleWindow
	{
		/// <summary>Returns 0 when the document used the key as one of its own commands.</summary>
		int TranslateAccelerator(ref MSG msg);
	}

	/// <summary>The host's say in how the document shows itself.</summary>
	public interface IDocHostUIHandler
	{
		int GetHostInfo(ref DOCHOSTUIINFO info);
		/// <summary>Called when the selection or the command states change.</summary>
		int UpdateUI();
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct DOCHOSTUIINFO
	{
		/// <summary>1 no text selection (a dialog), 8 no scroll bars.</summary>
		public int dwFlags;
	}

	public interface IPropertyNotifySink
	{
		int OnChanged(int dispID);
	}

	public interface IConnectionPointContainer
	{
		void FindConnectionPoint(ref Guid riid, out IConnectionPoint connectionPoint);
	}

	public interface IConnectionPoint
	{
		void Advise(object sink, out int cookie);
		void Unadvise(int cookie);
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct MSG
	{
		public IntPtr hwnd;
		public int message;
		public IntPtr wParam;
		public IntPtr lParam;
		public int time;
		public int pt_x;
		public int pt_y;
	}
}
