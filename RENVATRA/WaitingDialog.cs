using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace RENVATRA
{
	/// <summary>
	/// A "please wait" window with a message, shown on a thread of its own (under Mono, on the
	/// caller's), so that it stays alive while the program's own thread is busy. One shows at a time.
	/// </summary>
	public sealed class WaitingDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelText;
		private System.Windows.Forms.ProgressBar progressBar;

		private static WaitingDialog current;
		private static Thread thread;
		private static readonly object sync = new object();

		private WaitingDialog(string text)
		{
			InitializeComponent();
			labelText.Text = text;
		}

		private void InitializeComponent()
		{
			this.labelText = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// labelText
			// 
			this.labelText.AutoEllipsis = true;
			this.labelText.Location = new System.Drawing.Point(12, 12);
			this.labelText.Name = "labelText";
			this.labelText.Size = new System.Drawing.Size(296, 16);
			this.labelText.TabIndex = 0;
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(12, 34);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(296, 14);
			this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			this.progressBar.TabIndex = 1;
			// 
			// WaitingDialog
			// 
			this.ClientSize = new System.Drawing.Size(320, 60);
			this.ControlBox = false;
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.labelText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "WaitingDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Lutheran Service Builder";
			this.TopMost = true;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Shows the message in the waiting window, opening the window on its thread if none is
		/// open; returns once it shows.
		/// </summary>
		public static void ShowNewThread(string text)
		{
			lock (sync)
			{
				if (current != null)
				{
					WaitingDialog dialog = current;
					dialog.Invoke(new MethodInvoker(delegate { dialog.labelText.Text = text; }));
					return;
				}
				// Mono's X11 driver is not safe for windows on two threads (see LANROTOR.Splash): there it
				// shows on the caller's thread.
				if (Type.GetType("Mono.Runtime") != null)
				{
					current = new WaitingDialog(text);
					current.Show();
					current.Update();
					return;
				}
				ManualResetEvent shown = new ManualResetEvent(false);
				thread = new Thread(new ThreadStart(delegate
				{
					WaitingDialog dialog = new WaitingDialog(text);
					dialog.Shown += delegate { shown.Set(); };
					current = dialog;
					Application.Run(dialog);
				}));
				thread.IsBackground = true;
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
				shown.WaitOne();
			}
		}

		/// <summary>
		/// Closes the waiting window, if one is open.
		/// </summary>
		public static void CloseNewThread()
		{
			lock (sync)
			{
				if (current == null)
					return;
				current.BeginInvoke(new MethodInvoker(current.Close));
				if (thread != null)
					thread.Join();
				current = null;
				thread = null;
			}
		}

		/// <summary>
		/// Hides the open waiting window (true) or shows it again (false), as while another dialog
		/// is on the screen.
		/// </summary>
		public static bool HideNewThread
		{
			set
			{
				lock (sync)
				{
					if (current == null)
						return;
					WaitingDialog dialog = current;
					bool visible = !value;
					dialog.Invoke(new MethodInvoker(delegate { dialog.Visible = visible; }));
				}
			}
		}
	}
}
