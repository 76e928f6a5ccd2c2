/*
 * Static helpers that inspect and reshape database tables over OLE DB and SQL Server connections,
 * and turn row differences into SQL text. The schema methods read a table's shape into a DataTable
 * through FillSchema, compare such shapes, and issue CREATE, DROP and ALTER TABLE commands; most
 * of the ALTER-style methods log failures to DebugLog and return false rather than throw. Change
 * detection walks a local table against a remote one by the Guid in its id column and fills a
 * DataChanges with insert, update and delete commands plus the matching ids. FormatSQLValue and
 * GetSQLTypeName turn .NET values and types into SQL literals and column types, and the column and
 * command builders are built on them. Long operations report steps through an optional
 * ProgressedMethodArgs, and GetTableChanges also stops early when its UserCancelled is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;


using System.Data.OleDb;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Text;


namespace RENVATRA
{
    /// <summary>
    /// Holds no fields; each method works only through the connections, tables, callbacks and
    /// progress arguments passed to it.
    /// </summary>
    public static class Data
    {
        #region Connection
        /// <summary>
        ///  HIGHLY EXPERIMENTAL
        /// </summary>
        public static bool VerifyConnection(DbConnection connection)
        {
            if (connection == null) throw new ArgumentNullException("connection");
            // Any state other than plain Open is logged before it is handled below.
            if (connection.State != ConnectionState.Open)
                DebugLog.WriteLine("Data.VerifyConnection: connection.State = " + connection.State);
            // ConnectionState is a flags enum, so Open combined with Executing is matched as a
            // value of its own. The Executing and Connecting cases spin, pumping Windows messages
            // through Application.DoEvents, until the state reads exactly Open, and the calling
            // thread stays in that loop for as long as it takes. Broken returns false with no
            // attempt to reopen.
            switch (connection.State)
            {
                case ConnectionState.Open:
                    return true;

                case ConnectionState.Open | ConnectionState.Executing:
                    while (connection.State != ConnectionState.Open)
                        Application.DoEvents();
                    return true;

                case ConnectionState.Connecting:
                    while (connection.State != ConnectionState.Open)
                        Application.DoEvents();
                    return true;

                case ConnectionState.Broken:
                    return false;

                // Every other state, such as Closed, opens the connection and recurses so that the
                // new state is checked again; if Open throws, the exception reaches the caller.
                default:
                    connection.Open();
                    return VerifyConnection(connection);
            }
        }
        #endregion


        #region Database schema manipulation
        /// <summary>
        /// Lists table names from the OLE DB provider's schema rowset. The four restrictions are
        /// catalog, schema, table name and table type, and only the last is set, to TABLE, so only
        /// rows of that type come back.
        /// </summary>
        public static System.Collections.Specialized.StringCollection TablesInDatabase(OleDbConnection connection)
        //************************************************************************************************************
        {
            object[] restrictions = new object[] {null, null, null, "TABLE"};

            var tables = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, restrictions);

            System.Collections.Specialized.StringCollection names = new StringCollection();
            // Each schema row's TABLE_NAME is unboxed to string, in the order the provider returns
            // them.
            var rows = tables.Rows;
            for (int i = 0; i < rows.Count; i++)
                names.Add((string) rows[i]["TABLE_NAME"]);
            return names;
        }


        /// <summary>
        /// Lists names from INFORMATION_SCHEMA.TABLES with no TABLE_TYPE filter, so every row that
        /// view returns is included. The connection must already be open, since ExecuteReader is
        /// called on it directly.
        /// </summary>
        public static System.Collections.Specialized.StringCollection TablesInDatabase(SqlConnection connection)
        //*************************************************************************************************************
        {
            StringCollection names = new StringCollection();
            SqlCommand command = null;
            SqlDataReader reader = null;
            try
            {
                command = new SqlCommand("SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES", connection);
                reader = command.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                        names.Add(reader.GetString(0));
                }
            }
            finally
            {
                // The reader is closed before the command is disposed, and both steps run even
                // when ExecuteReader or Read throws; the exception still propagates to the caller.
                if (reader != null)
                {
                    if (!reader.IsClosed)
                        reader.Close();
                    reader.Dispose();
                }
                if (command != null)
                    command.Dispose();
            }
            return names;
        }


        /// <summary>
        /// Add primary key using T-SQL. In Access it is incorrect to use the PRIMARY KEY phrase while in the definition of columns.
        /// It must be done in a separate ALTER TABLE: ALTER TABLE tbl22 ADD CONSTRAINT MainIndex PRIMARY KEY (Col1);
        /// </summary>
        public static bool CreateTable(IDbConnection connection, string tableName, DataTable schema)
        //*********************************************************************************************
        {
            // Creates the table without a key, then adds the key in a separate ALTER TABLE through
            // AddPrimaryKey.
            IDbCommand command = null;
            try
            {
                DebugLog.WriteLine("Creating " + tableName + "...");
                StringBuilder str = new StringBuilder();

                // One statement covers every column of the schema through GetColumnSQL. For table
                // T with a nullable String column Name of MaxLength 50 and a non-null, non-unique
                // Int32 column Qty, it becomes CREATE TABLE [T] ([Name] VARCHAR(50), [Qty] INT NOT
                // NULL);
                str.AppendFormat("CREATE TABLE [{0}]", tableName);
                str.Append(" (");
                string strComma = "";
                var columns = schema.Columns;
                for (int i = 0; i < columns.Count; i++)
                {
                    str.Append(strComma);
                    str.Append(GetColumnSQL(columns[i]));
                    strComma = ", ";
                }
                str.Append(");");

                DebugLog.WriteLine(str.ToString());
                command = connection.CreateCommand();
                command.CommandText = str.ToString();
                command.Connection = connection;
                command.ExecuteNonQuery();

                // The key goes on only after the table exists; if that step fails, the method
                // returns false even though the table created above stays in the database.
                if (!AddPrimaryKey(connection, tableName, schema.PrimaryKey))
                    return false;
            }
            catch (Exception ex)
            {
                // Any failure, including one while building the column text, is logged with its
                // stack trace and turned into false; nothing is thrown to the caller.
                DebugLog.WriteLine("Utilities.CreateTable: " + ex.Message);
                DebugLog.WriteLine(ex.StackTrace);
                return false;
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
            return true;
        }


        /// <summary>
        /// Returns false instead of throwing when the DROP fails, for example when the table is not
        /// there; the reason only reaches DebugLog.
        /// </summary>
        public static bool DropTable(IDbConnection connection, string tableName)
        //**********************************************************************
        {
            IDbCommand command = null;
            try
            {
                command = connection.CreateCommand();
                command.CommandText = string.Format("DROP TABLE [{0}]", tableName);
                command.Connection = connection;
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine("Utilities.DropTable: " + ex.Message);
                DebugLog.WriteLine(ex.StackTrace);
                return false;
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Gets a DataTable containing the schema of the the given database table. 
        /// This table contains a DataColumn for each column in the database table.
        /// The caller is responsible for disposing the result.
        /// </summary>
        /// <exception cref="ArgumentNullException">connection是null参照。</exception>
        public static DataTable GetTableSchema(OleDbConnection connection, string tableName)
        //*********************************************************************************
        {
            // Only the connection is checked; the table name goes into the bracketed SELECT as
            // given. FillSchema with SchemaType.Source reads column names, types, lengths,
            // nullability and key information without loading any rows. GetTableChanges and
            // OpenTable rely on this, including on the primary key for Rows.Find.
            if (connection == null) throw new ArgumentNullException("connection");

            OleDbDataAdapter adapter = null;
            DataTable schema = null;
            try
            {
                schema = new DataTable();
                adapter = new OleDbDataAdapter(string.Format("SELECT * FROM [{0}];", tableName), connection);
                adapter.FillSchema(schema, SchemaType.Source);
                schema.TableName = tableName;
            }
            finally
            {
                if (adapter != null)
                    adapter.Dispose();
            }
            return schema;
        }

        /// <summary>
        /// Gets a DataTable containing the schema of the the given database table. 
        /// This table contains a DataColumn for each column in the database table.
        /// The caller is responsible for disposing the result.
        /// </summary>
        /// <exception cref="ArgumentNullException">connection是null参照。</exception>
        public static DataTable GetTableSchema(SqlConnection connection, string tableName)
        //***************************************************************************
        {
            // SQL Server twin of the OLE DB overload, built on SqlDataAdapter. GetTableChanges
            // depends on the primary key this schema carries when it calls remoteTable.Rows.Find.
            if (connection == null) throw new ArgumentNullException("connection");

            SqlDataAdapter adapter = null;
            DataTable schema = null;
            try
            {
                schema = new DataTable();
                adapter = new SqlDataAdapter(string.Format("SELECT * FROM [{0}]", tableName), connection);
                adapter.FillSchema(schema, SchemaType.Source);
                schema.TableName = tableName;
            }
            finally
            {
                if (adapter != null)
                    adapter.Dispose();
            }
            return schema;
        }



        /// <summary>
        /// Returns the row count by unboxing ExecuteScalar straight to int, so it depends on the
        /// provider returning Count(*) as a 32-bit integer. A closed connection makes ExecuteScalar
        /// throw, and the command is still disposed.
        /// </summary>
        public static int GetTableCount(OleDbConnection connection, string tableName)
        //***************************************************************************
        {
            OleDbCommand command = null;
            try
            {
                command = new OleDbCommand(string.Format("SELECT Count(*) FROM [{0}];", tableName), connection);
                return (int) command.ExecuteScalar();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
        }


        /// <summary>
        /// SQL Server twin of the count above; T-SQL COUNT(*) returns int, which matches the
        /// unboxing cast.
        /// </summary>
        public static int GetTableCount(SqlConnection connection, string tableName)
        //******************************************************************************
        {
            SqlCommand command = null;
            try
            {
                command = new SqlCommand(string.Format("SELECT Count(*) FROM [{0}]", tableName), connection);
                return (int) command.ExecuteScalar();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
        }





        /// <summary>
        /// Compares the columns defined in the schemas (DataTables).
        /// Does not check length.
        /// The two tables can have different names.
        /// </summary>
        public static bool CompareSchemata(DataTable schema1, DataTable schema2)
        //*******************************************************************
        {
            // The check runs one way only: every column of schema1 must exist by name in schema2
            // with the same DataType, but extra columns in schema2 go unnoticed. For example,
            // schema1 (id Guid, name String) and schema2 (id Guid, name String, note String)
            // compare equal when their keys match.
            DataColumnCollection columns1 = schema1.Columns;
            DataColumnCollection columns2 = schema2.Columns;
            int i;

            // Check columns which are in table1
            for (i = 0; i < columns1.Count; i++)
            {
                // DataColumnCollection.IndexOf finds names without regard to case, so Name and
                // NAME count as the same column here.
                int index2 = columns2.IndexOf(columns1[i].ColumnName);
                if (index2 == -1)
                {
                    DebugLog.WriteLine(string.Format("{0}.{1} not found.", schema2.TableName, columns1[i].ColumnName));
                    return false;
                }
                else // Column names match
                {
                    //not checking column length.
                    if (columns1[i].DataType != columns2[index2].DataType)
                    {
                        DebugLog.WriteLine(string.Format("{0}.{1} ({2}) != {3}.{4} ({5})", schema1.TableName, columns1[i].ColumnName, columns1[i].DataType.Name, schema2.TableName, columns2[index2].ColumnName, columns2[index2].DataType.Name));
                        return false;
                    }
                }
            }

            // Keys are compared only after every column has passed, by column names and regardless
            // of order. A mismatch logs both key lists, for example "T1.PrimaryKey (id) is not the
            // same as T2.PrimaryKey (id, rev)."
            if (!ComparePrimaryKeys(schema1.PrimaryKey, schema2.PrimaryKey))
            {
                DebugLog.Write(schema1.TableName);
                DebugLog.Write(".PrimaryKey (");
                string strComma = "";
                var primaryKey = schema1.PrimaryKey;
                for (int j = 0; j < primaryKey.Length; j++)
                {
                    DebugLog.Write(strComma);
                    DebugLog.Write(primaryKey[j].ColumnName);
                    strComma = ", ";
                }
                DebugLog.Write(") is not the same as ");
                DebugLog.Write(schema2.TableName);
                DebugLog.Write(".PrimaryKey (");
                strComma = "";
                primaryKey = schema2.PrimaryKey;
                for (int j = 0; j < primaryKey.Length; j++)
                {
                    DebugLog.Write(strComma);
                    DebugLog.Write(primaryKey[j].ColumnName);
                    strComma = ", ";
                }
                DebugLog.WriteLine(").");
                return false;
            }
            return true;
        }


        /// <summary>
        /// Compares the primary keys of the given tables.
        /// </summary>
        public static bool ComparePrimaryKeys(DataColumn[] key1, DataColumn[] key2)
        //*************************************************************************************
        {
            // Requires equal lengths, then looks up each name of key1 in key2 with case-sensitive
            // string equality, so order does not matter: (a, b) equals (b, a). Two empty keys
            // compare equal because the loop never runs and ret stays true. Repeated names are not
            // checked for, so (a, a) also equals (a, b). Neither array may be null.
            bool ret = true;
            if (key1.Length != key2.Length)
                return false;

            for(int i = 0; i < key1.Length; i++)
            {
                ret = false;
                for(int j = 0; j < key2.Length; j++)
                {
                    if(key1[i].ColumnName == key2[j].ColumnName)
                    {
                        ret = true;
                        break;
                    }
                }
                if(!ret)
                    return false;
            }
            return ret;
        }


        /// <summary>
        /// Overload without a change callback.
        /// </summary>
        public static bool ConformTableToSchema(DataTable schema, DataTable destTable, IDbConnection destConnection, bool allowDropColumn, bool comparePrimaryKey)
        //**************************************************************************************************************************************************
        {
            return ConformTableToSchema(schema, destTable, destConnection, allowDropColumn, comparePrimaryKey, null);
        }

        /// <summary>
        /// Alters the database table until its columns match schema. destTable serves only as a
        /// snapshot of the current layout: it is never updated, so its column list and PrimaryKey
        /// keep describing the table as it was before this call. Any failing step returns false at
        /// once, and the ALTERs that already ran stay in place.
        /// </summary>
        public static bool ConformTableToSchema(DataTable schema, DataTable destTable, IDbConnection destConnection, bool allowDropColumn, bool comparePrimaryKey, DataSchemaChangedEventHandler callback)
        //************************************************************************************************************************************************
        {
            string destTableName = destTable.TableName;
            bool primaryKeyRemoved = false;

            // Check if primary keys are the same
            if (!ComparePrimaryKeys(schema.PrimaryKey, destTable.PrimaryKey))
            {
                DropPrimaryKey(destConnection, destTableName);
                primaryKeyRemoved = true;
            }
            // Check each column in the schema
            DataColumnCollection columns = schema.Columns;
            int destColumnIndex;
            int i;
            for (i = 0; i < columns.Count; i++)
            {
                destColumnIndex = destTable.Columns.IndexOf(columns[i].ColumnName);
                // An existing column is kept when its .NET types already match or when an ALTER
                // COLUMN to the schema's definition succeeds. When the types match, no ALTER is
                // issued, so a difference only in length or nullability is not applied.
                if (destColumnIndex >= 0) // The column exists, but might be of differing type
                {
                    if (columns[i].DataType == destTable.Columns[destColumnIndex].DataType
                        || AlterColumn(destConnection, destTableName, columns[i]))
                    {
                        continue;
                    }
                    else
                    {
                        // When the ALTER fails, the column is replaced: it is dropped here (its
                        // key dropped first if it belongs to one), then re-added by the AddColumn
                        // below, because this branch falls through instead of continuing. For
                        // example, if schema says Price is Decimal, the database has Int32 and the
                        // ALTER fails, then with allowDropColumn the callback sees Drop Price,
                        // then Add Price, and the data in Price is gone. Without allowDropColumn
                        // the method returns false.
                        if (allowDropColumn)
                        {
                            // columns are of different type; try to change the column
                            if (!primaryKeyRemoved && IsPrimaryKey(columns[i].ColumnName, destTable.PrimaryKey))
                            {
                                DropPrimaryKey(destConnection, destTableName);
                                primaryKeyRemoved = true;
                            }
                            if (DropColumn(destConnection, destTableName, columns[i].ColumnName))
                            {
                                if (callback != null)
                                    callback(new DataSchemaChangedEventArgs(DataSchemaChangeType.Drop, columns[i].ColumnName));
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                            return false;
                    }
                }
                // Does not exist, must add
                // or drop and add
                if (AddColumn(destConnection, destTableName, columns[i]))
                {
                    // Adds the column, and reports an Add for it, both when it was missing from
                    // destTable and when it was just dropped above.
                    if (callback != null)
                        callback(new DataSchemaChangedEventArgs(DataSchemaChangeType.Add, columns[i].ColumnName));
                }
                else
                {
                    return false;
                }
            }

            // A second pass over the original destTable columns drops every name that schema
            // lacks, dropping the key first when the column is part of it. Contains also matches
            // names without regard to case.
            if (allowDropColumn) // Removes unnecessary columns in destTable.
            {
                DataColumnCollection destColumns = destTable.Columns;
                for (i = 0; i < destColumns.Count; i++)
                {
                    if (!columns.Contains(destColumns[i].ColumnName))
                    {
                        if (!primaryKeyRemoved && IsPrimaryKey(destColumns[i].ColumnName, destTable.PrimaryKey))
                        {
                            DropPrimaryKey(destConnection, destTableName);
                            primaryKeyRemoved = true;
                        }
                        if (DropColumn(destConnection, destTableName, destColumns[i].ColumnName))
                        {
                            if (callback != null)
                                callback(new DataSchemaChangedEventArgs(DataSchemaChangeType.Drop, destColumns[i].ColumnName));
                        }
                        else
                            return false;
                    }
                }
            }

            // Reset primary key, or set it new.
            if (primaryKeyRemoved)
            {
                // The key is rebuilt only if some step dropped it. With an empty schema key,
                // AddPrimaryKey issues nothing and returns true.
                return AddPrimaryKey(destConnection, destTableName, schema.PrimaryKey);
            }
            return true;
        }


        /// <summary>
        /// Matches names ordinally and case-sensitively, unlike the collection lookups used beside
        /// it.
        /// </summary>
        private static bool IsPrimaryKey(string columnName, DataColumn[] primaryKey)
        {
            for (int i = 0; i < primaryKey.Length; i++)
            {
                if (primaryKey[i].ColumnName.Equals(columnName))
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Both names are bracketed in the ALTER TABLE ... DROP COLUMN text. An OLE DB failure logs
        /// each provider error with its native code; any failure returns false instead of throwing.
        /// </summary>
        public static bool DropColumn(IDbConnection connection, string tableName, string columnName)
        //***************************************************************************************
        {
            DebugLog.WriteLine(string.Format("Dropping {0} from {1}...", columnName, tableName));
            IDbCommand command = null;
            try
            {
                command = connection.CreateCommand();
                command.CommandText = string.Format("ALTER TABLE [{0}] DROP COLUMN [{1}]", tableName, columnName);
                command.Connection = connection;
                command.ExecuteNonQuery();
            }
            catch (OleDbException ex)
            {
                for (int i = 0; i < ex.Errors.Count; i++)
                    DebugLog.WriteLine("Utilities.DropColumn (" + tableName + "): " + ex.Errors[i].NativeError + " (" + ex.Errors[i].Message + ")");
                return false;
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine("Utilities.DropColumn (" + tableName + "): " + ex.Message);
                return false;
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
            return true;
        }


        /// <summary>
        /// The added column takes its type, NOT NULL and UNIQUE from GetColumnSQL; no primary key
        /// is set here.
        /// </summary>
        public static bool AddColumn(IDbConnection connection, string tableName, DataColumn columnSchema)
        //**************************************************************************************************
        {
            DebugLog.WriteLine(string.Format("Adding {0} to {1}...", columnSchema.ColumnName, tableName));
            IDbCommand command = null;
            try
            {
                command = connection.CreateCommand();
                command.CommandText = string.Format("ALTER TABLE [{0}] ADD {1};", tableName, GetColumnSQL(columnSchema));
                command.Connection = connection;
                command.ExecuteNonQuery();
            }
            catch (OleDbException ex)
            {
                for (int i = 0; i < ex.Errors.Count; i++)
                    DebugLog.WriteLine("Utilities.AddColumn (" + tableName + "): " + ex.Errors[i].NativeError + " (" + ex.Errors[i].Message + ")");
                // A failure that consists of exactly this one native error code counts as success.
                // Any other error, or this code together with others, returns false.
                if (ex.Errors.Count == 1 && ex.Errors[0].NativeError == -539297252)
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine("Utilities.AddColumn (" + tableName + "): " + ex.Message);
                return false;
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
            return true;
        }


        /// <summary>
        /// Redefines an existing column from its full GetColumnSQL text; for a non-null Int64
        /// column Qty this sends ALTER TABLE [T] ALTER COLUMN [Qty] BIGINT NOT NULL;
        /// ConformTableToSchema falls back to drop and re-add when this returns false.
        /// </summary>
        public static bool AlterColumn(IDbConnection connection, string tableName, DataColumn columnSchema)
        //**************************************************************************************************
        {
            DebugLog.WriteLine(string.Format("Altering {0} in {1}...", columnSchema.ColumnName, tableName));

            IDbCommand command = null;
            try
            {
                command = connection.CreateCommand();
                command.CommandText = string.Format("ALTER TABLE [{0}] ALTER COLUMN {1};", tableName, GetColumnSQL(columnSchema));
                command.Connection = connection;
                command.ExecuteNonQuery();
            }
            catch (OleDbException ex)
            {
                for (int i = 0; i < ex.Errors.Count; i++)
                    DebugLog.WriteLine("Utilities.AlterColumn (" + tableName + "): " + ex.Errors[i].NativeError + " (" + ex.Errors[i].Message + ")");
                return false;
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine("Utilities.AlterColumn (" + tableName + "): " + ex.Message);
                return false;
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
            return true;
        }






        private static bool DropPrimaryKey(IDbConnection connection, string tableName)
        //*****************************************************************************
        {
            DebugLog.WriteLine("Dropping primary key from " + tableName + "...");
            IDbCommand command = null;
            try
            {
                command = connection.CreateCommand();
                // The connection type picks the dialect: other connections use DROP PRIMARY KEY,
                // while OLE DB connections first check that a key exists and then drop the
                // constraint by name.
                if (!(connection is OleDbConnection))
                    command.CommandText = string.Format("ALTER TABLE [{0}] DROP PRIMARY KEY;", tableName);
                else
                {
                    OleDbConnection oleDbConnection = (OleDbConnection)connection;
                    // PrimaryKey is the name of the PRIMARY KEY constraint
                    object[] resrictions = new object[7] { null, null, null, null, null, tableName, "PRIMARY KEY" };
                    DataTable key = oleDbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Table_Constraints, resrictions);
                    // Finding no key counts as success: the method returns true without running
                    // any command, so callers can call this whether or not a key exists. More than
                    // one match is only logged, and the single named constraint is still dropped.
                    if (key.Rows.Count == 0)
                    {
                        DebugLog.WriteLine("Utilities.DropPrimaryKey: no primary key found for " + tableName);
                        return true;
                    }
                    if (key.Rows.Count > 1)
                        DebugLog.WriteLine("Utilities.DropPrimaryKey: " + key.Rows.Count + " primary keys in " + tableName + "??");
                    command.CommandText = string.Format("ALTER TABLE [{0}] DROP CONSTRAINT PrimaryKey", tableName);
                }
                command.Connection = connection;
                command.ExecuteNonQuery();
            }
            catch (OleDbException ex)
            {
                // A failure is logged with the table name and returned as false.
                for (int i = 0; i < ex.Errors.Count; i++)
                    DebugLog.WriteLine("Utilities.DropPrimaryKey: " + ex.Errors[i].NativeError + " (" + ex.Errors[i].Message + ")");
                DebugLog.WriteLine("TableName: " + tableName);
                return false;
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine("Utilities.DropPrimaryKey: " + ex.Message);
                DebugLog.WriteLine("TableName: " + tableName);
                return false;
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }

            return true;
        }


        /// <summary>
        /// Builds the key from the DataColumns' names in array order: columns A and B on table T
        /// give ALTER TABLE [T] ADD PRIMARY KEY ([A], [B]); An empty array issues nothing and
        /// returns true, although the "Setting primary key" line is logged first in both cases.
        /// </summary>
        private static bool AddPrimaryKey(IDbConnection connection, string tableName, DataColumn[] primaryKey)
        //****************************************************************************************************
        {
            DebugLog.WriteLine("Setting primary key of " + tableName + "...");
            if (primaryKey.Length > 0)
            {
                IDbCommand command = null;
                string strComma = "";
                try
                {
                    StringBuilder str = new StringBuilder();
                    str.AppendFormat("ALTER TABLE [{0}] ADD PRIMARY KEY (", tableName);
                    for (int i = 0; i < primaryKey.Length; i++)
                    {
                        str.Append(strComma);
                        str.AppendFormat("[{0}]", primaryKey[i].ColumnName);
                        strComma = ", ";
                    }
                    str.Append(");");

                    command = connection.CreateCommand();
                    command.CommandText = str.ToString();
                    command.Connection = connection;
                    command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    DebugLog.WriteLine("Utilities.AddPrimaryKey: " + ex.Message);
                    DebugLog.WriteLine(ex.StackTrace);
                    return false;
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }
            }
            return true;
        }

        #endregion


        #region Format SQL

        /// <summary>
        /// Gets the SQL string that can be used to create the indicated column. The string is equivalent to the XSD syntax.
        /// Does NOT set the primary key of the column, besides telling if the column can contain nulls!
        /// </summary>
        public static string GetColumnSQL(DataColumn columnSchema)
        //********************************************************
        {
            // Builds "[name] TYPE", then adds NOT NULL and UNIQUE where the DataColumn calls for
            // them, taking the type from GetSQLTypeName with MaxLength as the length. A String
            // column Code with MaxLength 10, AllowDBNull false and Unique true gives [Code]
            // VARCHAR(10) NOT NULL UNIQUE. An unhandled DataType leaves the type empty after
            // GetSQLTypeName's message box.
            StringBuilder str = new StringBuilder();

            str.Append("[");
            str.Append(columnSchema.ColumnName);
            str.Append("] ");
            str.Append(GetSQLTypeName(columnSchema.DataType, columnSchema.MaxLength));
            if (!columnSchema.AllowDBNull)
                str.Append(" NOT NULL");
            if (columnSchema.Unique)
                str.Append(" UNIQUE");

            return str.ToString();
        }







        /// <summary>
        /// ExecuteScalar returns the first value of [modified] in descending order, which is the
        /// largest one. Only a double is used: Convert.ToInt64 rounds it to a long, and
        /// DateTime.FromBinary decodes that. An empty table, a null or any other type gives 0,
        /// which decodes to DateTime.MinValue. Query errors propagate after the command is
        /// disposed.
        /// </summary>
        public static DateTime GetLastModified(IDbConnection connection, string tableName)
        //*************************************************************************************
        {
            IDbCommand command = null;
            try
            {
                command = connection.CreateCommand();
                command.CommandText = string.Format("SELECT [modified] FROM [{0}] ORDER BY [modified] DESC;", tableName);
                command.Connection = connection;
                var result = command.ExecuteScalar();
                var resultDouble = result is double ? (double)result : 0;
                return DateTime.FromBinary(Convert.ToInt64(resultDouble));
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
        }


        /// <summary>
        /// Collects the Guid from the id column of every row. GetGuid throws when id is not a Guid
        /// column or holds a null, and the reader is closed before the command is disposed, also on
        /// error.
        /// </summary>
        public static Collection<Guid> GetRecordIDs(IDbConnection connection, string tableName)
        //********************************************************************************
        {
            Collection<Guid> ids = new Collection<Guid>();
            IDbCommand command = null;
            IDataReader reader = null;
            try
            {
                command = connection.CreateCommand();
                command.CommandText = string.Format("SELECT id FROM [{0}];", tableName);
                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    ids.Add(reader.GetGuid(0));
                }
            }
            finally
            {
                if (reader != null)
                    reader.Close();
                if (command != null)
                    command.Dispose();
            }
            return ids;
        }


        /// <summary>
        /// Gets a list of sql commands which can be sent to remoteConnection to update remoteTable to the same state localTable.
        /// </summary>
        public static DataChanges GetTableChanges(OleDbConnection localConnection, string localName, 
                                                SqlConnection remoteConnection, string remoteName, ProgressedMethodArgs e)
        //****************************************************************************************
        {
            // Incremental diff. A local OLE DB row is inserted remotely if its id is missing
            // there, and is compared for an update only when its modified2 stamp is newer than the
            // stamp stored for this table name in the local Properties table. Remote ids left
            // unmatched become deletes. If the user cancels, the partial result is returned;
            // errors propagate after the finally block disposes the tables, reader, command and
            // adapter.
            DataChanges ret = new DataChanges();
            OleDbCommand oleDbCommand = null;
            OleDbDataReader localReader = null;
            SqlDataAdapter remoteAdapter = null;
            DataTable localTable = null, remoteTable = null;
            const int idColumn = 0;
            Guid id;
            DataRow localRow, remoteRow;
            string command;
            byte[] modBytes = new byte[8];
            try
            {
                if (e != null)
                {
                    e.Value2 = 0;
                    // Progress counts one step after the remote ids, one after the schemas, one
                    // per local row and one at the end, hence the row count plus 3. For 10 local
                    // rows, Maximum2 is 13 and a full run ends with Value2 at 13.
                    e.Maximum2 = GetTableCount(localConnection, localName) + 3;
                    e.ShowValue2 = true;
                }

                // Get time of last synchronization
                long lastUpdated = 0x0;
                oleDbCommand = localConnection.CreateCommand();
                // The stored stamp is read as raw bytes holding the UTF-8 text of a long. A
                // missing row or an empty value leaves lastUpdated at 0, and text that does not
                // parse logs a note and also falls back to 0, so any positive modified2 counts as
                // newer.
                oleDbCommand.CommandText = "SELECT [value] FROM [Properties] WHERE [name]=?";
                oleDbCommand.Parameters.AddWithValue("name", localName);
                byte[] lastUpdatedBytes = oleDbCommand.ExecuteScalar() as byte[];
                if (lastUpdatedBytes != null && lastUpdatedBytes.Length > 0)
                {
                    string strLastUpdated = System.Text.Encoding.UTF8.GetString(lastUpdatedBytes);
                    if (!long.TryParse(strLastUpdated, out lastUpdated))
                    {
                        if (e != null)
                            e.LogWriteLine(localName + ".LastUpdated not found.");
                        lastUpdated = 0x0;
                    }
                }

                // Get remote record ID's
                Collection<Guid> remoteIDs = GetRecordIDs(remoteConnection, remoteName);
                // Ids matched below are removed from remoteIDs, so whatever remains after the row
                // loop has no local row.
                if (e != null)
                {
                    e.Value2++;
                    if (e.UserCancelled)
                    {
                        return ret;
                    }
                }

                // Get table schemata:
                localTable = GetTableSchema(localConnection, localName);
                // remoteTable.Rows.Find below needs this remote schema to carry a single-column
                // primary key that holds the id.
                remoteTable = GetTableSchema(remoteConnection, remoteName);

                // Data adapter to get remote DataRows
                remoteAdapter = new SqlDataAdapter(string.Format("SELECT * FROM [{0}]", remoteName), remoteConnection);

                if (e != null)
                {
                    e.Value2++;
                    if (e.UserCancelled)
                    {
                        return ret;
                    }
                }

                // Go through the local table, see which rows to update and which to insert
                oleDbCommand = localConnection.CreateCommand();
                oleDbCommand.CommandText = string.Format("SELECT * FROM [{0}]", localName);
                // localRowValues is sized from the reader's FieldCount and reused for every row.
                // Adding it to localTable requires localTable's columns to line up with the
                // reader's by position.
                localReader = oleDbCommand.ExecuteReader();

                object[] localRowValues = new object[localReader.FieldCount];
                // modified2 is located by name and later read as 8 raw bytes, which BitConverter
                // turns into a long in the machine's byte order. The id is read from the first
                // column, idColumn 0.
                int iModified2 = localReader.GetOrdinal("modified2");
                while (localReader.Read())
                {
                    id = localReader.GetGuid(idColumn);

                    if (!remoteIDs.Contains(id))
                    {
                        // The local row does not exist in the remote table: get insert command
                        localReader.GetValues(localRowValues);
                        // Only rows that produce a command are added to localTable.
                        // GetInsertCommand and GetUpdateCommand need rows that are attached to a
                        // table holding the column metadata.
                        localRow = localTable.Rows.Add(localRowValues);
                        ret.insertCommands.Add(GetInsertCommand(localRow));
                        ret.insertIDs.Add(id);
                    }
                    else
                    {
                        // The row exists in both tables. Check if local is more up to date:
                        remoteIDs.Remove(id);

                        localReader.GetBytes(iModified2, 0, modBytes, 0, 8);
                        long localModified = BitConverter.ToInt64(modBytes, 0);

                        // A row whose stamp is not newer than the last synchronization is skipped,
                        // even if its contents differ from the remote copy. With lastUpdated 500,
                        // a row with modified2 700 is fetched remotely and compared, while a row
                        // with modified2 400 produces nothing.
                        if (localModified > lastUpdated)
                        {
                            localReader.GetValues(localRowValues);
                            localRow = localTable.Rows.Add(localRowValues);
                            // Get the remote row
                            remoteAdapter.SelectCommand.CommandText = string.Format("SELECT * FROM [{0}] WHERE id='{1}'", remoteName, id);
                            remoteAdapter.Fill(remoteTable);
                            remoteRow = remoteTable.Rows.Find(id);
                            // Get update command
                            command = GetUpdateCommand(localRow, remoteRow);
                            // GetUpdateCommand returns an empty string when no column other than
                            // modified2 differs, and such rows are left out of the result.
                            if (command.Length > 0)
                            {
                                ret.updateCommands.Add(command);
                                ret.updateIDs.Add(id);
                            }
                        }
                    }

                    if (e != null)
                    {
                        e.Value2++;
                        if (e.UserCancelled)
                        {
                            return ret;
                        }
                    }
                }

                // Delete the rest of the remote rows which do not exist in the local table
                for(int i = 0; i < remoteIDs.Count; i++)
                {
                    // Each id left unmatched becomes a delete command, recorded together with its
                    // id.
                    ret.deleteCommands.Add(GetDeleteCommand(remoteIDs[i]));
                    ret.deleteIDs.Add(remoteIDs[i]);
                }

                if (e != null)
                    e.Value2++;
            }
            finally
            {
                if (localTable != null)
                    localTable.Dispose();
                if (remoteTable != null)
                    remoteTable.Dispose();
                if (localReader != null)
                    localReader.Dispose();
                if (oleDbCommand != null)
                    oleDbCommand.Dispose();
                if (remoteAdapter != null)
                    remoteAdapter.Dispose();
            }
            return ret;
        }


        /// <summary>
        /// Compares the two given tables and returns a set of DataChanges for all the rows
        /// </summary>
        public static DataChanges GetChangesThorough(DataTable localTable, DataTable remoteTable, ProgressedMethodArgs e)
        {
            // Full diff of two in-memory tables with no stamps involved. Ids come from column 0 of
            // each table, and rows present on both sides are compared value by value from column 1
            // on, by position, so both tables need the same column order. With local ids {A, B}
            // and remote ids {B, C}, A becomes an insert, B is compared, and C becomes a delete.
            // Any exception is logged and makes the whole result null.
            DataChanges ret = new DataChanges();
            bool showWarning = true;
            try
            {
                if (e != null)
                {
                    e.Label = string.Format("Getting changes to {0}...", localTable.TableName);
                    e.LogWriteLine(e.Label);
                    // The caller's ShowValue2 is saved so that the finally block can hide the
                    // second value again if it was hidden before. Without a progress object,
                    // showWarning stays true and nothing is restored.
                    showWarning = e.ShowValue2;
                    e.ShowValue2 = true;
                    e.Value2 = 0;
                    e.Maximum2 = localTable.Rows.Count;
                }

                // Remote ids are unboxed to Guid from column 0, so a null or non-Guid id throws,
                // and the method then returns null.
                Collection<Guid> remoteIDs = new Collection<Guid>();
                DataRowCollection rows = remoteTable.Rows;
                int i;
                for (i = 0; i < rows.Count; i++)
                    remoteIDs.Add((Guid)rows[i][0]);

                // Go through the local table, see which rows to update and which to insert
                rows = localTable.Rows;
                const int idColumn = 0;
                Guid id;
                DataRow remoteRow;
                for (i = 0; i < rows.Count; i++)
                {
                    id = (Guid)rows[i][idColumn];

                    if (!remoteIDs.Contains(id))
                    {
                        // The local row does not exist in the remote table: get insert command
                        ret.insertCommands.Add(GetInsertCommand(rows[i]));
                        ret.insertIDs.Add(id);
                    }
                    else
                    {
                        remoteIDs.Remove(id);
                        // Find uses remoteTable's primary key; without one it throws, and the
                        // method returns null.
                        remoteRow = remoteTable.Rows.Find(id);
                        object[] localRowValues = rows[i].ItemArray;
                        object[] remoteRowValues = remoteRow.ItemArray;

                        // Compare the rows:
                        bool anyDifferent = false;
                        // Column 0 is the id and is skipped. CompareValues is exact, so an Int32 5
                        // against an Int64 5 counts as different, and a value of a type it does
                        // not list throws, which ends the method with null.
                        for (int j = 1; j < localRowValues.Length; j++)
                        {
                            if (!CompareValues(localRowValues[j], remoteRowValues[j]))
                            {
                                anyDifferent = true;
                                break;
                            }
                        }
                        if (anyDifferent)
                        {
                            ret.updateCommands.Add(GetUpdateCommand(rows[i], remoteRow));
                            ret.updateIDs.Add(id);
                        }
                    }
                    if (e != null)
                    {
                        e.Value2++;
                    }
                }

                // Delete the rest of the remote rows which do not exist in the local table
                for (i = 0; i < remoteIDs.Count; i++)
                {
                    ret.deleteCommands.Add(GetDeleteCommand(remoteIDs[i]));
                    ret.deleteIDs.Add(remoteIDs[i]);
                }
            }
            catch (Exception ex)
            {
                // The table name prefixes the log line, so a failure can be traced to the table
                // being compared.
                DebugLog.WriteLine(localTable.TableName + ".GetChangesThorough: " + ex.Message);
                DebugLog.WriteLine(ex.StackTrace);
                return null;
            }
            finally
            {
                if (e != null)
                {
                    if(!showWarning)
                        e.ShowValue2 = false;
                }
            }
            return ret;
        }



        public static DataTable OpenTable(OleDbConnection connection, string name, ProgressedMethodArgs e)
        //******************************************************************************
        {
            // Loads a whole table into a DataTable built by GetTableSchema, so the result also
            // carries key information. Progress Maximum2 comes from a separate Count(*) query made
            // before the rows are read. Errors propagate, and the caller owns and disposes the
            // returned table.
            DataTable table = null;
            OleDbDataAdapter adapter = null;
            OleDbDataReader reader = null;
            OleDbCommand command = null;
            try
            {
                if (e != null)
                {
                    e.Value2 = 0;
                    e.Maximum2 = GetTableCount(connection, name);
                }

                table = GetTableSchema(connection, name);
                table.TableName = name;

                command = new OleDbCommand("SELECT * FROM [" + name + "]", connection);
                reader = command.ExecuteReader();
                // The buffer is sized to the schema's column count. GetValues fills as many fields
                // as fit, and Rows.Add matches them to columns by position, refilling the same
                // buffer for every row.
                object[] values = new object[table.Columns.Count];
                while (reader.Read())
                {
                    reader.GetValues(values);
                    table.Rows.Add(values);
                    if (e != null)
                        e.Value2++;
                }
            }
            finally
            {
                if (adapter != null)
                    adapter.Dispose();
                if (reader != null)
                {
                    if (!reader.IsClosed)
                        reader.Close();
                    reader.Dispose();
                }
                if (command != null)
                    command.Dispose();
            }
            return table;
        }

        //Dups aren't the same unless ConformTableToSchema has been executed:
        public static DataTable OpenTable(SqlConnection connection, string name, ProgressedMethodArgs e)
        //******************************************************************************
        {
            // Same load as the OLE DB overload, built on SqlCommand and the SQL Server schema.
            DataTable table = null;
            SqlDataAdapter adapter = null;
            SqlDataReader reader = null;
            SqlCommand command = null;
            try
            {
                if (e != null)
                {
                    e.Value2 = 0;
                    e.Maximum2 = GetTableCount(connection, name);
                }

                table = GetTableSchema(connection, name);
                table.TableName = name;

                command = new SqlCommand("SELECT * FROM [" + name + "]", connection);
                reader = command.ExecuteReader();
                object[] values = new object[table.Columns.Count];
                while (reader.Read())
                {
                    reader.GetValues(values);
                    table.Rows.Add(values);
                    if (e != null)
                        e.Value2++;
                }
            }
            finally
            {
                if (adapter != null)
                    adapter.Dispose();
                if (reader != null)
                {
                    if (!reader.IsClosed)
                        reader.Close();
                    reader.Dispose();
                }
                if (command != null)
                    command.Dispose();
            }
            return table;
        }

        #endregion


        #region Write SQL

        #region GetBinarySQL
        /// <summary>
        /// //for sql servers; needs a different function for MSAccess
        /// </summary>
        public static string BinaryToHex(byte[] bytes)
        //***********************************************
        {
            // Null or empty input yields the SQL keyword Null, not an empty binary literal.
            if (bytes == null || bytes.Length == 0)
            {
                return "Null";
            }
            else
            {
                // 2x + space
                System.Text.StringBuilder sb = new System.Text.StringBuilder("0x", (bytes.Length + 1) * 2);
                
                // Each byte becomes two uppercase hex digits after the 0x prefix, so the bytes
                // 0x0A and 0xFF give 0x0AFF.
                for(int i = 0; i < bytes.Length; i++)
                {
                    sb.Append(bytes[i].ToString("X2"));
                }
                return sb.ToString();
            }
        }
        #endregion



        /// <summary>
        /// Gets the T-SQL command to insert this row into its DataTable
        /// </summary>
        public static string GetInsertCommand(DataRow newRow)
        //***************************************************
        {
            // The text holds a {0} placeholder for the table name, so literal braces coming from
            // values are doubled to survive composite formatting. Columns follow table order, with
            // values from the non-Access form of FormatSQLValue. For columns id (Guid) and name
            // (String) holding g and O'Brien, the result is INSERT INTO [{0}] ([id], [name])
            // VALUES ('g', 'O''Brien');
            StringBuilder ret = new StringBuilder();
            ret.Append("INSERT INTO [{0}] (");
            string strComma = "";
            DataColumnCollection columns = newRow.Table.Columns;
            for (int i = 0; i < columns.Count; i++)
            {
                ret.Append(strComma);
                ret.Append("[");
                ret.Append(columns[i].ColumnName);
                ret.Append("]");
                strComma = ", ";
            }

            ret.Append(") VALUES (");
            strComma = "";
            for (int i = 0; i < columns.Count; i++)
            {
                ret.Append(strComma);
                string val = FormatSQLValue(newRow[i], columns[i].DataType);
                val = val.Replace("{", "{{");//escape guid curly braces
                val = val.Replace("}", "}}");
                ret.Append(val);
                strComma = ", ";
            }
            ret.Append(");");

            return ret.ToString();
        }

        public static string GetDeleteCommand(DataRow newRow)
        //*****************************************************
        {
            // The row must have a Guid column named id; the overload below builds the text.
            return GetDeleteCommand((Guid)newRow["id"]);
        }

        public static string GetDeleteCommand(Guid id)
        //************************************************
        {
            // The doubled braces turn into an Access guid literal once formatted: for id g and
            // table T, string.Format gives DELETE FROM [T] WHERE (([T].[id])={guid {g}});
            return "DELETE FROM [{0}] WHERE (([{0}].[id])={{guid {{" + id + "}}}});";
        }


        public static string GetUpdateCommand(DataRow newRow, DataRow currentRow)
        //*********************************************************************
        {
            // Emits SET pairs only for the columns whose values differ from currentRow. currentRow
            // is read by column name, so it must have every column of newRow, though possibly in
            // another order. If only name changed from A to B, the result is UPDATE [{0}] SET
            // [name]= 'B' WHERE (([{0}].[id])={{guid {{g}}}}); where g is the id.
            StringBuilder ret = new StringBuilder();
            string strComma = "";
            ret.Append("UPDATE [{0}] SET ");
            DataColumnCollection columns = newRow.Table.Columns;
            int correctColumns = 0;
            string columnName;
            for (int i = 0; i < columns.Count; i++)
            {
                columnName = columns[i].ColumnName;
                object newValue = newRow[i];
                object currentValue = currentRow[columns[i].ColumnName];
                if (!CompareValues(newValue, currentValue))
                {
                    if (!columnName.Equals("modified2"))
                        correctColumns++;
                    ret.Append(strComma);
                    ret.Append("[");
                    ret.Append(columnName);
                    ret.Append("]= ");
                    string val = FormatSQLValue(newRow[i], columns[i].DataType);
                    val = val.Replace("{", "{{");//To make StringBuilder.AppendFormat ignore guid curly braces
                    val = val.Replace("}", "}}");
                    ret.Append(val);
                    strComma = ", ";
                }
            }
            // correctColumns counts the differing columns other than modified2. A zero here also
            // throws away any SET pair already written for modified2, and an empty string is
            // returned.
            if (correctColumns == 0) // None of the columns were really different
            {
                return "";
            }

            ret.Append(" WHERE (([{0}].[id])={{guid {{");
            // The id is written as is, inside the doubled braces, so newRow needs an id column.
            ret.Append(newRow["id"]);
            ret.Append("}}}});");

            return ret.ToString();
        }

        public static bool CompareBinary(byte[] data1, byte[] data2)
        //***************************************************
        {
            // Compares the lengths first, then byte by byte; a null array throws.
            if (data1.Length != data2.Length)
                return false;
            for (int i = 0; i < data1.Length; i++)
            {
                if (!data1[i].Equals(data2[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true if the values are EXACTLY the same.
        /// </summary>
        static bool CompareValues(object value1, object value2)
        //*********************************************************
        {
            // Null and DBNull are treated alike: a null first value equals only a null second
            // value. The branch follows the runtime type name of value1. Byte arrays compare by
            // content, with a null second value standing for an empty array, so an empty array
            // equals DBNull. The listed scalar types use Equals, which also needs the same boxed
            // type and never matches DBNull. Any other type throws ArgumentException.
            bool nullValue = value1 == null || value1 == DBNull.Value;
            bool nullValue2 = value2 == null || value2 == DBNull.Value;
            if (nullValue)
                return nullValue2;

            switch (value1.GetType().Name)
            {
                case "Array":
                case "Byte[]":
                    return CompareBinary((byte[])value1, (nullValue2 ? new byte[0] : (byte[])value2));
                case "Byte":
                case "Decimal":
                case "Double":
                case "Int16":
                case "Int32":
                case "Int64":
                case "SByte":
                case "Single":
                case "UInt16":
                case "UInt32":
                case "UInt64":
                case "Char":
                case "Boolean":
                case "String":
                case "DateTime":
                case "Guid":
                    return value1.Equals(value2);
                default:
                    throw new ArgumentException("value1 is the wrong type.");
            }
        }


        public static string FormatSQLValue(object value)
        //***********************************************
        {
            // The type comes from the value itself, so value must not be null here: GetType on
            // null throws before the null check inside.
            return FormatSQLValue(value, value.GetType(), 0, false);
        }
        public static string FormatSQLValue(object value, Type type)
        {
            return FormatSQLValue(value, type, 0, false);
        }

        public static string FormatSQLValue(object value, Type type, int length)
        //*************************************************************
        {
            return FormatSQLValue(value, type, length, false);
        }

        public static string FormatSQLValue(object value, Type type, int length, IDbConnection connection)
        //****************************************************************************
        {
            // The Access dialect is chosen exactly when the connection is an OleDbConnection.
            return FormatSQLValue(value, type, length, connection is OleDbConnection);
        }
        
        /// <summary>
        /// Gets a string that can be used in a SQL command to represent the given value.
        /// Equivalent of Recordset.PrefixValue.
        /// </summary>
        /// <param name="length">For strings. If the supplied value is longer than this, its clipped</param>
        public static string FormatSQLValue(object value, Type type, int length, bool forAccess)
        //*********************************************************************************
        {
            // The declared type picks the branch, not the value's runtime type. Null or DBNull
            // always gives the keyword Null, whatever the type.
            bool valueIsNull = value == null || value == DBNull.Value;
            if (valueIsNull)
                //no condition on nulls
                return "Null";

            switch (type.Name)
            {
                case "Array":
                case "Byte[]":
                    return BinaryToHex(value as byte[]);

                // Numbers use the invariant culture, so the decimal separator is always a period,
                // even on a machine whose culture writes 1,5 for 1.5.
                case "Byte":
                case "Decimal":
                case "Int16":
                case "Int32":
                case "Int64":
                case "SByte":
                case "Single":
                case "UInt16":
                case "UInt32":
                case "UInt64":
                    return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);

                case "Double":
                    return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);

                case "Boolean":
                    // Booleans become the literals 1 and 0.
                    return ((bool)value) ? "1" : "0";

                case "Char":
                case "String":
                    {
                        // Single quotes are doubled first, and the length limit then applies to
                        // the escaped text. O'Brien with length 0 gives 'O''Brien', and abcdef
                        // with length 3 gives 'abc'.
                        string s = value.ToString();
                        s = s.Replace("'", "''");
                        if (length > 0 && s.Length > length)
                        {
                            s = s.Substring(0, length);
                        }
                        return "'" + s + "'";
                    }

                case "DateTime":
                    // Access gets a space between date and time, other servers the ISO T
                    // separator. Seconds are the finest unit written, so fractions of a second are
                    // dropped.
                    return "'" + ((DateTime)value).ToString(forAccess ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "'";

                case "Guid":
                    // Access gets its {guid {...}} literal, other servers a plain quoted string.
                    if (forAccess)
                        return "{guid {" + value.ToString() + "}}";
                    else
                        return "'" + value.ToString() + "'";
            }

            // Unlisted types such as TimeSpan are logged and written as Null, so their value drops
            // out of the command instead of causing a failure.
            DebugLog.WriteLine("Recordset.GetPrefixForType. Unhandled type: " + type.Name);
            return "Null";
        }


        /// <summary>
        /// Returns the name of a SQL type that can hold the given type
        /// </summary>
        public static string GetSQLTypeName(Type type, int length)
        //********************************************************
        {
            // Maps a .NET type name and a length to a column type for CREATE and ALTER statements.
            // Unsigned types map to the signed type of the same width, and Char maps to SMALLINT.
            switch (type.Name)
            {
                case "Array":
                case "Byte[]":
                    // Binary lengths from 1 to 511 get a fixed BINARY(n). Zero, a negative length
                    // (DataColumn.MaxLength is -1 when unset) or 512 and up gives IMAGE.
                    if (length > 0 && length < 512)
                        return "BINARY(" + length + ")";
                    else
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
                    // Any length below 256 becomes VARCHAR with that number as given, so 50 gives
                    // VARCHAR(50); 256 or more gives TEXT.
                    if (length < 256)
                        return "VARCHAR(" + length.ToString() + ")";
                    else
                        return "TEXT";
                case "UInt16":
                    return "SMALLINT";
                case "UInt32":
                    return "INT";
                case "UInt64":
                    return "BIGINT";
                default:
                    // An unknown type shows a message box and returns an empty string, which
                    // leaves the column text from GetColumnSQL without a type.
                    System.Windows.Forms.MessageBox.Show("Unhandled data_type: " + type.Name);
                    return String.Empty;
            }
        }

        public static System.Data.DbType GetDbType(Type type)
        //***************************************************
        {
            // Uses the same type-name switch as the other mappers. Char maps to UInt16 here, and
            // unlisted types are logged and fall back to DbType.Object.
            switch (type.Name)
            {
                case "Array":
                case "Byte[]":
                    return System.Data.DbType.Binary;
                case "Boolean":
                    return System.Data.DbType.Boolean;
                case "Byte":
                    return System.Data.DbType.Byte;
                case "Char":
                    return System.Data.DbType.UInt16;
                case "DateTime":
                    return System.Data.DbType.DateTime;
                case "Decimal":
                    return System.Data.DbType.Decimal;
                case "Double":
                    return System.Data.DbType.Double;
                case "Guid":
                    return System.Data.DbType.Guid;
                case "Int16":
                    return System.Data.DbType.Int16;
                case "Int32":
                    return System.Data.DbType.Int32;
                case "Int64":
                    return System.Data.DbType.Int64;
                case "SByte":
                    return System.Data.DbType.SByte;
                case "Single":
                    return System.Data.DbType.Single;
                case "String":
                    return System.Data.DbType.String;
                case "UInt16":
                    return System.Data.DbType.UInt16;
                case "UInt32":
                    return System.Data.DbType.UInt32;
                case "UInt64":
                    return System.Data.DbType.UInt64;
                default:
                    DebugLog.WriteLine("Recordset.GetDbType. Unhandled type: " + type.Name);
                    return System.Data.DbType.Object;
            }
        }

        public static System.Data.OleDb.OleDbType GetOleDbType(Type type)
        //***************************************************
        {
            // OLE DB keeps unsigned types distinct and maps DateTime to Date. Unlisted types are
            // logged and give OleDbType.Error.
            switch (type.Name)
            {
                case "Array":
                case "Byte[]":
                    return System.Data.OleDb.OleDbType.Binary;
                case "Boolean":
                    return System.Data.OleDb.OleDbType.Boolean;
                case "Byte":
                    return System.Data.OleDb.OleDbType.UnsignedTinyInt;
                case "Char":
                    return System.Data.OleDb.OleDbType.Char;
                case "DateTime":
                    return System.Data.OleDb.OleDbType.Date;
                case "Decimal":
                    return System.Data.OleDb.OleDbType.Decimal;
                case "Double":
                    return System.Data.OleDb.OleDbType.Double;
                case "Guid":
                    return System.Data.OleDb.OleDbType.Guid;
                case "Int16":
                    return System.Data.OleDb.OleDbType.SmallInt;
                case "Int32":
                    return System.Data.OleDb.OleDbType.Integer;
                case "Int64":
                    return System.Data.OleDb.OleDbType.BigInt;
                case "SByte":
                    return System.Data.OleDb.OleDbType.TinyInt;
                case "Single":
                    return System.Data.OleDb.OleDbType.Single;
                case "String":
                    return System.Data.OleDb.OleDbType.VarChar;
                case "UInt16":
                    return System.Data.OleDb.OleDbType.UnsignedSmallInt;
                case "UInt32":
                    return System.Data.OleDb.OleDbType.UnsignedInt;
                case "UInt64":
                    return System.Data.OleDb.OleDbType.UnsignedBigInt;
                default:
                    DebugLog.WriteLine("Recordset.GetOleDbType. Unhandled type: " + type.Name);
                    return System.Data.OleDb.OleDbType.Error;
            }
        }

        public static System.Data.SqlDbType GetSqlDbType(Type type)
        //***************************************************
        {
            // Unsigned types map to the signed SqlDbType of the same width, Double and Single both
            // map to Float, and byte arrays map to Image. Unlisted names are logged and give
            // Variant.
            switch (type.Name)
            {
                case "Array":
                case "Byte[]":
                    return System.Data.SqlDbType.Image;
                case "Boolean":
                    return System.Data.SqlDbType.Bit;
                case "Char":
                    return System.Data.SqlDbType.Char;
                case "DateTime":
                    return System.Data.SqlDbType.DateTime;
                case "Decimal":
                    return System.Data.SqlDbType.Decimal;
                case "Double":
                    return System.Data.SqlDbType.Float;
                case "Guid":
                    return System.Data.SqlDbType.UniqueIdentifier;
                case "Int16":
                    return System.Data.SqlDbType.SmallInt;
                case "Int32":
                    return System.Data.SqlDbType.Int;
                case "Int64":
                    return System.Data.SqlDbType.BigInt;
                case "SByte":
                    return System.Data.SqlDbType.TinyInt;
                case "Single":
                    return System.Data.SqlDbType.Float;
                case "String":
                    return System.Data.SqlDbType.VarChar;
                case "UInt16":
                    return System.Data.SqlDbType.SmallInt;
                case "UInt32":
                    return System.Data.SqlDbType.Int;
                case "UInt64":
                    return System.Data.SqlDbType.BigInt;
                default:
                    DebugLog.WriteLine("Recordset.GetSqlDbType. Unhandled type: " + type.Name);
                    return System.Data.SqlDbType.Variant;
            }
        }
        #endregion

    }
}
