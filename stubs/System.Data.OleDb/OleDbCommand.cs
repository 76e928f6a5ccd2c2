// Stands in for the Jet engine and OleDb (with OleDbConnection.cs): OleDbCommand and
// OleDbParameterCollection. Runs Jet SQL on SQLite, turned into SQLite's dialect by JetSql when it runs.
// Parameters bind to the ? marks in the order they are added; their names do not matter.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbCommand : DbCommand
	{
		private OleDbConnection connection;
		private readonly SqliteCommand sqlite = new SqliteCommand();

		public OleDbCommand()
		{
		}

		public OleDbCommand(string commandText, OleDbConnection connection)
		{
			this.CommandText = commandText;
			this.Connection = connection;
		}

		public override string CommandText { get; set; }
		public override int CommandTimeout { get { return this.sqlite.CommandTimeout; } set { this.sqlite.CommandTimeout = value; } }
		public override CommandType CommandType { get { return this.sqlite.CommandType; } set { this.sqlite.CommandType = value; } }
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get { return this.sqlite.UpdatedRowSource; } set { this.sqlite.UpdatedRowSource = value; } }
		public new OleDbParameterCollection Parameters { get { return new OleDbParameterCollection(this.sqlite.Parameters); } }
		protected override DbParameterCollection DbParameterCollection { get { return this.sqlite.Parameters; } }
		protected override DbTransaction DbTransaction { get { return this.sqlite.Transaction; } set { this.sqlite.Transaction = (SqliteTransaction)value; } }

		public new OleDbConnection Connection
		{
			get { return this.connection; }
			set
			{
				this.connection = value;
				this.sqlite.Connection = value == null ? null : value.sqlite;
			}
		}

		protected override DbConnection DbConnection
		{
			get { return this.connection; }
			set { this.Connection = (OleDbConnection)value; }
		}

		public override void Cancel()
		{
			this.sqlite.Cancel();
		}

		protected override DbParameter CreateDbParameter()
		{
			return this.sqlite.CreateParameter();
		}

		public override void Prepare()
		{
			this.Execute(() => { this.sqlite.Prepare(); return 0; });
		}

		public override int ExecuteNonQuery()
		{
			return this.Execute(this.sqlite.ExecuteNonQuery);
		}

		/// <summary>
		/// Jet has no 64-bit whole numbers: a Count(*) comes back as the int that the code casts it to.
		/// </summary>
		public override object ExecuteScalar()
		{
			object value = this.Execute(this.sqlite.ExecuteScalar);
			if (value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue)
				return (int)(long)value;
			return value;
		}

		public new OleDbDataReader ExecuteReader()
		{
			return (OleDbDataReader)this.ExecuteDbDataReader(CommandBehavior.Default);
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			return new OleDbDataReader(this.Execute(() => this.sqlite.ExecuteReader(behavior)));
		}

		private T Execute<T>(Func<T> call)
		{
			return OleDbException.Run(() =>
			{
				this.sqlite.CommandText = JetSql.Translate(this.CommandText, this.connection.sqlite);
				try
				{
					return call();
				}
				catch (SqliteException)
				{
					JetSql.Undo(this.sqlite.CommandText, this.connection.sqlite);
					throw;
				}
			});
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				this.sqlite.Dispose();
			base.Dispose(disposing);
		}
	}

	public sealed class OleDbParameterCollection
	{
		private readonly SqliteParameterCollection sqlite;

		internal OleDbParameterCollection(SqliteParameterCollection sqlite)
		{
			this.sqlite = sqlite;
		}

		/// <summary>
		/// Gives SQLite's parameter typed as DbParameter, unlike OleDb, whose AddWithValue returns
		/// an OleDbParameter.
		/// </summary>
		public DbParameter AddWithValue(string parameterName, object value)
		{
			return this.sqlite.AddWithValue(parameterName, value);
		}

		public void Clear()
		{
			this.sqlite.Clear();
		}
	}
}
