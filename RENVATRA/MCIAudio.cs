using System;

namespace RENVATRA
{
	/// <summary>
	/// Audio played through the media control interface.
	/// </summary>
	public static class MCIAudio
	{
		/// <summary>
		/// Stops and closes every device the program has open, whoever opened it.
		/// </summary>
		public static void ForceClose()
		{
			NativeMethods.mciSendString("close all", null, 0, IntPtr.Zero);
		}
	}
}
