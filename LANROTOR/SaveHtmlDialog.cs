/*
 * Wraps the Win32 save-file common dialog and adds a "high resolution" checkbox through a hook
 * procedure. ShowDialog builds an OPENFILENAME from the Filter, FileName, DefaultExt and
 * FilterIndex properties, records the active form's screen and calls GetSaveFileName. HookProc
 * runs inside that call: it centres the dialog on that screen, adds the checkbox, and reads the
 * checkbox back when the user confirms. The checkbox preference is loaded from the ini file in the
 * constructor and written back through HighResImages. After OK, FileName holds the returned path.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using RENVATRA;
using System.Drawing;
using System.IO;

public sealed class SaveHtmlDialog {
	#region Win32 constants
	const int CBS_DROPDOWNLIST = 0x0003;
	const int CBS_HASSTRINGS = 0x0200;
	const int CB_ADDSTRING = 0x0143;
	const int CB_SETCURSEL = 0x014E;
	const int CB_GETCURSEL = 0x014B;
	const int CDN_FILEOK = -606;
	const int CBN_SELCHANGE = 1;
	#endregion

	/// <summary>
	/// Handle of the checkbox created in WM_INITDIALOG; it is zero until then, which is why
	/// WM_DESTROY tests it before destroying.
	/// </summary>
	private int m_CheckHandle;
	private int m_FilterIndex = 0;
	private bool m_SaveHighRes = false;
	/// <summary>
	/// Set by ShowDialog before GetSaveFileName runs, because HookProc reads it while centring the
	/// dialog.
	/// </summary>
	Screen m_ActiveScreen;
	private string m_Filter = "";
	private string m_DefaultExt = "";
	private string m_FileName = "";

	public SaveHtmlDialog() {
		this.m_SaveHighRes = LANROTOR.Globals.Ini.GetBool("General", "HtmlHighRes", false);
	}

	/// <summary>
	/// hdlg is the hook's child dialog, so the visible window is reached through GetParent. The
	/// method returns 0 for every message.
	/// </summary>
	private int HookProc(IntPtr hdlg, int msg, int wParam, IntPtr lParam) {
		switch (msg) {
			case WM.WM_INITDIALOG:
				Rectangle scrn = this.m_ActiveScreen.Bounds;
				RECT rect = default(RECT);
				IntPtr parent = NativeMethods.GetParent(hdlg);
				NativeMethods.GetWindowRect(parent, ref rect);
				// Centres the window on the screen. For example, a screen spanning 0..1920 and a
				// window 600 wide give x = (1920 + 0 - 600) / 2 = 660. Adding Left and Top keeps
				// the result right on a monitor whose bounds do not start at zero.
				int x = ((scrn.Right + scrn.Left) - (rect.Right - rect.Left)) / 2;
				int y = ((scrn.Bottom + scrn.Top) - (rect.Bottom - rect.Top)) / 2;
				// Keeps the width and adds 32 to the height, so the checkbox placed at the old
				// height minus 30 fits inside.
				NativeMethods.SetWindowPos(parent, IntPtr.Zero, x, y,
					rect.Right - rect.Left, rect.Bottom - rect.Top + 32, 0x0004);
				int cmb1 = NativeMethods.GetDlgItem(parent, 1089);
				this.m_CheckHandle = NativeMethods.CreateWindowEx(0, "BUTTON", "checkHighRes",
					0x50010003, 195, rect.Bottom - rect.Top - 30, 200, 16, parent,
					0, 0, 0);
				NativeMethods.SetWindowText(this.m_CheckHandle, "Save images in &high resolution");
				// The initial check state comes from the stored preference, passed as 1 or 0.
				NativeMethods.SendMessage(this.m_CheckHandle, 0x00F1, this.m_SaveHighRes ? 1 : 0, 0);
				int fontHandle = NativeMethods.SendMessage(cmb1, 0x31, 0, 0);
				NativeMethods.SendMessage(this.m_CheckHandle, 0x0030, fontHandle, 0);
				break;
			case WM.WM_DESTROY:
				if(this.m_CheckHandle != 0) {
					NativeMethods.DestroyWindow(this.m_CheckHandle);
				}
				break;
			case WM.WM_NOTIFY:
				NMHDR hdr;
				hdr = (NMHDR)System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, typeof(NMHDR));
				// The checkbox is read only when the user confirms a file name; cancelling leaves
				// HighResImages and the ini file as they were.
				if(hdr.code == CDN_FILEOK) {
					BST check = (BST)NativeMethods.SendMessage(this.m_CheckHandle, 0x00F0, 0, 0);
					this.HighResImages = check == BST.Checked;
				}
				break;
		}
		return 0;
	}

	public string DefaultExt {
		get {
			return this.m_DefaultExt;
		}
		set {
			this.m_DefaultExt = value;
		}
	}

	public string Filter {
		get {
			return this.m_Filter;
		}
		set {
			this.m_Filter = value;
		}
	}

	public string FileName {
		get {
			return this.m_FileName;
		}
		set {
			this.m_FileName = value;
		}
	}

	/// <summary>
	/// The setter writes to the ini file and saves at once, but only when the value actually
	/// changes, so confirming an unchanged state writes nothing.
	/// </summary>
	public bool HighResImages {
		get {
			return this.m_SaveHighRes;
		}
		set {
			if(this.m_SaveHighRes != value) {
				this.m_SaveHighRes = value;
				LANROTOR.Globals.Ini.SetBool("General", "HtmlHighRes", value);
				LANROTOR.Globals.Ini.Save();
			}
		}
	}

	public int FilterIndex {
		get {
			return this.m_FilterIndex;
		}
		set {
			this.m_FilterIndex = value;
		}
	}

	public DialogResult ShowDialog() {
		OPENFILENAME ofn = default(OPENFILENAME);
		ofn.lStructSize = Marshal.SizeOf(ofn);
		// The managed filter uses '|' separators: "HTML|*.htm" becomes "HTML\0*.htm\0", with the
		// trailing null ending the list.
		ofn.lpstrFilter = string.IsNullOrEmpty(this.m_Filter) ? "" : this.m_Filter.Replace('|', '\0') + "\0";
		// Padding with 512 spaces leaves room for a longer returned path; nMaxFile takes the
		// padded length.
		ofn.lpstrFile = this.m_FileName + new string(' ', 512);
		ofn.nMaxFile = ofn.lpstrFile.Length;
		ofn.lpstrFileTitle = Path.GetFileName(this.m_FileName) + new string(' ', 512);
		ofn.nMaxFileTitle = ofn.lpstrFileTitle.Length;
		ofn.lpstrTitle = "Save Bulletin";
		ofn.lpstrDefExt = this.m_DefaultExt;
		ofn.nFilterIndex = this.m_FilterIndex;
		// Needs a form to be active, since it both owns the dialog and picks the screen to centre
		// on.
		ofn.hwndOwner = Form.ActiveForm.Handle;
		this.m_ActiveScreen = Screen.FromControl(Form.ActiveForm);

		ofn.Flags = OpenFileOptions.OFN_EXPLORER | OpenFileOptions.OFN_NOTESTFILECREATE |
			OpenFileOptions.OFN_PATHMUSTEXIST | OpenFileOptions.OFN_ENABLEHOOK |
			OpenFileOptions.OFN_HIDEREADONLY | OpenFileOptions.OFN_OVERWRITEPROMPT;

		ofn.lpfnHook = new OFNHookProcDelegate(this.HookProc);


		if(Environment.OSVersion.Platform != PlatformID.Win32NT) {
			// windows98 or me. need to subtract Reserved and FlagsEx OFN values so GetSaveFileName won't fail.
			ofn.lStructSize = (int)(ofn.lStructSize - 12);
		}

		// A false return with a zero CommDlgExtendedError means the user cancelled; a non-zero
		// code is raised as an ApplicationException.
		if(!NativeMethods.GetSaveFileName(ref ofn)) {
			int error = NativeMethods.CommDlgExtendedError();
			if(error != 0) {
				throw new ApplicationException("Couldn't show file open dialog - " + error.ToString());
			} else {
				return DialogResult.Cancel;
			}
		}
		this.m_FileName = ofn.lpstrFile;
		return DialogResult.OK;
	}
}
