using System;
using System.Text;

namespace RENVATRA
{
	/// <summary>
	/// What a ProgressedMethod works with: the argument it was started with, the result it hands
	/// back, and the progress it shows while it runs (a label, a bar, a second bar and a log).
	/// The method runs on a worker thread and the dialog reads these as it goes.
	/// </summary>
	public sealed class ProgressedMethodArgs : EventArgs, IProgress
	{
		private object argument;
		private object result;
		private string label = "";
		private int minimum;
		private int maximum = 100;
		private int value;
		private bool visible = true;
		private int value2;
		private int maximum2 = 100;
		private bool showValue2;
		private volatile bool userCancelled;
		private StringBuilder log = new StringBuilder();

		public ProgressedMethodArgs(object argument)
		{
			this.argument = argument;
		}

		public object Argument
		{
			get { return argument; }
			set { argument = value; }
		}

		public object Result
		{
			get { return result; }
			set { result = value; }
		}

		public string Label
		{
			get { return label; }
			set { label = value ?? ""; }
		}

		public int Minimum
		{
			get { return minimum; }
			set { minimum = value; }
		}

		public int Maximum
		{
			get { return maximum; }
			set { maximum = value; }
		}

		public int Value
		{
			get { return value; }
			set { this.value = value; }
		}

		/// <summary>
		/// Whether the bar shows.
		/// </summary>
		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		/// <summary>
		/// The second bar, for the steps inside one step of the first; it shows while ShowValue2
		/// is set.
		/// </summary>
		public int Value2
		{
			get { return value2; }
			set { value2 = value; }
		}

		public int Maximum2
		{
			get { return maximum2; }
			set { maximum2 = value; }
		}

		public bool ShowValue2
		{
			get { return showValue2; }
			set { showValue2 = value; }
		}

		/// <summary>
		/// Set once the user has asked the work to stop; the work is to end soon after.
		/// </summary>
		public bool UserCancelled
		{
			get { return userCancelled; }
		}

		/// <summary>
		/// Adds a line to the work's log.
		/// </summary>
		public void LogWriteLine(string line)
		{
			lock (log)
				log.Append(line).Append("\r\n");
		}

		internal void Cancel()
		{
			userCancelled = true;
		}

		/// <summary>
		/// The log lines written since the last call.
		/// </summary>
		internal string TakeLog()
		{
			lock (log)
			{
				string lines = log.ToString();
				log.Length = 0;
				return lines;
			}
		}
	}
}
