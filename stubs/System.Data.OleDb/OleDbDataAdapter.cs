// Stands in for the Jet engine and OleDb (with OleDbConnection.cs): OleDbDataAdapter and
// OleDbCommandBuilder. Fill a DataSet or DataTable from a SQLite query, with its schema and primary key,
// and write the changes back; an update that changes no row raises DBConcurrencyException.
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbDataAdapter : IDisposable
	{
		internal readonly SqliteDataAdapter sqlite;

		public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
		{
			this.sqlite = new SqliteDataAdapter(JetSql.Translate(selectCommandText, selectConnection.sqlite), selectConnection.sqlite);
		}

		public DataTable FillSchema(DataTable dataTable, SchemaType schemaType)
		{
			return OleDbException.Run(() => this.sqlite.FillSchema(dataTable, schemaType));
		}

		public DataTable[] FillSchema(DataSet dataSet, SchemaType schemaType)
		{
			return OleDbException.Run(() => this.sqlite.FillSchema(dataSet, schemaType));
		}

		public int Fill(DataSet dataSet)
		{
			return OleDbException.Run(() => this.sqlite.Fill(dataSet));
		}

		public int Fill(DataTable dataTable)
		{
			return OleDbException.Run(() => this.sqlite.Fill(dataTable));
		}

		public int Update(DataTable dataTable)
		{
			return OleDbException.Run(() => this.sqlite.Update(dataTable));
		}

		public void Dispose()
		{
			this.sqlite.Dispose();
		}
	}

	public sealed class OleDbCommandBuilder
	{
		private readonly SqliteCommandBuilder sqlite;

		public OleDbCommandBuilder(OleDbDataAdapter adapter)
		{
			this.sqlite = new SqliteCommandBuilder(adapter.sqlite);
		}

		public string QuotePrefix { get { return this.sqlite.QuotePrefix; } set { this.sqlite.QuotePrefix = value; } }
		public string QuoteSuffix { get { return this.sqlite.QuoteSuffix; } set { this.sqlite.QuoteSuffix = value; } }
	}
}
