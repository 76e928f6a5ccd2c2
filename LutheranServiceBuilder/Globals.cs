/*
 * Copies and aligns table structures between an OLE DB connection and a SQL Server connection. It
 * lists tables, reads a table's schema without rows, compares two schemata, and creates or alters
 * tables by building bracketed SQL text from DataColumn settings. CreateTable creates the columns
 * first and then adds the primary key; ConformTableToSchema adds or replaces columns, drops extra
 * ones and then rebuilds the key. Most failures are written through DebugLog and returned as false
 * instead of thrown. Type-mapping, connection-readiness, version-formatting and file-in-use
 * helpers sit alongside.
 */
using System;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Collections.Specialized;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Text;

namespace LutheranServiceBuilder
{
	public static class Globals
	{
		public static StringCollection TablesInDatabase(OleDbConnection connection)
		{
			// The OLE DB Tables schema takes four restrictions (catalog, schema, table name, table
			// type); setting only the fourth to "TABLE" leaves out views and system tables.
			object[] restrictions = new object[4];
			restrictions[3] = "TABLE";
			DataTable tables = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, restrictions);
			StringCollection tableNames = new StringCollection();
			foreach(DataRow table in tables.Rows)
			{
				tableNames.Add((string)table["TABLE_NAME"]);
			}
			return tableNames;
		}
		public static StringCollection TablesInDatabase(SqlConnection connection)
		{
			StringCollection tableNames = new StringCollection();
			SqlCommand command = null;
			SqlDataReader reader = null;
			try
			{
				// INFORMATION_SCHEMA.TABLES is queried with no type filter, so views are listed
				// along with base tables; query errors reach the caller, and the reader and
				// command are still released in the finally block.
				command = new SqlCommand("SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES", connection);
				reader = command.ExecuteReader();
				if(reader.HasRows)
				{
					while(reader.Read())
					{
						tableNames.Add(reader.GetString(0));
					}
				}
			}
			finally
			{
				if(reader != null)
				{
					if(!reader.IsClosed)
					{
						reader.Close();
					}
					reader.Dispose();
				}
				if(command != null)
				{
					command.Dispose();
				}
			}
			return tableNames;
		}
		public static bool CreateTable(IDbConnection connection, string tableName, DataTable schema)
		{
			IDbCommand command = null;
			try
			{
				StringBuilder builder = new StringBuilder();
				// Produces text such as "CREATE TABLE [T] ([Id] INT NOT NULL, [Name]
				// VARCHAR(50));", with one GetColumnSQL clause per schema column.
				builder.AppendFormat("CREATE TABLE [{0}]", tableName);
				builder.Append(" (");
				// The delimiter starts empty and becomes ", " after the first column, so no comma
				// comes before the first clause.
				string delimiter = "";
				foreach(DataColumn column in schema.Columns)
				{
					builder.Append(delimiter);
					builder.Append(GetColumnSQL(column));
					delimiter = ", ";
				}
				builder.Append(");");
				command = connection.CreateCommand();
				command.CommandText = builder.ToString();
				command.Connection = connection;
				command.ExecuteNonQuery();
				// The key is added by a separate ALTER after the table exists; its failure makes
				// CreateTable return false.
				if (!AddPrimaryKey(connection, tableName, schema.PrimaryKey))
					return false;
			}
			catch(Exception error)
			{
				// The exception is logged and reported as false; a table already created before a
				// later step fails is not removed.
				DebugLog.WriteLine("Globals.CreateTable: " + error.Message);
				DebugLog.WriteLine(error.StackTrace);
				return false;
			}
			finally
			{
				if(command != null)
				{
					command.Dispose();
				}
			}
			return true;
		}
		public static DataTable GetTableSchema(OleDbConnection connection, string tableName)
		{
			OleDbDataAdapter adapter = null;
			DataTable schema = null;
			try
			{
				schema = new DataTable();
				adapter = new OleDbDataAdapter(string.Format("SELECT * FROM [{0}];", tableName), connection);
				// FillSchema with SchemaType.Source loads column names, types, nullability,
				// lengths and the primary key without reading any rows; errors reach the caller
				// and the adapter is disposed either way.
				adapter.FillSchema(schema, SchemaType.Source);
				// The table name is set here so that later log messages and the ALTER statements
				// built from this schema use the real table name.
				schema.TableName = tableName;
			}
			finally
			{
				if(adapter != null)
				{
					adapter.Dispose();
				}
			}
			return schema;
		}
		public static DataTable GetTableSchema(SqlConnection connection, string tableName)
		{
			SqlDataAdapter adapter = null;
			DataTable schema = null;
			try
			{
				schema = new DataTable();
				adapter = new SqlDataAdapter(string.Format("SELECT * FROM [{0}]", tableName), connection);
				// Same steps as the OLE DB overload, but through a SQL Server adapter.
				adapter.FillSchema(schema, SchemaType.Source);
				schema.TableName = tableName;
			}
			finally
			{
				if(adapter != null)
				{
					adapter.Dispose();
				}
			}
			return schema;
		}
		public static bool CompareSchemata(DataTable schema1, DataTable schema2)
		{
			int index;
			// The check runs in one direction: every column of schema1 must exist in schema2 with
			// the same DataType, and columns found only in schema2 are not checked. For example,
			// Id as Int32 in T1 and Int64 in T2 logs "T2.Id (Int32) != T2.Id (Int64)"; the first
			// name comes from schema1.
			foreach(DataColumn column in schema1.Columns)
			{
				index = schema2.Columns.IndexOf(column.ColumnName);
				if(index == -1)
				{
					DebugLog.WriteLine(string.Format("{0}.{1} not found.", schema2.TableName, column.ColumnName));
					return false;
				}
				if(column.DataType != schema2.Columns[index].DataType)
				{
					DebugLog.WriteLine(string.Format(
						"{0}.{1} ({2}) != {3}.{4} ({5})",
						schema1.TableName, column.ColumnName, column.DataType.Name,
						schema2.TableName, schema2.Columns[index].ColumnName, schema2.Columns[index].DataType.Name));
					return false;
				}
			}

			if(!ComparePrimaryKeys(schema1.PrimaryKey, schema2.PrimaryKey))
			{
				// Writes both key lists on one log line, e.g. "A.PrimaryKey (Id) is not the same
				// as B.PrimaryKey (Id, Verse).".
				DebugLog.Write(schema1.TableName);
				DebugLog.Write(".PrimaryKey (");
				string delimiter = "";
				foreach(DataColumn c in schema1.PrimaryKey)
				{
					DebugLog.Write(delimiter);
					DebugLog.Write(c.ColumnName);
					delimiter = ", ";
				}
				DebugLog.Write(") is not the same as ");
				DebugLog.Write(schema2.TableName);
				DebugLog.Write(".PrimaryKey (");
				delimiter = "";
				foreach(DataColumn c in schema2.PrimaryKey)
				{
					DebugLog.Write(delimiter);
					DebugLog.Write(c.ColumnName);
					delimiter = ", ";
				}
				DebugLog.WriteLine(").");
				return false;
			}
			return true;
		}
		public static bool ComparePrimaryKeys(DataColumn[] key1, DataColumn[] key2)
		{
			// Keys match when they have the same length and every column name in key1 also appears
			// in key2; order does not matter, and names are compared with ==, so case counts. Two
			// empty keys skip the loop and keep found true.
			bool found = true;
			if(key1.Length != key2.Length)
			{
				return false;
			}
			foreach(DataColumn c1 in key1)
			{
				found = false;
				foreach(DataColumn c2 in key2)
				{
					if(c1.ColumnName == c2.ColumnName)
					{
						found = true;
						break;
					}
				}
				if(!found)
				{
					return false;
				}
			}
			return found;
		}
		public static void ConformTableToSchema(DataTable schema, DataTable destTable, IDbConnection destConnection)
		{
			int index;
			// The first pass adds each schema column missing from the destination, and replaces
			// any column whose type differs by dropping and re-adding it; the replaced column's
			// stored values are lost and it returns empty.
			foreach(DataColumn column in schema.Columns)
			{
				index = destTable.Columns.IndexOf(column.ColumnName);
				if(index < 0)
				{
					AddColumn(destConnection, destTable.TableName, column);
				}
				else if (column.DataType != destTable.Columns[index].DataType)
				{
					DropColumn(destConnection, destTable.TableName, column.ColumnName);
					AddColumn(destConnection, destTable.TableName, column);
				}
			}
			// destTable holds the structure read before any changes, so columns added in the first
			// pass are not in it. The drops change only the database, so this collection is not
			// altered while it is being enumerated.
			foreach(DataColumn column in destTable.Columns)
			{
				if(!schema.Columns.Contains(column.ColumnName))
				{
					DropColumn(destConnection, destTable.TableName, column.ColumnName);
				}
			}

			if(!ComparePrimaryKeys(schema.PrimaryKey, destTable.PrimaryKey))
			{
				// Replacing the key is a drop followed by an add; on an OleDbConnection the drop
				// is refused and logged, and AddPrimaryKey still runs.
				DropPrimaryKey(destConnection, destTable.TableName);
				AddPrimaryKey(destConnection, destTable.TableName, schema.PrimaryKey);
			}
		}
		private static bool DropColumn(IDbConnection connection, string tableName, string columnName)
		{
			IDbCommand command = null;
			try
			{
				command = connection.CreateCommand();
				command.CommandText = string.Format("ALTER TABLE [{0}] DROP COLUMN [{1}]", tableName, columnName);
				command.Connection = connection;
				command.ExecuteNonQuery();
			}
			catch(Exception error)
			{
				DebugLog.WriteLine("Globals.DropColumn: " + error.Message);
				DebugLog.WriteLine(error.StackTrace);
				return false;
			}
			finally
			{
				if(command != null)
				{
					command.Dispose();
				}
			}
			return true;
		}
		private static bool AddColumn(IDbConnection connection, string tableName, DataColumn columnSchema)
		{
			IDbCommand command = null;
			// The attempt is logged before the ALTER runs; a failure afterwards returns false
			// without adding anything further to the log.
			DebugLog.WriteLine(string.Format("Adding {0} to {1}...", columnSchema.ColumnName, tableName));
			try
			{
				command = connection.CreateCommand();
				command.CommandText = string.Format("ALTER TABLE [{0}] ADD {1};", tableName, GetColumnSQL(columnSchema));
				command.Connection = connection;
				command.ExecuteNonQuery();
			}
			catch(Exception)
			{
				return false;
			}
			finally
			{
				if(command != null)
				{
					command.Dispose();
				}
			}
			return true;
		}
		private static bool DropPrimaryKey(IDbConnection connection, string tableName)
		{
			IDbCommand command = null;
			try
			{
				// OLE DB connections are turned away before any SQL is sent, and the method
				// returns false.
				if(!(connection is OleDbConnection))
				{
					command = connection.CreateCommand();
					command.CommandText = string.Format("ALTER TABLE [{0}] DROP PRIMARY KEY;", tableName);
					command.Connection = connection;
					command.ExecuteNonQuery();
				}
				else
				{
					DebugLog.WriteLine("Microsoft access does not support DROP PRIMARY KEY.");
					return false;
				}
			}
			catch(Exception error)
			{
				DebugLog.WriteLine("Globals.DropPrimaryKey: " + error.Message);
				DebugLog.WriteLine(error.StackTrace);
				return false;
			}
			finally
			{
				if(command != null)
				{
					command.Dispose();
				}
			}
			return true;
		}
		private static bool AddPrimaryKey(IDbConnection connection, string tableName, DataColumn[] primaryKey)
		{
			// An empty key sends no command and counts as success.
			if(primaryKey.Length > 0)
			{
				IDbCommand command = null;
				string delimiter = "";
				try
				{
					StringBuilder builder = new StringBuilder();
					// Builds text such as "ALTER TABLE [T] ADD PRIMARY KEY ([Id], [Verse]);"; any
					// exception is swallowed and returned as false.
					builder.AppendFormat("ALTER TABLE [{0}] ADD PRIMARY KEY (", tableName);
					foreach(DataColumn column in primaryKey)
					{
						builder.Append(delimiter);
						builder.AppendFormat("[{0}]", column.ColumnName);
						delimiter = ", ";
					}
					builder.Append(");");
					command = connection.CreateCommand();
					command.CommandText = builder.ToString();
					command.Connection = connection;
					command.ExecuteNonQuery();
				}
				catch(Exception)
				{
					return false;
				}
				finally
				{
					if(command != null)
					{
						command.Dispose();
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Builds one column clause. For example, a String column named Title with MaxLength 100
		/// and AllowDBNull false gives "[Title] VARCHAR(100) NOT NULL".
		/// </summary>
		private static string GetColumnSQL(DataColumn columnSchema)
		{
			StringBuilder builder = new StringBuilder();
			builder.Append("[");
			builder.Append(columnSchema.ColumnName);
			builder.Append("] ");
			builder.Append(GetSQLTypeName(columnSchema.DataType, columnSchema.MaxLength));
			if(!columnSchema.AllowDBNull)
			{
				builder.Append(" NOT NULL");
			}
			if(columnSchema.Unique)
			{
				builder.Append(" UNIQUE");
			}
			return builder.ToString();
		}
		/// <summary>
		/// Maps by Type.Name. Unsigned integers share the SQL type of the signed type of the same
		/// size, and Char becomes SMALLINT. A String of length 255 becomes VARCHAR(255), while a
		/// length of 300 becomes TEXT.
		/// </summary>
		public static string GetSQLTypeName(Type type, int length)
		{
			switch(type.Name)
			{
				case "Array":
				case "Byte[]":
					return "IMAGE";
				case "Byte":
					return "TINYINT";
				case "Boolean":
					return "BIT";
				case "Char":
					return "SMALLINT";
				case "DateTime":
					return "DATETIME";
				case "Decimal":
					return "DECIMAL";
				case "Double":
					return "DOUBLE PRECISION";
				case "Guid":
					return "UNIQUEIDENTIFIER";
				case "Int16":
					return "SMALLINT";
				case "Int32":
					return "INT";
				case "Int64":
					return "BIGINT";
				case "SByte":
					return "TINYINT";
				case "Single":
					return "FLOAT";
				case "String":
					if(length < 256)
					{
						return "VARCHAR(" + length.ToString() + ")";
					}
					return "TEXT";
				case "UInt16":
					return "SMALLINT";
				case "UInt32":
					return "INT";
				case "UInt64":
					return "BIGINT";
			}
			// Any other type shows a modal message box and returns an empty type name, so the
			// column clause ends with just the bracketed name.
			MessageBox.Show("Unhandled data_type: " + type.Name);
			return string.Empty;
		}
		public static DbType GetDbType(Type type)
		{
			switch(type.Name)
			{
				case "Array":
				case "Byte[]":
					return DbType.Binary;
				case "Boolean":
					return DbType.Boolean;
				case "Byte":
					return DbType.Byte;
				case "Char":
					return DbType.UInt16;
				case "DateTime":
					// DbType.DateTime keeps the time part, matching the DATETIME column type used
					// above.
					return DbType.DateTime;
				case "Decimal":
					return DbType.Decimal;
				case "Double":
					return DbType.Double;
				case "Guid":
					return DbType.Guid;
				case "Int16":
					return DbType.Int16;
				case "Int32":
					return DbType.Int32;
				case "Int64":
					return DbType.Int64;
				case "SByte":
					return DbType.SByte;
				case "Single":
					return DbType.Single;
				case "String":
					return DbType.String;
				case "UInt16":
					return DbType.UInt16;
				case "UInt32":
					return DbType.UInt32;
				case "UInt64":
					return DbType.UInt64;
			}
			// Unmapped types are logged and fall back to DbType.Object.
			DebugLog.WriteLine("Recordset.GetDbType. Unhandled type: " + type.Name);
			return DbType.Object;
		}
		public static OleDbType GetOleDbType(Type type)
		{
			switch(type.Name)
			{
				case "Array":
				case "Byte[]":
					return OleDbType.Binary;
				case "Boolean":
					return OleDbType.Boolean;
				case "Byte":
					return OleDbType.UnsignedTinyInt;
				case "Char":
					return OleDbType.Char;
				case "DateTime":
					return OleDbType.Date;
				case "Decimal":
					return OleDbType.Decimal;
				case "Double":
					return OleDbType.Double;
				case "Guid":
					return OleDbType.Guid;
				case "Int16":
					return OleDbType.SmallInt;
				case "Int32":
					return OleDbType.Integer;
				case "Int64":
					return OleDbType.BigInt;
				case "SByte":
					return OleDbType.TinyInt;
				case "Single":
					return OleDbType.Single;
				case "String":
					return OleDbType.VarChar;
				case "UInt16":
					return OleDbType.UnsignedSmallInt;
				case "UInt32":
					return OleDbType.UnsignedInt;
				case "UInt64":
					return OleDbType.UnsignedBigInt;
			}
			// Unmapped types are logged and fall back to OleDbType.Error.
			DebugLog.WriteLine("Recordset.GetOleDbType. Unhandled type: " + type.Name);
			return OleDbType.Error;
		}
		public static SqlDbType GetSqlDbType(Type type)
		{
			switch(type.Name)
			{
				case "Array":
				case "Byte[]":
					return SqlDbType.Image;
				case "Boolean":
					return SqlDbType.Bit;
				case "Char":
					return SqlDbType.Char;
				case "DateTime":
					return SqlDbType.DateTime;
				case "Decimal":
					return SqlDbType.Decimal;
				case "Double":
					// Double and Single both map to SqlDbType.Float; unmapped types are logged and
					// fall back to SqlDbType.Variant.
					return SqlDbType.Float;
				case "Guid":
					return SqlDbType.UniqueIdentifier;
				case "Int16":
					return SqlDbType.SmallInt;
				case "Int32":
					return SqlDbType.Int;
				case "Int64":
					return SqlDbType.BigInt;
				case "SByte":
					return SqlDbType.TinyInt;
				case "Single":
					return SqlDbType.Float;
				case "String":
					return SqlDbType.VarChar;
				case "UInt16":
					return SqlDbType.SmallInt;
				case "UInt32":
					return SqlDbType.Int;
				case "UInt64":
					return SqlDbType.BigInt;
			}
			DebugLog.WriteLine("Recordset.GetSqlDbType. Unhandled type: " + type.Name);
			return SqlDbType.Variant;
		}
		public static bool VerifyConnection(System.Data.Common.DbConnection connection)
		{
			// A null connection throws; any state other than Open is logged before it is handled.
			if(connection == null)
			{
				throw new System.ArgumentNullException("connection");
			}
			if(connection.State != ConnectionState.Open)
			{
				DebugLog.WriteLine("Globals.VerifyConnection: connection.State = " + connection.State);
			}
			switch(connection.State)
			{
				case ConnectionState.Broken:
					return false;
				// ConnectionState is a flags enum, so this case matches exactly Open plus
				// Executing. It pumps window messages with Application.DoEvents until State reads
				// exactly Open.
				case ConnectionState.Open | ConnectionState.Executing:
					while(connection.State != ConnectionState.Open)
					{
						Application.DoEvents();
					}
					return true;
				case ConnectionState.Open:
					return true;
				case ConnectionState.Connecting:
					while(connection.State != ConnectionState.Open)
					{
						Application.DoEvents();
					}
					return true;
				default:
					// Closed and any other unmatched state call Open and then check again through
					// recursion; an exception from Open reaches the caller.
					connection.Open();
					return VerifyConnection(connection);
			}
		}
		public static int[] GetVersionNumber()
		{
			return Globals.GetVersionNumber(Application.ProductVersion);
		}
		public static int[] GetVersionNumber(string versionString)
		{
			int[] versionNumber = new int[3];
			string[] numberParts = versionString.Split('.');
			for(int i = 0; i < 3; i++)
			{
				versionNumber[i] = numberParts.Length > i ? int.Parse(numberParts[i]) : 0;
			}
			return versionNumber;
		}
		public static string GetVersionString()
		{
			return Globals.GetVersionString(Globals.GetVersionNumber());
		}
		public static string GetVersionString(string versionString)
		{
			return Globals.GetVersionString(Globals.GetVersionNumber(versionString));
		}
		public static string GetVersionString(int[] versionNumber)
		{
			// Major has no padding, minor has two digits and build has four, so {1, 2, 34} gives
			// "1.02 build 0034". The array needs at least three elements.
			return string.Format("{0}.{1} build {2}",
				versionNumber[0].ToString("#0"),
				versionNumber[1].ToString("00"),
				versionNumber[2].ToString("0000"));
		}
		public static bool IsFileInUse(string path)
		{
			try
			{
                // GetTempFileName creates an empty file to reserve a unique path; deleting it lets
                // File.Move use that path, because Move fails when the destination exists.
                string temp = Path.GetTempFileName();
                File.Delete(temp);
                // Renaming the file away and back fails with UnauthorizedAccessException or IOException while
                // another process holds it open; on success the file ends up at its original path.
                // Other exceptions are not caught and reach the caller.
                File.Move(path, temp);
                File.Move(temp, path);
			}
			catch(UnauthorizedAccessException)
			{
				return true;
			}
			catch(IOException) when (File.Exists(path))
			{
				return true;
			}
			return false;
		}
	}
}
