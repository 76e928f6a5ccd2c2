using System.Windows.Forms;
using RENVATRA.Dialogs;
using Xunit;

namespace Tests
{
	// The setup, activation, backup and hymn wizards step through their pages on WizardBase.
	[Collection("Windows")]
	public class WizardTests
	{
		sealed class TwoPages : WizardBase
		{
			public int finished;
			public string[] script;
			public System.Collections.Generic.List<int> pages = new System.Collections.Generic.List<int>();

			public TwoPages(params string[] script)
			{
				tabWizard.TabPages.Add("One");
				tabWizard.TabPages.Add("Two");
				this.script = script;
				// The steps run from Shown so that ShowDialog is already modal when they click,
				// and it returns once finish or cancel closes the form.
				Shown += delegate
				{
					foreach (string step in script)
					{
						// FinishOnNext is set just before this click, so only the last step
						// finishes.
						if (step == "finish") FinishOnNext = true;
						Button button = step == "back" ? btnPrev : step == "cancel" ? btnCancel : btnNext;
						button.PerformClick();
						pages.Add(tabWizard.SelectedIndex);
					}
				};
			}

			public string NextText { get { return btnNext.Text; } }

			protected override void OnFinish()
			{
				finished++;
			}
		}

		[Fact]
		public void NextAndBackMovePagesFinishClosesWithOkCancelWithCancel()
		{
			using (TwoPages wizard = new TwoPages("next", "next", "back", "next", "finish"))
			{
				Assert.Equal(DialogResult.OK, wizard.ShowDialog());
				// The second next stays on page 1 because there is no third page, and it does not
				// finish without FinishOnNext.
				Assert.Equal(new[] { 1, 1, 0, 1, 1 }, wizard.pages.ToArray());
				Assert.Equal(1, wizard.finished);
				Assert.Equal("Finish", wizard.NextText);
			}
			using (TwoPages wizard = new TwoPages("next", "cancel"))
			{
				Assert.Equal(DialogResult.Cancel, wizard.ShowDialog());
				Assert.Equal(0, wizard.finished);
			}
		}
	}
}
