/*
 * Keeps a module's Properties table of name/value pairs with binary values in a DataSet loaded
 * through the module's connection, and writes edits back through an adapter whose commands come
 * from a command builder. Open must run before the indexer, HasChanges, Save, Revert or
 * ReadPropertyNames, since they all read the loaded table; Close drops that table again. Values
 * are byte arrays reached through the string indexer, and LastUpdated and DataVersion store UTF-8
 * text under fixed names and save it at once. A changed value raises PropertyChanged, and a
 * successful Save raises RecordsetUpdated.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;

using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Data.OleDb;

using RENVATRA.Recordsets;
using RENVATRA.Dialogs;

namespace LANROTOR.Recordsets
{
	public sealed class ModuleProperties : System.IDisposable, IUpdatableTable
	{
		protected DataSet dataSet;
		protected OleDbConnection connection;
		protected internal OleDbDataAdapter dataAdapter;
		protected OleDbCommandBuilder mCommandBuilder;

		private Module module;

		internal ModuleProperties(Module module)
		{
			this.module = module;
		}

		public bool Open()
		{
			int tries = 0;
			while(true)
			{
				try
				{
					this.dataSet = new DataSet();
					this.connection = this.module.Connection;
					this.dataAdapter = new OleDbDataAdapter("SELECT name, value FROM Properties", connection);
					// FillSchema with SchemaType.Source brings in the table's key, which Rows.Find
					// in GetProperty needs in order to look rows up by name.
					this.dataAdapter.FillSchema(this.dataSet, SchemaType.Source);
					this.dataAdapter.Fill(this.dataSet);
					this.mCommandBuilder = new OleDbCommandBuilder(dataAdapter);
					// Bracket quoting makes the generated INSERT, UPDATE and DELETE statements
					// wrap identifiers such as name and value.
					this.mCommandBuilder.QuotePrefix = "[";
					this.mCommandBuilder.QuoteSuffix = "]";
					return true;
				}
				catch(OleDbException ex)
				{
					int code = ex.Errors[0].NativeError;
					// For these two native error codes the whole setup is retried once when a
					// module is present. A second failure, or a failure with no module, is logged,
					// shown in an error box and ends the process. Any other OleDb error ends the
					// process the same way, with no retry.
					if(code == -524420377 || code == 0)
					{
						if(module != null && tries == 0)
						{
							tries++;
							continue;
						}

						RENVATRA.DebugLog.WriteLine("ModuleProperties.Open: unrecognized schema.");
						if(tries > 0)
						{
							RENVATRA.DebugLog.WriteLine("Failed to update schema.");
						}
						RENVATRA.DebugLog.WriteLine("Message: " + ex.Message);
						MessageBox.Show("The schema of the table 'Properties' is unrecognized.", "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
						System.Environment.Exit(Environment.ExitCode);
					}
					else
					{
						RENVATRA.DebugLog.WriteLine("ModuleProperties.Open: " + ex.Message);
						RENVATRA.DebugLog.WriteLine("(Unrecognized OleDbError: " + ex.Errors[0].NativeError + ")");
						MessageBox.Show("Lutheran Service Builder has encountered an unknown error while opening the table 'Properties'.", "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
						System.Environment.Exit(Environment.ExitCode);
					}
					return false;
				}
			}
		}

		public bool IsOpen
		{
			// The DataSet alone marks the open state, so after Close IsOpen is false.
			get{return !(this.dataSet == null);}
		}

		public void Close()
		{
			// Only the DataSet and adapter are released; the connection came from the module and
			// is left as it is.
			try
			{
				if(this.dataSet != null)
				{
					this.dataSet.Dispose();
					this.dataSet = null;
				}
				if(this.dataAdapter != null)
				{
					this.dataAdapter.Dispose();
					this.dataAdapter = null;
				}
			}
			catch(Exception e)
			{
				RENVATRA.DebugLog.WriteLine("ModuleProperties.Dispose: " + e.Message);
			}
		}

		public void Dispose()
		{
			this.Close();
		}

		public event RENVATRA.Recordsets.Record2FieldChangedEventHandler PropertyChanged;
		public event System.EventHandler RecordsetUpdated;
		protected internal void OnPropertyChanged(RENVATRA.Recordsets.Record2FieldChangedEventArgs e)
		{if(this.PropertyChanged != null) this.PropertyChanged(this, e);}
		protected internal void OnRecordsetUpdated(EventArgs e)
		{
			if(this.RecordsetUpdated != null)
				this.RecordsetUpdated(this, e);
		}

		public byte[] this[string name]
		{
			get
			{
				// A null name is treated as an empty name, and names are cut to 50 characters, so
				// two names that share their first 50 characters address the same row.
				if(name == null)
					name = "";
				if(name.Length > 50) 
				{
					name = name.Substring(0,50);
				}
				DataRow r = this.GetProperty(name);
				object o = r == null ? null : r["value"];
				// A missing row and a null value both read as an empty array, never null.
				if(o == null || o == DBNull.Value)
					return new byte[0];
				else
					return (byte[])o;
			}
			set
			{
				if(name == null)
					name = "";
				if(name.Length > 50) name = name.Substring(0,50);
				// Writing a value equal to the current one does nothing: no row is added and no
				// PropertyChanged is raised, so Save later finds nothing to write.
				if(RENVATRA.Data.CompareBinary(this[name], value))
					return;

				DataRow r = this.GetProperty(name);
				// An unknown name adds a new row, which Save later sends as an insert.
				if(r == null)
				{
					r = this.dataSet.Tables[0].NewRow();
					r["name"] = name;
					this.dataSet.Tables[0].Rows.Add(r);
				}
				r["value"] = value;
				this.OnPropertyChanged(new RENVATRA.Recordsets.Record2FieldChangedEventArgs(name));
			}
		}

		public bool HasChanges
		{
			get
			{
				// GetChanges returns null when no row has been added, modified or deleted since
				// the last load or accepted update.
				DataTable tbl = this.dataSet.Tables[0].GetChanges();
				return !(tbl == null);
			}
		}

		public void Save()
		{
			if(!this.HasChanges)
				return;
			try
			{
				// Update writes each pending row and accepts it, so afterward HasChanges is false;
				// RecordsetUpdated fires only when this call returns without an exception.
				this.dataAdapter.Update(this.dataSet.Tables[0]);
				OnRecordsetUpdated(EventArgs.Empty);
			}
			catch(DBConcurrencyException ex)
			{
				RENVATRA.DebugLog.WriteLine("Properties.Save: " + ex.Message);
			}
			catch(OleDbException ex)
			{
				// One specific native error is shown in the exception dialog and any other OleDb
				// error in a message box; in both cases the changes remain pending.
				if(ex.Errors.Count >= 1 && ex.Errors[0].NativeError == -198839259)
				{	//-198839259
					using(RENVATRA.Dialogs.ExceptionDialog dlg = new RENVATRA.Dialogs.ExceptionDialog(ex, true, ""))
					{
						dlg.LabelText = "Lutheran Service Builder was unable to save changes to the table \"" + this.Name + "\"." 
							+ "It may be that the database is in use, that it is marked read-only, or that you do not have " 
							+ "enough priveleges in the data folder. Contact your administrator or RENVATRA's customer support: (800) 555-0100.";
						dlg.ShowDialog();
					}
					return;
				}
				MessageBox.Show("Properties could not be modified:\n" + ex.Message, "Unable to Save Changes", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		public void Revert()
		{
			// Rolls every row back to its state at the last load or successful Save, and drops
			// rows added since then.
			this.dataSet.Tables[0].RejectChanges();
		}

		private DataRow GetProperty(string name)
		{
			DataRow r = null;
			try
			{
				// Any lookup failure is logged and yields null, which the indexer treats the same
				// as a missing property.
				r = this.dataSet.Tables[0].Rows.Find(name);
			}
			catch(Exception e)
			{
				RENVATRA.DebugLog.WriteLine("Properties.GetProperty: " + e.Message);
			}
			return r;
		}

		public StringCollection ReadPropertyNames()
		{
			StringCollection list = new StringCollection();
			// Lists every row's name in table order, including rows added since the last Save.
			foreach(DataRow r in this.dataSet.Tables[0].Rows)
				list.Add((string)r["name"]);
			return list;
		}

		public event RENVATRA.Recordsets.Record2ProgressEventHandler OpenProgress;

		#region Implementation... ????
		public System.Data.OleDb.OleDbConnection Connection{get{return this.connection;}}
		#endregion
		
		public DateTime LastUpdated
		{
			get
			{
				// The timestamp is stored under the name "Properties" as the UTF-8 digits of
				// DateTime.ToBinary, which keeps the Kind along with the ticks. Text that does not
				// parse as a long, including an empty value, gives a DateTime of zero ticks.
				byte[] buffer = this["Properties"];
				string str = System.Text.Encoding.UTF8.GetString(buffer);
				long l;
				if(System.Int64.TryParse(str, out l))
					return DateTime.FromBinary(l);
				return new DateTime(0);
			}
			set
			{
				string str = value.ToBinary().ToString();
				byte[] buffer = System.Text.Encoding.UTF8.GetBytes(str);
				this["Properties"] = buffer;
				// Each assignment is saved at once, together with any other pending property
				// edits.
				this.Save();
			}
		}

		public string DataVersion
		{
			get
			{
				byte[] buffer = this["Version"];
				string s = System.Text.Encoding.UTF8.GetString(buffer);
				if(s.Length == 0)
					return "1.1";  //pre-1.2 modules did not have this property; they should get the default;
				return s;
			}
			set
			{
				// Assigning an empty string stores an empty value, which the getter then reads
				// back as "1.1".
				byte[] buffer = System.Text.Encoding.UTF8.GetBytes(value);
				this["Version"] = buffer;
				this.Save();
			}
		}

		public Module Module{get{return this.module;}}

		#region Implementation of IUpdatableTable
		public string Name
		{
			get{return "Properties";}
		}

		public RENVATRA.DataChanges GetTableChanges(System.Data.SqlClient.SqlConnection connection, string sqlTableName, bool quick, RENVATRA.ProgressedMethodArgs e)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		int IRecordset.Count
		{
			get{throw new Exception("The method or operation is not implemented.");}
		}

		IRecord IRecordset.Append()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		bool IRecordset.HasStaticCategories
		{
			get{throw new Exception("The method or operation is not implemented.");}
		}

		bool IRecordset.Add(IRecord record)
		{
			throw new Exception("The method or operation is not implemented.");
			
		}

		Type IRecordset.GetRecordType()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		IRecord IRecordset.this[int index]
		{
			get{throw new Exception("The method or operation is not implemented.");}
		}

		bool IRecordset.SuspendReorder
		{
			get{return false;}
			set{}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			throw new Exception("The method or operation is not implemented.");
		}
		#endregion
	}
}
