/*
 * Fills the tree from a caller-supplied search or sort that runs on a background worker. DoSearch
 * and ReSort freeze the tree and start a worker with a fresh ResultTreeSearchEventArgs. The worker
 * thread raises Search or Sort; the handler fills NewNodes and sets the progress properties, each
 * change of which reaches progressSearch on the UI thread. On completion the new collection
 * replaces Nodes, the update ends and the wait cursor is cleared. A "no results" label is shown
 * whenever no update is running, ShowNoNodesText is true and Nodes is null or empty.
 */
using System;
using System.Windows.Forms;

namespace RENVATRA.Dialogs
{
	public partial class ResultTree : CustomTreeView2
	{
		/// <summary>
		/// Search and Sort are raised on the worker thread, so handlers should build results in the
		/// args rather than touch the tree.
		/// </summary>
		public event ResultTreeSearchEventHandler Search;
		public event ResultTreeSearchEventHandler Sort;
		public event EventHandler SearchFinished;

		private bool showNoNodesText = true;

		public ResultTree()
		{
			InitializeComponent();
		}

		public string NoNodesText
		{
			get
			{
				return labelNoResults.Text;
			}
			set
			{
				labelNoResults.Text = value;
			}
		}

		public bool ShowNoNodesText
		{
			get
			{
				return showNoNodesText;
			}
			set
			{
				showNoNodesText = value;
			}
		}

		/// <summary>
		/// A call made while a search is still running is ignored rather than queued.
		/// </summary>
		public void DoSearch()
		{
			if (!Created)
			{
				CreateControl();
			}
			if (bwSearch.IsBusy != true)
			{
				// Selection is cleared because the whole node collection is about to be replaced.
				SelectedNode = null;
				Application.UseWaitCursor = true;
				BeginUpdate();

				// The args copy the progress bar's current state here, so later setters report
				// only real changes.
				ResultTreeSearchEventArgs e = new ResultTreeSearchEventArgs(progressSearch, bwSearch);
				bwSearch.RunWorkerAsync(e);
			}
		}

		private void bwSearch_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			bwSearchDoWork(e);
		}

