// Stands in for MSHTML (with HTMLDocument.cs): the markup of a document and what the document hands
// out over it. The markup is a list of tokens (a character, a start or end tag, or the unparsed text
// of a STYLE or SCRIPT element); a position is the index of the token it stands before. Elements,
// text ranges and markup pointers are positions in that list; pointers and ranges keep their place
// while the markup changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Text;

namespace RENVATRA.Dialogs.Html
{
	internal sealed class Tok
	{
		public char Ch;
		public string Raw;
		public Element El;
		public bool End;
		public int Pos;
		public Element Parent;

		public bool IsChar {
			get { return El == null && Raw == null; }
		}
	}

	internal sealed class Element : IHTMLBodyElement, IHTMLElement2
	{
		public readonly HTMLDocument Doc;
		public readonly string Name;
		public readonly HtmlAttributeCollection Attributes = new HtmlAttributeCollection();
		public Tok Begin;
		public Tok End;
		public Element Parent;

		public Element(HTMLDocument doc, string name) {
			Doc = doc;
			Name = name;
		}

		/// <summary>An element without an end tag (BR, IMG …) is one token.</summary>
		public bool IsVoid {
			get { return Begin == End; }
		}

		public Element Clone() {
			Element clone = new Element(Doc, Name);
			foreach (HtmlAttribute attribute in Attributes) {
				HtmlAttribute copy = new HtmlAttribute();
				copy.Name = attribute.Name;
				copy.Value = attribute.Value;
				clone.Attributes.Add(copy);
			}
			return clone;
		}

		public bool Within(Element ancestor) {
			for (Element e = this; e != null; e = e.Parent)
				if (e == ancestor)
					return true;
			return false;
		}

		public string tagName {
			get { return Name; }
		}

		public IHTMLElement parentElement {
			get { return Parent; }
		}

		public IHTMLElementCollection all {
			get { return new ElementCollection(Doc.ElementsIn(Begin.Pos + 1, End.Pos)); }
		}

		public string className {
			get {
				foreach (HtmlAttribute attribute in Attributes)
					if (string.Equals(attribute.Name, "class", StringComparison.OrdinalIgnoreCase))
						return attribute.Value ?? "";
				return "";
			}
		}

		public string innerHTML {
			get { return IsVoid ? "" : Doc.Serialize(Begin.Pos + 1, End.Pos); }
		}

		public string outerHTML {
			get { return Doc.Serialize(Begin.Pos, End.Pos + 1); }
		}

		/// <summary>
		/// Every element gives the document's scroll height in this stub. In MSHTML, each element
		/// has its own scrollHeight.
		/// </summary>
		public int GetScrollHeight() {
			return Doc.ScrollHeight();
		}

		public IHTMLTxtRange createTextRange() {
			return new TxtRange(Doc, Begin.Pos + 1, End.Pos);
		}
	}

	internal sealed class ElementCollection : IHTMLElementCollection
	{
		private readonly List<Element> elements;

		public ElementCollection(List<Element> elements) {
			this.elements = elements;
		}

		public IEnumerator GetEnumerator() {
			return elements.GetEnumerator();
		}
	}

	/// <summary>
	/// A markup pointer, also the display pointer. Cp is -1 until it is placed.
	/// </summary>
	internal sealed class Pointer : IMarkupPointer, IDisplayPointer
	{
		private readonly HTMLDocument doc;
		public int Cp = -1;

		public Pointer(HTMLDocument doc, int cp) {
			this.doc = doc;
			Cp = cp;
			doc.Track(this);
		}

		public void MoveAdjacentToElement(IHTMLElement element, POINTER_ADJACENCY adjacency) {
			MoveAdjacentToElement(element, (int) adjacency);
		}

		public void MoveAdjacentToElement(IHTMLElement element, int adjacency) {
			Element e = (Element) element;
			switch (adjacency) {
				case 0: Cp = e.Begin.Pos; break;
				case 1: Cp = e.Begin.Pos + 1; break;
				case 2: Cp = e.End.Pos; break;
				default: Cp = e.End.Pos + 1; break;
			}
		}

		public void IsRightOfOrEqualTo(IMarkupPointer other, out bool result) {
			result = Cp >= ((Pointer) other).Cp;
		}

		public void IsLeftOfOrEqualTo(IMarkupPointer other, out bool result) {
			result = Cp <= ((Pointer) other).Cp;
		}

		public void MoveToMarkupPointer(IMarkupPointer pointer, IDisplayPointer lineContext) {
			Cp = ((Pointer) pointer).Cp;
		}
	}

