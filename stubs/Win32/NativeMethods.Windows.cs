// Stands in for the Windows API's windows and messages (user32.dll GetFocus, GetParent,
// GetWindowRect, SetWindowPos, GetDlgItem, CreateWindowEx, SetWindowText, DestroyWindow,
// SendMessage, GetScrollInfo). A window handle is the Handle of a Mono control, found through
// Control.FromHandle; the edit, button and font messages are answered from that control, any other
// message goes to the control's window procedure.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace RENVATRA
{
	public static partial class NativeMethods
	{
		public const int EM_CANUNDO = EM.CANUNDO;
		public const int EM_CANPASTE = EM.CANPASTE;
		public const int EM_GETTEXTLENGTHEX = EM.GETTEXTLENGTHEX;

		private const int WM_SETFONT = 0x0030;
		private const int WM_GETFONT = 0x0031;
		private const int WS_VISIBLE = 0x10000000;
		private const int WS_TABSTOP = 0x00010000;
		private const int BS_TYPEMASK = 0x000F;
		private const int BS_CHECKBOX = 2;
		private const int BS_AUTOCHECKBOX = 3;
		private const int BS_RADIOBUTTON = 4;
		private const int BS_AUTORADIOBUTTON = 9;
		private const int SWP_NOSIZE = 0x0001;
		private const int SWP_NOMOVE = 0x0002;
		private const int SWP_NOZORDER = 0x0004;
		private const int SWP_SHOWWINDOW = 0x0040;
		private const int SWP_HIDEWINDOW = 0x0080;
		private static readonly IntPtr HWND_BOTTOM = new IntPtr(1);
		private const int SIF_RANGE = 0x0001;
		private const int SIF_PAGE = 0x0002;
		private const int SIF_POS = 0x0004;
		private const int SIF_TRACKPOS = 0x0010;
		private const int SB_VERT = 1;

		/// <summary>
		/// The control identifiers given to CreateWindowEx, which GetDlgItem looks up.
		/// </summary>
		private static readonly Dictionary<Control, int> controlIds = new Dictionary<Control, int>();
		/// <summary>
		/// The fonts that WM_GETFONT handed out, by handle.
		/// </summary>
		private static readonly Dictionary<IntPtr, Font> fontHandles = new Dictionary<IntPtr, Font>();

		private static readonly MethodInfo wndProc = typeof(Control).GetMethod("WndProc",
			BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(Message).MakeByRefType() }, null);

		/// <summary>
		/// The focused control of the program's open forms.
		/// </summary>
		public static IntPtr GetFocus()
		{
			foreach (Form form in Application.OpenForms)
			{
				Control focused = FindFocused(form);
				if (focused != null)
					return focused.Handle;
			}
			return IntPtr.Zero;
		}

		private static Control FindFocused(Control control)
		{
			if (control.Focused)
				return control;
			if (!control.ContainsFocus)
				return null;
			foreach (Control child in control.Controls)
			{
				Control focused = FindFocused(child);
				if (focused != null)
					return focused;
			}
			return null;
		}

		/// <summary>
		/// The parent of a child window, or the owner of a form.
		/// </summary>
		public static IntPtr GetParent(IntPtr hWnd)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null)
				return IntPtr.Zero;
			Control parent = control.Parent;
			if (parent == null && control is Form)
				parent = ((Form)control).Owner;
			return parent == null ? IntPtr.Zero : parent.Handle;
		}

		/// <summary>
		/// The window's bounds in screen coordinates.
		/// </summary>
		public static bool GetWindowRect(IntPtr hWnd, ref RECT lpRect)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null)
				return false;
			Rectangle bounds = control.Parent == null ? control.Bounds : control.Parent.RectangleToScreen(control.Bounds);
			lpRect = new RECT(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
			return true;
		}

		public static bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int uFlags)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null)
				return false;
			if ((uFlags & SWP_NOMOVE) == 0)
				control.Location = new Point(x, y);
			if ((uFlags & SWP_NOSIZE) == 0)
				control.Size = new Size(cx, cy);
			if ((uFlags & SWP_NOZORDER) == 0)
			{
				if (hWndInsertAfter == HWND_BOTTOM)
					control.SendToBack();
				else
					control.BringToFront();
			}
			if ((uFlags & SWP_SHOWWINDOW) != 0)
				control.Visible = true;
			if ((uFlags & SWP_HIDEWINDOW) != 0)
				control.Visible = false;
			return true;
		}

		/// <summary>
		/// The child window of the dialog with the given identifier, or 0 when it has none.
		/// </summary>
		public static int GetDlgItem(IntPtr hDlg, int nIDDlgItem)
		{
			Control dialog = Control.FromHandle(hDlg);
			if (dialog == null)
				return 0;
			lock (controlIds)
			{
				foreach (KeyValuePair<Control, int> item in controlIds)
				{
					if (item.Value == nIDDlgItem && !item.Key.IsDisposed && dialog.Contains(item.Key))
						return item.Key.Handle.ToInt32();
				}
			}
			return 0;
		}

		/// <summary>
		/// Creates a child window of the "BUTTON" class, as a check box, a radio button or a push
		/// button after its style; 0 for any other class. hMenu is the child's identifier.
		/// </summary>
		public static int CreateWindowEx(int dwExStyle, string lpClassName, string lpWindowName, int dwStyle,
			int x, int y, int nWidth, int nHeight, IntPtr hWndParent, int hMenu, int hInstance, int lpParam)
		{
			Control parent = Control.FromHandle(hWndParent);
			if (parent == null || !string.Equals(lpClassName, "BUTTON", StringComparison.OrdinalIgnoreCase))
				return 0;
			ButtonBase button;
			switch (dwStyle & BS_TYPEMASK)
			{
				case BS_CHECKBOX:
					button = new CheckBox();
					((CheckBox)button).AutoCheck = false;
					break;
				case BS_AUTOCHECKBOX:
					button = new CheckBox();
					break;
				case BS_RADIOBUTTON:
					button = new RadioButton();
					((RadioButton)button).AutoCheck = false;
					break;
				case BS_AUTORADIOBUTTON:
					button = new RadioButton();
					break;
				default:
					button = new Button();
					break;
			}
			button.Text = lpWindowName;
			button.Bounds = new Rectangle(x, y, nWidth, nHeight);
			button.TabStop = (dwStyle & WS_TABSTOP) != 0;
			button.Visible = (dwStyle & WS_VISIBLE) != 0;
			parent.Controls.Add(button);
			// A new window goes to the top of the z-order.
			button.BringToFront();
			lock (controlIds)
				controlIds[button] = hMenu;
			return button.Handle.ToInt32();
		}

		public static bool SetWindowText(int hWnd, string lpString)
		{
			Control control = Control.FromHandle(new IntPtr(hWnd));
			if (control == null)
				return false;
			control.Text = lpString;
			return true;
		}

		public static bool DestroyWindow(int hWnd)
		{
			Control control = Control.FromHandle(new IntPtr(hWnd));
			if (control == null)
				return false;
			lock (controlIds)
				controlIds.Remove(control);
			control.Dispose();
			return true;
		}

		public static int SendMessage(int hWnd, int msg, int wParam, int lParam)
		{
			return SendMessage(new IntPtr(hWnd), msg, wParam, lParam);
		}

		public static int SendMessage(IntPtr hWnd, int msg, ref GETTEXTLENGTHEX wParam, IntPtr lParam)
		{
			Control control = Control.FromHandle(hWnd);
			if (msg != EM.GETTEXTLENGTHEX || control == null)
				return 0;
			return control is TextBoxBase ? ((TextBoxBase)control).TextLength : control.Text.Length;
		}

		public static int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null)
				return 0;
			if (control is TextBoxBase)
				return SendEditMessage((TextBoxBase)control, msg, wParam, lParam);
			if (control is ComboBox && ((ComboBox)control).DropDownStyle != ComboBoxStyle.DropDownList)
				return SendComboEditMessage((ComboBox)control, msg, wParam, lParam);
			if (control is CheckBox && (msg == BM.GETCHECK || msg == BM.SETCHECK))
			{
				if (msg == BM.SETCHECK)
					((CheckBox)control).CheckState = (CheckState)wParam;
				return (int)((CheckBox)control).CheckState;
			}
			if (control is RadioButton && (msg == BM.GETCHECK || msg == BM.SETCHECK))
			{
				if (msg == BM.SETCHECK)
					((RadioButton)control).Checked = wParam == (int)BST.CHECKED;
				return ((RadioButton)control).Checked ? (int)BST.CHECKED : (int)BST.UNCHECKED;
			}
			return SendWindowMessage(control, msg, wParam, lParam);
		}

		/// <summary>
		/// The messages of an edit control, answered from a Mono text box.
		/// </summary>
		private static int SendEditMessage(TextBoxBase textBox, int msg, int wParam, int lParam)
		{
			switch (msg)
			{
				case EM.UNDO:
					if (!textBox.CanUndo)
						return 0;
					textBox.Undo();
					return 1;
				case EM.CUT:
					textBox.Cut();
					return 0;
				case EM.COPY:
					textBox.Copy();
					return 0;
				case EM.PASTE:
					textBox.Paste();
					return 0;
				case EM.CLEAR:
					textBox.SelectedText = "";
					return 0;
				case EM.CANUNDO:
					return textBox.CanUndo ? 1 : 0;
				case EM.CANPASTE:
					return CanPaste(textBox) ? 1 : 0;
			}
			return SendWindowMessage(textBox, msg, wParam, lParam);
		}

		private static bool CanPaste(TextBoxBase textBox)
		{
			IDataObject data = Clipboard.GetDataObject();
			if (data == null)
				return false;
			if (!(textBox is RichTextBox))
				return data.GetDataPresent(DataFormats.Text);
			foreach (string format in data.GetFormats())
			{
				if (((RichTextBox)textBox).CanPaste(DataFormats.GetFormat(format)))
					return true;
			}
			return false;
		}

		/// <summary>
		/// The messages of a combo box's edit field. Mono's combo box keeps no undo.
		/// </summary>
		private static int SendComboEditMessage(ComboBox comboBox, int msg, int wParam, int lParam)
		{
			switch (msg)
			{
				case EM.UNDO:
				case EM.CANUNDO:
					return 0;
				case EM.CUT:
					if (comboBox.SelectionLength > 0)
					{
						Clipboard.SetText(comboBox.SelectedText);
						comboBox.SelectedText = "";
					}
					return 0;
				case EM.COPY:
					if (comboBox.SelectionLength > 0)
						Clipboard.SetText(comboBox.SelectedText);
					return 0;
				case EM.PASTE:
					if (Clipboard.ContainsText())
						comboBox.SelectedText = Clipboard.GetText();
					return 0;
				case EM.CLEAR:
					comboBox.SelectedText = "";
					return 0;
			}
			return SendWindowMessage(comboBox, msg, wParam, lParam);
		}

		/// <summary>
		/// The font messages, then the control's own window procedure.
		/// </summary>
		private static int SendWindowMessage(Control control, int msg, int wParam, int lParam)
		{
			switch (msg)
			{
				case WM_GETFONT:
					lock (fontHandles)
					{
						foreach (KeyValuePair<IntPtr, Font> item in fontHandles)
						{
							if (item.Value == control.Font)
								return item.Key.ToInt32();
						}
						IntPtr handle = new IntPtr(fontHandles.Count + 1);
						fontHandles[handle] = control.Font;
						return handle.ToInt32();
					}
				case WM_SETFONT:
					lock (fontHandles)
					{
						Font font;
						if (fontHandles.TryGetValue(new IntPtr(wParam), out font))
							control.Font = font;
						else if (wParam == 0)
							control.ResetFont();
					}
					return 0;
			}
			object[] args = new object[] { Message.Create(control.Handle, msg, new IntPtr(wParam), new IntPtr(lParam)) };
			wndProc.Invoke(control, args);
			return ((Message)args[0]).Result.ToInt32();
		}

		/// <summary>
		/// The scroll bar of a scrollable control, as far as the mask asks.
		/// </summary>
		public static bool GetScrollInfo(IntPtr hwnd, int fnBar, ref SCROLLINFO lpsi)
		{
			ScrollableControl control = Control.FromHandle(hwnd) as ScrollableControl;
			if (control == null)
				return false;
			ScrollProperties scroll = fnBar == SB_VERT ? (ScrollProperties)control.VerticalScroll : control.HorizontalScroll;
			if (!scroll.Visible)
				return false;
			if ((lpsi.fMask & SIF_RANGE) != 0)
			{
				lpsi.nMin = scroll.Minimum;
				lpsi.nMax = scroll.Maximum;
			}
			if ((lpsi.fMask & SIF_PAGE) != 0)
				lpsi.nPage = (uint)scroll.LargeChange;
			if ((lpsi.fMask & SIF_POS) != 0)
				lpsi.nPos = scroll.Value;
			if ((lpsi.fMask & SIF_TRACKPOS) != 0)
				lpsi.nTrackPos = scroll.Value;
			return true;
		}
	}
}
