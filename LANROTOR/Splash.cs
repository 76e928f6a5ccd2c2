// Owner: ui-shell
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using RENVATRA;

namespace LANROTOR
{
	/// <summary>
	/// The work a splash screen runs while it is shown.
	/// </summary>
	public delegate void SplashMethod(Splash splash);

	/// <summary>
	/// The start-up screen: shown as a dialog, it runs its method on a worker thread (under Mono on its
	/// own thread, see OnShown), shows the
	/// method's progress (the label and bar may be set from the worker; a timer on the screen's own
	/// thread shows them) and closes when the method returns. An exception the method meets is kept
	/// in Exception.
	/// </summary>
	public class Splash : Form, IProgress
	{
		private readonly SplashMethod method;
		private Exception exception;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelProgress;
		private RENVATRA.Dialogs.CustomProgressBar progressBar;
		private System.Windows.Forms.Timer timerUpdate;

		private string label = "";
		private int minimum;
		private int maximum = 100;
		private int value;
		private int shown;

		public Splash(SplashMethod method)
		{
			this.method = method;
			this.InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelProgress = new System.Windows.Forms.Label();
			this.progressBar = new RENVATRA.Dialogs.CustomProgressBar();
			this.timerUpdate = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("Verdana", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelTitle.ForeColor = System.Drawing.Color.White;
			this.labelTitle.Location = new System.Drawing.Point(16, 40);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(408, 80);
			this.labelTitle.TabIndex = 0;
			this.labelTitle.Text = "Lutheran Service Builder";
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelProgress
			// 
			this.labelProgress.AutoEllipsis = true;
			this.labelProgress.ForeColor = System.Drawing.Color.White;
			this.labelProgress.Location = new System.Drawing.Point(16, 176);
			this.labelProgress.Name = "labelProgress";
			this.labelProgress.Size = new System.Drawing.Size(408, 16);
			this.labelProgress.TabIndex = 1;
			// 
			// progressBar
			// 
			this.progressBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(62)))), ((int)(((byte)(119)))));
			this.progressBar.ForeColor = System.Drawing.Color.White;
			this.progressBar.Location = new System.Drawing.Point(16, 196);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(408, 16);
			this.progressBar.TabIndex = 2;
			// 
			// timerUpdate
			// 
			this.timerUpdate.Interval = 100;
			this.timerUpdate.Tick += new System.EventHandler(this.timerUpdate_Tick);
			// 
			// Splash
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(62)))), ((int)(((byte)(119)))));
			this.ClientSize = new System.Drawing.Size(440, 228);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.labelProgress);
			this.Controls.Add(this.labelTitle);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "Splash";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Lutheran Service Builder";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The exception the method met (null when none).
		/// </summary>
		public Exception Exception
		{
			get { return this.exception; }
			set { this.exception = value; }
		}

		public string Label
		{
			get { return this.label; }
			set { this.label = value ?? ""; }
		}

		public int Minimum
		{
			get { return this.minimum; }
			set { this.minimum = value; }
		}

		public int Maximum
		{
			get { return this.maximum; }
			set { this.maximum = value; }
		}

		public int Value
		{
			get { return this.value; }
			set
			{
				this.value = value;
				// On the screen's own thread the timer waits for the method: the progress is shown here,
				// as often as the timer would (it is set for each record loaded).
				if (!this.InvokeRequired && this.IsHandleCreated && Environment.TickCount - this.shown >= this.timerUpdate.Interval)
				{
					this.shown = Environment.TickCount;
					this.timerUpdate_Tick(this, EventArgs.Empty);
					this.Update();
				}
			}
		}

		/// <summary>
		/// The start-up cannot be cancelled.
		/// </summary>
		public bool UserCancelled
		{
			get { return false; }
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			this.timerUpdate.Start();
			// Mono's X11 driver reads every thread's events from one connection, and a window is not
			// safe between threads (the screen's loop and the worker's dialogs or DoEvents met in a
			// window's invalid area): under Mono the method runs on the screen's own thread.
			if (Type.GetType("Mono.Runtime") != null)
			{
				this.BeginInvoke(new MethodInvoker(this.Work));
				return;
			}
			// The worker is a single-threaded apartment, because the method may show dialogs (the
			// setup and activation wizards).
			Thread worker = new Thread(new ThreadStart(this.Work));
			worker.IsBackground = true;
			worker.SetApartmentState(ApartmentState.STA);
			worker.Start();
		}

		private void Work()
		{
			try
			{
				this.method(this);
			}
			catch(Exception ex)
			{
				this.exception = ex;
			}
			this.BeginInvoke(new MethodInvoker(this.WorkDone));
		}

		private void WorkDone()
		{
			this.timerUpdate.Stop();
			this.DialogResult = this.exception == null ? DialogResult.OK : DialogResult.Abort;
			this.Close();
		}

		private void timerUpdate_Tick(object sender, EventArgs e)
		{
			this.labelProgress.Text = this.label;
			this.progressBar.Minimum = this.minimum;
			this.progressBar.Maximum = Math.Max(this.minimum, this.maximum);
			this.progressBar.Value = Math.Max(this.minimum, Math.Min(this.progressBar.Maximum, this.value));
		}
	}
}
