// Owner: ui-shell
using System;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Asks the user to send the report of his hymn uses (when reports are not sent
	/// automatically) and sends it (Preferences.SendReport); he may also choose to have later
	/// reports sent automatically.
	/// </summary>
	public class UsageReportWizard : LANROTOR.Dialogs.LANROTORWizardBase
	{
		private readonly Preferences preferences;
		private System.Windows.Forms.TabPage tabReport;
		private System.Windows.Forms.Label labelReport;
		private System.Windows.Forms.CheckBox checkAutoReports;

		public UsageReportWizard(Preferences preferences)
		{
			this.preferences = preferences;
			this.InitializeComponent();
			this.labelTitle.Text = "Report Copyright Usage";
			// The count is read once here, so uses recorded while the wizard is open are not in
			// the text.
			this.labelReport.Text = string.Format("Lutheran Service Builder has recorded {0} use(s) of copyrighted hymns that have not been reported yet. Your hymn license requires that these uses be reported.\r\n\r\nClick \"Finish\" to send the report now over the internet, or \"Cancel\" to send it another time.", preferences.ReportQueue.Unreported.Count);
			this.checkAutoReports.Checked = preferences.AutoReports;
			// Single-page wizard: Prev stays off and Next finishes at once.
			this.btnPrev.Enabled = false;
			this.FinishOnNext = true;
		}

		private void InitializeComponent()
		{
			this.tabReport = new System.Windows.Forms.TabPage();
			this.labelReport = new System.Windows.Forms.Label();
			this.checkAutoReports = new System.Windows.Forms.CheckBox();
			this.tabWizard.SuspendLayout();
			this.tabReport.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabWizard
			// 
			this.tabWizard.Controls.Add(this.tabReport);
			// 
			// tabReport
			// 
			this.tabReport.Controls.Add(this.checkAutoReports);
			this.tabReport.Controls.Add(this.labelReport);
			this.tabReport.Name = "tabReport";
			this.tabReport.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			this.tabReport.TabIndex = 0;
			this.tabReport.Text = "Report";
			// 
			// labelReport
			// 
			this.labelReport.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelReport.Name = "labelReport";
			this.labelReport.Size = new System.Drawing.Size(460, 120);
			this.labelReport.TabIndex = 0;
			// 
			// checkAutoReports
			// 
			this.checkAutoReports.Location = new System.Drawing.Point(13, 132);
			this.checkAutoReports.Name = "checkAutoReports";
			this.checkAutoReports.Size = new System.Drawing.Size(440, 21);
			this.checkAutoReports.TabIndex = 1;
			this.checkAutoReports.Text = "Send reports automatically from now on.";
			// 
			// UsageReportWizard
			// 
			this.Name = "UsageReportWizard";
			this.Text = "Lutheran Service Builder - Usage Report Wizard";
			this.tabReport.ResumeLayout(false);
			this.tabWizard.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		protected override void OnFinish()
		{
			// Preferences are written only when the choice changed; the report is sent either way.
			if(this.checkAutoReports.Checked != this.preferences.AutoReports)
			{
				this.preferences.AutoReports = this.checkAutoReports.Checked;
				this.preferences.Save();
			}
			this.preferences.SendReport();
		}
	}
}
