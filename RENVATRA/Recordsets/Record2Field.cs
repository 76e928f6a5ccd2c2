using System;

namespace RENVATRA.Recordsets
{
    /// <summary>
    /// The state of one field of a record: the value as read from the database and not yet
    /// prepared (raw), whether it was read (loaded), the value as last saved (originalValue) and
    /// the pending change (currentValue, null when unchanged). A struct: Record2 copies it out,
    /// changes it and stores it back.
    /// </summary>
    public struct Record2Field
    {
        public object raw;
        public bool loaded;
        public object currentValue;
        public object originalValue;

        /// <summary>
        /// A copy whose array values are copies too, so changing an array in one record does not
        /// change it in the other.
        /// </summary>
        public Record2Field Clone()
        {
            Record2Field field = this;
            field.raw = CloneValue(this.raw);
            field.currentValue = CloneValue(this.currentValue);
            field.originalValue = CloneValue(this.originalValue);
            return field;
        }

        private static object CloneValue(object value)
        {
            Array array = value as Array;
            return array == null ? value : array.Clone();
        }
    }

    /// <summary>
    /// A field of a record's table: its column name (with the name's hash, for a quick lookup),
    /// the type of its values and, for text and binary columns, its size (0 when it has none).
    /// </summary>
    public struct Record2FieldSchema
    {
        public readonly string name;
        public readonly int hash;
        public readonly Type type;
        public readonly int size;

        public Record2FieldSchema(string name, Type type)
            : this(name, type, 0)
        {
        }

        public Record2FieldSchema(string name, Type type, int size)
        {
            this.name = name;
            this.hash = name.GetHashCode();
            this.type = type;
            this.size = size;
        }
    }
}
