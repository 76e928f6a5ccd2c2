// Stands in for the Jet engine and OleDb (with OleDbConnection.cs): OleDbDataReader, the rows of a
// SQLite query. It outlives the command that made it, and other commands may run while it is open.
using System.Collections;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbDataReader : DbDataReader
	{
		private readonly SqliteDataReader sqlite;

		internal OleDbDataReader(SqliteDataReader sqlite)
		{
			this.sqlite = sqlite;
		}

		public override bool Read()
		{
			return OleDbException.Run(this.sqlite.Read);
		}

		public override bool NextResult()
		{
			return OleDbException.Run(this.sqlite.NextResult);
		}

		public override void Close()
		{
			this.sqlite.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				this.sqlite.Dispose();
			base.Dispose(disposing);
		}

		public override int Depth { get { return this.sqlite.Depth; } }
		public override int FieldCount { get { return this.sqlite.FieldCount; } }
		public override bool HasRows { get { return this.sqlite.HasRows; } }
		public override bool IsClosed { get { return this.sqlite.IsClosed; } }
		public override int RecordsAffected { get { return this.sqlite.RecordsAffected; } }
		public override object this[int ordinal] { get { return this.sqlite[ordinal]; } }
		public override object this[string name] { get { return this.sqlite[name]; } }
		public override bool GetBoolean(int ordinal) { return this.sqlite.GetBoolean(ordinal); }
		public override byte GetByte(int ordinal) { return this.sqlite.GetByte(ordinal); }
		/// <summary>With a null buffer, the length of the field.</summary>
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return this.sqlite.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
		public override char GetChar(int ordinal) { return this.sqlite.GetChar(ordinal); }
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return this.sqlite.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
		public override string GetDataTypeName(int ordinal) { return this.sqlite.GetDataTypeName(ordinal); }
		public override DateTime GetDateTime(int ordinal) { return this.sqlite.GetDateTime(ordinal); }
		public override decimal GetDecimal(int ordinal) { return this.sqlite.GetDecimal(ordinal); }
		public override double GetDouble(int ordinal) { return this.sqlite.GetDouble(ordinal); }
		public override IEnumerator GetEnumerator() { return this.sqlite.GetEnumerator(); }
		public override Type GetFieldType(int ordinal) { return this.sqlite.GetFieldType(ordinal); }
		public override float GetFloat(int ordinal) { return this.sqlite.GetFloat(ordinal); }
		public override Guid GetGuid(int ordinal) { return this.sqlite.GetGuid(ordinal); }
		public override short GetInt16(int ordinal) { return this.sqlite.GetInt16(ordinal); }
		public override int GetInt32(int ordinal) { return this.sqlite.GetInt32(ordinal); }
		public override long GetInt64(int ordinal) { return this.sqlite.GetInt64(ordinal); }
		public override string GetName(int ordinal) { return this.sqlite.GetName(ordinal); }
		public override int GetOrdinal(string name) { return this.sqlite.GetOrdinal(name); }
		public override DataTable GetSchemaTable() { return this.sqlite.GetSchemaTable(); }
		public override string GetString(int ordinal) { return this.sqlite.GetString(ordinal); }
		public override object GetValue(int ordinal) { return this.sqlite.GetValue(ordinal); }
		public override int GetValues(object[] values) { return this.sqlite.GetValues(values); }
		public override bool IsDBNull(int ordinal) { return this.sqlite.IsDBNull(ordinal); }
	}
}
