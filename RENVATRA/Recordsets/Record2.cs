using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace RENVATRA.Recordsets
{
    /// <summary>
    /// Base for typed records whose values live in a Record2Field array that runs parallel to the
    /// schema array, so index i in fields always describes schema[i]; RecordT must be the concrete
    /// derived type, because the base casts this to RecordT when it hands itself to the recordset.
    /// </summary>
    public abstract class Record2<RecordT, RecordsetT> : GlobalizedObject where RecordT : Record2<RecordT, RecordsetT>, new()
                                                                           where RecordsetT : Recordset2<RecordT, RecordsetT>
    {
        #region fields

        /// <summary>
        /// Both flags are cleared by AcceptChanges; in the code shown they are only read through
        /// IsAdded and IsDeleted.
        /// </summary>
        internal bool _isAdded;
        internal bool _isDeleted;
        /// <summary>
        /// Null means the record is detached: Save and Delete do nothing, and unloaded fields are
        /// never fetched from the database.
        /// </summary>
        internal RecordsetT recordset = null;
        protected internal Record2Field[] fields;
        public object Tag;

        #endregion fields

        #region "events"

        public event EventHandler Deleted;
        public event Record2FieldChangedEventHandler AfterFieldChanged;
        public event EventHandler Reloaded;

        #endregion "events"

        #region "constructors"

        public Record2()
        {
            // schema is abstract and is read here inside the base constructor, so a derived class
            // must return it without relying on its own constructor having run.
            fields = new Record2Field[schema.Length];
            int idIndex = IndexOf("id");
            if (idIndex >= 0)
            {
                Record2Field field = fields[idIndex];
                // The new Guid goes into raw with loaded set, so the first read passes it through
                // PreLoadField and no database query is made; a record without an id column skips
                // this step.
                field.raw = Guid.NewGuid();
                field.loaded = true;
                // The field is read into a local, changed and written back, so the change sticks
                // even if Record2Field is a value type; the same pattern recurs below.
                fields[idIndex] = field;
            }
        }

        /// <summary>
        /// Builds a throwaway instance only to read its schema, which also generates an unused
        /// Guid.
        /// </summary>
        internal static Record2FieldSchema[] GetRecordSchema()
        {
            RecordT record = new RecordT();
            return record.schema;
        }

        #endregion "constructors"

        #region "events invocators"

        protected internal virtual void OnDeleted(EventArgs e)
        {
            if (Deleted != null)
            {
                Deleted(this, e);
            }
        }

        protected internal virtual void OnAfterFieldChanged(Record2FieldChangedEventArgs e)
        {
            if (AfterFieldChanged != null)
            {
                AfterFieldChanged(this, e);
            }
        }

        protected virtual void OnReloaded(EventArgs e)
        {
            if (Reloaded != null)
            {
                Reloaded(this, e);
            }
        }

        #endregion "events invocators"

        #region "methods"

        /// <summary>
        /// The clone keeps the fresh id its own constructor made, because the id column is skipped,
        /// and it starts detached with both state flags false.
        /// </summary>
        public virtual RecordT Clone()
        {
            // New record doesn't reference this.recodset, so it can be added as new record if needed.
            RecordT record = new RecordT();
            for (int i = 0; i < this.fields.Length; i++)
            {
                string fieldName = this.schema[i].name;
                if (!fieldName.Equals("id"))
                {
                    record.fields[i] = this.CloneField(fieldName, this.fields[i]);
                }
            }
            return record;
        }

        /// <summary>
        /// Override to deep-copy values that field.Clone() would otherwise leave shared between the
        /// two records.
        /// </summary>
        protected virtual Record2Field CloneField(string fieldName, Record2Field field)
        {
            return field.Clone();
        }

        /// <summary>
        /// Deletes the record from the recordset.
        /// </summary>
        public virtual void Delete()
        {
            if (this.recordset == null) { return; }
            // Deleted is raised only when the recordset reports that it actually removed the
            // record.
            if (this.recordset.Remove((RecordT)this))
            {
                OnDeleted(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reverts all changes made to this record.
        /// </summary>
        public virtual void Revert()
        {
            // Only pending values are cleared; originalValue and raw stay, so the next read
            // returns the stored value again.
            for (int i = 0; i < this.fields.Length; i++)
            {
                Record2Field field = this.fields[i];
                field.currentValue = null;
                this.fields[i] = field;
            }
        }

        /// <summary>
        /// Committs changes made to this record to database.
        /// </summary>
        public virtual void Save()
        {
            if (this.recordset == null) { return; }
            if (this.recordset.isReadOnly) { return; }
            // ToBinary packs the UTC time and its DateTimeKind into one long, so the stamp can be
            // turned back with DateTime.FromBinary.
            DateTime now = DateTime.UtcNow;
            long timestamp = now.ToBinary();
            RecordsetT recordset = this.recordset;
            recordset.Save((RecordT)this, timestamp);
            recordset.OnRecordsetUpdated(EventArgs.Empty);
        }

        /// <summary>
        /// Marks this record as not modified.
        /// </summary>
        internal void AcceptChanges(long timestamp)
        {
            // Goes through the indexer, which stores the stamp as a pending change; the loop below
            // then promotes it, so it must run before the loop.
            this["modified2"] = BitConverter.GetBytes(timestamp);
            for (int i = 0; i < this.fields.Length; i++)
            {
                Record2Field field = this.fields[i];
                if (field.currentValue != null)
                {
                    // A pending value becomes the new baseline, and currentValue returns to null,
                    // which means unchanged.
                    field.originalValue = field.currentValue;
                    field.currentValue = null;
                }
                this.fields[i] = field;
            }
            _isDeleted = false;
            _isAdded = false;
        }

        /// <summary>
        /// Marks this record as not modified.
        /// </summary>
        public void AcceptChanges()
        {
            // Only detached records can be accepted from outside; an attached record gets its
            // stamp through the internal overload instead.
            if (this.IsDetached)
            {
                this.AcceptChanges(DateTime.UtcNow.ToBinary());
            }
        }

        #endregion "methods"

        #region "properties"

        /// <summary>
        /// Gets the schema for this record.
        /// </summary>
        protected abstract Record2FieldSchema[] schema { get; }

        /// <summary>
        /// Gets whether this record is added to the recordset.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public bool IsAdded
        {
            get { return _isAdded; }
        }

        /// <summary>
        /// Gets wether this record is marked for removal from the recordset.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public bool IsDeleted
        {
            get { return _isDeleted; }
        }

        /// <summary>
        /// Gets whether this record is detached from the database.
        /// The fields values should be saved/ loaded manually.
        /// </summary>
        [Browsable(false)]
        public bool IsDetached
        {
            get { return this.recordset == null; }
        }

        /// <summary>
        /// Gets whether this record is not attached to a recordset.
        /// </summary>
        [Browsable(false)]
        public bool IsDefault
        {
            get { return this.IsDetached; }
        }

        /// <summary>
        /// Gets whether any of fields have changed since last save.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public bool HasChanges
        {
            get
            {
                for (int i = 0; i < this.fields.Length; i++)
                {
                    // A non-null currentValue is the only marker of a change, so a field set back
                    // to its original value does not count.
                    if (this.fields[i].currentValue != null) { return true; }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the recordset for this record.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public RecordsetT Recordset
        {
            get { return this.recordset; }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public Guid id
        {
            get
            {
                // If the stored id is not a Guid, for example null from the database, a new Guid
                // is made and written through the setter, which records a change and raises the
                // change events.
                object value = this["id"];
                if (value is Guid) { return (Guid)value; }
                Guid id = Guid.NewGuid();
                this["id"] = id;
                return id;
            }
            set { this["id"] = value; }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public long created
        {
            get
            {
                byte[] binary = this["created2"] as byte[];
                // The 8 bytes come from BitConverter in machine byte order, as AcceptChanges
                // writes them; any other length or a missing value reads as 0.
                if (binary != null && binary.Length == 8)
                {
                    return BitConverter.ToInt64(binary, 0);
                }
                return 0;
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public string createdBy
        {
            get
            {
                object data = this["createdBy"];
                if (data is string) { return (string)data; }
                return "";
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public long modified
        {
            get
            {
                // Reads back the stamp that AcceptChanges stores, e.g. 8 bytes from
                // BitConverter.GetBytes(now.ToBinary()) give the same long again.
                byte[] binary = this["modified2"] as byte[];
                if (binary != null && binary.Length == 8)
                {
                    return BitConverter.ToInt64(binary, 0);
                }
                return 0;
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public string modifiedBy
        {
            get
            {
                object data = this["modifiedBy"];
                if (data is string) { return (string)data; }
                return "";
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public object this[string fieldName]
        {
            // An unknown name makes IndexOf return -1, and the array access then throws
            // IndexOutOfRangeException.
            get { return this[this.IndexOf(fieldName)]; }
            set { this[this.IndexOf(fieldName)] = value; }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public object this[int index]
        {
            get
            {
                Record2Field field = this.fields[index];
                // Lookup order: pending value, then cached original, then conversion of raw, then
                // a database query only if the field was never loaded.
                if (field.currentValue != null) { return field.currentValue; }
                if (field.originalValue == null)
                {
                    if (field.raw != null)
                    {
                        field.originalValue = this.PreLoadField(this.schema[index], field.raw);
                        field.raw = null;
                    }
                    else if (!field.loaded)
                    {
                        // A loaded field whose value turned out null is not queried again, because
                        // loaded is now true.
                        field.originalValue = this.GetFieldValueDirect(this.schema[index]);
                        field.loaded = true;
                    }
                }
                this.fields[index] = field;
                return field.originalValue;
            }
            set
            {
                Record2Field field = this.fields[index];
                Record2FieldSchema infield = this.schema[index];
                // Assigning the same pending value again does nothing and raises no events.
                if (Utilities.ValuesEqual(field.currentValue, value)) { return; }
                if (field.originalValue == null && field.raw != null)
                {
                    field.originalValue = this.PreLoadField(infield, field.raw);
                    field.raw = null;
                }
                // Setting a field back to its original cancels the pending change. E.g. original
                // "a": setting "b" stores "b"; setting "a" clears currentValue and still raises
                // events; setting "a" once more returns silently.
                if (field.originalValue != null && Utilities.ValuesEqual(field.originalValue, value))
                {
                    if (field.currentValue == null) { return; }
                    value = null;
                }
                // Because null means unchanged, assigning null clears any pending change instead
                // of storing null as a new value.
                field.currentValue = value;
                this.fields[index] = field;
                // The record's own event fires before the recordset is told about the
                // modification.
                this.OnAfterFieldChanged(new Record2FieldChangedEventArgs(infield.name));
                if (this.recordset != null)
                {
                    this.recordset.OnRecord2Modified(new Recordset2FieldChangedEventArgs(this, infield.name));
                }
            }
        }

        /// <summary>
        /// Forces the field to count as changed by copying the original into currentValue, even
        /// though the value itself does not change.
        /// </summary>
        public void MarkChanged(string fieldName)
        {
            int index = this.IndexOf(fieldName);
            Record2Field field = this.fields[index];
            Record2FieldSchema infield = this.schema[index];
            if (field.currentValue == null)
            {
                if (field.originalValue == null && field.raw != null)
                {
                    field.originalValue = this.PreLoadField(infield, field.raw);
                    field.raw = null;
                }
                // If the original is still null here, for example a field never loaded from the
                // database, currentValue stays null and nothing is recorded, yet both events are
                // still raised.
                field.currentValue = field.originalValue;
            }
            this.fields[index] = field;
            this.OnAfterFieldChanged(new Record2FieldChangedEventArgs(infield.name));
            if (this.recordset != null)
            {
                this.recordset.OnRecord2Modified(new Recordset2FieldChangedEventArgs(this, infield.name));
            }
        }

        #region "private methods"

        private object GetFieldValueDirect(Record2FieldSchema field)
        {
            object value = null;
            // A detached record skips the query and passes null to PreLoadField, so a string field
            // comes back as "".
            if (!this.IsDetached)
            {
                StringBuilder query = new StringBuilder();
                query.Append("SELECT [");
                query.Append(field.name);
                query.Append("] FROM [");
                query.Append(this.recordset.Name);
                query.Append("] WHERE [id]={guid {");
                // Reading this.id may itself load or create the id field before the query is
                // built.
                query.Append(this.id);
                query.Append("}};");
                IDbCommand command = null;
                try
                {
                    command = this.recordset.Connection.CreateCommand();
                    command.CommandText = query.ToString();
                    // ExecuteScalar yields null when no row matches and DBNull for a NULL column;
                    // PreLoadField maps both.
                    value = command.ExecuteScalar();
                }
                finally { if (command != null) { command.Dispose(); } }
            }
            return this.PreLoadField(field, value);
        }

        #endregion "private methods"

        #region "workers"

        internal void LoadRecord(DbDataReader reader)
        {
        }

        /// <summary>
        /// Stores the unconverted database value; loaded is set so that the getter converts raw and
        /// never queries the database for this field.
        /// </summary>
        internal void SetFieldValueInitial(int index, object rawValue)
        {
            Record2Field field = this.fields[index];
            field.raw = rawValue;
            field.loaded = true;
            this.fields[index] = field;
        }

        internal int IndexOf(string fieldName)
        {
            // Each schema[i].hash must equal fieldName.GetHashCode() as computed in the running
            // process, or no lookup ever matches.
            int hash = fieldName.GetHashCode();
            // Should return first field with this name, no need to check all fields because hash should be unique.
            Record2FieldSchema[] schema = this.schema;
            for (int i = 0; i < schema.Length; i++)
            {
                if (schema[i].hash == hash && schema[i].name.Equals(fieldName)) { return i; }
            }
            return -1;
        }

        protected internal object PreLoadField(Record2FieldSchema schema, object value)
        {
            if (value is DBNull)
            {
                // DBNull becomes "" for string columns and null for all others; a plain null
                // string also becomes "" below.
                if (schema.type == typeof(string)) { value = ""; }
                else { value = null; }
            }
            else if (value == null && schema.type == typeof(string)) { value = ""; }
            // The name-based overload runs after the null handling, so overrides never see DBNull.
            return this.PreLoadField(schema.name, value);
        }

        /// <summary>
        /// Prepare database value for in-memory use.
        /// Use this.PreLoadHelpers if needed.
        /// </summary>
        protected internal virtual object PreLoadField(string field, object value)
        {
            // Default keeps the value unchanged; derived records override it per field name.
            return value;
        }

        /// <summary>
        /// Prepare in-memory value for database insertion.
        /// Use this.PreSaveHelpers if needed.
        /// </summary>
        protected internal virtual object PreSaveField(string field, object value)
        {
            // Default keeps the value unchanged; derived records override it per field name.
            return value;
        }

        #endregion "workers"

        #region "helpers"

        protected static byte[] PreLoadBinary(object data)
        {
            // Anything that is not a byte array, null included, becomes an empty array, so callers
            // never get null.
            if (!(data is byte[])) { return new byte[0]; }
            return (byte[])data;
        }
        protected static object PreSaveBinary(byte[] binary)
        {
            return binary;
        }

        protected static string PreLoadString(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) { return ""; }
            // A single zero byte is treated as empty as well, the same as null or zero length;
            // other input is decoded as UTF-8.
            if (bytes.Length == 1 && bytes[0] == 0) { return ""; }
            return System.Text.Encoding.UTF8.GetString(bytes);
        }
        protected static byte[] PreSaveString(string value)
        {
            // Null is saved as an empty array, which PreLoadString reads back as "".
            if (value == null) { return new byte[0]; }
            return System.Text.Encoding.UTF8.GetBytes(value);
        }

        #endregion "helpers"

        #endregion "properties"

        #region IO support

        public virtual void ToStream(BinaryWriter writer)
        {
            // Needs an attached record; on a detached one this.recordset is null and the call
            // throws.
            this.recordset.Export((RecordT)this, writer);
        }

        #endregion IO support

        #region "equality operators"

        public override bool Equals(object value)
        {
            if (value == null) { return false; }
            // Passes when this is an instance of value's runtime type.
            if (!value.GetType().IsInstanceOfType(this)) { return false; }
            RecordT entity = (RecordT)value;
            // Identity is the id alone; reading id on a record that has none creates one and marks
            // it changed.
            return this.id.Equals(entity.id);
        }

        public override int GetHashCode()
        {
            // Must stay based on id to agree with Equals.
            return this.id.GetHashCode();
        }

        public static bool operator ==(Record2<RecordT, RecordsetT> a, Record2<RecordT, RecordsetT> b)
        {
            // If both are null, or both are same instance, return true.
            if (Object.ReferenceEquals(a, b)) { return true; }
            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null)) { return false; }
            // Both operands are non-null here, so the override's id comparison decides.
            return a.Equals(b);
        }

        public static bool operator !=(Record2<RecordT, RecordsetT> a, Record2<RecordT, RecordsetT> b)
        {
            // Defined through == so the two operators cannot disagree.
            return !(a == b);
        }

        #endregion "equality operators"
    }
}
