/*
 * Appends diagnostic text to error.log in the application's startup folder, opening and closing
 * the file on every write, so entries from successive runs pile up until ClearLog deletes the
 * file. BeginLog writes a header for each run, and WriteLine and WriteIf both pass their text to
 * Write.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace LutheranServiceBuilder
{
	public static class DebugLog
	{
		private static string LogPath
		{
			get
			{
				return Application.StartupPath + "\\error.log";
			}
		}

		public static void ClearLog()
		{
			File.Delete(LogPath);
		}

		public static void BeginLog()
		{
			BeginLog(new string[]{});
		}
		public static void BeginLog(string[] arguments)
		{
			DebugLog.WriteLine("\r\n\r\nExecuted: " + Application.ProductName + " " + LutheranServiceBuilder.Globals.GetVersionString());
			DebugLog.Write("Arguments: ");
			string delimiter = "";
			// Each argument is followed by "|", so the arguments {"a", "b"} are logged as
			// "Arguments: a|b|".
			foreach(string arg in arguments)
			{
				DebugLog.Write(delimiter);
				DebugLog.Write(arg);
				DebugLog.Write("|");
			}
			DebugLog.WriteLine("");
			DebugLog.WriteLine("Date: " + DateTime.UtcNow.ToString());
			DebugLog.WriteLine("User: " + System.Environment.UserName);
			DebugLog.WriteLine("OS: " + System.Environment.OSVersion.ToString() + "  .NET Version: " + System.Environment.Version);
			DebugLog.WriteLine("");
		}

		public static void WriteLine(object value)
		{
			DebugLog.Write(value);
			DebugLog.Write("\r\n");
		}

		public static void Write(object value)
		{
			if(value != null)
			{
				try
				{
					// A null value writes nothing, and any failure to append is swallowed here, so
					// logging never throws to the caller.
					File.AppendAllText(LogPath, value.ToString());
				}
				catch(Exception)
				{
				}
			}
		}

		public static void WriteIf(bool condition, object value)
		{
			if(condition)
			{
				Write(value);
			}
		}
	}
}
