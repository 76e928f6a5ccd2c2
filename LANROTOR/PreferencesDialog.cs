/*
 * Shows a modal, tabbed dialog that edits a shared Preferences object in place. The constructor
 * loads the stored values into the General, Electronic Licenses and Advanced controls. The
 * Locations, Service Times and Service Format pages are loaded only when their tab is entered
 * through InitializeTab, which also records lastTabIndex so that ValidateTab can check the tab
 * being left or closed. On OK, each created tab copies its control values back before Save runs.
 * OnClosed calls Revert after every close, including after OK.
 */
namespace LANROTOR
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using RENVATRA;
    using RENVATRA.Dialogs;

    /// <summary>
    /// btnOK and btnCancel are used throughout but are not declared here; they come from
    /// DialogBase.
    /// </summary>
    public sealed class PreferencesDialog : DialogBase
    {
        private System.Windows.Forms.TabPage tabLocations;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TabPage tabGeneral;
        private System.Windows.Forms.TabControl tabPropertySheets;
        private System.Windows.Forms.TabPage tabServiceFormat;
        private System.Windows.Forms.TabPage tabServiceTimes;
        private PageServiceTimes pageServiceTimes;
        private PageLocations pageLocations;
        private PageServiceFormat pageServiceFormat;
        private System.Windows.Forms.CheckBox checkAutoUpdates;
        private System.Windows.Forms.GroupBox groupAppearance;
        private System.Windows.Forms.TabPage tabLicensing;
        private System.Windows.Forms.Button btnSendReport;
        private System.Windows.Forms.CheckBox checkAutoReports;
        private System.Windows.Forms.CheckBox checkBox4;
        private System.Windows.Forms.CheckBox checkIconsInResults;
        private System.Windows.Forms.CheckBox checkVerseNumbers;
        private System.Windows.Forms.ComboBox comboStatisticsTimeFrame;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.GroupBox groupBoxHymnLicense;
        private System.Windows.Forms.Button btnPrintReport;
        private System.Windows.Forms.GroupBox groupOtherLicenses;
        private System.Windows.Forms.TextBox textLicenseNumber;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox textLicenseName;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button btnRemoveLicense;
        private System.Windows.Forms.Button btnAddLicense;
        private System.Windows.Forms.Label label1;
        private RENVATRA.Dialogs.CustomTreeView2 listLicenses;
        private System.Windows.Forms.CheckBox checkStanzaNumbers;
        private System.Windows.Forms.Label labelExposition;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton radioAutoRemoveFalse;
        private System.Windows.Forms.RadioButton radioAutoRemoveTrue;
        private System.Windows.Forms.CheckBox checkShowChantLines;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox checkAutoDial;
        private System.Windows.Forms.CheckBox checkGimmeBetas;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.CheckBox checkHymnNumbersInResults;
        private System.Windows.Forms.TabPage tabAdvanced;
        private System.Windows.Forms.Panel panelLicenseDetail;
        private System.Windows.Forms.GroupBox groupBox1;
        private CustomTreeView2 treeOptionalDialogs;
        private System.ComponentModel.Container components;
        /// <summary>
        /// The same instance the caller passed in; every Synchronize method writes straight into
        /// it, and Save or Revert then acts on it.
        /// </summary>
        private readonly Preferences preferences;
        /// <summary>
        /// Index of the tab most recently passed to InitializeTab. It starts at 0 (General), which
        /// ValidateTab always accepts, and is checked again when leaving that tab or closing the
        /// dialog.
        /// </summary>
        private int lastTabIndex;
        /// <summary>
        /// True only while the constructor pushes stored values into controls, so
        /// checkGimmeBetas_CheckedChanged does not show its warning for a value that was already
        /// saved.
        /// </summary>
        private bool internalSet;
        /// <summary>
        /// The five optional-dialog nodes are kept as fields so SynchronizeAdvancedTab can read
        /// their IsChecked state; each node's Tag holds the help sentence that ShowLabelHelp
        /// displays.
        /// </summary>
        private CustomNode nodeCheckForDuplicateHymns;
        private CustomNode nodeCheckForDuplicateTunes;
        private CustomNode nodeCheckForElectronicOnlyHymns;
        private System.Windows.Forms.Label labelHelp;
        private CustomNode nodeWarnBeforeReplacingLiturgy;
        private CustomNode nodeConfirmDeleteElements;
    

        public PreferencesDialog(Preferences preferences)
        {
            this.preferences = preferences;
            // Must run first, because treeOptionalDialogs, listLicenses and every checkbox below
            // are created inside InitializeComponent.
            InitializeComponent();
            nodeCheckForDuplicateHymns = new CustomNode();
            nodeCheckForDuplicateHymns.Text         = "Check for duplicate hymns";
            // Tag carries the help text rather than data; ShowLabelHelp shows it with
            // Tag.ToString().
            nodeCheckForDuplicateHymns.Tag          = "Notifies you if you have used a hymn more than once in a service.";
            nodeCheckForDuplicateHymns.ShowCheckBox = true;

            nodeCheckForDuplicateTunes = new CustomNode();
            nodeCheckForDuplicateTunes.Text         = "Check for duplicate tunes";
            nodeCheckForDuplicateTunes.Tag          = "Notifies you if you have used a tune more than once in a service.";
            nodeCheckForDuplicateTunes.ShowCheckBox = true;

            nodeCheckForElectronicOnlyHymns = new CustomNode();
            nodeCheckForElectronicOnlyHymns.Text         = "Check for electronic-only hymns";
            nodeCheckForElectronicOnlyHymns.Tag          = "Warns you if you if you have used only the title of a hymn that does not appear in the Pew Edition.";
            nodeCheckForElectronicOnlyHymns.ShowCheckBox = true;

            nodeWarnBeforeReplacingLiturgy = new CustomNode();
            nodeWarnBeforeReplacingLiturgy.Text         = "Warn before replacing liturgy";
            nodeWarnBeforeReplacingLiturgy.Tag          = "Warns you before overwriting your current order of service with a new liturgy.";
            nodeWarnBeforeReplacingLiturgy.ShowCheckBox = true;

            nodeConfirmDeleteElements = new CustomNode();
            nodeConfirmDeleteElements.Text         = "Confirm before deleting service elements";
            nodeConfirmDeleteElements.Tag          = "Shows a confirmation dialog before deleting elements from your order of service.";
            nodeConfirmDeleteElements.ShowCheckBox = true;

            // The order of this array is the order the rows appear in the Advanced tab.
            CustomNodeCollection nodes = new CustomNodeCollection();
            nodes.Add(new CustomNode[]  { nodeCheckForDuplicateHymns
                                        , nodeCheckForDuplicateTunes
                                        , nodeCheckForElectronicOnlyHymns
                                        , nodeWarnBeforeReplacingLiturgy
                                        , nodeConfirmDeleteElements });
            treeOptionalDialogs.Nodes = nodes;

            // The hymn-license reporting controls stay greyed out unless the stored preferences
            // say the license is owned.
            groupBoxHymnLicense.Enabled = this.preferences.OwnsHymnLicense;

            // From here to the reset at the end, control changes come from stored values rather
            // than the user, so the handlers that test internalSet stay silent.
            internalSet = true;
            checkAutoDial.Checked           = this.preferences.AutoDialModem;
            checkAutoUpdates.Checked        = this.preferences.AutoUpdates;
            checkGimmeBetas.Checked         = this.preferences.GimmeBetas;
            checkStanzaNumbers.Checked      = this.preferences.ShowStanzaNumbers;
            checkVerseNumbers.Checked       = this.preferences.ShowVerseNumbers;
            checkShowChantLines.Checked     = this.preferences.ShowChantLines;
            
            // The two radio buttons share groupBox5, so checking one clears the other; only
            // radioAutoRemoveTrue is read back later.
            if (this.preferences.AutoRemoveElements)
                radioAutoRemoveTrue.Checked = true;
            else
                radioAutoRemoveFalse.Checked = true;

            
            // The combo index is cast straight from the enum, so the eight items must stay in the
            // enum's numeric order. For example, a stored value of 2 selects "1 year", and
            // SynchronizeGeneralTab casts index 2 back to the same value.
            comboStatisticsTimeFrame.SelectedIndex = (int)this.preferences.StatisticsRange;
            checkAutoReports.Checked        = this.preferences.AutoReports;

            // Each stored license is wrapped in its own node; SynchronizeElectronicLicensesTab
            // later rebuilds the array by casting every node's Tag back to MusicLicense.
            nodes = new CustomNodeCollection();
            foreach (MusicLicense license in this.preferences.MusicLicenses)
                nodes.Add(new CustomNode(license)); 
            listLicenses.Nodes = nodes;

            nodeCheckForDuplicateHymns.IsChecked            = this.preferences.CheckForDuplicateHymns;
            nodeCheckForDuplicateTunes.IsChecked            = this.preferences.CheckForDuplicateTunes;
            nodeCheckForElectronicOnlyHymns.IsChecked       = this.preferences.CheckForElectronicOnlyHymns;
            nodeWarnBeforeReplacingLiturgy.IsChecked        = this.preferences.WarnBeforeReplacingLiturgy;
            nodeConfirmDeleteElements.IsChecked             = this.preferences.ConfirmDeleteElements;
            internalSet = false;
        }

        /// <summary>
        /// Builds and lays out every control and wires the event handlers that the methods below
        /// rely on.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencesDialog));
            this.tabPropertySheets = new System.Windows.Forms.TabControl();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.checkShowChantLines = new System.Windows.Forms.CheckBox();
            this.checkStanzaNumbers = new System.Windows.Forms.CheckBox();
            this.checkVerseNumbers = new System.Windows.Forms.CheckBox();
            this.checkIconsInResults = new System.Windows.Forms.CheckBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.radioAutoRemoveFalse = new System.Windows.Forms.RadioButton();
            this.radioAutoRemoveTrue = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.checkHymnNumbersInResults = new System.Windows.Forms.CheckBox();
            this.checkBox4 = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.checkGimmeBetas = new System.Windows.Forms.CheckBox();
            this.groupAppearance = new System.Windows.Forms.GroupBox();
            this.comboStatisticsTimeFrame = new System.Windows.Forms.ComboBox();
            this.checkAutoUpdates = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.checkAutoDial = new System.Windows.Forms.CheckBox();
            this.tabLocations = new System.Windows.Forms.TabPage();
            this.pageLocations = new PageLocations();
            this.tabServiceTimes = new System.Windows.Forms.TabPage();
            this.pageServiceTimes = new PageServiceTimes();
            this.tabServiceFormat = new System.Windows.Forms.TabPage();
            this.pageServiceFormat = new PageServiceFormat();
            this.tabLicensing = new System.Windows.Forms.TabPage();
            this.groupOtherLicenses = new System.Windows.Forms.GroupBox();
            this.panelLicenseDetail = new System.Windows.Forms.Panel();
            this.textLicenseNumber = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.textLicenseName = new System.Windows.Forms.TextBox();
            this.btnRemoveLicense = new System.Windows.Forms.Button();
            this.btnAddLicense = new System.Windows.Forms.Button();
            this.listLicenses = new CustomTreeView2();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBoxHymnLicense = new System.Windows.Forms.GroupBox();
            this.labelExposition = new System.Windows.Forms.Label();
            this.btnPrintReport = new System.Windows.Forms.Button();
            this.btnSendReport = new System.Windows.Forms.Button();
            this.checkAutoReports = new System.Windows.Forms.CheckBox();
            this.tabAdvanced = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.treeOptionalDialogs = new CustomTreeView2();
            this.labelHelp = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.tabPropertySheets.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupAppearance.SuspendLayout();
            this.tabLocations.SuspendLayout();
            this.tabServiceTimes.SuspendLayout();
            this.tabServiceFormat.SuspendLayout();
            this.tabLicensing.SuspendLayout();
            this.groupOtherLicenses.SuspendLayout();
            this.panelLicenseDetail.SuspendLayout();
            this.groupBoxHymnLicense.SuspendLayout();
            this.tabAdvanced.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(409, 438);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(490, 438);
            // 
            // tabPropertySheets
            // 
            this.tabPropertySheets.Controls.Add(this.tabGeneral);
            this.tabPropertySheets.Controls.Add(this.tabLocations);
            this.tabPropertySheets.Controls.Add(this.tabServiceTimes);
            this.tabPropertySheets.Controls.Add(this.tabServiceFormat);
            this.tabPropertySheets.Controls.Add(this.tabLicensing);
            this.tabPropertySheets.Controls.Add(this.tabAdvanced);
            this.tabPropertySheets.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPropertySheets.Location = new System.Drawing.Point(16, 16);
            this.tabPropertySheets.Name = "tabPropertySheets";
            this.tabPropertySheets.SelectedIndex = 0;
            this.tabPropertySheets.Size = new System.Drawing.Size(543, 417);
            this.tabPropertySheets.TabIndex = 0;
            this.tabPropertySheets.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabPropertySheets_Selecting);
            // 
            // tabGeneral
            // 
            this.tabGeneral.Controls.Add(this.groupBox4);
            this.tabGeneral.Controls.Add(this.checkIconsInResults);
            this.tabGeneral.Controls.Add(this.groupBox5);
            this.tabGeneral.Controls.Add(this.checkHymnNumbersInResults);
            this.tabGeneral.Controls.Add(this.checkBox4);
            this.tabGeneral.Controls.Add(this.groupBox3);
            this.tabGeneral.Controls.Add(this.groupAppearance);
            this.tabGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Size = new System.Drawing.Size(535, 391);
            this.tabGeneral.TabIndex = 0;
            this.tabGeneral.Text = "General";
            this.tabGeneral.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.checkShowChantLines);
            this.groupBox4.Controls.Add(this.checkStanzaNumbers);
            this.groupBox4.Controls.Add(this.checkVerseNumbers);
            this.groupBox4.Location = new System.Drawing.Point(279, 16);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(232, 86);
            this.groupBox4.TabIndex = 19;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Optional Formatting";
            // 
            // checkShowChantLines
            // 
            this.checkShowChantLines.AutoSize = true;
            this.checkShowChantLines.Location = new System.Drawing.Point(13, 60);
            this.checkShowChantLines.Name = "checkShowChantLines";
            this.checkShowChantLines.Size = new System.Drawing.Size(107, 17);
            this.checkShowChantLines.TabIndex = 19;
            this.checkShowChantLines.Text = "Show chant lines";
            // 
            // checkStanzaNumbers
            // 
            this.checkStanzaNumbers.AutoSize = true;
            this.checkStanzaNumbers.Location = new System.Drawing.Point(13, 22);
            this.checkStanzaNumbers.Name = "checkStanzaNumbers";
            this.checkStanzaNumbers.Size = new System.Drawing.Size(174, 17);
            this.checkStanzaNumbers.TabIndex = 14;
            this.checkStanzaNumbers.Text = "Show stanza numbers in hymns";
            // 
            // checkVerseNumbers
            // 
            this.checkVerseNumbers.AutoSize = true;
            this.checkVerseNumbers.Location = new System.Drawing.Point(13, 41);
            this.checkVerseNumbers.Name = "checkVerseNumbers";
            this.checkVerseNumbers.Size = new System.Drawing.Size(187, 17);
            this.checkVerseNumbers.TabIndex = 16;
            this.checkVerseNumbers.Text = "Show verse numbers in Bible texts";
            // 
            // checkIconsInResults
            // 
            this.checkIconsInResults.AutoSize = true;
            this.checkIconsInResults.Enabled = false;
            this.checkIconsInResults.Location = new System.Drawing.Point(8, 368);
            this.checkIconsInResults.Name = "checkIconsInResults";
            this.checkIconsInResults.Size = new System.Drawing.Size(160, 17);
            this.checkIconsInResults.TabIndex = 4;
            this.checkIconsInResults.Text = "Show icons in search results";
            this.checkIconsInResults.Visible = false;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.radioAutoRemoveFalse);
            this.groupBox5.Controls.Add(this.radioAutoRemoveTrue);
            this.groupBox5.Controls.Add(this.label2);
            this.groupBox5.Location = new System.Drawing.Point(279, 114);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(232, 115);
            this.groupBox5.TabIndex = 17;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Remove Unseasonal Elements";
            // 
            // radioAutoRemoveFalse
            // 
            this.radioAutoRemoveFalse.AutoSize = true;
            this.radioAutoRemoveFalse.Location = new System.Drawing.Point(13, 87);
            this.radioAutoRemoveFalse.Name = "radioAutoRemoveFalse";
            this.radioAutoRemoveFalse.Size = new System.Drawing.Size(151, 17);
            this.radioAutoRemoveFalse.TabIndex = 12;
            this.radioAutoRemoveFalse.TabStop = true;
            this.radioAutoRemoveFalse.Text = "Prompt me to remove them";
            this.radioAutoRemoveFalse.UseVisualStyleBackColor = true;
            // 
            // radioAutoRemoveTrue
            // 
            this.radioAutoRemoveTrue.AutoSize = true;
            this.radioAutoRemoveTrue.Location = new System.Drawing.Point(13, 68);
            this.radioAutoRemoveTrue.Name = "radioAutoRemoveTrue";
            this.radioAutoRemoveTrue.Size = new System.Drawing.Size(155, 17);
            this.radioAutoRemoveTrue.TabIndex = 10;
            this.radioAutoRemoveTrue.TabStop = true;
            this.radioAutoRemoveTrue.Text = "Remove them automatically";
            this.radioAutoRemoveTrue.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 23);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(196, 39);
            this.label2.TabIndex = 18;
            this.label2.Text = "Some elements in a service are omitted\r\nduring certain times of the church year.\r\n" +
                "(e.g. The Gloria is not used during Lent.)\r\n";
            // 
            // checkHymnNumbersInResults
            // 
            this.checkHymnNumbersInResults.AutoSize = true;
            this.checkHymnNumbersInResults.Location = new System.Drawing.Point(8, 326);
            this.checkHymnNumbersInResults.Name = "checkHymnNumbersInResults";
            this.checkHymnNumbersInResults.Size = new System.Drawing.Size(206, 17);
            this.checkHymnNumbersInResults.TabIndex = 4;
            this.checkHymnNumbersInResults.Text = "Show hymn numbers in search results.";
            this.checkHymnNumbersInResults.Visible = false;
            // 
            // checkBox4
            // 
            this.checkBox4.Location = new System.Drawing.Point(8, 344);
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.Size = new System.Drawing.Size(170, 24);
            this.checkBox4.TabIndex = 11;
            this.checkBox4.Text = "Show latin names for holidays";
            this.checkBox4.Visible = false;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.checkGimmeBetas);
            this.groupBox3.Location = new System.Drawing.Point(16, 163);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(246, 122);
            this.groupBox3.TabIndex = 8;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Beta Updates";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(209, 65);
            this.label3.TabIndex = 18;
            this.label3.Text = "RENVATRA publishes updates to the Builder on\r\na regular basis. You can choose to rece" +
                "ive\r\nthese updates while they are still being\r\ntested. Please note that beta upd" +
                "ates are\r\nmore likely to contain bugs.";
            // 
            // checkGimmeBetas
            // 
            this.checkGimmeBetas.AutoSize = true;
            this.checkGimmeBetas.Location = new System.Drawing.Point(13, 95);
            this.checkGimmeBetas.Name = "checkGimmeBetas";
            this.checkGimmeBetas.Size = new System.Drawing.Size(139, 17);
            this.checkGimmeBetas.TabIndex = 11;
            this.checkGimmeBetas.Text = "Download beta updates";
            this.checkGimmeBetas.CheckedChanged += new System.EventHandler(this.checkGimmeBetas_CheckedChanged);
            // 
            // groupAppearance
            // 
            this.groupAppearance.Controls.Add(this.comboStatisticsTimeFrame);
            this.groupAppearance.Controls.Add(this.checkAutoUpdates);
            this.groupAppearance.Controls.Add(this.label4);
            this.groupAppearance.Controls.Add(this.checkAutoDial);
            this.groupAppearance.Location = new System.Drawing.Point(16, 16);
            this.groupAppearance.Name = "groupAppearance";
            this.groupAppearance.Size = new System.Drawing.Size(246, 131);
            this.groupAppearance.TabIndex = 8;
            this.groupAppearance.TabStop = false;
            this.groupAppearance.Text = "General";
            // 
            // comboStatisticsTimeFrame
            // 
            this.comboStatisticsTimeFrame.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboStatisticsTimeFrame.FormattingEnabled = true;
            this.comboStatisticsTimeFrame.Items.AddRange(new object[] {
            "3 months",
            "6 months",
            "1 year",
            "15 months",
            "2 years",
            "3 years",
            "5 years",
            "forever"});
            this.comboStatisticsTimeFrame.Location = new System.Drawing.Point(13, 96);
            this.comboStatisticsTimeFrame.Name = "comboStatisticsTimeFrame";
            this.comboStatisticsTimeFrame.Size = new System.Drawing.Size(139, 21);
            this.comboStatisticsTimeFrame.TabIndex = 18;
            // 
            // checkAutoUpdates
            // 
            this.checkAutoUpdates.AutoSize = true;
            this.checkAutoUpdates.Location = new System.Drawing.Point(13, 52);
            this.checkAutoUpdates.Name = "checkAutoUpdates";
            this.checkAutoUpdates.Size = new System.Drawing.Size(163, 17);
            this.checkAutoUpdates.TabIndex = 0;
            this.checkAutoUpdates.Text = "Check for updates on startup";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 80);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(129, 13);
            this.label4.TabIndex = 14;
            this.label4.Text = "Show statistics for the last";
            // 
            // checkAutoDial
            // 
            this.checkAutoDial.AutoSize = true;
            this.checkAutoDial.Location = new System.Drawing.Point(13, 20);
            this.checkAutoDial.Name = "checkAutoDial";
            this.checkAutoDial.Size = new System.Drawing.Size(147, 30);
            this.checkAutoDial.TabIndex = 11;
            this.checkAutoDial.Text = "Dial my default internet\r\nconnection when needed";
            // 
            // tabLocations
            // 
            this.tabLocations.Controls.Add(this.pageLocations);
            this.tabLocations.Location = new System.Drawing.Point(4, 22);
            this.tabLocations.Name = "tabLocations";
            this.tabLocations.Padding = new System.Windows.Forms.Padding(16);
            this.tabLocations.Size = new System.Drawing.Size(535, 391);
            this.tabLocations.TabIndex = 1;
            this.tabLocations.Text = "Locations";
            this.tabLocations.UseVisualStyleBackColor = true;
            // 
            // pageLocations
            // 
            this.pageLocations.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pageLocations.Location = new System.Drawing.Point(16, 16);
            this.pageLocations.Name = "pageLocations";
            this.pageLocations.Size = new System.Drawing.Size(503, 359);
            this.pageLocations.TabIndex = 0;
            this.pageLocations.DataValidated += new System.EventHandler(this.pageLocations_DataValidated);
            // 
            // tabServiceTimes
            // 
            this.tabServiceTimes.Controls.Add(this.pageServiceTimes);
            this.tabServiceTimes.Location = new System.Drawing.Point(4, 22);
            this.tabServiceTimes.Name = "tabServiceTimes";
            this.tabServiceTimes.Padding = new System.Windows.Forms.Padding(16);
            this.tabServiceTimes.Size = new System.Drawing.Size(535, 391);
            this.tabServiceTimes.TabIndex = 6;
            this.tabServiceTimes.Text = "Service Times";
            this.tabServiceTimes.UseVisualStyleBackColor = true;
            // 
            // pageServiceTimes
            // 
            this.pageServiceTimes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pageServiceTimes.Location = new System.Drawing.Point(16, 16);
            this.pageServiceTimes.Name = "pageServiceTimes";
            this.pageServiceTimes.Padding = new System.Windows.Forms.Padding(0, 42, 0, 0);
            this.pageServiceTimes.Size = new System.Drawing.Size(503, 359);
            this.pageServiceTimes.TabIndex = 0;
            this.pageServiceTimes.DataValidated += new System.EventHandler(this.pageServiceTimes_DataValidated);
            // 
            // tabServiceFormat
            // 
            this.tabServiceFormat.Controls.Add(this.pageServiceFormat);
            this.tabServiceFormat.Location = new System.Drawing.Point(4, 22);
            this.tabServiceFormat.Name = "tabServiceFormat";
            this.tabServiceFormat.Size = new System.Drawing.Size(535, 391);
            this.tabServiceFormat.TabIndex = 5;
            this.tabServiceFormat.Text = "Service Format";
            this.tabServiceFormat.UseVisualStyleBackColor = true;
            // 
            // pageServiceFormat
            // 
            this.pageServiceFormat.Location = new System.Drawing.Point(16, 16);
            this.pageServiceFormat.Name = "pageServiceFormat";
            this.pageServiceFormat.Padding = new System.Windows.Forms.Padding(0, 42, 0, 0);
            this.pageServiceFormat.Size = new System.Drawing.Size(480, 329);
            this.pageServiceFormat.TabIndex = 0;
            // 
            // tabLicensing
            // 
            this.tabLicensing.Controls.Add(this.groupOtherLicenses);
            this.tabLicensing.Controls.Add(this.groupBoxHymnLicense);
            this.tabLicensing.Location = new System.Drawing.Point(4, 22);
            this.tabLicensing.Name = "tabLicensing";
            this.tabLicensing.Size = new System.Drawing.Size(535, 391);
            this.tabLicensing.TabIndex = 8;
            this.tabLicensing.Text = "Electronic Licenses";
            this.tabLicensing.UseVisualStyleBackColor = true;
            // 
            // groupOtherLicenses
            // 
            this.groupOtherLicenses.Controls.Add(this.panelLicenseDetail);
            this.groupOtherLicenses.Controls.Add(this.btnRemoveLicense);
            this.groupOtherLicenses.Controls.Add(this.btnAddLicense);
            this.groupOtherLicenses.Controls.Add(this.listLicenses);
            this.groupOtherLicenses.Controls.Add(this.label1);
            this.groupOtherLicenses.Location = new System.Drawing.Point(273, 22);
            this.groupOtherLicenses.Name = "groupOtherLicenses";
            this.groupOtherLicenses.Size = new System.Drawing.Size(216, 268);
            this.groupOtherLicenses.TabIndex = 16;
            this.groupOtherLicenses.TabStop = false;
            this.groupOtherLicenses.Text = "Other Music Licenses";
            // 
            // panelLicenseDetail
            // 
            this.panelLicenseDetail.Controls.Add(this.textLicenseNumber);
            this.panelLicenseDetail.Controls.Add(this.label7);
            this.panelLicenseDetail.Controls.Add(this.label8);
            this.panelLicenseDetail.Controls.Add(this.textLicenseName);
            this.panelLicenseDetail.Enabled = false;
            this.panelLicenseDetail.Location = new System.Drawing.Point(19, 153);
            this.panelLicenseDetail.Name = "panelLicenseDetail";
            this.panelLicenseDetail.Size = new System.Drawing.Size(175, 96);
            this.panelLicenseDetail.TabIndex = 17;
            // 
            // textLicenseNumber
            // 
            this.textLicenseNumber.Location = new System.Drawing.Point(0, 64);
            this.textLicenseNumber.Name = "textLicenseNumber";
            this.textLicenseNumber.Size = new System.Drawing.Size(175, 20);
            this.textLicenseNumber.TabIndex = 14;
            this.textLicenseNumber.TextChanged += new System.EventHandler(this.textLicenseNumber_TextChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(0, 48);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(87, 13);
            this.label7.TabIndex = 18;
            this.label7.Text = "License Number:";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(0, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(47, 13);
            this.label8.TabIndex = 16;
            this.label8.Text = "License:";
            // 
            // textLicenseName
            // 
            this.textLicenseName.Location = new System.Drawing.Point(0, 17);
            this.textLicenseName.Name = "textLicenseName";
            this.textLicenseName.Size = new System.Drawing.Size(175, 20);
            this.textLicenseName.TabIndex = 12;
            this.textLicenseName.TextChanged += new System.EventHandler(this.textLicenseName_TextChanged);
            // 
            // btnRemoveLicense
            // 
            this.btnRemoveLicense.Enabled = false;
            this.btnRemoveLicense.Location = new System.Drawing.Point(118, 123);
            this.btnRemoveLicense.Name = "btnRemoveLicense";
            this.btnRemoveLicense.Size = new System.Drawing.Size(77, 23);
            this.btnRemoveLicense.TabIndex = 10;
            this.btnRemoveLicense.Text = "Remove";
            this.btnRemoveLicense.UseVisualStyleBackColor = true;
            this.btnRemoveLicense.Click += new System.EventHandler(this.btnRemoveLicense_Click);
            // 
            // btnAddLicense
            // 
            this.btnAddLicense.Location = new System.Drawing.Point(35, 123);
            this.btnAddLicense.Name = "btnAddLicense";
            this.btnAddLicense.Size = new System.Drawing.Size(77, 23);
            this.btnAddLicense.TabIndex = 8;
            this.btnAddLicense.Text = "Add";
            this.btnAddLicense.UseVisualStyleBackColor = true;
            this.btnAddLicense.Click += new System.EventHandler(this.btnAddLicense_Click);
            // 
            // listLicenses
            // 
            this.listLicenses.AllowReorder = false;
            this.listLicenses.AllowSelectionOfInvisibleNodes = false;
            this.listLicenses.AutoScroll = true;
            this.listLicenses.BackColor = System.Drawing.SystemColors.Window;
            this.listLicenses.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.listLicenses.CanNodesHaveChildren = false;
            this.listLicenses.Drawing = RENVATRA.Dialogs.CustomDrawing.None;
            this.listLicenses.EnableDrag = false;
            this.listLicenses.EntireNodeChecks = false;
            this.listLicenses.EntireNodeDrags = false;
            this.listLicenses.HandlesAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Top;
            this.listLicenses.ItemHeight = 16;
            this.listLicenses.ItemIndent = 8;
            this.listLicenses.LabelEdit = false;
            this.listLicenses.Location = new System.Drawing.Point(19, 42);
            this.listLicenses.Margin = new System.Windows.Forms.Padding(0);
            this.listLicenses.Name = "listLicenses";
            this.listLicenses.OwnerDraw = false;
            this.listLicenses.ScrollOnSelection = false;
            this.listLicenses.ShowButtons = false;
            this.listLicenses.ShowHandles = RENVATRA.Dialogs.YesNoAuto.No;
            this.listLicenses.ShowHorizontalScrollbar = true;
            this.listLicenses.Size = new System.Drawing.Size(175, 79);
            this.listLicenses.TabIndex = 6;
            this.listLicenses.TextAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Center;
            this.listLicenses.Toggle = RENVATRA.Dialogs.NodeToggleAgent.None;
            this.listLicenses.AfterSelect += new System.EventHandler(this.listLicenses_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(52, 13);
            this.label1.TabIndex = 13;
            this.label1.Text = "Licenses:";
            // 
            // groupBoxHymnLicense
            // 
            this.groupBoxHymnLicense.Controls.Add(this.labelExposition);
            this.groupBoxHymnLicense.Controls.Add(this.btnPrintReport);
            this.groupBoxHymnLicense.Controls.Add(this.btnSendReport);
            this.groupBoxHymnLicense.Controls.Add(this.checkAutoReports);
            this.groupBoxHymnLicense.Location = new System.Drawing.Point(17, 22);
            this.groupBoxHymnLicense.Name = "groupBoxHymnLicense";
            this.groupBoxHymnLicense.Size = new System.Drawing.Size(231, 213);
            this.groupBoxHymnLicense.TabIndex = 14;
            this.groupBoxHymnLicense.TabStop = false;
            this.groupBoxHymnLicense.Text = "LANROTOR Hymn License .NET";
            // 
            // labelExposition
            // 
            this.labelExposition.AutoSize = true;
            this.labelExposition.Location = new System.Drawing.Point(16, 26);
            this.labelExposition.Name = "labelExposition";
            this.labelExposition.Size = new System.Drawing.Size(184, 65);
            this.labelExposition.TabIndex = 31;
            this.labelExposition.Text = "To properly allocate revenue to the\r\nappropriate copyright holders,\r\nIxnenor P" +
                "ublishing House requires\r\nstatistics on the use of materials\r\ncovered by LANROTOR Hy" +
                "mn License .NET.";
            // 
            // btnPrintReport
            // 
            this.btnPrintReport.Location = new System.Drawing.Point(16, 167);
            this.btnPrintReport.Name = "btnPrintReport";
            this.btnPrintReport.Size = new System.Drawing.Size(106, 23);
            this.btnPrintReport.TabIndex = 4;
            this.btnPrintReport.Text = "Print Report...";
            this.btnPrintReport.Click += new System.EventHandler(this.btnPrintReport_Click);
            // 
            // btnSendReport
            // 
            this.btnSendReport.Location = new System.Drawing.Point(16, 139);
            this.btnSendReport.Name = "btnSendReport";
            this.btnSendReport.Size = new System.Drawing.Size(106, 23);
            this.btnSendReport.TabIndex = 2;
            this.btnSendReport.Text = "Send Report...";
            this.btnSendReport.Click += new System.EventHandler(this.btnReportNow_Click);
            // 
            // checkAutoReports
            // 
            this.checkAutoReports.Location = new System.Drawing.Point(16, 113);
            this.checkAutoReports.Name = "checkAutoReports";
            this.checkAutoReports.Size = new System.Drawing.Size(200, 24);
            this.checkAutoReports.TabIndex = 0;
            this.checkAutoReports.Text = "Send reports without asking me";
            // 
            // tabAdvanced
            // 
            this.tabAdvanced.Controls.Add(this.groupBox1);
            this.tabAdvanced.Location = new System.Drawing.Point(4, 22);
            this.tabAdvanced.Name = "tabAdvanced";
            this.tabAdvanced.Padding = new System.Windows.Forms.Padding(3);
            this.tabAdvanced.Size = new System.Drawing.Size(535, 391);
            this.tabAdvanced.TabIndex = 9;
            this.tabAdvanced.Text = "Advanced";
            this.tabAdvanced.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.treeOptionalDialogs);
            this.groupBox1.Controls.Add(this.labelHelp);
            this.groupBox1.Location = new System.Drawing.Point(16, 16);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(12);
            this.groupBox1.Size = new System.Drawing.Size(266, 348);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Optional Dialogs";
            // 
            // treeOptionalDialogs
            // 
            this.treeOptionalDialogs.AllowReorder = false;
            this.treeOptionalDialogs.AllowSelectionOfInvisibleNodes = false;
            this.treeOptionalDialogs.AutoScroll = true;
            this.treeOptionalDialogs.BackColor = System.Drawing.SystemColors.Window;
            this.treeOptionalDialogs.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.treeOptionalDialogs.CanNodesHaveChildren = false;
            this.treeOptionalDialogs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeOptionalDialogs.Drawing = RENVATRA.Dialogs.CustomDrawing.None;
            this.treeOptionalDialogs.EnableDrag = false;
            this.treeOptionalDialogs.EntireNodeChecks = true;
            this.treeOptionalDialogs.EntireNodeDrags = false;
            this.treeOptionalDialogs.HandlesAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Top;
            this.treeOptionalDialogs.ItemHeight = 16;
            this.treeOptionalDialogs.ItemIndent = 8;
            this.treeOptionalDialogs.LabelEdit = false;
            this.treeOptionalDialogs.Location = new System.Drawing.Point(12, 25);
            this.treeOptionalDialogs.Margin = new System.Windows.Forms.Padding(0);
            this.treeOptionalDialogs.Name = "treeOptionalDialogs";
            this.treeOptionalDialogs.OwnerDraw = false;
            this.treeOptionalDialogs.ScrollOnSelection = false;
            this.treeOptionalDialogs.ShowButtons = true;
            this.treeOptionalDialogs.ShowHandles = RENVATRA.Dialogs.YesNoAuto.No;
            this.treeOptionalDialogs.ShowHorizontalScrollbar = true;
            this.treeOptionalDialogs.Size = new System.Drawing.Size(242, 245);
            this.treeOptionalDialogs.TabIndex = 0;
            this.treeOptionalDialogs.TextAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Center;
            this.treeOptionalDialogs.Toggle = RENVATRA.Dialogs.NodeToggleAgent.None;
            this.treeOptionalDialogs.AfterSelect += new System.EventHandler(this.treeOptionalDialogs_AfterSelect);
            this.treeOptionalDialogs.AfterHighlight += new RENVATRA.Dialogs.CustomTreeViewEventHandler(this.treeOptionalDialogs_AfterHighlight);
            // 
            // labelHelp
            // 
            this.labelHelp.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelHelp.Location = new System.Drawing.Point(12, 270);
            this.labelHelp.Name = "labelHelp";
            this.labelHelp.Padding = new System.Windows.Forms.Padding(0, 12, 0, 0);
            this.labelHelp.Size = new System.Drawing.Size(242, 66);
            this.labelHelp.TabIndex = 1;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(100, 50);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // PreferencesDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(575, 473);
            this.Controls.Add(this.tabPropertySheets);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PreferencesDialog";
            this.Text = "Preferences";
            this.Controls.SetChildIndex(this.tabPropertySheets, 0);
            this.Controls.SetChildIndex(this.btnOK, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.tabPropertySheets.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.tabGeneral.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupAppearance.ResumeLayout(false);
            this.groupAppearance.PerformLayout();
            this.tabLocations.ResumeLayout(false);
            this.tabServiceTimes.ResumeLayout(false);
            this.tabServiceFormat.ResumeLayout(false);
            this.tabLicensing.ResumeLayout(false);
            this.groupOtherLicenses.ResumeLayout(false);
            this.groupOtherLicenses.PerformLayout();
            this.panelLicenseDetail.ResumeLayout(false);
            this.panelLicenseDetail.PerformLayout();
            this.groupBoxHymnLicense.ResumeLayout(false);
            this.groupBoxHymnLicense.PerformLayout();
            this.tabAdvanced.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only when it was assigned.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs before the dialog closes with OK; OnClosing still validates the current tab
        /// afterwards.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // A tab's values are copied back only if its controls were created. Tabs the user
            // never opened keep the stored values untouched.
            if (tabGeneral.Created)             SynchronizeGeneralTab();
            if (tabLocations.Created)           SynchronizeDefaultsTab();
            if (tabServiceFormat.Created)       SynchronizeServiceFormatTab();
            if (tabLicensing.Created)           SynchronizeElectronicLicensesTab();
            if (tabAdvanced.Created)            SynchronizeAdvancedTab();

            // Persists the values just copied back; the Revert in OnClosed runs after this.
            preferences.Save();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing (e);
            // Applies to OK and Cancel alike: if the current tab fails validation, the message is
            // shown and the dialog stays open.
            if (!ValidateTab(lastTabIndex))
                e.Cancel = true;
        }
        protected override void OnClosed(System.EventArgs e)
        {
            base.OnClosed (e);
            // Runs after every close, whichever button closed the dialog.
            preferences.Revert();
        }

        // These methods are called by the application from its menu commands.
        ///////////////////////////////////////////////////////////////////////

        public System.Windows.Forms.DialogResult ShowLocations()
        {
            // Selects Locations and then loads that page explicitly, so lastTabIndex is 1 and the
            // OK button reflects the page's validity before the dialog opens.
            tabPropertySheets.SelectedTab = tabLocations;
            InitializeTab(1);
            return ShowDialog();
        }
        private void SynchronizeGeneralTab()
        {
            preferences.AutoDialModem           = checkAutoDial.Checked;
            preferences.AutoUpdates             = checkAutoUpdates.Checked;
            preferences.GimmeBetas              = checkGimmeBetas.Checked;
            preferences.ShowStanzaNumbers       = checkStanzaNumbers.Checked;
            preferences.ShowVerseNumbers        = checkVerseNumbers.Checked;
            preferences.ShowChantLines          = checkShowChantLines.Checked;

            // The false case needs no read: when radioAutoRemoveTrue is unchecked, the stored
            // value becomes false.
            preferences.AutoRemoveElements      = radioAutoRemoveTrue.Checked;
            // This reverses the cast made in the constructor, so the item position in the combo is
            // the stored value.
            preferences.StatisticsRange         = (StatisticsRange)comboStatisticsTimeFrame.SelectedIndex;
        }

        private void SynchronizeDefaultsTab()
        {
            // Copies no control values; it only raises a change notification for
            // PreferenceField.Locations.
            preferences.OnPreferenceChanged(new PreferenceChangedEventArgs(PreferenceField.Locations));
        }
        private void SynchronizeServiceFormatTab()
        {
            // Like SynchronizeDefaultsTab, this only raises a Locations change notification.
            preferences.OnPreferenceChanged(new PreferenceChangedEventArgs(PreferenceField.Locations));
        }

        private void SynchronizeElectronicLicensesTab()
        {
            preferences.AutoReports = checkAutoReports.Checked;

            // The array is rebuilt in list order from the current nodes, so added and removed
            // licenses take effect here. An empty list stores an empty array.
            int count = listLicenses.Nodes.Count;
            MusicLicense[] licenses = new MusicLicense[count];
            for (int index = 0; index < count; index++)
                licenses[index] = (MusicLicense)listLicenses.Nodes[index].Tag;
            preferences.MusicLicenses = licenses;
        }

        private void SynchronizeAdvancedTab()
        {
            preferences.CheckForDuplicateHymns              = nodeCheckForDuplicateHymns.IsChecked;
            preferences.CheckForDuplicateTunes              = nodeCheckForDuplicateTunes.IsChecked;
            preferences.CheckForElectronicOnlyHymns         = nodeCheckForElectronicOnlyHymns.IsChecked;
            preferences.WarnBeforeReplacingLiturgy          = nodeWarnBeforeReplacingLiturgy.IsChecked;
            preferences.ConfirmDeleteElements               = nodeConfirmDeleteElements.IsChecked;
        }


        // These methods handle tab selection events.
        /////////////////////////////////////////////////////////////////////// 
        private void tabPropertySheets_Selecting(object sender, System.Windows.Forms.TabControlCancelEventArgs e)
        {
            // Validates the tab being left, not the one being entered. On failure the selection
            // change is cancelled, so the user stays on the invalid page.
            if (!ValidateTab(lastTabIndex))
            {
                e.Cancel = true;
                return;
            }

            // Records the new tab and loads its page from preferences.
            InitializeTab(e.TabPageIndex);
        }

        // These methods handle validation and initialization of TabPages.
        ///////////////////////////////////////////////////////////////////////
        private bool ValidateTab(int index)
        {

            // Only the Locations page (index 1) has a check; every other index passes.
            switch (index)
            {
                case  1: // Locations
                    if (!pageLocations.IsValid)
                    {
                        // The page supplies its own error text, shown while the dialog remains
                        // open.
                        MessageBox.Show(pageLocations.GetErrorMessage(), "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                    break;
                default :
                    break;
            }
            return true;
        }
        private void InitializeTab(int index)
        {
            // Set before the switch, so even tabs with no page to load become the tab validated
            // next.
            lastTabIndex = index;
            switch (index)
            {
                case  1: // Locations
                    // The page is reloaded from preferences every time its tab is entered, and OK
                    // follows the page's validity.
                    pageLocations.Initialize(preferences);
                    btnOK.Enabled = pageLocations.IsValid;
                    break;
                case  2: // Service Times
                    pageServiceTimes.Initialize(preferences);
                    btnOK.Enabled = pageServiceTimes.IsValid;
                    break;
                case  3: // Service Format
                    pageServiceFormat.Initialize(preferences);
                    btnOK.Enabled = true;
                    break;
                // General, Electronic Licenses and Advanced load no page here and leave
                // btnOK.Enabled as it was.
                default :
                    break;
            }
        }

        /// <summary>
        /// The Locations page raises DataValidated as its data changes, so OK is enabled or
        /// disabled while the user edits.
        /// </summary>
        private void pageLocations_DataValidated(object sender, System.EventArgs e)
        {
            btnOK.Enabled = pageLocations.IsValid;
        }

        /// <summary>
        /// Same as pageLocations_DataValidated, for the Service Times page.
        /// </summary>
        private void  pageServiceTimes_DataValidated(object sender, System.EventArgs e)
        {
            btnOK.Enabled = pageServiceTimes.IsValid;
        }

        private void btnReportNow_Click(object sender, System.EventArgs e)
        {
            preferences.SendReport();
        }

        private void btnPrintReport_Click(object sender, System.EventArgs e)
        {
            preferences.PrintReport();
        }

        private void btnAddLicense_Click(object sender, System.EventArgs e)
        {
            // Appends a blank license and selects it, so the name and number boxes are ready to
            // edit it.
            CustomNode node = new CustomNode(new MusicLicense());
            listLicenses.Nodes.Add(node);
            listLicenses.SelectedNode = node;
        }

        private void btnRemoveLicense_Click(object sender, System.EventArgs e)
        {
            // With no selection, nothing is removed. Removal affects preferences only when OK
            // rebuilds the license array.
            RENVATRA.INode node = listLicenses.SelectedNode;
            if (node != null)
                node.Remove();
        }

        /// <summary>
        /// Edits the MusicLicense held in the selected node's Tag directly, and also renames and
        /// redraws the node. Filling the box in listLicenses_SelectedIndexChanged also runs this
        /// handler, which writes the same name back.
        /// </summary>
        private void textLicenseName_TextChanged(object sender, System.EventArgs e)
        {
            RENVATRA.INode node = listLicenses.SelectedNode;
            if (node != null)
            {
                MusicLicense license = node.Tag as MusicLicense;
                license.name = textLicenseName.Text;
                node.Text = textLicenseName.Text;
                listLicenses.RefreshNode(node);
            }
        }

        private void textLicenseNumber_TextChanged(object sender, System.EventArgs e)
        {
            RENVATRA.INode node = listLicenses.SelectedNode;
            if (node != null)
            {
                // The number is not shown in the list, so unlike the name handler, this one does
                // not refresh the node.
                MusicLicense license = node.Tag as MusicLicense;
                license.number = textLicenseNumber.Text;
            }
        }

        private void listLicenses_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            RENVATRA.INode node = listLicenses.SelectedNode;
            if (node != null)
            {
                // Loads the selected license into the detail boxes. Setting their Text fires the
                // TextChanged handlers, which write the same values back.
                MusicLicense license = node.Tag as MusicLicense;
                btnRemoveLicense.Enabled = true;
                panelLicenseDetail.Enabled = true;
                textLicenseName.Text = license.name;
                textLicenseNumber.Text = license.number;
            }
            else
            {
                // With no selection, the panel is disabled, but the boxes keep showing the last
                // license's text.
                btnRemoveLicense.Enabled = false;
                panelLicenseDetail.Enabled = false;
            }
        }

        private void checkGimmeBetas_CheckedChanged(object sender, System.EventArgs e)
        {
            // Skips the warning while the constructor is loading stored values.
            if (!internalSet)
            {
                if (checkGimmeBetas.Checked)
                {
                    // Warns only when the box is being turned on. Choosing Cancel unchecks it,
                    // which runs this handler again with Checked false and does nothing.
                    if (MessageBox.Show("You are electing to receive updates that have been tested less thoroughly and are likely to contain more bugs."
                        , "Lutheran Service Builder",  MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk)
                        == DialogResult.Cancel)
                        checkGimmeBetas.Checked = false;
                }
            }
        }

        /// <summary>
        /// Hovering a row shows that row's help text.
        /// </summary>
        private void treeOptionalDialogs_AfterHighlight(object sender, CustomTreeViewEventArgs e)
        {
            ShowLabelHelp(e.Node);
        }

        private void treeOptionalDialogs_AfterSelect(object sender, System.EventArgs e)
        {
            // Passing null makes ShowLabelHelp fall back to the selected row.
            ShowLabelHelp(null);
        }

        private void ShowLabelHelp(RENVATRA.INode hover)
        {
            RENVATRA.INode temp;
            // A hovered node takes precedence. Without one, the selected node is used, and if
            // neither exists the label is cleared.
            if (hover == null)
                temp = treeOptionalDialogs.SelectedNode;
            else
                temp = hover;

            if (temp == null)
                labelHelp.Text = "";
            else
                labelHelp.Text = temp.Tag.ToString();
        }
    }
}
