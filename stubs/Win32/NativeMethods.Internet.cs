// Stands in for the Windows API's connection state (wininet.dll InternetGetConnectedState,
// InternetDial), read from this machine's network interfaces: a working interface other than
// loopback is a LAN connection, a point-to-point one a modem. Dialling is not possible here.
using System;
using System.Net.NetworkInformation;

namespace RENVATRA
{
	public static partial class NativeMethods
	{
		/// <summary>
		/// True when the machine has a connection; lpdwFlags holds InternetConnectionState bits.
		/// </summary>
		public static bool InternetGetConnectedState(out int lpdwFlags, int dwReserved)
		{
			lpdwFlags = 0;
			foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
			{
				if (adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback
					|| adapter.NetworkInterfaceType == NetworkInterfaceType.Tunnel)
					continue;
				lpdwFlags |= (int)InternetConnectionState.Configured;
				if (adapter.NetworkInterfaceType == NetworkInterfaceType.Ppp)
				{
					lpdwFlags |= (int)InternetConnectionState.Modem;
					if (adapter.OperationalStatus == OperationalStatus.Up)
						return true;
				}
				else if (adapter.OperationalStatus == OperationalStatus.Up)
					lpdwFlags |= (int)InternetConnectionState.LAN;
			}
			if ((lpdwFlags & (int)InternetConnectionState.LAN) != 0)
				return true;
			lpdwFlags |= (int)InternetConnectionState.Offline;
			return false;
		}

		/// <summary>
		/// There is no dial-up connection to start on this machine.
		/// </summary>
		public static int InternetDial(IntPtr hwndParent, string lpszConnectoid, int dwFlags, out int lpdwConnection, int dwReserved)
		{
			lpdwConnection = 0;
			return ERROR.NO_CONNECTION;
		}
	}
}
