/*
 * Models credit lines for a record, each with a type, a text line and optional stanzas, and
 * formats lists of them as HTML or plain text. CreditBase holds the owner, the type and the
 * stanzas, and builds the stanza suffix. Author adds the line, a year range and an altered flag,
 * and formats one credit. AuthorCollection accepts only Author items and merges adjacent credits
 * that share a prefix into one paragraph. The plain-text form of a collection is derived from its
 * HTML.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text;

using RENVATRA.Dialogs.Html;

namespace LANROTOR.Recordsets
{
  public abstract class CreditBase
  {
    internal IRecord owner;
    public IRecord Owner { get { return owner; } }

    private CreditType type;
    public   CreditType Type { get { return type; } set { type = value; } }
    /// <summary>
    /// Turns a comma-separated enum name into prose, so "A, B" becomes "A and B".
    /// </summary>
    public virtual string GetPrefix() { return Type.ToString().Replace(", ", " and "); }
    /// <summary>
    /// Rebuilt from Stanzas on every read, so edits to the returned collection do not reach
    /// Stanzas.
    /// </summary>
    public StringCollection stanzaNumbers
    {
      get 
      { 
        StringCollection n = new StringCollection();
        foreach (Stanza stanza in Stanzas)
          n.Add(stanza.number);
        return n;
      }
    }

    /// <summary>
    /// The abbreviation depends on the count of all stanzas, not only those kept by the mask: one
    /// stanza gives "st. " and more give "sts. ". The abbreviation is prepended only when the
    /// masked text is non-empty.
    /// </summary>
    public string StanzasToString(StanzaCollection stanzaMask)
    {
      if (stanzaNumbers.Count == 0) return "";
      string s;
      if (stanzaNumbers.Count == 1) s = "st. "; else s = "sts. ";
      string e = Stanzas.ToString(stanzaMask);
      if (e.Length > 0) e = s + e;
      return e;
    }

    private readonly CreditBaseStanzaCollection stanzas = new CreditBaseStanzaCollection();
    public CreditBaseStanzaCollection Stanzas { get { return stanzas; } }
  }

  public sealed class Author : CreditBase
  {
    public int minYear;
    public int maxYear;

    private string line = "";
    public string Line
		{
			get { return line; }
			set { line = value; }
		}

    private bool altered;
    public bool Altered { get { return altered; } set { altered = value; } }

    public Author(){}

    /// <summary>
    /// Computed from Line on first read and then cached; setting Line does not clear it.
    /// </summary>
    private string searchableName = null;
		public string SearchableName { get { 
      if (searchableName == null) searchableName = RENVATRA.Utilities.ProcessString(Line, true, true, false);
      return searchableName;
    } }

    /// <summary>Determine whether this credit line IsValid</summary>
    /// <param name="validateStanzas">Whether a text credit must list stanzas</param>
    /// <returns>True if the credit line is valid</returns>
    /// <remarks>If there are no stanzas, the credit line is incomplete</remarks>
    public bool IsValid(bool validateStanzas)
    {
      // The bitwise test makes any type that includes the Text flag require stanzas, whatever
      // other flags are set.
      if (validateStanzas && (Type & CreditType.Text) != 0  && Stanzas.Count == 0) return false;
      return true;
    }

    public override string ToString() { return ToString(true, null); }
    public string ToHtml(bool showPrefix, StanzaCollection stanzaMask)
    {
      string s = ToString(showPrefix, stanzaMask);
      return HtmlParser.UnicodeToEscapeCode(s);
    }
    /// <summary>
    /// Builds "prefix: line, st. stanzas, alt.". The prefix is dropped when showPrefix is false,
    /// the stanza part when StanzasToString returns empty, and ", alt." when Altered is false.
    /// </summary>
    public string ToString(bool showPrefix, StanzaCollection stanzaMask)
    {
      StringBuilder sb = new StringBuilder();
      if (showPrefix)  { sb.Append(GetPrefix()); sb.Append(": "); }
      sb.Append(Line);
      string sz = StanzasToString(stanzaMask);
      if (sz.Length > 0) { sb.Append(", "); sb.Append(sz); }
      if (Altered) { sb.Append(", alt."); }
      return sb.ToString();
    }

    /// <summary>
    /// Stanzas, Altered and the owner play no part here; GetHashCode uses only the line and type,
    /// which equal credits always share.
    /// </summary>
    public override bool Equals(object obj)
    {
      Author p = obj as Author;
			if (p == null) return false;
      return Type.Equals(p.Type) && String.Equals(line, p.line) && minYear==p.minYear && maxYear==p.maxYear;
    }
    public override int GetHashCode()
    {
      return Line.GetHashCode() + Type.GetHashCode();
    }

		/// <summary>
		/// Shallow copy: the clone refers to the same owner and the same stanza collection as the
		/// original.
		/// </summary>
		public Author Clone()
		{
			return (Author)this.MemberwiseClone();
    }
	}

  public sealed class AuthorCollection : CollectionBase
  {
    public Author this[int index] 
    { 
      get { return(Author)List[index]; } 
      set { List[index] = value; }
    }

    public int Add(Author value)     { return List.Add(value); }
    public void Add(AuthorCollection value) { foreach(Author c in value) Add(c); }
    public int IndexOf(Author value) { return List.IndexOf(value); }
    public void Insert(int index, Author value) { List.Insert(index, value); }
    public void Remove(Author value) { List.Remove(value); }
    public bool Contains(Author value) { return List.Contains(value); }

    protected override void OnInsert(int index, object value)
    {
      if(value.GetType() != typeof(Author))
        throw new ArgumentException("value must be of type Author.", "value");
    }

    protected override void OnRemove(int index, object value)
    {
      if(value.GetType() != typeof(Author))
        throw new ArgumentException("value must be of type Author.", "value");
    }

    protected override void OnSet(int index, object oldValue, object newValue)
    {
      if(newValue.GetType() != typeof(Author))
        throw new ArgumentException("newValue must be of type Author.", "newValue");
    }

    protected override void OnValidate(object value)
    {
      if(value.GetType() != typeof(Author))
        throw new ArgumentException("value must be of type Author.");
    }

    public AuthorCollection Clone() 
    {
      AuthorCollection n = new AuthorCollection();
      for (int i=0; i<Count; i++) n.Add(this[i].Clone());
      return n;
    }

    public override bool Equals(object obj) 
    {
      AuthorCollection l = obj as AuthorCollection;
      if (l == null) return false;
      return RENVATRA.Utilities.CompareCollections(this, l);
    }

    public override string ToString() { return this.ToString(null); }
    public string ToString(StanzaCollection stanzaMask)
    {
      return HtmlParser.HtmlToUnicode( GetHtml(stanzaMask) );
    }
    public string GetHtml() { return this.GetHtml(null); }
    public string GetHtml(StanzaCollection stanzaMask)
    {
      // Only adjacent credits merge, and the merged ones omit the prefix. Prefixes A, A, B give
      // "<P>A: x; y</P>", a line break and "<P>B: z</P>", while A, B, A open a new paragraph for
      // the second A. An empty collection returns "".
      string r = "";
      // go through the list, grouping the ones of common type
      if (Count > 0)
      {
        string lastPrefix = "";
        string openTag = "";
        r += "<P>";
        foreach(Author c in this)
        {
          if (c.GetPrefix() == lastPrefix)
          {
            r += "; " + c.ToHtml(false, stanzaMask);
          }
          else
          {
            r += openTag + c.ToHtml(true, stanzaMask);
            openTag = "</P>\r\n<P>";
            lastPrefix = HtmlParser.PlainTextToHtml(c.GetPrefix());
          }
        }
        r += "</P>";
      }
      return r;
    }

    public AuthorCollection() {}
  }
}
