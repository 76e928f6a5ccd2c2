using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using RENVATRA;
using LANROTOR.Recordsets;
using LANROTOR.UnlockServices;

namespace LANROTOR
{
	/// <summary>
	/// The program's settings, folders and databases, and the helpers its parts share. The data
	/// folder is the one the installer wrote to the machine's registry; it holds the settings file,
	/// the user's database and the modules.
	/// </summary>
	public static partial class Globals
	{
		#region Settings and folders

		private const string MachineKey = @"Software\Ixnenor Publishing House\Lutheran Service Builder 1.0";
		private const string IniName = "Lutheran Service Builder.ini";
		private static IniFile ini;

		/// <summary>
		/// The program's settings, in the data folder.
		/// </summary>
		public static IniFile Ini
		{
			get
			{
				if (ini == null)
					ini = new IniFile(DataPath + IniName);
				return ini;
			}
		}

		/// <summary>
		/// The data folder, with a separator at its end; "" when the program is not installed.
		/// </summary>
		public static string DataPath
		{
			get
			{
				string path = null;
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(MachineKey, false))
				{
					if (key != null)
						path = key.GetValue("DataPath") as string;
				}
				if (string.IsNullOrEmpty(path))
					return "";
				return EndWithSeparator(path);
			}
		}

		/// <summary>
		/// The folder of the program's files, with a separator at its end.
		/// </summary>
		public static string InstallPath
		{
			get { return EndWithSeparator(Path.GetDirectoryName(typeof(Globals).Assembly.Location)); }
		}

		/// <summary>
		/// The folder of the user database's backups, in the data folder.
		/// </summary>
		public static string BackupPath
		{
			get { return CreateFolder(DataPath + "Backups"); }
		}

		/// <summary>
		/// The program's own folder of temporary files (images, MIDI files), emptied by
		/// DoCleanupTempFiles.
		/// </summary>
		public static string TempPath
		{
			get { return CreateFolder(Path.Combine(Path.GetTempPath(), "Lutheran Service Builder")); }
		}

		/// <summary>
		/// A new file name in TempPath with the given extension ("png").
		/// </summary>
		public static string GetTempFileName(string extension)
		{
			return TempPath + Guid.NewGuid().ToString("N") + "." + extension.TrimStart('.');
		}

		/// <summary>
		/// The edition the settings record as activated; Unknown when they record none.
		/// </summary>
		public static LANROTOREdition Edition
		{
			get { return Utilities.SafeEnumParse(Ini.GetString("Activation", "Edition", "Unknown"), LANROTOREdition.Unknown); }
		}

		private static string EndWithSeparator(string path)
		{
			if (path.EndsWith("\\") || path.EndsWith("/"))
				return path;
			return path + Path.DirectorySeparatorChar;
		}

		private static string CreateFolder(string path)
		{
			Directory.CreateDirectory(path);
			return EndWithSeparator(path);
		}

		/// <summary>
		/// Deletes the program's temporary files; a file still in use is left.
		/// </summary>
		public static void DoCleanupTempFiles(object sender, ProgressedMethodArgs e)
		{
			string[] files = Directory.GetFiles(TempPath);
			e.Label = "Deleting temporary files";
			e.Maximum = files.Length;
			e.Value = 0;
			foreach (string file in files)
			{
				try
				{
					File.Delete(file);
				}
				catch (Exception ex)
				{
					DebugLog.WriteLine("Globals.DoCleanupTempFiles: " + ex.Message);
				}
				e.Value++;
			}
		}

		#endregion Settings and folders

		#region Databases

		/// <summary>
		/// The connection string of a module's database (Jet) with the data folder's workgroup file.
		/// </summary>
		public static string GetConnectionString(string path, string systemPath)
		{
			StringBuilder connectionString = new StringBuilder();
			connectionString.Append("Provider='Microsoft.Jet.OLEDB.4.0';");
			connectionString.Append("Data Source='");
			connectionString.Append(path);
			connectionString.Append("';");
			connectionString.Append("Jet OLEDB:Database Password=YOUR_DATABASE_PASSWORD;");
			connectionString.Append("Jet OLEDB:System database='");
			connectionString.Append(systemPath);
			connectionString.Append("'");
			return connectionString.ToString();
		}

		private static OleDbConnection OpenDatabase(string path)
		{
			OleDbConnection connection = new OleDbConnection(GetConnectionString(path, DataPath + "System.mdw"));
			connection.Open();
			return connection;
		}