	internal sealed class TxtRange : IHTMLTxtRange
	{
		private readonly HTMLDocument doc;
		private readonly Pointer start;
		private readonly Pointer end;

		public TxtRange(HTMLDocument doc, int s, int e) {
			this.doc = doc;
			start = new Pointer(doc, s);
			end = new Pointer(doc, e);
		}

		public int S {
			get { return doc.Inside(Math.Min(start.Cp, end.Cp)); }
		}

		public int E {
			get { return doc.Inside(Math.Max(start.Cp, end.Cp)); }
		}

		public void Set(int s, int e) {
			start.Cp = s;
			end.Cp = e;
		}

		public string htmlText {
			get { return doc.SerializeWhole(S, E); }
		}

		public void pasteHTML(string html) {
			doc.PasteHtml(this, html);
		}

		public void select() {
			doc.Select(S, E);
		}

		public bool execCommand(string cmdID, bool showUI, object value) {
			return doc.Command(cmdID, this, value, showUI);
		}

		public IHTMLTxtRange duplicate() {
			return new TxtRange(doc, S, E);
		}

		public void collapse(bool toStart) {
			if (toStart)
				Set(S, S);
			else
				Set(E, E);
		}

		public IHTMLElement parentElement() {
			return doc.CommonContainer(S, E);
		}

		public void moveToElementText(IHTMLElement element) {
			Element e = (Element) element;
			Set(e.Begin.Pos + (e.IsVoid ? 0 : 1), e.End.Pos);
		}

		public void setEndPoint(string how, IHTMLTxtRange sourceRange) {
			TxtRange source = (TxtRange) sourceRange;
			int s = S, e = E;
			int from = how.EndsWith("ToStart", StringComparison.OrdinalIgnoreCase) ? source.S : source.E;
			if (how.StartsWith("Start", StringComparison.OrdinalIgnoreCase))
				Set(from, Math.Max(from, e));
			else
				Set(Math.Min(s, from), from);
		}
	}

	internal sealed class SelectionObject : IHTMLSelectionObject
	{
		private readonly HTMLDocument doc;

		public SelectionObject(HTMLDocument doc) {
			this.doc = doc;
		}

		public object createRange() {
			return new TxtRange(doc, doc.Selection.S, doc.Selection.E);
		}

		public string SelectionType {
			// Never "Control" in this stub. MSHTML gives "Control" for a control selection.
			get { return doc.Selection.S == doc.Selection.E ? "None" : "Text"; }
		}

		public void Empty() {
			doc.Select(doc.Selection.S, doc.Selection.S);
		}
	}

	internal sealed class Window : IHTMLWindow2
	{
		public object OnScroll;
		public IHTMLEventObj Event;

		public object onscroll {
			// Set only in this stub; MSHTML's onscroll can also be read.
			set { OnScroll = value; }
		}

		public IHTMLEventObj eventobj {
			get { return Event; }
		}
	}

	internal sealed class EventObj : IHTMLEventObj
	{
		private readonly string type;

		public EventObj(string type) {
			this.type = type;
		}

		public string EventType {
			get { return type; }
		}
	}

	/// <summary>
	/// The caret is the collapsed selection.
	/// </summary>
	internal sealed class Caret : IHTMLCaret
	{
		private readonly HTMLDocument doc;

		public Caret(HTMLDocument doc) {
			this.doc = doc;
		}

		/// <summary>
		/// This stub ignores scrollIntoView and direction. MSHTML scrolls the caret into view when
		/// asked.
		/// </summary>
		public void MoveCaretToPointer(IDisplayPointer pointer, bool scrollIntoView, CARET_DIRECTION direction) {
			int cp = ((Pointer) pointer).Cp;
			doc.Select(cp, cp);
		}

		public void GetLocation(out Point point, bool translate) {
			point = doc.CaretLocation();
		}
	}

	/// <summary>
	/// Reads HTML into tokens the way a browser would: missing end tags are supplied, stray ones
	/// dropped, and a whole document gets its HTML and BODY elements.
	/// </summary>
	internal static class HtmlReader
	{
		private static readonly string[] voids = { "AREA", "BASE", "BR", "COL", "EMBED", "HR", "IMG", "INPUT", "LINK", "META", "PARAM", "WBR" };
		private static readonly string[] heads = { "BASE", "LINK", "META", "SCRIPT", "STYLE", "TITLE" };
		private static readonly string[] closesP = { "ADDRESS", "BLOCKQUOTE", "CENTER", "DIV", "DL", "FORM", "H1", "H2", "H3", "H4", "H5", "H6", "HR", "OL", "P", "PRE", "UL" };
		private static readonly string[] scopes = { "BODY", "BUTTON", "CAPTION", "HTML", "OBJECT", "TABLE", "TD", "TH" };

