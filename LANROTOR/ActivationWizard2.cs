using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LANROTOR.Property_Pages;
using LANROTOR.Dialogs;

namespace LANROTOR
{
	public sealed class ActivationWizard2 : LANROTORWizardBase {
		private Preferences preferences;

		private TabPage tabActivate;
		private TabPage tabPhone;
		private TabPage tabFinish;
		private PageActivationOptions pageActivationOptions;
		private PageActivatePhone pageActivatePhone;
		private System.Windows.Forms.Label labelMessageComplete;
		private TabPage tabEULA;
		private PageEULA pageEULA;

		private bool activateSuccess;

		private System.ComponentModel.IContainer components = null;
         
		public ActivationWizard2(Preferences preferences, bool renewOnly) {
			this.preferences = preferences;
			this.InitializeComponent();
			
			this.InitializeTab(0);
			
			// Renewal is set after InitializeTab(0) has already run Initialize on the options
			// page.
			pageActivationOptions.Renewal = renewOnly;
			if (renewOnly) {
				// Renewal-specific info
				this.Text = "Lutheran Service Builder - Verify Subscriptions Wizard";
			}
        }

		/// <summary>
		/// This always returns true, so OnNext never stops here.
		/// </summary>
		private bool ValidateAndSave() {
			switch (tabWizard.SelectedIndex) {
				case 1: // Phone Activation
					return pageActivatePhone.Save();
				case 2: // Final Agreement
					// Declining the agreement clears the hymn licence number, while activation
					// still counts as done.
					if (!pageEULA.Accept) {
						preferences.HymnLicenseNumber = "";
					}
					break;
			}
			return true;
		}

		private void InitializeTab(int index) {
			switch (index) {
				case 0: // Activation Options
					labelTitle.Text = "Activate Congregational Edition";
					pageActivationOptions.Initialize(preferences);

					btnPrev.Enabled = false;
					btnNext.Enabled = pageActivationOptions.IsValid;

					FinishOnNext = false;
					break;
				case 1: // Phone Activation Page
					labelTitle.Text = "Activate Congregational Edition";
					pageActivatePhone.Initialize(preferences);

					btnPrev.Enabled = true;
					btnNext.Enabled = pageActivatePhone.IsValid;

					FinishOnNext = false;
					break;
				case 2: // Agreement
					labelTitle.Text = "HymnLicense.NET End-User License Agreement";
					pageEULA.Initialize(Globals.InstallPath + "hymneula.txt");

					btnPrev.Enabled = true;
					btnNext.Enabled = pageEULA.IsValid;

					FinishOnNext = false;
					break;
				case 3: // Complete!
					labelTitle.Text = "Setup Complete!";

					btnPrev.Enabled = true;
					btnNext.Enabled = true;

					FinishOnNext = true;
					break;
			}
		}

		private new void tabWizard_SelectedIndexChanged(object sender, EventArgs e) {
			InitializeTab(tabWizard.SelectedIndex);
		}

		/// <summary>
		/// Going back mirrors the forward skips. From the finish page it returns to the EULA only
		/// if that page was shown, and it passes over the phone page unless phone activation was
		/// chosen.
		/// </summary>
		protected override void OnPrev() {
			int nextIndex = tabWizard.SelectedIndex - 1;
			if (nextIndex == 2) {
				if (!activateSuccess || !preferences.OwnsHymnLicense) {
					nextIndex = 1;
				}
			}
			if (nextIndex == 1 && pageActivationOptions.Option != ActivationOption.Phone) {
				nextIndex = 0;
			}
			tabWizard.SelectedIndex = nextIndex;
		}

		protected override void OnNext() {
			if (!ValidateAndSave()) {
				return;
			}
			// Tab order in tabWizard is 0 Activate, 1 Phone, 2 EULA, 3 Finish. Any non-phone
			// choice skips index 1, so 0 goes to 2.
			int nextIndex = tabWizard.SelectedIndex + 1;
			if (nextIndex == 1 && pageActivationOptions.Option != ActivationOption.Phone) {
				nextIndex = 2;
			}
			// Activation runs once, on the step that leaves the option or phone page. DoActivate
			// also sets the finish message, so it must run before the finish tab is shown.
			if (nextIndex == 2) {
				activateSuccess = DoActivate();
			}
			// The EULA page appears only after a successful activation by a user who owns a hymn
			// licence. Otherwise the wizard jumps from 1 to 3 and the agreement is never shown.
			if (nextIndex == 2) {
				if (!activateSuccess || !preferences.OwnsHymnLicense) {
					nextIndex = 3;
				}
			}
			tabWizard.SelectedIndex = nextIndex;
		}

