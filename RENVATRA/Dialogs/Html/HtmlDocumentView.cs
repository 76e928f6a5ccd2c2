/*
 * Wraps a single HtmlEditor in a scrolling user control. The editor grows to fit its content and
 * has no scrollbars of its own, so the outer control's AutoScroll does all the scrolling. Most
 * properties and methods pass straight through to the editor. SelectionChanged and ContentChanged
 * are re-raised to this control's subscribers. Caret moves scroll the view to keep the caret
 * visible. When DisableTextSelection is set, a left-button drag pans the view with hand cursors
 * through the MouseDown, MouseMove and MouseUp handlers, which share gripOrigin and Gripped.
 * WM_ENABLE switches the background colour, and OnBackColorChanged copies it to the editor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RENVATRA.Dialogs.Html
{
	/// <summary>
	/// HtmlDocumentView acts as an Html view.
	/// </summary>
	public class HtmlDocumentView : CustomUserControl
	{
		#region data members
		/// <summary>
		/// Extra pixels added when scrolling down to a caret, so the whole caret line is shown and
		/// not just its top.
		/// </summary>
		protected const int caretHeight = 20;
		/// <summary>
		/// Command id sent through execCommand in onlyEditor_ReadyStateComplete.
		/// </summary>
		private const uint IDM_OVERRIDE_CURSOR = 2420;
		
		protected HtmlEditor onlyEditor;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Horizontal DPI, read once in the constructor, used to turn pageWidth inches into editor
		/// pixels.
		/// </summary>
		protected readonly float dpi;

		/// <summary>
		/// Measured in inches: at 96 DPI the default 8 gives a 768-pixel page.
		/// </summary>
		protected float pageWidth = 8;
		protected bool pageLayout = false;

		#endregion

		#region constructor/destructor

		public HtmlDocumentView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			using (Graphics graphics = CreateGraphics())
            {
                dpi = graphics.DpiX;
            }
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.onlyEditor = new HtmlEditor();
			this.SuspendLayout();
			// 
			// onlyEditor
			// 
			this.onlyEditor.AcceptsReturn = true;
			this.onlyEditor.AutoGrow = true;
			this.onlyEditor.BackColor = SystemColors.Window;
			this.onlyEditor.BordersVisible = true;
			this.onlyEditor.DisableHelpMenu = false;
			this.onlyEditor.DisableTextSelection = false;
			this.onlyEditor.Dock = DockStyle.Top;
			this.onlyEditor.DocumentEncoding = EncodingType.ASCII;
			this.onlyEditor.EnableInPlaceNavigation = false;
			this.onlyEditor.FormatPaste = true;
			this.onlyEditor.HideBorderOnFrames = true;
			this.onlyEditor.IsActivationEnabled = true;
			this.onlyEditor.IsContentCopyrighted = false;
			this.onlyEditor.IsContextMenuEnabled = true;
			this.onlyEditor.Location = new Point(0, 0);
			this.onlyEditor.Name = "onlyEditor";
			this.onlyEditor.NotifyWhenCaretMoved = true;
			this.onlyEditor.ReadOnly = true;
			this.onlyEditor.Scrollbars = HtmlEditorScrollbars.None;
			this.onlyEditor.SelectionAlignment = HorizontalAlignment.Left;
			this.onlyEditor.SelectionBackColor = Color.Empty;
			this.onlyEditor.SelectionBullets = false;
			this.onlyEditor.SelectionFont = null;
			this.onlyEditor.SelectionForeColor = Color.Empty;
			this.onlyEditor.SelectionNumbering = false;
			this.onlyEditor.Size = new Size(326, 43);
			this.onlyEditor.TabIndex = 0;
			this.onlyEditor.TagOnEnter = HtmlEditorTagOnEnter.Paragraph;
			this.onlyEditor.TextPadding = 6;
			this.onlyEditor.Zoom = 100;
			this.onlyEditor.Scroll += new ScrollEventHandler(this.editor_Scroll);
			this.onlyEditor.SelectionChanged += new EventHandler(this.editor_SelectionChanged);
			this.onlyEditor.ContentChanged += new EventHandler(this.editor_ContentChanged);
			this.onlyEditor.ReadyStateComplete += new EventHandler(this.onlyEditor_ReadyStateComplete);
			this.onlyEditor.MouseUp += new MouseEventHandler(this.onlyEditor_MouseUp);
			this.onlyEditor.MouseEnter += new EventHandler(this.onlyEditor_MouseEnter);
			this.onlyEditor.MouseMove += new MouseEventHandler(this.onlyEditor_MouseMove);
			this.onlyEditor.MouseLeave += new System.EventHandler(this.onlyEditor_MouseLeave);
			this.onlyEditor.CaretMoved += new CaretMovedEventHandler(this.editor_CaretMoved);
			this.onlyEditor.MouseDown += new MouseEventHandler(this.onlyEditor_MouseDown);
			// 
			// HtmlDocumentView
			// 
			this.AutoScroll = true;
			this.BorderStyle = BorderStyle.Fixed3D;
			this.BackColor = SystemColors.Window;
			this.Controls.Add(this.onlyEditor);
			this.Cursor = Cursors.IBeam;
			this.Name = "HtmlDocumentView";
			this.Size = new Size(326, 187);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		#endregion

		#region events

		public event EventHandler SelectionChanged;
		public event EventHandler ContentChanged;

		/// <summary>
		/// Handlers are attached to the editor itself, so they receive the editor's own sender and
		/// arguments.
		/// </summary>
		public event HtmlEditorPasteEventHandler BeforePaste
		{
			add { onlyEditor.BeforePaste += value; }
			remove { onlyEditor.BeforePaste -= value; }
		}
		#endregion

		#region properties

		[System.ComponentModel.Browsable(false),System.ComponentModel.ReadOnly(true)]
		public string Html{ get{return onlyEditor.Html;} set{onlyEditor.Html=value;} }

		/// <summary>
		/// In page layout the editor is undocked and given a fixed width in pixels; otherwise
		/// docking to the top makes it follow the control's width.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public bool PageLayout
		{ 
			get {return pageLayout;}
			set
			{
				pageLayout= value;
				if(pageLayout)
				{
					this.onlyEditor.Dock= DockStyle.None;
					this.onlyEditor.Width= (int)(dpi*this.pageWidth);
				}
				else
					this.onlyEditor.Dock= DockStyle.Top;
			}
		}

		public float PageWidth
		{ 
			get {return pageWidth;}
			set 
			{
				// The editor is resized here only in page layout, with 12 extra pixels: 8 inches
				// at 96 DPI gives 780.
				pageWidth= value;
				if(pageLayout)
					this.onlyEditor.Width= (int)(dpi*this.pageWidth)+12;
			}
		}

		public int TextPadding
		{ 
			get {return onlyEditor.TextPadding;}
			set {onlyEditor.TextPadding=value;}
		}

		[System.ComponentModel.Browsable(false),System.ComponentModel.ReadOnly(true)]
		public virtual HtmlEditor Editor{ get{return onlyEditor;} }

		public new System.Drawing.Font Font
		{
			get{return onlyEditor.Font;}
			set{onlyEditor.Font=value;}
		}
		public bool DisableTextSelection
		{ 
			get {return onlyEditor.DisableTextSelection;}
			set {onlyEditor.DisableTextSelection=value;}
		}
		public bool IsContentCopyrighted
		{ 
			get {return onlyEditor.IsContentCopyrighted;}
			set {onlyEditor.IsContentCopyrighted=value;}
		}
		public bool FormatPaste
		{ 
			get {return onlyEditor.FormatPaste;}
			set {onlyEditor.FormatPaste=value;}
		}
		public bool ReadOnly
		{ 
			get {return onlyEditor.ReadOnly;}
			set {onlyEditor.ReadOnly=value;}
		}
		public int Zoom 
		{
			get{return onlyEditor.Zoom;}
			set{onlyEditor.Zoom=value;}
		}
		public bool IsDirty
		{
			get{return onlyEditor.IsDirty;}
		}
		#endregion

		#region methods

		public void Clear()
		{
			onlyEditor.Clear();
		}
		public bool CopyToClipboard()
		{
			return onlyEditor.CopyToClipboard();
		}
		public IHTMLTxtRange GetSelection()
		{
			return onlyEditor.GetSelection();
		}
		public void Redo()
		{
			if (onlyEditor != null)
			{
				onlyEditor.Redo();
			}
		}
		public void Undo()
		{
			if (onlyEditor != null)
			{
				onlyEditor.Undo();
			}
		}
		#endregion

		#region overrides

		/// <summary>
		/// Copies the outer scroll position to the editor's AutoScrollOffset so the editor knows
		/// how far it is scrolled.
		/// </summary>
		protected override void OnScroll(ScrollEventArgs e)
		{
			base.OnScroll (e);

			Point apt= this.AutoScrollPosition;
			onlyEditor.AutoScrollOffset= apt;
		}

		protected override void OnWindowPosChanged(EventArgs e)
		{
			base.OnWindowPosChanged (e);
		}

		/// <summary>
		/// Builds the visible area in content coordinates, shrinks it by a 10-pixel margin, and
		/// moves the caret from editor coordinates into this control's content coordinates. If the
		/// caret lies outside, the rectangle shifts just enough to include it, and the margin is
		/// then added back. Example: client 300x200 scrolled to Y 100 gives a bottom edge of 290; a
		/// caret at Y 320 sets Y to 320-180+20 = 160, which becomes 150 after re-inflating.
		/// </summary>
		private void editor_CaretMoved(object sender, CaretMovedEventArgs e)
		{
			Point p = this.AutoScrollPosition;
			Rectangle r = new Rectangle(-p.X, -this.AutoScrollPosition.Y, this.ClientSize.Width, this.ClientSize.Height);
			r.Inflate(-10, -10);
			Point caret = e.Caret;
			caret.Offset(((Control)sender).Location);
			if (!r.Contains(caret))
			{
				if (caret.X < r.Left)
					r.X = caret.X;
				else if (caret.X > r.Right)
					r.X = caret.X - r.Width;
				if (caret.Y < r.Top)
					r.Y = caret.Y;
				else if (caret.Y > r.Bottom)
					r.Y = caret.Y - r.Height + HtmlDocumentView.caretHeight;
				r.Inflate(10, 10);
				this.AutoScrollPosition = new Point(r.X, r.Y);
				// OnScroll is called for both axes so the editor's AutoScrollOffset follows the
				// new position, as it does on a user scroll.
				OnScroll(new ScrollEventArgs(ScrollEventType.ThumbTrack, r.X, ScrollOrientation.HorizontalScroll));
				OnScroll(new ScrollEventArgs(ScrollEventType.ThumbTrack, r.Y, ScrollOrientation.VerticalScroll));
			}
		}
		/// <summary>
		/// Checks the need to adjust text extents (like when vertical scrollbar
		/// appears or disappears).
		/// </summary>
		public void RefreshScroll()
		{
			if(!pageLayout)
			{
				int width;
				Size sz= this.ClientSize;
				width = sz.Width;
				if(onlyEditor.Height>this.ClientSize.Height)
					width-=18;
		
				if(onlyEditor.Width!=width)
					onlyEditor.Width= width;
		
			}
		}
		#endregion

		#region editor events
		/// <summary>
		/// passes the editor SelectionChanged up, so the state of the font can be shown
		/// even when the user is editing in the HtmlEditor window
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void editor_SelectionChanged(object sender, EventArgs e)
		{
			// Re-raised with the editor as sender, not this control.
			if(SelectionChanged!=null)
				SelectionChanged(sender, e);
		}

		private void editor_ContentChanged(object sender, EventArgs e)
		{
			if(ContentChanged!=null)
				ContentChanged(sender, e);
		}
		private void editor_Scroll(object sender, ScrollEventArgs e)
		{
		}
		#endregion


		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
		}


		/// <summary>
		/// A right click on the area around the editor opens the editor's own context menu.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (e.Button == MouseButtons.Right)
				onlyEditor.ShowContextMenu(e.Location);
		}


		/// <summary>
		/// WM_ENABLE carries a non-zero WParam when the window is being enabled. The colour is set
		/// before base handling, and OnBackColorChanged passes it on to the editor.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == 10) // WM_ENABLE
			{
				if (m.WParam != IntPtr.Zero)
				{
					BackColor = SystemColors.Window;
				}
				else
				{
					BackColor = SystemColors.Control;
				}
			}
			base.WndProc(ref m);
		}


		private void OnEnabled()
		{
			Color color = SystemColors.Window;
			for (Control control = this; control != null; control = control.Parent)
			{
				if (!control.Enabled)
				{
					color = SystemColors.Control;
				}
			}
			BackColor = color;
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			onlyEditor.BackColor = this.BackColor;
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			onlyEditor.Font = this.Font;
		}

		/// <summary>
		/// A click on the empty area around the editor gives the editor focus.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			onlyEditor.Select(true);
		}

		/// <summary>
		/// True while a left-button pan is in progress. Cursors change only when
		/// DisableTextSelection is set, but the flag is tracked either way.
		/// </summary>
		bool _gripped = false;
		private bool Gripped
		{
			get { return _gripped; }
			set
			{
				if (_gripped != value)
				{
					if (DisableTextSelection)
					{
						if (value)
						{
							this.Cursor = Globals.curHandGrip;
							if (this.Editor != null)
								Editor.Cursor = Globals.curHandGrip;
						} else
						{
							this.Cursor = Globals.curHandOpen;
							if (this.Editor != null)
								Editor.Cursor = Globals.curHandOpen;
						}
					}
					_gripped = value;
				}
			}
		}

		/// <summary>
		/// Runs whenever the editor reports its document ready, and passes DisableTextSelection as
		/// the command's argument.
		/// </summary>
		private void onlyEditor_ReadyStateComplete(object sender, EventArgs e)
		{
			onlyEditor.execCommand(
				IDM_OVERRIDE_CURSOR, 
				DisableTextSelection,
				false, 
				false);
		}
		/// <summary>
		/// Content point under the mouse at the press: absolute scroll offset plus client position.
		/// </summary>
		private System.Drawing.Point gripOrigin = Point.Empty;
		private void onlyEditor_MouseMove(object sender, MouseEventArgs e)
		{
			// The new scroll position is origin minus current client point, so the grabbed content
			// stays under the pointer. Example: press at client (50,40) while scrolled to 100
			// gives origin (50,140); moving to (50,10) scrolls to 130.
			if (DisableTextSelection && Gripped)
			{
				if (e.Button != MouseButtons.Left) Gripped = false;
				Point contPoint = this.PointToClient(MousePosition);
				Point newAutoscrollPosition = new Point(gripOrigin.X - contPoint.X, gripOrigin.Y - contPoint.Y);
				this.AutoScrollPosition = newAutoscrollPosition;
			}
		}

		private void onlyEditor_MouseDown(object sender, MouseEventArgs e)
		{
			if (DisableTextSelection && e.Button == MouseButtons.Left)
			{
				// MousePosition is in screen coordinates, so it is converted to this control's
				// client area rather than using e, which is relative to the editor.
				Point contPoint = this.PointToClient(MousePosition);
				gripOrigin = new Point(Math.Abs(this.AutoScrollPosition.X) + contPoint.X, Math.Abs(this.AutoScrollPosition.Y) + contPoint.Y);
				Gripped = true;
			}
		}

		private void onlyEditor_MouseUp(object sender, MouseEventArgs e)
		{
			if (DisableTextSelection
				&& Gripped
				&& e.Button == MouseButtons.Left)
			{
				Gripped = false;
			}
		}

		private void onlyEditor_MouseEnter(object sender, EventArgs e)
		{
			if (DisableTextSelection)
			{
				this.Cursor = Globals.curHandOpen;
				if (this.Editor != null)
					Editor.Cursor = Globals.curHandOpen;
			}
		}
		private void onlyEditor_MouseLeave(object sender, EventArgs e)
		{
			// Leaving the editor always ends a pan, even if the button is still down.
			Gripped = false;
		}
	}
}
