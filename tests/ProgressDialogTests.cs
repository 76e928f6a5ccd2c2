using System;
using System.Threading;
using System.Windows.Forms;
using RENVATRA;
using Xunit;

namespace Tests
{
	// Loading, updating and converting data run as ProgressDialog work.
	[Collection("Windows")]
	public class ProgressDialogTests
	{
		[Fact]
		public void TheWorkersResultComesBackItsExceptionComesOutAndCancelStopsIt()
		{
			using (ProgressDialog dialog = new ProgressDialog(false))
			{
				int thread = Thread.CurrentThread.ManagedThreadId;
				dialog.DoWork += delegate(object sender, ProgressedMethodArgs e)
				{
					e.Maximum = 2;
					e.Value = 2;
					// Comparing thread ids proves DoWork ran off the thread that showed the
					// dialog.
					e.Result = (string)e.Argument + (Thread.CurrentThread.ManagedThreadId != thread ? " on a worker" : "");
				};
				Assert.Equal(DialogResult.OK, dialog.ShowDialog("modified"));
				Assert.Equal("modified on a worker", dialog.Result);
			}
			using (ProgressDialog dialog = new ProgressDialog(true))
			{
				dialog.DoWork += delegate { throw new InvalidOperationException("table locked"); };
				// The worker's exception comes out of ShowDialog with its type and message kept.
				Assert.Equal("table locked", Assert.Throws<InvalidOperationException>(() => dialog.ShowDialog()).Message);
			}
			using (ProgressDialog dialog = new ProgressDialog(true))
			{
				dialog.DoWork += delegate(object sender, ProgressedMethodArgs e)
				{
					while (!e.UserCancelled) Thread.Sleep(10);
				};
				// Closing the dialog as soon as it is shown counts as a cancel. The worker sees
				// UserCancelled and ends; without this its loop would never stop.
				dialog.Shown += delegate { dialog.Close(); };
				Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
			}
		}
	}
}
