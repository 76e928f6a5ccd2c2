/*
 * Holds HtmlAttribute entries in order and lets callers reach them by position or by name, built
 * on CollectionBase. The name indexer takes the first entry whose Name matches. A missing name
 * reads as an empty string, and assigning to a missing name adds a new entry at the end. The On
 * overrides throw ArgumentException for any value that is not an HtmlAttribute, including null.
 */
namespace RENVATRA.Dialogs.Html
{
    using System;
    using System.Collections;

    public sealed class HtmlAttributeCollection : CollectionBase
    {
        public HtmlAttribute this[int index]
        {
            get
            {
                return (HtmlAttribute)this.List[index];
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
                // Uses ordinal, case-sensitive string equality, so "Href" and "href" count as
                // different names and later duplicates are never reached.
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
                        // The changed entry is written back through the int indexer, which sends
                        // it through CollectionBase's OnValidate and OnSet checks.
                        HtmlAttribute att = this[i];
                        att.Value = value;
                        this[i] = att;
                        return;
                    }
                }
                {
                    // This is reached only when the loop found no match, for example on an empty
                    // collection.
                    HtmlAttribute att = new HtmlAttribute();

                    att.Name = name;
                    att.Value = value;
                    this.Add(att);
                }
            }
        }

        public int Add(HtmlAttribute value)
        {
            return this.List.Add(value);
        }

        public int IndexOf(HtmlAttribute value)
        {
            return this.List.IndexOf(value);
        }

        public void Insert(int index, HtmlAttribute value)
        {
            this.List.Insert(index, value);
        }

        public void Remove(HtmlAttribute value)
        {
            this.List.Remove(value);
        }

        public bool Contains(HtmlAttribute value)
        {
            return this.List.Contains(value);
        }

        protected override void OnInsert(int index, Object value)
        {
            if (!(value is HtmlAttribute))
                throw new ArgumentException("value must be of type HtmlAttribute.", "value");
        }

        protected override void OnRemove(int index, Object value)
        {
            if (!(value is HtmlAttribute))
                throw new ArgumentException("value must be of type HtmlAttribute.", "value");
        }

        protected override void OnSet(int index, Object oldValue, Object newValue)
        {
            if (!(newValue is HtmlAttribute))
                throw new ArgumentException("newValue must be of type HtmlAttribute.", "newValue");
        }

        /// <summary>
        /// This runs for every Add, Insert, Remove and set made through List, ahead of the more
        /// specific On methods above.
        /// </summary>
        protected override void OnValidate(Object value)
        {
            if (!(value is HtmlAttribute))
                throw new ArgumentException("value must be of type HtmlAttribute.");
        }
    }
}
