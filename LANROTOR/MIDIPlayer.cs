// Owner: ui-content
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using RENVATRA;

namespace LANROTOR
{
	/// <summary>
	/// A button that plays (and stops) a MIDI file through the media control interface; enabled
	/// when it has a file.
	/// </summary>
	public class MIDIPlayer : UserControl
	{
		private static int lastAlias;

		private string path;
		private string alias;
		private OfficeButton btnPlay;
		private Timer timerStatus;

		public MIDIPlayer()
		{
			this.InitializeComponent();
			this.Enabled = false;
		}

		private void InitializeComponent()
		{
			this.btnPlay = new OfficeButton();
			this.timerStatus = new Timer();
			this.SuspendLayout();
			this.btnPlay.Dock = DockStyle.Fill;
			this.btnPlay.Name = "btnPlay";
			this.btnPlay.TabIndex = 0;
			this.btnPlay.Text = "Play";
			this.btnPlay.Click += new EventHandler(this.btnPlay_Click);
			this.timerStatus.Interval = 250;
			this.timerStatus.Tick += new EventHandler(this.timerStatus_Tick);
			this.Controls.Add(this.btnPlay);
			this.Name = "MIDIPlayer";
			this.Size = new System.Drawing.Size(48, 24);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The MIDI file played (null or "" for none). A new file stops the one playing.
		/// </summary>
		public string Path
		{
			get { return this.path; }
			set
			{
				this.Stop();
				this.path = value;
				this.Enabled = !String.IsNullOrEmpty(value) && File.Exists(value);
			}
		}

		private void Play()
		{
			this.Stop();
			if (!this.Enabled)
				return;
			string name = "lsbmidi" + (++lastAlias);
			if (NativeMethods.mciSendString(String.Format("open \"{0}\" type sequencer alias {1}", this.path, name), null, 0, IntPtr.Zero) != 0)
				return;
			if (NativeMethods.mciSendString("play " + name, null, 0, IntPtr.Zero) != 0) {
				NativeMethods.mciSendString("close " + name, null, 0, IntPtr.Zero);
				return;
			}
			this.alias = name;
			this.btnPlay.Text = "Stop";
			this.timerStatus.Start();
		}

		private void Stop()
		{
			this.timerStatus.Stop();
			if (this.alias != null) {
				NativeMethods.mciSendString("stop " + this.alias, null, 0, IntPtr.Zero);
				NativeMethods.mciSendString("close " + this.alias, null, 0, IntPtr.Zero);
				this.alias = null;
			}
			this.btnPlay.Text = "Play";
		}

		private void btnPlay_Click(object sender, EventArgs e)
		{
			if (this.alias != null)
				this.Stop();
			else
				this.Play();
		}

		/// <summary>
		/// The button turns back to Play when the device has stopped (the file has ended, or
		/// another program closed it).
		/// </summary>
		private void timerStatus_Tick(object sender, EventArgs e)
		{
			StringBuilder mode = new StringBuilder(32);
			if (this.alias == null
				|| NativeMethods.mciSendString("status " + this.alias + " mode", mode, mode.Capacity, IntPtr.Zero) != 0
				|| mode.ToString() != "playing")
				this.Stop();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (!this.Visible)
				this.Stop();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				this.Stop();
				this.timerStatus.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
