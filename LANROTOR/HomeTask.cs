/*
 * Builds the home task pane: five hand-cursor buttons that send the user to planning, searching,
 * editing, importing or preferences, and a side label listing activation and subscription
 * warnings. The constructor lays out the buttons and subscribes to preference changes. Init fills
 * the warning label from the preferences each time it runs and then defers to the base Init.
 * Button handlers switch the application's taskbar to another task set, call the application's
 * import, or open a modal preferences dialog. When unlock keys change while the pane is visible,
 * Init runs again so the warnings stay current.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

using RENVATRA;
using LANROTOR.Tasks;

namespace LANROTOR
{
    public sealed partial class HomeTask : LANROTOR.PlanServiceTaskBase
    {
        /// <summary>
        /// Kept so the click handlers can reach the taskbar, the task sets and ImportService after
        /// construction.
        /// </summary>
        private TheApp app;

        public HomeTask(TheApp theApp) : base(theApp)
        {
            this.app = theApp;

            this.InitializeComponent();
            
            preferences.PreferenceChanged += preferences_PreferenceChanged;

            // top is passed as the X coordinate and left as the Y coordinate, so the buttons stack
            // vertically at x = 36, starting at y = 64 and stepping by 56: the five sit at y 64,
            // 120, 176, 232 and 288.
            int top = 36;
            int left = 64;
            int space = 56;

            OfficeButton office;
            // Button images are loaded as resources from the assembly that holds HomeTask.
            Assembly assembly = Assembly.GetAssembly(typeof(HomeTask));

            office = new OfficeButton();
            office.Location = new System.Drawing.Point(top, left);
            office.Image = RENVATRA.Utilities.FromResource(assembly, "LANROTOR.Artwork.[44] plan service.tiff");
            office.Text = "Create/Edit a service";
            office.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            office.Cursor = Cursors.Hand;
            office.Click += new EventHandler(PlanService);
            //- allow button to automatically resize to accomodate text longer than the designer will allow.
            office.AutoSize(48);
            this.panelFill.Controls.Add(office);

            office = new OfficeButton();
            // left += space advances before the point is built, so this second button lands at y =
            // 120.
            office.Location = new System.Drawing.Point(top, left += space);
            office.Image = RENVATRA.Utilities.FromResource(assembly, "LANROTOR.Artwork.[44] search.tiff");
            office.Text = "Find a single worship resource";
            office.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            office.Cursor = Cursors.Hand;
            office.Click += new EventHandler(Search);
            //- allow button to automatically resize to accomodate text longer than the designer will allow.
            office.AutoSize(48);  
            this.panelFill.Controls.Add(office);

            office = new OfficeButton();
            office.Location = new System.Drawing.Point(top, left += space);
            office.Image = RENVATRA.Utilities.FromResource(assembly, "LANROTOR.Artwork.[44] edit.tiff");
            office.Text = "Add/Edit my own worship resources";
            office.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            office.Cursor = Cursors.Hand;
            office.Click += new EventHandler(Edit);
            //- allow button to automatically resize to accomodate text longer than the designer will allow.
            office.AutoSize(48);
            this.panelFill.Controls.Add(office);

            office = new OfficeButton();
            office.Location = new System.Drawing.Point(top, left += space);
            office.Image = RENVATRA.Utilities.FromResource(assembly, "LANROTOR.Artwork.[44] load.tiff");
            office.Text = "Import an LANROTOR service from another user";
            office.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            office.Cursor = Cursors.Hand;
            office.Click += new EventHandler(ImportService);
            //- allow button to automatically resize to accomodate text longer than the designer will allow.
            office.AutoSize(48);
            this.panelFill.Controls.Add(office);

            office = new OfficeButton();
            office.Location = new System.Drawing.Point(top, left += space);
            office.Image = RENVATRA.Utilities.FromResource(assembly, "LANROTOR.Artwork.[44] preferences.tiff");
            office.Text = "Change my preferences";
            office.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            office.Cursor = Cursors.Hand;
            office.Click += new EventHandler(Options);
            //- allow button to automatically resize to accomodate text longer than the designer will allow.
            office.AutoSize(48);
            this.panelFill.Controls.Add(office);
        }

        /// <summary>
        /// Describes the taskbar icon for this pane: width 60, a viewerOffset of -4, normal and
        /// hover images taken from resources, no disabled image, and the tooltip text.
        /// </summary>
        public override TaskIcon GetTaskIcon()
        {
            TaskIcon icon = new TaskIcon(this);
            icon.width = 60;
            icon.viewerOffset = -4;
            icon.disabledImage = null;
            icon.mouseOutImage = RENVATRA.Utilities.FromResource(this.assembly, "LANROTOR.Artwork.[task_out] home.tiff");
            icon.mouseOverImage = RENVATRA.Utilities.FromResource(this.assembly, "LANROTOR.Artwork.[task_over] home.tiff");
            icon.isMouseOver = false;
            icon.tooltip = "Home";

            return icon;
        }


        #region Helper functions

        protected override bool Init()
        {
            // Cleared first because the warnings below are appended with +=; without this a
            // repeated Init would show each message twice.
            labelWarning.Text = "";

            LANROTOR.UnlockServices.LANROTOREdition edition = preferences.Edition;

            // A zero edition gets only the activation notice; the license checks below run for any
            // non-zero edition other than Teacher.
            if (edition == 0)
                labelWarning.Text +=
                    "Lutheran Service Builder has not yet been activated. Until you have activated the Builder, some features will not be available. Click \"Activate Lutheran Service Builder...\" in the \"Tools\" menu to activate now.\r\n\r\n";
            else if ( edition != UnlockServices.LANROTOREdition.Teacher )
            {
                if ( preferences.OwnsLiturgyLicense )
                {
                    DateTime expiration = preferences.LiturgyLicenseExpiration;
                    // A license counts as expired only one month after its expiration date: one
                    // that expired two weeks ago adds nothing, while one that expired six weeks
                    // ago adds the warning.
                    if ( expiration.AddMonths(1) < DateTime.Now )
                        labelWarning.Text += "Your subscription to the Annual Support and Liturgy License has expired. Either you have cancelled your subscription or Lutheran Service Builder has not yet verified your subscription's renewal. You will be unable to export services for use in your congregation until your subscription's renewal is verified. Click \"Verify Liturgy License Subscription...\" in the \"Tools\" Subscription...\" in the \"Tools\" menu. or call RENVATRA Customer Support at (800)555-0100.\r\n\r\n";
                }

                if ( preferences.OwnsHymnLicense )
                {
                    DateTime expiration = preferences.HymnLicenseExpiration;
                    if (expiration.AddMonths(1) < DateTime.Now)
                        labelWarning.Text += "Your subscription to LANROTORHymnLicense.NET has expired. Either you have cancelled your subscription or Lutheran Service Builder has not yet verified your subscription's renewal. To continue using automatic copyright management, click \"Verify LANROTORHymnLicense.NET Subscription...\" in the \"Tools\" menu. or call RENVATRA Customer Support at (800)555-0100.\r\n\r\n";
                }
            }

            // Each message ends in a blank line, and the label is shown only when at least one
            // message was added.
            labelWarning.Visible = (labelWarning.Text.Length > 0);

            return base.Init();
        }

        private void PlanService(object sender, EventArgs e)
        {
            // Each navigation handler hands one of the application's task sets to the taskbar with
            // the same index argument of 1.
            this.app.taskbar.SetTaskSet(this.app.planServiceTaskSet, 1);
        }

        private void ImportService(object sender, EventArgs e)
        {
            this.app.ImportService();
        }

        private void Search(object sender, EventArgs e)
        {
            this.app.taskbar.SetTaskSet(this.app.searchTaskSet, 1);
        }

        private void Edit(object sender, EventArgs e)
        {
            this.app.taskbar.SetTaskSet(this.app.editorTaskSet, 1);
        }

        private void Options(object sender, EventArgs e)
        {
            // The using block disposes the dialog once the modal ShowDialog returns.
            using (PreferencesDialog dialog = new PreferencesDialog(this.preferences))
                dialog.ShowDialog();
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// Fields is tested as a flag set, so a change that includes unlock keys together with
        /// other fields still triggers the refresh.
        /// </summary>
        private void preferences_PreferenceChanged(object sender, PreferenceChangedEventArgs e)
        {
        //COMMENT - normally there's no point in reloading the task pane if the user is going to automatically be sent to another pane, but we do need to update the warnings displayed on this one if the user has come back home.
        if ( e.Fields.HasFlag(PreferenceField.UnlockKeys) && Visible )
        Init();
        }

        private void textPericopeText_TextChanged(object sender, EventArgs e)
        {
            // Each text change re-parses the whole text into a Pericope and shows its formatted
            // passage in the result box.
            var pericope = new Pericope(textPericopeText.Text);
            textPericopeResult.Text = pericope.WellFormatedPassage;
        }//method:textPericopeText_TextChanged()

        private void btnException_Click(object sender, EventArgs e)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion        

    }//class:HomeTask
}//namespace:LANROTOR
