/*
 * Shows one StanzaEditor for each stanza of a hymn stanza collection, stacked with top docking
 * inside a single panel that this control scrolls. Each editor's Tag holds its stanza and each
 * stanza's Tag holds its editor, and lookups in both directions go through those tags. Edits flow
 * back by copying the editor's Html into the stanza's text. Display settings are stored here,
 * pushed to the existing editors when they change, and partly copied into each new editor. At most
 * one editor is selected and highlighted at a time.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RENVATRA.Dialogs;
using RENVATRA.Dialogs.Html;

namespace LANROTOR.Dialogs {
	
	public sealed class StanzaBox : CustomUserControl {
		
		/// <summary>
		/// Added when scrolling down so the whole caret line comes into view, not just the caret's
		/// top point.
		/// </summary>
		protected const int caretHeight = 20;
		
		/// <summary>
		/// Null until assigned. While it is set, this control listens to the collection's
		/// OrderChanged event.
		/// </summary>
		private LANROTOR.Recordsets.Hymn.HymnStanzaCollection stanzas = null;
		private StanzaEditor selectedEditor = null;
		private bool isDesignMode = true;
		private bool formatPaste = true;
		private int zoom = 100;
		private bool disableTextSelection = false;
		private bool isContentCopyrighted = false;
		
		public event EventHandler SelectionChanged;
		public event EventHandler ContentChanged;
		public event EventHandler SelectedEditorChanged;
		
		private IContainer components = null;
		private Panel panelHtmlContainer;
				
		public StanzaBox() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		[Browsable(false)]
		[ReadOnly(true)]
		public LANROTOR.Recordsets.Hymn.HymnStanzaCollection Stanzas {
			get {
				return stanzas;
			}
			set {
				// The old collection is unhooked first so that reordering it no longer reshuffles
				// these editors.
				if (stanzas != null) {
					stanzas.OrderChanged -= new EventHandler(StanzasOrderChanged);
				}
				this.stanzas = value;
				if (stanzas != null) {
					stanzas.OrderChanged += new EventHandler(StanzasOrderChanged);
				}
				// Clear runs even when the same collection is assigned again, so any assignment
				// rebuilds every editor.
				Clear();
				if (stanzas != null) {
					this.Enabled = true;
					this.UseWaitCursor = true;
					// A failure while building is logged and swallowed, so the editors built
					// before the failure stay in place. The wait cursor is reset in finally either
					// way.
					try {
						for (int i = 0; i < value.Count; i++) {
							CreateEditorForStanza(value[i]);
						}
					}
					catch (Exception e) {
						RENVATRA.DebugLog.WriteLine("StanzaBox.Stanzas_set: " + e.Message);
						RENVATRA.DebugLog.WriteLine(e.StackTrace);
					}
					finally {
						this.UseWaitCursor = false;
					}
				}
				else {
					this.Enabled = false;
				}
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		public StanzaEditor Editor {
			get {
				return selectedEditor;
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		public LANROTOR.Recordsets.Stanza SelectedStanza {
			get {
				StanzaEditor editor = Editor;
				if (editor != null) {
					return (LANROTOR.Recordsets.Stanza)editor.Tag;
				}
				else {
					return null;
				}
			}
			set {
				// Only a stanza that has an editor can become selected. Assigning null or an
				// unknown stanza leaves the current selection as it is.
				if (SelectedStanza != value) {
					foreach (StanzaEditor editor in panelHtmlContainer.Controls) {
						if ((LANROTOR.Recordsets.Stanza)editor.Tag == value) {
							SelectedEditor = editor;
							break;
						}
					}
				}
			}
		}
		
		private StanzaEditor SelectedEditor {
			get {
				return selectedEditor;
			}
			set {
				// The old editor loses its highlight before the new one gains it.
				// SelectedEditorChanged is raised only on a real change.
				if (selectedEditor != value) {
					if (selectedEditor != null) {
						selectedEditor.ShowSelected = false;
					}
					this.selectedEditor = value;
					if (selectedEditor != null) {
						selectedEditor.ShowSelected = true;
					}
					OnSelectedEditorChanged(EventArgs.Empty);
				}
			}
		}
		
		public bool DisableTextSelection {
			get {
				return disableTextSelection;
			}
			set {
				// Applied to existing editors only on change. New editors copy the stored value in
				// CreateEditorForStanza.
				if (disableTextSelection != value) {
					disableTextSelection = value;
					foreach (StanzaEditor editor in panelHtmlContainer.Controls) {
						editor.DisableTextSelection = value;
					}
				}
			}
		}
		
		public bool IsContentCopyrighted {
			get {
				return isContentCopyrighted;
			}
			set {
				if (isContentCopyrighted != value) {
					isContentCopyrighted = value;
					foreach (StanzaEditor editor in panelHtmlContainer.Controls) {
						editor.IsContentCopyrighted = value;
					}
				}
			}
		}
		
		public bool IsDesignMode {
			get {
				return isDesignMode;
			}
			set {
				if (isDesignMode != value) {
					isDesignMode = value;
					foreach (StanzaEditor editor in panelHtmlContainer.Controls) {
						editor.IsDesignMode = value;
					}
				}
			}
		}
		
		public bool FormatPaste {
			get {
				return formatPaste;
			}
			set {
				if (formatPaste != value) {
					formatPaste = value;
					foreach (StanzaEditor editor in panelHtmlContainer.Controls) {
						editor.FormatPaste = value;
					}
				}
			}
		}
		
		public int Zoom {
			get {
				return zoom;
			}
			set {
				if (zoom != value) {
					zoom = value;
					foreach (StanzaEditor editor in panelHtmlContainer.Controls) {
						editor.Zoom = zoom;
					}
				}
			}
		}
		
		/// <summary>
		/// Returns null when no editor is selected.
		/// </summary>
		public RENVATRA.Dialogs.Html.IHTMLTxtRange GetSelection() {
			if (Editor == null) return null;
			return Editor.GetSelection();
		}
		
		public void Undo() {
			if (Editor != null) {
				Editor.Undo();
			}
		}
		
		public void Redo() {
			if (Editor != null) {
				Editor.Redo();
			}
		}
		
		public void Clear() {
			// Editors are copied to an array first because Controls is emptied before they are
			// unhooked and disposed. The panel is hidden while its controls are removed.
			panelHtmlContainer.Visible = false;
			StanzaEditor[] editors = new StanzaEditor[panelHtmlContainer.Controls.Count];
			panelHtmlContainer.Controls.CopyTo(editors, 0);
			panelHtmlContainer.Controls.Clear();
			panelHtmlContainer.Visible = true;
			// Clearing the selection raises SelectedEditorChanged if an editor was selected,
			// before that editor is disposed.
			SelectedEditor = null;
			foreach (StanzaEditor editor in editors) {
				LANROTOR.Recordsets.Stanza stanza = (LANROTOR.Recordsets.Stanza)editor.Tag;
				// Unhooked so that removed stanzas no longer call back into this control.
				stanza.NameChanged -= new EventHandler(stanza_NameChanged);
				editor.Dispose();
			}
		}
		
		/// <summary>
		/// AutoScrollPosition is negative when scrolled. For example, (-40, 0) makes each editor's
		/// PanelLeft 40 on a horizontal scroll. Both orientations update AutoScrollOffset.
		/// </summary>
		protected override void OnScroll(ScrollEventArgs e) {
			base.OnScroll(e);
			this.SuspendLayout();
			Point position = this.AutoScrollPosition;
			if (e.ScrollOrientation == System.Windows.Forms.ScrollOrientation.HorizontalScroll) {
				foreach (StanzaEditor editor in panelHtmlContainer.Controls) {
					editor.PanelLeft = -position.X;
					editor.AutoScrollOffset = position;
				}
			}
			else {
				foreach (StanzaEditor editor in panelHtmlContainer.Controls) {
					editor.AutoScrollOffset = position;
				}
			}
			this.ResumeLayout(true);
		}
		
		/// <summary>
		/// Requires Stanzas to be set, because the new stanza is appended to that collection.
		/// </summary>
		public LANROTOR.Recordsets.Stanza AddStanza(bool selectNewStanza) {
			LANROTOR.Recordsets.Stanza stanza = stanzas.Append();
			StanzaEditor editor = CreateEditorForStanza(stanza);
			if (selectNewStanza) {
				SelectedEditor = editor;
			}
			return stanza;
		}
		
		public void RemoveStanza(LANROTOR.Recordsets.Stanza stanza) {
			StanzaEditor editor = FindEditorOfStanza(stanza);
			// Selection is cleared while the editor still exists, so SelectedEditorChanged fires
			// before the editor is removed.
			if (editor == selectedEditor) {
				SelectedEditor = null;
			}
			Stanzas.Remove(stanza);
			if (editor != null) {
				panelHtmlContainer.Controls.Remove(editor);
				editor.Dispose();
			}
		}
		
		/// <summary>
		/// Copies the current settings, wires the editor's events, adds the editor to the panel and
		/// links the stanza and editor both ways through their Tags. BringToFront places the new
		/// editor at the front of the z-order. With top docking, this puts it below the editors
		/// already added.
		/// </summary>
		private StanzaEditor CreateEditorForStanza(LANROTOR.Recordsets.Stanza stanza) {
			StanzaEditor editor = new StanzaEditor();
			editor.AutoGrow = true;
			editor.BackColor = System.Drawing.SystemColors.Window;
			editor.DisableTextSelection = this.DisableTextSelection;
			editor.Dock = DockStyle.Top;
			editor.Font = this.Font;
			editor.IsDesignMode = this.isDesignMode;
			// Kept equal to the client width by OnWindowPosChanged.
			editor.PanelWidth = this.ClientSize.Width;
			editor.PanelLeft = -this.AutoScrollPosition.X;
			editor.StanzaLabel = stanza.name;
			editor.Tag = stanza;
			editor.Visible = true;
			editor.Zoom = this.zoom;
			editor.CaretMoved += new CaretMovedEventHandler(editor_CaretMoved);
			editor.Click += new EventHandler(editor_Click);
			editor.ContentChanged += new EventHandler(editor_ContentChanged);
			editor.SelectionChanged += new EventHandler(editor_SelectionChanged);
			editor.SizeChanged += new EventHandler(editor_SizeChanged);
			panelHtmlContainer.Controls.Add(editor);
			editor.BringToFront();
			editor.Html = stanza.text;
			stanza.NameChanged += new EventHandler(stanza_NameChanged);
			stanza.Tag = editor;
			return editor;
		}
		
		protected override void OnWindowPosChanged(EventArgs e) {
			base.OnWindowPosChanged(e);
			foreach (StanzaEditor editor in panelHtmlContainer.Controls) {
				editor.PanelWidth = this.ClientSize.Width;
			}
		}
				
		/// <summary>
		/// Relies on stanza.Tag having been set to its editor in CreateEditorForStanza.
		/// </summary>
		private void stanza_NameChanged(object sender, EventArgs e) {
			LANROTOR.Recordsets.Stanza stanza = (LANROTOR.Recordsets.Stanza)sender;
			StanzaEditor editor = (StanzaEditor)stanza.Tag;
			editor.StanzaLabel = stanza.name;
		}
		
		private StanzaEditor FindEditorOfStanza(LANROTOR.Recordsets.Stanza stanza) {
			foreach (StanzaEditor editor in panelHtmlContainer.Controls) {
				if ((LANROTOR.Recordsets.Stanza)editor.Tag == stanza) {
					return editor;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Bringing each editor to the front in collection order leaves the last stanza frontmost,
		/// which with top docking stacks the editors top to bottom in collection order. Layout is
		/// suspended so the panel lays out only once.
		/// </summary>
		private void StanzasOrderChanged(object sender, EventArgs e) {
			panelHtmlContainer.SuspendLayout();
			foreach (LANROTOR.Recordsets.Stanza stanza in this.Stanzas) {
				// Order editors according to order of selected stanzas
				StanzaEditor editor = FindEditorOfStanza(stanza);
				editor.BringToFront();
			}
			panelHtmlContainer.ResumeLayout(true);
		}
		
		/// <summary>
		/// Example: the client area is 300x200 at scroll (0,0), so the inner rect is
		/// (10,10,280,180). A caret at (50,30) in an editor located at (0,400) becomes (50,430),
		/// which is past the bottom (190). Y becomes 430-180+20=270. Inflating back gives a scroll
		/// position of (0,260).
		/// </summary>
		private void editor_CaretMoved(object sender, CaretMovedEventArgs e) {
			// Scroll so caret is visible within range of clientRect
			Point scroll = this.AutoScrollPosition;
			Rectangle clientRect = new Rectangle(-scroll.X, -this.AutoScrollPosition.Y, this.ClientSize.Width, this.ClientSize.Height);
			clientRect.Inflate(-10, -10);
			Point caretPos = e.Caret;
			caretPos.Offset(((Control)sender).Location);
			// A caret more than 10 pixels inside the visible area causes no scroll.
			if (clientRect.Contains(caretPos)) return;
			if (caretPos.X < clientRect.Left)
				clientRect.X = caretPos.X;
			else if (caretPos.X > clientRect.Right)
				clientRect.X = caretPos.X - clientRect.Width;
			if (caretPos.Y < clientRect.Top)
				clientRect.Y = caretPos.Y;
			else if (caretPos.Y > clientRect.Bottom)
				clientRect.Y = caretPos.Y - clientRect.Height + caretHeight;
			clientRect.Inflate(10, 10);
			this.AutoScrollPosition = new Point(clientRect.X, clientRect.Y);
			// These explicit OnScroll calls push the new scroll position to every editor, the same
			// way a user scroll does.
			OnScroll(new ScrollEventArgs(ScrollEventType.ThumbTrack, clientRect.X, System.Windows.Forms.ScrollOrientation.HorizontalScroll));
			OnScroll(new ScrollEventArgs(ScrollEventType.ThumbTrack, clientRect.Y, System.Windows.Forms.ScrollOrientation.VerticalScroll));
		}
		
		private void editor_Click(object sender, EventArgs e) {
			SelectedEditor = sender as StanzaEditor;
		}
		
		private void editor_ContentChanged(object sender, EventArgs e) {
			StanzaEditor editor = (StanzaEditor)sender;
			LANROTOR.Recordsets.Stanza stanza = (LANROTOR.Recordsets.Stanza)editor.Tag;
			// The stanza's text is updated before ContentChanged is raised, so handlers see the
			// new text. This control is the sender.
			stanza.text = editor.Html;
			OnContentChanged(EventArgs.Empty);
		}
		
		private void editor_SelectionChanged(object sender, EventArgs e) {
			if (SelectionChanged != null) {
				// Forwarded with the editor, not this control, as the sender.
				SelectionChanged(sender, e);
			}
		}
		
		private void editor_SizeChanged(object sender, EventArgs e) {
			// The panel height is the sum of all editor heights, so every top-docked editor fits.
			// For example, editors of 120 and 80 give 200.
			int height = 0;
			foreach (Control c in panelHtmlContainer.Controls) {
				height += c.Height;
			}
			panelHtmlContainer.Height = height;
		}
		
		protected void OnContentChanged(EventArgs e) {
			if (ContentChanged != null) {
				ContentChanged(this, e);
			}
		}
		
		protected void OnSelectedEditorChanged(EventArgs e) {
			if (SelectedEditorChanged != null) {
				SelectedEditorChanged(this, e);
			}
		}
		
	  #region Component Designer generated code
		
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.panelHtmlContainer = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// panelHtmlContainer
			// 
			this.panelHtmlContainer.Dock = DockStyle.Top;
			this.panelHtmlContainer.Location = new System.Drawing.Point(0, 0);
			this.panelHtmlContainer.Name = "panelHtmlContainer";
			this.panelHtmlContainer.Size = new System.Drawing.Size(297, 61);
			this.panelHtmlContainer.TabIndex = 0;
			// 
			// StanzaBox
			// 
			this.BackColor = System.Drawing.Color.White;
			this.BorderStyle = BorderStyle.Fixed3D;
			this.Controls.Add(panelHtmlContainer);
			this.Name = "StanzaBox";
			this.Size = new System.Drawing.Size(297, 212);
			this.ResumeLayout(false);
		}
		
	  #endregion
	}
}
