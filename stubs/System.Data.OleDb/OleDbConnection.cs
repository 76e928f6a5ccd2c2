// Stands in for the Jet engine and System.Data.OleDb (Mono's OleDb throws NotImplementedException, and
// Jet does not exist here): OleDbConnection. A Jet database is a SQLite file under its .mdb name, opened
// through Mono.Data.Sqlite. Of the Jet connection string only Data Source is used; Provider, the
// database password and the System database are accepted and ignored.
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbConnection : DbConnection
	{
		private string connectionString = "";
		private string dataSource = "";
		internal readonly SqliteConnection sqlite = new SqliteConnection();

		public OleDbConnection()
		{
		}

		public OleDbConnection(string connectionString)
		{
			this.ConnectionString = connectionString;
		}

		public override string ConnectionString
		{
			get { return this.connectionString; }
			set
			{
				DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
				builder.ConnectionString = value;
				object source;
				// The code builds Windows paths; SQLite opens a file by its own name, so \ becomes /.
				this.dataSource = builder.TryGetValue("Data Source", out source) ? ((string)source).Replace('\\', '/') : "";
				this.connectionString = value;
			}
		}

		public override string DataSource { get { return this.dataSource; } }
		public override string Database { get { return ""; } }
		public override string ServerVersion { get { return this.sqlite.ServerVersion; } }
		public override ConnectionState State { get { return this.sqlite.State; } }

		public override void Open()
		{
			// Jet never makes a database on Open (SQLite would make an empty one).
			if (!File.Exists(this.dataSource))
				throw new OleDbException(OleDbException.FileNotFound, "Could not find file '" + this.dataSource + "'.");
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder["Data Source"] = this.dataSource;
			builder["FailIfMissing"] = true;
			// GUIDs are stored as text, so GUIDs quoted in SQL text match them.
			builder["BinaryGUID"] = false;
			this.sqlite.ConnectionString = builder.ConnectionString;
			try
			{
				this.sqlite.Open();
				// Jet reads the file on Open, SQLite only at the first statement: a damaged file fails here.
				using (SqliteCommand command = new SqliteCommand("SELECT Count(*) FROM sqlite_master", this.sqlite))
					command.ExecuteScalar();
			}
			catch (SqliteException e)
			{
				this.sqlite.Close();
				throw OleDbException.From(e, true);
			}
		}

		public override void Close()
		{
			this.sqlite.Close();
		}

		public override void ChangeDatabase(string databaseName)
		{
			this.sqlite.ChangeDatabase(databaseName);
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			return this.sqlite.BeginTransaction(isolationLevel);
		}

		public new OleDbCommand CreateCommand()
		{
			return new OleDbCommand(null, this);
		}

		protected override DbCommand CreateDbCommand()
		{
			return this.CreateCommand();
		}

		/// <summary>
		/// Tables lists the tables (TABLE_TYPE "TABLE"); Table_Constraints lists the primary key of each
		/// table that has one, named PrimaryKey as Jet names it. The columns come in the order of the
		/// restrictions; a null restriction matches everything.
		/// </summary>
		public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
		{
			string[] columns;
			string sql;
			if (schema == OleDbSchemaGuid.Tables)
			{
				columns = new string[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "TABLE_TYPE" };
				sql = "SELECT NULL, NULL, name, 'TABLE' FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite!_%' ESCAPE '!'";
			}
			else if (schema == OleDbSchemaGuid.Table_Constraints)
			{
				columns = new string[] { "CONSTRAINT_CATALOG", "CONSTRAINT_SCHEMA", "CONSTRAINT_NAME", "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "CONSTRAINT_TYPE" };
				sql = "SELECT NULL, NULL, 'PrimaryKey', NULL, NULL, t.name, 'PRIMARY KEY' FROM sqlite_master t WHERE t.type = 'table' AND EXISTS (SELECT 1 FROM pragma_table_info(t.name) WHERE pk > 0)";
			}
			else
			{
				throw new ArgumentException("Unsupported schema " + schema, "schema");
			}
			DataTable table = new DataTable();
			foreach (string column in columns)
				table.Columns.Add(column, typeof(string));
			return OleDbException.Run(() =>
			{
				using (SqliteCommand command = new SqliteCommand(sql, this.sqlite))
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					object[] values = new object[columns.Length];
					while (reader.Read())
					{
						reader.GetValues(values);
						bool match = true;
						for (int i = 0; restrictions != null && i < restrictions.Length && i < values.Length; i++)
							match &= restrictions[i] == null || string.Equals(restrictions[i].ToString(), values[i] as string, StringComparison.OrdinalIgnoreCase);
						if (match)
							table.Rows.Add(values);
					}
				}
				return table;
			});
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				this.sqlite.Dispose();
			base.Dispose(disposing);
		}
	}
}
