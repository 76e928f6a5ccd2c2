/*
 * A task page that offers ways to export the current service, laid out as a column of large
 * buttons under a heading. The constructor builds the buttons and wires each click to a handler on
 * the application object. Saving to a file is always offered; the bulletin and presentation
 * buttons appear only under certain license conditions. Init fills a side warning label from the
 * license state, and a preference-change subscription reruns Init while the page is visible so the
 * warning tracks new unlock keys.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.Win32;
using LANROTOR.Tasks;

namespace LANROTOR
{
    public sealed class ExportTask : PlanServiceTaskBase
    {
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.Container components = null;
        private TheApp app;

        private static BulletinTask bulletinTask;
        private System.Windows.Forms.Label labelWarning;
        private static PowerPointTask powerPointTask;

        public ExportTask(TheApp theApp):base(theApp)
        {
            this.app = theApp;
            
            InitializeComponent();

            // Subscribed before any button is built, so unlock-key changes reach this page from
            // construction onward.
            preferences.PreferenceChanged += new PreferenceChangedEventHandler(preferences_PreferenceChanged);

            // Buttons stack vertically from these values: the file button sits at y 64, the
            // bulletin button at 120 and the presentation button at 176, because each later button
            // adds spacing to top inside its Location expression.
            int left = 36;
            int top = 64;
            int spacing = 56;

            Assembly assembly = Assembly.GetAssembly(typeof(ExportTask));

            OfficeButton officeButton = new OfficeButton();
            officeButton.Location = new Point(left, top);
            officeButton.Image = RENVATRA.Utilities.FromResource(assembly, "LANROTOR.Artwork.[44] save.tiff");
            officeButton.Text = "Export the service to a file";
            officeButton.TextAlign = ContentAlignment.MiddleLeft;
            officeButton.Cursor = Cursors.Hand;
            officeButton.Click += new EventHandler(ExportToDisk);
            officeButton.AutoSize(48);
            this.panelFill.Controls.Add(officeButton);

            // Only the file-export button is shown unless UseLiturgyLicense is true or the edition
            // is Basic. Otherwise the constructor stops here and the remaining buttons are never
            // created.
            if (preferences.UseLiturgyLicense == false && preferences.Edition != LANROTOR.UnlockServices.LANROTOREdition.Basic)
                return;

            officeButton = new OfficeButton();
            officeButton.Location = new Point(left, top += spacing);
            officeButton.Image = RENVATRA.Utilities.FromResource(assembly, "LANROTOR.Artwork.[44] export bulletin.tiff");
            officeButton.Text = "Create a bulletin for the service";
            officeButton.TextAlign = ContentAlignment.MiddleLeft;
            officeButton.Cursor = Cursors.Hand;
            officeButton.Click += new EventHandler(ExportToBulletin);
            officeButton.AutoSize(48);
            this.panelFill.Controls.Add(officeButton);

            // The ProgID lookup decides whether the presentation application is registered. A null
            // result keeps the button visible but disabled, with text saying the application was
            // not found.
            bool detectpowerpoint = ComRegistry.GetTypeFromProgID("PowerPoint.Application") != null;

            officeButton = new OfficeButton();
            officeButton.Location = new Point(left, top += spacing);
            officeButton.Image = RENVATRA.Utilities.FromResource(assembly, "LANROTOR.Artwork.[44] export powerpoint.tiff");
            officeButton.Text = (detectpowerpoint == true) ? "Create a PowerPoint presentation for the service." : "PowerPoint was not detected on this computer.";
            officeButton.TextAlign = ContentAlignment.MiddleLeft;
            officeButton.Cursor = Cursors.Hand;
            officeButton.Enabled = detectpowerpoint;
            officeButton.Click += new EventHandler(ExportToPowerPoint);
            officeButton.AutoSize(48);
            this.panelFill.Controls.Add(officeButton);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.label1 = new System.Windows.Forms.Label();
            this.labelWarning = new System.Windows.Forms.Label();
            this.panelSide.SuspendLayout();
            this.panelFill.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelSide
            // 
            this.panelSide.Controls.Add(this.labelWarning);
            this.panelSide.Padding = new System.Windows.Forms.Padding(16, 64, 16, 24);
            this.panelSide.Controls.SetChildIndex(this.watermark, 0);
            this.panelSide.Controls.SetChildIndex(this.labelWarning, 0);
            // 
            // panelFill
            // 
            this.panelFill.Controls.Add(this.label1);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.FromArgb(((byte)(195)), ((byte)(195)), ((byte)(195)));
            this.label1.Font = new System.Drawing.Font("Verdana", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(34, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(480, 24);
            this.label1.TabIndex = 2;
            this.label1.Text = "Options for exporting the service";
            // 
            // labelWarning
            // 
            this.labelWarning.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelWarning.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWarning.ForeColor = System.Drawing.Color.FromArgb(((byte)(180)), ((byte)(0)), ((byte)(0)));
            this.labelWarning.Location = new System.Drawing.Point(16, 64);
            this.labelWarning.Name = "labelWarning";
            this.labelWarning.Size = new System.Drawing.Size(200, 379);
            this.labelWarning.TabIndex = 2;
            this.labelWarning.Text = "<Warning>";
            this.labelWarning.Visible = false;
            // 
            // ExportTask
            // 
            this.Name = "ExportTask";
            this.panelSide.ResumeLayout(false);
            this.panelFill.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The components container is released only on an explicit dispose. The base class is
            // disposed in every case.
            if ( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Builds a fresh icon on each call, with separate images for the disabled, resting and
        /// mouse-over states. The icon starts in the resting state.
        /// </summary>
        public override LANROTOR.Tasks.TaskIcon GetTaskIcon() {
            TaskIcon icon = new TaskIcon(this);
            icon.width = 77;
            icon.viewerOffset = 4;
            icon.disabledImage = RENVATRA.Utilities.FromResource(assembly, "LANROTOR.Artwork.[task_disabled] church.tiff");
            icon.mouseOutImage = RENVATRA.Utilities.FromResource(assembly, "LANROTOR.Artwork.[task_out] church.tiff");
            icon.mouseOverImage = RENVATRA.Utilities.FromResource(assembly, "LANROTOR.Artwork.[task_over] church.tiff");
            icon.isMouseOver = false;
            icon.tooltip = "Export the service for use.";
            return icon;
        }

        /// <summary>
        /// Rebuilds the warning from scratch on each call, so running it again replaces any earlier
        /// message instead of adding to it.
        /// </summary>
        protected override bool Init() {
            labelWarning.Text = "";

            // Unlicensed copies get the activation notice. Basic edition, and copies that do not
            // own the liturgy license, get no warning.
            if (preferences.Edition == LANROTOR.UnlockServices.LANROTOREdition.Unlicensed) {
                labelWarning.Text += "Lutheran Service Builder has not yet been activated. Until you have activated the Builder, some features will not be available. Click \"Activate Lutheran Service Builder...\" in the \"Tools\" menu to activate now.\r\n\r\n";
            } else if (preferences.Edition != LANROTOR.UnlockServices.LANROTOREdition.Basic && preferences.OwnsLiturgyLicense) {
                // Expiry warns only after a one-month grace period. An expiration six weeks in the
                // past shows the message, while one two weeks in the past does not.
                if (preferences.LiturgyLicenseExpiration.AddMonths(1) < DateTime.Now) {
                    labelWarning.Text += "Your subscription to the Annual Support and Liturgy License has expired. Either you have cancelled your subscription or Lutheran Service Builder has not yet verified your subscription's renewal. You will be unable to export services for use in your congregation until your subscription's renewal is verified. Click \"Verify Liturgy License Subscription...\" in the \"Tools\" menu or call RENVATRA Customer Support at (800)555-0100.\r\n\r\n";
                }
            }

            // The label is shown only when at least one message was added.
            labelWarning.Visible = labelWarning.Text.Length > 0;

            return true;
        }

        /// <summary>
        /// Nothing on this page holds editable state, so it reports success whether or not
        /// validation is requested.
        /// </summary>
        public override bool Save(bool validate) {
            return true;
        }
        
        void ExportToDisk(object sender, System.EventArgs e) {
            app.ExportService();
        }
        
        void ExportToBulletin(object sender, EventArgs e) {
            int index = 0;
            // An existing taskbar entry is reused so the bulletin task is never appended twice.
            // Either branch yields the index that is passed to SetTargetIndex.
            if (app.taskbar.Contains(app.bulletinTask))
            {
                index = app.taskbar.Controls.IndexOf(app.bulletinTask);
            }
            else
            {
                index = app.taskbar.Append(app.bulletinTask);
            }
            app.taskbar.SetTargetIndex(index);
        }

        void ExportToPowerPoint(object sender, EventArgs e) {
            int index = 0;
            // Follows the same pattern as the bulletin handler: reuse the entry if present, append
            // it if not, then target its index.
            if (app.taskbar.Contains(app.powerPointTask))
            {
                index = app.taskbar.Controls.IndexOf(app.powerPointTask);
            }
            else
            {
                index = app.taskbar.Append(app.powerPointTask);
            }
            app.taskbar.SetTargetIndex(index);
        }

        void ExportToPlugin(object sender, System.EventArgs e) {
            Control control = (Control)sender;
            Object plugin = control.Tag;
        }

        private void preferences_PreferenceChanged(object sender, PreferenceChangedEventArgs e) {
            // The bit test ignores changes that do not touch unlock keys. A hidden page is not
            // refreshed here.
            if ((e.Fields & PreferenceField.UnlockKeys) != 0 && this.Visible) {
                this.Init();
            }
        }
                
    }
}
