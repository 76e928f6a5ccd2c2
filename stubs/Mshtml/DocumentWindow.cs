// Stands in for MSHTML's document window (with HTMLDocument.cs): a plain view that shows the document's
// text in the site's window. It edits nothing itself: keys, typing and selection go to the document,
// and the keys the host takes (Ctrl+C and the like) reach the host through the window's messages.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RENVATRA.Dialogs.Html
{
	internal sealed class DocumentWindow : RichTextBox
	{
		private const int WM_KEYDOWN = 0x100;
		private const int WM_KEYUP = 0x101;
		private const int WM_CHAR = 0x102;
		private const int WM_MOUSEMOVE = 0x200;
		private const int WM_LBUTTONDOWN = 0x201;
		private const int WM_LBUTTONUP = 0x202;
		private const int WM_LBUTTONDBLCLK = 0x203;
		private const int WM_RBUTTONDOWN = 0x204;
		private const int WM_RBUTTONUP = 0x205;
		private const int WM_CONTEXTMENU = 0x7B;

		private readonly HTMLDocument doc;

		/// <summary>The host allows no text selection.</summary>
		public bool NoSelection;

		/// <summary>The host's cursor is shown instead of the text cursor.</summary>
		public bool HostCursor;

		public DocumentWindow(HTMLDocument doc) {
			this.doc = doc;
			ReadOnly = true;
			BorderStyle = BorderStyle.None;
			Dock = DockStyle.Fill;
			DetectUrls = false;
			HideSelection = false;
			VScroll += delegate { doc.ViewEvent("scroll"); };
		}

		public override Cursor Cursor {
			get { return HostCursor && Parent != null ? Parent.Cursor : base.Cursor; }
			set { base.Cursor = value; }
		}

		public void Apply(Font font, Color back) {
			Font = font;
			BackColor = back;
		}

		public void Show(string text) {
			if (Text != text)
				Text = text;
		}

		public void ShowRange(int s, int e) {
			Select(s, e - s);
		}

		/// <summary>
		/// The height the text takes, with the last line whole.
		/// </summary>
		public int ContentHeight() {
			int line = Font.Height;
			int last = TextLength > 0 ? GetPositionFromCharIndex(TextLength - 1).Y - GetPositionFromCharIndex(0).Y : 0;
			return last + line + line / 2;
		}

		protected override void WndProc(ref Message m) {
			switch (m.Msg) {
				case WM_KEYDOWN:
					if (doc.ViewKeyDown((Keys) m.WParam.ToInt32() | ModifierKeys))
						return;
					break;
				case WM_CHAR:
					if (doc.ViewChar((char) m.WParam.ToInt32()))
						return;
					break;
				case WM_LBUTTONDOWN:
				case WM_LBUTTONDBLCLK:
					if (NoSelection)
						return;
					break;
				case WM_MOUSEMOVE:
					if (NoSelection && (m.WParam.ToInt32() & 1) != 0)
						return;
					break;
				case WM_RBUTTONDOWN:
				case WM_RBUTTONUP:
				case WM_CONTEXTMENU:
					return;
			}
			base.WndProc(ref m);
			if (m.Msg == WM_LBUTTONUP) {
				doc.ViewEvent("click");
				doc.ViewSelect(SelectionStart, SelectionLength);
			} else if (m.Msg == WM_KEYUP) {
				doc.ViewSelect(SelectionStart, SelectionLength);
			}
		}

		protected override void OnGotFocus(EventArgs e) {
			base.OnGotFocus(e);
			doc.ViewEvent("focusin");
		}

		protected override void OnLostFocus(EventArgs e) {
			base.OnLostFocus(e);
			doc.ViewEvent("focusout");
		}
	}
}
