// Stands in for MSHTML's HTML document, the HTMLDocument coclass (with Markup.cs, DocumentWindow.cs and
// DocumentPrinter.cs). MSHTML is a renderer and is not rebuilt: this document keeps the HTML written
// into it as markup and reads it back, runs the editing commands the editor sends on its selection and
// ranges, tells its site of its ready state, changes and events, shows its text in a plain view in the
// site's window and prints that text.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace RENVATRA.Dialogs.Html
{
	[ComVisible(true)]
	public class HTMLDocument : IHTMLDocument2, IHTMLDocument5, IOleCommandTarget, IMarkupServices, IMarkupContainer2,
		IDisplayServices, IServiceProvider, IHTMLEditServices, IOleObject, IOleInPlaceActiveObject,
		IConnectionPointContainer, IConnectionPoint
	{
		private static readonly Guid CGID_MSHTML = new Guid("DE4BA900-59CA-11CF-9592-444553540000");
		private static readonly Guid SID_SHTMLEditServices = new Guid("3050f7f9-98b5-11cf-bb82-00aa00bdce0b");
		private static readonly Guid IID_IPropertyNotifySink = new Guid("9BFBBC02-EFF1-101A-84ED-00AA00341D07");
		private const int DISPID_READYSTATE = -525;
		private const int E_FAIL = unchecked((int) 0x80004005);
		private const int E_NOINTERFACE = unchecked((int) 0x80004002);
		private const int OLECMDERR_E_NOTSUPPORTED = unchecked((int) 0x80040100);
		private const int OLECMDERR_E_DISABLED = unchecked((int) 0x80040101);
		private const int OLECMDERR_E_CANCELED = unchecked((int) 0x80040103);
		private const int OLECMDERR_E_UNKNOWNGROUP = unchecked((int) 0x80040104);

		/// <summary>The IDM_ command ids the editor sends, by command name.</summary>
		private static readonly Dictionary<uint, string> idms = new Dictionary<uint, string> {
			{ 15, "copy" }, { 16, "cut" }, { 17, "delete" }, { 27, "print" }, { 29, "redo" }, { 31, "selectall" },
			{ 43, "undo" }, { 52, "bold" }, { 56, "italic" }, { 2003, "printpreview" }, { 2138, "stop" },
			{ 2230, "removeformat" }, { 2420, "overridecursor" } };
		private static readonly string[] blocks = { "ADDRESS", "BLOCKQUOTE", "BODY", "CENTER", "DIV", "DL", "FORM", "H1", "H2", "H3", "H4", "H5", "H6", "HR", "LI", "OL", "P", "PRE", "TABLE", "TR", "UL" };
		private static readonly string[] lines = { "ADDRESS", "CENTER", "DIV", "H1", "H2", "H3", "H4", "H5", "H6", "LI", "P", "PRE" };
		private static readonly string[] cells = { "BLOCKQUOTE", "BODY", "TD", "TH" };
		private static readonly string[] formats = { "B", "BIG", "EM", "FONT", "I", "S", "SMALL", "SPAN", "STRIKE", "STRONG", "SUB", "SUP", "U" };

		private List<Tok> toks = new List<Tok>();
		private Element body;
		private TxtRange selection;
		private string readyState = "uninitialized";
		private bool designMode;
		private StringBuilder written;
		private readonly Timer loading = new Timer();
		private readonly List<WeakReference> pointers = new List<WeakReference>();
		private readonly List<IHTMLChangeSink> changeSinks = new List<IHTMLChangeSink>();
		private readonly List<IHTMLEditDesigner> designers = new List<IHTMLEditDesigner>();
		private readonly Dictionary<int, IPropertyNotifySink> notifySinks = new Dictionary<int, IPropertyNotifySink>();
		private int lastCookie;
		private object keyPress, click, focusIn, focusOut;
		private readonly Window window = new Window();
		private readonly Stack<Snapshot> undo = new Stack<Snapshot>();
		private readonly Stack<Snapshot> redo = new Stack<Snapshot>();
		private IOleClientSite site;
		private DocumentWindow view;
		private List<int> viewMap = new List<int>();
		// The BODY rule of the document's style sheet.
		private Font font;
		private int zoom = 100;
		private Color back = Color.Empty;

		private sealed class Snapshot
		{
			public string Html;
			public int S, E;
		}

		public HTMLDocument() {
			loading.Interval = 1;
			loading.Tick += new EventHandler(Loaded);
			Read("");
		}

		internal TxtRange Selection {
			get { return selection; }
		}

		/// <summary>
		/// A place brought inside the body's content.
		/// </summary>
		internal int Inside(int cp) {
			return Math.Max(body.Begin.Pos + 1, Math.Min(cp, body.End.Pos));
		}

		private bool Ready {
			get { return readyState == "complete"; }
		}

		#region Loading

		/// <summary>
		/// Takes in new markup. The document is "loading" until the message loop next runs; then it is
		/// "complete" and tells its sinks.
		/// </summary>
		private void Load(string html) {
			Read(html);
			readyState = "loading";
			ShowText();
			loading.Stop();
			loading.Start();
		}

		private void Read(string html) {
			toks = HtmlReader.Read(this, html, true, out body);
			Renumber();
			pointers.Clear();
			changeSinks.Clear();
			designers.Clear();
			undo.Clear();
			redo.Clear();
			keyPress = click = focusIn = focusOut = window.OnScroll = null;
			selection = new TxtRange(this, body.Begin.Pos + 1, body.Begin.Pos + 1);
			ReadStyle();
		}

		private void Loaded(object sender, EventArgs e) {
			loading.Stop();
			readyState = "complete";
			HostInfo();
			foreach (IPropertyNotifySink sink in new List<IPropertyNotifySink>(notifySinks.Values))
				sink.OnChanged(DISPID_READYSTATE);
		}

		/// <summary>
		/// Reads zoom, font, background color of the BODY rule in the document's STYLE elements.
		/// </summary>
		private void ReadStyle() {
			StringBuilder css = new StringBuilder();
			foreach (Tok t in toks)
				if (t.Raw != null && t.Parent != null && t.Parent.Name == "STYLE")
					css.Append(t.Raw);
			Match rule = Regex.Match(css.ToString(), @"\bBODY\s*\{([^}]*)\}", RegexOptions.IgnoreCase);
			string rules = rule.Success ? rule.Groups[1].Value : "";
			Match m = Regex.Match(rules, @"\bzoom\s*:\s*(\d+)%", RegexOptions.IgnoreCase);
			zoom = m.Success ? Math.Max(1, int.Parse(m.Groups[1].Value)) : 100;
			m = Regex.Match(rules, @"background-color\s*:\s*(#[0-9A-Fa-f]{6})", RegexOptions.IgnoreCase);
			back = m.Success ? ColorTranslator.FromHtml(m.Groups[1].Value) : Color.Empty;
			m = Regex.Match(rules, @"font-family\s*:\s*'?([^;']+)'?\s*;", RegexOptions.IgnoreCase);
			Match size = Regex.Match(rules, @"font-size\s*:\s*([\d.]+)pt", RegexOptions.IgnoreCase);
			font = null;
			if (m.Success)
				font = new Font(m.Groups[1].Value.Trim(), size.Success ? float.Parse(size.Groups[1].Value, CultureInfo.InvariantCulture) : 12f);
		}

		#endregion

		#region Markup

		private void Renumber() {
			List<Element> open = new List<Element>();
			for (int i = 0; i < toks.Count; i++) {
				Tok t = toks[i];
				t.Pos = i;
				Element parent = open.Count > 0 ? open[open.Count - 1] : null;
				if (t.El == null) {
					t.Parent = parent;
				} else if (t.End && !t.El.IsVoid) {
					open.RemoveAt(open.Count - 1);
					t.Parent = t.El.Parent;
				} else {
					t.El.Parent = parent;
					t.Parent = parent;
					if (!t.El.IsVoid)
						open.Add(t.El);
				}
			}
		}

		internal void Track(Pointer pointer) {
			pointers.Add(new WeakReference(pointer));
		}

		private List<Pointer> Live() {
			List<Pointer> live = new List<Pointer>();
			pointers.RemoveAll(delegate(WeakReference r) { return !r.IsAlive; });
			foreach (WeakReference r in pointers) {
				Pointer p = r.Target as Pointer;
				if (p != null && p.Cp >= 0)
					live.Add(p);
			}
			return live;
		}

		/// <summary>
		/// Runs a change of the markup. Afterwards each pointer stands after the token it stood after;
		/// if that went, before the token it stood before; if both went, where the removal was. The
		/// change sinks are told and the view shows the new text.
		/// </summary>
		private void Mutate(Action change) {
			List<Tok> before = new List<Tok>(toks);
			List<Pointer> live = Live();
			int[] at = new int[live.Count];
			for (int k = 0; k < live.Count; k++)
				at[k] = Math.Min(live[k].Cp, toks.Count);
			change();
			Renumber();
			HashSet<Tok> alive = new HashSet<Tok>(toks);
			for (int k = 0; k < live.Count; k++) {
				Tok left = at[k] > 0 ? before[at[k] - 1] : null;
				Tok right = at[k] < before.Count ? before[at[k]] : null;
				if (left == null)
					live[k].Cp = 0;
				else if (alive.Contains(left))
					live[k].Cp = left.Pos + 1;
				else if (right != null && alive.Contains(right))
					live[k].Cp = right.Pos;
				else {
					int i = at[k] - 2;
					while (i >= 0 && !alive.Contains(before[i]))
						i--;
					live[k].Cp = i < 0 ? 0 : before[i].Pos + 1;
				}
			}
			ShowText();
			foreach (IHTMLChangeSink sink in changeSinks.ToArray())
				sink.Notify();
		}

		/// <summary>
		/// Removes what lies between s and e. Elements wholly inside go; when as many elements end in
		/// it as begin in it, the blocks on both sides are joined, else their tags stay.
		/// </summary>
		private int Remove(int s, int e) {
			if (e <= s)
				return s;
			List<Element> ends = new List<Element>();
			List<Element> begins = new List<Element>();
			for (int i = s; i < e; i++) {
				Tok t = toks[i];
				if (t.El == null || t.El.IsVoid)
					continue;
				if (t.End && t.El.Begin.Pos < s)
					ends.Add(t.El);
				else if (!t.End && t.El.End.Pos >= e)
					begins.Add(t.El);
			}
			bool join = ends.Count > 0 && ends.Count == begins.Count;
			List<Tok> keep = new List<Tok>();
			for (int i = s; i < e && !join; i++) {
				Tok t = toks[i];
				if (t.El != null && (ends.Contains(t.El) || begins.Contains(t.El)))
					keep.Add(t);
			}
			for (int k = 0; join && k < ends.Count; k++) {
				Element joined = begins[begins.Count - 1 - k];
				ends[k].End = joined.End;
				joined.End.El = ends[k];
			}
			toks.RemoveRange(s, e - s);
			toks.InsertRange(s, keep);
			Renumber();
			return s;
		}

		/// <summary>
		/// Inserts tokens at a place. Blocks (or split) inserted inside a paragraph split it, and the
		/// elements it is in, there; halves left empty go, or with fill get a non-breaking space.
		/// Returns the place after the inserted tokens (after a split without tokens: the start of the
		/// second half).
		/// </summary>
		private int Insert(int at, List<Tok> fragment, bool split, bool fill) {
			int depth = 0;
			foreach (Tok t in fragment) {
				if (t.El == null || t.El.IsVoid) {
					split |= depth == 0 && t.El != null && Array.IndexOf(blocks, t.El.Name) >= 0;
					continue;
				}
				if (t.End)
					depth--;
				else
					split |= depth++ == 0 && Array.IndexOf(blocks, t.El.Name) >= 0;
			}
			List<Element> chain = new List<Element>();
			if (split)
				chain = ParagraphChain(at);
			List<Tok> ins = new List<Tok>();
			List<Element> halves = new List<Element>();
			foreach (Element e in chain) {
				Element half = e.Clone();
				half.End = e.End;
				half.End.El = half;
				e.End = new Tok();
				e.End.El = e;
				e.End.End = true;
				ins.Add(e.End);
				halves.Add(half);
			}
			ins.AddRange(fragment);
			for (int k = halves.Count - 1; k >= 0; k--) {
				halves[k].Begin = new Tok();
				halves[k].Begin.El = halves[k];
				ins.Add(halves[k].Begin);
			}
			toks.InsertRange(at, ins);
			Renumber();
			List<Element> split2 = new List<Element>(chain);
			split2.AddRange(halves);
			foreach (Element e in split2) {
				if (e.End.Pos != e.Begin.Pos + 1)
					continue;
				if (fill) {
					Tok space = new Tok();
					space.Ch = '\u00A0';
					toks.Insert(e.End.Pos, space);
				} else {
					toks.Remove(e.Begin);
					toks.Remove(e.End);
				}
				Renumber();
			}
			if (fragment.Count > 0)
				return fragment[fragment.Count - 1].Pos + 1;
			return halves.Count > 0 ? halves[0].Begin.Pos + 1 : at;
		}

		/// <summary>
		/// The elements from the one at a place up to the paragraph it is in, innermost first; empty
		/// when it is in no paragraph of its cell.
		/// </summary>
		private List<Element> ParagraphChain(int at) {
			List<Element> chain = new List<Element>();
			for (Element e = ContainerAt(at); e != null && Array.IndexOf(cells, e.Name) < 0 && e.Name != "TABLE"; e = e.Parent) {
				chain.Add(e);
				if (e.Name == "P")
					return chain;
			}
			return new List<Element>();
		}

		/// <summary>
		/// Wraps each run of the given characters (neighbours in one element) in an element like model.
		/// Runs of white space alone are left.
		/// </summary>
		private void Wrap(List<Tok> chars, Element model) {
			List<List<Tok>> runs = new List<List<Tok>>();
			Tok last = null;
			foreach (Tok t in chars) {
				if (last == null || t.Pos != last.Pos + 1 || t.Parent != last.Parent)
					runs.Add(new List<Tok>());
				runs[runs.Count - 1].Add(t);
				last = t;
			}
			for (int k = runs.Count - 1; k >= 0; k--) {
				List<Tok> run = runs[k];
				if (run.TrueForAll(delegate(Tok t) { return char.IsWhiteSpace(t.Ch) && t.Ch != '\u00A0'; }))
					continue;
				Element e = model.Clone();
				e.Begin = new Tok();
				e.Begin.El = e;
				e.End = new Tok();
				e.End.El = e;
				e.End.End = true;
				toks.Insert(run[run.Count - 1].Pos + 1, e.End);
				toks.Insert(run[0].Pos, e.Begin);
			}
			Renumber();
		}

		private void Unwrap(Element e) {
			toks.Remove(e.Begin);
			toks.Remove(e.End);
		}

		/// <summary>
		/// The element that holds the place: the one whose start tag is just before it, or the parent of
		/// the token before it.
		/// </summary>
		internal Element ContainerAt(int p) {
			p = Math.Max(0, Math.Min(p, toks.Count));
			if (p == 0)
				return null;
			Tok t = toks[p - 1];
			if (t.El != null && !t.End && !t.El.IsVoid)
				return t.El;
			return t.Parent;
		}

		internal Element CommonContainer(int s, int e) {
			Element a = ContainerAt(s);
			for (Element b = ContainerAt(e); b != null; b = b.Parent)
				if (a != null && a.Within(b))
					return b;
			return body;
		}

		internal List<Element> ElementsIn(int a, int b) {
			List<Element> elements = new List<Element>();
			for (int i = Math.Max(0, a); i < b && i < toks.Count; i++)
				if (toks[i].El != null && !toks[i].End)
					elements.Add(toks[i].El);
			return elements;
		}

		private List<Tok> CharsIn(int s, int e) {
			List<Tok> chars = new List<Tok>();
			for (int i = s; i < e; i++)
				if (toks[i].IsChar)
					chars.Add(toks[i]);
			return chars;
		}

		private static Element Ancestor(Element e, string[] names, string[] stops) {
			for (; e != null; e = e.Parent) {
				if (Array.IndexOf(names, e.Name) >= 0)
					return e;
				if (stops != null && Array.IndexOf(stops, e.Name) >= 0)
					return null;
			}
			return null;
		}

		internal string Serialize(int a, int b) {
			StringBuilder html = new StringBuilder();
			for (int i = a; i < b; i++)
				HtmlReader.Write(toks[i], html);
			return html.ToString();
		}

		/// <summary>
		/// The HTML between two places with the tags of the elements it starts or ends inside added,
		/// so that it stands on its own.
		/// </summary>
		internal string SerializeWhole(int s, int e) {
			List<Element> ends = new List<Element>();
			List<Element> begins = new List<Element>();
			for (int i = s; i < e; i++) {
				Tok t = toks[i];
				if (t.El == null || t.El.IsVoid)
					continue;
				if (t.End && t.El.Begin.Pos < s)
					ends.Insert(0, t.El);
				else if (!t.End && t.El.End.Pos >= e)
					begins.Insert(0, t.El);
			}
			StringBuilder html = new StringBuilder();
			foreach (Element el in ends)
				HtmlReader.Write(el.Begin, html);
			html.Append(Serialize(s, e));
			foreach (Element el in begins)
				HtmlReader.Write(el.End, html);
			return html.ToString();
		}

		private List<Tok> Fragment(string html) {
			Element none;
			return HtmlReader.Read(this, html, false, out none);
		}

		#endregion

		#region Text and view

		/// <summary>
		/// The text between two places as the plain view shows it: white space collapsed, blocks and
		/// BR on lines of their own, table cells apart by tabs, an image as a box. map gets the token
		/// each character comes from.
		/// </summary>
		private string Render(int a, int b, List<int> map) {
			StringBuilder text = new StringBuilder();
			List<int> from = new List<int>();
			bool lineStart = true;
			int space = -1;
			for (int i = a; i < b; i++) {
				Tok t = toks[i];
				char c;
				if (t.Raw != null) {
					continue;
				} else if (t.El == null) {
					if (char.IsWhiteSpace(t.Ch) && t.Ch != '\u00A0') {
						if (!lineStart && space < 0)
							space = i;
						continue;
					}
					c = t.Ch == '\u00A0' ? ' ' : t.Ch;
				} else if (t.El.Name == "BR" || (!lineStart && Array.IndexOf(blocks, t.El.Name) >= 0)) {
					text.Append('\n');
					from.Add(i);
					lineStart = true;
					space = -1;
					continue;
				} else if ((t.El.Name == "TD" || t.El.Name == "TH") && !t.End && !lineStart) {
					c = '\t';
					space = -1;
				} else if (t.El.Name == "IMG") {
					c = '\u25A1';
				} else {
					continue;
				}
				if (space >= 0 && c != '\t') {
					text.Append(' ');
					from.Add(space);
				}
				space = -1;
				text.Append(c);
				from.Add(i);
				lineStart = false;
			}
			while (text.Length > 0 && text[text.Length - 1] == '\n') {
				text.Length--;
				from.RemoveAt(from.Count - 1);
			}
			if (map != null)
				map.AddRange(from);
			return text.ToString();
		}

		private string BodyText() {
			return Render(body.Begin.Pos + 1, body.End.Pos, null);
		}

		private void ShowText() {
			if (view == null)
				return;
			viewMap = new List<int>();
			view.Show(Render(body.Begin.Pos + 1, body.End.Pos, viewMap));
			ShowSelection();
		}

		private void ShowSelection() {
			if (view != null)
				view.ShowRange(ViewIndex(selection.S), ViewIndex(selection.E));
		}

		private int ViewIndex(int cp) {
			int k = 0;
			while (k < viewMap.Count && viewMap[k] < cp)
				k++;
			return k;
		}

		/// <summary>
		/// The host's wishes: no text selection, no scroll bars.
		/// </summary>
		private void HostInfo() {
			IDocHostUIHandler host = site as IDocHostUIHandler;
			if (view == null || host == null)
				return;
			DOCHOSTUIINFO info = new DOCHOSTUIINFO();
			host.GetHostInfo(ref info);
			view.NoSelection = (info.dwFlags & 1) != 0;
			view.ScrollBars = (info.dwFlags & 8) != 0 ? RichTextBoxScrollBars.None : RichTextBoxScrollBars.Vertical;
			Font shown = font ?? view.Parent.Font;
			view.Apply(new Font(shown.FontFamily, shown.SizeInPoints * zoom / 100f), back.IsEmpty ? view.Parent.BackColor : back);
			ShowText();
		}

		/// <summary>
		/// The height of the text, unzoomed; 0 while the document is not shown.
		/// </summary>
		internal int ScrollHeight() {
			return view == null ? 0 : view.ContentHeight() * 100 / zoom;
		}

		internal Point CaretLocation() {
			return view == null ? Point.Empty : view.GetPositionFromCharIndex(ViewIndex(selection.S));
		}

		internal bool ViewKeyDown(Keys keyData) {
			Keys key = keyData & Keys.KeyCode;
			bool moves = key >= Keys.PageUp && key <= Keys.Down;
			return ((keyData & Keys.Control) != 0 && !moves) || key == Keys.Delete || key == Keys.Insert;
		}

		/// <summary>
		/// A typed character: the key press event, then in design mode the typing.
		/// </summary>
		internal bool ViewChar(char c) {
			if (!Event("keypress", keyPress))
				return true;
			if (!designMode || !Ready || (c < ' ' && c != '\r' && c != '\b'))
				return false;
			if (c == '\b') {
				Delete(selection, false);
			} else if (c == '\r') {
				NewParagraph();
			} else {
				PushUndo();
				// The non-breaking space that holds an empty paragraph open gives way to the text.
				Element line = ContainerAt(IntoText(selection.S));
				if (selection.S == selection.E && line != null && line.End.Pos == line.Begin.Pos + 2 && toks[line.Begin.Pos + 1].Ch == '\u00A0')
					selection.Set(line.Begin.Pos + 1, line.End.Pos);
				PasteHtml(selection, c == '<' ? "&lt;" : c == '&' ? "&amp;" : c.ToString());
			}
			return true;
		}

		internal void ViewSelect(int start, int length) {
			if (view.NoSelection)
				return;
			int s = start < viewMap.Count ? viewMap[start] : body.End.Pos;
			int e = length > 0 && start + length <= viewMap.Count ? viewMap[start + length - 1] + 1 : s;
			if (s != selection.S || e != selection.E) {
				selection.Set(s, e);
				EditorNotify("selectionchange");
			}
		}

		internal void ViewEvent(string type) {
			switch (type) {
				case "click": Event(type, click); break;
				case "focusin": Event(type, focusIn); break;
				case "focusout": Event(type, focusOut); break;
				case "scroll": Event(type, window.OnScroll); break;
			}
		}

		#endregion

		#region Events

		private static int DispId(string type) {
			switch (type) {
				case "click": return -600;
				case "keypress": return -603;
				default: return 0;
			}
		}

		/// <summary>
		/// An event: the edit designers see it first and may take it, then the handler set for it is
		/// called (its DispId(0) member) with the event in window.eventobj. False when a designer took it.
		/// </summary>
		private bool Event(string type, object handler) {
			EventObj e = new EventObj(type);
			foreach (IHTMLEditDesigner designer in designers.ToArray())
				if (designer.PreHandleEvent(DispId(type), e) == 0)
					return false;
			if (handler != null) {
				window.Event = e;
				try {
					foreach (MethodInfo method in handler.GetType().GetMethods()) {
						DispIdAttribute id = (DispIdAttribute) Attribute.GetCustomAttribute(method, typeof(DispIdAttribute));
						if (id != null && id.Value == 0 && method.GetParameters().Length == 0) {
							method.Invoke(handler, null);
							break;
						}
					}
				} finally {
					window.Event = null;
				}
			}
			return true;
		}

		/// <summary>
		/// Tells the edit designers and the host that the selection may have moved.
		/// </summary>
		private void EditorNotify(string type) {
			EventObj e = new EventObj(type);
			foreach (IHTMLEditDesigner designer in designers.ToArray())
				designer.PostEditorEventNotify(DispId(type), e);
			IDocHostUIHandler host = site as IDocHostUIHandler;
			if (host != null)
				host.UpdateUI();
		}

		#endregion

		#region Commands

		internal void Select(int s, int e) {
			selection.Set(s, e);
			ShowSelection();
			EditorNotify("selectionchange");
		}

		internal void PasteHtml(TxtRange range, string html) {
			List<Tok> fragment = Fragment(html);
			int s = range.S, e = range.E;
			if (s == e && !fragment.Exists(delegate(Tok t) { return t.El != null && Array.IndexOf(blocks, t.El.Name) >= 0; }))
				s = e = IntoText(s);
			bool caret = selection.S >= s && selection.E <= e;
			// Pointers at the end of what is replaced stay after what replaces it.
			List<Pointer> after = Live().FindAll(delegate(Pointer p) { return e > s && p.Cp == e; });
			int end = 0;
			Mutate(delegate { end = Insert(Remove(s, e), fragment, false, false); });
			foreach (Pointer p in after)
				p.Cp = end;
			range.Set(end, end);
			if (caret)
				Select(end, end);
		}

		/// <summary>
		/// A caret between blocks moves into the text: to the end of the block before it, or the start
		/// of the block after it.
		/// </summary>
		private int IntoText(int p) {
			while (p > body.Begin.Pos + 1 && toks[p - 1].End && !toks[p - 1].El.IsVoid && Array.IndexOf(cells, toks[p - 1].El.Name) < 0 && toks[p - 1].El.Name != "TABLE")
				p--;
			while (p < body.End.Pos && toks[p].El != null && !toks[p].End && !toks[p].El.IsVoid && Array.IndexOf(cells, toks[p].El.Name) < 0 && toks[p].El.Name != "TABLE")
				p++;
			return p;
		}

		private bool Enabled(string name) {
			if (!Ready)
				return name == "stop";
			bool some = selection.S != selection.E;
			switch (name) {
				case "selectall":
				case "print":
				case "printpreview":
				case "stop":
				case "overridecursor":
					return true;
				case "copy":
					return some;
				case "cut":
					return designMode && some;
				case "delete":
				case "bold":
				case "italic":
				case "underline":
				case "indent":
				case "outdent":
				case "removeformat":
					return designMode;
				case "paste":
					return designMode && (Clipboard.ContainsText() || Clipboard.ContainsData(DataFormats.Html));
				case "undo":
					return designMode && undo.Count > 0;
				case "redo":
					return designMode && redo.Count > 0;
			}
			return false;
		}

		private bool State(string name) {
			switch (name) {
				case "bold": return Formatted(selection.S, selection.E, "STRONG", "B");
				case "italic": return Formatted(selection.S, selection.E, "EM", "I");
				case "underline": return Formatted(selection.S, selection.E, "U", "U");
			}
			return false;
		}

		/// <summary>
		/// Runs a command on the range, or on the selection. False when it is not enabled, or was
		/// cancelled by the user.
		/// </summary>
		internal bool Command(string name, TxtRange range, object value, bool prompt) {
			name = name.ToLowerInvariant();
			if (!Enabled(name))
				return false;
			if (range == null)
				range = selection;
			switch (name) {
				case "bold": Format(range, "STRONG", "B"); break;
				case "italic": Format(range, "EM", "I"); break;
				case "underline": Format(range, "U", "U"); break;
				case "removeformat": Unformat(range, formats, true); break;
				case "indent": Indent(range); break;
				case "outdent": Outdent(range); break;
				case "selectall": Select(body.Begin.Pos + 1, body.End.Pos); break;
				case "copy": Copy(range); break;
				case "cut": Copy(range); Delete(range, true); break;
				case "delete": Delete(range, true); break;
				case "paste": return Paste(range);
				case "undo": Restore(undo, redo); break;
				case "redo": Restore(redo, undo); break;
				case "stop": if (loading.Enabled) Loaded(this, EventArgs.Empty); break;
				case "overridecursor":
					if (view != null)
						view.HostCursor = Convert.ToBoolean(value);
					break;
				case "print":
				case "printpreview":
					Font printed = font ?? (view != null ? view.Parent.Font : new Font(FontFamily.GenericSerif, 12f));
					return DocumentPrinter.Print(Title(), BodyText(), printed, prompt, name == "printpreview");
				default:
					return false;
			}
			return true;
		}

		private string Title() {
			foreach (Element e in ElementsIn(0, toks.Count))
				if (e.Name == "TITLE")
					return Render(e.Begin.Pos + 1, e.End.Pos, null);
			return "";
		}

		/// <summary>
		/// True when every character of the range that is not white space, or the place when there is
		/// none, is inside one of the elements named.
		/// </summary>
		private bool Formatted(int s, int e, params string[] names) {
			bool any = false;
			foreach (Tok t in CharsIn(s, e)) {
				if (char.IsWhiteSpace(t.Ch) && t.Ch != '\u00A0')
					continue;
				if (Ancestor(t.Parent, names, null) == null)
					return false;
				any = true;
			}
			return any || Ancestor(ContainerAt(s), names, null) != null;
		}

		/// <summary>
		/// Bold, italic and underline toggle: a range all formatted loses the format, else what is not
		/// formatted gains it (as STRONG, EM or U).
		/// </summary>
		private void Format(TxtRange range, string tag, string other) {
			int s = range.S, e = range.E;
			if (s == e)
				return;
			PushUndo();
			string[] names = { tag, other };
			if (Formatted(s, e, names)) {
				Unformat(range, names, false);
				return;
			}
			List<Tok> chars = CharsIn(s, e).FindAll(delegate(Tok t) { return Ancestor(t.Parent, names, null) == null; });
			Mutate(delegate { Wrap(chars, new Element(this, tag)); });
		}

		/// <summary>
		/// Takes the elements named off the range: each such element in it goes, and the part of it
		/// outside the range is wrapped in a copy of it again.
		/// </summary>
		private void Unformat(TxtRange range, string[] names, bool pushUndo) {
			int s = range.S, e = range.E;
			List<Element> found = ElementsIn(0, toks.Count).FindAll(delegate(Element x) {
				return Array.IndexOf(names, x.Name) >= 0 && !x.IsVoid && x.Begin.Pos < e && x.End.Pos > s;
			});
			if (found.Count == 0)
				return;
			if (pushUndo)
				PushUndo();
			List<List<Tok>> outside = new List<List<Tok>>();
			foreach (Element x in found)
				outside.Add(CharsIn(x.Begin.Pos, x.End.Pos).FindAll(delegate(Tok t) { return t.Pos < s || t.Pos >= e; }));
			Mutate(delegate {
				foreach (Element x in found)
					Unwrap(x);
				Renumber();
				for (int k = 0; k < found.Count; k++)
					Wrap(outside[k], found[k]);
			});
		}

		/// <summary>
		/// The lines (paragraphs and the like) the range touches, in order; lines in a row that share a
		/// parent form one group.
		/// </summary>
		private List<List<Element>> Lines(TxtRange range) {
			List<Element> found = new List<Element>();
			List<Element> holders = new List<Element>();
			for (int i = range.S; i < range.E; i++)
				if (toks[i].IsChar || (toks[i].El != null && toks[i].El.IsVoid))
					holders.Add(toks[i].Parent);
			if (holders.Count == 0)
				holders.Add(ContainerAt(range.S));
			foreach (Element holder in holders) {
				Element line = Ancestor(holder, lines, cells);
				if (line != null && !found.Contains(line))
					found.Add(line);
			}
			List<List<Element>> groups = new List<List<Element>>();
			Element last = null;
			foreach (Element line in found) {
				if (last == null || line.Parent != last.Parent || line.Begin.Pos < last.End.Pos
					|| !CharsIn(last.End.Pos + 1, line.Begin.Pos).TrueForAll(delegate(Tok t) { return char.IsWhiteSpace(t.Ch); })
					|| ElementsIn(last.End.Pos + 1, line.Begin.Pos).Count > 0)
					groups.Add(new List<Element>());
				groups[groups.Count - 1].Add(line);
				last = line;
			}
			return groups;
		}

		private void Indent(TxtRange range) {
			List<List<Element>> groups = Lines(range);
			if (groups.Count == 0)
				return;
			PushUndo();
			Mutate(delegate {
				for (int k = groups.Count - 1; k >= 0; k--) {
					Element quote = new Element(this, "BLOCKQUOTE");
					quote.Begin = new Tok();
					quote.Begin.El = quote;
					quote.End = new Tok();
					quote.End.El = quote;
					quote.End.End = true;
					List<Element> group = groups[k];
					toks.Insert(group[group.Count - 1].End.Pos + 1, quote.End);
					toks.Insert(group[0].Begin.Pos, quote.Begin);
				}
			});
		}

		private void Outdent(TxtRange range) {
			List<Element> quotes = new List<Element>();
			foreach (List<Element> group in Lines(range))
				foreach (Element line in group) {
					Element quote = Ancestor(line, new string[] { "BLOCKQUOTE" }, new string[] { "BODY", "TD", "TH" });
					if (quote != null && !quotes.Contains(quote))
						quotes.Add(quote);
				}
			if (quotes.Count == 0)
				return;
			PushUndo();
			Mutate(delegate {
				foreach (Element quote in quotes)
					Unwrap(quote);
			});
		}

		/// <summary>
		/// Deletes the range; a caret deletes the character after it (or before it), or joins the
		/// blocks when only tags lie between.
		/// </summary>
		private void Delete(TxtRange range, bool forward) {
			int s = range.S, e = range.E;
			int first = body.Begin.Pos + 1, last = body.End.Pos;
			if (s == e && forward) {
				while (e < last && !Content(toks[e]))
					e++;
				if (e == s && e < last)
					e++;
			} else if (s == e) {
				while (s > first && !Content(toks[s - 1]))
					s--;
				if (s == e && s > first)
					s--;
			}
			if (s == e)
				return;
			PushUndo();
			Mutate(delegate { Remove(s, e); });
		}

		private static bool Content(Tok t) {
			return t.IsChar || (t.El != null && t.El.IsVoid);
		}

		/// <summary>
		/// Enter: the paragraph is split at the caret, or a line break is put in outside paragraphs.
		/// </summary>
		private void NewParagraph() {
			PushUndo();
			int end = 0;
			Mutate(delegate {
				int at = Remove(selection.S, selection.E);
				if (ParagraphChain(at).Count > 0) {
					end = Insert(at, new List<Tok>(), true, true);
				} else {
					end = Insert(at, Fragment("<BR>"), false, false);
				}
			});
			Select(end, end);
		}

		private void Copy(TxtRange range) {
			DataObject data = new DataObject();
			data.SetText(SerializeWhole(range.S, range.E), TextDataFormat.Html);
			data.SetText(Render(range.S, range.E, null), TextDataFormat.UnicodeText);
			Clipboard.SetDataObject(data);
		}

		/// <summary>
		/// Pastes the clipboard's HTML (its fragment, when it is in the clipboard's HTML format), or
		/// its text.
		/// </summary>
		private bool Paste(TxtRange range) {
			IDataObject data = Clipboard.GetDataObject();
			if (data == null)
				return false;
			string html = data.GetData(DataFormats.Html) as string;
			if (html != null) {
				int start = html.IndexOf("<!--StartFragment-->", StringComparison.OrdinalIgnoreCase);
				int end = html.IndexOf("<!--EndFragment-->", StringComparison.OrdinalIgnoreCase);
				if (start >= 0)
					html = html.Substring(start + 20, (end > start ? end : html.Length) - start - 20);
				else if (html.StartsWith("Version:"))
					html = html.Substring(Math.Max(0, html.IndexOf('<')));
			} else {
				string text = data.GetData(DataFormats.UnicodeText) as string;
				if (text == null)
					return false;
				html = text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\r\n", "<BR>").Replace("\n", "<BR>");
			}
			PushUndo();
			PasteHtml(range, html);
			return true;
		}

		private void PushUndo() {
			Snapshot now = new Snapshot();
			now.Html = body.innerHTML;
			now.S = selection.S;
			now.E = selection.E;
			undo.Push(now);
			redo.Clear();
		}

		private void Restore(Stack<Snapshot> from, Stack<Snapshot> to) {
			Snapshot now = new Snapshot();
			now.Html = body.innerHTML;
			now.S = selection.S;
			now.E = selection.E;
			to.Push(now);
			Snapshot then = from.Pop();
			Mutate(delegate {
				int s = body.Begin.Pos + 1;
				toks.RemoveRange(s, body.End.Pos - s);
				toks.InsertRange(s, Fragment(then.Html));
			});
			Select(Math.Min(then.S, body.End.Pos), Math.Min(then.E, body.End.Pos));
		}

		#endregion

		#region IHTMLDocument2, IHTMLDocument5

		public void SetDesignMode(string mode) {
			designMode = string.Equals(mode, "On", StringComparison.OrdinalIgnoreCase);
		}

		public IHTMLBodyElement GetBody() {
			return body;
		}

		public IHTMLWindow2 GetParentWindow() {
			return window;
		}

		public bool QueryCommandEnabled(string cmdID) {
			return Enabled(cmdID.ToLowerInvariant());
		}

		public bool QueryCommandState(string cmdID) {
			return State(cmdID.ToLowerInvariant());
		}

		/// <summary>
		/// The state of bold, italic and underline; null for the values this document does not keep
		/// (fonts, colors, alignment, lists).
		/// </summary>
		public object QueryCommandValue(string cmdID) {
			string name = cmdID.ToLowerInvariant();
			if (name == "bold" || name == "italic" || name == "underline")
				return State(name);
			return null;
		}

		public bool ExecCommand(string cmdID, bool showUI, object value) {
			return Command(cmdID, null, value, showUI);
		}

		public string GetReadyState() {
			return readyState;
		}

		public IHTMLSelectionObject GetSelection() {
			return new SelectionObject(this);
		}

		public void SetOnkeypress(object handler) {
			keyPress = handler;
		}

		public void SetOnclick(object handler) {
			click = handler;
		}

		public void Write(params object[] psarray) {
			if (written == null)
				written = new StringBuilder();
			foreach (object text in psarray)
				written.Append(text);
		}

		public void Close() {
			if (written == null)
				return;
			string html = written.ToString();
			written = null;
			Load(html);
		}

		public object onfocusin {
			set { focusIn = value; }
		}

		public object onfocusout {
			set { focusOut = value; }
		}

		#endregion

		#region IOleCommandTarget

		public int QueryStatus(ref Guid cmdGroup, int cCmds, OLECMD[] prgCmds, ref OLECMDTEXT cmdText) {
			if (cmdGroup != CGID_MSHTML)
				return OLECMDERR_E_UNKNOWNGROUP;
			for (int i = 0; i < cCmds; i++) {
				string name;
				prgCmds[i].cmdf = 0;
				if (!idms.TryGetValue((uint) prgCmds[i].cmdID, out name))
					continue;
				prgCmds[i].cmdf = 1 | (Enabled(name) ? 2 : 0) | (State(name) ? 4 : 0);
				if (cmdText.cmdtextf == 1)
					cmdText.rgwz = name;
			}
			return 0;
		}

		public int Exec(ref Guid cmdGroup, uint cmdID, uint cmdExecOpt, ref object pvaIn, ref object pvaOut) {
			string name;
			if (cmdGroup != CGID_MSHTML)
				return OLECMDERR_E_UNKNOWNGROUP;
			if (!idms.TryGetValue(cmdID, out name))
				return OLECMDERR_E_NOTSUPPORTED;
			if (!Enabled(name))
				return OLECMDERR_E_DISABLED;
			return Command(name, null, pvaIn, cmdExecOpt != 2) ? 0 : OLECMDERR_E_CANCELED;
		}

		#endregion

		#region IMarkupServices, IMarkupContainer2, IDisplayServices

		public void CreateMarkupPointer(out IMarkupPointer pointer) {
			pointer = new Pointer(this, -1);
		}

		public void MoveRangeToPointers(IMarkupPointer start, IMarkupPointer finish, IHTMLTxtRange range) {
			((TxtRange) range).Set(((Pointer) start).Cp, ((Pointer) finish).Cp);
		}

		public void MovePointersToRange(IHTMLTxtRange range, IMarkupPointer start, IMarkupPointer finish) {
			((Pointer) start).Cp = ((TxtRange) range).S;
			((Pointer) finish).Cp = ((TxtRange) range).E;
		}

		public void registerForDirtyRange(IHTMLChangeSink changeSink, out uint cookie) {
			changeSinks.Add(changeSink);
			cookie = (uint) changeSinks.Count;
		}

		public void CreateDisplayPointer(out IDisplayPointer pointer) {
			pointer = new Pointer(this, -1);
		}

		public void GetCaret(out IHTMLCaret caret) {
			caret = new Caret(this);
		}

		#endregion

		#region IServiceProvider, IHTMLEditServices

		public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject) {
			ppvObject = IntPtr.Zero;
			if (guidService != SID_SHTMLEditServices)
				return E_NOINTERFACE;
			ppvObject = Marshal.GetIUnknownForObject(this);
			return 0;
		}

		public void AddDesigner(IHTMLEditDesigner designer) {
			designers.Add(designer);
		}

		#endregion

		#region IOleObject, IOleInPlaceActiveObject

		public void SetClientSite(IOleClientSite clientSite) {
			site = clientSite;
		}

		/// <summary>
		/// Shows the plain view as a child of the parent window, then tells the site.
		/// </summary>
		public int DoVerb(int verb, IntPtr msg, IOleClientSite activeSite, int index, IntPtr hwndParent, IntPtr posRect) {
			Control parent = Control.FromHandle(hwndParent);
			if (parent == null)
				return E_FAIL;
			if (view == null)
				view = new DocumentWindow(this);
			if (view.Parent != parent) {
				parent.Controls.Add(view);
				view.BringToFront();
			}
			HostInfo();
			if (activeSite != null)
				activeSite.ShowObject();
			return 0;
		}

		public int Close(int saveOption) {
			loading.Stop();
			if (view != null) {
				if (view.Parent != null)
					view.Parent.Controls.Remove(view);
				view.Dispose();
				view = null;
			}
			return 0;
		}

		public int GetWindow(out IntPtr hwnd) {
			hwnd = view != null ? view.Handle : IntPtr.Zero;
			return view != null ? 0 : E_FAIL;
		}

		/// <summary>
		/// The document's own keys in design mode: Ctrl+B, I, U, Z, Y, X and Delete.
		/// </summary>
		public int TranslateAccelerator(ref MSG msg) {
			if (msg.message != 0x100 || !designMode)
				return 1;
			string name = null;
			switch ((Keys) msg.wParam.ToInt32() | Control.ModifierKeys) {
				case Keys.Control | Keys.B: name = "bold"; break;
				case Keys.Control | Keys.I: name = "italic"; break;
				case Keys.Control | Keys.U: name = "underline"; break;
				case Keys.Control | Keys.Z: name = "undo"; break;
				case Keys.Control | Keys.Y: name = "redo"; break;
				case Keys.Control | Keys.X: name = "cut"; break;
				case Keys.Delete: name = "delete"; break;
			}
			return name != null && Command(name, null, null, false) ? 0 : 1;
		}

		#endregion

		#region IConnectionPointContainer, IConnectionPoint

		public void FindConnectionPoint(ref Guid riid, out IConnectionPoint connectionPoint) {
			connectionPoint = riid == IID_IPropertyNotifySink ? this : null;
		}

		public void Advise(object sink, out int cookie) {
			cookie = ++lastCookie;
			notifySinks[cookie] = (IPropertyNotifySink) sink;
		}

		public void Unadvise(int cookie) {
			notifySinks.Remove(cookie);
		}

		#endregion
	}
}
