// Owner: ui-shell
using System;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Asks the user to send the report of his hymn uses (when reports are not sent
	/// automatically) and sends it (Preferences.SendReport).
	/// </summary>
	public class UsageReportWizard : LANROTOR.Dialogs.LANROTORWizardBase
	{
		private readonly Preferences preferences;

		public UsageReportWizard(Preferences preferences)
		{
			this.preferences = preferences;
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
		}
	}
}
