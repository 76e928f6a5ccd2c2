namespace LANROTOR {
    sealed partial class BulletinStyleDialog {
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox comboStyles;
        private System.Windows.Forms.Panel panelBorder;
        private StylesPane stylesPane;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox comboStyleSheets;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabFont;
        private System.Windows.Forms.TabPage tabSpacing;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox checkStyleUnderlined;
        private System.Windows.Forms.CheckBox checkStyleItalic;
        private System.Windows.Forms.CheckBox checkStyleBold;
        private System.Windows.Forms.CheckBox checkStyleUppercase;
        private System.Windows.Forms.CheckBox checkStyleLowercase;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnStyleColor;
        private System.Windows.Forms.PictureBox pictureStyleColor;
        private System.Windows.Forms.ComboBox comboStyleFontSize;
        private System.Windows.Forms.ComboBox comboStyleFont;
        private System.Windows.Forms.ColorDialog colorDialog;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.ComboBox comboStyleAlign;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.CheckBox checkRightAlignTab;
        private CustomUpDown numStyleLeftIndent;
        private CustomUpDown numStyleFirstLineIndent;
        private CustomUpDown numStyleAfterSpacing;
        private CustomUpDown numStyleBeforeSpacing;
        private CustomUpDown numericUpDown1;
        private CustomUpDown numStyleLineSpacing;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TabPage tabStylesheet;
        private System.Windows.Forms.CheckBox checkScriptureInColumns;
        private System.Windows.Forms.CheckBox checkHymnsInColumns;
        private System.Windows.Forms.GroupBox groupColumns;
        private System.Windows.Forms.Label label13;
        private CustomUpDown upDownGutter;
        private System.Windows.Forms.Label label12;
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.comboStyles = new System.Windows.Forms.ComboBox();
            this.panelBorder = new System.Windows.Forms.Panel();
            this.stylesPane = new LANROTOR.StylesPane();
            this.label9 = new System.Windows.Forms.Label();
            this.comboStyleSheets = new System.Windows.Forms.ComboBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabStylesheet = new System.Windows.Forms.TabPage();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.upDownLinesAfterContent = new System.Windows.Forms.NumericUpDown();
            this.upDownLinesAfterCaption = new System.Windows.Forms.NumericUpDown();
            this.label20 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.groupColumns = new System.Windows.Forms.GroupBox();
            this.label13 = new System.Windows.Forms.Label();
            this.upDownGutter = new LANROTOR.CustomUpDown();
            this.checkScriptureInColumns = new System.Windows.Forms.CheckBox();
            this.checkHymnsInColumns = new System.Windows.Forms.CheckBox();
            this.label12 = new System.Windows.Forms.Label();
            this.tabFont = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkStyleUnderlined = new System.Windows.Forms.CheckBox();
            this.checkStyleItalic = new System.Windows.Forms.CheckBox();
            this.checkStyleBold = new System.Windows.Forms.CheckBox();
            this.checkStyleUppercase = new System.Windows.Forms.CheckBox();
            this.checkStyleLowercase = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnStyleColor = new System.Windows.Forms.Button();
            this.pictureStyleColor = new System.Windows.Forms.PictureBox();
            this.comboStyleFontSize = new System.Windows.Forms.ComboBox();
            this.comboStyleFont = new System.Windows.Forms.ComboBox();
            this.tabSpacing = new System.Windows.Forms.TabPage();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.numStyleFirstLineIndent = new LANROTOR.CustomUpDown();
            this.numStyleLeftIndent = new LANROTOR.CustomUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.comboStyleAlign = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.numStyleLineSpacing = new LANROTOR.CustomUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this.numStyleAfterSpacing = new LANROTOR.CustomUpDown();
            this.numStyleBeforeSpacing = new LANROTOR.CustomUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.checkRightAlignTab = new System.Windows.Forms.CheckBox();
            this.tabAdvanced = new System.Windows.Forms.TabPage();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.textSuffix = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.textPrefix = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.btnSave = new System.Windows.Forms.Button();
            this.numericUpDown1 = new LANROTOR.CustomUpDown();
            this.checkRemoveTables = new System.Windows.Forms.CheckBox();
            this.panelBorder.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabStylesheet.SuspendLayout();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upDownLinesAfterContent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.upDownLinesAfterCaption)).BeginInit();
            this.groupColumns.SuspendLayout();
            this.tabFont.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureStyleColor)).BeginInit();
            this.tabSpacing.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.tabAdvanced.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(432, 437);
            this.btnOK.TabIndex = 9;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(513, 437);
            this.btnCancel.TabIndex = 10;
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(177, 64);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(88, 23);
            this.btnAdd.TabIndex = 3;
            this.btnAdd.Text = "Save &As...";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(15, 64);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 23);
            this.btnDelete.TabIndex = 4;
            this.btnDelete.Text = "&Delete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(16, 114);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(136, 16);
            this.label8.TabIndex = 6;
            this.label8.Text = "Style to Modify:";
            // 
            // comboStyles
            // 
            this.comboStyles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboStyles.FormattingEnabled = true;
            this.comboStyles.Items.AddRange(new object[] {
            "Normal Text",
            "Heading",
            "Caption",
            "Rubric",
            "Subcaption",
            "Copyright"});
            this.comboStyles.Location = new System.Drawing.Point(16, 130);
            this.comboStyles.Name = "comboStyles";
            this.comboStyles.Size = new System.Drawing.Size(296, 21);
            this.comboStyles.TabIndex = 7;
            this.comboStyles.SelectedIndexChanged += new System.EventHandler(this.comboStyles_SelectedIndexChanged);
            // 
            // panelBorder
            // 
            this.panelBorder.AutoScroll = true;
            this.panelBorder.BackColor = System.Drawing.Color.White;
            this.panelBorder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelBorder.Controls.Add(this.stylesPane);
            this.panelBorder.Location = new System.Drawing.Point(16, 162);
            this.panelBorder.Name = "panelBorder";
            this.panelBorder.Size = new System.Drawing.Size(296, 254);
            this.panelBorder.TabIndex = 8;
            this.panelBorder.Scroll += new System.Windows.Forms.ScrollEventHandler(this.panelBorder_Scroll);
            // 
            // stylesPane
            // 
            this.stylesPane.BackColor = System.Drawing.Color.White;
            this.stylesPane.Location = new System.Drawing.Point(0, 0);
            this.stylesPane.Name = "stylesPane";
            this.stylesPane.SelectedStyle = -1;
            this.stylesPane.Size = new System.Drawing.Size(264, 192);
            this.stylesPane.Styles = null;
            this.stylesPane.TabIndex = 0;
            this.stylesPane.TabStop = false;
            this.stylesPane.SelectedStyleChanged += new LANROTOR.SelectedStyleChangedHandler(this.stylesPane_SelectedStyleChanged);
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(16, 24);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(136, 16);
            this.label9.TabIndex = 0;
            this.label9.Text = "Stylesheets:";
            // 
            // comboStyleSheets
            // 
            this.comboStyleSheets.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboStyleSheets.FormattingEnabled = true;
            this.comboStyleSheets.Location = new System.Drawing.Point(16, 40);
            this.comboStyleSheets.Name = "comboStyleSheets";
            this.comboStyleSheets.Size = new System.Drawing.Size(296, 21);
            this.comboStyleSheets.TabIndex = 1;
            this.comboStyleSheets.SelectedIndexChanged += new System.EventHandler(this.comboStyleSheets_SelectedIndexChanged);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabStylesheet);
            this.tabControl.Controls.Add(this.tabFont);
            this.tabControl.Controls.Add(this.tabSpacing);
            this.tabControl.Controls.Add(this.tabAdvanced);
            this.tabControl.Location = new System.Drawing.Point(328, 24);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(252, 392);
            this.tabControl.TabIndex = 11;
            // 
            // tabStylesheet
            // 
            this.tabStylesheet.Controls.Add(this.groupBox5);
            this.tabStylesheet.Controls.Add(this.groupColumns);
            this.tabStylesheet.Controls.Add(this.checkRemoveTables);
            this.tabStylesheet.Location = new System.Drawing.Point(4, 22);
            this.tabStylesheet.Name = "tabStylesheet";
            this.tabStylesheet.Padding = new System.Windows.Forms.Padding(3);
            this.tabStylesheet.Size = new System.Drawing.Size(244, 366);
            this.tabStylesheet.TabIndex = 2;
            this.tabStylesheet.Text = "Stylesheet";
            this.tabStylesheet.UseVisualStyleBackColor = true;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.upDownLinesAfterContent);
            this.groupBox5.Controls.Add(this.upDownLinesAfterCaption);
            this.groupBox5.Controls.Add(this.label20);
            this.groupBox5.Controls.Add(this.label19);
            this.groupBox5.Location = new System.Drawing.Point(18, 186);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(194, 142);
            this.groupBox5.TabIndex = 50;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Line Breaks";
            // 
            // upDownLinesAfterContent
            // 
            this.upDownLinesAfterContent.Location = new System.Drawing.Point(125, 109);
            this.upDownLinesAfterContent.Maximum = new decimal(new int[] {
            9,
            0,
            0,
            0});
            this.upDownLinesAfterContent.Name = "upDownLinesAfterContent";
            this.upDownLinesAfterContent.Size = new System.Drawing.Size(43, 20);
            this.upDownLinesAfterContent.TabIndex = 8;
            this.upDownLinesAfterContent.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.upDownLinesAfterContent.ValueChanged += new System.EventHandler(this.upDownLinesAfterContent_ValueChanged);
            // 
            // upDownLinesAfterCaption
            // 
            this.upDownLinesAfterCaption.Location = new System.Drawing.Point(125, 50);
            this.upDownLinesAfterCaption.Maximum = new decimal(new int[] {
            9,
            0,
            0,
            0});
            this.upDownLinesAfterCaption.Name = "upDownLinesAfterCaption";
            this.upDownLinesAfterCaption.Size = new System.Drawing.Size(43, 20);
            this.upDownLinesAfterCaption.TabIndex = 8;
            this.upDownLinesAfterCaption.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.upDownLinesAfterCaption.ValueChanged += new System.EventHandler(this.upDownLinesAfterCaption_ValueChanged);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(12, 78);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(172, 26);
            this.label20.TabIndex = 7;
            this.label20.Text = "How many line breaks should there\r\nbe after an element with content?";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(12, 21);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(172, 26);
            this.label19.TabIndex = 7;
            this.label19.Text = "How many line breaks should there\r\nbe after a caption with no content?";
            // 
            // groupColumns
            // 
            this.groupColumns.Controls.Add(this.label13);
            this.groupColumns.Controls.Add(this.upDownGutter);
            this.groupColumns.Controls.Add(this.checkScriptureInColumns);
            this.groupColumns.Controls.Add(this.checkHymnsInColumns);
            this.groupColumns.Controls.Add(this.label12);
            this.groupColumns.Location = new System.Drawing.Point(18, 20);
            this.groupColumns.Name = "groupColumns";
            this.groupColumns.Size = new System.Drawing.Size(202, 150);
            this.groupColumns.TabIndex = 49;
            this.groupColumns.TabStop = false;
            this.groupColumns.Text = "Columns";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(12, 21);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(177, 39);
            this.label13.TabIndex = 49;
            this.label13.Text = "Note: Columns are not supported in\r\nHTML bulletins and will not show up\r\nin the B" +
                "uilder\'s internal preview.";
            // 
            // upDownGutter
            // 
            this.upDownGutter.DecimalPlaces = 2;
            this.upDownGutter.Enabled = false;
            this.upDownGutter.Increment = new decimal(new int[] {
            5,
            0,
            0,
            131072});
            this.upDownGutter.Location = new System.Drawing.Point(70, 113);
            this.upDownGutter.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.upDownGutter.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.upDownGutter.Name = "upDownGutter";
            this.upDownGutter.Padding = new System.Windows.Forms.Padding(3, 3, 18, 0);
            this.upDownGutter.ShowInches = true;
            this.upDownGutter.Size = new System.Drawing.Size(80, 20);
            this.upDownGutter.TabIndex = 24;
            this.upDownGutter.Units = "in";
            this.upDownGutter.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.upDownGutter.ValueChanged += new System.EventHandler(this.upDownGutter_ValueChanged);
            // 
            // checkScriptureInColumns
            // 
            this.checkScriptureInColumns.AutoSize = true;
            this.checkScriptureInColumns.Location = new System.Drawing.Point(15, 92);
            this.checkScriptureInColumns.Name = "checkScriptureInColumns";
            this.checkScriptureInColumns.Size = new System.Drawing.Size(163, 17);
            this.checkScriptureInColumns.TabIndex = 23;
            this.checkScriptureInColumns.Text = "Print scripture in two columns";
            this.checkScriptureInColumns.UseVisualStyleBackColor = true;
            this.checkScriptureInColumns.CheckedChanged += new System.EventHandler(this.checkScriptureInColumns_CheckedChanged);
            // 
            // checkHymnsInColumns
            // 
            this.checkHymnsInColumns.AutoSize = true;
            this.checkHymnsInColumns.Location = new System.Drawing.Point(15, 72);
            this.checkHymnsInColumns.Name = "checkHymnsInColumns";
            this.checkHymnsInColumns.Size = new System.Drawing.Size(153, 17);
            this.checkHymnsInColumns.TabIndex = 22;
            this.checkHymnsInColumns.Text = "Print hymns in two columns";
            this.checkHymnsInColumns.UseVisualStyleBackColor = true;
            this.checkHymnsInColumns.CheckedChanged += new System.EventHandler(this.checkHymnsInColumns_CheckedChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Enabled = false;
            this.label12.Location = new System.Drawing.Point(32, 115);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(39, 13);
            this.label12.TabIndex = 46;
            this.label12.Text = "Gutter:";
            // 
            // tabFont
            // 
            this.tabFont.Controls.Add(this.groupBox1);
            this.tabFont.Controls.Add(this.label7);
            this.tabFont.Controls.Add(this.label5);
            this.tabFont.Controls.Add(this.groupBox2);
            this.tabFont.Controls.Add(this.comboStyleFontSize);
            this.tabFont.Controls.Add(this.comboStyleFont);
            this.tabFont.Location = new System.Drawing.Point(4, 22);
            this.tabFont.Name = "tabFont";
            this.tabFont.Size = new System.Drawing.Size(244, 350);
            this.tabFont.TabIndex = 0;
            this.tabFont.Text = "Font";
            this.tabFont.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkStyleUnderlined);
            this.groupBox1.Controls.Add(this.checkStyleItalic);
            this.groupBox1.Controls.Add(this.checkStyleBold);
            this.groupBox1.Controls.Add(this.checkStyleUppercase);
            this.groupBox1.Controls.Add(this.checkStyleLowercase);
            this.groupBox1.Location = new System.Drawing.Point(24, 232);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(200, 104);
            this.groupBox1.TabIndex = 34;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Effects";
            // 
            // checkStyleUnderlined
            // 
            this.checkStyleUnderlined.AutoSize = true;
            this.checkStyleUnderlined.Location = new System.Drawing.Point(16, 73);
            this.checkStyleUnderlined.Name = "checkStyleUnderlined";
            this.checkStyleUnderlined.Size = new System.Drawing.Size(77, 17);
            this.checkStyleUnderlined.TabIndex = 11;
            this.checkStyleUnderlined.Text = "&Underlined";
            this.checkStyleUnderlined.Click += new System.EventHandler(this.RefreshStyleHandler);
            // 
            // checkStyleItalic
            // 
            this.checkStyleItalic.AutoSize = true;
            this.checkStyleItalic.Location = new System.Drawing.Point(16, 49);
            this.checkStyleItalic.Name = "checkStyleItalic";
            this.checkStyleItalic.Size = new System.Drawing.Size(48, 17);
            this.checkStyleItalic.TabIndex = 10;
            this.checkStyleItalic.Text = "&Italic";
            this.checkStyleItalic.Click += new System.EventHandler(this.RefreshStyleHandler);
            // 
            // checkStyleBold
            // 
            this.checkStyleBold.AutoSize = true;
            this.checkStyleBold.Location = new System.Drawing.Point(16, 25);
            this.checkStyleBold.Name = "checkStyleBold";
            this.checkStyleBold.Size = new System.Drawing.Size(47, 17);
            this.checkStyleBold.TabIndex = 9;
            this.checkStyleBold.Text = "&Bold";
            this.checkStyleBold.Click += new System.EventHandler(this.RefreshStyleHandler);
            // 
            // checkStyleUppercase
            // 
            this.checkStyleUppercase.AutoSize = true;
            this.checkStyleUppercase.Location = new System.Drawing.Point(104, 49);
            this.checkStyleUppercase.Name = "checkStyleUppercase";
            this.checkStyleUppercase.Size = new System.Drawing.Size(78, 17);
            this.checkStyleUppercase.TabIndex = 13;
            this.checkStyleUppercase.Text = "Uppercase";
            this.checkStyleUppercase.Click += new System.EventHandler(this.checkStyleUppercase_Click);
            // 
            // checkStyleLowercase
            // 
            this.checkStyleLowercase.AutoSize = true;
            this.checkStyleLowercase.Location = new System.Drawing.Point(104, 25);
            this.checkStyleLowercase.Name = "checkStyleLowercase";
            this.checkStyleLowercase.Size = new System.Drawing.Size(78, 17);
            this.checkStyleLowercase.TabIndex = 12;
            this.checkStyleLowercase.Text = "Lowercase";
            this.checkStyleLowercase.Click += new System.EventHandler(this.checkStyleLowercase_Click);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(160, 96);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(64, 16);
            this.label7.TabIndex = 33;
            this.label7.Text = "Font Size:";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(24, 96);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(128, 16);
            this.label5.TabIndex = 32;
            this.label5.Text = "Font:";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnStyleColor);
            this.groupBox2.Controls.Add(this.pictureStyleColor);
            this.groupBox2.Location = new System.Drawing.Point(24, 16);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(200, 72);
            this.groupBox2.TabIndex = 31;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Font Color";
            // 
            // btnStyleColor
            // 
            this.btnStyleColor.Location = new System.Drawing.Point(24, 32);
            this.btnStyleColor.Name = "btnStyleColor";
            this.btnStyleColor.Size = new System.Drawing.Size(104, 23);
            this.btnStyleColor.TabIndex = 16;
            this.btnStyleColor.Text = "Change &Color...";
            this.btnStyleColor.Click += new System.EventHandler(this.btnStyleColor_Click);
            // 
            // pictureStyleColor
            // 
            this.pictureStyleColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureStyleColor.Location = new System.Drawing.Point(144, 32);
            this.pictureStyleColor.Name = "pictureStyleColor";
            this.pictureStyleColor.Size = new System.Drawing.Size(24, 21);
            this.pictureStyleColor.TabIndex = 15;
            this.pictureStyleColor.TabStop = false;
            this.pictureStyleColor.BackColorChanged += new System.EventHandler(this.RefreshStyleHandler);
            // 
            // comboStyleFontSize
            // 
            this.comboStyleFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.comboStyleFontSize.FormattingEnabled = true;
            this.comboStyleFontSize.IntegralHeight = false;
            this.comboStyleFontSize.Location = new System.Drawing.Point(160, 112);
            this.comboStyleFontSize.Name = "comboStyleFontSize";
            this.comboStyleFontSize.Size = new System.Drawing.Size(64, 112);
            this.comboStyleFontSize.TabIndex = 15;
            this.comboStyleFontSize.SelectedIndexChanged += new System.EventHandler(this.RefreshStyleHandler);
            // 
            // comboStyleFont
            // 
            this.comboStyleFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.comboStyleFont.FormattingEnabled = true;
            this.comboStyleFont.IntegralHeight = false;
            this.comboStyleFont.Location = new System.Drawing.Point(24, 112);
            this.comboStyleFont.Name = "comboStyleFont";
            this.comboStyleFont.Size = new System.Drawing.Size(128, 112);
            this.comboStyleFont.TabIndex = 14;
            this.comboStyleFont.SelectedIndexChanged += new System.EventHandler(this.comboStyleFont_SelectedIndexChanged);
            // 
            // tabSpacing
            // 
            this.tabSpacing.Controls.Add(this.groupBox3);
            this.tabSpacing.Controls.Add(this.comboStyleAlign);
            this.tabSpacing.Controls.Add(this.label1);
            this.tabSpacing.Controls.Add(this.groupBox4);
            this.tabSpacing.Controls.Add(this.checkRightAlignTab);
            this.tabSpacing.Location = new System.Drawing.Point(4, 22);
            this.tabSpacing.Name = "tabSpacing";
            this.tabSpacing.Size = new System.Drawing.Size(244, 350);
            this.tabSpacing.TabIndex = 1;
            this.tabSpacing.Text = "Spacing";
            this.tabSpacing.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.numStyleFirstLineIndent);
            this.groupBox3.Controls.Add(this.numStyleLeftIndent);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Location = new System.Drawing.Point(24, 80);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(200, 82);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Indentation";
            // 
            // numStyleFirstLineIndent
            // 
            this.numStyleFirstLineIndent.DecimalPlaces = 2;
            this.numStyleFirstLineIndent.Increment = new decimal(new int[] {
            5,
            0,
            0,
            131072});
            this.numStyleFirstLineIndent.Location = new System.Drawing.Point(97, 45);
            this.numStyleFirstLineIndent.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numStyleFirstLineIndent.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numStyleFirstLineIndent.Name = "numStyleFirstLineIndent";
            this.numStyleFirstLineIndent.Padding = new System.Windows.Forms.Padding(3, 3, 18, 0);
            this.numStyleFirstLineIndent.ShowInches = true;
            this.numStyleFirstLineIndent.Size = new System.Drawing.Size(80, 20);
            this.numStyleFirstLineIndent.TabIndex = 18;
            this.numStyleFirstLineIndent.Units = "in";
            this.numStyleFirstLineIndent.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numStyleFirstLineIndent.ValueChanged += new System.EventHandler(this.RefreshStyleHandler);
            // 
            // numStyleLeftIndent
            // 
            this.numStyleLeftIndent.DecimalPlaces = 2;
            this.numStyleLeftIndent.Increment = new decimal(new int[] {
            5,
            0,
            0,
            131072});
            this.numStyleLeftIndent.Location = new System.Drawing.Point(97, 21);
            this.numStyleLeftIndent.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numStyleLeftIndent.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numStyleLeftIndent.Name = "numStyleLeftIndent";
            this.numStyleLeftIndent.Padding = new System.Windows.Forms.Padding(3, 3, 18, 0);
            this.numStyleLeftIndent.ShowInches = true;
            this.numStyleLeftIndent.Size = new System.Drawing.Size(80, 20);
            this.numStyleLeftIndent.TabIndex = 17;
            this.numStyleLeftIndent.Units = "in";
            this.numStyleLeftIndent.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numStyleLeftIndent.ValueChanged += new System.EventHandler(this.RefreshStyleHandler);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(19, 49);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(52, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "First Line:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(19, 25);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Paragraph:";
            // 
            // comboStyleAlign
            // 
            this.comboStyleAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboStyleAlign.FormattingEnabled = true;
            this.comboStyleAlign.Items.AddRange(new object[] {
            "Left",
            "Center",
            "Right"});
            this.comboStyleAlign.Location = new System.Drawing.Point(24, 40);
            this.comboStyleAlign.Name = "comboStyleAlign";
            this.comboStyleAlign.Size = new System.Drawing.Size(121, 21);
            this.comboStyleAlign.TabIndex = 16;
            this.comboStyleAlign.SelectedIndexChanged += new System.EventHandler(this.RefreshStyleHandler);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(24, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Alignment:";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.numStyleLineSpacing);
            this.groupBox4.Controls.Add(this.label11);
            this.groupBox4.Controls.Add(this.numStyleAfterSpacing);
            this.groupBox4.Controls.Add(this.numStyleBeforeSpacing);
            this.groupBox4.Controls.Add(this.label10);
            this.groupBox4.Controls.Add(this.label6);
            this.groupBox4.Location = new System.Drawing.Point(24, 181);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(200, 106);
            this.groupBox4.TabIndex = 3;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Spacing";
            // 
            // numStyleLineSpacing
            // 
            this.numStyleLineSpacing.DecimalPlaces = 0;
            this.numStyleLineSpacing.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numStyleLineSpacing.Location = new System.Drawing.Point(97, 69);
            this.numStyleLineSpacing.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.numStyleLineSpacing.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numStyleLineSpacing.Name = "numStyleLineSpacing";
            this.numStyleLineSpacing.Padding = new System.Windows.Forms.Padding(3, 3, 18, 0);
            this.numStyleLineSpacing.ShowInches = true;
            this.numStyleLineSpacing.Size = new System.Drawing.Size(80, 20);
            this.numStyleLineSpacing.TabIndex = 21;
            this.numStyleLineSpacing.Units = "%";
            this.numStyleLineSpacing.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numStyleLineSpacing.ValueChanged += new System.EventHandler(this.RefreshStyleHandler);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(19, 73);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(76, 13);
            this.label11.TabIndex = 10;
            this.label11.Text = "Between lines:";
            // 
            // numStyleAfterSpacing
            // 
            this.numStyleAfterSpacing.DecimalPlaces = 2;
            this.numStyleAfterSpacing.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numStyleAfterSpacing.Location = new System.Drawing.Point(97, 45);
            this.numStyleAfterSpacing.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numStyleAfterSpacing.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numStyleAfterSpacing.Name = "numStyleAfterSpacing";
            this.numStyleAfterSpacing.Padding = new System.Windows.Forms.Padding(3, 3, 18, 0);
            this.numStyleAfterSpacing.ShowInches = true;
            this.numStyleAfterSpacing.Size = new System.Drawing.Size(80, 20);
            this.numStyleAfterSpacing.TabIndex = 20;
            this.numStyleAfterSpacing.Units = "pt";
            this.numStyleAfterSpacing.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numStyleAfterSpacing.ValueChanged += new System.EventHandler(this.RefreshStyleHandler);
            // 
            // numStyleBeforeSpacing
            // 
            this.numStyleBeforeSpacing.DecimalPlaces = 2;
            this.numStyleBeforeSpacing.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numStyleBeforeSpacing.Location = new System.Drawing.Point(97, 21);
            this.numStyleBeforeSpacing.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numStyleBeforeSpacing.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numStyleBeforeSpacing.Name = "numStyleBeforeSpacing";
            this.numStyleBeforeSpacing.Padding = new System.Windows.Forms.Padding(3, 3, 18, 0);
            this.numStyleBeforeSpacing.ShowInches = true;
            this.numStyleBeforeSpacing.Size = new System.Drawing.Size(80, 20);
            this.numStyleBeforeSpacing.TabIndex = 19;
            this.numStyleBeforeSpacing.Units = "pt";
            this.numStyleBeforeSpacing.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numStyleBeforeSpacing.ValueChanged += new System.EventHandler(this.RefreshStyleHandler);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(19, 25);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(41, 13);
            this.label10.TabIndex = 4;
            this.label10.Text = "Before:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(19, 49);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(32, 13);
            this.label6.TabIndex = 3;
            this.label6.Text = "After:";
            // 
            // checkRightAlignTab
            // 
            this.checkRightAlignTab.Location = new System.Drawing.Point(24, 40);
            this.checkRightAlignTab.Name = "checkRightAlignTab";
            this.checkRightAlignTab.Size = new System.Drawing.Size(200, 24);
            this.checkRightAlignTab.TabIndex = 4;
            this.checkRightAlignTab.Text = "Right-align using tab";
            this.checkRightAlignTab.Visible = false;
            this.checkRightAlignTab.CheckedChanged += new System.EventHandler(this.checkRightAlignTab_CheckedChanged);
            // 
            // tabAdvanced
            // 
            this.tabAdvanced.Controls.Add(this.label16);
            this.tabAdvanced.Controls.Add(this.label15);
            this.tabAdvanced.Controls.Add(this.textSuffix);
            this.tabAdvanced.Controls.Add(this.label14);
            this.tabAdvanced.Controls.Add(this.textPrefix);
            this.tabAdvanced.Controls.Add(this.label3);
            this.tabAdvanced.Location = new System.Drawing.Point(4, 22);
            this.tabAdvanced.Name = "tabAdvanced";
            this.tabAdvanced.Padding = new System.Windows.Forms.Padding(3);
            this.tabAdvanced.Size = new System.Drawing.Size(244, 350);
            this.tabAdvanced.TabIndex = 3;
            this.tabAdvanced.Text = "Advanced";
            this.tabAdvanced.UseVisualStyleBackColor = true;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(24, 129);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(138, 104);
            this.label16.TabIndex = 2;
            this.label16.Text = "To use the following special\r\ncharacters, enter:\r\n\r\n\\r to add a line break\r\n\\t t" +
                "o add a tab\r\n\\m to add an em-dash\r\n\\n to add an en-dash\r\n\\\\ to use the character \'" +
                "\\\'\r\n";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(24, 23);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(202, 26);
            this.label15.TabIndex = 2;
            this.label15.Text = "You can prepend and append characters\r\nto your styles.";
            // 
            // textSuffix
            // 
            this.textSuffix.Location = new System.Drawing.Point(73, 91);
            this.textSuffix.Name = "textSuffix";
            this.textSuffix.Size = new System.Drawing.Size(140, 20);
            this.textSuffix.TabIndex = 1;
            this.textSuffix.TextChanged += new System.EventHandler(this.RefreshStyleHandler);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(24, 94);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(36, 13);
            this.label14.TabIndex = 0;
            this.label14.Text = "Suffix:";
            // 
            // textPrefix
            // 
            this.textPrefix.Location = new System.Drawing.Point(73, 65);
            this.textPrefix.Name = "textPrefix";
            this.textPrefix.Size = new System.Drawing.Size(140, 20);
            this.textPrefix.TabIndex = 1;
            this.textPrefix.TextChanged += new System.EventHandler(this.RefreshStyleHandler);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(24, 68);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(36, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Prefix:";
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(96, 64);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "&Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.DecimalPlaces = 2;
            this.numericUpDown1.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown1.Location = new System.Drawing.Point(96, 28);
            this.numericUpDown1.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDown1.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Padding = new System.Windows.Forms.Padding(3, 3, 18, 0);
            this.numericUpDown1.ShowInches = true;
            this.numericUpDown1.Size = new System.Drawing.Size(80, 20);
            this.numericUpDown1.TabIndex = 5;
            this.numericUpDown1.Units = "\"";
            this.numericUpDown1.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // checkRemoveTables
            // 
            this.checkRemoveTables.AutoSize = true;
            this.checkRemoveTables.Location = new System.Drawing.Point(18, 340);
            this.checkRemoveTables.Name = "checkRemoveTables";
            this.checkRemoveTables.Size = new System.Drawing.Size(97, 17);
            this.checkRemoveTables.TabIndex = 22;
            this.checkRemoveTables.Text = "Remove tables";
            this.checkRemoveTables.UseVisualStyleBackColor = true;
            this.checkRemoveTables.CheckedChanged += new System.EventHandler(this.checkRemoveTables_CheckedChanged);
            // 
            // BulletinStyleDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(598, 472);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.comboStyles);
            this.Controls.Add(this.panelBorder);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.comboStyleSheets);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.label9);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MinimumSize = new System.Drawing.Size(604, 482);
            this.Name = "BulletinStyleDialog";
            this.Text = "Bulletin Styles";
            this.Controls.SetChildIndex(this.label9, 0);
            this.Controls.SetChildIndex(this.tabControl, 0);
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.btnAdd, 0);
            this.Controls.SetChildIndex(this.comboStyleSheets, 0);
            this.Controls.SetChildIndex(this.btnDelete, 0);
            this.Controls.SetChildIndex(this.panelBorder, 0);
            this.Controls.SetChildIndex(this.comboStyles, 0);
            this.Controls.SetChildIndex(this.label8, 0);
            this.Controls.SetChildIndex(this.btnOK, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.panelBorder.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabStylesheet.ResumeLayout(false);
            this.tabStylesheet.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upDownLinesAfterContent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.upDownLinesAfterCaption)).EndInit();
            this.groupColumns.ResumeLayout(false);
            this.groupColumns.PerformLayout();
            this.tabFont.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureStyleColor)).EndInit();
            this.tabSpacing.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.tabAdvanced.ResumeLayout(false);
            this.tabAdvanced.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.TabPage tabAdvanced;
        private System.Windows.Forms.TextBox textPrefix;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textSuffix;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.NumericUpDown upDownLinesAfterCaption;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.NumericUpDown upDownLinesAfterContent;
        private System.Windows.Forms.CheckBox checkRemoveTables;
    }
}
