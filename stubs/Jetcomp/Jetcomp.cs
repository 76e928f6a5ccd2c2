// Stands in for JETCOMP.exe, Microsoft's Jet compaction tool, which lanrotor.exe starts from its install folder,
// without arguments, when the user's database will not open and the user chooses to restore it
// (Module.RecoverDatabase), and waits for. Here every .mdb is a SQLite file: it compacts the data folder's
// user.mdb (DataPath in the machine's registry, as the installer wrote it) through SQLite (VACUUM), and records
// the call, one line with the time, the arguments and what came of it, in JETCOMP.log in the temporary folder.
// Exit code 0 when the file was compacted, 1 when not (a file SQLite can't read stays as it is).
using System;
using System.IO;
using Microsoft.Win32;
using Mono.Data.Sqlite;

namespace Stubs.Jetcomp
{
	public static class Program
	{
		private const string MachineKey = @"Software\Ixnenor Publishing House\Lutheran Service Builder 1.0";

		public static int Main(string[] args)
		{
			string path = "user.mdb", outcome;
			bool compacted = false;
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(MachineKey, false))
			{
				if (key != null && key.GetValue("DataPath") is string)
					path = Path.Combine((string)key.GetValue("DataPath"), path);
			}
			try
			{
				using (SqliteConnection connection = new SqliteConnection("Data Source=" + path + ";FailIfMissing=True"))
				{
					connection.Open();
					using (SqliteCommand command = new SqliteCommand("VACUUM", connection))
						command.ExecuteNonQuery();
				}
				compacted = true;
				outcome = "compacted " + path;
			}
			catch (Exception ex)
			{
				outcome = "could not compact " + path + ": " + ex.Message.Replace(Environment.NewLine, " ");
			}
			string line = string.Format("{0:yyyy-MM-dd HH:mm:ss}Z JETCOMP.exe{1}: {2}", DateTime.UtcNow, args.Length > 0 ? " " + string.Join(" ", args) : "", outcome);
			File.AppendAllText(Path.Combine(Path.GetTempPath(), "JETCOMP.log"), line + Environment.NewLine);
			Console.WriteLine("JETCOMP (stand-in): " + line);
			return compacted ? 0 : 1;
		}
	}
}
