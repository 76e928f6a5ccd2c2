// Stands in for the Windows API's media control interface (winmm.dll mciSendString) with a device
// that plays silently: it opens files and keeps its devices by name, and a play ends at once, as
// there is no sound device here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace RENVATRA
{
	public static partial class NativeMethods
	{
		private const int MCIERR_UNRECOGNIZED_COMMAND = 261;
		private const int MCIERR_INVALID_DEVICE_NAME = 263;
		private const int MCIERR_FILE_NOT_FOUND = 275;
		private const int MCIERR_MISSING_PARAMETER = 273;

		/// <summary>
		/// The open devices: alias (or file) to file.
		/// </summary>
		private static readonly Dictionary<string, string> mciDevices = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Runs an MCI command string: open, close (a device or "all"), play, stop and status (mode,
		/// length, position, ready). Returns 0 or an MCIERR code.
		/// </summary>
		public static int mciSendString(string lpszCommand, StringBuilder lpszReturnString, int cchReturn, IntPtr hwndCallback)
		{
			string[] words = SplitCommand(lpszCommand);
			if (words.Length < 2)
				return words.Length == 0 ? MCIERR_UNRECOGNIZED_COMMAND : MCIERR_MISSING_PARAMETER;
			string command = words[0].ToLowerInvariant();
			string device = words[1];
			string answer = "";
			lock (mciDevices)
			{
				if (command == "open")
				{
					int alias = Array.FindIndex(words, delegate(string w) { return w.ToLowerInvariant() == "alias"; });
					if (!File.Exists(device))
						return MCIERR_FILE_NOT_FOUND;
					mciDevices[alias > 0 && alias + 1 < words.Length ? words[alias + 1] : device] = device;
					answer = mciDevices.Count.ToString();
				}
				else if (command == "close" && device.ToLowerInvariant() == "all")
					mciDevices.Clear();
				else if (!mciDevices.ContainsKey(device))
					return MCIERR_INVALID_DEVICE_NAME;
				else if (command == "close")
					mciDevices.Remove(device);
				else if (command == "status" && words.Length > 2)
				{
					switch (words[2].ToLowerInvariant())
					{
						case "mode": answer = "stopped"; break;
						case "ready": answer = "true"; break;
						case "length":
						case "position": answer = "0"; break;
						default: return MCIERR_UNRECOGNIZED_COMMAND;
					}
				}
				else if (command != "play" && command != "stop")
					return MCIERR_UNRECOGNIZED_COMMAND;
			}
			if (lpszReturnString != null)
			{
				lpszReturnString.Length = 0;
				lpszReturnString.Append(answer.Length < cchReturn ? answer : answer.Substring(0, Math.Max(0, cchReturn - 1)));
			}
			return 0;
		}

		/// <summary>
		/// The words of a command; a quoted file name is one word.
		/// </summary>
		private static string[] SplitCommand(string command)
		{
			List<string> words = new List<string>();
			string[] parts = (command ?? "").Split('"');
			for (int i = 0; i < parts.Length; i++)
			{
				if (i % 2 == 1)
					words.Add(parts[i]);
				else
					words.AddRange(parts[i].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
			}
			return words.ToArray();
		}
	}
}