		/// <summary>
		/// Preferences are saved only here. Leaving the wizard any other way discards the changes
		/// made in memory.
		/// </summary>
		protected override void OnFinish() {
			preferences.Save();
		}

		/// <summary>
		/// The Next button follows only the page now showing. Validation events from hidden pages
		/// are ignored.
		/// </summary>
		private void PropertyPageDataValidated(object sender, EventArgs e) {
			switch (tabWizard.SelectedIndex) {
				case 0:
					btnNext.Enabled = pageActivationOptions.IsValid;
					break;
				case 1:
					btnNext.Enabled = pageActivatePhone.IsValid;
					break;
				case 2:
					btnNext.Enabled = pageEULA.IsValid;
					break;
			}
		}

		/// <summary>
		/// This returns whether the wizard counts as activated. Later and Unneccessary return
		/// false, so the EULA page is skipped for them. Cancel returns true but clears both licence
		/// numbers.
		/// </summary>
		private bool DoActivate() {
			switch (pageActivationOptions.Option) {
				case ActivationOption.Internet:
					if (preferences.ActivateInternet(false, true)) {
						labelMessageComplete.Text =
							"Lutheran Service Builder has been successfully activated!";
					} else {
						labelMessageComplete.Text =
							"Lutheran Service Builder could not be activated at this time. Click the "
							+ "\"Previous\" button to try activating by phone or select "
							+ "\"Activate Lutheran Service Builder...\" in the \"Tools\" menu to "
							+ "activate at another time.";
						// A failed Internet attempt leaves a message pointing the user to the
						// Previous button, so they can choose phone activation.
						return false;
					}
					return true;
				case ActivationOption.Cancel:
					preferences.HymnLicenseNumber = "";
					preferences.LiturgyLicenseNumber = "";
					labelMessageComplete.Text =
						"You will not be reminded to verify these subscriptions.";
					return true;
				case ActivationOption.Phone:
					labelMessageComplete.Text =
						"Lutheran Service Builder has been successfully activated!";
					return true;
				case ActivationOption.Later:
					labelMessageComplete.Text =
						"You have chosen not to activate Lutheran Service Builder - Congregational Edition. "
						+ "Some features will be disabled until you do. Select "
						+ "\"Activate Lutheran Service Builder...\" in the "
						+ "\"Tools\" menu to activate Lutheran Service Builder later.";
					break;
				case ActivationOption.Unneccessary:
					labelMessageComplete.Text = ""
						+ "You have finished setting up Lutheran Service Builder!";
					break;
			}
			return false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent() {
			this.tabActivate = new System.Windows.Forms.TabPage();
			this.tabPhone = new System.Windows.Forms.TabPage();
			this.tabFinish = new System.Windows.Forms.TabPage();
			this.labelMessageComplete = new System.Windows.Forms.Label();
			this.pageActivationOptions = new LANROTOR.Property_Pages.PageActivationOptions();
			this.pageActivatePhone = new LANROTOR.Property_Pages.PageActivatePhone();
			this.tabEULA = new System.Windows.Forms.TabPage();
			this.pageEULA = new LANROTOR.Property_Pages.PageEULA();
			((System.ComponentModel.ISupportInitialize)(this.pictureSpacer)).BeginInit();
			this.tabWizard.SuspendLayout();
			this.panelSpacer.SuspendLayout();
			this.panelWizardStepTitle.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureWizard)).BeginInit();
			this.tabActivate.SuspendLayout();
			this.tabPhone.SuspendLayout();
			this.tabFinish.SuspendLayout();
			this.tabEULA.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(515, 410);
			// 
			// btnPrev
			// 
			this.btnPrev.Location = new System.Drawing.Point(353, 410);
			// 
			// btnNext
			// 
			this.btnNext.Location = new System.Drawing.Point(434, 410);
			// 
			// pictureSpacer
			// 
			this.pictureSpacer.Size = new System.Drawing.Size(572, 4);
			// 
			// tabWizard
			// 
			this.tabWizard.Controls.Add(this.tabActivate);
			this.tabWizard.Controls.Add(this.tabPhone);
			this.tabWizard.Controls.Add(this.tabEULA);
			this.tabWizard.Controls.Add(this.tabFinish);
			this.tabWizard.Size = new System.Drawing.Size(436, 355);
			this.tabWizard.SelectedIndexChanged += new System.EventHandler(this.tabWizard_SelectedIndexChanged);
			// 
			// panelSpacer
			// 
			this.panelSpacer.Size = new System.Drawing.Size(572, 16);
			// 
			// panelWizardStepTitle
			// 
			this.panelWizardStepTitle.Size = new System.Drawing.Size(436, 18);
			// 
			// labelTitle
			// 
			this.labelTitle.Size = new System.Drawing.Size(420, 20);
			// 
			// tabActivate
			// 
			this.tabActivate.Controls.Add(this.pageActivationOptions);
			this.tabActivate.Location = new System.Drawing.Point(4, 22);
			this.tabActivate.Name = "tabActivate";
			this.tabActivate.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			this.tabActivate.Size = new System.Drawing.Size(428, 329);
			this.tabActivate.TabIndex = 0;
			this.tabActivate.Text = "Activate";
			// 
			// tabPhone
			// 
			this.tabPhone.Controls.Add(this.pageActivatePhone);
			this.tabPhone.Location = new System.Drawing.Point(4, 22);
			this.tabPhone.Name = "tabPhone";
			this.tabPhone.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			this.tabPhone.Size = new System.Drawing.Size(428, 329);
			this.tabPhone.TabIndex = 1;
			this.tabPhone.Text = "Phone";
			// 
			// tabFinish
			// 
			this.tabFinish.Controls.Add(this.labelMessageComplete);
			this.tabFinish.Location = new System.Drawing.Point(4, 22);
			this.tabFinish.Name = "tabFinish";
			this.tabFinish.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			this.tabFinish.Size = new System.Drawing.Size(428, 329);
			this.tabFinish.TabIndex = 2;
			this.tabFinish.Text = "Finish";
			// 
			// labelMessageComplete
			// 
			this.labelMessageComplete.Dock = System.Windows.Forms.DockStyle.Left;
			this.labelMessageComplete.Location = new System.Drawing.Point(13, 3);
			this.labelMessageComplete.Name = "labelMessageComplete";
			this.labelMessageComplete.Size = new System.Drawing.Size(402, 323);
			this.labelMessageComplete.TabIndex = 2;
			this.labelMessageComplete.Text = "Congratulations!  You have successfully activated Lutheran Service Builder.";
			// 
			// pageActivationOptions
			// 
			this.pageActivationOptions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pageActivationOptions.Location = new System.Drawing.Point(13, 3);
			this.pageActivationOptions.Name = "pageActivationOptions";
			this.pageActivationOptions.Option = LANROTOR.Property_Pages.ActivationOption.Unknown;
			this.pageActivationOptions.Size = new System.Drawing.Size(412, 323);
			this.pageActivationOptions.TabIndex = 1;
			this.pageActivationOptions.DataValidated += new System.EventHandler(this.PropertyPageDataValidated);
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
			this.pageActivatePhone.Size = new System.Drawing.Size(412, 323);
			this.pageActivatePhone.TabIndex = 0;
			this.pageActivatePhone.DataValidated += new System.EventHandler(this.PropertyPageDataValidated);
			// 
			// tabEULA
			// 
			this.tabEULA.Controls.Add(this.pageEULA);
			this.tabEULA.Location = new System.Drawing.Point(4, 22);
			this.tabEULA.Name = "tabEULA";
			this.tabEULA.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			this.tabEULA.Size = new System.Drawing.Size(428, 329);
			this.tabEULA.TabIndex = 3;
			this.tabEULA.Text = "EULA";
			// 
			// pageEULA
			// 
			this.pageEULA.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pageEULA.Location = new System.Drawing.Point(13, 3);
			this.pageEULA.Name = "pageEULA";
			this.pageEULA.Size = new System.Drawing.Size(412, 323);
			this.pageEULA.TabIndex = 0;
			this.pageEULA.DataValidated += new System.EventHandler(this.PropertyPageDataValidated);
			// 
			// ActivationWizard2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(600, 445);
			this.Name = "ActivationWizard2";
			this.Text = "Lutheran Service Builder - Activation Wizard";
			((System.ComponentModel.ISupportInitialize)(this.pictureSpacer)).EndInit();
			this.tabWizard.ResumeLayout(false);
			this.panelSpacer.ResumeLayout(false);
			this.panelWizardStepTitle.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureWizard)).EndInit();
			this.tabActivate.ResumeLayout(false);
			this.tabPhone.ResumeLayout(false);
			this.tabFinish.ResumeLayout(false);
			this.tabEULA.ResumeLayout(false);
			this.ResumeLayout(false);
        }
		#endregion
		
	}
}
