/*
 * A list of CssAttribute entries with lookup by name, built on CollectionBase. The name indexer
 * scans in order and uses the first match. Reading an unknown name gives an empty string, and
 * setting one appends a new entry. The On overrides reject anything that is not a CssAttribute,
 * null included, for every change made through List.
 */
namespace RENVATRA.Dialogs.Html
{
    using System;
    using System.Collections;

    public sealed class CssAttributeCollection : CollectionBase
    {
        public CssAttribute this[int index]
        {
            get
            {
                return (CssAttribute)this.List[index];
            }
            set
            {
                this.List[index] = value;
            }
        }

        public string this[string name]
        {
            get
            {
                // This is a linear, case-sensitive comparison, so when two entries share a name
                // only the first is ever read or updated.
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].Name == name)
                    {
                        return this[i].Value;
                    }
                }
                return "";
            }
            set
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].Name == name)
                    {
                        // The entry is read, changed and stored back through the int indexer, so
                        // the update passes through OnValidate and OnSet like any other write.
                        CssAttribute att = this[i];
                        att.Value = value;
                        this[i] = att;
                        return;
                    }
                }
                {
                    // No entry has this name, so a new one is appended at the end of the list.
                    CssAttribute att = new CssAttribute();

                    att.Name = name;
                    att.Value = value;
                    this.Add(att);
                }
            }
        }

        public int Add(CssAttribute value)
        {
            return this.List.Add(value);
        }

        public int IndexOf(CssAttribute value)
        {
            return this.List.IndexOf(value);
        }

        public void Insert(int index, CssAttribute value)
        {
            this.List.Insert(index, value);
        }

        public void Remove(CssAttribute value)
        {
            this.List.Remove(value);
        }

        public bool Contains(CssAttribute value)
        {
            return this.List.Contains(value);
        }

        protected override void OnInsert(int index, Object value)
        {
            if (!(value is CssAttribute))
                throw new ArgumentException("value must be of type CssAttribute.", "value");
        }

        protected override void OnRemove(int index, Object value)
        {
            if (!(value is CssAttribute))
                throw new ArgumentException("value must be of type CssAttribute.", "value");
        }

        protected override void OnSet(int index, Object oldValue, Object newValue)
        {
            if (!(newValue is CssAttribute))
                throw new ArgumentException("newValue must be of type CssAttribute.", "newValue");
        }

        /// <summary>
        /// CollectionBase calls this before it inserts, sets or removes through List, so a value of
        /// the wrong type is rejected before the list changes.
        /// </summary>
        protected override void OnValidate(Object value)
        {
            if (!(value is CssAttribute))
                throw new ArgumentException("value must be of type CssAttribute.");
        }
    }
}
