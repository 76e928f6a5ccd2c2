using System;
using System.Net;
using System.Text.RegularExpressions;

namespace RENVATRA
{
	/// <summary>
	/// The program's way onto the internet: its proxy and the machine's connection.
	/// </summary>
	public static class Internet
	{
		private static IWebProxy systemProxy;
		private static bool systemProxyKept;

		/// <summary>
		/// Sends the program's web requests through the proxy of the settings (or as the system
		/// would when they name none), then tells whether the machine is online. A machine whose
		/// connection is a modem that is down gets it dialled: without asking when autoDial is set,
		/// else with the dialling prompt. autoDial is left as given.
		/// </summary>
		public static bool AssertInternetConnection(IProxySettings settings, ref bool autoDial)
		{
			ApplyProxy(settings);

			int flags;
			if (NativeMethods.InternetGetConnectedState(out flags, 0))
				return true;
			if ((flags & (int)InternetConnectionState.Modem) == 0)
				return false;
			int connection;
			int dial = autoDial ? INTERNET_DIAL.DIAL_UNATTENDED : INTERNET_DIAL.FORCE_PROMPT;
			return NativeMethods.InternetDial(IntPtr.Zero, null, dial, out connection, 0) == ERROR.SUCCESS;
		}

		private static void ApplyProxy(IProxySettings settings)
		{
			if (!systemProxyKept)
			{
				systemProxy = WebRequest.DefaultWebProxy;
				systemProxyKept = true;
			}
			if (settings == null || !settings.ProxyUseProxy)
			{
				WebRequest.DefaultWebProxy = systemProxy;
				return;
			}
			WebProxy proxy = new WebProxy(settings.ProxyHost, settings.ProxyPort);
			// The bypass list holds host names with * for any text; the proxy wants patterns.
			string[] bypass = (string[])(settings.ProxyBypassList ?? new string[0]).Clone();
			for (int i = 0; i < bypass.Length; i++)
				bypass[i] = Regex.Escape(bypass[i]).Replace("\\*", ".*");
			proxy.BypassList = bypass;
			if (settings.ProxyLogin)
				proxy.Credentials = new NetworkCredential(settings.ProxyUsername, settings.ProxyPassword);
			WebRequest.DefaultWebProxy = proxy;
		}
	}
}
