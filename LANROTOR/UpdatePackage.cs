/*
 * Builds one query that asks an update service which tables have changed since their last local
 * update, pairs each returned count with its local table, and then downloads the rows for every
 * table that has changes. Callers queue module and system requests first, then call GetChanges,
 * then DownloadUpdates. The pairing is by position: the i-th entry of the service's tableChanges
 * goes with the i-th table recorded while requests were queued. RecordsetChangeLog applies a
 * single SQL change by first writing a row to a change-log table and then running the command, and
 * it deletes that row again if the command fails. UpdateError holds a message for the user
 * together with extra details.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Windows.Forms;
using RENVATRA;
using LANROTOR.Recordsets;
using LANROTOR.UpdateServices;
using EventLogEntryType = System.Diagnostics.EventLogEntryType;

namespace LANROTOR {
	public sealed class UpdatePackage : IDisposable {
		private LANROTOR.UpdateServices.UpdateServices server;
		private LANROTOR.UpdateServices.UpdatePath updatePath;
		/// <summary>
		/// Holds one entry per added module, plus a single shared SYSTEM entry that
		/// AddSystemChangesRequest creates the first time it is needed.
		/// </summary>
		private Collection<ModuleChangesRequest> changesRequestQueue = new Collection<ModuleChangesRequest>();
		public Uri patch;
		public bool patchIsUpgrade;
		public string patchDetails = "";
		public long patchSize;
		public bool success = true;
		public Collection<RecordsetChanges> changes = new Collection<RecordsetChanges>();
		public Collection<UpdateError> errors = new Collection<UpdateError>();
		public ModuleDescription[] newModules = new ModuleDescription[0];
		/// <summary>
		/// Filled in the order tables are added; GetChanges matches index i here with
		/// response.tableChanges[i].
		/// </summary>
		private Collection<IUpdatableTable> recordsetsOfTableChangeRequests = new Collection<IUpdatableTable>();

		public UpdatePackage() {
			server = new LANROTOR.UpdateServices.UpdateServices();
		}

		#region IDisposable Members

		public void Dispose() {
			if (server != null) server.Dispose();
		}

		#endregion

		public LANROTOR.UpdateServices.UpdateServices Server { get { return server; } }
		public bool hasPatch { get { return patch != null; } }
		/// <summary>
		/// Sums inserts, updates and deletes over every table in changes.
		/// </summary>
		public int totalRecordChanges { get {
			int i = 0;
			foreach (RecordsetChanges c in changes) i += c.total;
			return i;
		} }
		public int totalUpdateSize { get {
			int i = 0;
			foreach (RecordsetChanges c in changes) i += c.sizeOfUpdate;
			return i;
		} }

		public void AddModuleChangesRequest(Module module) {
			IUpdatableTable[] recordsets = module.GetUpdatableTables();
			ModuleChangesRequest request = new ModuleChangesRequest();
			// The module's class name is sent in upper case; for example, a class named Foo is
			// sent as FOO.
			request.type = module.GetType().Name.ToUpper();
			request.guid = module.ID.ToByteArray();
			request.tables = new TableChangesRequest[recordsets.Length];
			for (int i = 0; i < recordsets.Length; i++) {
				request.tables[i] = GetTableChangesRequest(recordsets[i]);
				recordsetsOfTableChangeRequests.Add(recordsets[i]);
			}
			changesRequestQueue.Add(request);
		}
		/// <summary>
		/// Reuses the existing SYSTEM entry if there is one and grows its table array by copying;
		/// for example, two tables become a new array of three with the new request last.
		/// </summary>
		public void AddSystemChangesRequest(IUpdatableTable recordset) {
			ModuleChangesRequest request = null;
			foreach (ModuleChangesRequest r in changesRequestQueue) {
				if (r.type == "SYSTEM") {
					request = r;
					break;
				}
			}
			if (request == null) {
				request = new ModuleChangesRequest();
				request.type = "SYSTEM";
				// The SYSTEM entry carries an empty guid where module entries carry the module ID.
				request.guid = new byte[0];
				request.tables = new TableChangesRequest[0];
				changesRequestQueue.Add(request);
			}
			TableChangesRequest[] tableRequests = new TableChangesRequest[request.tables.Length + 1];
			request.tables.CopyTo(tableRequests, 0);
			tableRequests[tableRequests.Length-1] = GetTableChangesRequest(recordset);
			request.tables = tableRequests;
			recordsetsOfTableChangeRequests.Add(recordset);
		}
		private TableChangesRequest GetTableChangesRequest(IUpdatableTable recordset) {
			TableChangesRequest tableRequest = new TableChangesRequest();
			tableRequest.tableName = recordset.Name;
			// ToBinary packs the DateTime, including its Kind, into a long that the service can
			// compare.
			tableRequest.lastModified = recordset.LastUpdated.ToBinary();
			return tableRequest;
		}
		public void GetChanges(UpdatePath updatePath) {
			this.updatePath = updatePath;
			ModuleChangesRequest[] changesRequestArray;
			QueryChangesResult response;
			try {
				changesRequestArray = new ModuleChangesRequest[changesRequestQueue.Count];
				changesRequestQueue.CopyTo(changesRequestArray, 0);
				response = Server.QueryChanges3(changesRequestArray, updatePath);
				// The service returns plain strings, so the same text is used as both the user
				// message and the more-information field.
				foreach (string error in response.errors) errors.Add(new UpdateError(error, error));
				newModules = response.newModules;
				// If the counts differ, changes stays empty and DownloadUpdates has nothing to do,
				// while errors and newModules keep the values already copied from the response.
				if (response.tableChanges.Length != recordsetsOfTableChangeRequests.Count) {
					DebugLog.WriteLine("UpdatePackage.GetChanges: tableChanges.Length != recordsets.Count");
					return;
				}
				for (int i = 0; i < response.tableChanges.Length; i++)
					changes.Add(new RecordsetChanges(recordsetsOfTableChangeRequests[i], response.tableChanges[i]));
			} catch (WebException x) {
				StringBuilder sb = new StringBuilder();
				sb.Append("UpdatePackage.GetChanges: ");
				// Walks down the chain of inner exceptions so the root cause is also logged.
				for (Exception xx = x; xx != null; xx = xx.InnerException) sb.AppendLine(xx.Message);
				sb.AppendLine(x.StackTrace);
				if (x.TargetSite != null) sb.AppendLine("TargetSite: " + x.TargetSite.Name);
				sb.AppendLine("Status: " + x.Status.ToString());
				foreach (object o in x.Data) sb.AppendLine("Data: " + o.ToString());
				DebugLog.WriteLine(sb.ToString());
			} catch (Exception x) {
				DebugLog.WriteLine("UpdatePackage.GetChanges: " + x.Message);
			}
		}
		/// <summary>
		/// The progress maximum is the number of tables. Tables with no changes are skipped but
		/// still move the progress on. The first failed download returns Error, and a user cancel
		/// is checked after each table.
		/// </summary>
		public DownloadSuccess DownloadUpdates(ProgressedMethodArgs e) {
			try {
				if (e != null) {
					e.Maximum = changes.Count;
					e.Value = 0;
				}
				foreach (RecordsetChanges c in changes) {
					if (c.total > 0 && !Updates.Download(Server, updatePath, c.recordset, e))
						return DownloadSuccess.Error;
					if (e != null) {
						e.Value++;
						if (e.UserCancelled) return DownloadSuccess.UserCancelled;
					}
				}
			} catch (Exception x) {
				DebugLog.WriteLine("Preferences.DownloadUpdatesUpdates: " + x.Message);
				DebugLog.WriteLine(x.StackTrace);
				return DownloadSuccess.Error;
			}
			return DownloadSuccess.OK;
		}
	}

  public sealed class RecordsetChanges : TableChanges {
    public LANROTOR.Recordsets.IUpdatableTable recordset;
    public string group;
    /// <summary>
    /// Copies the change counts from the service result; the other constructor takes group from the
    /// owning module's name.
    /// </summary>
    public RecordsetChanges(LANROTOR.Recordsets.IUpdatableTable recordset, TableChanges changes) : this(recordset) {
      this.inserts = changes.inserts;
      this.updates = changes.updates;
      this.deletes = changes.deletes;
      this.sizeOfUpdate = changes.sizeOfUpdate;
    }
    public RecordsetChanges(LANROTOR.Recordsets.IUpdatableTable recordset) {
      this.recordset = recordset;
      this.group = recordset.Module.Name;
    }
    public int total { get { return inserts + updates + deletes; } }
  }

	#region RecordsetChangeLog
	public sealed class RecordsetChangeLog {
    protected readonly object value;
    protected readonly string remoteChangeLog;
    protected readonly string tableName;
		public readonly long timestamp;

    public RecordsetChangeLog(LANROTOR.Recordsets.IUpdatableTable recordset, DateTime timestamp) {
      this.value = recordset;
      // The change-log table name is the module's remote table prefix with a fixed suffix added.
      this.remoteChangeLog = recordset.Module.RemoteTablePrefix + "_ChangeLog2";
      this.tableName = recordset.Name;
      this.timestamp = timestamp.ToBinary();
    }
    public RecordsetChangeLog(LANROTOR.Recordsets.ModuleProperties properties, DateTime timestamp) {
      this.value = properties;
      this.remoteChangeLog = properties.Module.RemoteTablePrefix + "_ChangeLog2";
      this.tableName = "Properties";
			this.timestamp = timestamp.ToBinary();
		}
		/// <summary>
		/// Execute the change and update the changelog if successful.
		/// </summary>
    public bool ApplyUpdate(SqlConnection connection, string sqlTableName, Guid rowID, UpdateType type, string commandText, ProgressedMethodArgs e) {
			// An empty command counts as success, and nothing is written to the log.
			if (commandText.Length == 0) return true;
			// Generate new change ID (do not reuse ID-- we need to check if this change is new)
			Guid id = Guid.NewGuid();
			SqlCommand command = null;
			try {
				command = connection.CreateCommand();
				command.CommandText = string.Format(
					"INSERT INTO [{0}] ([id], [table], [updated], [scope], [row], [action], [sql]) VALUES (@id, @table, @updated, @scope, @row, @action, @sql);",
					remoteChangeLog);
				command.Parameters.AddWithValue("@id", id);
				command.Parameters.AddWithValue("@table", tableName);
				command.Parameters.AddWithValue("@updated", timestamp);
				// Scope is always written as 0 by this code.
				command.Parameters.AddWithValue("@scope", 0);
				command.Parameters.AddWithValue("@row", rowID);
				command.Parameters.AddWithValue("@action", type.ToString());
				// The SQL is stored as UTF-8 bytes rather than as text.
				command.Parameters.AddWithValue("@sql", Encoding.UTF8.GetBytes(commandText));
				command.ExecuteNonQuery();
			} catch (Exception x) {
				// Failure paths log through e, so callers must pass a non-null e.
				e.LogWriteLine("Failed to post changes to '" + remoteChangeLog + "'");
				DebugLog.WriteLine("RecordsetChangeLog.ApplyUpdate.Post: " + x.Message);
				DebugLog.Write("CommandText: " + DebugLog.CleanSQL(command.CommandText));
				DebugLog.WriteLine(x.StackTrace);
				return false;
			} finally {
				if (command != null) command.Dispose();
			}

			// Because the log row is written before the command runs, a failed command has its row
			// deleted by id. If that delete succeeds, the method still returns true.
			if (!AttemptExecute(connection, sqlTableName, commandText)) {
				e.LogWriteLine("Failed to execute update command on '" + sqlTableName + "'");
				try {
					command = connection.CreateCommand();
					command.CommandText = string.Format("DELETE FROM [{0}] WHERE ([id]='{1}');", remoteChangeLog, id);
					command.ExecuteNonQuery();
				} catch (Exception x) {
					e.LogWriteLine("Unable to remove failed change from ChangeLog.");
					DebugLog.WriteLine("RecordsetChangeLog.ApplyUpdate.RemoveID: " + x.Message);
					DebugLog.Write("CommandText: " + DebugLog.CleanSQL(command.CommandText));
					DebugLog.WriteLine(x.StackTrace);
					return false;
				} finally {
					if (command != null) command.Dispose();
				}
			}
			return true;
		}

    private bool AttemptExecute(SqlConnection connection, string sqlTableName, string text) {
			SqlCommand command = null;
      try {
        command = connection.CreateCommand();
        // The text is a format template. {0} becomes the table name, and after Format the "{guid
        // {" and "}}" markers become single quotes. For example, "[id]={{guid {{abc}}}}" turns
        // into "{guid {abc}}" and then into "'abc'".
        command.CommandText = string.Format(text, sqlTableName).Replace("{guid {", "'").Replace("}}", "'");
				// A statement that affects zero rows is treated as a failure, in the same way as
				// an exception.
				if (command.ExecuteNonQuery() == 0) throw new Exception("No rows affected");
      } catch (Exception x) {
				DebugLog.WriteLine("RecordsetChangeLog.AttemptExecute: " + x.Message);
        DebugLog.WriteLine("CommandText: " + DebugLog.CleanSQL(text));
				return false;
      } finally {
				if (command != null) command.Dispose();
			}
      return true;
    }
  }
  #endregion

	public struct UpdateError {
		public string userMessage;
		public string moreInformation;
		public UpdateError(string message, string information) {
			userMessage = message;
			moreInformation = information;
		}
	}
}
