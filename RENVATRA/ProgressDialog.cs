using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace RENVATRA
{
	/// <summary>
	/// Runs its DoWork on a worker thread once it shows, and shows the work's progress: the label,
	/// the bar (and the second bar while the work asks for it) and, if wanted, the log. The work's
	/// result is Result; an exception of the work comes out of ShowDialog.
	/// </summary>
	public sealed class ProgressDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelText;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.ProgressBar progressBar2;
		private System.Windows.Forms.TextBox textLog;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Timer timerUpdate;

		private bool allowCancel;
		private bool closeWhenDone;
		private string label = "";
		private ProgressedMethodArgs args;
		private Exception exception;
		private bool done;

		/// <summary>
		/// The work; it runs on a worker thread.
		/// </summary>
		public event ProgressedMethod DoWork;

		public ProgressDialog() : this(true)
		{
		}

		/// <param name="allowCancel">Whether the user may cancel the work.</param>
		public ProgressDialog(bool allowCancel) : this(allowCancel, true, false)
		{
		}

		/// <param name="allowCancel">Whether the user may cancel the work.</param>
		/// <param name="closeWhenDone">Whether the dialog closes when the work ends; if not, it
		/// waits for the user to close it.</param>
		/// <param name="showLog">Whether the dialog shows the lines the work writes to its log.</param>
		public ProgressDialog(bool allowCancel, bool closeWhenDone, bool showLog)
		{
			InitializeComponent();

			this.allowCancel = allowCancel;
			this.closeWhenDone = closeWhenDone;
			btnCancel.Visible = allowCancel || !closeWhenDone;
			if (!showLog)
			{
				// Without the log the dialog keeps only the label, the bars and the button.
				textLog.Visible = false;
				ClientSize = new Size(ClientSize.Width, ClientSize.Height - textLog.Height - 8);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.labelText = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.progressBar2 = new System.Windows.Forms.ProgressBar();
			this.textLog = new System.Windows.Forms.TextBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.timerUpdate = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// labelText
			// 
			this.labelText.AutoEllipsis = true;
			this.labelText.Location = new System.Drawing.Point(12, 12);
			this.labelText.Name = "labelText";
			this.labelText.Size = new System.Drawing.Size(336, 16);
			this.labelText.TabIndex = 0;
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(12, 32);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(336, 16);
			this.progressBar.TabIndex = 1;
			// 
			// progressBar2
			// 
			this.progressBar2.Location = new System.Drawing.Point(12, 52);
			this.progressBar2.Name = "progressBar2";
			this.progressBar2.Size = new System.Drawing.Size(336, 8);
			this.progressBar2.TabIndex = 2;
			this.progressBar2.Visible = false;
			// 
			// textLog
			// 
			this.textLog.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.textLog.Location = new System.Drawing.Point(12, 68);
			this.textLog.Multiline = true;
			this.textLog.Name = "textLog";
			this.textLog.ReadOnly = true;
			this.textLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textLog.Size = new System.Drawing.Size(336, 120);
			this.textLog.TabIndex = 3;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.Location = new System.Drawing.Point(273, 196);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// timerUpdate
			// 
			this.timerUpdate.Interval = 100;
			this.timerUpdate.Tick += new System.EventHandler(this.timerUpdate_Tick);
			// 
			// ProgressDialog
			// 
			this.ClientSize = new System.Drawing.Size(360, 231);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.textLog);
			this.Controls.Add(this.progressBar2);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.labelText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "ProgressDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Lutheran Service Builder";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// The label shown until the work sets its own.
		/// </summary>
		public string Label
		{
			get { return label; }
			set
			{
				label = value ?? "";
				labelText.Text = label;
				if (args != null)
					args.Label = label;
			}
		}

		/// <summary>
		/// What the work set as its result; null before it ran.
		/// </summary>
		public object Result
		{
			get { return args == null ? null : args.Result; }
		}

		public new DialogResult ShowDialog()
		{
			return ShowDialog((object)null);
		}

		/// <summary>
		/// Shows the dialog until the work ends. OK when the work ran to its end, Cancel when the
		/// user cancelled it; an exception of the work is thrown here.
		/// </summary>
		public DialogResult ShowDialog(object argument)
		{
			Prepare(argument);
			DialogResult result = base.ShowDialog();
			if (exception != null)
				ExceptionDispatchInfo.Capture(exception).Throw();
			return result;
		}

		/// <summary>
		/// Shows the dialog without waiting; it closes when the work ends. An exception of the
		/// work is written to the log file, and Result stays as the work left it.
		/// </summary>
		public void Show(object argument)
		{
			Prepare(argument);
			base.Show();
		}

		private void Prepare(object argument)
		{
			args = new ProgressedMethodArgs(argument);
			args.Label = label;
			exception = null;
			done = false;
			btnCancel.Text = "Cancel";
			btnCancel.Enabled = allowCancel;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (args == null)
				Prepare(null);
			timerUpdate.Start();
			Thread worker = new Thread(new ThreadStart(Work));
			worker.IsBackground = true;
			worker.SetApartmentState(ApartmentState.STA);
			worker.Start();
		}

		private void Work()
		{
			try
			{
				if (DoWork != null)
					DoWork(this, args);
			}
			catch (Exception ex)
			{
				exception = ex;
			}
			BeginInvoke(new MethodInvoker(WorkDone));
		}

		private void WorkDone()
		{
			done = true;
			timerUpdate.Stop();
			UpdateProgress();
			if (exception != null && !Modal)
			{
				DebugLog.WriteLine("ProgressDialog: " + exception.Message);
				DebugLog.WriteLine(exception.StackTrace);
			}
			if (closeWhenDone || exception != null || args.UserCancelled)
			{
				Finish();
				return;
			}
			btnCancel.Text = "Close";
			btnCancel.Enabled = true;
			AcceptButton = btnCancel;
		}

		private void Finish()
		{
			DialogResult = args.UserCancelled ? DialogResult.Cancel : DialogResult.OK;
			Close();
		}

		private void UpdateProgress()
		{
			labelText.Text = args.Label;
			SetBar(progressBar, args.Minimum, args.Maximum, args.Value);
			progressBar.Visible = args.Visible;
			progressBar2.Visible = args.ShowValue2;
			SetBar(progressBar2, 0, args.Maximum2, args.Value2);
			string log = args.TakeLog();
			if (log.Length > 0)
				textLog.AppendText(log);
		}

		private static void SetBar(ProgressBar bar, int minimum, int maximum, int value)
		{
			if (maximum < minimum)
				maximum = minimum;
			bar.Minimum = Math.Min(bar.Minimum, minimum);
			bar.Maximum = maximum;
			bar.Minimum = minimum;
			bar.Value = Math.Max(minimum, Math.Min(maximum, value));
		}

		private void timerUpdate_Tick(object sender, EventArgs e)
		{
			UpdateProgress();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			if (done)
			{
				Finish();
				return;
			}
			args.Cancel();
			btnCancel.Enabled = false;
		}

		/// <summary>
		/// While the work runs the dialog stays open; closing it asks the work to stop, when that
		/// is allowed, and the dialog closes as the work ends. Closed after the work, it says how
		/// the work ended, however it is closed.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (!done && args != null)
			{
				e.Cancel = true;
				if (allowCancel)
					btnCancel_Click(this, EventArgs.Empty);
			}
			else if (done)
				DialogResult = args.UserCancelled ? DialogResult.Cancel : DialogResult.OK;
			base.OnFormClosing(e);
		}
	}
}
