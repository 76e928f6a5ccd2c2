// Stands in for the Windows shell's opening of a web address (shell32.dll ShellExecute, which
// Process.Start of an address runs on Windows). Mono looks for the desktop's launcher but does not
// run it, so the address is handed here to the launcher itself: xdg-open, found on PATH.
using System;
using System.Diagnostics;

namespace RENVATRA
{
	public static partial class NativeMethods
	{
		/// <summary>
		/// Opens the address with the desktop's launcher; a Win32Exception when there is none.
		/// </summary>
		public static Process ShellExecute(string address)
		{
			ProcessStartInfo info = new ProcessStartInfo("xdg-open", "\"" + address.Replace("\"", "%22") + "\"");
			info.UseShellExecute = false;
			return Process.Start(info);
		}
	}
}
