/*
 * Upgrades a user's Access database to match the layout of a template database embedded in the
 * executable. Main reads the data folder from the machine registry and copies the user database to
 * a temp file. It then writes the embedded template to a second temp file through CreateModule and
 * opens both files through Jet OLE DB with the same system database. Each template table is either
 * conformed in the copy or created there using the Globals helpers. After both connections are
 * closed, the copy replaces the original, with a retry prompt while the file is locked.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;
using System.Collections.Specialized;

namespace Utility.UpdateUserDatabase
{
	class Program
	{
		/// <summary>
		/// Registry path opened read-only under HKEY_LOCAL_MACHINE; its DataPath value locates
		/// System.mdw and the default user.mdb.
		/// </summary>
		private const string MachineKey = @"Software\Ixnenor Publishing House\Lutheran Service Builder 1.0";
		/// <summary>
		/// Set at the start of Main and read by GetUserPath and AskUserForPath, so both depend on
		/// Main having read the registry first.
		/// </summary>
		static string dataPath;

		/// <summary>
		/// Both connections are fields so the finally block in Main can close whichever was opened;
		/// each stays null if setup fails before it is created.
		/// </summary>
		static OleDbConnection userConnection;
		static OleDbConnection tempConnection;

		[STAThread]
		static void Main(string[] args)
		{
			string tempUserPath = "";
			string userPath = "";
			string tempModulePath = "";
			StringBuilder connectionString;
			try
			{
				// If the key is missing, OpenSubKey returns null and the GetValue call throws,
				// which the outer catch reports as a failed update.
				using(RegistryKey machineKey = Registry.LocalMachine.OpenSubKey(MachineKey, false))
				{
					dataPath = (string)machineKey.GetValue("DataPath");
				}
				// Plain concatenation, so DataPath must already end with a path separator.
				string systemPath = dataPath + "System.mdw";
				userPath = GetUserPath(args);
				if(!File.Exists(userPath))
				{
					Console.WriteLine("Unable to find user.mdb!");
					Thread.Sleep(1500);
					return;
				}
				// The user database is copied and all changes are made to the copy, so the
				// original stays untouched until the final swap.
				tempUserPath = Path.GetTempFileName();
				// GetTempFileName creates an empty file, and File.Copy without overwrite throws
				// when the destination exists, so the file is deleted first.
				File.Delete(tempUserPath);
				File.Copy(userPath, tempUserPath);
				// This file is left in place; CreateModule opens it with FileMode.Create, which
				// truncates it before writing.
				tempModulePath = Path.GetTempFileName();
				if(!CreateModule(tempModulePath))
				{
					Console.WriteLine("Internal error!");
					return;
				}
				Console.WriteLine("Updating user.mdb...");
				connectionString = new StringBuilder();
				connectionString.Append("Provider='Microsoft.Jet.OLEDB.4.0';");
				connectionString.Append("Data Source='");
				connectionString.Append(tempUserPath);
				connectionString.Append("';");
				connectionString.Append("Jet OLEDB:Database Password=YOUR_DATABASE_PASSWORD;");
				connectionString.Append("Jet OLEDB:System database='");
				connectionString.Append(systemPath);
				connectionString.Append("'");
				// The two connection strings differ only in data source, so the template and the
				// copy are opened with the same password and system database.
				userConnection = new OleDbConnection(connectionString.ToString());
				userConnection.Open();
				connectionString = new StringBuilder();
				connectionString.Append("Provider='Microsoft.Jet.OLEDB.4.0';");
				connectionString.Append("Data Source='");
				connectionString.Append(tempModulePath);
				connectionString.Append("';");
				connectionString.Append("Jet OLEDB:Database Password=YOUR_DATABASE_PASSWORD;");
				connectionString.Append("Jet OLEDB:System database='");
				connectionString.Append(systemPath);
				connectionString.Append("'");
				tempConnection = new OleDbConnection(connectionString.ToString());
				tempConnection.Open();
				DataTable schema;
				DataTable userSchema;
				StringCollection userTableNames = LutheranServiceBuilder.Globals.TablesInDatabase(userConnection);
				// Only the template's tables are visited, so tables that exist only in the user
				// database are kept as they are.
				foreach(string tableName in LutheranServiceBuilder.Globals.TablesInDatabase(tempConnection))
				{
					Console.WriteLine(tableName);
					schema = LutheranServiceBuilder.Globals.GetTableSchema(tempConnection, tableName);
					// Contains is a case-sensitive string match, so a user table whose name
					// differs from the template's only in case is treated as missing and
					// CreateTable is called.
					if(userTableNames.Contains(tableName))
					{
						userSchema = LutheranServiceBuilder.Globals.GetTableSchema(userConnection, tableName);
						LutheranServiceBuilder.Globals.ConformTableToSchema(schema, userSchema, userConnection);
					}
					else
					{
						LutheranServiceBuilder.Globals.CreateTable(userConnection, tableName, schema);
					}
				}
			}
			catch(Exception error)
			{
				Console.WriteLine("Unable to update user.mdb");
				Console.WriteLine(error.Message);
				Console.WriteLine(error.StackTrace);
				Thread.Sleep(1500);
				return;
			}
			finally
			{
				// Also runs after the early returns inside try, such as a failed CreateModule; if
				// closing a connection throws, the template delete is skipped and the inner catch
				// reports it.
				try
				{
					if(userConnection != null)
					{
						userConnection.Close();
						userConnection.Dispose();
					}
					if(tempConnection != null)
					{
						tempConnection.Close();
						tempConnection.Dispose();
					}
					// The temp user copy is not removed here on the failure path.
					if(tempModulePath != "")
					{
						File.Delete(tempModulePath);
					}
				}
				catch(Exception error)
				{
					Console.WriteLine("Unable to delete temp file \"" + tempModulePath + "\".");
					Console.WriteLine(error.Message);
					Console.WriteLine(error.StackTrace);
				}
			}

			// Retries until the user cancels. The original file is only overwritten by the copy,
			// so it stays in place if the copy fails.
			while(true)
			{
				// Reached only after every template table was processed, since the not-found,
				// internal-error and exception paths all return before the loop.
				try
				{
					File.Copy(tempUserPath, userPath, true);
					// If the copy succeeded but this delete throws an IOException, choosing Retry
					// repeats the overwrite before deleting again.
					File.Delete(tempUserPath);
				}
				catch(IOException)
				{
					if(MessageBox.Show(
						"The database user.mdb is in use by another program.  It cannot be upgraded.\r\n" +
						"Make sure all instances of Lutheran Service Builder are closed and click \"Retry\" or \"Cancel\" the update.",
						"Lutheran Service Builder - user.mdb Updater",
						MessageBoxButtons.RetryCancel,
						MessageBoxIcon.Error,
						MessageBoxDefaultButton.Button1) == DialogResult.Retry)
					{
						continue;
					}
					Console.WriteLine("Update aborted.");
					Thread.Sleep(1000);
					return;
				}
				catch(UnauthorizedAccessException)
				{
					// Same prompt and outcome as the IOException case, so an access-denied or
					// read-only destination is also reported as the file being in use.
					if(MessageBox.Show(
						"The database user.mdb is in use by another program.  It cannot be upgraded.\r\n" +
						"Make sure all instances of Lutheran Service Builder are closed and click \"Retry\" or \"Cancel\" the update.",
						"Lutheran Service Builder - user.mdb Updater",
						MessageBoxButtons.RetryCancel,
						MessageBoxIcon.Error,
						MessageBoxDefaultButton.Button1) == DialogResult.Retry)
					{
						continue;
					}
					Console.WriteLine("Update aborted.");
					Thread.Sleep(1000);
					return;
				}
				break;
			}
			Console.WriteLine("Update completed!");
			Thread.Sleep(1000);
		}

		/// <summary>
		/// The first command-line argument takes priority over the path from the registry.
		/// </summary>
		static string GetUserPath(string[] args)
		{
			string path = "";
			if(args.Length > 0)
			{
				path = args[0];
				Console.WriteLine("Acquired path from argument");
			}
			else
			{
				// The returned path is not checked here; Main tests it with File.Exists and stops
				// if it is absent.
				path = dataPath + "user.mdb";
				Console.WriteLine("Acquired path from registry");
			}
			return path;
		}
		/// <summary>
		/// Shows an .mdb file picker that starts in the data folder; path changes only when the
		/// user confirms with OK, and the return value tells the caller whether that happened.
		/// </summary>
		static bool AskUserForPath(ref string path)
		{
			using(OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.InitialDirectory = dataPath;
				dialog.FileName = "user.mdb";
				dialog.Filter = "Access Databases (*.mdb)|*.mdb";
				DialogResult result = dialog.ShowDialog();
				if(result == DialogResult.OK)
				{
					path = dialog.FileName;
				}
				return result == DialogResult.OK;
			}
		}
		/// <summary>
		/// Writes the embedded template database to path, or shows the error in a message box and
		/// returns false if any step throws; both streams are released in finally on either
		/// outcome.
		/// </summary>
		private static bool CreateModule(string path)
		{
			Stream loadStream = null;
			FileStream writeStream = null;
			try
			{
				Assembly assembly = Assembly.GetExecutingAssembly();
				// A missing resource returns null, so Read throws; the catch reports this and the
				// caller prints "Internal error!".
				loadStream = assembly.GetManifestResourceStream("Utility.UpdateUserDatabase.user.mdb");
				writeStream = new FileStream(path, FileMode.Create, FileAccess.Write);
				// Copies in 4000-byte chunks; Read returns 0 only at the end of the resource, and
				// each pass writes count bytes, which may be fewer than the buffer holds.
				int bufferSize = 4000;
				byte[] buffer = new byte[bufferSize];
				int count;
				while((count = loadStream.Read(buffer, 0, bufferSize)) > 0)
				{
					writeStream.Write(buffer, 0, count);
				}
				return true;
			}
			catch(Exception error)
			{
				MessageBox.Show("Unable to create temp file\r\n" + error.Message + error.StackTrace);
				return false;
			}
			finally
			{
				if(loadStream != null)
				{
					loadStream.Close();
					loadStream.Dispose();
				}
				if(writeStream != null)
				{
					writeStream.Flush();
					writeStream.Close();
					writeStream.Dispose();
				}
			}
		}
	}
}
