using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;

namespace RENVATRA.Recordsets
{
    /// <summary>
    /// The records of one database table, kept in memory. Open reads the id and the fieldsOnInit
    /// columns of every row (the other columns are read when a record first asks for them), first
    /// bringing the table to the record's schema, or making it when it is missing. Records are
    /// added, changed and deleted in memory; Save writes them (each with the one timestamp of the
    /// save) and Revert takes the changes back.
    /// </summary>
    public abstract class Recordset2<RecordT, RecordsetT> : IEnumerable<RecordT>
        where RecordT : Record2<RecordT, RecordsetT>, new()
        where RecordsetT : Recordset2<RecordT, RecordsetT>
    {
        #region fields

        /// <summary>
        /// The Jet error number of a table that does not exist.
        /// </summary>
        private const int TableNotFound = -524420377;

        private readonly string[] fieldsOnInit;
        private readonly string name;
        private readonly string username;
        private readonly string orderBy;
        internal readonly bool isReadOnly;
        private OleDbConnection connection;
        private bool isOpen;
        private Record2FieldSchema[] schema;
        private readonly Collection<RecordT> list = new Collection<RecordT>();
        /// <summary>
        /// Records deleted since the last save, to be deleted from the table.
        /// </summary>
        private readonly List<RecordT> removed = new List<RecordT>();
        /// <summary>
        /// The records as the table holds them, in their order at the last open or save: what
        /// Revert goes back to.
        /// </summary>
        private List<RecordT> saved = new List<RecordT>();
        private RecordT[] defaults = new RecordT[0];
        /// <summary>
        /// The record FromStream last read over, unsaved, for an importer that places it first
        /// (IsPlacedOnImport): deleting it takes the reading back.
        /// </summary>
        private RecordT readOver;

        #endregion fields

        #region events

        public event EventHandler RecordsetUpdated;
        public event Record2EventHandler RecordAdded;
        public event Record2EventHandler RecordDeleted;
        public event Recordset2FieldChangedEventHandler RecordModified;
        public event Record2ProgressEventHandler OpenProgress;
        public event DataSchemaChangedEventHandler DataSchemaChanged;

        #endregion events

        #region constructors

        /// <param name="fieldsOnInit">The columns read with the id when the table opens.</param>
        /// <param name="tableName">The table.</param>
        /// <param name="username">Written as createdBy and modifiedBy of the records saved.</param>
        /// <param name="orderBy">The ORDER BY clause of the open (with its leading space), or "".</param>
        /// <param name="isReadOnly">Whether saves are refused.</param>
        protected Recordset2(string[] fieldsOnInit, string tableName, string username, string orderBy, bool isReadOnly)
        {
            this.fieldsOnInit = fieldsOnInit;
            this.name = tableName;
            this.username = username;
            this.orderBy = orderBy;
            this.isReadOnly = isReadOnly;
        }

        #endregion constructors

        #region properties

        public string Name
        {
            get { return this.name; }
        }

        public OleDbConnection Connection
        {
            get { return this.connection; }
        }

        public bool IsOpen
        {
            get { return this.isOpen; }
        }

        public int Count
        {
            get { return this.list.Count; }
        }

        public RecordT this[int index]
        {
            get { return this.list[index]; }
        }

        protected Collection<RecordT> List
        {
            get { return this.list; }
        }

        public bool HasChanges
        {
            get
            {
                if (this.removed.Count > 0) { return true; }
                foreach (RecordT record in this.list)
                {
                    if (record._isAdded || record.HasChanges) { return true; }
                }
                return false;
            }
        }

        private Record2FieldSchema[] Schema
        {
            get
            {
                if (this.schema == null) { this.schema = Record2<RecordT, RecordsetT>.GetRecordSchema(); }
                return this.schema;
            }
        }

        #endregion properties

        #region open and close

        /// <summary>
        /// Reads the table's rows. A missing table, or any other database error that
        /// HandleSchemaException handles, is tried once more; other errors are thrown.
        /// </summary>
        public bool Open(OleDbConnection connection)
        {
            if (this.isOpen) { return true; }
            this.connection = connection;
            for (int tries = 0; ; tries++)
            {
                try
                {
                    this.ConformSchema();
                    this.Load();
                    break;
                }
                catch (OleDbException ex)
                {
                    this.list.Clear();
                    if (tries > 0 || ex.Errors.Count == 0 || !this.HandleSchemaException(ex.Errors[0].NativeError)) { throw; }
                }
            }
            RecordT[] defaults = this.CreateDefaults();
            this.defaults = defaults == null ? new RecordT[0] : defaults;
            this.saved = new List<RecordT>(this.list);
            this.isOpen = true;
            return true;
        }

        public void Close()
        {
            this.list.Clear();
            this.removed.Clear();
            this.saved.Clear();
            this.isOpen = false;
        }

        /// <summary>
        /// Brings the table to the record's schema: missing columns are added and columns of
        /// another type changed; columns the record does not know are kept.
        /// </summary>
        private void ConformSchema()
        {
            using (DataTable table = Data.GetTableSchema(this.connection, this.name))
            using (DataTable schema = this.GetDataSchema())
            {
                if (!Data.CompareSchemata(schema, table))
                {
                    Data.ConformTableToSchema(schema, table, this.connection, false, true, new DataSchemaChangedEventHandler(this.OnDataSchemaChanged));
                }
            }
        }

        /// <summary>
        /// The record's schema as a table schema: a column per field, keyed by id.
        /// </summary>
        private DataTable GetDataSchema()
        {
            DataTable table = new DataTable(this.name);
            foreach (Record2FieldSchema field in this.Schema)
            {
                DataColumn column = table.Columns.Add(field.name, field.type);
                if (field.size > 0 && field.type == typeof(string)) { column.MaxLength = field.size; }
            }
            if (table.Columns.Contains("id")) { table.PrimaryKey = new DataColumn[] { table.Columns["id"] }; }
            return table;
        }

        private void Load()
        {
            StringBuilder query = new StringBuilder("SELECT [id]");
            foreach (string field in this.fieldsOnInit)
            {
                if (field != "id") { query.Append(", [").Append(field).Append("]"); }
            }
            query.Append(" FROM [").Append(this.name).Append("]").Append(this.orderBy);
            int maximum = this.OpenProgress == null ? 0 : Data.GetTableCount(this.connection, this.name);
            using (OleDbCommand command = this.connection.CreateCommand())
            {
                command.CommandText = query.ToString();
                using (OleDbDataReader reader = command.ExecuteReader())
                {
                    // The schema index of each column read.
                    RecordT probe = new RecordT();
                    int[] indices = new int[reader.FieldCount];
                    for (int j = 0; j < indices.Length; j++) { indices[j] = probe.IndexOf(reader.GetName(j)); }
                    while (reader.Read())
                    {
                        RecordT record = new RecordT();
                        for (int j = 0; j < indices.Length; j++)
                        {
                            if (indices[j] >= 0) { record.SetFieldValueInitial(indices[j], reader.GetValue(j)); }
                        }
                        record.recordset = (RecordsetT)this;
                        this.list.Add(record);
                        if (maximum > 0) { this.OnOpenProgress(new Record2ProgressEventArgs(Math.Min(this.list.Count, maximum), maximum)); }
                    }
                }
            }
        }

        #endregion open and close

        #region records

        public Type GetRecordType()
        {
            return typeof(RecordT);
        }

        /// <summary>
        /// The record with this id, among the records and then the defaults. When there is none,
        /// the first default (the recordset's empty record), or null for a recordset without
        /// defaults.
        /// </summary>
        public RecordT Find(Guid id)
        {
            RecordT record = this.FindRecord(id);
            if (record != null) { return record; }
            foreach (RecordT value in this.defaults)
            {
                if (value.id == id) { return value; }
            }
            return this.defaults.Length > 0 ? this.defaults[0] : null;
        }

        private RecordT FindRecord(Guid id)
        {
            foreach (RecordT record in this.list)
            {
                if (record.id == id) { return record; }
            }
            return null;
        }

        public RecordT[] ToArray()
        {
            return this.ToArray(false);
        }

        /// <summary>
        /// The records, after the defaults when includeDefaults.
        /// </summary>
        public RecordT[] ToArray(bool includeDefaults)
        {
            List<RecordT> records = new List<RecordT>();
            if (includeDefaults) { records.AddRange(this.defaults); }
            records.AddRange(this.list);
            return records.ToArray();
        }

        /// <summary>
        /// Adds a record that belongs to no other recordset (and has no twin here); it is written
        /// at the next save. A record deleted but not yet saved comes back as it was.
        /// </summary>
        public bool Add(RecordT record)
        {
            if (record == null || this.list.Contains(record)) { return false; }
            if (record.recordset != null && !Object.ReferenceEquals(record.recordset, this)) { return false; }
            record.recordset = (RecordsetT)this;
            if (this.removed.Remove(record))
            {
                record._isDeleted = false;
            }
            else
            {
                record._isAdded = true;
            }
            this.list.Add(record);
            this.OnRecord2Added(new Record2EventArgs(record));
            return true;
        }

        /// <summary>
        /// Takes the record out of the recordset; it is deleted from the table at the next save.
        /// A record added since the last save is only let go; one FromStream has just read over for
        /// its importer (readOver) keeps its place and loses the values read.
        /// </summary>
        internal bool Remove(RecordT record)
        {
            if (Object.ReferenceEquals(record, this.readOver))
            {
                // Each value read is dropped through the record, so that what shows it is told.
                this.readOver = null;
                for (int i = 0; i < record.fields.Length; i++) { if (record.fields[i].currentValue != null) { record[i] = null; } }
                return false;
            }
            int index = this.list.IndexOf(record);
            if (index < 0) { return false; }
            this.list.RemoveAt(index);
            if (!record._isAdded)
            {
                record._isDeleted = true;
                this.removed.Add(record);
            }
            this.OnRecord2Deleted(new Record2EventArgs(record));
            if (record._isAdded)
            {
                record._isAdded = false;
                record.recordset = null;
            }
            return true;
        }

        /// <summary>
        /// Takes back every change since the last save: added records go, deleted ones come back,
        /// changed ones get their saved values.
        /// </summary>
        public void Revert()
        {
            foreach (RecordT record in this.list)
            {
                if (record._isAdded)
                {
                    record._isAdded = false;
                    record.recordset = null;
                }
            }
            foreach (RecordT record in this.removed) { record._isDeleted = false; }
            this.removed.Clear();
            this.list.Clear();
            foreach (RecordT record in this.saved)
            {
                record.Revert();
                this.list.Add(record);
            }
        }

        #endregion records

        #region save

        /// <summary>
        /// Writes every change: deletions, then the records added or changed, all with one
        /// timestamp.
        /// </summary>
        public void Save()
        {
            if (this.isReadOnly) { return; }
            long timestamp = DateTime.UtcNow.ToBinary();
            bool saved = false;
            foreach (RecordT record in this.removed.ToArray()) { saved |= this.Save(record, timestamp); }
            foreach (RecordT record in new List<RecordT>(this.list)) { saved |= this.Save(record, timestamp); }
            this.saved = new List<RecordT>(this.list);
            if (saved) { this.OnRecordsetUpdated(EventArgs.Empty); }
        }

        /// <summary>
        /// Writes one record: a deleted record is deleted, an added one inserted with all its
        /// values, a changed one updated in its changed columns. created2/createdBy (on insert)
        /// and modified2/modifiedBy take the timestamp and the user. False when there was nothing
        /// to write.
        /// </summary>
        protected internal virtual bool Save(RecordT record, long timestamp)
        {
            if (this.isReadOnly) { return false; }
            if (Object.ReferenceEquals(record, this.readOver)) { this.readOver = null; }
            if (record._isDeleted)
            {
                this.Execute("DELETE FROM [" + this.name + "] WHERE [id]=?", new object[] { this.GetStoredId(record) });
                this.removed.Remove(record);
                this.saved.Remove(record);
                record.recordset = null;
                return true;
            }
            bool isAdded = record._isAdded;
            if (!isAdded && !record.HasChanges) { return false; }
            byte[] stamp = BitConverter.GetBytes(timestamp);
            if (isAdded)
            {
                this.SetField(record, "created2", stamp);
                this.SetField(record, "createdBy", this.username);
            }
            this.SetField(record, "modified2", stamp);
            this.SetField(record, "modifiedBy", this.username);

            Record2FieldSchema[] schema = this.Schema;
            List<string> columns = new List<string>();
            List<object> values = new List<object>();
            for (int i = 0; i < schema.Length; i++)
            {
                if (!isAdded && record.fields[i].currentValue == null) { continue; }
                object value = this.GetStoredValue(record, i);
                if (isAdded && value == null) { continue; }
                columns.Add("[" + schema[i].name + "]");
                values.Add(value);
            }
            StringBuilder command = new StringBuilder();
            if (isAdded)
            {
                command.Append("INSERT INTO [").Append(this.name).Append("] (").Append(string.Join(", ", columns.ToArray()));
                command.Append(") VALUES (").Append(string.Join(", ", columns.ConvertAll(delegate(string column) { return "?"; }).ToArray())).Append(")");
            }
            else
            {
                command.Append("UPDATE [").Append(this.name).Append("] SET ").Append(string.Join("=?, ", columns.ToArray())).Append("=? WHERE [id]=?");
                values.Add(this.GetStoredId(record));
            }
            this.Execute(command.ToString(), values.ToArray());
            record.AcceptChanges(timestamp);
            if (isAdded) { this.saved.Add(record); }
            return true;
        }

        private void SetField(RecordT record, string field, object value)
        {
            if (record.IndexOf(field) >= 0) { record[field] = value; }
        }

        /// <summary>
        /// The value of a field as the table holds it: the record's value through PreSaveField, or
        /// the value read and not yet used. Null for none.
        /// </summary>
        private object GetStoredValue(RecordT record, int index)
        {
            Record2Field field = record.fields[index];
            object value = field.currentValue != null ? field.currentValue : field.originalValue;
            if (value != null) { return record.PreSaveField(this.Schema[index].name, value); }
            return field.raw is DBNull ? null : field.raw;
        }

        /// <summary>
        /// The id the table knows the record by, which is not the record's id when that has been
        /// changed since it was read.
        /// </summary>
        private object GetStoredId(RecordT record)
        {
            int index = record.IndexOf("id");
            Record2Field field = record.fields[index];
            object id = field.originalValue != null ? field.originalValue : field.raw;
            return id is Guid ? id : record.id;
        }

        private void Execute(string sql, object[] values)
        {
            using (OleDbCommand command = this.connection.CreateCommand())
            {
                command.CommandText = sql;
                foreach (object value in values)
                {
                    command.Parameters.AddWithValue(null, value == null ? DBNull.Value : value);
                }
                command.ExecuteNonQuery();
            }
        }

        #endregion save

        #region IO support

        /// <summary>
        /// Writes a record for FromStream: the record type's name, then each field's name and
        /// value as the table holds it.
        /// </summary>
        internal void Export(RecordT record, BinaryWriter writer)
        {
            Record2FieldSchema[] schema = this.Schema;
            writer.Write(typeof(RecordT).Name);
            writer.Write(schema.Length);
            for (int i = 0; i < schema.Length; i++)
            {
                // Reading the field first loads a field that is not read yet.
                object value = record[i];
                writer.Write(schema[i].name);
                WriteValue(writer, value == null ? null : record.PreSaveField(schema[i].name, value));
            }
        }

        /// <summary>
        /// Reads a record that ToStream wrote, after its type name (which the caller has read),
        /// and saves it: as a new record, or over the record with its id (left unsaved when the
        /// importer places it first: IsPlacedOnImport).
        /// </summary>
        public RecordT FromStream(BinaryReader reader)
        {
            RecordT record = new RecordT();
            List<int> read = new List<int>();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string field = reader.ReadString();
                object value = ReadValue(reader);
                int index = record.IndexOf(field);
                if (index < 0) { continue; }
                record.SetFieldValueInitial(index, value);
                read.Add(index);
            }
            RecordT existing = this.FindRecord(record.id);
            if (existing != null)
            {
                // Each value read (still raw in the new record) is loaded by the existing record,
                // which has the recordset (and module) that its loading may need.
                foreach (int index in read)
                {
                    if (this.Schema[index].name == "id") { continue; }
                    existing[index] = existing.PreLoadField(this.Schema[index], record.fields[index].raw);
                }
                record = existing;
                if (this.IsPlacedOnImport) { this.readOver = record; return record; }
            }
            else
            {
                this.Add(record);
            }
            record.Save();
            return record;
        }

