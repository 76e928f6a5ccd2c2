/*
 * Edits service times, default liturgies, and Advent and Lent midweek settings for the locations a
 * property page is given. Initialize builds the three liturgy menus from the preferences' hymnals,
 * using ResetLiturgies and AppendLiturgy to nest liturgies by hymnal and category. SetContext
 * stores the location array and, for exactly one location, loads its values into the controls.
 * Each control's handler then writes its current value into every stored location, and the Update
 * methods copy the three time lists the same way. SetContext must run before any handler fires,
 * because the handlers loop over locationArray, which starts out null.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

using static LANROTOR.Globals;
using LANROTOR.Recordsets;
using RENVATRA.Dialogs;
using static RENVATRA.Utilities;

namespace LANROTOR
{
    /// <summary>
    /// Settings page for one or more locations. Every edit is written straight into each location
    /// in the current context; there is no separate apply step.
    /// </summary>
    public sealed class PageServiceTimes : LocationPropertyPage
    {
        System.Windows.Forms.Label label1;
        System.Windows.Forms.GroupBox groupWeeklyTimes;
        public BugFixListBox listWeeklyTimes;
        System.Windows.Forms.Button btnRemoveWeeklyTime;
        System.Windows.Forms.Button btnAddWeeklyTime;
        public MenuComboBox2 comboWeeklyLiturgy;
        System.Windows.Forms.GroupBox groupAdventTimes;
        public MenuComboBox2 comboAdventLiturgy;
        public BugFixListBox listAdventTimes;
        System.Windows.Forms.Button btnRemoveAdventTime;
        System.Windows.Forms.Button btnAddAdventTime;
        System.Windows.Forms.Label labelAdventTimes;
        System.Windows.Forms.Label label3;
        System.Windows.Forms.GroupBox groupLentTimes;
        public MenuComboBox2 comboLentLiturgy;
        public BugFixListBox listLentTimes;
        System.Windows.Forms.Button btnRemoveLentTime;
        System.Windows.Forms.Button btnAddLentTime;
        System.Windows.Forms.Label labelLentTimes;
        System.Windows.Forms.Label label6;
        System.Windows.Forms.Label label4;
        System.Windows.Forms.CheckBox checkAdventMidweek;
        System.Windows.Forms.CheckBox checkLentMidweek;
        System.Windows.Forms.Label label2;
        System.Windows.Forms.ComboBox comboAdventDay;
        System.Windows.Forms.Label label5;
        System.Windows.Forms.ComboBox comboLentDay;
        System.Windows.Forms.Label label8;
        System.Windows.Forms.Label label7;
        /// <summary>
        /// Dispose releases this container only when it is not null; InitializeComponent never
        /// assigns it.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The locations every handler writes to. It is replaced on each SetContext call and is
        /// null until the first one, so a handler that ran earlier would fail in its foreach.
        /// </summary>
        Location[] locationArray = null;

        /// <summary>
        /// The day lists are filled after InitializeComponent, so both combos start with no
        /// selection. AddRange does not raise SelectedIndexChanged, so no location is written here.
        /// </summary>
        public PageServiceTimes()
        {
            InitializeComponent();

            // Sunday is left out, so the midweek day lists offer Monday to Saturday only. The
            // items are boxed DayOfWeek values, so assigning a location's day to SelectedItem
            // finds the matching entry by value.
            object[] days = new object[]
                {
                    DayOfWeek.Monday,
                    DayOfWeek.Tuesday,
                    DayOfWeek.Wednesday,
                    DayOfWeek.Thursday,
                    DayOfWeek.Friday,
                    DayOfWeek.Saturday
                };

            // The same array fills both combos. Each combo copies the items into its own
            // collection.
            comboAdventDay.Items.AddRange(days);
            comboLentDay.Items.AddRange(days);
        }

        /// <summary>
        /// Lays out the three groups and attaches every change handler. The check boxes get Checked
        /// = true before their CheckedChanged handlers are attached, so nothing runs during
        /// construction. The 195 height given to the Advent and Lent groups here is the same
        /// unscaled value the check box handlers restore when midweek services are turned back on.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupWeeklyTimes = new System.Windows.Forms.GroupBox();
            this.listWeeklyTimes = new RENVATRA.Dialogs.BugFixListBox();
            this.btnRemoveWeeklyTime = new System.Windows.Forms.Button();
            this.btnAddWeeklyTime = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.comboWeeklyLiturgy = new LANROTOR.MenuComboBox2();
            this.label1 = new System.Windows.Forms.Label();
            this.groupAdventTimes = new System.Windows.Forms.GroupBox();
            this.checkAdventMidweek = new System.Windows.Forms.CheckBox();
            this.comboAdventLiturgy = new LANROTOR.MenuComboBox2();
            this.listAdventTimes = new RENVATRA.Dialogs.BugFixListBox();
            this.btnRemoveAdventTime = new System.Windows.Forms.Button();
            this.btnAddAdventTime = new System.Windows.Forms.Button();
            this.labelAdventTimes = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.groupLentTimes = new System.Windows.Forms.GroupBox();
            this.checkLentMidweek = new System.Windows.Forms.CheckBox();
            this.comboLentLiturgy = new LANROTOR.MenuComboBox2();
            this.listLentTimes = new RENVATRA.Dialogs.BugFixListBox();
            this.btnRemoveLentTime = new System.Windows.Forms.Button();
            this.btnAddLentTime = new System.Windows.Forms.Button();
            this.labelLentTimes = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.comboAdventDay = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.comboLentDay = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.panelSettings.SuspendLayout();
            this.groupWeeklyTimes.SuspendLayout();
            this.groupAdventTimes.SuspendLayout();
            this.groupLentTimes.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelSettings
            // 
            this.panelSettings.Controls.Add(this.groupWeeklyTimes);
            this.panelSettings.Controls.Add(this.groupAdventTimes);
            this.panelSettings.Controls.Add(this.groupLentTimes);
            this.panelSettings.Size = new System.Drawing.Size(516, 332);
            // 
            // groupWeeklyTimes
            // 
            this.groupWeeklyTimes.Controls.Add(this.listWeeklyTimes);
            this.groupWeeklyTimes.Controls.Add(this.btnRemoveWeeklyTime);
            this.groupWeeklyTimes.Controls.Add(this.btnAddWeeklyTime);
            this.groupWeeklyTimes.Controls.Add(this.label4);
            this.groupWeeklyTimes.Controls.Add(this.comboWeeklyLiturgy);
            this.groupWeeklyTimes.Controls.Add(this.label1);
            this.groupWeeklyTimes.Location = new System.Drawing.Point(0, 0);
            this.groupWeeklyTimes.Name = "groupWeeklyTimes";
            this.groupWeeklyTimes.Size = new System.Drawing.Size(503, 108);
            this.groupWeeklyTimes.TabIndex = 10;
            this.groupWeeklyTimes.TabStop = false;
            this.groupWeeklyTimes.Text = "Regular Service Times";
            // 
            // listWeeklyTimes
            // 
            this.listWeeklyTimes.FormattingEnabled = true;
            this.listWeeklyTimes.Location = new System.Drawing.Point(12, 38);
            this.listWeeklyTimes.Name = "listWeeklyTimes";
            this.listWeeklyTimes.Size = new System.Drawing.Size(136, 56);
            this.listWeeklyTimes.TabIndex = 2;
            this.listWeeklyTimes.SelectedIndexChanged += new System.EventHandler(this.listWeeklyTimes_SelectedIndexChanged);
            // 
            // btnRemoveWeeklyTime
            // 
            this.btnRemoveWeeklyTime.Enabled = false;
            this.btnRemoveWeeklyTime.Location = new System.Drawing.Point(152, 63);
            this.btnRemoveWeeklyTime.Name = "btnRemoveWeeklyTime";
            this.btnRemoveWeeklyTime.Size = new System.Drawing.Size(75, 23);
            this.btnRemoveWeeklyTime.TabIndex = 6;
            this.btnRemoveWeeklyTime.Text = "Remove";
            this.btnRemoveWeeklyTime.Click += new System.EventHandler(this.btnRemoveWeeklyTime_Click);
            // 
            // btnAddWeeklyTime
            // 
            this.btnAddWeeklyTime.Location = new System.Drawing.Point(152, 38);
            this.btnAddWeeklyTime.Name = "btnAddWeeklyTime";
            this.btnAddWeeklyTime.Size = new System.Drawing.Size(75, 23);
            this.btnAddWeeklyTime.TabIndex = 4;
            this.btnAddWeeklyTime.Text = "Add...";
            this.btnAddWeeklyTime.Click += new System.EventHandler(this.btnAddWeeklyTime_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(161, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "When are your weekly services?";
            // 
            // comboWeeklyLiturgy
            // 
            this.comboWeeklyLiturgy.Location = new System.Drawing.Point(273, 58);
            this.comboWeeklyLiturgy.Name = "comboWeeklyLiturgy";
            this.comboWeeklyLiturgy.Size = new System.Drawing.Size(215, 21);
            this.comboWeeklyLiturgy.TabIndex = 8;
            this.comboWeeklyLiturgy.UseBlackBorder = false;
            this.comboWeeklyLiturgy.SelectedItemChanged += new System.EventHandler(this.comboWeeklyLiturgy_SelectedItemChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(272, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(216, 32);
            this.label1.TabIndex = 1;
            this.label1.Text = "Would you like to choose a Liturgy to be used by default for your weekly services" +
                "?";
            // 
            // groupAdventTimes
            // 
            this.groupAdventTimes.Controls.Add(this.comboAdventDay);
            this.groupAdventTimes.Controls.Add(this.checkAdventMidweek);
            this.groupAdventTimes.Controls.Add(this.comboAdventLiturgy);
            this.groupAdventTimes.Controls.Add(this.listAdventTimes);
            this.groupAdventTimes.Controls.Add(this.btnRemoveAdventTime);
            this.groupAdventTimes.Controls.Add(this.btnAddAdventTime);
            this.groupAdventTimes.Controls.Add(this.labelAdventTimes);
            this.groupAdventTimes.Controls.Add(this.label3);
            this.groupAdventTimes.Controls.Add(this.label2);
            this.groupAdventTimes.Controls.Add(this.label5);
            this.groupAdventTimes.Location = new System.Drawing.Point(0, 121);
            this.groupAdventTimes.Name = "groupAdventTimes";
            this.groupAdventTimes.Size = new System.Drawing.Size(242, 195);
            this.groupAdventTimes.TabIndex = 10;
            this.groupAdventTimes.TabStop = false;
            this.groupAdventTimes.Text = "Advent Midweek Service Times";
            // 
            // checkAdventMidweek
            // 
            this.checkAdventMidweek.Checked = true;
            this.checkAdventMidweek.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkAdventMidweek.Location = new System.Drawing.Point(13, 23);
            this.checkAdventMidweek.Name = "checkAdventMidweek";
            this.checkAdventMidweek.Size = new System.Drawing.Size(224, 16);
            this.checkAdventMidweek.TabIndex = 10;
            this.checkAdventMidweek.Text = "I have midweek services during Advent.";
            this.checkAdventMidweek.CheckedChanged += new System.EventHandler(this.checkAdventMidweek_CheckedChanged);
            // 
            // comboAdventLiturgy
            // 
            this.comboAdventLiturgy.Location = new System.Drawing.Point(12, 164);
            this.comboAdventLiturgy.Name = "comboAdventLiturgy";
            this.comboAdventLiturgy.Size = new System.Drawing.Size(215, 21);
            this.comboAdventLiturgy.TabIndex = 18;
            this.comboAdventLiturgy.UseBlackBorder = false;
            this.comboAdventLiturgy.SelectedItemChanged += new System.EventHandler(this.comboAdventLiturgy_SelectedItemChanged);
            // 
            // listAdventTimes
            // 
            this.listAdventTimes.FormattingEnabled = true;
            this.listAdventTimes.IntegralHeight = false;
            this.listAdventTimes.Location = new System.Drawing.Point(50, 91);
            this.listAdventTimes.Name = "listAdventTimes";
            this.listAdventTimes.Size = new System.Drawing.Size(100, 48);
            this.listAdventTimes.TabIndex = 12;
            this.listAdventTimes.SelectedIndexChanged += new System.EventHandler(this.listAdventTimes_SelectedIndexChanged);
            // 
            // btnRemoveAdventTime
            // 
            this.btnRemoveAdventTime.Enabled = false;
            this.btnRemoveAdventTime.Location = new System.Drawing.Point(152, 116);
            this.btnRemoveAdventTime.Name = "btnRemoveAdventTime";
            this.btnRemoveAdventTime.Size = new System.Drawing.Size(75, 23);
            this.btnRemoveAdventTime.TabIndex = 16;
            this.btnRemoveAdventTime.Text = "Remove";
            this.btnRemoveAdventTime.Click += new System.EventHandler(this.btnRemoveAdventTime_Click);
            // 
            // btnAddAdventTime
            // 
            this.btnAddAdventTime.Location = new System.Drawing.Point(152, 91);
            this.btnAddAdventTime.Name = "btnAddAdventTime";
            this.btnAddAdventTime.Size = new System.Drawing.Size(75, 23);
            this.btnAddAdventTime.TabIndex = 14;
            this.btnAddAdventTime.Text = "Add...";
            this.btnAddAdventTime.Click += new System.EventHandler(this.btnAddAdventTime_Click);
            // 
            // labelAdventTimes
            // 
            this.labelAdventTimes.Location = new System.Drawing.Point(10, 48);
            this.labelAdventTimes.Name = "labelAdventTimes";
            this.labelAdventTimes.Size = new System.Drawing.Size(224, 16);
            this.labelAdventTimes.TabIndex = 1;
            this.labelAdventTimes.Text = "When are your Advent midweek services?";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(10, 148);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(216, 14);
            this.label3.TabIndex = 1;
            this.label3.Text = "Default liturgy for Advent services:";
            // 
            // groupLentTimes
            // 
            this.groupLentTimes.Controls.Add(this.checkLentMidweek);
            this.groupLentTimes.Controls.Add(this.comboLentDay);
            this.groupLentTimes.Controls.Add(this.comboLentLiturgy);
            this.groupLentTimes.Controls.Add(this.listLentTimes);
            this.groupLentTimes.Controls.Add(this.btnRemoveLentTime);
            this.groupLentTimes.Controls.Add(this.btnAddLentTime);
            this.groupLentTimes.Controls.Add(this.labelLentTimes);
            this.groupLentTimes.Controls.Add(this.label6);
            this.groupLentTimes.Controls.Add(this.label8);
            this.groupLentTimes.Controls.Add(this.label7);
            this.groupLentTimes.Location = new System.Drawing.Point(261, 121);
            this.groupLentTimes.Name = "groupLentTimes";
            this.groupLentTimes.Size = new System.Drawing.Size(242, 195);
            this.groupLentTimes.TabIndex = 10;
            this.groupLentTimes.TabStop = false;
            this.groupLentTimes.Text = "Lenten Midweek Service Times";
            // 
            // checkLentMidweek
            // 
            this.checkLentMidweek.Checked = true;
            this.checkLentMidweek.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkLentMidweek.Location = new System.Drawing.Point(13, 23);
            this.checkLentMidweek.Name = "checkLentMidweek";
            this.checkLentMidweek.Size = new System.Drawing.Size(224, 16);
            this.checkLentMidweek.TabIndex = 20;
            this.checkLentMidweek.Text = "I have midweek services during Lent.";
            this.checkLentMidweek.CheckedChanged += new System.EventHandler(this.checkLentMidweek_CheckedChanged);
            // 
            // comboLentLiturgy
            // 
            this.comboLentLiturgy.Location = new System.Drawing.Point(12, 164);
            this.comboLentLiturgy.Name = "comboLentLiturgy";
            this.comboLentLiturgy.Size = new System.Drawing.Size(215, 21);
            this.comboLentLiturgy.TabIndex = 28;
            this.comboLentLiturgy.UseBlackBorder = false;
            this.comboLentLiturgy.SelectedItemChanged += new System.EventHandler(this.comboLentLiturgy_SelectedItemChanged);
            // 
            // listLentTimes
            // 
            this.listLentTimes.FormattingEnabled = true;
            this.listLentTimes.IntegralHeight = false;
            this.listLentTimes.Location = new System.Drawing.Point(50, 91);
            this.listLentTimes.Name = "listLentTimes";
            this.listLentTimes.Size = new System.Drawing.Size(100, 48);
            this.listLentTimes.TabIndex = 22;
            this.listLentTimes.SelectedIndexChanged += new System.EventHandler(this.listLentTimes_SelectedIndexChanged);
            // 
            // btnRemoveLentTime
            // 
            this.btnRemoveLentTime.Enabled = false;
            this.btnRemoveLentTime.Location = new System.Drawing.Point(152, 116);
            this.btnRemoveLentTime.Name = "btnRemoveLentTime";
            this.btnRemoveLentTime.Size = new System.Drawing.Size(75, 23);
            this.btnRemoveLentTime.TabIndex = 26;
            this.btnRemoveLentTime.Text = "Remove";
            this.btnRemoveLentTime.Click += new System.EventHandler(this.btnRemoveLentTime_Click);
            // 
            // btnAddLentTime
            // 
            this.btnAddLentTime.Location = new System.Drawing.Point(152, 91);
            this.btnAddLentTime.Name = "btnAddLentTime";
            this.btnAddLentTime.Size = new System.Drawing.Size(75, 23);
            this.btnAddLentTime.TabIndex = 24;
            this.btnAddLentTime.Text = "Add...";
            this.btnAddLentTime.Click += new System.EventHandler(this.btnAddLentTime_Click);
            // 
            // labelLentTimes
            // 
            this.labelLentTimes.Location = new System.Drawing.Point(10, 48);
            this.labelLentTimes.Name = "labelLentTimes";
            this.labelLentTimes.Size = new System.Drawing.Size(224, 16);
            this.labelLentTimes.TabIndex = 1;
            this.labelLentTimes.Text = "When are your Lenten midweek services?";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(10, 148);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(216, 14);
            this.label6.TabIndex = 1;
            this.label6.Text = "Default liturgy for Lenten services:";
            // 
            // comboAdventDay
            // 
            this.comboAdventDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboAdventDay.FormattingEnabled = true;
            this.comboAdventDay.Location = new System.Drawing.Point(50, 64);
            this.comboAdventDay.Name = "comboAdventDay";
            this.comboAdventDay.Size = new System.Drawing.Size(177, 21);
            this.comboAdventDay.TabIndex = 29;
            this.comboAdventDay.SelectedIndexChanged += new System.EventHandler(this.comboAdventDay_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(10, 67);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 14);
            this.label2.TabIndex = 9;
            this.label2.Text = "Day:";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(9, 92);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(38, 14);
            this.label5.TabIndex = 9;
            this.label5.Text = "Times:";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(9, 92);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(38, 14);
            this.label7.TabIndex = 9;
            this.label7.Text = "Times:";
            // 
            // comboLentDay
            // 
            this.comboLentDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLentDay.FormattingEnabled = true;
            this.comboLentDay.Location = new System.Drawing.Point(50, 64);
            this.comboLentDay.Name = "comboLentDay";
            this.comboLentDay.Size = new System.Drawing.Size(177, 21);
            this.comboLentDay.TabIndex = 29;
            this.comboLentDay.SelectedIndexChanged += new System.EventHandler(this.comboLentDay_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(10, 67);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(38, 14);
            this.label8.TabIndex = 9;
            this.label8.Text = "Day:";
            // 
            // PageServiceTimes
            // 
            this.Name = "PageServiceTimes";
            this.Size = new System.Drawing.Size(516, 374);
            this.panelSettings.ResumeLayout(false);
            this.groupWeeklyTimes.ResumeLayout(false);
            this.groupWeeklyTimes.PerformLayout();
            this.groupAdventTimes.ResumeLayout(false);
            this.groupLentTimes.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Disposes the designer container first, then lets the base class release the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Overriden functions

        /// <summary>
        /// Each combo gets its own menu tree because ResetLiturgies builds new items on every call.
        /// The liturgy menus are filled before the base call runs.
        /// </summary>
        public override void Initialize(Preferences preferences)
        {
            // The hymnal list is copied once, and the same snapshot feeds all three menus, so the
            // menus list the same hymnals in the same order.
            Hymnal[] hymnals = preferences.Hymnals.ToArray();

            // Reset clears the old items first, so calling Initialize again does not duplicate
            // entries.
            this.ResetLiturgies(
                comboWeeklyLiturgy.Items,
                hymnals);

            this.ResetLiturgies(
                comboAdventLiturgy.Items,
                hymnals);

            this.ResetLiturgies(
                comboLentLiturgy.Items,
                hymnals);

            base.Initialize(preferences);
        }

        /// <summary>
        /// The array is kept before the length check. The change handlers loop over it, so with
        /// zero locations they write nothing. With several locations, the controls keep their
        /// previous values, but any change the user makes is written to all of them.
        /// </summary>
        protected override void SetContext(Location[] locations)
        {
            locationArray = locations;

            if (locations.Length == 0)
            {
                // Disabling the panel is the only change for an empty context. The controls keep
                // whatever they showed before.
                panelSettings.Enabled = false;
                return;
            }
            else if (locations.Length == 1)
            {
                // Re-enables the panel in case an earlier empty context disabled it.
                panelSettings.Enabled = true;

                // Lists are cleared and refilled so times from a previously shown location do not
                // carry over.
                listWeeklyTimes.Items.Clear();
                // Times are added as the stored strings. The Update methods later turn each item
                // back into a string with ToString, so a load followed by an unchanged write-back
                // stores the same texts.
                foreach (string time in locations[0].weeklyTimes)
                {
                    listWeeklyTimes.Items.Add(time);
                }

                listAdventTimes.Items.Clear();
                foreach (string time in locations[0].adventTimes)
                {
                    listAdventTimes.Items.Add(time);
                }

                listLentTimes.Items.Clear();
                foreach (string time in locations[0].lentTimes)
                {
                    listLentTimes.Items.Add(time);
                }

                // These assignments raise the change handlers. Because locationArray already holds
                // the new context, the handlers write the same values back into locations[0].
                comboWeeklyLiturgy.SelectedObject = locations[0].WeeklyLiturgy;
                comboAdventLiturgy.SelectedObject = locations[0].AdventLiturgy;
                comboLentLiturgy.SelectedObject = locations[0].LentLiturgy;
                // Setting the check boxes here also runs their handlers, so each group's height
                // matches the stored flag.
                checkAdventMidweek.Checked = locations[0].advent;
                checkLentMidweek.Checked = locations[0].lent;
                // The boxed DayOfWeek is matched by value against the Monday to Saturday items;
                // the combo's own handler then writes the day back into the location.
                comboAdventDay.SelectedItem = locations[0].adventDay;
                comboLentDay.SelectedItem = locations[0].lentDay;
            }
        }
        
        #endregion

        #region IPropertyPage Members

        /// <summary>
        /// No input on this page is rejected, so the page always reports itself valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Shared by user clicks and by the programmatic selection made after an add.
        /// </summary>
        private void listWeeklyTimes_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Remove is enabled only while a time is selected.
            bool selected = (listWeeklyTimes.SelectedItem != null);

            btnRemoveWeeklyTime.Enabled = selected;
        }

        /// <summary>
        /// Weekly times use the dialog's parameterless constructor, unlike the Advent and Lent
        /// adds, which pass a day and a flag.
        /// </summary>
        private void btnAddWeeklyTime_Click(object sender, System.EventArgs e)
        {
            using (ServiceTimeDialog dialog = new ServiceTimeDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    listWeeklyTimes.Items.Add(dialog.Value);
                    // Selecting the new entry raises SelectedIndexChanged, which enables Remove.
                    listWeeklyTimes.SelectedIndex = listWeeklyTimes.Items.Count - 1;
                }
            }

            // This runs even when the dialog is cancelled. In that case it only rewrites the
            // unchanged list.
            UpdateWeeklyTimes();
        }

        private void btnRemoveWeeklyTime_Click(object sender, System.EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected; the guard then skips both the removal
            // and the write-back to the locations.
            if (listWeeklyTimes.SelectedIndex != -1)
            {
                listWeeklyTimes.Items.RemoveAt(listWeeklyTimes.SelectedIndex);
                UpdateWeeklyTimes();
            }
        }

        /// <summary>
        /// Builds a new array from the list on every call. All locations in the context then share
        /// that one array instance.
        /// </summary>
        void UpdateWeeklyTimes()
        {
            // For example, a list showing "9:00" and "11:00" gives count 2 and the array {"9:00",
            // "11:00"}, in list order. An empty list gives a zero-length array, not null.
            int count = this.listWeeklyTimes.Items.Count;
            string[] items = new string[count];

            for (int index = 0; index < count; index++)
            {
                items[index] = this.listWeeklyTimes.Items[index].ToString();
            }

            // Replaces each location's weekly times wholesale; there is no merge with existing
            // times.
            foreach (Location location in locationArray)
            {
                location.weeklyTimes = items;
            }
        }

        /// <summary>
        /// Raised when SetContext assigns SelectedObject as well as when the user picks a menu
        /// entry.
        /// </summary>
        private void comboWeeklyLiturgy_SelectedItemChanged(object sender, System.EventArgs e)
        {
            foreach (Location location in locationArray)
            {
                // A selection that is not a Liturgy, such as a hymnal or category submenu, is
                // stored as null.
                location.WeeklyLiturgy =
                    this.comboWeeklyLiturgy.SelectedObject as Liturgy;
            }
        }

        /// <summary>
        /// Same rule as the weekly list: Remove follows whether an Advent time is selected.
        /// </summary>
        private void listAdventTimes_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            bool selected = (listAdventTimes.SelectedItem != null);

            btnRemoveAdventTime.Enabled = selected;
        }

        /// <summary>
        /// SelectedItem is null when no Advent day is chosen; the cast to DayOfWeek? keeps that
        /// null so the ?? operator falls back to Sunday, a day the day combo itself never offers.
        /// </summary>
        private void btnAddAdventTime_Click(object sender, System.EventArgs e)
        {
            // The chosen Advent day is passed to the dialog along with the flag true.
            using (ServiceTimeDialog dialog =
                    new ServiceTimeDialog((DayOfWeek?)comboAdventDay.SelectedItem ?? DayOfWeek.Sunday, true))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    listAdventTimes.Items.Add(dialog.Value);
                    listAdventTimes.SelectedIndex = listAdventTimes.Items.Count - 1;
                }
            }

            // As with the weekly list, this also runs after a cancelled dialog and then rewrites
            // the unchanged times.
            UpdateAdventTimes();
        }

        private void btnRemoveAdventTime_Click(object sender, System.EventArgs e)
        {
            if (listAdventTimes.SelectedIndex != -1)
            {                
                listAdventTimes.Items.RemoveAt(listAdventTimes.SelectedIndex);
                UpdateAdventTimes();
            }
        }

        /// <summary>
        /// Works like UpdateWeeklyTimes but fills adventTimes, so every location in the context
        /// receives one new shared array.
        /// </summary>
        void UpdateAdventTimes()
        {
            int count = this.listAdventTimes.Items.Count;
            string[] items = new string[count];

            for (int index = 0; index < count; index++)
            {
                items[index] = this.listAdventTimes.Items[index].ToString();
            }

            foreach (Location location in locationArray)
            {
                location.adventTimes = items;
            }
        }

        /// <summary>
        /// Mirrors the weekly liturgy handler for the Advent default; a non-liturgy selection is
        /// stored as null.
        /// </summary>
        private void comboAdventLiturgy_SelectedItemChanged(object sender, System.EventArgs e)
        {
            foreach (Location location in locationArray)
            {
                location.AdventLiturgy =
                    this.comboAdventLiturgy.SelectedObject as Liturgy;
            }
        }

        /// <summary>
        /// Fires whenever the selection changes, including when SetContext assigns it.
        /// </summary>
        private void comboAdventDay_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Unboxing a null SelectedItem to DayOfWeek would throw, so an empty selection returns
            // early and leaves every location's stored day as it was.
            if (this.comboAdventDay.SelectedItem == null) { return; }
            foreach (Location location in locationArray)
            {
                location.adventDay = (DayOfWeek)this.comboAdventDay.SelectedItem;
            }
        }

        /// <summary>
        /// Same rule as the weekly list, for the Lent times.
        /// </summary>
        private void listLentTimes_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            bool selected = (listLentTimes.SelectedItem != null);

            btnRemoveLentTime.Enabled = selected;
        }

        /// <summary>
        /// Works like the Advent add, taking the day from the Lent combo and falling back to Sunday
        /// when none is selected.
        /// </summary>
        private void btnAddLentTime_Click(object sender, System.EventArgs e)
        {
            using (ServiceTimeDialog dialog =
                    new ServiceTimeDialog((DayOfWeek?)comboLentDay.SelectedItem ?? DayOfWeek.Sunday, true))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    listLentTimes.Items.Add(dialog.Value);
                    listLentTimes.SelectedIndex = listLentTimes.Items.Count - 1;
                }
            }

            UpdateLentTimes();
        }

        private void btnRemoveLentTime_Click(object sender, System.EventArgs e)
        {
            if (listLentTimes.SelectedIndex != -1)
            {
                listLentTimes.Items.RemoveAt(listLentTimes.SelectedIndex);
                UpdateLentTimes();
            }
        }

        void UpdateLentTimes()
        {
            // Same conversion as the weekly and Advent lists, written into lentTimes.
            int count = this.listLentTimes.Items.Count;
            string[] items = new string[count];

            for (int index = 0; index < count; index++)
            {
                items[index] = this.listLentTimes.Items[index].ToString();
            }

            foreach (Location location in locationArray)
            {
                location.lentTimes = items;
            }
        }

        /// <summary>
        /// Mirrors the other liturgy handlers; non-liturgy selections become null.
        /// </summary>
        private void comboLentLiturgy_SelectedItemChanged(object sender, System.EventArgs e)
        {
            foreach (Location location in locationArray)
            {
                location.LentLiturgy =
                    this.comboLentLiturgy.SelectedObject as Liturgy;
            }
        }

        private void comboLentDay_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same null guard as the Advent day handler, so an unselected Lent day leaves stored
            // days unchanged.
            if (this.comboLentDay.SelectedItem == null) { return; }
            foreach (Location location in locationArray)
            {
                location.lentDay = (DayOfWeek)this.comboLentDay.SelectedItem;
            }
        }

        private void checkAdventMidweek_CheckedChanged(object sender, EventArgs e)
        {
            // The flag is written before the layout change, so even a context of several locations
            // all receive the same value from one click.
            foreach (Location location in locationArray)
            {
                location.advent = checkAdventMidweek.Checked;
            }

            // The heights 195 and 50 are the designer's unscaled sizes. They are multiplied by
            // AutoScaleFactor so the group keeps its proportion at other DPI settings; for
            // example, with a factor of 1.25, 195 becomes 243 and 50 becomes 62. Collapsing the
            // group to 50 hides the controls below the check box.
            if (checkAdventMidweek.Checked)
            {
                labelAdventTimes.Visible = true;
                // The cast truncates rather than rounds.
                groupAdventTimes.Height = (int)(195 * AutoScaleFactor.Height);
            }
            else
            {
                labelAdventTimes.Visible = false;
                groupAdventTimes.Height = (int)(50 * AutoScaleFactor.Height);
            }
        }

        /// <summary>
        /// Writes the Lent flag to every location in the context, then resizes the Lent group.
        /// </summary>
        private void checkLentMidweek_CheckedChanged(object sender, EventArgs e)
        {
            foreach (Location location in locationArray)
            {
                location.lent = checkLentMidweek.Checked;
            }

            // Same sizing rule as Advent, applied to the Lent group.
            if (checkLentMidweek.Checked)
            {
                labelLentTimes.Visible = true;
                groupLentTimes.Height = (int)(195 * AutoScaleFactor.Height);
            }
            else
            {
                labelLentTimes.Visible = false;
                groupLentTimes.Height = (int)(50 * AutoScaleFactor.Height);
            }
        }

        /// <summary>
        /// Rebuilds a liturgy menu. Liturgy.Empty always comes first at the top level, so the user
        /// can choose no default. Each hymnal then becomes a submenu of its liturgies.
        /// </summary>
        private void ResetLiturgies(
            ToolStripItemCollection collection,
            Hymnal[] hymnals)
        {
            // Clearing first means a second Initialize call rebuilds rather than appends.
            collection.Clear();

            // Liturgy.Empty goes through AppendLiturgy like any other liturgy, so it is placed by
            // its own category path at the top level.
            this.AppendLiturgy(collection, Liturgy.Empty);

            CustomMenuItem menuItem;

            foreach (Hymnal hymnal in hymnals)
            {
                // A fresh submenu is built for each hymnal before its liturgies are known; it is
                // only attached if something ends up in it.
                menuItem = new CustomMenuItem(hymnal.Name);

                foreach (Liturgy liturgy in hymnal.Liturgies)
                {
                    // Each liturgy's category path is resolved inside this hymnal's submenu, so
                    // for example a hymnal "H" whose liturgies have the categories "" and "X" gets
                    // one liturgy directly under H and another under H > X.
                    this.AppendLiturgy(
                        menuItem.DropDown.Items,
                        liturgy);
                }

                // A hymnal with no liturgies adds no submenu.
                if (menuItem.DropDown.Items.Count > 0)
                {
                    collection.Add(menuItem);
                }
            }
        }

        /// <summary>
        /// Places a liturgy under its category path, creating or reusing one submenu per
        /// backslash-separated segment. For example, the category "A\B" puts the item under A &gt;
        /// B. An empty category adds the item directly to the collection. The item is returned in
        /// case the caller needs it.
        /// </summary>
        CustomMenuItem AppendLiturgy(
            ToolStripItemCollection collection,
            Liturgy liturgy)
        {
            CustomMenuItem liturgyItem = new CustomMenuItem(liturgy);

            // The category is a backslash-separated path; its length decides whether any submenus
            // are needed.
            string category = liturgy.GetCategory();

            if (category.Length == 0)
            {
                collection.Add(liturgyItem);
            }
            else
            {
                CustomMenuItem categoryItem;
                // The walk starts at the collection passed in, so the path is relative to it: the
                // top level for Liturgy.Empty, the hymnal's submenu for everything else.
                ToolStripItemCollection subcollection = collection;

                // Empty segments are not skipped. "A\\B" yields a submenu named "" between A and
                // B.
                foreach (string segment in category.Split('\\'))
                {
                    categoryItem = null;

                    // Matches on the displayed text, so two liturgies sharing a category path land
                    // in the same submenu. The foreach cast assumes every item here is a
                    // CustomMenuItem, which holds for the items this class adds.
                    foreach (CustomMenuItem menuItem in subcollection)
                    {
                        if (menuItem.ToString() == segment)
                        {
                            categoryItem = menuItem;
                            break;
                        }
                    }

                    if (categoryItem == null)
                    {
                        // No existing submenu has this text, so a new one is created and appended
                        // at the end of the current level.
                        categoryItem = new CustomMenuItem(segment);

                        subcollection.Add(categoryItem);
                    }

                    // Descends one level, so the next segment is looked up inside this submenu.
                    subcollection = categoryItem.DropDown.Items;
                }

                // After the last segment, subcollection is the deepest submenu, which receives the
                // liturgy itself.
                subcollection.Add(liturgyItem);
            }

            // ResetLiturgies ignores the returned item.
            return liturgyItem;
        }

        /// <summary>
        /// Removes, in place, every entry of collection that does not equal one of the given times,
        /// keeping the order of the survivors. The comparison is ordinal and case-sensitive string
        /// equality, and an empty times array removes every entry. The ref parameter is never
        /// reassigned; the caller's collection object is the one that changes.
        /// </summary>
        private void IntersectCollectionWithStrings(
            ref StringCollection collection,
            string[] times)
        {
            bool found;
            int index = 0;

            // The index advances only when an item is kept. Removing an item shifts the next one
            // into the current index, so it is checked next.
            while(index < collection.Count)
            {
                // For example, with collection {"8:00", "9:00", "10:00"} and times {"9:00"}:
                // "8:00" is removed at index 0, "9:00" moves to index 0 and is kept, index becomes
                // 1, "10:00" is removed, the count drops to 1 and the loop ends with {"9:00"}.
                found = false;

                // A linear scan of times for each entry; duplicates in collection are each kept if
                // they match.
                foreach (string time in times)
                {
                    if (collection[index] == time)
                    {
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    index++;
                }
                else
                {
                    collection.RemoveAt(index);
                }
            }
        }
        #endregion

    }
}
