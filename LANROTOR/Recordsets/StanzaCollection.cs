/*
 * Keeps an ordered list of Stanza records and raises Changed when it is edited. It renders stanza
 * numbers in two ways: ToString compresses runs of consecutive numbers in list order, and
 * ToStringAlt sorts the numbers first. ToAttribute and ParseAttribute store the list as
 * "|"-separated ids and rebuild it against a hymn's module. Equality and hashing ignore order.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Text;
using RENVATRA;
using RENVATRA.Recordsets;

namespace LANROTOR.Recordsets
{
	[Serializable()]
	public class StanzaCollection : System.Collections.CollectionBase
	{
		
		public Stanza this[int index] 
		{
			get { return ((Stanza)(List[index])); }
			set { List[index] = value; }
		}
		
		public int Add(Stanza value) 
		{
			return(List.Add(value));
		}

		public int IndexOf(Stanza value) 
		{
			return(List.IndexOf(value));
		}

		public void Insert(int index, Stanza value) 
		{
			List.Insert(index, value);
		}

		public void Remove(Stanza value) 
		{
			List.Remove(value);
		}

		public bool Contains(Stanza value) 
		{
			return(List.Contains(value));
		}

		public bool Contains(Guid value) 
		{
			return(this.Find(value) != null);
		}
		
		/// <summary>
		/// Returns the Stanza containing the specified id, or returns <see cref="null">null</see> if a matching Stanza is not found.
		/// </summary>
		public Stanza Find(Guid value) 
		{
			foreach (Stanza stanza in this)
			{
				if (stanza.id == value)
				{
					return stanza;
				}
			}
			return null;
		}

		/// <summary>
		/// Insert and remove raise Changed after the change completes. OnSet raises it before the
		/// new value is stored, so a handler reached through the indexer setter still sees the old
		/// element.
		/// </summary>
		protected override void OnInsert(int index, object value) 
		{
			if (value.GetType() != typeof(Stanza))
				throw new ArgumentException("value must be of type Stanza.", "value");
		}

		protected override void OnInsertComplete(int index, object value) 
		{
			this.OnChanged();
		}

		protected override void OnRemove(int index, object value) 
		{
			if (value.GetType() != typeof(Stanza))
				throw new ArgumentException("value must be of type Stanza.", "value");
		}

		protected override void OnRemoveComplete(int index, object value) 
		{
			this.OnChanged();
		}

		protected override void OnSet(int index, object oldValue, object newValue) 
		{
			if (newValue.GetType() != typeof(Stanza))
				throw new ArgumentException("newValue must be of type Stanza.", "newValue");
			this.OnChanged();
		}

		protected override void OnValidate(object value) 
		{
			if (value.GetType() != typeof(Stanza))
				throw new ArgumentException("value must be of type Stanza.");
		}

		/// <summary>
		/// The clone is a new list holding the same Stanza objects, and it has no Changed
		/// subscribers.
		/// </summary>
		public StanzaCollection Clone()
		{
			StanzaCollection clone = new StanzaCollection();
			for (int i = 0; i < Count; i++)
			{
				clone.Add(this[i]);
			}
			return clone;
		}

		public override string ToString()
		{
			return this.ToString(null);
		}

		public string ToString(StanzaCollection stanzaMask)
		{
			if (stanzaMask != null && Utilities.CompareCollections(this, stanzaMask))
			{
				return "";
			}
			string text = "";
			string joinString = "";
			int j = 0;
			int k = 0;
			// For numbers 1, 2, 3, 5 the loop writes "1" and skips 2 and 3. On reaching 5 it
			// closes the run with "–3" and writes ", 5", giving "1–3, 5".
			foreach (Stanza stanza in this)
			{
				// j is the first and k the last number of the current run. A non-numeric number
				// counts as 0, and because j is then 0 the next stanza always starts a new entry.
				int c = Utilities.IsNumber(stanza.number) ? int.Parse(stanza.number) : 0;
				if (j > 0)
				{
					if (c == k + 1)
					{
						k = c;
						continue;
					}
					else
					{
						if (j != k)
						{
							text += '–' + k.ToString();
						}
					}
				}
				j = k = c;
				text += joinString + stanza.number;
				joinString = ", ";
			}
			// Closes a run still open at the end, so 1, 2 gives "1–2".
			if(j > 0 && j != k)
			{
				text += '–' + k.ToString();
			}
			return text;
		}

		public string ToAttribute()
		{
			string value = "";
			string delimit = "";
			foreach (Stanza stanza in this)
			{
				value += delimit + stanza.id;
				delimit = "|";
			}
			return value;
		}

		/// <param name="value">The value to parse.</param>
		/// <param name="context">A Hymn record to provide the StanzaCollection's context (for example to find other stanzas in the same hymnal).</param>
		public static StanzaCollection ParseAttribute(string value, Hymn context)
		{
			// Empty segments are skipped, so an empty value gives an empty collection. Ids not
			// found in context.Module.Stanzas are dropped, and a segment that is not a Guid makes
			// the Guid constructor throw. The surviving ids keep their order.
			StanzaCollection parsedStanzas = new StanzaCollection();
			string[] stanzaIDs = value.Split('|');
			foreach (string stanzaID in stanzaIDs)
			{
				if (stanzaID.Length > 0)
				{
					IRecord stanza = context.Module.Stanzas.Find(new Guid(stanzaID));
					if (stanza != null)
					{
						parsedStanzas.Add((Stanza)stanza);
					}
				}
			}
			return parsedStanzas;
		}

		/// <summary>
		/// Produces an alternative string representation.  Ranges of numbers are represented compactly; for example: "1–3" instead of "1, 2, 3". 
		/// </summary>
		public string ToStringAlt()
		{
			IntRangeCollection indices = new IntRangeCollection();
			Collection<string> others = new Collection<string>();
			int index;
			for (int i = 0; i < this.Count; i++)
			{
				string number = this[i].number;
				if (Utilities.IsNumber(number))
				{
					index  = int.Parse(number);
					indices.Add(new IntRange(index, index));
				}
				else
				{
					others.Add(number);
				}
			}
			// Numbers are sorted and then joined into ranges, so unlike ToString the list order
			// does not matter. For example, 3, R, 1, 2 gives "1–3, R", with non-numeric numbers
			// last in their original order.
			indices.Sort();
			indices.Join();
			StringBuilder value = new StringBuilder();
			bool delimit = false;
			for (int j = 0; j < indices.Count; j++)
			{
				IntRange range = indices[j];
				if (delimit)
				{
					value.Append(", ");
				}
				value.Append(range.low);
				if (range.Size > 1)
				{
					value.Append("–");
					value.Append(range.high);
				}
				delimit = true;
			}
			for (int k = 0; k < others.Count; k++)
			{
				if (delimit)
				{
					value.Append(", ");
				}
				value.Append(others[k]);
				delimit = true;
			}
			return value.ToString();
		}

		public override int GetHashCode()
		{
			// ORs the hashes of the stanza ids, which does not depend on order and so agrees with
			// the order-insensitive Equals. Null entries are skipped.
			int hash = 0;
			for (int i=0; i<this.Count; i++)
			{
				if (this[i] != null)
				{
					hash |= this[i].id.GetHashCode();
				}
			}
			return hash;
		}

		public override bool Equals(object value)
		{
			StanzaCollection collection = value as StanzaCollection;
			// Equality compares the stanzas held by each collection, ignoring order.
			return collection != null && Utilities.CompareCollections(this, collection)
				&& Utilities.CompareCollections(collection, this);
		}

		public event EventHandler Changed;

		private void OnChanged()
		{
			if (this.Changed != null)
			{
				this.Changed(this, EventArgs.Empty);
			}
		}
	}
}