        private static void WriteValue(BinaryWriter writer, object value)
        {
            if (value == null || value is DBNull) { writer.Write((byte)0); }
            else if (value is Guid) { writer.Write((byte)1); writer.Write(((Guid)value).ToByteArray()); }
            else if (value is byte[]) { writer.Write((byte)2); writer.Write(((byte[])value).Length); writer.Write((byte[])value); }
            else if (value is string) { writer.Write((byte)3); writer.Write((string)value); }
            else if (value is int) { writer.Write((byte)4); writer.Write((int)value); }
            else if (value is bool) { writer.Write((byte)5); writer.Write((bool)value); }
            else if (value is double) { writer.Write((byte)6); writer.Write((double)value); }
            else if (value is float) { writer.Write((byte)7); writer.Write((float)value); }
            else if (value is DateTime) { writer.Write((byte)8); writer.Write(((DateTime)value).ToBinary()); }
            else if (value is long) { writer.Write((byte)9); writer.Write((long)value); }
            else if (value is short) { writer.Write((byte)10); writer.Write((short)value); }
            else if (value is byte) { writer.Write((byte)11); writer.Write((byte)value); }
            else if (value is decimal) { writer.Write((byte)12); writer.Write((decimal)value); }
            else { throw new ArgumentException("A field of type " + value.GetType().Name + " cannot be written.", "value"); }
        }

