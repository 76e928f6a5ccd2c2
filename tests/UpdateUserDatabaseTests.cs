extern alias lanrotor;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using lanrotor::System.Data.OleDb;
using Xunit;

namespace Tests
{
	// UpdateUserDatabase, started as the README says, brings an older user.mdb to the template's schema.
	public class UpdateUserDatabaseTests
	{
		/// <summary>
		/// Two folders above the test assembly's folder.
		/// </summary>
		internal static readonly string Repo = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(UpdateUserDatabaseTests).Assembly.Location), "..", ".."));

		[Fact]
		public void OlderUserDatabaseGetsTheTemplateSchemaAndKeepsItsRows()
		{
			string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			string user = Path.Combine(root, "old", "user.mdb");
			Directory.CreateDirectory(Path.GetDirectoryName(user));
			File.Copy(Path.Combine(Repo, "bin", "Templates", "user.mdb"), user);
			try
			{
				using (OleDbConnection connection = Open(user))
					foreach (string sql in new[] { "DROP TABLE [Comments]", "ALTER TABLE [Locations] DROP COLUMN [slideHeight]",
						"INSERT INTO [Locations] ([id], [name], [attendanceBracket]) VALUES ({guid {0f8fad5b-d9cb-469f-a165-70867728950e}}, 'Our Church', 2)" })
						new OleDbCommand(sql, connection).ExecuteNonQuery();

				Assert.Contains("Update completed!", Start(root, user));

				// Compared by each table's name, key and column types, so an added table or
				// column, or a changed type, shows as a difference.
				Assert.Equal(Schema(Path.Combine(Repo, "bin", "Templates", "user.mdb")), Schema(user));
				using (OleDbConnection connection = Open(user))
				{
					Assert.Equal("Our Church", new OleDbCommand("SELECT [name] FROM [Locations] WHERE [attendanceBracket]=2", connection).ExecuteScalar());
					// The update leaves exactly one Version property.
					Assert.Equal(1, new OleDbCommand("SELECT Count(*) FROM [Properties] WHERE [name]='Version'", connection).ExecuteScalar());
				}
				// A path to no file ends with a message instead of making a new database.
				Assert.Contains("Unable to find user.mdb!", Start(root, Path.Combine(root, "none", "user.mdb")));
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}

		internal static OleDbConnection Open(string path)
		{
			OleDbConnection connection = new OleDbConnection("Provider='Microsoft.Jet.OLEDB.4.0';Data Source='" + path + "';Jet OLEDB:Database Password=YOUR_DATABASE_PASSWORD");
			connection.Open();
			return connection;
		}

		// bash start.sh UpdateUserDatabase <path>, with the data folder and Mono's registry under root.
		static string Start(string root, string path)
		{
			// The path is quoted so a folder name with spaces stays one argument.
			ProcessStartInfo start = new ProcessStartInfo("bash", "start.sh UpdateUserDatabase \"" + path + "\"");
			start.WorkingDirectory = Repo;
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			// Keeps the data folder and Mono's registry under the temporary root, which the test
			// deletes.
			start.EnvironmentVariables["LANROTOR_DATA"] = Path.Combine(root, "data");
			start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(root, "registry");
			using (Process process = Process.Start(start))
			{
				// Reads all output before waiting, so the child can never block on a full pipe.
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output;
			}
		}

		// Each table with its key and its columns' types, as FillSchema reads them.
		static string Schema(string path)
		{
			StringBuilder schema = new StringBuilder();
			using (OleDbConnection connection = Open(path))
				foreach (DataRow table in connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" }).Select("", "TABLE_NAME"))
				{
					DataTable columns = new DataTable();
					// FillSchema reads the key and column types without reading any rows.
					new OleDbDataAdapter("SELECT * FROM [" + table["TABLE_NAME"] + "];", connection).FillSchema(columns, SchemaType.Source);
					schema.Append(table["TABLE_NAME"]).Append(" key");
					foreach (DataColumn column in columns.PrimaryKey)
						schema.Append(' ').Append(column.ColumnName);
					foreach (DataColumn column in columns.Columns)
						schema.Append(", ").Append(column.ColumnName).Append(' ').Append(column.DataType.Name);
					schema.AppendLine();
				}
			return schema.ToString();
		}
	}
}
