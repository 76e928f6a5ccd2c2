using System;

namespace RENVATRA.Recordsets
{
    public delegate void Record2FieldChangedEventHandler(object sender, Record2FieldChangedEventArgs e);

    /// <summary>
    /// A field of a record (or a property of a module) has changed.
    /// </summary>
    public class Record2FieldChangedEventArgs : EventArgs
    {
        private readonly string field;

        public Record2FieldChangedEventArgs(string fieldName)
        {
            this.field = fieldName;
        }

        public string Field
        {
            get { return this.field; }
        }
    }

    public delegate void Recordset2FieldChangedEventHandler(object sender, Recordset2FieldChangedEventArgs e);

    /// <summary>
    /// A field of one of a recordset's records has changed.
    /// </summary>
    public sealed class Recordset2FieldChangedEventArgs : Record2FieldChangedEventArgs
    {
        private readonly object record;

        public Recordset2FieldChangedEventArgs(object record, string fieldName)
            : base(fieldName)
        {
            this.record = record;
        }

        public object Record
        {
            get { return this.record; }
        }
    }

    public delegate void Record2EventHandler(object sender, Record2EventArgs e);

    /// <summary>
    /// A record has been added to or removed from its recordset.
    /// </summary>
    public sealed class Record2EventArgs : EventArgs
    {
        private readonly object record2;

        public Record2EventArgs(object record2)
        {
            this.record2 = record2;
        }

        public object Record2
        {
            get { return this.record2; }
        }
    }

    public delegate void Record2ProgressEventHandler(object sender, Record2ProgressEventArgs e);

    /// <summary>
    /// How far a recordset has got in loading its rows: Value of Maximum (never 0).
    /// </summary>
    public sealed class Record2ProgressEventArgs : EventArgs
    {
        private readonly int value;
        private readonly int maximum;

        public Record2ProgressEventArgs(int value, int maximum)
        {
            this.value = value;
            this.maximum = maximum;
        }

        public int Value
        {
            get { return this.value; }
        }

        public int Maximum
        {
            get { return this.maximum; }
        }
    }
}