		private void bwSearchDoWork(System.ComponentModel.DoWorkEventArgs e)
		{
			try
			{
				// With no Search handler, or if the handler throws (the error is only logged),
				// e.Result stays null and completion leaves the tree with null Nodes, which shows
				// the no-results label.
				if (Search != null)
				{
					ResultTreeSearchEventArgs args = (ResultTreeSearchEventArgs)e.Argument;
					this.Search(this, args);
					e.Result = args.NewNodes;
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("ResultTree.DoWork: " + ex.Message);
				DebugLog.WriteLine(ex.StackTrace);
			}
		}

		private void bwSearch_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
		{
			// UserState is the args object itself, sent by its own ReportProgress.
			ResultTreeSearchEventArgs args = (ResultTreeSearchEventArgs)e.UserState;

			progressSearch.Minimum = args.Minimum;
			progressSearch.Maximum = args.Maximum;
			progressSearch.Value = args.Value;
			progressSearch.Visible = args.Visible;
		}

		private void bwSearch_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			progressSearch.Visible = false;
			// Replacing Nodes before EndUpdate means RefreshNoNodesText in EndUpdate sees the
			// final collection.
			this.Nodes = e.Result as INodeCollection;
			EndUpdate();
			Application.UseWaitCursor = false;
			if (this.SearchFinished != null)
			{
				this.SearchFinished(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Unlike DoSearch, this keeps the selection, does not force control creation and never
		/// raises SearchFinished.
		/// </summary>
		public void ReSort()
		{
			if (bwSort.IsBusy != true)
			{
				Application.UseWaitCursor = true;
				BeginUpdate();

				ResultTreeSearchEventArgs e = new ResultTreeSearchEventArgs(progressSearch, bwSort);
				bwSort.RunWorkerAsync(e);
			}
		}

		private void bwSort_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			bwSortDoWork(e);
		}

		private void bwSortDoWork(System.ComponentModel.DoWorkEventArgs e)
		{
			try
			{
				if (Sort != null)
				{
					ResultTreeSearchEventArgs args = (ResultTreeSearchEventArgs)e.Argument;
					this.Sort(this, args);
					e.Result = args.NewNodes;
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("ResultTree.DoWork: " + ex.Message);
				DebugLog.WriteLine(ex.StackTrace);
			}
		}

		private void bwSort_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
		{
			ResultTreeSearchEventArgs args = (ResultTreeSearchEventArgs)e.UserState;

			progressSearch.Minimum = args.Minimum;
			progressSearch.Maximum = args.Maximum;
			progressSearch.Value = args.Value;
			progressSearch.Visible = args.Visible;
		}

		private void bwSort_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			progressSearch.Visible = false;
			this.Nodes = e.Result as INodeCollection;
			EndUpdate();
			Application.UseWaitCursor = false;
		}

		protected override void OnNodeCollectionChanged(EventArgs e)
		{
			base.OnNodeCollectionChanged(e);
			RefreshNoNodesText();
		}

		protected override void OnNodesSet(EventArgs e)
		{
			base.OnNodesSet(e);
			RefreshNoNodesText();
		}

		public override void BeginUpdate(bool disableDuringUpdate)
		{
			base.BeginUpdate(disableDuringUpdate);
			RefreshNoNodesText();
		}

		public override void EndUpdate()
		{
			base.EndUpdate();
			RefreshNoNodesText();
		}

		/// <summary>
		/// Called from BeginUpdate, EndUpdate and both node-change overrides; the label may still
		/// be null if one of these runs before InitializeComponent creates it.
		/// </summary>
		private void RefreshNoNodesText()
		{
			if (labelNoResults != null)
			{
				// For example, an empty result stays hidden while DuringUpdate is true and appears
				// once EndUpdate runs.
				labelNoResults.Visible = !DuringUpdate && showNoNodesText && (Nodes == null || Nodes.Count == 0);
			}
		}

		protected override void OnWindowPosChanged(EventArgs e)
		{
			base.OnWindowPosChanged(e);
			if (this.progressSearch != null)
			{
				// Keeps a 10-pixel margin on each side to match the bar's X of 10; a client width
				// of 163 gives a bar 143 wide.
				this.progressSearch.Width = this.ClientSize.Width - 20;
			}
		}
	}
	/// <summary>
	/// Serves both as the event payload and as the progress sink a handler writes to from the
	/// worker thread.
	/// </summary>
	public sealed class ResultTreeSearchEventArgs : EventArgs, IProgress
	{
		private System.ComponentModel.BackgroundWorker worker;
		private INodeCollection nodes;
		private int minimum;
		private int maximum;
		private int value;
		private bool visible;

		/// <summary>
		/// NewNodes starts as an empty collection, so a handler that adds nothing yields an empty
		/// tree rather than null.
		/// </summary>
		public ResultTreeSearchEventArgs(IProgress progress, System.ComponentModel.BackgroundWorker worker)
		{
			this.minimum = progress.Minimum;
			this.maximum = progress.Maximum;
			this.value = progress.Value;
			this.visible = progress.Visible;
			this.worker = worker;
			nodes = new CustomNodeCollection();
		}
		public INodeCollection NewNodes
		{
			get
			{
				return nodes;
			}
			set
			{
				nodes = value;
			}
		}


		private void ReportProgress()
		{
			// The percentage argument is unused; receivers read the values from this instance.
			worker.ReportProgress(0, this);
		}
		#region IProgress Members
		/// <summary>
		/// Label is not supported, and UserCancelled always returns false, so these args give
		/// handlers no cancellation signal.
		/// </summary>
		string IProgress.Label
		{
			get{throw new Exception("The method or operation is not implemented.");}
			set{throw new Exception("The method or operation is not implemented.");}
		}

		public int Minimum
		{
			get
			{
				return this.minimum;
			}
			set
			{
				if (this.minimum != value)
				{
					this.minimum = value;
					ReportProgress();
				}
			}
		}

		public int Maximum
		{
			get
			{
				return this.maximum;
			}
			set
			{
				if (this.maximum != value)
				{
					this.maximum = value;
					ReportProgress();
				}
			}
		}

		public int Value
		{
			get
			{
				return this.value;
			}
			set
			{
				if (this.value != value)
				{
					this.value = value;
					ReportProgress();
				}
			}
		}

		public bool Visible
		{
			get
			{
				return this.visible;
			}
			set
			{
				if (this.visible != value)
				{
					this.visible = value;
					ReportProgress();
				}
			}
		}

		bool IProgress.UserCancelled
		{
			get{return false;}
		}

		#endregion
	}
}
