// Stands in for the Windows API's save dialog (comdlg32.dll GetSaveFileName, CommDlgExtendedError)
// through Mono's SaveFileDialog, which is filled from OPENFILENAME and fills it back. A hook
// (OFN_ENABLEHOOK) gets a hidden child window of the dialog as its own, as on Windows, and with it
// WM_INITDIALOG once the dialog shows, WM_NOTIFY with CDN_FILEOK when a file is chosen and
// WM_DESTROY at the end.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RENVATRA
{
	public static partial class NativeMethods
	{
		private const int CDN_FILEOK = -606;
		private const int CDERR_DIALOGFAILURE = 0xFFFF;
		private const int OFN_CREATEPROMPT = OFN.CREATEPROMPT;
		private const int OFN_FILEMUSTEXIST = OFN.FILEMUSTEXIST;

		private static int commDlgExtendedError;

		/// <summary>
		/// The error of the last GetSaveFileName: 0 when the user cancelled.
		/// </summary>
		public static int CommDlgExtendedError()
		{
			return commDlgExtendedError;
		}

		public static bool GetSaveFileName(ref OPENFILENAME lpofn)
		{
			commDlgExtendedError = 0;
			OPENFILENAME ofn = lpofn;
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				if (!string.IsNullOrEmpty(ofn.lpstrFilter))
					dialog.Filter = string.Join("|", ofn.lpstrFilter.Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries));
				dialog.FilterIndex = Math.Max(1, ofn.nFilterIndex);
				string file = (ofn.lpstrFile ?? "").TrimEnd(' ', '\0');
				if (Path.GetDirectoryName(file) != "")
					dialog.InitialDirectory = Path.GetDirectoryName(file);
				else if (!string.IsNullOrEmpty(ofn.lpstrInitialDir))
					dialog.InitialDirectory = ofn.lpstrInitialDir;
				dialog.FileName = Path.GetFileName(file);
				if (ofn.lpstrTitle != null)
					dialog.Title = ofn.lpstrTitle;
				if (!string.IsNullOrEmpty(ofn.lpstrDefExt))
					dialog.DefaultExt = ofn.lpstrDefExt;
				dialog.OverwritePrompt = (ofn.Flags & OpenFileOptions.OFN_OVERWRITEPROMPT) != 0;
				dialog.CreatePrompt = (ofn.Flags & OFN_CREATEPROMPT) != 0;
				dialog.CheckPathExists = (ofn.Flags & OpenFileOptions.OFN_PATHMUSTEXIST) != 0;
				dialog.CheckFileExists = (ofn.Flags & OFN_FILEMUSTEXIST) != 0;

				DialogHook hook = null;
				if ((ofn.Flags & OpenFileOptions.OFN_ENABLEHOOK) != 0 && ofn.lpfnHook != null)
					hook = new DialogHook(dialog, ofn);

				DialogResult result;
				try
				{
					Control owner = Control.FromHandle(ofn.hwndOwner);
					result = owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
				}
				catch (Exception)
				{
					commDlgExtendedError = CDERR_DIALOGFAILURE;
					return false;
				}
				finally
				{
					if (hook != null)
						hook.Close();
				}
				if (result != DialogResult.OK)
					return false;
				lpofn.lpstrFile = dialog.FileName;
				lpofn.lpstrFileTitle = Path.GetFileName(dialog.FileName);
				lpofn.nFilterIndex = dialog.FilterIndex;
				return true;
			}
		}

		/// <summary>
		/// Runs an OPENFILENAME hook on the dialog: its window is a hidden child of the dialog's form,
		/// created when the form first waits for input.
		/// </summary>
		private sealed class DialogHook
		{
			private SaveFileDialog dialog;
			private OPENFILENAME ofn;
			private List<Form> formsBefore = new List<Form>();
			private Control window;

			public DialogHook(SaveFileDialog dialog, OPENFILENAME ofn)
			{
				this.dialog = dialog;
				this.ofn = ofn;
				foreach (Form form in Application.OpenForms)
					formsBefore.Add(form);
				Application.Idle += new EventHandler(Application_Idle);
				dialog.FileOk += new System.ComponentModel.CancelEventHandler(dialog_FileOk);
			}

			private void Application_Idle(object sender, EventArgs e)
			{
				Form dialogForm = null;
				foreach (Form form in Application.OpenForms)
				{
					if (!formsBefore.Contains(form) && form.Visible)
						dialogForm = form;
				}
				if (dialogForm == null)
					return;
				Application.Idle -= new EventHandler(Application_Idle);
				window = new Control();
				window.Visible = false;
				dialogForm.Controls.Add(window);
				// WM_DESTROY comes as the dialog closes, while its windows are still there.
				dialogForm.FormClosed += delegate { Close(); };
				// WM_INITDIALOG carries the OPENFILENAME.
				IntPtr data = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(OPENFILENAME)));
				try
				{
					Marshal.StructureToPtr(ofn, data, false);
					ofn.lpfnHook(window.Handle, WM.WM_INITDIALOG, 0, data);
					Marshal.DestroyStructure(data, typeof(OPENFILENAME));
				}
				finally
				{
					Marshal.FreeHGlobal(data);
				}
			}

			/// <summary>
			/// WM_NOTIFY with an OFNOTIFY: the NMHDR of CDN_FILEOK, the OPENFILENAME pointer (none
			/// here) and the chosen file.
			/// </summary>
			private void dialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
			{
				if (window == null)
					return;
				NMHDR header = new NMHDR();
				header.hwndFrom = window.Parent.Handle;
				header.code = CDN_FILEOK;
				int headerSize = Marshal.SizeOf(typeof(NMHDR));
				IntPtr notify = Marshal.AllocHGlobal(headerSize + 2 * IntPtr.Size);
				IntPtr file = Marshal.StringToHGlobalAuto(dialog.FileName);
				try
				{
					Marshal.StructureToPtr(header, notify, false);
					Marshal.WriteIntPtr(notify, headerSize, IntPtr.Zero);
					Marshal.WriteIntPtr(notify, headerSize + IntPtr.Size, file);
					ofn.lpfnHook(window.Handle, WM.WM_NOTIFY, 0, notify);
				}
				finally
				{
					Marshal.FreeHGlobal(file);
					Marshal.FreeHGlobal(notify);
				}
			}

			public void Close()
			{
				Application.Idle -= new EventHandler(Application_Idle);
				if (window == null || window.IsDisposed)
					return;
				Control closing = window;
				window = null;
				ofn.lpfnHook(closing.Handle, WM.WM_DESTROY, 0, IntPtr.Zero);
				closing.Dispose();
			}
		}
	}
}
