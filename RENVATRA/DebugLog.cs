/*
 * Keeps a plain-text error.log in the application's startup directory, and every write appends
 * straight to that file. BeginLog opens a session: it first trims sessions older than 21 days,
 * then writes a header block with the date, product version, command-line arguments and platform.
 * TruncateLog finds session boundaries through the "Date:" lines that BeginLog writes. Write
 * failures are ignored, except missing permissions, which show an error box; during truncation
 * that error also ends the process.
 */
using System;
using System.IO;
using System.Windows.Forms;


namespace RENVATRA
{
	public static class DebugLog
	{
		private static string LogPath
		{
			get { return Application.StartupPath + @"\error.log"; }
		}

		public static void TruncateLog()
		{
			if (!File.Exists(LogPath))
			{ return; }

			try
			{
				string[] logEntries = File.ReadAllLines(LogPath);
				// Walking backwards, this holds the earliest session header still within 21 days,
				// and stays -1 until one is found.
				int lastEntryStart = -1;
				for (int lineIndex = logEntries.Length - 1;
					lineIndex >= 0; lineIndex--)
				{
					if (logEntries[lineIndex].StartsWith("Date:"))
					{
						string dateString;
						int parenthesisIndex = logEntries[lineIndex].IndexOf('(');
						// Header lines read "Date:     <time> (<zone>)", so the text after the
						// first six characters, up to the parenthesis, is parsed as the date.
						if (parenthesisIndex < 0)
						{ dateString = logEntries[lineIndex].Substring(6); }
						else
						{ dateString = logEntries[lineIndex].Substring(6,
								parenthesisIndex - 6); }

						DateTime date;
						if (DateTime.TryParse(dateString, out date))
						{
							TimeSpan span = new TimeSpan(
								DateTime.Now.Ticks - date.Ticks);
							// Example: if the newest header is 10 days old and the next one back
							// is 30 days old, the file is cut to start at the 10-day header. If
							// the newest header is already over 21 days old, the whole log is
							// deleted.
							if (span.Days <= 21)
							{ lastEntryStart = lineIndex; }
							else if (lastEntryStart == -1)
							{
								ClearLog();
								break;
							}
							else
							{
								int length = logEntries.Length - lastEntryStart;
								string[] newLogEntries = new string[length];
								Array.Copy(logEntries,
									lastEntryStart, newLogEntries, 0, length);
								File.WriteAllLines(LogPath, newLogEntries);
								break;
							}
						}
					}
				}
			}
			catch (UnauthorizedAccessException)
			{
				MessageBox.Show(
					"Lutheran Service Builder has detected that you do not have\r\n" +
					"priveleges to read and write to the directory\r\n" +
					Application.StartupPath +
					"Please ask an Administrator to give you priveleges to that directory.",
					"Lutheran Service Builder",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				Environment.Exit(-1);
			}
			catch (Exception) { }
		}

		public static void ClearLog()
		{ File.Delete(LogPath); }

		public static void BeginLog(params string[] etc)
		{
			TruncateLog();

			DebugLog.WriteLine("\r\n\r\n\r\n");
			
			WriteHR();
			DebugLog.WriteLine("Date:     " + DateTime.Now.ToString() +
				" (" + TimeZone.CurrentTimeZone.DaylightName + ")");
			DebugLog.WriteLine(
				"Executed: " + Application.ProductName + " " + Utilities.GetVersionString());

			// The separator starts empty so the first argument gets no leading " | ". Index 0 is
			// skipped because it holds the program path.
			string separator = "";
			string[] args = Environment.GetCommandLineArgs();
			if (args.Length > 1)
			{
				Write("Arguments:");
				for (int index = 1; index < args.Length; index++)
				{
					Write(separator);
					Write(args[index]);
					separator = " | ";
				}
				WriteLine("");
			}

			DebugLog.WriteLine("Platform: " + Environment.OSVersion.ToString() +
				" | .NET " + Environment.Version);

			for (int index = 0; index < etc.Length; index++)
			{ WriteLine(etc[index]); }

			WriteHR();

			WriteLine();
		} //void BeginLog()

		public static void WriteLine(params object[] value)
		{
			// Each value is a separate append to the file, and a CRLF closes the line.
			for (int index = 0; index < value.Length; index++)
			{ Write(value[index]); }
			Write("\r\n");
		} //void WriteLine( string )

		public static void Write(object value)
		{
			if (value != null)
			{
				try
				{
					File.AppendAllText(LogPath, value.ToString());
				}
				catch (UnauthorizedAccessException)
				{
					MessageBox.Show(
						"Lutheran Service Builder has detected that you do not have\r\n" +
						"priveleges to read and write to the directory:\r\n\"" +
						Application.StartupPath +
						"\r\nPlease ask an Administrator to give you priveleges to that directory.",
						"Lutheran Service Builder",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				catch (Exception) { }
			} //if not null
		} //void Write( value )

		public static void WriteIf(bool condition, object value)
		{ if (condition) { Write(value); } }

		public static string CleanSQL(string sql)
		{
			// Replaces any run longer than 20 characters that starts with "0x" with "[hex]".
			// checkStart marks the '0' of the pair, and the run ends at the first character that
			// is not a letter or digit; for example, "0x" plus 20 digits is 22 characters and is
			// replaced.
			int checkStart = -1;
			for (int checkIndex = 0; checkIndex < sql.Length; checkIndex++)
			{
				if ((checkStart > 0) && (!char.IsLetterOrDigit(sql[checkIndex])))
				{
					int checkLength = checkIndex - checkStart;
					if (checkLength > 20)
					{
						sql = sql.Remove(checkStart, checkLength);
						sql = sql.Insert(checkStart, "[hex]");
						// Scanning resumes at the character that ended the run, which now sits
						// just after "[hex]".
						checkIndex = checkStart + 5;
					}
					checkStart = -1;
				}

				if ((sql[checkIndex] == 'x') && (checkIndex > 0) && (sql[checkIndex - 1] == '0'))
				{ checkStart = checkIndex - 1; }
			}
			return sql;
		}

		public static void WriteHR()
		{
			DebugLog.WriteLine("==========================================================================");
		}

		public static void WriteLine()
		{ Write("\r\n"); }
	} //class DebugLog
}
