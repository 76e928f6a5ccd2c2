/*
 * Builds one Edit menu (undo, redo, cut, copy, paste, clear, select all, and optional properties
 * and find items) that acts on whichever window has keyboard focus. When the menu opens, the
 * native focus handle is mapped to a Windows Forms control, and an EditState flag set is worked
 * out from one of three sources: a TextBoxBase, an editable DropDown ComboBox, or the nearest
 * ancestor implementing ISupportsEdit. Those flags then drive each item's Visible and Enabled
 * state. On a click, the item's MergeIndex is cast to EditMenuIndex and sent through the same
 * three-way type test, so the MergeIndex values in InitializeComponent must stay in step with that
 * enum.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace RENVATRA
{
	public class EditMenuManager : Component
	{
		#region Designer Variables

		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.ContextMenuStrip menuEdit;
		public System.Windows.Forms.ToolStripMenuItem miUndo;
		public System.Windows.Forms.ToolStripMenuItem miRedo;
		public System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		public System.Windows.Forms.ToolStripMenuItem miCut;
		public System.Windows.Forms.ToolStripMenuItem miCopy;
		public System.Windows.Forms.ToolStripMenuItem miPaste;
		public System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		public System.Windows.Forms.ToolStripMenuItem miDelete;
		public System.Windows.Forms.ToolStripMenuItem miSelectAll;
		private ToolStripSeparator tssProperties;
		private ToolStripMenuItem miProperties;
		private ToolStripSeparator tssFind;
		private ToolStripMenuItem miFind;
		private ToolStripMenuItem miEdit;

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.menuEdit = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.miUndo = new System.Windows.Forms.ToolStripMenuItem();
			this.miRedo = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.miCut = new System.Windows.Forms.ToolStripMenuItem();
			this.miCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.miPaste = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.miDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.miSelectAll = new System.Windows.Forms.ToolStripMenuItem();
			this.tssProperties = new ToolStripSeparator();
			this.miProperties = new ToolStripMenuItem();
			this.tssFind = new ToolStripSeparator();
			this.miFind = new ToolStripMenuItem();
			this.menuEdit.SuspendLayout();
			// 
			// menuEdit
			// 
			this.menuEdit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miUndo,
            this.miRedo,
            this.toolStripSeparator3,
            this.miCut,
            this.miCopy,
            this.miPaste,
            this.toolStripSeparator4,
            this.miDelete,
            this.miSelectAll,
			this.tssProperties,
			this.miProperties,
			this.tssFind,
			this.miFind});
			this.menuEdit.Name = "contextMenuStrip1";
			this.menuEdit.ShowImageMargin = false;
			this.menuEdit.Size = new System.Drawing.Size(175, 226);
			this.menuEdit.Opening += new System.ComponentModel.CancelEventHandler(this.menuEdit_Opening);
			this.menuEdit.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.menuEdit_ItemClicked);
			// 
			// miUndo
			// 
			this.miUndo.Enabled = false;
			this.miUndo.MergeIndex = 0;
			this.miUndo.Name = "miUndo";
			this.miUndo.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z)));
			this.miUndo.Size = new System.Drawing.Size(174, 22);
			this.miUndo.Text = "&Undo";
			// 
			// miRedo
			// 
			this.miRedo.Enabled = false;
			this.miRedo.MergeIndex = 1;
			this.miRedo.Name = "miRedo";
			this.miRedo.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y)));
			this.miRedo.Size = new System.Drawing.Size(174, 22);
			this.miRedo.Text = "&Redo";
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(171, 6);
			// 
			// miCut
			// 
			this.miCut.Enabled = false;
			this.miCut.MergeIndex = 3;
			this.miCut.Name = "miCut";
			this.miCut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
			this.miCut.Size = new System.Drawing.Size(174, 22);
			this.miCut.Text = "Cu&t";
			// 
			// miCopy
			// 
			this.miCopy.Enabled = false;
			this.miCopy.MergeIndex = 4;
			this.miCopy.Name = "miCopy";
			this.miCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
			this.miCopy.Size = new System.Drawing.Size(174, 22);
			this.miCopy.Text = "&Copy";
			// 
			// miPaste
			// 
			this.miPaste.Enabled = false;
			this.miPaste.MergeIndex = 5;
			this.miPaste.Name = "miPaste";
			this.miPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
			this.miPaste.Size = new System.Drawing.Size(174, 22);
			this.miPaste.Text = "&Paste";
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(171, 6);
			// 
			// miDelete
			// 
			this.miDelete.Enabled = false;
			this.miDelete.MergeIndex = 7;
			this.miDelete.Name = "miDelete";
			this.miDelete.ShortcutKeys = System.Windows.Forms.Keys.Delete;
			this.miDelete.Size = new System.Drawing.Size(174, 22);
			this.miDelete.Text = "Clear";
			// 
			// miSelectAll
			// 
			this.miSelectAll.Enabled = false;
			this.miSelectAll.MergeIndex = 8;
			this.miSelectAll.Name = "miSelectAll";
			this.miSelectAll.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
			this.miSelectAll.Size = new System.Drawing.Size(174, 22);
			this.miSelectAll.Text = "Select &All";
			//
			//tssProperties
			//
			this.tssProperties.Name = "tssProperties";
			this.tssProperties.Size = new System.Drawing.Size(171, 6);
			this.tssProperties.Visible = false;
			//
			//miProperties
			//
			this.miProperties.MergeIndex = 10;
			this.miProperties.Name = "miProperties";
			this.miProperties.ShortcutKeys = System.Windows.Forms.Keys.F4;
			this.miProperties.Size = new System.Drawing.Size(174, 22);
			this.miProperties.Text = "toolStripMenuItem1";
			this.miProperties.Visible = false;
			//
			//tssFind
			//
			this.tssFind.Name = "tssFind";
			this.tssFind.Size = new System.Drawing.Size(171, 6);
			this.tssFind.Visible = false;
			//
			//miFind
			//
			this.miFind.MergeIndex = 12;
			this.miFind.Name = "miFind";
			this.miFind.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
			this.miFind.Size = new System.Drawing.Size(174, 22);
			this.miFind.Text = "&Find...";
			this.menuEdit.ResumeLayout(false);
		}

		#endregion
		// menu item indexes
		private enum EditMenuIndex
		{
			/// <summary>
			/// Each value equals the MergeIndex given to the matching item in InitializeComponent,
			/// because menuEdit_ItemClicked casts MergeIndex straight to this enum. Renumbering one
			/// side only would send clicks to the wrong command. The divider values just mark where
			/// the separators sit.
			/// </summary>
			Undo = 0, Redo = 1,
			Divider1 = 2,
			Cut = 3, Copy = 4, Paste = 5,
			Divider2 = 6,
			Delete = 7, SelectAll = 8,
			Divider3 = 9,
			Properties = 10,
			Divider4 = 11,
			Find = 12,
		}
		#endregion
		/// <summary>
		/// Bit flags that the Get*EditState methods combine with |. menuEdit_Opening then tests
		/// each one with &amp; to set an item's Visible or Enabled.
		/// </summary>
		[Flags]
		private enum EditState
		{
			None = 0,
			UndoRedoVisible = 0x0001,
			PropertiesVisible = 0x0002,
			UndoEnabled = 0x0004,
			RedoEnabled = 0x0008,
			CutEnabled = 0x0010,
			CopyEnabled = 0x0020,
			PasteEnabled = 0x0040,
			SelectAllEnabled = 0x0080,
			DeleteEnabled = 0x0100,
			RenameEnabled = 0x0200,
			PropertiesEnabled = 0x0400,
			ShowFindDialogVisible = 0x00800,
			CanShowFindDialog = 0x01000
		}

		// window messages sent to edit controls
		private const int WM_CUT = 0x0300;
		private const int WM_COPY = 0x0301;
		private const int WM_PASTE = 0x0302;
		/// <summary>
		/// The static Undo/Cut/Copy/Paste helpers send these straight to a window handle. The
		/// combo-box path relies on them because it works on the focused edit window, not through
		/// managed methods.
		/// </summary>
		private const int WM_UNDO = 0x0304;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		public EditMenuManager()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Adding itself to the container means disposing the container also disposes this
		/// component and its menu.
		/// </summary>
		public EditMenuManager(IContainer container)
		{
			///
			///<summary>
			///Required for Windows.Forms Designer support
			///</summary>
			///
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Only the first call takes effect, and later calls are ignored once miEdit is set. Giving
		/// the host item this strip as its DropDown makes the host's drop-down raise
		/// menuEdit_Opening and menuEdit_ItemClicked.
		/// </summary>
		public void ConnectMenus(ToolStripMenuItem miEdit)
		{
			if (this.miEdit == null)
			{
				this.miEdit = miEdit;
				this.miEdit.DropDown = menuEdit;
			}
		}

		/// <summary>
		/// State is rebuilt on every opening from whatever has focus at that moment. If no
		/// recognized control is found, state stays None, so every item is disabled and the
		/// properties and find items are hidden. TextBoxBase is tested before ISupportsEdit, so a
		/// text box inside an ISupportsEdit container follows text-box rules. Only DropDown-style
		/// combo boxes take part, since their text is editable.
		/// </summary>
		private void menuEdit_Opening(object sender, CancelEventArgs e)
		{
			// The focused native window can be a child that Forms does not wrap, such as the edit
			// box inside a ComboBox. GetFrameworkControl therefore walks native parents, while the
			// raw handle is kept for messages.
			IntPtr focus = NativeMethods.GetFocus();
			Control control = EditMenuManager.GetFrameworkControl(focus);

			EditState state = EditState.None;
			if (control is TextBoxBase)
			{
				state = GetTextBoxEditState((TextBoxBase)control);
			}
			else if (control is ComboBox && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown)
			{
				state = GetComboBoxEditState(focus, (ComboBox)control);
			}
			else
			{
				ISupportsEdit editControl = GetISupportsEditControl(control);
				if (editControl != null)
				{
					state = GetISupportsEditState(editControl);
				}
			}

			// ui element visibility
			if ((state & EditState.PropertiesVisible) != 0)
			{
				tssProperties.Visible = true;
				miProperties.Visible = true;
			}
			else
			{
				tssProperties.Visible = false;
				miProperties.Visible = false;
			}

			if ((state & EditState.ShowFindDialogVisible) != 0)
			{
				tssFind.Visible = true;
				miFind.Visible = true;
			}
			else
			{
				tssFind.Visible = false;
				miFind.Visible = false;
			}

			// enable the proper ui elements
			this.miUndo.Enabled = (state & EditState.UndoEnabled) != 0;
			this.miRedo.Enabled = (state & EditState.RedoEnabled) != 0;
			this.miCut.Enabled = (state & EditState.CutEnabled) != 0;
			this.miCopy.Enabled = (state & EditState.CopyEnabled) != 0;
			this.miPaste.Enabled = (state & EditState.PasteEnabled) != 0;
			this.miDelete.Enabled = (state & EditState.DeleteEnabled) != 0;
			this.miSelectAll.Enabled = (state & EditState.SelectAllEnabled) != 0;
			this.miProperties.Enabled = (state & EditState.PropertiesEnabled) != 0;
			this.miFind.Enabled = (state & EditState.CanShowFindDialog) != 0;
		}

		/// <summary>
		/// For example, a read-only TextBox with 5 characters selected that cannot undo gets
		/// UndoRedoVisible, CopyEnabled and SelectAllEnabled (when CanSelect holds). Cut, delete
		/// and paste stay off because enabled is false. Redo is only ever set for a RichTextBox.
		/// </summary>
		private EditState GetTextBoxEditState(TextBoxBase textbox)
		{
			bool enabled = !textbox.ReadOnly && textbox.Enabled;
			bool hasSelection = textbox.SelectionLength > 0;
			int textLength = GetTextLength(textbox.Handle);
			bool isRichEdit = textbox is RichTextBox;

			EditState state = EditState.UndoRedoVisible;

			if (isRichEdit && ((RichTextBox)textbox).CanRedo) state |= EditState.RedoEnabled;
			if (textbox.CanUndo) state |= EditState.UndoEnabled;
			if (textbox.CanSelect) state |= EditState.SelectAllEnabled;
			if (hasSelection) state |= EditState.CopyEnabled;

			// read-only text boxes can only copy and select all
			if (enabled)
			{
				if (hasSelection)
				{
					state |= EditState.CutEnabled;
					state |= EditState.DeleteEnabled;
				}
				// A rich edit control is asked through EM_CANPASTE whether it can take any
				// clipboard format. Other text boxes are only checked for clipboard text.
				if (isRichEdit)
				{
					// can determine paste possibilities for rich edit controls.
					// all other controls can paste only plain text
					if (CanPasteAnyFormat(textbox.Handle))
					{
						state |= EditState.PasteEnabled;
					}
				}
				else
				{
					if (Clipboard.ContainsData(DataFormats.Text))
					{
						state |= EditState.PasteEnabled;
					}
				}
			}

			return state;
		}
		/// <summary>
		/// EM_CANUNDO is sent to the focused handle, which is the combo's inner edit window. Unlike
		/// text boxes, select all here needs non-empty Text, and only Enabled (no read-only flag)
		/// gates cut, delete and paste. Copy needs just a selection.
		/// </summary>
		private EditState GetComboBoxEditState(IntPtr hEdit, ComboBox combobox)
		{
			bool enabled = combobox.Enabled;
			bool hasClipboardText = Clipboard.ContainsData(DataFormats.Text);
			bool hasSelection = combobox.SelectionLength > 0;
			bool textLength = combobox.Text.Length > 0;

			EditState state = EditState.UndoRedoVisible;
			if (CanUndo(NativeMethods.GetFocus()))
			{
				state |= EditState.UndoEnabled;
			}

			if (enabled)
			{
				if (hasSelection)
				{
					state |= EditState.CutEnabled;
					state |= EditState.DeleteEnabled;
				}

				if (hasClipboardText)
				{
					state |= EditState.PasteEnabled;
				}
			}

			if (hasSelection)
			{
				state |= EditState.CopyEnabled;
			}
			if (textLength)
			{
				state |= EditState.SelectAllEnabled;
			}

			return state;
		}

		/// <summary>
		/// Each ISupportsEdit property maps to exactly one flag. This is the only method that sets
		/// PropertiesVisible or ShowFindDialogVisible, so those items appear only for ISupportsEdit
		/// controls.
		/// </summary>
		private EditState GetISupportsEditState(ISupportsEdit control)
		{
			EditState state = EditState.None;
			if (control.UndoRedoVisible) state |= EditState.UndoRedoVisible;
			if (control.PropertiesVisible) state |= EditState.PropertiesVisible;
			if (control.ShowFindDialogVisible) state |= EditState.ShowFindDialogVisible;

			if (control.CanUndo) state |= EditState.UndoEnabled;
			if (control.CanRedo) state |= EditState.RedoEnabled;
			if (control.CanCut) state |= EditState.CutEnabled;
			if (control.CanCopy) state |= EditState.CopyEnabled;
			if (control.CanPaste) state |= EditState.PasteEnabled;
			if (control.CanSelectAll) state |= EditState.SelectAllEnabled;
			if (control.CanDelete) state |= EditState.DeleteEnabled;
			if (control.CanShowProperties) state |= EditState.PropertiesEnabled;
			if (control.CanShowFindDialog) state |= EditState.CanShowFindDialog;

			return state;
		}

		/// <summary>
		/// Climbs the Parent chain from the focused control until one implements ISupportsEdit. It
		/// returns null when none is found or when the starting control is null.
		/// </summary>
		private ISupportsEdit GetISupportsEditControl(Control ctlFocus)
		{
			while (((ctlFocus is ISupportsEdit) == false) && (ctlFocus != null))
				ctlFocus = ctlFocus.Parent;	// try the parent
			return (ISupportsEdit)ctlFocus;
		}

		/// <summary>
		/// Focus is read again at click time rather than reused from opening. The clicked item's
		/// MergeIndex picks the command.
		/// </summary>
		private void menuEdit_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			ToolStripItem item = e.ClickedItem;
			IntPtr focus = NativeMethods.GetFocus();
			Control control = EditMenuManager.GetFrameworkControl(focus);
			EditMenuManager.EditMenuIndex index = (EditMenuManager.EditMenuIndex)item.MergeIndex;

			if (control is TextBoxBase)
			{
				DoTextBoxCommand((TextBoxBase)control, index);
			}
			else if (control is ComboBox && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown)
			{
				DoComboBoxCommand(focus, (ComboBox)control, index);
			}
			else
			{
				ISupportsEdit editControl = GetISupportsEditControl(control);
				if (editControl != null)
				{
					DoISupportsEditCommand(editControl, index);
				}
			}

		}

		/// <summary>
		/// Redo acts only on a RichTextBox. Delete replaces the selection with an empty string.
		/// Properties and Find fall to default and do nothing here.
		/// </summary>
		private void DoTextBoxCommand(TextBoxBase textbox, EditMenuManager.EditMenuIndex menuIndex)
		{
			switch (menuIndex)
			{
				case EditMenuManager.EditMenuIndex.Undo:
					textbox.Undo();
					break;
				case EditMenuManager.EditMenuIndex.Redo:
					if (textbox is RichTextBox)
					{
						RichTextBox rtb = (RichTextBox)textbox;
						rtb.Redo();
					}
					break;
				case EditMenuManager.EditMenuIndex.Cut:
					textbox.Cut();
					break;
				case EditMenuManager.EditMenuIndex.Copy:
					textbox.Copy();
					break;
				case EditMenuManager.EditMenuIndex.Paste:
					textbox.Paste();
					break;
				case EditMenuManager.EditMenuIndex.Delete:
					textbox.SelectedText = "";
					break;
				case EditMenuManager.EditMenuIndex.SelectAll:
					textbox.SelectAll();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Undo, cut, copy and paste are sent as window messages to hEdit, the focused edit child.
		/// Select all and delete use the managed ComboBox members. Redo is not handled.
		/// </summary>
		private void DoComboBoxCommand(IntPtr hEdit, ComboBox combobox, EditMenuManager.EditMenuIndex menuIndex)
		{
			switch (menuIndex)
			{
				case EditMenuManager.EditMenuIndex.Undo:
					EditMenuManager.Undo(hEdit);
					break;
				case EditMenuManager.EditMenuIndex.Cut:
					EditMenuManager.Cut(hEdit);
					break;
				case EditMenuManager.EditMenuIndex.Copy:
					EditMenuManager.Copy(hEdit);
					break;
				case EditMenuManager.EditMenuIndex.Paste:
					EditMenuManager.Paste(hEdit);
					break;
				case EditMenuManager.EditMenuIndex.SelectAll:
					combobox.SelectAll();
					break;
				case EditMenuManager.EditMenuIndex.Delete:
					combobox.SelectedText = "";
					break;
				default:
					break;
			}
		}

		private void DoISupportsEditCommand(ISupportsEdit control, EditMenuManager.EditMenuIndex menuIndex)
		{
			switch (menuIndex)
			{
				case EditMenuManager.EditMenuIndex.Undo:
					control.Undo();
					break;
				case EditMenuManager.EditMenuIndex.Redo:
					control.Redo();
					break;
				case EditMenuManager.EditMenuIndex.Cut:
					control.Cut();
					break;
				case EditMenuManager.EditMenuIndex.Copy:
					control.Copy();
					break;
				case EditMenuManager.EditMenuIndex.Paste:
					control.Paste();
					break;
				case EditMenuManager.EditMenuIndex.SelectAll:
					control.SelectAll();
					break;
				case EditMenuManager.EditMenuIndex.Delete:
					control.Delete();
					break;
				case EditMenuManager.EditMenuIndex.Properties:
					control.ShowProperties();
					break;
				case EditMenuManager.EditMenuIndex.Find:
					control.ShowFindDialog();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Recurses up native parents until Control.FromHandle finds a managed control. Reaching a
		/// zero handle ends the walk with null. For example, an unwrapped child inside a ListView
		/// resolves to the ListView.
		/// </summary>
		public static Control GetFrameworkControl(IntPtr hControl)
		{
			Control control = null;
			if (hControl.ToInt32() != 0)
			{
				control = Control.FromHandle(hControl);
				if (control == null)
				{
					// control is not a framework control.  Maybe it is a control that contains
					// a set of framework controls, and the real one we're interested in
					// is a parent (e.g. ListView).
					IntPtr hwndParent = NativeMethods.GetParent(hControl);
					control = EditMenuManager.GetFrameworkControl(hwndParent);
				}
			}
			return control;
		}

		/// <summary>
		/// These helpers send the message with both parameters zero and ignore its result.
		/// </summary>
		public static void Undo(IntPtr hEdit)
		{
			NativeMethods.SendMessage(hEdit, WM_UNDO, 0, 0);
		}
		public static void Cut(IntPtr hEdit)
		{
			NativeMethods.SendMessage(hEdit, WM_CUT, 0, 0);
		}
		public static void Copy(IntPtr hEdit)
		{
			NativeMethods.SendMessage(hEdit, WM_COPY, 0, 0);
		}
		public static void Paste(IntPtr hEdit)
		{
			NativeMethods.SendMessage(hEdit, WM_PASTE, 0, 0);
		}

		/// <summary>
		/// A nonzero EM_CANUNDO reply means the edit window has something to undo.
		/// </summary>
		public static bool CanUndo(IntPtr hEdit)
		{
			return NativeMethods.SendMessage(hEdit, NativeMethods.EM_CANUNDO, 0, 0) != 0;
		}

		public static bool CanPasteAnyFormat(IntPtr hRichText)
		{
			return NativeMethods.SendMessage(hRichText, NativeMethods.EM_CANPASTE, 0, 0) != 0;
		}

		/// <summary>
		/// A uiFlags value of 0 asks for the default length, and code page 1200 is UTF-16. The
		/// returned count is whatever EM_GETTEXTLENGTHEX reports for the control.
		/// </summary>
		public static int GetTextLength(IntPtr hControl)
		{
			GETTEXTLENGTHEX gte = new GETTEXTLENGTHEX();
			gte.uiFlags = 0;
			gte.uiCodePage = 1200;
			return NativeMethods.SendMessage(hControl, NativeMethods.EM_GETTEXTLENGTHEX, ref gte, IntPtr.Zero);
		}
	}
}