		public static List<Tok> Read(HTMLDocument doc, string html, bool document, out Element body) {
			List<Tok> toks = new List<Tok>();
			List<Element> open = new List<Element>();
			body = null;
			if (document)
				Open(doc, toks, open, "HTML", null);
			int i = 0;
			while (i < html.Length) {
				int lt = html.IndexOf('<', i);
				if (lt < 0)
					lt = html.Length;
				if (lt > i)
					body = Text(doc, toks, open, WebUtility.HtmlDecode(html.Substring(i, lt - i)), document, body);
				i = lt;
				if (i >= html.Length)
					break;
				if (string.CompareOrdinal(html, i, "<!--", 0, 4) == 0) {
					int end = html.IndexOf("-->", i + 4, StringComparison.Ordinal);
					i = end < 0 ? html.Length : end + 3;
					continue;
				}
				if (i + 1 < html.Length && (html[i + 1] == '!' || html[i + 1] == '?')) {
					int end = html.IndexOf('>', i);
					i = end < 0 ? html.Length : end + 1;
					continue;
				}
				bool close = i + 1 < html.Length && html[i + 1] == '/';
				int j = i + (close ? 2 : 1);
				int nameStart = j;
				while (j < html.Length && char.IsLetterOrDigit(html[j]))
					j++;
				if (j == nameStart) {
					body = Text(doc, toks, open, "<", document, body);
					i++;
					continue;
				}
				string name = html.Substring(nameStart, j - nameStart).ToUpperInvariant();
				HtmlAttributeCollection attributes = Attributes(html, ref j);
				i = j;
				if (name == "HTML" || name == "HEAD" || name == "BODY") {
					if (document && !close && name == "BODY" && body == null)
						body = Body(doc, toks, open, attributes);
					else if (document && !close && name == "HTML")
						CopyAttributes(attributes, open[0]);
					continue;
				}
				if (close) {
					Close(toks, open, name);
					continue;
				}
				if (document && body == null && Array.IndexOf(heads, name) < 0)
					body = Body(doc, toks, open, null);
				if (Array.IndexOf(closesP, name) >= 0)
					CloseInScope(toks, open, "P", scopes);
				if (name == "LI")
					CloseInScope(toks, open, "LI", new string[] { "OL", "UL", "TABLE", "TD", "TH", "BODY" });
				if (name == "TR")
					CloseInScope(toks, open, "TR", new string[] { "TABLE" });
				if (name == "TD" || name == "TH") {
					CloseInScope(toks, open, "TD", new string[] { "TR", "TABLE" });
					CloseInScope(toks, open, "TH", new string[] { "TR", "TABLE" });
				}
				Element element = Open(doc, toks, open, name, attributes);
				if (name == "STYLE" || name == "SCRIPT") {
					int end = html.IndexOf("</" + name, i, StringComparison.OrdinalIgnoreCase);
					if (end < 0)
						end = html.Length;
					Tok raw = new Tok();
					raw.Raw = html.Substring(i, end - i);
					toks.Add(raw);
					Close(toks, open, name);
					int gt = html.IndexOf('>', end);
					i = gt < 0 ? html.Length : gt + 1;
				}
			}
			if (document && body == null)
				body = Body(doc, toks, open, null);
			while (open.Count > 0)
				Pop(toks, open);
			return toks;
		}

		private static Element Open(HTMLDocument doc, List<Tok> toks, List<Element> open, string name, HtmlAttributeCollection attributes) {
			Element element = new Element(doc, name);
			if (attributes != null)
				CopyAttributes(attributes, element);
			Tok begin = new Tok();
			begin.El = element;
			element.Begin = begin;
			toks.Add(begin);
			if (Array.IndexOf(voids, name) >= 0)
				element.End = begin;
			else
				open.Add(element);
			return element;
		}

		private static void CopyAttributes(HtmlAttributeCollection attributes, Element element) {
			foreach (HtmlAttribute attribute in attributes)
				element.Attributes.Add(attribute);
		}

		private static Element Body(HTMLDocument doc, List<Tok> toks, List<Element> open, HtmlAttributeCollection attributes) {
			while (open.Count > 1)
				Pop(toks, open);
			return Open(doc, toks, open, "BODY", attributes);
		}

