using System;
using System.Drawing;
using System.Windows.Forms;

namespace LANROTOR
{
	public sealed class SetupWizard2 : Dialogs.LANROTORWizardBase
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabPage tabLocations;
		private System.Windows.Forms.TabPage tabTimes;
		private System.Windows.Forms.TabPage tabFormat;
		private System.Windows.Forms.TabPage tabActivate;
		private System.Windows.Forms.TabPage tabFinish;
		private PageLocations pageLocations;
		private PageServiceTimes pageServiceTimes;
		private PageServiceFormat pageServiceFormat;
		private System.Windows.Forms.Label labelMessageComplete;
		private System.Windows.Forms.TabPage tabActivatePhone;
		private LANROTOR.Property_Pages.PageActivationOptions pageActivationOptions;
		private LANROTOR.Property_Pages.PageActivatePhone pageActivatePhone;
		private System.Windows.Forms.TabPage tabHymnLicenseEULA;
		private LANROTOR.Property_Pages.PageEULA pageEULA;

		Preferences preferences;
		bool skipActivation;
		bool activateSuccess;

		#region Windows Form Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupWizard2));
			this.tabLocations = new System.Windows.Forms.TabPage();
			this.pageLocations = new LANROTOR.PageLocations();
			this.tabTimes = new System.Windows.Forms.TabPage();
			this.pageServiceTimes = new LANROTOR.PageServiceTimes();
			this.tabFormat = new System.Windows.Forms.TabPage();
			this.pageServiceFormat = new LANROTOR.PageServiceFormat();
			this.tabActivate = new System.Windows.Forms.TabPage();
			this.pageActivationOptions = new LANROTOR.Property_Pages.PageActivationOptions();
			this.tabFinish = new System.Windows.Forms.TabPage();
			this.labelMessageComplete = new System.Windows.Forms.Label();
			this.tabActivatePhone = new System.Windows.Forms.TabPage();
			this.pageActivatePhone = new LANROTOR.Property_Pages.PageActivatePhone();
			this.tabHymnLicenseEULA = new System.Windows.Forms.TabPage();
			this.pageEULA = new LANROTOR.Property_Pages.PageEULA();
			((System.ComponentModel.ISupportInitialize)(this.pictureSpacer)).BeginInit();
			this.tabWizard.SuspendLayout();
			this.panelSpacer.SuspendLayout();
			this.panelWizardStepTitle.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureWizard)).BeginInit();
			this.tabLocations.SuspendLayout();
			this.tabTimes.SuspendLayout();
			this.tabFormat.SuspendLayout();
			this.tabActivate.SuspendLayout();
			this.tabFinish.SuspendLayout();
			this.tabActivatePhone.SuspendLayout();
			this.tabHymnLicenseEULA.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(609, 445);
			this.btnCancel.TabIndex = 12;
			// 
			// btnPrev
			// 
			this.btnPrev.Location = new System.Drawing.Point(447, 445);
			this.btnPrev.TabIndex = 6;
			// 
			// btnNext
			// 
			this.btnNext.Location = new System.Drawing.Point(528, 445);
			// 
			// pictureSpacer
			// 
			this.pictureSpacer.Size = new System.Drawing.Size(666, 4);
			// 
			// tabWizard
			// 
			this.tabWizard.Controls.Add(this.tabLocations);
			this.tabWizard.Controls.Add(this.tabTimes);
			this.tabWizard.Controls.Add(this.tabFormat);
			this.tabWizard.Controls.Add(this.tabActivate);
			this.tabWizard.Controls.Add(this.tabActivatePhone);
			this.tabWizard.Controls.Add(this.tabHymnLicenseEULA);
			this.tabWizard.Controls.Add(this.tabFinish);
			this.tabWizard.Size = new System.Drawing.Size(530, 390);
			this.tabWizard.SelectedIndexChanged += new System.EventHandler(this.tabWizard_SelectedIndexChanged);
			// 
			// panelSpacer
			// 
			this.panelSpacer.Location = new System.Drawing.Point(16, 428);
			this.panelSpacer.Size = new System.Drawing.Size(666, 16);
			// 
			// panelWizardStepTitle
			// 
			this.panelWizardStepTitle.Size = new System.Drawing.Size(530, 18);
			// 
			// labelTitle
			// 
			this.labelTitle.Size = new System.Drawing.Size(514, 20);
			// 
			// pictureWizard
			// 
			this.pictureWizard.Size = new System.Drawing.Size(136, 408);
			// 
			// tabLocations
			// 
			this.tabLocations.Controls.Add(this.pageLocations);
			this.tabLocations.Location = new System.Drawing.Point(4, 22);
			this.tabLocations.Name = "tabLocations";
			this.tabLocations.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			this.tabLocations.Size = new System.Drawing.Size(522, 364);
			this.tabLocations.TabIndex = 0;
			this.tabLocations.Text = "Locations";
			// 
			// pageLocations
			// 
			this.pageLocations.BackColor = System.Drawing.SystemColors.Control;
			this.pageLocations.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pageLocations.Location = new System.Drawing.Point(13, 3);
			this.pageLocations.Name = "pageLocations";
			this.pageLocations.Size = new System.Drawing.Size(506, 358);
			this.pageLocations.TabIndex = 1;
			this.pageLocations.DataValidated += new System.EventHandler(this.PropertyPageDataValidated);
			// 
			// tabTimes
			// 
			this.tabTimes.Controls.Add(this.pageServiceTimes);
			this.tabTimes.Location = new System.Drawing.Point(4, 22);
			this.tabTimes.Name = "tabTimes";
			this.tabTimes.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			this.tabTimes.Size = new System.Drawing.Size(510, 329);
			this.tabTimes.TabIndex = 1;
			this.tabTimes.Text = "Times";
			// 
			// pageServiceTimes
			// 
			this.pageServiceTimes.BackColor = System.Drawing.SystemColors.Control;
			this.pageServiceTimes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pageServiceTimes.Location = new System.Drawing.Point(13, 3);
			this.pageServiceTimes.Name = "pageServiceTimes";
			this.pageServiceTimes.Padding = new System.Windows.Forms.Padding(0, 42, 0, 0);
			this.pageServiceTimes.Size = new System.Drawing.Size(494, 323);
			this.pageServiceTimes.TabIndex = 1;
			this.pageServiceTimes.DataValidated += new System.EventHandler(this.PropertyPageDataValidated);
			// 
			// tabFormat
			// 
			this.tabFormat.Controls.Add(this.pageServiceFormat);
			this.tabFormat.Location = new System.Drawing.Point(4, 22);
			this.tabFormat.Name = "tabFormat";
			this.tabFormat.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			this.tabFormat.Size = new System.Drawing.Size(510, 329);
			this.tabFormat.TabIndex = 2;
			this.tabFormat.Text = "Format";
			// 
			// pageServiceFormat
			// 
			this.pageServiceFormat.BackColor = System.Drawing.SystemColors.Control;
			this.pageServiceFormat.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pageServiceFormat.Location = new System.Drawing.Point(13, 3);
			this.pageServiceFormat.Name = "pageServiceFormat";
			this.pageServiceFormat.Padding = new System.Windows.Forms.Padding(0, 42, 0, 0);
			this.pageServiceFormat.Size = new System.Drawing.Size(494, 323);
			this.pageServiceFormat.TabIndex = 1;
			this.pageServiceFormat.DataValidated += new System.EventHandler(this.PropertyPageDataValidated);
			// 
			// tabActivate
			// 
			this.tabActivate.Controls.Add(this.pageActivationOptions);
			this.tabActivate.Location = new System.Drawing.Point(4, 22);
			this.tabActivate.Name = "tabActivate";
			this.tabActivate.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			this.tabActivate.Size = new System.Drawing.Size(510, 329);
			this.tabActivate.TabIndex = 3;
			this.tabActivate.Text = "Activate";
			// 
			// pageActivationOptions
			// 
			this.pageActivationOptions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pageActivationOptions.Location = new System.Drawing.Point(13, 3);
			this.pageActivationOptions.Name = "pageActivationOptions";
			this.pageActivationOptions.Option = LANROTOR.Property_Pages.ActivationOption.Internet;
			this.pageActivationOptions.Size = new System.Drawing.Size(494, 323);
			this.pageActivationOptions.TabIndex = 0;
			this.pageActivationOptions.DataValidated += new System.EventHandler(this.PropertyPageDataValidated);
			// 
			// tabFinish
			// 
			this.tabFinish.Controls.Add(this.labelMessageComplete);
			this.tabFinish.Location = new System.Drawing.Point(4, 22);
			this.tabFinish.Margin = new System.Windows.Forms.Padding(0);
			this.tabFinish.Name = "tabFinish";
			this.tabFinish.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			this.tabFinish.Size = new System.Drawing.Size(510, 329);
			this.tabFinish.TabIndex = 5;
			this.tabFinish.Text = "Finish";
			// 
			// labelMessageComplete
			// 
			this.labelMessageComplete.Dock = System.Windows.Forms.DockStyle.Left;
			this.labelMessageComplete.Location = new System.Drawing.Point(13, 3);
			this.labelMessageComplete.Name = "labelMessageComplete";
			this.labelMessageComplete.Size = new System.Drawing.Size(402, 323);
			this.labelMessageComplete.TabIndex = 1;
			this.labelMessageComplete.Text = "Congratulations!  You have successfully activated Lutheran Service Builder.";
			// 
			// tabActivatePhone
			// 
			this.tabActivatePhone.Controls.Add(this.pageActivatePhone);
			this.tabActivatePhone.Location = new System.Drawing.Point(4, 22);
			this.tabActivatePhone.Name = "tabActivatePhone";
			this.tabActivatePhone.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			this.tabActivatePhone.Size = new System.Drawing.Size(522, 364);
			this.tabActivatePhone.TabIndex = 6;
			this.tabActivatePhone.Text = "Activate Phone";
			// 
			// pageActivatePhone
			// 
			this.pageActivatePhone.CustomerNumber = "";
			this.pageActivatePhone.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pageActivatePhone.HymnLicenseCode = "";
			this.pageActivatePhone.HymnLicenseNumber = "";
			this.pageActivatePhone.LiturgyLicenseCode = "";
			this.pageActivatePhone.LiturgyLicenseNumber = "";
			this.pageActivatePhone.Location = new System.Drawing.Point(13, 3);
			this.pageActivatePhone.Name = "pageActivatePhone";
			this.pageActivatePhone.Size = new System.Drawing.Size(506, 358);
			this.pageActivatePhone.TabIndex = 0;
			this.pageActivatePhone.DataValidated += new System.EventHandler(this.PropertyPageDataValidated);
			// 
			// tabHymnLicenseEULA
			// 
			this.tabHymnLicenseEULA.Controls.Add(this.pageEULA);
			this.tabHymnLicenseEULA.Location = new System.Drawing.Point(4, 22);
			this.tabHymnLicenseEULA.Name = "tabHymnLicenseEULA";
			this.tabHymnLicenseEULA.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			this.tabHymnLicenseEULA.Size = new System.Drawing.Size(522, 364);
			this.tabHymnLicenseEULA.TabIndex = 7;
			this.tabHymnLicenseEULA.Text = "EULA";
			// 
			// pageEULA
			// 
			this.pageEULA.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pageEULA.Location = new System.Drawing.Point(13, 3);
			this.pageEULA.Name = "pageEULA";
			this.pageEULA.Size = new System.Drawing.Size(506, 358);
			this.pageEULA.TabIndex = 0;
			this.pageEULA.DataValidated += new System.EventHandler(this.PropertyPageDataValidated);
			// 
			// SetupWizard2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(694, 480);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(702, 490);
			this.Name = "SetupWizard2";
			this.Text = "Lutheran Service Builder - Setup Wizard";
			((System.ComponentModel.ISupportInitialize)(this.pictureSpacer)).EndInit();
			this.tabWizard.ResumeLayout(false);
			this.panelSpacer.ResumeLayout(false);
			this.panelWizardStepTitle.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureWizard)).EndInit();
			this.tabLocations.ResumeLayout(false);
			this.tabTimes.ResumeLayout(false);
			this.tabFormat.ResumeLayout(false);
			this.tabActivate.ResumeLayout(false);
			this.tabFinish.ResumeLayout(false);
			this.tabActivatePhone.ResumeLayout(false);
			this.tabHymnLicenseEULA.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Constructor, Destructor

		public SetupWizard2(Preferences preferences)
		{
			this.preferences = preferences;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			skipActivation = !this.preferences.RequiresActivation;
			InitializeTab(0);
		}
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			BringToFront();
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			this.preferences.Revert();
		}

		private bool ValidateAndSave()
		{
			switch (tabWizard.SelectedIndex)
			{
				case 4:		// activate phone screen
					return this.pageActivatePhone.Save();
				case 5:		// eula
					if (!this.pageEULA.Accept)
					{
						this.preferences.HymnLicenseNumber = "";
					}
					break;
			}
			return true;
		}

		private void InitializeTab(int index)
		{
			switch (index)
			{
				case 0:		// locations
					labelTitle.Text = "Enter Locations";
					pageLocations.Initialize(preferences);
					btnPrev.Enabled = false;
					btnNext.Enabled = pageLocations.IsValid;
					FinishOnNext = false;
					break;
				case 1:		// services
					labelTitle.Text = "Specify Default Service Times";
					pageServiceTimes.Initialize(preferences);
					btnPrev.Enabled = true;
					btnNext.Enabled = pageServiceTimes.IsValid;
					FinishOnNext = false;
					break;
				case 2:		// servicesheet formatting
					labelTitle.Text = "Output Format Options";
					pageServiceFormat.Initialize(preferences);
					btnPrev.Enabled = true;
					btnNext.Enabled = true;
					FinishOnNext = false;
					break;
				case 3:		// activate
					labelTitle.Text = "Activate Congregational Edition";
					pageActivationOptions.Initialize(preferences);
					btnPrev.Enabled = true;
					btnNext.Enabled = pageActivationOptions.IsValid;
					FinishOnNext = false;
					break;
				case 4:		// activate phone screen
					labelTitle.Text = "Activate Congregational Edition";
					pageActivatePhone.Initialize(preferences);
					btnPrev.Enabled = true;
					btnNext.Enabled = pageActivatePhone.IsValid;
					FinishOnNext = false;
					break;
				case 5:		// eula
					labelTitle.Text = "HymnLicense.NET End-User License Agreement";
					pageEULA.Initialize(Globals.InstallPath + "hymneula.txt");
					btnPrev.Enabled = true;
					btnNext.Enabled = pageEULA.IsValid;
					FinishOnNext = false;
					break;
				case 6:		// activate complete
					labelTitle.Text = "Setup Complete!";
					btnPrev.Enabled = true;
					btnNext.Enabled = true;
					FinishOnNext = true;
					break;
			}
		}

		private void tabWizard_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			InitializeTab(tabWizard.SelectedIndex);
		}

		protected override void OnPrev()
		{
			int i = tabWizard.SelectedIndex;
			i--;
			if (i == 5 && skipActivation)
			{	// skip activation screen
				i = 2;
			}
			if (i == 5)		// eula
			{
				if (!this.activateSuccess || !preferences.OwnsHymnLicense)
				{
					i = 4;	// skip back to activate phone screen if it's activated via the internet.
				}
			}
			if (i == 4 && this.pageActivationOptions.Option != LANROTOR.Property_Pages.ActivationOption.Phone)
			{	// skip phone activation screen
				i = 3;

			}
			tabWizard.SelectedIndex = i;
		}

		protected override void OnNext()
		{
			if (!ValidateAndSave())
			{
				return;
			}
			int i = tabWizard.SelectedIndex;
			i++;
			if (skipActivation && i == 3)
			{	// skip activation screen
				i = 6;
			}
			if (i == 4 && this.pageActivationOptions.Option != LANROTOR.Property_Pages.ActivationOption.Phone)
			{	// no need to activate over the phone
				i = 5;
			}
			if (i == 5)		// try ye online
			{
				activateSuccess = this.DoActivate();
			}
			if (i == 5)		// eula
			{
				if (!this.activateSuccess || !preferences.OwnsHymnLicense)
				{
					i = 6;	// show finish page if it's activated via the internet and hymnlicense.net doesn't apply
				}

			}
			tabWizard.SelectedIndex = i;
		}

		protected override void OnFinish()
		{
			preferences.Save();
		}

		private void PropertyPageDataValidated(object sender, EventArgs e)
		{
			switch (tabWizard.SelectedIndex)
			{
				case 0:
					btnNext.Enabled = pageLocations.IsValid;
					break;
				case 1:
					btnNext.Enabled = pageServiceTimes.IsValid;
					break;
				case 3:
					btnNext.Enabled = pageActivationOptions.IsValid;
					break;
				case 4:
					btnNext.Enabled = pageActivatePhone.IsValid;
					break;
				case 5:
					btnNext.Enabled = pageEULA.IsValid;
					break;
			}
		}

		private bool DoActivate()
		{
			switch (this.pageActivationOptions.Option)
			{
				case LANROTOR.Property_Pages.ActivationOption.Internet:
					if (this.preferences.ActivateInternet(false, true))
					{
						labelMessageComplete.Text = "Lutheran Service Builder has been successfully activated!";
						return true;
					}
					else
					{
						labelMessageComplete.Text = "Lutheran Service Builder could not be activated at this time. Click the \"Previous\" button to try again or select \"Activate Lutheran Service Builder...\" in the \"Tools\" menu to activate at another time.";
					}
					break;
				case LANROTOR.Property_Pages.ActivationOption.Phone:
					labelMessageComplete.Text = "Lutheran Service Builder has been successfully activated!";
					return true;
				case LANROTOR.Property_Pages.ActivationOption.Later:
					labelMessageComplete.Text = "You have chosen not to activate Lutheran Service Builder - Congregational Edition. Some features will be disabled until you do. Select \"Activate Lutheran Service Builder...\" in the \"Tools\" menu to activate Lutheran Service Builder later.";
					break;
				case LANROTOR.Property_Pages.ActivationOption.Unneccessary:
					labelMessageComplete.Text = "You have finished setting up Lutheran Service Builder!";
					break;
			}
			return false;
		}
	}
}
