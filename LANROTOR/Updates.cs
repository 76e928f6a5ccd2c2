/*
 * Publishes local OleDb tables and module property sets to a SQL Server database, and pulls
 * recorded changes back down into the local database. Each public Upload checks the connection and
 * makes sure the module's change-log table exists. It then either creates and bulk-fills a missing
 * or recreated remote table, or checks the schema and sends only the differences through a
 * RecordsetChangeLog. Download asks the update service for a change script newer than the table's
 * LastUpdated, runs each statement locally, and only then advances LastUpdated. Progress,
 * cancellation and log text all pass through the shared ProgressedMethodArgs.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web.Services.Protocols;
using System.Windows.Forms;

using RENVATRA;
using LANROTOR.UpdateServices;
using LANROTOR.Recordsets;
using LANROTOR.Dialogs;

namespace LANROTOR
{
    /// <summary>
    /// Holds no fields, so calls for different tables share nothing except the connection and
    /// progress object passed in.
    /// </summary>
    public static class Updates
    {
        /// <summary>
        /// Uploads an updatable table's remote update log to the server.
        /// </summary>
        public static bool Upload(SqlConnection sqlConnection,
            IUpdatableTable recordset, UploadMode mode, ProgressedMethodArgs e)
        {
            // Local wall-clock start, used only for the elapsed-time line written in the finally
            // block.
            DateTime time1 = DateTime.Now;
            // UTC instant taken before any work starts; it stamps the change log and becomes the
            // new LastUpdated, so LastUpdated reflects the start of the upload, not its end.
            DateTime save = DateTime.UtcNow;
            
            try
            {
                // Remote tables are named prefix, underscore, local name; for example prefix "ABC"
                // and table "Orders" give "ABC_Orders".
                string sqlTableName = recordset.Module.RemoteTablePrefix + "_" + recordset.Name;
                Module module = recordset.Module;
                bool result;
                RecordsetChangeLog changeLog = new RecordsetChangeLog(recordset, save);

                Data.VerifyConnection(sqlConnection);
                // The module change-log table must exist before any path below can record changes,
                // so failure here stops the upload before anything is sent.
                if (!CreateModuleChangeLog(sqlConnection, module.RemoteTablePrefix, e))
                {
                    e.LogWriteLine("Unable to create table '" + module.RemoteTablePrefix + "_ChangeLog2'");
                    return false;
                }
                // A table that is not on the server yet is created and filled row by row, skipping
                // both the schema check and the change log.
                if (!Data.TablesInDatabase(sqlConnection).Contains(sqlTableName))
                {
                    result = UploadNew(sqlConnection, recordset, e);
                    // LastUpdated moves forward only on success, so a failed upload is retried
                    // from the same point next time.
                    if (result)
                        recordset.LastUpdated = save;
                    return result;
                }
                // Recreate forces the full creation path even when the remote table already
                // exists.
                if (mode == UploadMode.Recreate)
                {
                    result = UploadNew(sqlConnection, recordset, e);
                    if (result)
                        recordset.LastUpdated = save;
                    return result;
                }

                // Schema must match before incremental changes are sent, because change statements
                // assume identical columns and primary key on both sides.
                if (!ConfirmSchema(sqlConnection, sqlTableName, recordset.Connection, recordset.Name, changeLog, e))
                {
                    e.LogWriteLine("Table '" + sqlTableName + "' is missing or unrecognizable.");
                    return false;
                }

                result = UploadNormal(sqlConnection, recordset, changeLog, mode, e);
                if (result)
                    recordset.LastUpdated = save;

                return result;
            }
            finally
            {
                // Runs on every exit, including early returns and exceptions; for example, 2.5
                // seconds is formatted by "#0.00" as "2.50s".
                e.LogWriteLine("Time to update " + recordset.Name + ": " + new TimeSpan(DateTime.Now.Ticks - time1.Ticks).TotalSeconds.ToString("#0.00") + "s");
            }
        }

        /// <summary>
        /// Creates the remote table from the local schema and copies every local row into it
        /// through a command-builder adapter; returns true when the user declines, so a skip counts
        /// as success for the caller.
        /// </summary>
        private static bool UploadNew(SqlConnection sqlConnection, IUpdatableTable recordset,
            ProgressedMethodArgs e)
        {
            string remoteName = recordset.Module.RemoteTablePrefix + "_" + recordset.Name;
            DataTable data = null;
            OleDbDataAdapter oleData = null;
            DataTable sqlData = null;
            SqlDataAdapter sqlAdapter = null;
            UpdateCreateTableDialog d = null;

            try
            {
                d = new UpdateCreateTableDialog(recordset.Name);
                d.ShowDialog();
                // Declining returns true, so the calling Upload still sets LastUpdated even though
                // no table was created.
                if (! d.CreateTable)
                {
                    e.LogWriteLine("Skipping " + recordset.Name + "...");
                    return true;
                }

                e.Label = string.Format("Creating {0}...", recordset.Name);
                e.LogWriteLine(e.Label);
                data = new DataTable();
                oleData = new OleDbDataAdapter(string.Format("SELECT * FROM [{0}]", recordset.Name), recordset.Connection);
                // FillSchema reads column definitions only; Data.CreateTable builds the remote
                // table from this empty DataTable before any rows are loaded.
                oleData.FillSchema(data, SchemaType.Source);

                if (!Data.CreateTable(sqlConnection, remoteName, data))
                {
                    e.LogWriteLine("Unable to create " + recordset.Name + ".");
                    return false;
                }

                e.Label = string.Format("Opening {0}...", recordset.Name);
                e.LogWriteLine(e.Label);
                // Rows are loaded into the same DataTable only after the remote table exists.
                oleData.Fill(data);

                sqlData = new DataTable();
                sqlAdapter = new SqlDataAdapter(string.Format("SELECT * FROM [{0}]", remoteName), sqlConnection);
                // The remote table is read for schema only, so sqlData starts empty and every
                // loaded row is new.
                sqlAdapter.FillSchema(sqlData, SchemaType.Source);
                // The builder is not kept in a variable; constructing it attaches it to sqlAdapter
                // so that Update can generate INSERT commands.
                new SqlCommandBuilder(sqlAdapter);

                e.Value2 = 0;
                e.ShowValue2 = true;
                e.Maximum2 = data.Rows.Count;
                e.Label = string.Format("Uploading {0}...", recordset.Name);
                e.LogWriteLine(e.Label);
                SqlCommand addCommand = sqlConnection.CreateCommand();
                // Rows are sent in about 30 batches; for example, 95 rows give a batch size of
                // ceil(95 / 30.0) = 4, so 23 full batches of 4 and a final call carrying the
                // remaining 3.
                int batchSize = (int) Math.Ceiling(e.Maximum2 / 30.0);
                int counter = 0;
                DataRow[] rows = new DataRow[batchSize];
                foreach (DataRow row in data.Rows)
                {
                    e.Label = string.Format("Uploading {0}... (row {1} of {2})", recordset.Name, e.Value2 + 1, e.Maximum2);
                    // Upsert into an empty table adds each row in the Added state, which is what
                    // makes the adapter's Update insert it.
                    rows[counter] = sqlData.LoadDataRow(row.ItemArray, LoadOption.Upsert);
                    counter++;
                    if (counter >= batchSize)
                    {
                        sqlAdapter.Update(rows);
                        // The buffer is reused for the next batch, so its slots are cleared to
                        // keep rows that were already sent from being passed to Update again.
                        for (int i = 0; i < rows.Length; i++)
                            rows[i] = null;
                        counter = 0;
                    }
                    e.Value2++;
                    // Cancelling leaves the rows already sent in the remote table and reports
                    // failure.
                    if (e.UserCancelled)
                        return false;
                }
                // Sends the last partial batch left in the buffer after the loop.
                sqlAdapter.Update(rows);
            }
            catch (Exception exc)
            {
                DebugLog.WriteLine(recordset.Name + ".UploadNew: " + exc.Message);
                e.LogWriteLine("Failed to upload [" + recordset.Module.Name + "]." + recordset.Name);
                DebugLog.WriteLine(exc.StackTrace);
                return false;
            }
            finally
            {
                if (d != null)
                    d.Dispose();
                if (data != null)
                    data.Dispose();
                if (oleData != null)
                    oleData.Dispose();
                if (sqlData != null)
                    sqlData.Dispose();
                if (sqlAdapter != null)
                    sqlAdapter.Dispose();
                // The secondary progress bar is hidden on every exit, including failure and
                // cancellation.
                e.ShowValue2 = false;
            }

            return true;
        }

        /// <summary>
        /// Sends only the rows that differ between local and remote through the change log, so
        /// every change is recorded with the upload timestamp.
        /// </summary>
        private static bool UploadNormal(SqlConnection sqlConnection, IUpdatableTable recordset,
            RecordsetChangeLog changeLog, UploadMode mode, ProgressedMethodArgs e)
        {
            Module module = recordset.Module;
            string remoteName = module.RemoteTablePrefix + "_" + recordset.Name;
            DataChanges changes = null;

            try
            {
                e.Label = string.Format("Getting changes to {0}...", recordset.Name);
                // The boolean passed is true only for UploadMode.Normal; other modes pass false.
                changes = recordset.GetTableChanges(sqlConnection, remoteName, mode == UploadMode.Normal, e);
                if (e.UserCancelled)
                    return false;

                // An empty change set returns false, so the calling Upload does not advance
                // LastUpdated in that case.
                if (changes.Count == 0)
                {
                    e.LogWriteLine("There are no changes to " + recordset.Name);
                    return false;
                }

                e.LogWriteLine("Changes to " + recordset.Name + ":");
                if (changes.insertCommands.Count > 0)
                    e.LogWriteLine("\t" + changes.insertCommands.Count + " inserted");
                if (changes.updateCommands.Count > 0)
                    e.LogWriteLine("\t" + changes.updateCommands.Count + " updated");
                if (changes.deleteCommands.Count > 0)
                    e.LogWriteLine("\t" + changes.deleteCommands.Count + " deleted");

                e.Value2 = 0;
                e.ShowValue2 = true;
                e.Maximum2 = changes.Count;

                // Inserts are applied first, then deletes, then updates; each ID list is
                // index-aligned with its command list.
                e.Label = string.Format("Updating {0}... (DO NOT TURN OFF YOUR COMPUTER!)", recordset.Name);

                for (int i = 0; i < changes.insertCommands.Count; i++)
                {
                    // Progress advances once per applied command, and cancellation is checked
                    // after each one, leaving earlier changes applied.
                    changeLog.ApplyUpdate(sqlConnection, remoteName, changes.insertIDs[i],
                        LANROTOR.UpdateType.Insert, changes.insertCommands[i], e);
                    e.Value2++;
                    if (e.UserCancelled)
                        return false;
                }
                for (int i = 0; i < changes.deleteCommands.Count; i++)
                {
                    changeLog.ApplyUpdate(sqlConnection, remoteName, changes.deleteIDs[i],
                        LANROTOR.UpdateType.Delete, changes.deleteCommands[i], e);
                    e.Value2++;
                    if (e.UserCancelled)
                        return false;
                }
                for (int i = 0; i < changes.updateCommands.Count; i++)
                {
                    changeLog.ApplyUpdate(sqlConnection, remoteName, changes.updateIDs[i],
                        LANROTOR.UpdateType.Update, changes.updateCommands[i], e);
                    e.Value2++;
                    if (e.UserCancelled)
                        return false;
                }
            }
            catch (Exception exc)
            {
                DebugLog.WriteLine(recordset.Name + ".UploadNormal: " + exc.Message);
                e.LogWriteLine("Error updating " + recordset.Name);
                DebugLog.WriteLine(exc.StackTrace);
                return false;
            }
            finally
            {
                e.ShowValue2 = false;
            }

            return true;
        }

        /// <summary>
        /// Works like the recordset Upload, except that the UploadNew results are not checked and
        /// the method goes on to the schema check and the incremental upload afterwards.
        /// LastUpdated is not changed here.
        /// </summary>
        public static bool Upload(SqlConnection sqlConnection,
            ModuleProperties properties, UploadMode mode, ProgressedMethodArgs e)
        {
            DateTime startTime = DateTime.Now;
            // The remote name is built from the literal "Properties", while the helpers below
            // build it from properties.Name.
            string remoteTableName = properties.Module.RemoteTablePrefix + "_Properties";
            Module module = properties.Module;
            DateTime save = DateTime.UtcNow;

            try
            {
                RecordsetChangeLog changeLog = new RecordsetChangeLog(properties, save);

                Data.VerifyConnection(sqlConnection);

                if (!CreateModuleChangeLog(sqlConnection, module.RemoteTablePrefix, e))
                {
                    e.LogWriteLine("Unable to create table '" + module.RemoteTablePrefix + "_ChangeLog2'");
                    return false;
                }

                // Both this branch and the Recreate branch below can run in one call when the
                // table is missing and the mode is Recreate.
                if (!Data.TablesInDatabase(sqlConnection).Contains(remoteTableName))
                    UploadNew(sqlConnection, properties, false, e);

                if (mode == UploadMode.Recreate)
                    UploadNew(sqlConnection, properties, true, e);

                // Runs even right after UploadNew, so a newly created table is compared against
                // the local schema before the incremental pass.
                if (!ConfirmSchema(sqlConnection, remoteTableName, properties.Connection, "Properties", changeLog, e))
                {
                    e.LogWriteLine("Table '" + remoteTableName + "' is missing or unrecognizable.");
                    return false;
                }

                return UploadNormal(sqlConnection, properties, changeLog, mode, e);
            }
            finally
            {
                e.LogWriteLine("Time to upload [" + properties.Module.Name + "]." + properties.Name + ": " + new TimeSpan(DateTime.Now.Ticks - startTime.Ticks).TotalSeconds.ToString("#0.00") + "s");
            }
        }

        /// <summary>
        /// Creates the remote properties table from the local schema and inserts each local row
        /// with its own INSERT statement; the recreate flag is not read in the body.
        /// </summary>
        private static bool UploadNew(SqlConnection sqlConnection, ModuleProperties properties, bool recreate, ProgressedMethodArgs e)
        {
            string remoteTableName = properties.Module.RemoteTablePrefix + "_" + properties.Name;
            DataTable data = null;
            OleDbDataAdapter oleData = null;
            SqlCommand addCommand = null;
            UpdateCreateTableDialog d = null;

            try
            {
                d = new UpdateCreateTableDialog(properties.Name);
                d.ShowDialog();
                // Declining the dialog is treated as success, and the caller goes on to the schema
                // check.
                if (!d.CreateTable)
                {
                    e.LogWriteLine("Skipping " + properties.Name + "...");
                    return true;
                }

                e.Label = string.Format("Creating {0}...", properties.Name);
                e.LogWriteLine(e.Label);
                data = new DataTable();
                oleData = new OleDbDataAdapter(string.Format("SELECT * FROM [{0}]", properties.Name), properties.Connection);
                oleData.FillSchema(data, SchemaType.Source);

                if (!Data.CreateTable(sqlConnection, remoteTableName, data))
                {
                    e.LogWriteLine("Unable to create " + properties.Name + ".");
                    return false;
                }

                e.Label = "Opening " + properties.Name + "...";
                e.LogWriteLine(e.Label);
                oleData.Fill(data);

                e.Value2 = 0;
                e.ShowValue2 = true;
                e.Maximum2 = data.Rows.Count;
                e.Label = "Uploading Properties...";
                e.LogWriteLine(e.Label);

                addCommand = sqlConnection.CreateCommand();
                foreach (DataRow row in data.Rows)
                {
                    // The insert text from Data.GetInsertCommand carries a {0} placeholder that
                    // string.Format fills with the remote table name.
                    addCommand.CommandText = string.Format(Data.GetInsertCommand(row), remoteTableName);
                    addCommand.ExecuteNonQuery();
                    e.Value2++;

                    // Cancellation is checked after each executed insert; rows inserted before it
                    // stay on the server.
                    if (e.UserCancelled)
                        return false;
                }
            }
            catch (Exception exc)
            {
                DebugLog.WriteLine("Properties.UploadNew: " + exc.Message);
                e.LogWriteLine("Failed to upload [" + properties.Module.Name + "].Properties");
                DebugLog.WriteLine(exc.StackTrace);
                return false;
            }
            finally
            {
                if (d != null)
                    d.Dispose();
                if (data != null)
                    data.Dispose();
                if (oleData != null)
                    oleData.Dispose();
                e.ShowValue2 = false;
            }

            return true;
        }

        /// <summary>
        /// Reconciles remote property rows with the local set by name. Remote names missing locally
        /// are deleted, names on both sides are updated when their bytes differ, and local names
        /// left over are inserted. Each statement goes through the change log with Guid.Empty,
        /// since rows are keyed by name.
        /// </summary>
        private static bool UploadNormal(SqlConnection sqlConnection, ModuleProperties properties,
            RecordsetChangeLog changeLog, UploadMode mode, ProgressedMethodArgs e)
        {
            string remoteTableName = properties.Module.RemoteTablePrefix + "_" + properties.Name;
            StringCollection names;
            SqlCommand cmd = null;
            DataTable remoteProperties = null;

            try
            {
                e.Label = "Updating Properties...";
                e.LogWriteLine(e.Label);

                // This collection doubles as a work list: names matched against remote rows are
                // removed, so whatever remains afterwards exists only locally.
                names = properties.ReadPropertyNames();

                cmd = sqlConnection.CreateCommand();
                cmd.CommandText = string.Format("SELECT * FROM [{0}]", remoteTableName);
                using (SqlDataAdapter adapter = new SqlDataAdapter(string.Format("SELECT * FROM [{0}]", remoteTableName), sqlConnection))
                {
                    remoteProperties = new DataTable();
                    adapter.FillSchema(remoteProperties, SchemaType.Source);
                    // FillSchema before Fill gives the table its key and column types from the
                    // server before the rows are read.
                    adapter.Fill(remoteProperties);
                }
 
                string stmt;
                foreach (DataRow row in remoteProperties.Rows)
                {
                    // Column 0 is read as the property name; the cast throws on a non-string
                    // value, which the catch turns into a false result.
                    string name = (string) row[0];
                    if (! names.Contains(name))
                    {
                        // The {0} placeholders stay unformatted here and are passed along with the
                        // table name to ApplyUpdate; the name literal has its quotes doubled.
                        stmt = "DELETE FROM [{0}] WHERE (([{0}].[name])='" + EscapeQuotes(name) + "');";
                        changeLog.ApplyUpdate(sqlConnection, remoteTableName, Guid.Empty, LANROTOR.UpdateType.Delete, stmt, e);
                    }
                    else
                    {
                        names.Remove(name);
                        object arg = row["value"];
                        // A null or DBNull value is compared as an empty byte array, so a remote
                        // NULL counts as equal to an empty local value.
                        byte[] buffer = arg == null || arg == System.DBNull.Value ? new byte[0] : (byte[]) arg;

                        if (!Data.CompareBinary(buffer, properties[name]))
                        {
                            // The new value is written as a hexadecimal binary literal produced by
                            // Data.BinaryToHex.
                            stmt = "UPDATE [{0}] SET [value]= " + Data.BinaryToHex(properties[name]) + " WHERE (([{0}].[name])='" + EscapeQuotes(name) + "');";
                            changeLog.ApplyUpdate(sqlConnection, remoteTableName, Guid.Empty, LANROTOR.UpdateType.Update, stmt, e);
                        }
                    }
                }

                // For example, local names {a, b} and remote rows {b, c} delete c, compare b, and
                // leave only a here to be inserted.
                foreach (string name in names)
                {
                    stmt = "INSERT INTO [{0}] ([name], [value]) VALUES ('" + EscapeQuotes(name) + "', " + Data.BinaryToHex(properties[name]) + ");";
                    changeLog.ApplyUpdate(sqlConnection, remoteTableName, Guid.Empty, LANROTOR.UpdateType.Insert, stmt, e);
                }
            }
            catch (Exception exc)
            {
                DebugLog.WriteLine("Properties.Upload: " + exc.Message);
                e.LogWriteLine("Error uploading [" + properties.Module.Name + "].Properties");
                DebugLog.WriteLine(exc.StackTrace);
                return false;
            }
            finally
            {
                if (remoteProperties != null)
                    remoteProperties.Dispose();
                if (cmd != null)
                    cmd.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Doubles each apostrophe so the value can sit inside a single-quoted SQL literal, for
        /// example it's becomes it''s; null is returned as null.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Confirms the schema of the remote table against the local.  If a column is added locally,
        /// it is also added to the remote table along with the update record
        /// </summary>
        /// <param name="sqlConnection">Connection to published database</param>
        /// <param name="sqlTableName">Name of the table in sqlConneciton</param>
        /// <param name="oleConnection">Connection to local database</param>
        /// <param name="tableName">Name of the table in oleConnection</param>
        /// <param name="changeLog">Update record object for the table</param>
        /// <returns>True on success, false otherwise</returns>
        private static bool ConfirmSchema(SqlConnection sqlConnection, string sqlTableName,
            OleDbConnection oleConnection, string tableName, RecordsetChangeLog changeLog,
            ProgressedMethodArgs e)
        {
            // Both schemas are disposed in the finally block on every exit path.
            DataTable localSchema = null;
            DataTable sqlSchema = null;

            try
            {
                if (e != null)
                    e.Label = string.Format("Updating schema of {0}...", tableName);

                localSchema = Data.GetTableSchema(oleConnection, tableName);
                sqlSchema = Data.GetTableSchema(sqlConnection, sqlTableName);

                // Checks local columns first: a shared column with a different data type aborts,
                // and a column missing remotely is added only after the user agrees.
                foreach (DataColumn row in localSchema.Columns)
                {
                    int index = sqlSchema.Columns.IndexOf(row.ColumnName);
                    if (index >= 0)
                    {
                        // A type change stops the whole upload; the user must add a column under a
                        // new name instead.
                        if (row.DataType != sqlSchema.Columns[index].DataType)
                        {
                            MessageBox.Show("You cannot change the data type of a published field.  " +
                                "You must add a new field (with a new name) and drop the old field.",
                                "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            return false;
                        }
                        continue;
                    }

                    if (MessageBox.Show("Lutheran Service Builder has determined that the " +
                        "destination schema differs from the source schema.  The column \"" +
                        row.ColumnName + "\" needs to be added.  If you continue, the column " +
                        "will be added to all clients' databases.  Would you like to continue?",
                        "Lutheran Service Builder", MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    {
                        return false;
                    }

                    // The ALTER goes through the change log with its {0} placeholder, so the added
                    // column is recorded along with the data changes.
                    changeLog.ApplyUpdate(sqlConnection, sqlSchema.TableName,
                        Guid.Empty, UpdateType.AddColumn,
                        "ALTER TABLE [{0}] ADD " + Data.GetColumnSQL(row) + ";", e);
                }
                // sqlSchema was read before any columns were added above, so this loop sees only
                // the original remote columns.
                foreach (DataColumn row in sqlSchema.Columns)
                {
                    if (! localSchema.Columns.Contains(row.ColumnName))
                    {
                        if (MessageBox.Show("Lutheran Service Builder has determined that the " +
                            "destination schema differs from the source schema.  The column \"" + 
                            row.ColumnName + "\" has been dropped.  If you continue, the column " +
                            "will be dropped from the remote database but will not be dropped " +
                            "from clients' databases.  Would you like to continue?",
                            "Lutheran Service Builder", MessageBoxButtons.YesNo, 
                            MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                        {
                            return false;
                        }
                        
                        // The drop runs directly on the server and bypasses the change log, so
                        // nothing is recorded for it.
                        Data.DropColumn(sqlConnection, sqlSchema.TableName, row.ColumnName);
                    }
                }

                // Primary keys are compared last, after columns may already have been added or
                // dropped.
                if (! Data.ComparePrimaryKeys(localSchema.PrimaryKey, sqlSchema.PrimaryKey))
                {
                    MessageBox.Show("You cannot change the primary key of a published table.", 
                        "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return false;
                }

                return true;
            }
            catch (Exception exc)
            {
                // Any exception, including one from the dialogs or the schema reads, is logged and
                // turned into false, which stops the calling Upload.
                DebugLog.WriteLine("IUpdatableTable.ConfirmSchema: " + exc.Message);
                DebugLog.WriteLine(exc.StackTrace);
                return false;
            }
            finally
            {
                if (sqlSchema != null)
                    sqlSchema.Dispose();
                if (localSchema != null)
                    localSchema.Dispose();
            }
        }

        /// <summary>
        /// Delegates to Globals.CreateModuleChangeLog, so both Upload overloads share a single way
        /// to create the change-log table.
        /// </summary>
        private static bool CreateModuleChangeLog(SqlConnection connection, string prefix, ProgressedMethodArgs e)
        {
            return Globals.CreateModuleChangeLog(connection, prefix, e);
        }

        /// <summary>
        /// Downloads an updatable table's local update log from the server and applies it to the local database.
        /// </summary>
        public static bool Download(UpdateServices.UpdateServices server, UpdatePath updatePath,
            IUpdatableTable recordset, ProgressedMethodArgs e)
        {
            // Kept outside the try so the finally block can release the server-side change file
            // whenever the request returned a result.
            GetChangesResult2 tableUpdates = null;
            OleDbConnection connection = recordset.Module.Connection;

            try
            {
                Module module = recordset.Module;
                Data.VerifyConnection(connection);

                if (e != null)
                    e.Label = string.Format("Downloading changes to {0}...", recordset.Name);

                // ToBinary keeps the DateTime Kind inside the long, and FromBinary below restores
                // it on the way back.
                long lastUpdated = recordset.LastUpdated.ToBinary();

                tableUpdates = server.BeginGetTableChanges4(
                    module.RemoteTablePrefix, recordset.Name, lastUpdated, updatePath);
                // An empty path means the server has nothing newer; this returns success without
                // touching LastUpdated.
                if (tableUpdates.path.Length == 0)
                    return true;

                string results = LANROTOR.Downloader.DownloadUri(
                    new Uri(tableUpdates.path), false, tableUpdates.size, e);
                // Trailing NUL characters are trimmed from the downloaded text; text that is empty
                // after trimming is treated as failure.
                results = results.TrimEnd(new char[] {(char) 0});
                if (results.Length == 0)
                    return false;

                StringCollection statements = SplitStatements(results);

                if (e != null)
                {
                    e.Label = string.Format("Applying changes to {0}...", recordset.Name);
                    e.ShowValue2 = true;
                    e.Value2 = 0;
                    e.Maximum2 = statements.Count;
                }

                OleDbCommand cmd = connection.CreateCommand();
                foreach (string stmt in statements)
                {
                    // Each downloaded statement carries a {0} placeholder that is filled here with
                    // the plain local table name.
                    cmd.CommandText = string.Format(stmt, recordset.Name);
                    try
                    {
                        // A statement that affects no rows is only logged and does not stop the
                        // run.
                        if (cmd.ExecuteNonQuery() == 0)
                        {
                            DebugLog.WriteLine("Updates.Download: 0 records updated!");
                            DebugLog.WriteLine("Command: " + DebugLog.CleanSQL(cmd.CommandText));
                        }
                    }
                    catch (OleDbException exc)
                    {
                        // This one native error number gets a message box for the user; every
                        // other OleDb error is only written to the debug log. Either way the
                        // download stops, and LastUpdated keeps its old value.
                        if (exc.Errors.Count >= 1 && exc.Errors[0].NativeError == -198839259)
                        {
                            MessageBox.Show("Lutheran Service Builder was unable to save changes to the table \"" + recordset.Name +
                                "\".\r\nIt may be that the database is in use, that it is marked read-only, or that you do\r\n" +
                                "not have enough priveleges in the data folder. Contact your administrator or RENVATRA's\r\ncustomer support: (800) 555-0100.",
                            "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            return false;
                        }

                        DebugLog.WriteLine("Updates.Download: " + exc.Message);
                        DebugLog.WriteLine("Command: " + DebugLog.CleanSQL(cmd.CommandText));                        
                        return false;
                    }
                    catch (Exception exc)
                    {
                        DebugLog.WriteLine("Updates.Download: " + exc.Message);
                        DebugLog.WriteLine("Command: " + DebugLog.CleanSQL(cmd.CommandText));
                        return false;
                    }
                     
                    if (e != null)
                        e.Value2++;
                }

                // The timestamp comes from the server result, not the local clock, and is set only
                // after every statement succeeded; any earlier failure returns first, so the same
                // range is fetched again next time.
                recordset.LastUpdated = DateTime.FromBinary(tableUpdates.lastUpdated);
                if (e != null)
                    e.ShowValue2 = false;
            }
            catch (Exception exc)
            {
                DebugLog.WriteLine("Updates.Download: " + exc.Message);
                return false;
            }
            finally
            {
                // Releases the server-side change file after success, failure, or an empty path
                // alike.
                if (tableUpdates != null)
                    server.EndGetTableChanges(tableUpdates.path);
            }

            return true;
        }

        /// <summary>
        /// Splits a script on semicolons that fall outside single quotes and keeps each semicolon
        /// with its statement. A doubled quote toggles the flag twice, so escaped quotes stay
        /// inside the literal.
        /// </summary>
        private static StringCollection SplitStatements(string value)
        {
            StringCollection results = new StringCollection();
            bool quote = false;
            int first = 0;
            for (int i = 0; i < value.Length; i++)
            {
                switch (value[i])
                {
                    case '\'':
                        if (quote) quote = false; else quote = true;
                        break;
                    case ';':
                        if (! quote)
                        {
                            // Empty pieces are skipped: "A;;B;" gives "A;" and "B;". Text after
                            // the last semicolon is never added, and leading whitespace stays
                            // attached to the next piece.
                            if (i > first)
                            {
                                results.Add(value.Substring(first, i + 1 - first));
                            }
                            first = i + 1;
                        }
                        break;
                }
            }
            return results;
        }

        /// <summary>
        /// Requests the full remote table rather than the changes since LastUpdated, and downloads
        /// it with -1 in place of the size that Download takes from the server result.
        /// </summary>
        public static bool DownloadAll(UpdateServices.UpdateServices server, 
            IUpdatableTable recordset, ProgressedMethodArgs e)
        {
            string path = null;
            try
            {
                path = server.BeginGetTableAll(recordset.Module.RemoteTablePrefix, recordset.Name);
                // An empty path is treated as nothing to download and reported as success.
                if (path.Length == 0)
                    return true;

                e.Label = "Downloading " + recordset.Name;
                string results = LANROTOR.Downloader.DownloadUri(new Uri(path), false, -1, e);
                if (results.Length == 0)
                    return false;
            }
            catch (Exception exc)
            {
                DebugLog.WriteLine(recordset.Name + ".Download: " + exc.Message);
                return false;
            }
            finally
            {
                // The server file is released only when a non-empty path was returned.
                if (path != null && path.Length > 0)
                    server.EndGetTableChanges(path);
            }

            return true;
        }
    }
}