        private static object ReadValue(BinaryReader reader)
        {
            switch (reader.ReadByte())
            {
                case 0: return null;
                case 1: return new Guid(reader.ReadBytes(16));
                case 2: return reader.ReadBytes(reader.ReadInt32());
                case 3: return reader.ReadString();
                case 4: return reader.ReadInt32();
                case 5: return reader.ReadBoolean();
                case 6: return reader.ReadDouble();
                case 7: return reader.ReadSingle();
                case 8: return DateTime.FromBinary(reader.ReadInt64());
                case 9: return reader.ReadInt64();
                case 10: return reader.ReadInt16();
                case 11: return reader.ReadByte();
                case 12: return reader.ReadDecimal();
                default: throw new InvalidDataException("Unknown field value in the stream.");
            }
        }

        #endregion IO support

        #region overridables

        /// <summary>
        /// Whether the importer places each record it reads, then saves it or, when it cannot be
        /// placed, deletes it (as a service is placed at a location).
        /// </summary>
        protected virtual bool IsPlacedOnImport
        {
            get { return false; }
        }

        /// <summary>
        /// The records every user has without their being in the table (a recordset's empty
        /// record first): built when the recordset opens.
        /// </summary>
        protected virtual RecordT[] CreateDefaults()
        {
            return new RecordT[0];
        }