		/// <summary>
		/// Makes a new user database at path, with the tables of the installed template.
		/// </summary>
		public static bool CreateUserSchema(string path)
		{
			return CopyFile(InstallPath + "Templates" + Path.DirectorySeparatorChar + "user.mdb", path, null);
		}

		/// <summary>
		/// Compacts a closed database (the file is rebuilt without its free space); false when it
		/// cannot be opened or compacted.
		/// </summary>
		public static bool CompactDatabase(string path)
		{
			try
			{
				using (OleDbConnection connection = OpenDatabase(path))
				using (OleDbCommand command = new OleDbCommand("VACUUM", connection))
				{
					command.ExecuteNonQuery();
				}
				return true;
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("Globals.CompactDatabase: " + ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Puts the installed copy of a library module back in place of a damaged one (the templates
		/// hold them as the data folder does: system.mdb, Hymnals, Lectionaries); false when the
		/// installation has no copy of it.
		/// </summary>
		public static bool ReinstallDatabase(string path)
		{
			string name = path.StartsWith(DataPath) ? path.Substring(DataPath.Length) : Path.GetFileName(path);
			return CopyFile(InstallPath + "Templates" + Path.DirectorySeparatorChar + name, path, null);
		}

		/// <summary>
		/// Copies user.mdb to the backup folder, named by the local time in whole seconds
		/// ("63871234567.bak"); false when there is no user.mdb.
		/// </summary>
		public static bool BackupUser(IProgress progress)
		{
			if (progress != null)
				progress.Label = "Backing up user.mdb...";
			return CopyFile(DataPath + "user.mdb", BackupPath + (DateTime.Now.Ticks / Utilities.TicksPerSecond) + ".bak", progress);
		}

		/// <summary>
		/// Puts the backup made at when (to the second) in place of user.mdb.
		/// </summary>
		public static bool RestoreUser(DateTime when, IProgress progress)
		{
			string path = BackupPath + (when.Ticks / Utilities.TicksPerSecond) + ".bak";
			if (!File.Exists(path))
				throw new FileNotFoundException("There is no backup of " + when.ToString("F") + ".", path);
			if (progress != null)
				progress.Label = "Restoring user.mdb...";
			return CopyFile(path, DataPath + "user.mdb", progress);
		}

		private static bool CopyFile(string source, string destination, IProgress progress)
		{
			if (!File.Exists(source))
			{
				DebugLog.WriteLine("Globals.CopyFile: " + source + " not found.");
				return false;
			}
			using (FileStream read = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			using (FileStream write = new FileStream(destination, FileMode.Create, FileAccess.Write))
			{
				Utilities.CopyStream(read, write, progress);
			}
			if (progress != null)
				progress.Value = progress.Maximum;
			return true;
		}

		/// <summary>
		/// A connection to the maker's master database, from the connection string
		/// "LANROTOR.MasterServer" of the program's configuration; false when there is none or it
		/// cannot be reached.
		/// </summary>
		public static bool GetSqlConnection(out SqlConnection connection)
		{
			connection = null;
			ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["LANROTOR.MasterServer"];
			if (settings == null || string.IsNullOrEmpty(settings.ConnectionString))
				return false;
			try
			{
				connection = new SqlConnection(settings.ConnectionString);
				connection.Open();
				return true;
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("Globals.GetSqlConnection: " + ex.Message);
				if (connection != null)
					connection.Dispose();
				connection = null;
				return false;
			}
		}

		/// <summary>
		/// Makes the change log of a module on the master database ([prefix]_ChangeLog2), unless it
		/// is there already.
		/// </summary>
		public static bool CreateModuleChangeLog(SqlConnection connection, string prefix, ProgressedMethodArgs e)
		{
			string name = prefix + "_ChangeLog2";
			if (Data.TablesInDatabase(connection).Contains(name))
				return true;
			e.Label = "Creating " + name + "...";
			e.LogWriteLine(e.Label);
			using (DataTable schema = new DataTable(name))
			{
				schema.Columns.Add("id", typeof(Guid));
				schema.Columns.Add("table", typeof(string)).MaxLength = 50;
				schema.Columns.Add("updated", typeof(long));
				schema.Columns.Add("scope", typeof(int));
				schema.Columns.Add("row", typeof(Guid));
				schema.Columns.Add("action", typeof(string)).MaxLength = 50;
				schema.Columns.Add("sql", typeof(byte[]));
				schema.PrimaryKey = new DataColumn[] { schema.Columns["id"] };
				return Data.CreateTable(connection, name, schema);
			}
		}

		#endregion Databases

		#region Text

		/// <summary>
		/// The text (HTML) under its title.
		/// </summary>
		public static string ConcatTitleAndText(string title, string text)
		{
			return "<P><B>" + WebUtility.HtmlEncode(title) + "</B></P>\r\n" + text;
		}

		/// <summary>
		/// The words of a text (HTML or plain) as the stanza index holds them: without markup,
		/// accents and punctuation (but for the wildcards * and ?), in lower case, each once, at
		/// most 50 letters long.
		/// </summary>
		public static StringCollection GetIndexWords(string text)
		{
			StringCollection words = new StringCollection();
			if (string.IsNullOrEmpty(text))
				return words;
			text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", " "));
			text = Utilities.ProcessString(text, true, true, true, true, "*?");
			foreach (string word in text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
			{
				string indexWord = word.Length > 50 ? word.Substring(0, 50) : word;
				if (!words.Contains(indexWord))
					words.Add(indexWord);
			}
			return words;
		}

		/// <summary>
		/// Copies the images an HTML document shows into a folder (beside the document) and points
		/// the document at the copies.
		/// </summary>
		public static string CopyImagesToPath(string html, string path)
		{
			path = path.Replace('\\', Path.DirectorySeparatorChar);
			string folder = Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar));
			return Regex.Replace(html, "(<IMG\\b[^>]*?\\bSRC\\s*=\\s*\")([^\"]*)(\")", delegate(Match match)
			{
				string source = match.Groups[2].Value;
				if (source.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
					source = new Uri(source).LocalPath;
				if (!File.Exists(source))
					return match.Value;
				Directory.CreateDirectory(path);
				string name = Path.GetFileName(source);
				File.Copy(source, Path.Combine(path, name), true);
				return match.Groups[1].Value + folder + "/" + name + match.Groups[3].Value;
			}, RegexOptions.IgnoreCase);
		}

		#endregion Text

		#region Conversions

		/// <summary>
		/// The written form of a key: "C", "F#", "Bb", "Am", "C#m"; "" for Unknown.
		/// </summary>
		public static string KeySignatureToString(KeySignature key)
		{
			if (key == KeySignature.Unknown)
				return "";
			return key.ToString().Replace("Sharp", "#").Replace("Flat", "b").Replace("Minor", "m");
		}

		/// <summary>
		/// The key a written form names (in any case); Unknown for anything else.
		/// </summary>
		public static KeySignature StringToKeySignature(string key)
		{
			if (key != null)
			{
				key = key.Trim();
				foreach (KeySignature value in Enum.GetValues(typeof(KeySignature)))
				{
					if (string.Equals(KeySignatureToString(value), key, StringComparison.OrdinalIgnoreCase))
						return value;
				}
			}
			return KeySignature.Unknown;
		}

		/// <summary>
		/// The licences as the settings keep them: a line "name&lt;tab&gt;number" each.
		/// </summary>
		public static string[] CompressLicenses(MusicLicense[] licenses)
		{
			if (licenses == null)
				return new string[0];
			string[] values = new string[licenses.Length];
			for (int i = 0; i < licenses.Length; i++)
				values[i] = (licenses[i].name ?? "") + "\t" + (licenses[i].number ?? "");
			return values;
		}

		/// <summary>
		/// The licences CompressLicenses wrote; empty lines (the settings' form of no licence) are
		/// none.
		/// </summary>
		public static MusicLicense[] ExplodeLicenses(string[] values)
		{
			System.Collections.Generic.List<MusicLicense> licenses = new System.Collections.Generic.List<MusicLicense>();
			if (values != null)
			{
				foreach (string value in values)
				{
					if (string.IsNullOrEmpty(value))
						continue;
					MusicLicense license = new MusicLicense();
					int tab = value.IndexOf('\t');
					license.name = tab < 0 ? value : value.Substring(0, tab);
					license.number = tab < 0 ? "" : value.Substring(tab + 1);
					licenses.Add(license);
				}
			}
			return licenses.ToArray();
		}

		#endregion Conversions
	}
}
