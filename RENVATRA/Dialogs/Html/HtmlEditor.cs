using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RENVATRA.Dialogs.Html {
	/// <summary>
	/// ComVisible is needed because SetHTMLEvents hands this control to MSHTML as the handler
	/// object for DOM events, and MSHTML calls back through IDispatch into DispatchHandler (DispId
	/// 0).
	/// </summary>
	[System.Runtime.InteropServices.ComVisible( true )]
	[ToolboxItem( true )]
	public class HtmlEditor : RENVATRA.Dialogs.CustomUserControl, ISupportsEdit {
		public const string copyrightedMessage = "Lutheran Service Builder has prevented screen capture because there is copyright-protected content on the screen.";
	  public const string copyrightedCaption = "Lutheran Service Builder";
		
		/// <summary>
		/// Backing delegates for the public events below. Each is null until the first subscriber
		/// is added, and every On* raiser checks for null before invoking.
		/// </summary>
		private HtmlNavigateEventHandler navigateHandler;
		private ReadyStateChangedHandler readyStateChangedHandler;
		private EventHandler readyStateCompleteHandler;
		private UpdateUIHandler updateUIHandler;
		private HtmlKeyPressHandler htmlKeyPressHandler;
		private HtmlEventHandler htmlEventHandler;
		private BeforeNavigateEventHandler beforeNavigateHandler;
		private BeforeShortcutEventHandler beforeShortcutHandler;
		private HtmlEditorPasteEventHandler beforePasteHandler;
		private EventHandler contentChangedHandler;
		private EventHandler selectionChangedHandler;
		private CaretMovedEventHandler caretMovedHandler;
		/// <summary>
		/// GetDocumentSource sets this back to WindowsCurrent before each use, so it is the
		/// encoding that call always passes.
		/// </summary>
		private EncodingType mDocumentEncoding = EncodingType.WindowsCurrent;
		/// <summary>
		/// Passed as the ANSI flag to utils.LoadDocument for every document loaded into this editor
		/// and for the scratch paste document.
		/// </summary>
		private bool mAlwaysLoadAnsi = true;
		internal bool mLinksNewWindow = true;
		internal bool mTabToNextControl = true;
		/// <summary>
		/// Remembered even before MSHTML exists, so initMshtml can load it once the site is
		/// created; "About:Blank" is used while it is empty.
		/// </summary>
		private string url = string.Empty;
		/// <summary>
		/// Queued document markup. A non-empty value means a load is waiting for readyState
		/// "complete". The Html getter prefers it over the live body, and LoadDocumentInternal
		/// empties it.
		/// </summary>
		private string sDocument = string.Empty;
		private bool mIsContextMenuEnabled = true;		
		internal bool mAllowActivation = true;
		/// <summary>
		/// Refreshed from the site on each WM_MOUSEACTIVATE so the focus check compares against the
		/// current document window.
		/// </summary>
		private System.IntPtr mDocumentHandle = System.IntPtr.Zero;
		/// <summary>
		/// True only while the constructor runs, so the OnHandleCreated raised by CreateControl
		/// does not build MSHTML before the control has a parent.
		/// </summary>
		private bool mCreating = true;
		internal bool mEnableActiveContent = true;

		private bool mIsWin98;
		/// <summary>
		/// Built in initMshtml around mHtmlDoc and cleared with it in CleanupControl.
		/// </summary>
		internal DocHTML mDocHTML;
		internal HtmlSite site;
		internal bool mDesignMode;
		/// <summary>
		/// Cached document. It is null before initMshtml and after CleanupControl, and most
		/// commands return false or do nothing while it is null.
		/// </summary>
		internal HTMLDocument mHtmlDoc;
		internal IHTMLElement mcurrentElement;
		private System.Windows.Forms.NativeWindow mNativeWindow;
		/// <summary>
		/// Subclass of the MSHTML document window, created by setupWndProc, that routes its
		/// messages into this control's WndProc; it is also the window setFocusToMshtml focuses.
		/// </summary>
		private HandleWndProc mNativeDocWindow;
		internal bool mEnableUrlDetection;
		/// <summary>
		/// Registered with the document for dirty-range notifications each time a load reaches
		/// "complete".
		/// </summary>
		private ChangeMonitor myChanges;
		private bool notifyWhenCaretMoved;
		/// <summary>
		/// Set by OnContentChanged and cleared by every LoadDocumentInternal, so freshly loaded
		/// content counts as unmodified.
		/// </summary>
		private bool isDirty;

		/// <summary>
		/// Both hooks are system-wide. The keyboard hook is installed only while
		/// IsContentCopyrighted is true; the mouse hook is installed in the constructor.
		/// </summary>
		private KeyboardHook keyboardHook;
		private MouseHook mouseHook;
		/// <summary>
		/// While true, Cut and Copy are refused and the keyboard hook blocks Print Screen.
		/// </summary>
		private bool isContentCopyrighted;
		/// <summary>
		/// Last known answer to whether the cursor is over the client area; mouseHook_MouseMove
		/// raises enter and leave only when this changes.
		/// </summary>
		private bool inBounds;

		private bool disableTextSelection;
		private bool disableHelpMenu;
		private HtmlEditorScrollbars scrollbars;
		private HtmlEditorTagOnEnter tagOnEnter;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem miCut;
		private ToolStripMenuItem miCopy;
		private ToolStripMenuItem miPaste;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem miSelectAll;
		private bool enableInPlaceNavigation;
		private ToolStripMenuItem miUndo;
		private ToolStripMenuItem miRedo;
		private ToolStripSeparator tssUndoRedo;
		private bool autoGrow;
		/// <summary>
		/// Set when ResetStyle runs before the document exists or during a load.
		/// ReadyStateChangeActions honours it at "complete", and LoadCreateDocument clears it
		/// because its output already carries the current style.
		/// </summary>
		private bool pendingResetStyle;
		/// <summary>
		/// Becomes true after the first LoadDocumentInternal. It gates SetBorders in BordersVisible
		/// and the one-time paste step in OnReadyStateChanged.
		/// </summary>
		private bool loaded;
		/// <summary>
		/// True from LoadDocumentInternal until ReadyStateChangeActions sees "complete"; ResetStyle
		/// defers while it is set.
		/// </summary>
		private bool duringLoad;
		private System.Drawing.Point caret = System.Drawing.Point.Empty;
		/// <summary>
		/// One-shot timer with a 1 ms interval that activates the document on the next message-loop
		/// tick, used when the control is hidden at creation or becomes visible needing activation.
		/// </summary>
		private Timer activateTimer;
		private System.ComponentModel.IContainer components;

		#region EventHandlers

		/// <summary>
		/// Static, so it is shared by every HtmlEditor in the process and the paste step in
		/// OnReadyStateChanged happens at most once overall.
		/// </summary>
		private static bool oneTimePasteFix = true;

		#region Native Event Handlers

		/// <summary>
		/// All event accessors follow this pattern: Synchronized locks the instance so concurrent
		/// add and remove calls cannot lose a Delegate.Combine or Delegate.Remove.
		/// </summary>
		public event HtmlNavigateEventHandler Navigate
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				navigateHandler = (HtmlNavigateEventHandler)System.Delegate.Combine(navigateHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				navigateHandler = (HtmlNavigateEventHandler)System.Delegate.Remove(navigateHandler, value);
			}
		}
		public event ReadyStateChangedHandler ReadyStateChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				readyStateChangedHandler = (ReadyStateChangedHandler)System.Delegate.Combine(readyStateChangedHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				readyStateChangedHandler = (ReadyStateChangedHandler)System.Delegate.Remove(readyStateChangedHandler, value);
			}
		}
		public event EventHandler ReadyStateComplete
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				readyStateCompleteHandler = (EventHandler)System.Delegate.Combine(readyStateCompleteHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				readyStateCompleteHandler = (EventHandler)System.Delegate.Remove(readyStateCompleteHandler, value);
			}
		}
		public event UpdateUIHandler UpdateUI
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				updateUIHandler = (UpdateUIHandler)System.Delegate.Combine(updateUIHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				updateUIHandler = (UpdateUIHandler)System.Delegate.Remove(updateUIHandler, value);
			}
		}
		public event HtmlKeyPressHandler HtmlKeyPress
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				htmlKeyPressHandler = (HtmlKeyPressHandler)System.Delegate.Combine(htmlKeyPressHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				htmlKeyPressHandler = (HtmlKeyPressHandler)System.Delegate.Remove(htmlKeyPressHandler, value);
			}
		}
		public event HtmlEventHandler HtmlEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				htmlEventHandler = (HtmlEventHandler)System.Delegate.Combine(htmlEventHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				htmlEventHandler = (HtmlEventHandler)System.Delegate.Remove(htmlEventHandler, value);
			}
		}
		public event BeforeNavigateEventHandler BeforeNavigate
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				beforeNavigateHandler = (BeforeNavigateEventHandler)System.Delegate.Combine(beforeNavigateHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				beforeNavigateHandler = (BeforeNavigateEventHandler)System.Delegate.Remove(beforeNavigateHandler, value);
			}
		}
		public event BeforeShortcutEventHandler BeforeShortcut
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				beforeShortcutHandler = (BeforeShortcutEventHandler)System.Delegate.Combine(beforeShortcutHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				beforeShortcutHandler = (BeforeShortcutEventHandler)System.Delegate.Remove(beforeShortcutHandler, value);
			}
		}
		public event HtmlEditorPasteEventHandler BeforePaste
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				beforePasteHandler = (HtmlEditorPasteEventHandler)System.Delegate.Combine(beforePasteHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				beforePasteHandler = (HtmlEditorPasteEventHandler)System.Delegate.Remove(beforePasteHandler, value);
			}
		}
		public event EventHandler ContentChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				contentChangedHandler = (EventHandler)System.Delegate.Combine(contentChangedHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				contentChangedHandler = (EventHandler)System.Delegate.Remove(contentChangedHandler, value);
			}
		}

		public event EventHandler SelectionChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				selectionChangedHandler = (EventHandler)System.Delegate.Combine(selectionChangedHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				selectionChangedHandler = (EventHandler)System.Delegate.Remove(selectionChangedHandler, value);
			}
		}

		public event CaretMovedEventHandler CaretMoved
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				caretMovedHandler = (CaretMovedEventHandler)System.Delegate.Combine(caretMovedHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				caretMovedHandler = (CaretMovedEventHandler)System.Delegate.Remove(caretMovedHandler, value);
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// Order matters here. Designer components must exist before CreateControl, and mCreating
		/// stays true through CreateControl so MSHTML is not built yet. MSHTML is built later from
		/// OnParentChanged.
		/// </summary>
		public HtmlEditor()
		{
			InitializeComponent();			

			mIsWin98 = System.Environment.OSVersion.Platform == System.PlatformID.Win32Windows;

			CreateControl();
			this.mCreating = false;

			// The change monitor needs this editor but is only registered with a document at the
			// first "complete" ready state.
			myChanges = new ChangeMonitor(this);

			keyboardHook = new KeyboardHook();
			keyboardHook.KeyDown += new KeyboardHookEventHandler(KeyboardHook_KeyDown);
			keyboardHook.KeyUp += new KeyboardHookEventHandler(KeyboardHook_KeyUp);

			// The mouse hook is installed immediately because enter and leave tracking is always
			// on; the keyboard hook waits for IsContentCopyrighted.
			mouseHook = new MouseHook();
			mouseHook.MouseMove += new EventHandler(mouseHook_MouseMove);
			mouseHook.Install();
		}
		/// <summary>
		/// The Undo and Redo items and their separator start hidden; the IsDesignMode setter shows
		/// them once editing is switched on with a document present.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.activateTimer = new System.Windows.Forms.Timer( this.components );
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip( this.components );
			this.miUndo = new System.Windows.Forms.ToolStripMenuItem();
			this.miRedo = new System.Windows.Forms.ToolStripMenuItem();
			this.tssUndoRedo = new System.Windows.Forms.ToolStripSeparator();
			this.miCut = new System.Windows.Forms.ToolStripMenuItem();
			this.miCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.miPaste = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.miSelectAll = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// activateTimer
			// 
			this.activateTimer.Interval = 1;
			this.activateTimer.Tick += new System.EventHandler( this.ActivateTimer_Tick );
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.miUndo,
            this.miRedo,
            this.tssUndoRedo,
            this.miCut,
            this.miCopy,
            this.miPaste,
            this.toolStripSeparator1,
            this.miSelectAll} );
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size( 153, 170 );
			// 
			// miUndo
			// 
			this.miUndo.Name = "miUndo";
			this.miUndo.Size = new System.Drawing.Size( 152, 22 );
			this.miUndo.Text = "Undo";
			this.miUndo.Visible = false;
			this.miUndo.Click += new System.EventHandler( this.miUndo_Click );
			// 
			// miRedo
			// 
			this.miRedo.Name = "miRedo";
			this.miRedo.Size = new System.Drawing.Size( 152, 22 );
			this.miRedo.Text = "Redo";
			this.miRedo.Visible = false;
			this.miRedo.Click += new System.EventHandler( this.miRedo_Click );
			// 
			// tssUndoRedo
			// 
			this.tssUndoRedo.Name = "tssUndoRedo";
			this.tssUndoRedo.Size = new System.Drawing.Size( 149, 6 );
			this.tssUndoRedo.Visible = false;
			// 
			// miCut
			// 
			this.miCut.Name = "miCut";
			this.miCut.Size = new System.Drawing.Size( 152, 22 );
			this.miCut.Text = "Cut";
			this.miCut.Click += new System.EventHandler( this.miCut_Click );
			// 
			// miCopy
			// 
			this.miCopy.Name = "miCopy";
			this.miCopy.Size = new System.Drawing.Size( 152, 22 );
			this.miCopy.Text = "Copy";
			this.miCopy.Click += new System.EventHandler( this.miCopy_Click );
			// 
			// miPaste
			// 
			this.miPaste.Name = "miPaste";
			this.miPaste.Size = new System.Drawing.Size( 152, 22 );
			this.miPaste.Text = "Paste";
			this.miPaste.Click += new System.EventHandler( this.miPaste_Click );
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size( 149, 6 );
			// 
			// miSelectAll
			// 
			this.miSelectAll.Name = "miSelectAll";
			this.miSelectAll.Size = new System.Drawing.Size( 152, 22 );
			this.miSelectAll.Text = "Select All";
			this.miSelectAll.Click += new System.EventHandler( this.miSelectAll_Click );
			// 
			// HtmlEditor
			// 
			this.Font = new System.Drawing.Font( "Times New Roman", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.Name = "HtmlEditor";
			this.contextMenuStrip1.ResumeLayout( false );
			this.ResumeLayout( false );

		}

		/// <summary>
		/// Each hook is unsubscribed and disposed before components, and the COM references and
		/// document site are released before base disposal tears down the window.
		/// </summary>
		protected override void Dispose(bool disposing){
			if (disposing && ( keyboardHook != null )){
				this.keyboardHook.KeyDown -= new KeyboardHookEventHandler(KeyboardHook_KeyDown);
				this.keyboardHook.Dispose();
				this.keyboardHook = null;
			}			
			if (disposing && (mouseHook != null)){
				mouseHook.MouseMove -= new EventHandler(mouseHook_MouseMove);
				mouseHook.Dispose();
			}
			if (disposing && (components != null)) {
				components.Dispose();
			}
			// GetIDispatchForObject adds a COM reference to this control. Release is then called
			// repeatedly until the returned count reaches zero, dropping every outstanding
			// reference so MSHTML no longer keeps the control alive.
			if (disposing) {
				// see last paragraph of http://support.microsoft.com/default.aspx?scid=kb;en-us;q308395
				System.IntPtr ptrObject = Marshal.GetIDispatchForObject(this);
				int cnt = Marshal.Release(ptrObject);
				while(cnt > 0) {
					cnt = Marshal.Release(ptrObject);
				}

				if (site != null)
					site.Dispose();

				// Releasing the handle detaches the NativeWindow without destroying the window it
				// wraps.
				if (mNativeWindow != null) {
					mNativeWindow.ReleaseHandle();
				}
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// Skipped during the constructor. On a later handle recreation this rebuilds MSHTML,
		/// because OnHandleDestroyed's CleanupControl has cleared the site and IsCreated is false
		/// again.
		/// </summary>
		protected override void OnHandleCreated(System.EventArgs e){
			base.OnHandleCreated(e);
			if (!this.mCreating)
				initMshtml();
		}

		/// <summary>
		/// Cleanup runs before the base handler so the document is closed while the host window
		/// still exists.
		/// </summary>
		protected override void OnHandleDestroyed(System.EventArgs e) {
			CleanupControl();
			base.OnHandleDestroyed (e);
		}

		/// <summary>
		/// Idempotent: it returns in the Visual Studio designer or when a site with a document
		/// already exists. The URL is loaded before any queued markup, and that LoadDocument call
		/// normally just re-queues until the document reports "complete".
		/// </summary>
		private void initMshtml(){
			if (this.DesignMode)
				return;
			if (this.IsCreated)
				return;
			// Reading Handle forces window creation, because the site needs a real host window to
			// create the document in.
			if (!IsHandleCreated) {
				IntPtr h = this.Handle;//force creation of handle
			}

			this.site = new HtmlSite(this);
			this.site.CreateDocument();

			// A hidden control defers activation to the timer tick instead of activating
			// immediately.
			if (this.Visible)
				this.site.ActivateDocument();
			else
				this.activateTimer.Enabled = true;

			this.mHtmlDoc = (HTMLDocument) this.site.Document;
			this.mDocHTML = new DocHTML( this.mHtmlDoc );

			// Design mode requested before MSHTML existed is applied here, since the IsDesignMode
			// setter skips the document while mHtmlDoc is null.
			if (this.mDesignMode){
				IHTMLDocument2 doc = (IHTMLDocument2) this.mHtmlDoc;
				doc.SetDesignMode("On");
			}

			// Subscribes the site to property-change notifications, the route by which ready-state
			// changes later reach ReadyStateChangeActions.
			site.SetPropertyNotifyEvents();

			if (url.Length > 0)
				LoadUrl(this.url);
			else
				LoadUrl("About:Blank");

			// An empty queue in design mode loads a bare document, so there is always an editable
			// body.
			if(sDocument.Length>0)			
				LoadDocument(sDocument);
			else if (mDesignMode) 
				LoadDocument("<html></html>");
		}
		
		/// <summary>
		/// Does nothing unless created. Otherwise it closes and disposes the site and nulls every
		/// document reference, so IsCreated turns false and initMshtml can run again, as
		/// ReloadMshtml relies on.
		/// </summary>
		public void CleanupControl() {
			if (IsCreated){
				this.site.CloseDocument();
				this.site.Dispose();
				this.site = null;
				this.mHtmlDoc = null;
				this.mDocHTML = null;
			}
		}

		/// <summary>
		/// Setting true also forces IsDesignMode off, and IsDesignMode = true resets this to false,
		/// so selection can only be disabled in read-only mode.
		/// </summary>
		[System.ComponentModel.Category( "DocHostUI" )]
		public bool DisableTextSelection {
			get{
				return this.disableTextSelection;
			}
			set {
				this.disableTextSelection = value;
				if (value) {
					IsDesignMode = false;
				}
			}
		}

		[System.ComponentModel.Category( "DocHostUI" )]
		public bool DisableHelpMenu {
			get{
				return this.disableHelpMenu;
			}
			set {
				this.disableHelpMenu = value;
			}
		}

		bool hideBorderOnFrames = true;
		[System.ComponentModel.Category( "DocHostUI" )]
		public bool HideBorderOnFrames {
			get {
				return this.hideBorderOnFrames;
			}
			set {
				this.hideBorderOnFrames = value;
			}
		}

		/// <summary>
		/// Any value other than None turns AutoGrow off, and AutoGrow = true sets None. Neither
		/// setter re-enters the other, because None leaves AutoGrow alone.
		/// </summary>
		[System.ComponentModel.Category( "DocHostUI" )]
		public HtmlEditorScrollbars Scrollbars {
			get {
				return this.scrollbars;
			}
			set {
				this.scrollbars = value;
				if (value != HtmlEditorScrollbars.None){
					this.AutoGrow = false;
				}
			}
		}

		[System.ComponentModel.Category( "DocHostUI" )]
		public HtmlEditorTagOnEnter TagOnEnter {
			get {
				return this.tagOnEnter;
			}
			set {
				this.tagOnEnter = value;
			}
		}

		[System.ComponentModel.Category( "DocHostUI" )]
		public bool EnableInPlaceNavigation {
			get {
				return enableInPlaceNavigation;
			}
			set {
				this.enableInPlaceNavigation = value;
			}
		}

		/// <summary>
		/// When true, PreProcessMessage lets Return pass straight to the document instead of
		/// through dialog-key handling.
		/// </summary>
		private bool acceptsReturn = true;
		[System.ComponentModel.Category("Behavior")]
		public bool AcceptsReturn {
			get{
				return acceptsReturn;
			}
			set{
				acceptsReturn = value;
			}
		}

		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Encoding to use when getting the string value of the HTML document")]
		[System.ComponentModel.DefaultValue(false)]
		public EncodingType DocumentEncoding
		{
			get
			{
				return mDocumentEncoding;
			}
			set
			{
				mDocumentEncoding=value;
			}
		}

		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Turn off auto-detection of string type in LoadDocument and always treat it as an Ansi string.")]
		[System.ComponentModel.DefaultValue(true)]
		public bool IsAnsiStreamAlwaysUsed
		{
			get{
				return mAlwaysLoadAnsi;
			}
			set{
				mAlwaysLoadAnsi = value;
			}
		}
		/// <summary>
		/// Turning editing on with a live document also replaces the content with an empty
		/// document, so existing text is lost. Turning it off only switches MSHTML's mode and
		/// leaves the Undo and Redo menu items visible.
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Description("Is the control in edit mode so that users can edit the contents.")]
		[System.ComponentModel.Category("Behavior")]
		public bool IsDesignMode
		{
			get
			{
				return mDesignMode;
			}
			set
			{
				if (value) { // value == true
					this.DisableTextSelection = false;
					mDesignMode = true;					
					if (mHtmlDoc != null)
					{
						IHTMLDocument2 doc = (IHTMLDocument2) mHtmlDoc;
						doc.SetDesignMode("On");
						// Re-assigning the flag reapplies URL detection, which also attaches the
						// edit designer through SetEditDesigner.
						this.IsUrlDetectionEnabled = this.mEnableUrlDetection;
						this.LoadDocument("<html></html>");
						this.miUndo.Visible = value;
						this.miRedo.Visible = value;
						this.tssUndoRedo.Visible = value;
					}
				} else { // value == false
					mDesignMode = false;
					if (mHtmlDoc != null)
					{
						IHTMLDocument2 doc = (IHTMLDocument2) mHtmlDoc;
						doc.SetDesignMode("Off");
					}
				}
			}
		}
		/// <summary>
		/// When false, ShowContextMenu reports the click as handled without showing anything.
		/// </summary>
		[System.ComponentModel.Category("Behavior")]
		public bool IsContextMenuEnabled
		{
			get
			{
				return mIsContextMenuEnabled;
			}
			set
			{
				mIsContextMenuEnabled = value;
			}
		}
		/// <summary>
		/// Cleared by LoadDocumentInternal and set again by ReadyStateChangeActions only at a
		/// "complete" that has no further queued load or style reset.
		/// </summary>
		[System.ComponentModel.Category("Behavior")]
		public bool IsActivationEnabled
		{
			get
			{
				return mAllowActivation;
			}
			set
			{
				mAllowActivation = value;
			}
		}
		/// <summary>
		/// Controls the Tab branch of PreProcessMessage.
		/// </summary>
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Description("Gets/Sets whether the Tab key, in design mode, stays within the HtmlEditor or sets focus on the next control in the tab order.")]
		public bool IsTabToNextControl
		{
			get
			{
				return mTabToNextControl;
			}
			set
			{
				mTabToNextControl=value;
			}
		}
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Gets/Sets if scripts, Java etc is enabled")]
		public bool IsActiveContentEnabled
		{
			get
			{
				return mEnableActiveContent;
			}
			set
			{
				mEnableActiveContent=value;
			}
		}
		/// <summary>
		/// Pushed to MSHTML only in design mode with a document. Otherwise the stored value is
		/// applied when the next load completes.
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Description("Gets/Sets if urls are automatically changed to hyperlinks")]
		[System.ComponentModel.Category("Behavior")]
		public bool IsUrlDetectionEnabled
		{
			get
			{
				return mEnableUrlDetection;
			}
			set
			{
				mEnableUrlDetection=value;
				if (this.IsDesignMode && this.mHtmlDoc != null)
				{
					SetEditDesigner();
					// With checkReadystate true this is ignored mid-load; ReadyStateChangeActions
					// reapplies it without that check.
					this.execCommand(2400, (object)mEnableUrlDetection, false, true); // IDM_AUTOURLDETECT_MODE
				}
			}
		}

		/// <summary>
		/// Setting false goes through IsDesignMode, so it clears the current content like enabling
		/// design mode does.
		/// </summary>
		[System.ComponentModel.Category("Behavior")]
		public bool ReadOnly {
			get{
				return !this.IsDesignMode;
			}
			set{
				this.IsDesignMode = !value;
			}
		}

		[System.ComponentModel.Category("Behavior")]
		public bool NotifyWhenCaretMoved {
			get{
				return this.notifyWhenCaretMoved;
			}
			set{
				this.notifyWhenCaretMoved = value;
			}
		}

		/// <summary>
		/// Turning it on forces Scrollbars to None and resizes at once; afterwards content changes,
		/// scrolls and client-size changes keep the height matched.
		/// </summary>
		[System.ComponentModel.Category("Behavior")]
		public bool AutoGrow {
			get{
				return this.autoGrow;
			}
			set{
				this.autoGrow = value;
				if (value) {
					this.Scrollbars = HtmlEditorScrollbars.None;
					this.ResizeToHeight();
				}
			}
		}

		#region IsContentCopyrighted property

		/// <summary>
		/// Acts only on an actual change, so each Install is paired with one Uninstall.
		/// </summary>
		public bool IsContentCopyrighted {
			get {
				return isContentCopyrighted;
			}
			set {
				if (isContentCopyrighted != value) 
				{
					isContentCopyrighted = value;
					if (value) {
						keyboardHook.Install();
					} else {
						keyboardHook.Uninstall();					
					}
				}				
			}
		}

		#endregion

		/// <summary>
		/// When true, Paste passes the clipboard HTML through HtmlParser.FormatHtmlPaste before
		/// offering it to BeforePaste subscribers.
		/// </summary>
		bool formatPaste = true;
		public bool FormatPaste {
			get {
				return formatPaste;
			}
			set {
				formatPaste = value;
			}
		}

		/// <summary>
		/// Before the first load there is no document to send the command to, so
		/// LoadDocumentInternal applies the value instead.
		/// </summary>
		bool _bordersVisible = true;
		public bool BordersVisible {
			get {
				return _bordersVisible;
			}
			set {
				if (_bordersVisible != value) {
					_bordersVisible = value;
					if (loaded) {
						SetBorders();
					}
				}
			}
		}

		#region Overrides

		/// <summary>
		/// Hidden from the property grid and marked read-only there; the value is still set on the
		/// base control.
		/// </summary>
		[System.ComponentModel.Browsable(false),System.ComponentModel.ReadOnly(true)]
		public new Cursor Cursor {
			get{return base.Cursor;}
			set{base.Cursor = value;}
		}
		#endregion

		#region Properties

		[System.ComponentModel.Browsable(false),System.ComponentModel.ReadOnly(true)]
		public string Html {
			// A queued document that MSHTML has not loaded yet is preferred over the live body, so
			// the value just set is returned even during loading. The placeholder "<p>&nbsp;</p>"
			// (any case, trimmed) reads back as "".
			get {
				string bodyHtml = "";
				if (this.sDocument.Length > 0) {
					// caches the document even if not loaded or ready yet
					bodyHtml = this.GetBodyInner(this.sDocument);
				} else if (body != null) {
					bodyHtml = body.innerHTML;
				}
				if (bodyHtml == null || bodyHtml.ToLower().Trim().Equals("<p>&nbsp;</p>"))
					bodyHtml = "";

				return bodyHtml;
			}
			// Null or empty is replaced with an empty paragraph so the body always has a block to
			// type into, and the getter maps that placeholder back to "". For example, Html = ""
			// loads "<P>&nbsp;</P>" and then reads back as "".
			set {
				if (value == null || value.Length == 0)
					value = "<P>&nbsp;</P>";

				this.LoadCreateDocument(value, "");
			}
		}

		/// <summary>
		/// Percentage used both in the generated BODY zoom style and in ResizeToHeight. Values
		/// below 1 are clamped, so Zoom = 0 stores 1. Any change reloads the content through
		/// ResetStyle.
		/// </summary>
		int zoom = 100;
		public int Zoom {
			get {
				return this.zoom;
			}
			set {
				if (value < 1)
					value = 1;

				if (this.zoom != value) {
					this.zoom = value;
					this.ResetStyle();
				}
			}
		}

		/// <summary>
		/// Changing it does not reload the content; it takes effect at the next LoadCreateDocument,
		/// for example through Html or ResetStyle.
		/// </summary>
		int textPadding = 6;
		public int TextPadding {
			get {
				return this.textPadding;
			}
			set {
				this.textPadding = value;
			}
		}

		/// <summary>
		/// Null until initMshtml has created the site and again after CleanupControl.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public HTMLDocument Document{
			get{
				if (site == null)
					return null;
				return site.Document == null ? null
					: (HTMLDocument) site.Document;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public DocHTML DocumentHTML{
			get{
				return mDocHTML;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public IHTMLDocument2 HtmlDocument2{
			get{
				if (site == null)
					return null;
		return site.Document == null ? null
					: (IHTMLDocument2) site.Document;
			}
		}

		/// <summary>
		/// Null whenever there is no document.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public IHTMLBodyElement body{
			get{
				IHTMLDocument2 doc = this.HtmlDocument2;
				return doc == null ? null
					: doc.GetBody();
			}
		}

		[System.ComponentModel.Browsable(false)]
		public IHTMLWindow2 window{
			get{
				IHTMLDocument2 doc = this.HtmlDocument2;
				return doc == null ? null
					: doc.GetParentWindow();
			}
		}

		[System.ComponentModel.Browsable(false)]
		public IDisplayServices display{
			get{
				if (site == null)
					return null;
		return site.Document == null ? null
					: (IDisplayServices) site.Document;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public IMarkupServices markupServices{
			get{
				if (site == null)
					return null;
		return site.Document == null ? null
					: (IMarkupServices) site.Document;
			}
		}

		/// <summary>
		/// Always false in read-only mode; otherwise the answer comes from MSHTML's command state.
		/// </summary>
		public bool CanUndo {
			get{
				if ( ! mDesignMode)
					return false;
				return this.HtmlDocument2.QueryCommandEnabled("Undo");
			}
		}

		public bool CanRedo {
			get{
				if ( ! mDesignMode)
					return false;
				return this.HtmlDocument2.QueryCommandEnabled("Redo");
			}
		}

		public bool CanCut {
			get{
				if ( ! mDesignMode)
					return false;
				if (isContentCopyrighted == true)
					return false;
				return this.HtmlDocument2.QueryCommandEnabled("Cut");
			}
		}

		public bool CanCopy {
			get{
				if (!mDesignMode) {
					if (this.disableTextSelection == true)
						return false;
				}
				if (isContentCopyrighted == true)
					return false;
				return this.HtmlDocument2.QueryCommandEnabled("Copy");
			}
		}

		public bool CanPaste {
			get{
				if ( ! mDesignMode)
					return false;
				return this.HtmlDocument2.QueryCommandEnabled("Paste");
			}
		}

		public bool CanDelete {
			get{
				return mDesignMode;
			}
		}

		/// <summary>
		/// Ignores design mode, unlike the menu item's enablement in ShowContextMenu.
		/// </summary>
		public bool CanSelectAll {
			get{
				return !this.disableTextSelection;
			}
		}

		/// <summary>
		/// Lower-cased so callers can compare it with "complete"; an empty string means no
		/// document.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public string ReadyState {
			get{
				if (this.mHtmlDoc == null)
					return string.Empty;
				return this.HtmlDocument2.GetReadyState().ToLower();
			}
		}

		public bool IsDirty {
			get {
				return this.isDirty;
			}
		}
		#endregion

		#region Methods



		/// <summary>
		/// Regenerates the whole document from the current Html so BackColor, Zoom and Font changes
		/// reach the stylesheet. If no document exists or a load is in progress it only sets
		/// pendingResetStyle. Because Html prefers queued markup, a queued body is restyled rather
		/// than lost.
		/// </summary>
		private void ResetStyle () {
			if (!this.IsCreated || this.duringLoad) {
				this.pendingResetStyle = true;
				return;
			}
			this.LoadCreateDocument(this.Html, "");
		}

		protected override void OnBackColorChanged(System.EventArgs e) {
			base.OnBackColorChanged(e);
			this.ResetStyle();
		}

		/// <summary>
		/// Wraps the body HTML in a full document whose STYLE block carries the control's back
		/// color, zoom, font and text padding, followed by the caller's stylesheet text, which is
		/// appended unchanged. The result goes through LoadDocument, so it may be queued.
		/// </summary>
		public void LoadCreateDocument(string bodyHtml, string stylesheet) {
			System.Text.StringBuilder doc = new System.Text.StringBuilder();
			doc.Append("<HTML>");
			doc.Append("<STYLE type=\"text/css\">");
			doc.Append("BODY { ");
			// ToArgb prints as eight hex digits with alpha first, and Substring(2, 6) keeps only
			// RGB; for example Color.Red gives "FFFF0000", which becomes "FF0000".
			doc.AppendFormat("background-color:#{0}; ", this.BackColor.ToArgb().ToString("X").Substring(2,6));
			doc.AppendFormat("zoom:{0}%; ", this.zoom);
			doc.AppendFormat("font-family:'{0}'; ", this.Font.FontFamily.Name);
			doc.AppendFormat("font-size:{0}pt; ", this.Font.SizeInPoints);
			doc.Append("padding: 0px 0px 0px 0px; ");
			// The same padding applies to all four sides; with the default of 6 this emits
			// "margin: 6px 6px 6px 6px;".
			doc.AppendFormat("margin: {0}px {0}px {0}px {0}px; ", this.textPadding);
			doc.Append("} ");

			doc.Append("TBODY { ");
			doc.AppendFormat("font-family:'{0}'; ", this.Font.FontFamily.Name);
			doc.AppendFormat("font-size:{0}pt; ", this.Font.SizeInPoints);
			doc.Append("} ");

			doc.Append("P { margin-top: 0em; margin-bottom: 0em; } ");
			doc.Append("BLOCKQUOTE { margin-top: 0em; margin-bottom: 0em; padding-left: .08in } ");
			doc.Append(stylesheet);

			doc.Append("</STYLE>");
			// The uppercase BODY tags matter, because GetBodyInner searches case-sensitively for
			// "<BODY" and "</BODY>" to read a queued document back.
			doc.Append("<BODY STYLE=\"padding-right:0px\">");
			doc.Append(bodyHtml);
			doc.Append("</BODY></HTML>");

			this.pendingResetStyle = false;

			this.LoadDocument(doc.ToString());
		}

		/// <summary>
		/// Read by OnVisibleChanged to restart the activation timer when the control becomes
		/// visible.
		/// </summary>
		internal bool bNeedsActivation;
		/// <summary>
		/// True while sDocument holds a load waiting for "complete"; ReadyStateChangeActions checks
		/// it first.
		/// </summary>
		private bool bLoadDocumentWhenReady=false;

		/// <summary>
		/// Loads at once only when a document exists and reports "complete". Otherwise only the
		/// latest request is kept: a second call while loading overwrites the first queued markup.
		/// </summary>
		public void LoadDocument(string documentVal) {
			bool isComplete = (String.Compare("complete", ReadyState, true, System.Globalization.CultureInfo.InvariantCulture) == 0);

			if ((IsCreated) && (isComplete)) {
				// document is ready to receive input.
				LoadDocumentInternal (documentVal);
			}
			else {
				// document is not ready, queue load request.
				this.sDocument = documentVal;
				bLoadDocumentWhenReady=true;
			}
		}

		/// <summary>
		/// Marks the site not fully active, blocks activation and sets duringLoad before handing
		/// the markup to MSHTML. It then clears the queue, resets the dirty flag and reapplies
		/// border visibility, which a new document does not inherit.
		/// </summary>
		private void LoadDocumentInternal(string documentVal){
			this.site.mFullyActive = false;
			this.IsActivationEnabled = false;
			this.duringLoad = true;
			utils.LoadDocument(ref mHtmlDoc, documentVal, mAlwaysLoadAnsi, false);
			this.sDocument = "";
			this.bLoadDocumentWhenReady = false;
			this.isDirty = false;
			this.loaded = true;
			this.SetBorders();
		}

		/// <summary>
		/// The URL is recorded first so that an early call is replayed by initMshtml.
		/// </summary>
		public void LoadUrl(string url) {
			this.url = url;
			if (!IsCreated) {
				return;
			}
			
			this.site.mFullyActive = false;
			utils.LoadUrl(ref mHtmlDoc, url, false);
		}

		/// <summary>
		/// Returns null when MSHTML is not set up. The local variable shadows the field and is read
		/// fresh from the site.
		/// </summary>
		public string GetDocumentSource() {
			if (!IsCreated)
				return null;
			HTMLDocument mHtmlDoc= this.Document;		
			if (mHtmlDoc==null)
				return null;
			else{
				mDocumentEncoding = EncodingType.WindowsCurrent;
				return utils.GetDocumentSource(ref mHtmlDoc,mDocumentEncoding);
			}
		}

		#region Exec Members

		/// <summary>
		/// Runs an MSHTML command id through IOleCommandTarget.Exec and returns true only for an
		/// HRESULT of 0. With checkReadystate true it returns false without calling MSHTML until
		/// the document is complete, so for example Undo during a load reports false.
		/// </summary>
		public bool execCommand(UInt32 iCommand, object argument, bool bPromptUser, bool checkReadystate){
			if (mHtmlDoc==null)
				return false;
			
			if (checkReadystate && (ReadyState != "complete")) {
				return false;
			}

			IOleCommandTarget target = (IOleCommandTarget)mHtmlDoc;
			if (target == null) {
				throw new HtmlEditorException("Cannot get COM command target");
			}

			Guid cmdGroup = new Guid("DE4BA900-59CA-11CF-9592-444553540000"); 
			object pvaOut = null;

			uint userPrompt;
			if (bPromptUser) 
				userPrompt = 1; //OLECMDEXECOPT_PROMPTUSER
			else
				userPrompt = 2; //OLECMDEXECOPT_DONTPROMPTUSER

			int hr = target.Exec(ref cmdGroup, iCommand, userPrompt, ref argument, ref pvaOut);

			if (hr!=0)	
				return false;
			else
				return true;    
		}

		#endregion

		/// <summary>
		/// Asks MSHTML for one command's flags and maps them, with the latched bit checked first:
		/// flags 7 give EnabledAndToggledOn, 3 gives Enabled, 1 gives Disabled, 0 gives
		/// Unsupported, and a failing HRESULT gives Unknown.
		/// </summary>
		private CommandStatus GetCommandInfo(int iCommand) {

			// 0x00000001  // commmand is supported
			// 0x00000002 // command is enabled
			// 0x00000004 // command is in latched or checked state

			IOleCommandTarget target = (IOleCommandTarget) mHtmlDoc;

			if (target == null) {
				throw new HtmlEditorException("Cannot get COM iCommand target");
			}

			Guid cmdGroup = new Guid("DE4BA900-59CA-11CF-9592-444553540000"); 

			OLECMD cmd = new OLECMD();
			cmd.cmdID = iCommand;

			OLECMDTEXT cmdText = new OLECMDTEXT();

			OLECMD[] cmds = new OLECMD[] { cmd };
			int hr = target.QueryStatus(ref cmdGroup, 1, cmds, ref cmdText);

			if (hr != 0)
				return CommandStatus.Unknown;

			cmd = cmds[0];

			if ((cmd.cmdf & 4) == 4)
				return CommandStatus.EnabledAndToggledOn;

			if ((cmd.cmdf & 2) == 2)
				return CommandStatus.Enabled;

			if ((cmd.cmdf & 1) == 1)
				return CommandStatus.Disabled;

			return CommandStatus.Unsupported;

		}
		/// <summary>
		/// Both enabled states count, so a toggled-on command such as bold in a bold selection is
		/// reported enabled.
		/// </summary>
		public bool IsCommandEnabled(int iCommand) {

			CommandStatus cmdinfo = GetCommandInfo(iCommand);

			if ((cmdinfo == CommandStatus.Enabled | cmdinfo == CommandStatus.EnabledAndToggledOn))
				return true;

			return false;
		}

		/// <summary>
		/// Tears down and rebuilds the site; initMshtml then reloads the remembered URL and any
		/// queued markup.
		/// </summary>
		public void ReloadMshtml() {
			this.CleanupControl();
			this.initMshtml();
		}

		/// <summary>
		/// Normalises the current selection to a text range. A control selection becomes a range
		/// spanning its first to last element, and an empty selection yields the caret's range. Any
		/// other selection type returns null.
		/// </summary>
		public IHTMLTxtRange GetSelection()
		{
			IHTMLSelectionObject oSelection = this.HtmlDocument2.GetSelection();
			IHTMLTxtRange oRange = null;


			oSelection.createRange();

			switch (oSelection.SelectionType.ToLower()) {
				case "text":
					oRange = (IHTMLTxtRange) oSelection.createRange();
					break;
				case "control":
					IHTMLControlRange oRange1 = (IHTMLControlRange) oSelection.createRange();
					oRange = this.GetTextRangeFromElements(oRange1.Item(0), oRange1.Item(oRange1.GetLength() - 1));
					break;
				case "none":
					oRange = (IHTMLTxtRange) oSelection.createRange();
					break;
			}

			return oRange;
		}

		/// <summary>
		/// Markup pointers are placed just before the first element's start tag and just after the
		/// last element's end tag, so both elements are wholly inside the range.
		/// </summary>
		public IHTMLTxtRange GetTextRangeFromElements(IHTMLElement first, IHTMLElement last)
		{
			IHTMLTxtRange oRange = body.createTextRange();

			IMarkupPointer oPointer1;
			this.markupServices.CreateMarkupPointer(out oPointer1);
			IMarkupPointer oPointer2;
			this.markupServices.CreateMarkupPointer(out oPointer2);

			oPointer1.MoveAdjacentToElement(first, POINTER_ADJACENCY.POINTER_ADJACENCY_BeforeBegin);
			oPointer2.MoveAdjacentToElement(last, POINTER_ADJACENCY.POINTER_ADJACENCY_AfterEnd);
			this.markupServices.MoveRangeToPointers(oPointer1, oPointer2, oRange);

			return oRange;
		}

		/// <summary>
		/// Equivalent to Html = "", since the setter substitutes the same placeholder.
		/// </summary>
		public void Clear()
		{
			this.Html = "<P>&nbsp;</P>";
		}


		/// <summary>
		/// Caret movement happens before focusing; MoveCaretToEnd failing is ignored.
		/// </summary>
		public void Select(bool moveCaret)
		{
			if (moveCaret)
				this.MoveCaretToEnd();
			base.Select();
		}

		/// <summary>
		/// Requires mHtmlDoc to be set, which holds for both callers: LoadDocumentInternal, and
		/// BordersVisible only after loaded. The Exec result is not checked.
		/// </summary>
		private void SetBorders()
		{
			IOleCommandTarget target = (IOleCommandTarget) mHtmlDoc;
			
			Guid cmdGroup = new Guid("DE4BA900-59CA-11CF-9592-444553540000"); 
			
			object argument = this._bordersVisible;
			object commandOut = null;
			
			target.Exec(ref cmdGroup, 2328, 2, ref argument , ref commandOut); // IDM_SHOWZEROBORDERATDESIGNTIME
			
		}

		public bool CopyToClipboard() {
			return CopyToClipboard(Html);
		}

		/// <summary>
		/// Wraps the HtmlParser RTF conversion in a minimal RTF header so the clipboard also
		/// carries a rich-text form of the same HTML.
		/// </summary>
		public static bool CopyToClipboard(string html) {
			
			// the HtmlToRtf() function doesn't know how to handle characters above 128, so encode ALL unicode
			html = HtmlParser.UnicodeToEscapeCode(html);

			string rtf = "{\\rtf1\\ansi\\deflang1033\r\n\r\n\\pard\\plain {" + HtmlParser.HtmlToRtf(html) + "}}";
			return CopyToClipboard(html, rtf);
		}

		/// <summary>
		/// Places one DataObject holding four formats (RTF, HTML, Unicode text and plain text), so
		/// each paste target can pick its richest format. Any exception is logged and reported as
		/// false, leaving the clipboard unchanged.
		/// </summary>
		public static bool CopyToClipboard(string html, string rtf) {
			try {

				html = HtmlParser.UnicodeToEscapeCode(html);

				// windows clipboard format might need this cleanup 
				string windowshtml = HtmlParser.HtmlToClipboardFormat(html);

				// remove any of this stuff as appropriate or it will be interpreted as part of the rtf
				string convhtml = HtmlParser.HtmlToUnicode(html);
				string convtext = Utilities.ProcessString(convhtml, true, false, false);

				DataObject data = new DataObject();
				
				// For additional data formats: 
				// http://support.microsoft.com/kb/814052 - Overview of Custom Data Types in Windows Forms
				// http://msdn.microsoft.com/library/default.asp?url=/library/en-us/winui/winui/windowsuserinterface/dataexchange/clipboard/clipboardformats.asp - Standard Clipboard Formats

				data.SetText(rtf,
					System.Windows.Forms.TextDataFormat.Rtf);
				data.SetText(html,
					System.Windows.Forms.TextDataFormat.Html);
				data.SetText(convhtml,
					System.Windows.Forms.TextDataFormat.UnicodeText);
				data.SetText(convtext,
					System.Windows.Forms.TextDataFormat.Text);

				Clipboard.SetDataObject(data);
				return true;
			}
			catch (System.Exception e) {
				DebugLog.WriteLine("CustomHtmlEditor.CopyToClipboard: " + e.Message);
				DebugLog.WriteLine(e.StackTrace);
				return false;
			}
		}

		/// <summary>
		/// Prints HTML without an editor instance by loading it into a standalone document. Loading
		/// waits by pumping messages with DoEvents, so other UI events can run before printing.
		/// </summary>
		public static void Print(string html) {
			Print(html, false);
		}

		public static void Print(string html, bool showPreview) {
			Print (html, showPreview, Utilities.GetPathOfPrintTemplate());
		}

		/// <summary>
		/// Always prompts the user, runs preview or print with the template path as argument, and
		/// closes the temporary document afterwards.
		/// </summary>
		public static void Print(string html, bool showPreview, string templatePath) {

			HTMLDocument doc = new HTMLDocument();

			utils.LoadDocument(ref doc, html, true, true); // always treat as Ansi stream

			IHTMLDocument2 doc2 = (IHTMLDocument2) doc;
			while (doc2.GetReadyState() != "complete") {				
				Application.DoEvents(); // No way to avoid this unfortunately
			}
			
			IOleCommandTarget target = (IOleCommandTarget) doc;
			
			Guid cmdGroup = new Guid("DE4BA900-59CA-11CF-9592-444553540000"); 

			int cmd = showPreview ? 2003 // IDM_PRINTPREVIEW
				: 27; // IDM_PRINT
			
			object argument = templatePath;
			object commandOut = null;

			target.Exec(ref cmdGroup, (uint) cmd, 1 /*OLECMDEXECOPT_PROMPTUSER*/, ref argument, ref commandOut);

			doc2.Close();
		}

		/// <summary>
		/// Prompts the user with a Save As dialog seeded with DefaultPath; it returns false when
		/// the document is not complete or MSHTML reports failure.
		/// </summary>
		public bool SaveAs(string DefaultPath) {
			return this.execCommand(71, DefaultPath, true, true); // IDM_SAVEAS
		}

		public void Print(bool bPreview)
		{
			Print(bPreview, string.Empty, true);
		}

		public void Print(bool bPreview, string sTemplatePath)
		{
			Print(bPreview, sTemplatePath, true);
		}

		/// <summary>
		/// The template is passed only if the file exists. An empty string or a missing file passes
		/// null, which leaves MSHTML on its own template, and File.Exists also returns false for
		/// null.
		/// </summary>
		public void Print(bool bPreview, string sTemplatePath, bool bPromptUser)
		{
			object printTemplate;

			if (sTemplatePath == string.Empty){
				printTemplate=null;
			}
			else
			{
				if (!System.IO.File.Exists(sTemplatePath))
					printTemplate=null;
				else
					printTemplate=sTemplatePath;
			}

			if (bPreview)
				execCommand(2003, printTemplate, bPromptUser, true); // IDM_PRINTPREVIEW
			else
				execCommand(27, printTemplate, bPromptUser, true); // IDM_PRINT
		}

		/// <summary>
		/// The edit methods below first check their Can* guard and then run an MSHTML command id,
		/// returning false when either refuses.
		/// </summary>
		public bool Undo() {
			if (!this.CanUndo)
				return false;
			return this.execCommand(43, null, false, true); // IDM_UNDO
		}

		public bool Redo() {
			if (!this.CanRedo)
				return false;
			return this.execCommand(29, null, false, true); // IDM_REDO
		}

		public bool Cut() {
			if (this.isContentCopyrighted)
				return false;
			if (!this.CanCut)
				return false;
			return this.execCommand(16, null, false, true); // IDM_CUT
		}

		public bool Copy() {
			if (this.isContentCopyrighted)
				return false;
			if (!this.CanCopy)
				return false;
			return this.execCommand(15, null, false, true); // IDM_COPY
		}

		/// <summary>
		/// The clipboard is pasted into a scratch document first so its HTML can be read.
		/// BeforePaste subscribers see both the raw and the formatted HTML and may change PasteHtml
		/// or cancel. The result then replaces the current selection through pasteHTML.
		/// </summary>
		public bool Paste() {
			if (!this.CanPaste)
				return false;
			IHTMLTxtRange rangDesigner;
			IHTMLBodyElement bodyElement = PasteIntoScratchDocument();
			// properly format the paste
			HtmlEditorPasteEventArgs e = new HtmlEditorPasteEventArgs(bodyElement.innerHTML, bodyElement.innerHTML);
			if ( this.formatPaste )
				e.PasteHtml = HtmlParser.FormatHtmlPaste(e.ClipboardHtml);
			OnBeforePaste(e);
			if (e.Cancel)
				return false; // cannot paste 

			rangDesigner = this.GetSelection();
			rangDesigner.pasteHTML(e.PasteHtml);

			return true;
		}

		/// <summary>
		/// Pastes the clipboard over the body of a new, empty design-mode document and returns
		/// that body.
		/// </summary>
		private IHTMLBodyElement PasteIntoScratchDocument() {
			HTMLDocument doc = new HTMLDocument();
			utils.LoadDocument(ref doc, "", this.mAlwaysLoadAnsi, true);
			IHTMLDocument2 doc2 = (IHTMLDocument2) doc;
			doc2.SetDesignMode("On");
			while(doc2.GetReadyState() != "complete") {
				Application.DoEvents(); 
			}
			
			IHTMLBodyElement bodyElement = doc2.GetBody();
			bodyElement.createTextRange().execCommand("Paste",false, null);
			return bodyElement;
		}

		public bool Delete() {
			if (!this.CanDelete)
				return false;
			return this.execCommand(17, null, false, true); // IDM_DELETE
		}

		public bool SelectAll() {
			if (!this.CanSelectAll)
				return false;
			return this.execCommand(31, null, false, true); // IDM_SELECTALL
		}

		/// <summary>
		/// Collapses the selection without deleting its content.
		/// </summary>
		public void ClearSelection() {
			this.HtmlDocument2.GetSelection().Empty();
		}

		public bool ShowFindDialog() {
			return this.execCommand(67, null, true, true); // IDM_FIND
		}

		public bool SetSelectionBold() {
			return this.execCommand(52, null, false, true); // IDM_BOLD
		}

		public bool SetSelectionItalic() {
			return this.execCommand(56, null, false, true); // IDM_ITALIC
		}

		public bool ClearSelectionFormatting() {
			return this.execCommand(2230, null, false, true); // IDM_REMOVEFORMAT
		}

		/// <summary>
		/// Parsing failures, including a null command value, are caught and reported as
		/// Color.Empty.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Description("Gets/Sets the background color of the selected text.")]
		public System.Drawing.Color SelectionBackColor{
			get{
				if (this.Document == null)
					return System.Drawing.Color.Empty;
				object obColor = this.HtmlDocument2.QueryCommandValue("BackColor");	
				try	{ return System.Drawing.ColorTranslator.FromHtml(obColor.ToString()); }
				catch { return System.Drawing.Color.Empty; }
			}
			// The color is converted by utils.GetCsColor and sent with the ready-state check, so
			// the setter is a no-op mid-load.
			set{this.execCommand(51, utils.GetCsColor(value), false, true);} // IDM_BACKCOLOR
		}

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Description("Gets/Sets the color of the selected text.")]
		public System.Drawing.Color SelectionForeColor{
			get{
				if (this.Document == null)
					return System.Drawing.Color.Empty;
				object obColor = this.HtmlDocument2.QueryCommandValue("ForeColor");	
				try	{ return System.Drawing.ColorTranslator.FromHtml(obColor.ToString()); }
				catch { return System.Drawing.Color.Empty; }
			}
			set{this.execCommand(55, utils.GetCsColor(value), false, true);} // IDM_FORECOLOR
		}

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Description("Gets/sets the font for the selected text")]
		public System.Drawing.Font SelectionFont{
			get{
				System.Drawing.FontStyle fs;
				int intFontSize = 8;
				
				try {
	
					if (this.Document == null)
						return null;

					fs = System.Drawing.FontStyle.Regular;

					if ((bool) (System.Convert.ToBoolean(this.HtmlDocument2.QueryCommandValue("bold"))))
						fs = fs | System.Drawing.FontStyle.Bold;
					if ((bool) (System.Convert.ToBoolean(this.HtmlDocument2.QueryCommandValue("italic"))))
						fs = fs | System.Drawing.FontStyle.Italic;
					if ((bool) (System.Convert.ToBoolean(this.HtmlDocument2.QueryCommandValue("underline"))))
						fs = fs | System.Drawing.FontStyle.Underline;
					switch ((int) (System.Convert.ToInt32(this.HtmlDocument2.QueryCommandValue("FontSize")))) {
						case 1:
							intFontSize = 8;
							break;
						case 2:
							intFontSize = 10;
							break;
						case 3:
							intFontSize = 12;
							break;
						case 4:
							intFontSize = 18;
							break;
						case 5:
							intFontSize = 24;
							break;
						case 6:
							intFontSize = 36;
							break;
						case 7:
							intFontSize = 48;
							break;
					}
					object o = this.HtmlDocument2.QueryCommandValue("FontName");
					string sFontName = o.ToString();
					return new System.Drawing.Font(sFontName, intFontSize, fs);

				} catch {
					return null;
				}
			}
			set{
				try {
					if (this.Document == null | value == null)
						return;

					this.HtmlDocument2.ExecCommand("FontName", false, value.Name);
					if (value.SizeInPoints <= 8f) {
						this.HtmlDocument2.ExecCommand("FontSize", false, 1);
					} else if (value.SizeInPoints <= 10f) {
						this.HtmlDocument2.ExecCommand("FontSize", false, 2);
					} else if (value.SizeInPoints <= 12f) {
						this.HtmlDocument2.ExecCommand("FontSize", false, 3);
					} else if (value.SizeInPoints <= 18f) {
						this.HtmlDocument2.ExecCommand("FontSize", false, 4);
					} else if (value.SizeInPoints <= 24f) {
						this.HtmlDocument2.ExecCommand("FontSize", false, 5);
					} else if (value.SizeInPoints <= 36f) {
						this.HtmlDocument2.ExecCommand("FontSize", false, 6);
					} else {
						this.HtmlDocument2.ExecCommand("FontSize", false, 7);
					}

					// Bold, italic and underline commands toggle, so each is sent only when
					// MSHTML's current state differs from the requested font.
					if (System.Convert.ToBoolean(this.HtmlDocument2.QueryCommandValue("bold")) != value.Bold)
						this.HtmlDocument2.ExecCommand("bold", false, null);
					
					if (System.Convert.ToBoolean(this.HtmlDocument2.QueryCommandValue("italic")) != value.Italic)
						this.HtmlDocument2.ExecCommand("italic", false, null);
					
					if (System.Convert.ToBoolean(this.HtmlDocument2.QueryCommandValue("underline")) != value.Underline)
						this.HtmlDocument2.ExecCommand("underline", false, null);
				} catch {
				}
			}
		}

		/// <summary>
		/// Only right and center are detected; left, justified or mixed selections all read as
		/// Left.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Description("Gets/Sets the alignment of the selected text.")]
		public System.Windows.Forms.HorizontalAlignment SelectionAlignment{
			get{
				if (this.Document == null)
					return System.Windows.Forms.HorizontalAlignment.Left;

				if ((bool) (System.Convert.ToBoolean(this.HtmlDocument2.QueryCommandValue("JustifyRight")))) {
					return System.Windows.Forms.HorizontalAlignment.Right;
				} else if ((bool) (System.Convert.ToBoolean(this.HtmlDocument2.QueryCommandValue("JustifyCenter")))) {
					return System.Windows.Forms.HorizontalAlignment.Center;
				} else {
					return System.Windows.Forms.HorizontalAlignment.Left;
				}
			}
			set{
				if (this.Document == null)
					return;

				System.Windows.Forms.HorizontalAlignment argvalue = value;
				switch (argvalue) {
					case System.Windows.Forms.HorizontalAlignment.Left:
						this.HtmlDocument2.ExecCommand("JustifyLeft", false, null);
						break;
					case System.Windows.Forms.HorizontalAlignment.Center:
						this.HtmlDocument2.ExecCommand("JustifyCenter", false, null);
						break;
					case System.Windows.Forms.HorizontalAlignment.Right:
						this.HtmlDocument2.ExecCommand("JustifyRight", false, null);
						break;
				}
			}
		}

		/// <summary>
		/// InsertOrderedList toggles, so the command is sent only when the current state differs;
		/// the bullets property below works the same way.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Description("Get/Sets if numbering is on for the selected text.")]
		public bool SelectionNumbering{
			get{
				if (this.Document == null)
					return false;
				return System.Convert.ToBoolean(this.HtmlDocument2.QueryCommandValue("InsertOrderedList"));
			}
			set{
				if (this.Document == null)
					return;
				
				if (System.Convert.ToBoolean(this.HtmlDocument2.QueryCommandValue("InsertOrderedList")) != value)
					this.HtmlDocument2.ExecCommand("InsertOrderedList", false, null);
			}
		}

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Description("Gets/Sets if bullets are on or off for the selected text.")]
		public bool SelectionBullets{
			get{
				if (this.Document == null)
					return false;
				return System.Convert.ToBoolean(this.HtmlDocument2.QueryCommandValue("InsertUnorderedList"));
			}
			set{
				if (this.Document == null)
					return;
				
				if (System.Convert.ToBoolean(this.HtmlDocument2.QueryCommandValue("InsertUnorderedList")) != value)
					this.HtmlDocument2.ExecCommand("InsertUnorderedList", false, null);
			}
		}

		/// <summary>
		/// Skips the ready-state check so it can stop a document that is still loading.
		/// </summary>
		public bool Stop() {
			return this.execCommand(2138, null, false, false); // IDM_STOP
		}
		#endregion

		#region Helper Methods
		/// <summary>
		/// Disables itself first so activation happens only once per enable.
		/// </summary>
		private void ActivateTimer_Tick(object sender, System.EventArgs e) {
			this.activateTimer.Enabled = false;
			this.site.ActivateDocument();
		}

		/// <summary>
		/// True only when the site exists and has a document; most setup and loading paths test
		/// this before touching MSHTML.
		/// </summary>
		private bool IsCreated {
			get {
				return this.site != null && site.Document != null;
			}
		}

		/// <summary>
		/// Does nothing until setupWndProc has subclassed the document window.
		/// </summary>
		private void setFocusToMshtml() {
			if (mNativeDocWindow != null) {	
				// Set focus to the HTMLDocument handle
				win32.SetFocus(mNativeDocWindow.Handle);
			}	
		}

		/// <summary>
		/// These expose protected Control raisers to other code in the assembly.
		/// </summary>
		internal void InvokeOnMouseLeave(EventArgs e)
		{
			this.OnMouseLeave(e);
		}

		internal void InvokeOnMouseDown( System.Windows.Forms.MouseEventArgs e ) {
			this.OnMouseDown(e);
		}
		
		internal void InvokeOnDoubleClick() {
			this.OnDoubleClick(System.EventArgs.Empty);
		}

		/// <summary>
		/// A true result marks the key as handled, so WndProc does not pass it on to MSHTML's
		/// accelerator translation.
		/// </summary>
		private bool doShortCut(Keys Key) {
			BeforeShortcutEventArgs e = new BeforeShortcutEventArgs(Key);
			OnBeforeShortcut(e);
			return e.Cancel;
		}
		#endregion

		#region Overrides
		/// <summary>
		/// This is where MSHTML first gets built for a new editor, because the constructor skipped
		/// it; later parent changes do nothing while a site exists.
		/// </summary>
		protected override void OnParentChanged(System.EventArgs e) {
			if (site == null) {
				initMshtml();
			}
			base.OnParentChanged(e);
		}

		/// <summary>
		/// Activation that was deferred while hidden is retried through the timer once the control
		/// shows.
		/// </summary>
		protected override void OnVisibleChanged(System.EventArgs e) {
			if (this.Visible) {
				if (this.bNeedsActivation) {
					this.activateTimer.Enabled = true; 
				}
			}
			base.OnVisibleChanged(e);
		}	


		/// <summary>
		/// Message 256 is the same key-down message WndProc handles as 0x100. Returning false skips
		/// the base command and dialog-key processing, so arrow keys, Return when AcceptsReturn is
		/// on, and Tab in read-only mode reach the document instead of moving focus.
		/// </summary>
		public override bool PreProcessMessage(ref Message m) {
			if (m.Msg==256)
			{
				Keys key = (Keys)m.WParam.ToInt32();
				if (key==Keys.Tab)
					if (!this.mDesignMode || !this.mTabToNextControl)
						return false;
				if (key == Keys.Right || key == Keys.Left || key == Keys.Up || key == Keys.Down)
					return false;
				if (this.acceptsReturn && key == Keys.Return)
					return false;
				if( !this.IsTabToNextControl && key == Keys.Tab ) {

					IHTMLTxtRange rangDesigner;
					rangDesigner = this.GetSelection();
					rangDesigner.pasteHTML("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");
				}
			}
			return base.PreProcessMessage (ref m);
		}
		#endregion

		#region Event Handlers
		#region Native Event Handlers
		/// <summary>
		/// Each raiser below notifies subscribers only; overriding ones add the editor's own
		/// handling first.
		/// </summary>
		protected internal virtual void OnUpdateUI(HtmlUpdateUIEventArgs e)
		{
			if (updateUIHandler!=null){updateUIHandler(this,e);}
		}
		protected internal virtual void OnReadyStateChanged(ReadyStateChangedEventArgs e)
		{
			// The flag is static, so this runs once per process across every editor: on the first
			// "complete" after any document has been loaded, the clipboard is pasted into a
			// text range over the body of a throwaway document. Later editors skip it.
			if (e.ReadyState == "complete" && this.loaded && oneTimePasteFix) {
				oneTimePasteFix = false;
				PasteIntoScratchDocument();
			}
			if (readyStateChangedHandler != null){readyStateChangedHandler(this,e);}
		}

		protected internal virtual void OnHtmlKeyPress(HtmlKeyPressEventArgs e)
		{
			if (htmlKeyPressHandler!=null){htmlKeyPressHandler(this,e);}
		}
		protected internal virtual void OnNavigate(HtmlNavigateEventArgs e)
		{
			if (navigateHandler!=null){navigateHandler(this,e);}
		}

		/// <summary>
		/// Static, so it switches the blocking message box for every editor at once; the key is
		/// still suppressed either way.
		/// </summary>
		public static bool ShowPrintScreenBlockDialog = true;

		protected internal virtual void OnBeforeShortcut(BeforeShortcutEventArgs e)
		{
			if (e.Key == Keys.C) {
				this.Copy();
				e.Cancel = true;
			}
			if (e.Key == Keys.V) {
				this.Paste();
				e.Cancel = true;
			}
			if (e.Key == Keys.A) {
				this.SelectAll();
				e.Cancel = true;
			}
			if (beforeShortcutHandler != null) {
				beforeShortcutHandler(this,e);
			}
		}
		protected internal virtual void OnBeforeNavigate(BeforeNavigateEventArgs e)
		{
			if (beforeNavigateHandler!=null){beforeNavigateHandler(this,e);}
		}
		protected internal virtual void OnBeforePaste(HtmlEditorPasteEventArgs e)
		{
			if (beforePasteHandler!=null){beforePasteHandler(this,e);}
		}
		/// <summary>
		/// Marks the content dirty and re-fits the height before subscribers run, so they see the
		/// updated size.
		/// </summary>
		protected internal virtual void OnContentChanged(EventArgs e)
		{
			this.isDirty = true;
			if (this.AutoGrow) {
				this.ResizeToHeight();
			}
			if (contentChangedHandler!=null){contentChangedHandler(this,e);}
		}

		protected internal virtual void OnSelectionChanged(EventArgs e)
		{
			if (selectionChangedHandler!=null){selectionChangedHandler(this,e);}
		}

		protected internal virtual void OnCaretMoved(CaretMovedEventArgs e)
		{
			if (caretMovedHandler!=null){caretMovedHandler(this,e);}
		}

		protected internal virtual void OnReadyStateComplete(EventArgs e)
		{
			if (this.readyStateCompleteHandler!=null){readyStateCompleteHandler(this,e);}
		}
		protected internal virtual void OnHtmlEvent(HtmlEventArgs e)
		{
			if (htmlEventHandler!=null){htmlEventHandler(this,e);}
		}
		#endregion

		#region local handler methods
		/// <summary>
		/// A true result means the right-click is handled. When menus or selection are disabled
		/// nothing is shown but true is still returned, and false comes only when the menu is
		/// missing. Item enablement is refreshed from the Can* properties at each show.
		/// </summary>
		protected internal bool ShowContextMenu(Point p)
		{
			if (!this.IsContextMenuEnabled) 
				return true;

			if (this.DisableTextSelection)
				return true;

			if (this.contextMenuStrip1 == null)
				return false;

			this.miUndo.Enabled = this.CanUndo;
			this.miRedo.Enabled = this.CanRedo;
			this.miPaste.Enabled = this.CanPaste;
			this.miCopy.Enabled = this.CanCopy;
			this.miCut.Enabled = this.CanCut;
			this.miSelectAll.Enabled = this.mDesignMode || !this.disableTextSelection;

			this.contextMenuStrip1.Show(this, p);
			return true;
		}

		protected override void OnMouseClick(MouseEventArgs e) {
			if (e.Button == MouseButtons.Right) {
				ShowContextMenu(e.Location);
			}
			base.OnMouseClick (e);
		}

		private void KeyboardHook_KeyDown(KeyboardHookEventArgs e) {
			if (this.isContentCopyrighted && this.Visible && e.Key == Keys.Snapshot) {
				e.AllowKey = false;
			}
		}

		private void KeyboardHook_KeyUp(KeyboardHookEventArgs e) {
			if (this.isContentCopyrighted
				&& this.Visible
				&& e.Key == Keys.Snapshot) {

				if (ShowPrintScreenBlockDialog) {
					MessageBox.Show(copyrightedMessage, copyrightedCaption,
						MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}

		/// <summary>
		/// The mouse hook sees every move on the desktop. The cursor is tested against the client
		/// area in screen coordinates, and the hook uninstalls itself once this control is disposed
		/// or has no handle.
		/// </summary>
		private void mouseHook_MouseMove(object sender, EventArgs e) {
			if (this.IsDisposed || !this.IsHandleCreated) {
				mouseHook.Uninstall();
				return;
			}
			
			Rectangle screenRect 
				= this.RectangleToScreen(this.ClientRectangle);
			bool newInBounds = screenRect.Contains(Control.MousePosition);
			if (this.inBounds != newInBounds) {
				this.inBounds = newInBounds;
				if (this.inBounds) {
					this.OnMouseEnter(EventArgs.Empty);
				} else {
					this.OnMouseLeave(EventArgs.Empty);
				}
			}
		}
		#endregion

		#region HandleWndProc

		/// <summary>
		/// Messages caught on the document window are re-addressed to this control's handle and run
		/// through WndProc. HandleWndProc then still calls the document window's own procedure,
		/// whatever WndProc decided.
		/// </summary>
		internal void InvokeWndProc (ref Message msg) {
			Message m = Message.Create
				(this.Handle, msg.Msg, msg.WParam, msg.LParam);
			WndProc (ref m);
		}

		#endregion

		#region Form Event Handlers

		/// <summary>
		/// Key-down gets shortcut handling and then MSHTML accelerator translation; mouse
		/// activation makes sure focus ends in the document and raises Click; set-focus is
		/// redirected to the document window. Only messages not marked done reach the base
		/// procedure.
		/// </summary>
		protected override void WndProc(ref Message m) {
			bool MessageDone=false;
			switch (m.Msg) {
				case 0x100: // WM_KEYDOWN
					// GetKeyState returns a negative value while a key is down, so this requires
					// Ctrl held with neither Alt nor either Menu key held.
					if (win32.GetKeyState((int)Keys.ControlKey) < 0
						&& win32.GetKeyState((int)Keys.Alt) >= 0
						&& win32.GetKeyState((int)Keys.LMenu) >= 0
						&& win32.GetKeyState((int)Keys.RMenu) >= 0) {

						Keys key = (Keys)(m.WParam.ToInt32());
						MessageDone=doShortCut(key);
					}
					if (!MessageDone) {
						
						// The MSG is rebuilt from the message plus its queued time and position so
						// the site can offer it to MSHTML's TranslateAccelerator; true means
						// MSHTML consumed the key.
						MSG msg = new MSG();
						msg.hwnd = m.HWnd;
						msg.wParam =  m.WParam;
						msg.lParam = m.LParam;
						msg.message = m.Msg;
						// Point's int constructor splits the packed value into a low-word X and a
						// high-word Y.
						Point pt = new Point(win32.GetMessagePos());
						msg.pt_x = pt.X;
						msg.pt_y = pt.Y;
						msg.time = win32.GetMessageTime();
						MessageDone=site.CallTranslateAccelerator(msg);

					}
					break;

				case 0x21: // WM_MOUSEACTIVATE

					this.Select();
					if ( this.site != null && !this.DesignMode ){
						// figure out who has the focus right now
						IntPtr hFocus = win32.GetFocus();
						
						// get document handle from html site
						mDocumentHandle = site.DocumentHandle;
						
						// If neither this control nor the document window holds focus, a
						// WM_SETFOCUS is sent to this control, and WndProc turns it into focus on
						// the document.
						if (!this.Focused &
							(hFocus != this.Handle) & (hFocus != mDocumentHandle)) {
							win32.SendMessage(this.Handle, 7, (int)hFocus, 0); // WM_SETFOCUS
						} 
					}
					this.OnClick(EventArgs.Empty); 

					break;

				// Marked done so the base procedure cannot leave focus on the host window instead
				// of the document.
				case 0x7: // WM_SETFOCUS
					this.setFocusToMshtml();
					MessageDone=true;
					break;
				case 0x101: // WM_KEYUP
					break;
			}

			if (!MessageDone)
				base.WndProc(ref m);
		}
		#endregion

		#region HTML Wndproc
		/// <summary>
		/// Any earlier subclass is released first, so only one NativeWindow ever wraps the document
		/// window.
		/// </summary>
		internal void setupWndProc() {
			if (mNativeDocWindow != null) {
				mNativeDocWindow.ReleaseHandle();
			}
			mNativeDocWindow = new HandleWndProc();
			mNativeDocWindow.thecontrol = this;
			mNativeDocWindow.AssignHandle(site.DocumentHandle);
		}
		internal void releaseWndProc() {
			if (mNativeDocWindow != null) {
				mNativeDocWindow.ReleaseHandle();
				mNativeDocWindow = null;
			}	
		}
		/// <summary>
		/// At "complete" the first matching action runs: a queued document is loaded, or a pending
		/// style reset runs (each starts a new load that later completes again), or activation, the
		/// edit designer and URL detection are applied. Event sinks and dirty-range tracking are
		/// re-attached at every "complete". ReadyStateChanged is raised for every state, and
		/// ReadyStateComplete afterwards for "complete".
		/// </summary>
		internal void ReadyStateChangeActions(IHTMLEventObj o) {
			if (this.mHtmlDoc == null) return;
		
			// figure out what ready state we're at
			string readyState = HtmlDocument2.GetReadyState();
			
			// possible readystate values:

			//            uninitialized
			//            loading
			//            interactive
			//            complete

			// we're done loading, activate mshtml event handlers & designer
			if (readyState == "complete") {

				// allow external changes to render on the ui
				this.duringLoad = false;

				// now that the doc is complete, we can load another document safely
				if (bLoadDocumentWhenReady)
					LoadDocumentInternal(this.sDocument);
				else if (this.pendingResetStyle)
					this.ResetStyle();
				else {

					// activation is enabled after the first load
					this.IsActivationEnabled = true;

					if (this.IsDesignMode) {
						this.SetEditDesigner();
						this.execCommand(2400, (object)mEnableUrlDetection, false, false); // IDM_AUTOURLDETECT_MODE
					}
				}
				
				this.SetHTMLEvents();
				
				// The cookie returned by registerForDirtyRange is not kept.
				uint unused = 0;
				((IMarkupContainer2) this.Document).registerForDirtyRange(this.myChanges, out unused);

				if (this.AutoGrow) {
					this.ResizeToHeight();
				}
			}

			ReadyStateChangedEventArgs e = new ReadyStateChangedEventArgs(readyState);
			this.OnReadyStateChanged(e);

			if (readyState == "complete") {
				this.OnReadyStateComplete(EventArgs.Empty);
			}

		}

		/// <summary>
		/// Switches design mode on, then obtains MSHTML's edit services through the document's
		/// IServiceProvider using the two identifiers above, and registers the host site as an edit
		/// designer. The raw pointer is released after wrapping it in a runtime-callable wrapper.
		/// </summary>
		private void SetEditDesigner() {
			IHTMLDocument2 doc = (IHTMLDocument2) this.mHtmlDoc;
			doc.SetDesignMode("On");
			IServiceProvider serviceProvider = (IServiceProvider)mHtmlDoc; //ServiceProvider

			Guid t_HTMLEditServices = new Guid("3050f663-98b5-11cf-bb82-00aa00bdce0b");
			Guid t_HTMLEditServices_SID = new Guid("3050f7f9-98b5-11cf-bb82-00aa00bdce0b");

			IntPtr ppvObject;


			// The local variable shadows the site field with the same object, typed as the
			// designer interface.
			IHTMLEditDesigner site = this.site;

			if (serviceProvider != null) {
				serviceProvider.QueryService(
					ref t_HTMLEditServices_SID, 
                    ref t_HTMLEditServices,
                    out ppvObject);
				
				IHTMLEditServices results = (IHTMLEditServices) System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(ppvObject);
				results.AddDesigner(site as IHTMLEditDesigner);
				System.Runtime.InteropServices.Marshal.Release(ppvObject);								
			}

		}

		
		/// <summary>
		/// Makes this control the handler object for key presses, clicks, focus in and out on the
		/// document, and scrolling on its window; MSHTML reports all of them by invoking
		/// DispatchHandler.
		/// </summary>
		private void SetHTMLEvents() {
			if (this.mHtmlDoc!=null){
				((IHTMLDocument2) this.mHtmlDoc).SetOnkeypress( this );
				((IHTMLDocument2) this.mHtmlDoc).SetOnclick( this );

				((IHTMLDocument5) this.mHtmlDoc).onfocusin = this;
				((IHTMLDocument5) this.mHtmlDoc).onfocusout = this;

				this.window.onscroll = this;
			}
		}

		/// <summary>
		/// One entry point for every DOM event wired in SetHTMLEvents. It reads the current event
		/// object, turns scroll into a re-fit plus a Control Scroll event, and forwards every other
		/// type as HtmlEvent.
		/// </summary>
		[DispId(0)]
		public void DispatchHandler(){
			IHTMLEventObj evt=this.window.eventobj;
			switch (evt.EventType){
				case "scroll":
					if (this.AutoGrow) {
						this.ResizeToHeight();
					}
					this.OnScroll(new ScrollEventArgs(ScrollEventType.ThumbTrack, 0));
					break;
				default:
					HtmlEventArgs e = new HtmlEventArgs(evt);
					OnHtmlEvent(e);
					break;
			}
		}

		/// <summary>
		/// Sizes the control to the body's scroll height scaled by zoom, for example 400 pixels at
		/// Zoom 150 becomes 600, and only once the document is complete. Height is set only on a
		/// change, to avoid extra layout passes.
		/// </summary>
		private void ResizeToHeight() {
			if (this.body != null && this.ReadyState.Equals("complete")) {
				int lastHeight = ((IHTMLElement2) this.body).GetScrollHeight();
				lastHeight = (int) (lastHeight * ((float) this.zoom / 100f));
				if (this.Height != lastHeight) {
					this.Height = lastHeight;
				}
			}
		}

		/// <summary>
		/// Growing the control changes its client size too, but the recomputed height then matches,
		/// so the resize does not repeat.
		/// </summary>
		protected override void OnClientSizeChanged(EventArgs e) {
			if (this.AutoGrow) {
				this.ResizeToHeight();
			}
			base.OnClientSizeChanged (e);
		}

		/// <summary>
		/// Menu handlers ignore the bool results; the Can* checks already ran when the menu was
		/// shown.
		/// </summary>
		private void miUndo_Click(object sender, EventArgs e) {
			this.Undo();
		}

		private void miRedo_Click(object sender, EventArgs e) {
			this.Redo();
		}

		private void miCut_Click(object sender, EventArgs e) {
			this.Cut();
		}

		private void miCopy_Click(object sender, EventArgs e) {
			this.Copy();
		}

		private void miPaste_Click(object sender, EventArgs e) {
			this.Paste();
		}

		private void miSelectAll_Click(object sender, EventArgs e) {
			this.SelectAll();
		}

		#endregion


		/// <summary>
		/// Strips html the document between body tags
		/// </summary>
		private string GetBodyInner(string html) {
			int start = html.IndexOf("<BODY");
			if (start == -1) return "";
			start = html.IndexOf('>', start) + 1;
			int end = html.IndexOf("</BODY>");
			html = html.Substring(start, (end - start));
			return html;
		}

		/// <summary>
		/// Builds a range over the body, takes markup pointers at its ends, converts the end
		/// pointer to a display pointer and moves the caret there. It returns false when there is
		/// no document, a pointer or caret is unavailable, or any call throws, which is logged.
		/// </summary>
		private bool MoveCaretToEnd() {
			if (this.HtmlDocument2 == null)
				return false;
	
			try {
	
				IHTMLTxtRange range;
				range = HtmlDocument2.GetBody().createTextRange();
	
				IMarkupPointer begin, end;
				this.markupServices.CreateMarkupPointer(out begin);
				this.markupServices.CreateMarkupPointer(out end);
				this.markupServices.MovePointersToRange(range, begin, end);
	
				IDisplayPointer start;
				this.display.CreateDisplayPointer(out start);
				if (start == null)
					return false;

				start.MoveToMarkupPointer(end, null);
				IHTMLCaret caret;
				this.display.GetCaret(out caret);
				if (caret == null)
					return false;

				caret.MoveCaretToPointer(start, false, CARET_DIRECTION.CARET_DIRECTION_FORWARD);

			} catch( Exception e ) {
				DebugLog.WriteLine("HtmlEditor.MoveCaretToEnd: " + e.Message );
				return false;
			}

			return true;
		}
		#endregion


		#region ToolStripMenuItem miUndo/miRedo

		/// <summary>
		/// The ISupportsEdit members below give fixed answers: undo, redo and find are offered, and
		/// the properties command is not.
		/// </summary>
		bool ISupportsEdit.UndoRedoVisible {
			get {
				return true;
			}
		}

		#endregion

		#region ToolStripMenuItem miProperties

		bool ISupportsEdit.PropertiesVisible {
			get{
				return false;
			}
		}

		#endregion

		#region ToolStripMenuItem Find

		bool ISupportsEdit.ShowFindDialogVisible {
			get {
				return true;
			}
		}

		#endregion

		#region bool CanShowFindDialog

		bool ISupportsEdit.CanShowFindDialog {
			get {
				return true;
			}
		}

		#endregion

		#region bool CanShowProperties

		bool ISupportsEdit.CanShowProperties {
			get {
				return false;
			}
		}

		#endregion

		#region bool ShowProperties()

		/// <summary>
		/// No properties dialog exists, so the request always reports false.
		/// </summary>
		bool ISupportsEdit.ShowProperties() {
			return false;
		}

		#endregion

	}

	#region HandleWndProc

	/// <summary>
	/// Subclasses MSHTML's document window so each of its messages passes through the editor's
	/// WndProc first and then through the window's original procedure; a null editor skips the
	/// first step.
	/// </summary>
	public class HandleWndProc : NativeWindow {
		public HtmlEditor thecontrol;
		protected override void WndProc(ref Message msg) {
			if (thecontrol != null) {
				thecontrol.InvokeWndProc(ref msg);
			}
			base.WndProc (ref msg);
		}
	}
	#endregion

}
