using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.OleDb;
using RENVATRA;
using RENVATRA.Dialogs.Html;
using RENVATRA.Recordsets;

namespace LANROTOR.Recordsets
{
	[Serializable()]
	public sealed class CopyrightCollection : CollectionBase
	{
		public Copyright this[int index] 
		{
			get { return ((Copyright)(this.List[index])); }
			set { this.List[index] = value; }
		}
		public int Add(Copyright value) 
		{
			return(this.List.Add(value));
		}
		public void Add(CopyrightCollection value)
		{
			foreach (Copyright copyright in value)
			{
				this.Add(copyright);
			}
		}
		public int IndexOf(Copyright value) 
		{
			return(this.List.IndexOf(value));
		}
		public void Insert(int index, Copyright value) 
		{
			this.List.Insert(index, value);
		}
		public void Remove(Copyright value) 
		{
			this.List.Remove(value);
		}
		public bool Contains(Copyright value) 
		{
			return(this.List.Contains(value));
		}
		protected override void OnInsert(int index, object value) 
		{
			if (value.GetType() != typeof(Copyright))
				throw new ArgumentException("value must be of type Copyright.", "value");
		}
		protected override void OnRemove(int index, object value) 
		{
			if (value.GetType() != typeof(Copyright))
				throw new ArgumentException("value must be of type Copyright.", "value");
		}
		protected override void OnSet(int index, object oldValue, object newValue) 
		{
			if (newValue.GetType() != typeof(Copyright))
				throw new ArgumentException("newValue must be of type Copyright.", "newValue");
		}
		protected override void OnValidate(object value) 
		{
			if (value.GetType() != typeof(Copyright))
				throw new ArgumentException("value must be of type Copyright.");
		}
		public CopyrightCollection Clone()
		{
			CopyrightCollection clone = new CopyrightCollection();
			for (int i = 0; i < this.Count; i++)
			{
				clone.Add(this[i].Clone());
			}
			return clone;
		}
		public override bool Equals(object obj)
		{
			CopyrightCollection collection = obj as CopyrightCollection;
			if (collection == null)
			{
				return false;
			}
			return Utilities.CompareCollections(this, collection);
		}
		public override string ToString()
		{
			return this.ToString(null, null);
		}
		public string ToString(StanzaCollection stanzaMask, PackagePermissionCollection permissions)
		{
			return this.ToString(stanzaMask, permissions, true);
		}
		public string ToString(StanzaCollection stanzaMask, PackagePermissionCollection permissions, bool lineBreaks)
		{
			return RENVATRA.Dialogs.Html.HtmlParser.HtmlToUnicode(this.GetHtml(stanzaMask, permissions, lineBreaks));
		}
		
		public string GetHtml()
		{
			return this.GetHtml(null, null);
		}
		public string GetHtml(StanzaCollection stanzaMask, PackagePermissionCollection permissions)
		{
			return this.GetHtml(stanzaMask, permissions, true);
		}
		/// <summary>
		/// With lineBreaks each run becomes its own &lt;P&gt; paragraph, and without it runs are
		/// separated by "; ". Only adjacent credits group: Music A, Music B, Text C gives
		/// "&lt;P&gt;Music: © A; © B&lt;/P&gt;\r\n&lt;P&gt;Text: © C&lt;/P&gt;", while Music, Text,
		/// Music gives three paragraphs. An empty collection returns an empty string.
		/// </summary>
		public string GetHtml(StanzaCollection stanzaMask, PackagePermissionCollection permissions, bool lineBreaks)
		{
			string copyrights = "";
			if (this.Count > 0)
			{
				string prefix = "";
				string divider = "";
				if (lineBreaks)
				{
					copyrights += "<P>";
				}
				foreach (Copyright copyright in this)
				{
					// A credit with the same prefix as the previous one continues the run without
					// repeating the prefix.
					if (copyright.GetPrefix(stanzaMask) == prefix)
					{
						copyrights += "; " + copyright.ToHtml(false, stanzaMask);
						// Attach extra permissions.
						if (permissions != null)
						{
							string permission = permissions[copyright].ToHtml();
							if (permission.Length > 0)
							{
								copyrights += " " + permission;
							}
						}
					}
					else
					{
						copyrights += divider + copyright.ToHtml(true, stanzaMask);
						// Attach extra permissions.
						if (permissions != null)
						{
							string permission = permissions[copyright].ToHtml();
							if (permission.Length > 0)
							{
								copyrights += " " + permission;
							}
						}
						// The divider is set only after the first run is written, so no separator
						// comes before it.
						if (lineBreaks)
						{
							divider = "</P>\r\n<P>";
						}
						else
						{
							divider = "; ";
						}
						prefix = copyright.GetPrefix(stanzaMask);
					}
				}
				if (lineBreaks)
				{
					copyrights += "</P>";
				}
			}
			return copyrights;
		}		
	}
}