		private static Element Text(HTMLDocument doc, List<Tok> toks, List<Element> open, string text, bool document, Element body) {
			if (document && body == null && (open.Count == 0 || open[open.Count - 1].Name != "TITLE")) {
				if (text.Trim().Length == 0)
					return body;
				body = Body(doc, toks, open, null);
			}
			foreach (char c in text) {
				Tok t = new Tok();
				t.Ch = c;
				toks.Add(t);
			}
			return body;
		}

		private static void Pop(List<Tok> toks, List<Element> open) {
			Element element = open[open.Count - 1];
			open.RemoveAt(open.Count - 1);
			Tok end = new Tok();
			end.El = element;
			end.End = true;
			element.End = end;
			toks.Add(end);
		}

		private static void Close(List<Tok> toks, List<Element> open, string name) {
			for (int k = open.Count - 1; k >= 0; k--) {
				if (open[k].Name == "BODY" || open[k].Name == "HTML")
					return;
				if (open[k].Name == name) {
					while (open.Count > k)
						Pop(toks, open);
					return;
				}
			}
		}

		private static void CloseInScope(List<Tok> toks, List<Element> open, string name, string[] boundaries) {
			for (int k = open.Count - 1; k >= 0; k--) {
				if (open[k].Name == name) {
					while (open.Count > k)
						Pop(toks, open);
					return;
				}
				if (Array.IndexOf(boundaries, open[k].Name) >= 0)
					return;
			}
		}

		/// <summary>
		/// Reads the attributes of a tag from j up to and past its '&gt;'.
		/// </summary>
		private static HtmlAttributeCollection Attributes(string html, ref int j) {
			HtmlAttributeCollection attributes = new HtmlAttributeCollection();
			while (j < html.Length) {
				char c = html[j];
				if (c == '>') {
					j++;
					break;
				}
				if (char.IsWhiteSpace(c) || c == '/') {
					j++;
					continue;
				}
				int nameStart = j;
				while (j < html.Length && !char.IsWhiteSpace(html[j]) && html[j] != '=' && html[j] != '>' && html[j] != '/')
					j++;
				HtmlAttribute attribute = new HtmlAttribute();
				attribute.Name = html.Substring(nameStart, j - nameStart);
				while (j < html.Length && char.IsWhiteSpace(html[j]))
					j++;
				if (j < html.Length && html[j] == '=') {
					j++;
					while (j < html.Length && char.IsWhiteSpace(html[j]))
						j++;
					int valueStart = j;
					if (j < html.Length && (html[j] == '"' || html[j] == '\'')) {
						int end = html.IndexOf(html[j], j + 1);
						if (end < 0)
							end = html.Length;
						valueStart = j + 1;
						j = end;
						attribute.Value = WebUtility.HtmlDecode(html.Substring(valueStart, j - valueStart));
						j = Math.Min(j + 1, html.Length);
					} else {
						while (j < html.Length && !char.IsWhiteSpace(html[j]) && html[j] != '>')
							j++;
						attribute.Value = WebUtility.HtmlDecode(html.Substring(valueStart, j - valueStart));
					}
				}
				attributes.Add(attribute);
			}
			return attributes;
		}

		/// <summary>
		/// Writes a token as HTML: tag names upper case, attribute values quoted unless they are one
		/// plain word.
		/// </summary>
		public static void Write(Tok t, StringBuilder html) {
			if (t.Raw != null) {
				html.Append(t.Raw);
			} else if (t.El == null) {
				switch (t.Ch) {
					case '&': html.Append("&amp;"); break;
					case '<': html.Append("&lt;"); break;
					case '>': html.Append("&gt;"); break;
					case '\u00A0': html.Append("&nbsp;"); break;
					default: html.Append(t.Ch); break;
				}
			} else if (t.End && !t.El.IsVoid) {
				html.Append("</").Append(t.El.Name).Append('>');
			} else {
				html.Append('<').Append(t.El.Name);
				foreach (HtmlAttribute attribute in t.El.Attributes) {
					html.Append(' ').Append(attribute.Name);
					if (attribute.Value != null)
						html.Append('=').Append(Quote(attribute.Value));
				}
				html.Append('>');
			}
		}

		private static string Quote(string value) {
			bool word = value.Length > 0;
			foreach (char c in value)
				word &= char.IsLetterOrDigit(c) || c == '-' || c == '_' || c == '.';
			if (word)
				return value;
			return "\"" + value.Replace("&", "&amp;").Replace("\"", "&quot;") + "\"";
		}
	}
}
