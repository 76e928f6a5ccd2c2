/*
 * Generic base for a module's database tables: it binds Recordset2 to the module's connection,
 * user name and read-only flag. It keeps records ordered by a one-based order field and forwards
 * record operations to the IRecordset and IUpdatableTable interfaces. Open shows an error dialog
 * and ends the process when opening throws. A schema upgrade that adds the modified2 or created2
 * column converts the stored timestamps under a progress dialog. Reorder shifts order values,
 * re-sorts and renumbers, and SuspendReorder can defer that work. Services is a concrete table
 * sorted by date, followed by event-argument types for service elements and package changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Text;
using RENVATRA;
using RENVATRA.Dialogs;
using RENVATRA.Recordsets;
using LANROTOR.Recordsets;

namespace LANROTOR.Recordsets
{
    /// <summary>
    /// RecordT and RecordsetT name each other's concrete types, so records and their table stay
    /// strongly typed in both directions.
    /// </summary>
    public abstract class ModuleRecordset<RecordT, RecordsetT, ModuleT> : Recordset2<RecordT, RecordsetT>, IUpdatableTable, IRecordset
        where RecordT : ModuleRecord<RecordT, RecordsetT, ModuleT>, new()
        where RecordsetT : ModuleRecordset<RecordT, RecordsetT, ModuleT>
        where ModuleT : Module
    {
        #region Fields

        private readonly ModuleT module;
        /// <summary>
        /// While true, Reorder only writes the new order value and leaves the other records
        /// untouched; see SuspendReorder.
        /// </summary>
        private bool suspendReorder = false;

        #endregion

        #region Constructors

        /// <summary>
        /// By default rows are read sorted by the order column, so the list starts in the order
        /// Reorder maintains.
        /// </summary>
        protected ModuleRecordset(ModuleT module, string[] fieldsOnInit, string tableName)
            : this(module, fieldsOnInit, tableName, " ORDER BY [order] ASC") { }

        /// <summary>
        /// The module must not be null: its user name and read-only flag are read before the field
        /// is set.
        /// </summary>
        protected ModuleRecordset(ModuleT module, string[] fieldsOnInit, string tableName, string orderBy)
            : base(fieldsOnInit, tableName, module.Username, orderBy, module.IsReadOnly)
        {
            this.module = module;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns whatever the base Open returns for the module's connection. If it throws, a
        /// dialog is shown and the process exits with code -1, so false comes back only when the
        /// base returns it without throwing.
        /// </summary>
        public bool Open()
        {
            bool opened;

            try { opened = this.Open(module.Connection); }
            catch (Exception exception)
            {
                opened = false;
                // The dialog is given the CustomerNumber value from the Program section of the ini
                // file, with an empty default.
                using (ExceptionDialog ed = new ExceptionDialog(exception, false, Globals.Ini.GetString("Program", "CustomerNumber", "")))
                {
                    ed.LabelText = "Lutheran Service Builder was unable to open the table \"" + Name + "\"." +
                            "It may be that the database is in use, that it is marked read-only, or that you do not have enough " +
                            "priveleges in the data folder. Contact your administrator or RENVATRA's customer support: (555) 010-0100.";

                    ed.ShowDialog();
                    System.Environment.Exit(-1);
                }
            }

            return opened;
        }

        protected override void OnDataSchemaChanged(DataSchemaChangedEventArgs e)
        {
            // Only the addition of the two new timestamp columns starts a conversion; the string
            // passed to ShowDialog names the old column and arrives in the worker as e.Argument.
            if (e.type == DataSchemaChangeType.AddColumn)
            {
                if (e.columnName.Equals("modified2"))
                {
                    using (ProgressDialog pd = new ProgressDialog(true))
                    {
                        pd.Text = "Lutheran Service Builder";
                        pd.Label = "Updating " + this.Name + "...";
                        pd.DoWork += new ProgressedMethod(progress_DoConvertTimestamps);
                        pd.ShowDialog("modified");
                    }
                }

                if (e.columnName.Equals("created2"))
                {
                    using (ProgressDialog pd = new ProgressDialog(true))
                    {
                        pd.Text = "Lutheran Service Builder";
                        pd.Label = "Updating " + this.Name + "...";
                        pd.DoWork += new ProgressedMethod(progress_DoConvertTimestamps);
                        pd.ShowDialog("created");
                    }
                }
            }

            base.OnDataSchemaChanged(e);
        }

        /// <summary>
        /// Copies every row's old timestamp column into the matching column with suffix 2. The
        /// double is rounded to a long tick count (Convert.ToInt64 rounds, it does not truncate)
        /// and written as the 8 bytes from BitConverter in machine byte order. Progress runs from 0
        /// up to the row count; the first exception is logged and ends the loop, leaving rows
        /// already updated as they are.
        /// </summary>
        private void progress_DoConvertTimestamps(object sender, ProgressedMethodArgs e)
        {
            e.Maximum = Data.GetTableCount(this.Connection, this.Name);
            e.Value = 0;

            OleDbCommand select = null;
            OleDbDataReader reader = null;
            OleDbCommand update = null;

            try
            {
                select = this.Connection.CreateCommand();
                select.CommandText = "SELECT [id], [" + (string)e.Argument + "] FROM [" + this.Name + "]";
                reader = select.ExecuteReader();

                // One update command is reused for every row, with only its text replaced each
                // time.
                update = this.Connection.CreateCommand();
                while (reader.Read())
                {
                    System.Guid id = reader.GetGuid(0);
                    long ticks = Convert.ToInt64(reader.GetDouble(1));
                    update.CommandText = "UPDATE [" + this.Name + "] SET [" + (string)e.Argument +
                            "2]=" + Data.FormatSQLValue(BitConverter.GetBytes(ticks)) +
                            " WHERE (([id]=" + Data.FormatSQLValue(id, typeof(Guid), 0, true) + "))";
                    update.ExecuteNonQuery();
                    e.Value++;
                }
            }
            catch (Exception exception)
            {
                DebugLog.WriteLine("Unable to convert [" + (string)e.Argument + "] in " + this.Name + ": " + exception.Message);
            }
            finally
            {
                // The reader is closed before the commands are disposed, and the cleanup runs on
                // success and on failure.
                if (reader != null)
                {
                    if (!reader.IsClosed) reader.Close();
                    reader.Dispose();
                }
                if (select != null) select.Dispose();
                if (update != null) update.Dispose();
            }
        }

        protected override bool HandleSchemaException(int nativeError)
        {
            // For this one native error code, a Normal-mode module other than UserModule returns
            // false at once; every other case is left to the base class.
            if (nativeError == -524420377 && this.module.OpenMode == ModuleOpenMode.Normal && !(module is UserModule))
            {
                return false;
            }

            return base.HandleSchemaException(nativeError);
        }

        public ModuleT Module { get { return this.module; } }

        /// <summary>
        /// Stored in the module's properties under the table name, as the UTF-8 decimal text of
        /// DateTime.ToBinary. A missing module or text that does not parse gives DateTime at tick
        /// 0.
        /// </summary>
        public DateTime LastUpdated
        {
            get
            {
                if (module != null)
                {
                    byte[] data = module.Properties[Name];
                    string s = Encoding.UTF8.GetString(data);
                    long l;
                    if (long.TryParse(s, out l))
                    {
                        return DateTime.FromBinary(l);
                    }
                    else
                    {
                        return new DateTime(0);
                    }
                }
                return new DateTime(0);
            }
            set
            {
                if (module == null) return;
                // The setter saves the module properties immediately, so each assignment persists
                // on its own.
                string s = value.ToBinary().ToString();
                byte[] data = Encoding.UTF8.GetBytes(s);
                module.Properties[Name] = data;
                module.Properties.Save();
            }
        }

        /// <summary>
        /// With quick set, the comparison is delegated wholesale to Data.GetTableChanges. Otherwise
        /// both tables are loaded into DataTables and compared row by row, and both are disposed
        /// even when loading or comparing throws.
        /// </summary>
        public DataChanges GetTableChanges(SqlConnection connection, string sqlTableName, bool quick, ProgressedMethodArgs e)
        {
            if (quick) return Data.GetTableChanges(this.Connection, this.Name, connection, sqlTableName, e);

            DataTable accessTable = null;
            DataTable sqlTable = null;

            try
            {
                e.Label = String.Format("Opening {0}...", this.Name);
                e.LogWriteLine(e.Label);
                accessTable = Data.OpenTable(this.Connection, this.Name, e);
                e.Label = String.Format("Opening {0}...", sqlTableName);
                sqlTable = Data.OpenTable(connection, sqlTableName, e);
                e.Label = String.Format("Getting changes to {0}...", this.Name);
                e.LogWriteLine(e.Label);
                return Data.GetChangesThorough(accessTable, sqlTable, e);
            }
            finally
            {
                if (accessTable != null) accessTable.Dispose();
                if (sqlTable != null) sqlTable.Dispose();
            }
        }

        /// <summary>
        /// A record of another type is refused with false rather than a cast exception.
        /// </summary>
        bool IRecordset.Add(IRecord record)
        {
            return record is RecordT ? this.Add((RecordT)record) : false;
        }

        Module IUpdatableTable.Module { get { return this.Module; } }

        public virtual bool HasStaticCategories { get { return true; } }

        #endregion

        #region Add Methods

        /// <summary>
        /// The record is initialised as new before Add, so it already holds its defaults when
        /// OnRecord2Added numbers it.
        /// </summary>
        public RecordT Append()
        {
            RecordT record = new RecordT();
            record.InitializeNew();
            this.Add(record);
            return record;
        }

        IRecord IRecordset.Append()
        {
            return this.Append();
        }

        IRecord IRecordset.this[int index]
        {
            get { return this[index]; }
        }

        /// <summary>
        /// An added record takes Count, its one-based slot at the end, matching the numbering
        /// from 1 that Reorder uses.
        /// </summary>
        protected override void OnRecord2Added(Record2EventArgs e)
        {
            // The cast goes through object because the base record type cannot be converted
            // straight to the type parameter; a record of another type throws
            // InvalidCastException.
            RecordT record = (RecordT)(object)e.Record2;
            // Set its 'order' to the last in the list.
            record.SetOrderInternal(this.Count);
            base.OnRecord2Added(e);
        }

        #endregion

        #region Other

        /// <summary>
        /// Setting it back to false sorts the list by order but does not renumber, so gaps or
        /// duplicate values set while suspended remain.
        /// </summary>
        public bool SuspendReorder
        {
            get { return this.suspendReorder; }
            set
            {
                if (this.suspendReorder != value)
                {
                    this.suspendReorder = value;
                    if (!value) this.SortList();
                }
            }
        }

        /// <summary>
        /// newOrder names the slot the record is placed before. Moving order 2 to 5 in 1 to 5:
        /// newOrder becomes 4, and orders 1, 2, 3, 4, 5 turn into 1, 4, 2, 3, 5, so the record
        /// lands after the old 4th. Moving order 4 to 2 gives 1, 3, 4, 2, 5. The list is then
        /// sorted and renumbered 1 to n, and Reordered is raised.
        /// </summary>
        protected internal virtual void Reorder(RecordT record, int oldOrder, int newOrder)
        {
            if (this.suspendReorder)
            {
                record.SetOrderInternal(newOrder);
            }
            else
            {
                Collection<RecordT> list = GetReorderField(record);
                // Taking the record out of its old slot moves every later slot up by one, so a
                // downward target drops by one.
                if (newOrder > oldOrder) newOrder--;
                for (int i = 0; i < list.Count; i++)
                {
                    RecordT element = list[i];
                    int o = element.order;
                    // Records outside the span between the old and new slot keep their order.
                    if (o < oldOrder && o < newOrder) continue;
                    if (o > oldOrder && o > newOrder) continue;
                    if (o == oldOrder) o = newOrder;
                    else if (o > oldOrder) o--;
                    else if (o >= newOrder) o++;
                    list[i].SetOrderInternal(o);
                }
                SortList();
                // The list is fetched again after sorting, so the renumbering follows the sorted
                // order.
                list = GetReorderField(record);
                for (int i = 0; i < list.Count; i++)
                {
                    RecordT element = list[i];
                    list[i].SetOrderInternal(i + 1);
                }
                OnReordered(System.EventArgs.Empty);
            }
        }

        public event EventHandler Reordered;
        protected virtual void OnReordered(EventArgs e)
        {
            if (this.Reordered != null) this.Reordered(this, e);
        }

        /// <summary>
        /// Can be overridden to renumber only a subset; SortList still sorts the whole list.
        /// </summary>
        protected virtual Collection<RecordT> GetReorderField(RecordT record)
        {
            return this.List;
        }

        /// <summary>
        /// Stable insertion sort on order. Each element whose order is not above its predecessor's
        /// moves in front of the first earlier element with a larger order. Example: orders 1, 3, 2
        /// become 1, 2, 3; an element equal to its predecessor finds no larger one and stays put.
        /// </summary>
        protected void SortList()
        {
            RecordT record;
            int j;
            for (int i = 1; i < Count; i++)
            {
                record = this.List[i];
                if (record.order <= this.List[i - 1].order)
                {
                    for (j = 0; j < i; j++)
                    {
                        RecordT r = this.List[j];
                        if (r.order > record.order) break;
                    }
                    this.List.RemoveAt(i);
                    this.List.Insert(j, record);
                }
            }
        }

        #endregion
        #region Implementations

        /// <summary>
        /// Forwards the interface event to the base OpenProgress event, so handlers attach to one
        /// event.
        /// </summary>
        event Record2ProgressEventHandler IUpdatableTable.OpenProgress
        {
            add { this.OpenProgress += value; }
            remove { this.OpenProgress -= value; }
        }

        OleDbConnection IUpdatableTable.Connection { get { return this.Connection; } }

        string IRecordset.Name { get { return this.Name; } }

        Type IRecordset.GetRecordType() { return this.GetRecordType(); }

        void IRecordset.Close() { this.Close(); }

        bool IRecordset.IsOpen { get { return this.IsOpen; } }

        bool IRecordset.HasChanges { get { return this.HasChanges; } }

        int IRecordset.Count { get { return this.Count; } }

        void IRecordset.Revert() { this.Revert(); }

        #endregion
    }

    /// <summary>
    /// Services are read newest first by date, with the listed columns loaded when the table opens.
    /// </summary>
    public sealed class Services : ModuleRecordset<Service, Services, UserModule>
    {
        public Services(UserModule user)
            : base(user, new string[] { "name", "date", "uncheckedTimes", "times", "holidayID", "locationID", "reported" }, "Services", " ORDER BY [date] DESC")
        {
        }

        /// <summary>
        /// The record's OnSaving runs before the base writes it, so changes made there are saved
        /// too.
        /// </summary>
        protected internal override bool Save(Service record, long timestamp)
        {
            record.OnSaving();
            return base.Save(record, timestamp);
        }

        protected override bool IsPlacedOnImport
        {
            get { return true; }
        }

        /// <summary>
        /// Linear scan in the recordset's current order. A null location matches services whose
        /// locationID is Guid.Empty; month uses DateTime.Month numbering, 1 to 12.
        /// </summary>
        public Collection<Service> Select(Location location, int month, int year)
        {
            Collection<Service> serviceCollection = new Collection<Service>();
            Guid l = location == null ? Guid.Empty : location.id;
            DateTime date;
            for (int i = 0; i < this.Count; i++)
            {
                Service srv = this[i];
                date = srv.date;
                if (srv.locationID.Equals(l))
                {
                    if (date.Year.Equals(year))
                    {
                        if (date.Month.Equals(month))
                        {
                            serviceCollection.Add(srv);
                        }
                    }
                }
            }
            return serviceCollection;
        }
    }

    public class ServiceElementEventArgs : EventArgs
    {
        private ServiceElement element = null;

        public ServiceElement ServiceElement { get { return element; } }

        public ServiceElementEventArgs(ServiceElement element)
        {
            this.element = element;
        }
    }

    public class PackageCancelEventArgs : EventArgs
    {
        private Package oldPackage;
        private Package newPackage;

        /// <summary>
        /// A public field, so handlers can change it after construction; its initial value comes
        /// from the constructor.
        /// </summary>
        public bool Cancel;

        public PackageCancelEventArgs(Package oldPackage, Package newPackage, bool cancel)
        {
            this.oldPackage = oldPackage;
            this.newPackage = newPackage;
            this.Cancel = cancel;
        }

        public Package OldPackage { get { return oldPackage; } }

        public Package NewPackage { get { return newPackage; } }
    }

    public sealed class ElementPackageCancelEventArgs : PackageCancelEventArgs
    {
        private ServiceElement element;

        public ServiceElement ServiceElement { get { return element; } }

        /// <summary>
        /// Copies both packages and the Cancel flag from e; later changes to Cancel on this object
        /// do not reach e.
        /// </summary>
        public ElementPackageCancelEventArgs(ServiceElement element, PackageCancelEventArgs e)
            : base(e.OldPackage, e.NewPackage, e.Cancel)
        {
            this.element = element;
        }
    }
}