        /// <summary>
        /// Handles a database error met while opening; true to try again. A missing table is made
        /// from the record's schema.
        /// </summary>
        protected virtual bool HandleSchemaException(int nativeError)
        {
            if (nativeError == TableNotFound)
            {
                using (DataTable schema = this.GetDataSchema())
                {
                    return Data.CreateTable(this.connection, this.name, schema);
                }
            }
            return false;
        }

        protected virtual void OnDataSchemaChanged(DataSchemaChangedEventArgs e)
        {
            if (this.DataSchemaChanged != null) { this.DataSchemaChanged(e); }
        }

        protected virtual void OnRecord2Added(Record2EventArgs e)
        {
            if (this.RecordAdded != null) { this.RecordAdded(this, e); }
        }

        protected virtual void OnRecord2Deleted(Record2EventArgs e)
        {
            if (this.RecordDeleted != null) { this.RecordDeleted(this, e); }
        }

        protected virtual void OnOpenProgress(Record2ProgressEventArgs e)
        {
            if (this.OpenProgress != null) { this.OpenProgress(this, e); }
        }

        internal void OnRecord2Modified(Recordset2FieldChangedEventArgs e)
        {
            if (this.RecordModified != null) { this.RecordModified(this, e); }
        }

        internal void OnRecordsetUpdated(EventArgs e)
        {
            if (this.RecordsetUpdated != null) { this.RecordsetUpdated(this, e); }
        }

        #endregion overridables

        #region IEnumerable

        public IEnumerator<RecordT> GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        #endregion IEnumerable
    }
}
