using System;
using System.Drawing;
using System.Windows.Forms;

namespace RENVATRA.Dialogs.Html
{
	/// <summary>
	/// The HtmlEditor's site for its HTML document. It creates the document and shows it in place in
	/// the editor's window, passes the document's ready state on to the editor and answers the
	/// document's questions about its host. As the edit designer it turns the document's events into
	/// the editor's key press, selection and caret events.
	/// </summary>
	public class HtmlSite : IOleClientSite, IDocHostUIHandler, IPropertyNotifySink, IHTMLEditDesigner, IDisposable
	{
		private const int OLEIVERB_UIACTIVATE = -4;
		private const int OLECLOSE_NOSAVE = 1;
		private const int DISPID_READYSTATE = -525;
		private const int DOCHOSTUIFLAG_DIALOG = 0x1;
		private const int DOCHOSTUIFLAG_SCROLL_NO = 0x8;
		private static Guid IID_IPropertyNotifySink = new Guid("9BFBBC02-EFF1-101A-84ED-00AA00341D07");

		private HtmlEditor editor;
		private object document;
		private IntPtr documentHandle = IntPtr.Zero;
		private IConnectionPoint propertyNotify;
		private int propertyNotifyCookie;

		/// <summary>
		/// The document is shown in place and has its window. A load clears it, and the document is
		/// shown again once it is complete.
		/// </summary>
		internal bool mFullyActive;

		public HtmlSite(HtmlEditor editor) {
			this.editor = editor;
		}

		public object Document {
			get { return document; }
		}

		public IntPtr DocumentHandle {
			get { return documentHandle; }
		}

		public void CreateDocument() {
			document = new HTMLDocument();
			((IOleObject) document).SetClientSite(this);
		}

		/// <summary>
		/// Shows the document in the editor's window. A hidden editor is marked instead, and its
		/// OnVisibleChanged activates the document when it is shown.
		/// </summary>
		public void ActivateDocument() {
			if (document == null)
				return;
			if (!editor.Visible) {
				editor.bNeedsActivation = true;
				return;
			}
			editor.bNeedsActivation = false;
			((IOleObject) document).DoVerb(OLEIVERB_UIACTIVATE, IntPtr.Zero, this, 0, editor.Handle, IntPtr.Zero);
		}

		public void CloseDocument() {
			if (document == null)
				return;
			editor.releaseWndProc();
			if (propertyNotify != null) {
				propertyNotify.Unadvise(propertyNotifyCookie);
				propertyNotify = null;
			}
			((IOleObject) document).Close(OLECLOSE_NOSAVE);
			((IOleObject) document).SetClientSite(null);
			document = null;
			documentHandle = IntPtr.Zero;
			mFullyActive = false;
		}

		/// <summary>
		/// Has the document tell this site of its property changes, of which the ready state is used.
		/// </summary>
		public void SetPropertyNotifyEvents() {
			IConnectionPoint point;
			((IConnectionPointContainer) document).FindConnectionPoint(ref IID_IPropertyNotifySink, out point);
			point.Advise(this, out propertyNotifyCookie);
			propertyNotify = point;
		}

		/// <summary>
		/// Offers a key to the document's own commands; true when the document used it.
		/// </summary>
		public bool CallTranslateAccelerator(MSG msg) {
			if (document == null)
				return false;
			return ((IOleInPlaceActiveObject) document).TranslateAccelerator(ref msg) == 0;
		}

		public void Dispose() {
			CloseDocument();
		}

		#region IOleClientSite

		/// <summary>
		/// The document's window now stands in the editor's, so the editor takes its messages too.
		/// </summary>
		public int ShowObject() {
			((IOleWindow) document).GetWindow(out documentHandle);
			editor.setupWndProc();
			mFullyActive = true;
			return 0;
		}

		#endregion

		#region IPropertyNotifySink

		public int OnChanged(int dispID) {
			if (dispID == DISPID_READYSTATE) {
				editor.ReadyStateChangeActions(null);
				if (document != null && !mFullyActive && editor.mAllowActivation
					&& ((IHTMLDocument2) document).GetReadyState() == "complete")
					ActivateDocument();
			}
			return 0;
		}

		#endregion

		#region IDocHostUIHandler

		public int GetHostInfo(ref DOCHOSTUIINFO info) {
			info.dwFlags = 0;
			if (editor.DisableTextSelection)
				info.dwFlags |= DOCHOSTUIFLAG_DIALOG;
			if (editor.Scrollbars == HtmlEditorScrollbars.None)
				info.dwFlags |= DOCHOSTUIFLAG_SCROLL_NO;
			return 0;
		}

		/// <summary>
		/// Tells the editor which element the selection is in.
		/// </summary>
		public int UpdateUI() {
			HtmlUpdateUIEventArgs e = new HtmlUpdateUIEventArgs();
			IHTMLTxtRange range = editor.GetSelection();
			if (range != null)
				e.currentElement = range.parentElement();
			editor.mcurrentElement = e.currentElement;
			editor.OnUpdateUI(e);
			return 0;
		}

		#endregion

		#region IHTMLEditDesigner

		public int PreHandleEvent(int dispId, IHTMLEventObj eventObj) {
			if (eventObj.EventType == "keypress")
				editor.OnHtmlKeyPress(new HtmlKeyPressEventArgs(ref eventObj));
			return 1;
		}

		/// <summary>
		/// After the document has handled an event the selection may have moved: the editor raises
		/// SelectionChanged, and CaretMoved with the caret in its own coordinates.
		/// </summary>
		public int PostEditorEventNotify(int dispId, IHTMLEventObj eventObj) {
			editor.OnSelectionChanged(EventArgs.Empty);
			if (editor.NotifyWhenCaretMoved) {
				IHTMLCaret caret;
				Point point;
				((IDisplayServices) document).GetCaret(out caret);
				caret.GetLocation(out point, true);
				Control window = Control.FromHandle(documentHandle);
				if (window != null)
					point = editor.PointToClient(window.PointToScreen(point));
				editor.OnCaretMoved(new CaretMovedEventArgs(point));
			}
			return 0;
		}

		#endregion
	}
}
