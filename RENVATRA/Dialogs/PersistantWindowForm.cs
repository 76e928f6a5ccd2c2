/*
 * A base form that keeps its window state, position and size per user in the registry under the
 * key path. On load it reads the stored values, or falls back to defaults that fill the primary
 * screen's working area, and on closing it writes them back. The move and resize handlers record
 * the bounds only while the window is in the normal state, so a maximized window still saves its
 * restored geometry. Position and size are each packed into one int, with X or width in the low 16
 * bits and Y or height in the high bits.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Microsoft.Win32;

namespace RENVATRA.Dialogs
{
	public class PersistantWindowForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private string keyPath = "";
		private Point normalLocation = Point.Empty;
		private Size normalSize = Size.Empty;

		public PersistantWindowForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Default path; an empty string here turns persistence off in every handler.
			keyPath = string.Format(@"Software\{0}\{1}", "Sample Company", Application.ProductName);
		}

		public PersistantWindowForm(string keyPath)
			: this()
		{
			// Passing null keeps the default path.
			if (keyPath != null)
				this.keyPath = keyPath;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// PersistantWindowForm
			// 
			this.ClientSize = new System.Drawing.Size(292, 271);
			this.Name = "PersistantWindowForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "PersistantWindowForm";
			this.ResumeLayout(false);

		}
		#endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected override void OnLoad(EventArgs e)
		{
			if(keyPath.Length > 0)
			{
				// CreateSubKey makes the key on first run, so the defaults below apply.
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
				{
					LoadState(key);
				}
			}

			base.OnLoad (e);
		}

		protected override void OnFormClosing (FormClosingEventArgs e)
		{
			base.OnFormClosing (e);

			if(keyPath.Length > 0)
			{
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath, true))
				{
					SaveState(key);
				}
			}
		}


		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);

			// Created skips resizes made before the form exists, such as the designer size from
			// InitializeComponent.
			if(this.Created && keyPath.Length > 0 && this.WindowState == FormWindowState.Normal)
			{
				this.normalSize = this.Size;
			}
		}

		protected override void OnMove(EventArgs e)
		{
			base.OnMove (e);
			
			if(this.WindowState == FormWindowState.Normal && keyPath.Length > 0)
			{
				this.normalLocation = this.Location;
			}
		}

		protected virtual void LoadState(RegistryKey key)
		{
			if(key == null) return; //user is not allowed to write to registry

			Rectangle r = Screen.PrimaryScreen.WorkingArea;
			string windowState_default = FormWindowState.Normal.ToString();
			// 2 + (2 << 16) = 131074, which new Point(int) unpacks as (2, 2); a 1920x1040 working
			// area gives 1916 + (1036 << 16).
			int windowLocation_default = 2 + (2 << 16);
			int windowSize_default = (r.Width - 4) + ((r.Height - 4) << 16);

			// Retrieve the values from the registry
			this.WindowState = (FormWindowState) Enum.Parse(typeof(FormWindowState), (string)key.GetValue("WindowState", windowState_default));
			this.normalLocation = new Point((int) key.GetValue("WindowLocation", windowLocation_default));
			this.Location = this.normalLocation;
			this.normalSize = new Size(new Point((int) key.GetValue("WindowSize", windowSize_default)));
			this.Size = this.normalSize;
		
			// Finally, make sure the window can be seen on a display
			Rectangle rec = new Rectangle(this.Left, this.Top, this.Width, SystemInformation.CaptionHeight);
			rec.Inflate(-2, -2);

			if(r.IntersectsWith(rec) == false)
			{
				this.WindowState = FormWindowState.Normal;
				this.Location = new Point(2, 2);
				this.Size = new Size(r.Width - 4, r.Height - 4);
			}
		}
		protected virtual void SaveState(RegistryKey key)
		{
			if(key == null) return; //user is not allowed to write to registry

			FormWindowState state = this.WindowState;
			
			// Don't store minimized windows
			if(state != FormWindowState.Minimized)
				key.SetValue("WindowState", state.ToString());
			
			int loc = this.normalLocation.X + (this.normalLocation.Y << 16);
			key.SetValue("WindowLocation", loc);
			
			int sz = this.normalSize.Width + (this.normalSize.Height << 16);
			key.SetValue("WindowSize", sz);
		}
	}
}
