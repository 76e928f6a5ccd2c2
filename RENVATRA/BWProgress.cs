using System;
using System.ComponentModel;

namespace RENVATRA
{
	/// <summary>
	/// Reports a progress through a BackgroundWorker: each change goes to its ProgressChanged as
	/// a percentage with the label, and the worker's cancellation is the user's.
	/// </summary>
	public sealed class BWProgress : IProgress
	{
		private BackgroundWorker worker;
		private string label = "";
		private int minimum;
		private int maximum = 100;
		private int value;
		private bool visible = true;

		public BWProgress(BackgroundWorker worker)
		{
			this.worker = worker;
		}

		public string Label
		{
			get { return label; }
			set { label = value; Report(); }
		}

		public int Minimum
		{
			get { return minimum; }
			set { minimum = value; Report(); }
		}

		public int Maximum
		{
			get { return maximum; }
			set { maximum = value; Report(); }
		}

		public int Value
		{
			get { return value; }
			set { this.value = value; Report(); }
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		public bool UserCancelled
		{
			get { return worker.CancellationPending; }
		}

		private void Report()
		{
			if (!worker.WorkerReportsProgress)
				return;
			int range = maximum - minimum;
			int percent = range <= 0 ? 0 : (int)((long)(value - minimum) * 100 / range);
			worker.ReportProgress(Math.Max(0, Math.Min(100, percent)), label);
		}
	}
}
