/*
 * Shows a read-only preview of the open service as a bulletin, laid out for its paper size,
 * margins and stylesheet, and lets the user print it or save it as RTF, HTML or DOC. Init hooks
 * the service's field-change event and calls DisplaySettings. DisplaySettings fills the side
 * labels, sets the auto-scale state and music scale while suppressEvent is raised, then calls
 * RefreshHtml to rebuild the preview. The size and style dialogs and the check boxes write their
 * choices to the service and call DisplaySettings again. CurrentStylesheet picks the stylesheet
 * that the preview, the scale calculation and every save share. The music scale moves between
 * textScale and the service's bulletinMusicScale, with suppressSet stopping the value from being
 * written straight back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Data;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using LANROTOR.Tasks;
using LANROTOR.Recordsets;
using RENVATRA;

namespace LANROTOR
{
    /// <summary>
    /// panelSide, panelFill, watermark, OpenService, dataSource and preferences are not declared
    /// here, so they are inherited from PlanServiceTaskBase.
    /// </summary>
    public sealed class BulletinTask : PlanServiceTaskBase
    {
        private Label label11;
        private Label labelPaperSize;
        private Label label15;
        private Label label14;
        private Label label17;
        private Label labelMarginTop;
        private Label labelLabelMarginsLeft;
        private Label labelMarginLeft;
        private Label label20;
        private Label labelMarginBottom;
        private Label labelLabelMarginsRight;
        private Label labelMarginRight;
        private Label label16;
        private Label label22;
        private Label labelStylesheet;
        /// <summary>
        /// Together with checkNoFormatting, this box decides CurrentStylesheet. The two handlers
        /// keep at most one of them checked.
        /// </summary>
        private CheckBox checkLargePrint;
        private Label label18;
        private LinkLabel linkChangeSize;
        private LinkLabel linkChangeStyle;
        private Button btnPrintBulletin;
        private Button btnSaveWord;
        private Label label1;
        private Panel panelBottom;
        /// <summary>
        /// The preview is read-only. RefreshHtml replaces its Html, DisplaySettings sets its
        /// PageWidth, and the print button prints whatever it currently shows.
        /// </summary>
        private HtmlContentEditor htmlPreview;
        private Label label2;
        private CheckBox checkNoFormatting;
        private Label label4;
        private Label label5;
        private LinkLabel linkChangePreferences;
        private Label label6;
        private CustomGroupBox groupSave;
        private Button btnSaveHtml;
        private Button btnSaveRtf;
        private SaveFileDialog saveBulletinDialog;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// This control is hidden. It ranges from 1 to 800, starts at 100, and is made read-only
        /// whenever auto-scale is on.
        /// </summary>
        private NumericUpDown upDownScale;
        private CheckBox checkAutoScale;
        private Label label3;
        /// <summary>
        /// Shows the music scale as a whole percentage of up to four characters. An edit is
        /// committed on Enter or when focus leaves the box.
        /// </summary>
        private CustomTextBox textScale;

        /// <summary>
        /// SaveBulletin lower-cases these names to get the default extension, so RTF, HTML and DOC
        /// give "rtf", "html" and "doc".
        /// </summary>
        enum BulletinFormat
        {
            RTF = 1,
            HTML = 2,
            DOC = 3
        }

        /// <summary>
        /// saveHtmlDialog is created only after InitializeComponent, and it must exist before any
        /// save button can be used.
        /// </summary>
        public BulletinTask(TheApp theApp)
            : base(theApp)
        {
            InitializeComponent();

            // Both filter lists keep the RTF, HTML, DOC order that BulletinFormat's values index
            // into.
            this.saveBulletinDialog.Filter = "Rich Text Documents (*.rtf)|*.rtf"
                + "|Html Document (*.html)|*.html"
                + "|Microsoft Word Documents (*.doc)|*.doc";
            // Saving goes through this dialog rather than saveBulletinDialog, because it also
            // offers the HighResImages choice that the HTML export reads.
            saveHtmlDialog = new global::SaveHtmlDialog();
            saveHtmlDialog.Filter = "Rich Text Documents (*.rtf)|*.rtf"
                + "|Html Document (*.html)|*.html"
                + "|Microsoft Word Documents (*.doc)|*.doc";
        }

        /// <summary>
        /// Builds the side and fill panels and wires each control's handler. Each SetChildIndex
        /// call with 0 moves that control to the front, so the last control called ends up first in
        /// the collection.
        /// </summary>
        private void InitializeComponent()
        {
            this.label11 = new System.Windows.Forms.Label();
            this.labelPaperSize = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.linkChangeSize = new System.Windows.Forms.LinkLabel();
            this.label14 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.labelMarginTop = new System.Windows.Forms.Label();
            this.labelLabelMarginsLeft = new System.Windows.Forms.Label();
            this.labelMarginLeft = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.labelMarginBottom = new System.Windows.Forms.Label();
            this.labelLabelMarginsRight = new System.Windows.Forms.Label();
            this.labelMarginRight = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.labelStylesheet = new System.Windows.Forms.Label();
            this.linkChangeStyle = new System.Windows.Forms.LinkLabel();
            this.checkLargePrint = new System.Windows.Forms.CheckBox();
            this.label18 = new System.Windows.Forms.Label();
            this.btnPrintBulletin = new System.Windows.Forms.Button();
            this.btnSaveWord = new System.Windows.Forms.Button();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.htmlPreview = new LANROTOR.HtmlContentEditor();
            this.checkNoFormatting = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.linkChangePreferences = new System.Windows.Forms.LinkLabel();
            this.label6 = new System.Windows.Forms.Label();
            this.groupSave = new CustomGroupBox();
            this.btnSaveHtml = new System.Windows.Forms.Button();
            this.btnSaveRtf = new System.Windows.Forms.Button();
            this.saveBulletinDialog = new System.Windows.Forms.SaveFileDialog();
            this.upDownScale = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.checkAutoScale = new System.Windows.Forms.CheckBox();
            this.textScale = new CustomTextBox();
            this.panelSide.SuspendLayout();
            this.panelFill.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.groupSave.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upDownScale)).BeginInit();
            this.SuspendLayout();
            // 
            // watermark
            // 
            this.watermark.Size = new System.Drawing.Size(200, 49);
            // 
            // panelSide
            // 
            this.panelSide.Controls.Add(this.textScale);
            this.panelSide.Controls.Add(this.upDownScale);
            this.panelSide.Controls.Add(this.groupSave);
            this.panelSide.Controls.Add(this.linkChangePreferences);
            this.panelSide.Controls.Add(this.label6);
            this.panelSide.Controls.Add(this.label5);
            this.panelSide.Controls.Add(this.checkAutoScale);
            this.panelSide.Controls.Add(this.checkNoFormatting);
            this.panelSide.Controls.Add(this.label3);
            this.panelSide.Controls.Add(this.label4);
            this.panelSide.Controls.Add(this.checkLargePrint);
            this.panelSide.Controls.Add(this.linkChangeSize);
            this.panelSide.Controls.Add(this.labelPaperSize);
            this.panelSide.Controls.Add(this.label11);
            this.panelSide.Controls.Add(this.label15);
            this.panelSide.Controls.Add(this.label14);
            this.panelSide.Controls.Add(this.label17);
            this.panelSide.Controls.Add(this.labelMarginTop);
            this.panelSide.Controls.Add(this.labelLabelMarginsLeft);
            this.panelSide.Controls.Add(this.labelMarginLeft);
            this.panelSide.Controls.Add(this.label20);
            this.panelSide.Controls.Add(this.labelMarginBottom);
            this.panelSide.Controls.Add(this.labelLabelMarginsRight);
            this.panelSide.Controls.Add(this.labelMarginRight);
            this.panelSide.Controls.Add(this.label22);
            this.panelSide.Controls.Add(this.labelStylesheet);
            this.panelSide.Controls.Add(this.linkChangeStyle);
            this.panelSide.Controls.Add(this.label18);
            this.panelSide.Controls.Add(this.label16);
            this.panelSide.Padding = new System.Windows.Forms.Padding(8, 16, 8, 16);
            this.panelSide.Size = new System.Drawing.Size(232, 623);
            this.panelSide.TabIndex = 0;
            this.panelSide.Controls.SetChildIndex(this.watermark, 0);
            this.panelSide.Controls.SetChildIndex(this.label16, 0);
            this.panelSide.Controls.SetChildIndex(this.label18, 0);
            this.panelSide.Controls.SetChildIndex(this.linkChangeStyle, 0);
            this.panelSide.Controls.SetChildIndex(this.labelStylesheet, 0);
            this.panelSide.Controls.SetChildIndex(this.label22, 0);
            this.panelSide.Controls.SetChildIndex(this.labelMarginRight, 0);
            this.panelSide.Controls.SetChildIndex(this.labelLabelMarginsRight, 0);
            this.panelSide.Controls.SetChildIndex(this.labelMarginBottom, 0);
            this.panelSide.Controls.SetChildIndex(this.label20, 0);
            this.panelSide.Controls.SetChildIndex(this.labelMarginLeft, 0);
            this.panelSide.Controls.SetChildIndex(this.labelLabelMarginsLeft, 0);
            this.panelSide.Controls.SetChildIndex(this.labelMarginTop, 0);
            this.panelSide.Controls.SetChildIndex(this.label17, 0);
            this.panelSide.Controls.SetChildIndex(this.label14, 0);
            this.panelSide.Controls.SetChildIndex(this.label15, 0);
            this.panelSide.Controls.SetChildIndex(this.label11, 0);
            this.panelSide.Controls.SetChildIndex(this.labelPaperSize, 0);
            this.panelSide.Controls.SetChildIndex(this.linkChangeSize, 0);
            this.panelSide.Controls.SetChildIndex(this.checkLargePrint, 0);
            this.panelSide.Controls.SetChildIndex(this.label4, 0);
            this.panelSide.Controls.SetChildIndex(this.label3, 0);
            this.panelSide.Controls.SetChildIndex(this.checkNoFormatting, 0);
            this.panelSide.Controls.SetChildIndex(this.checkAutoScale, 0);
            this.panelSide.Controls.SetChildIndex(this.label5, 0);
            this.panelSide.Controls.SetChildIndex(this.label6, 0);
            this.panelSide.Controls.SetChildIndex(this.linkChangePreferences, 0);
            this.panelSide.Controls.SetChildIndex(this.groupSave, 0);
            this.panelSide.Controls.SetChildIndex(this.upDownScale, 0);
            this.panelSide.Controls.SetChildIndex(this.textScale, 0);
            // 
            // panelFill
            // 
            this.panelFill.Controls.Add(this.htmlPreview);
            this.panelFill.Controls.Add(this.label1);
            this.panelFill.Controls.Add(this.panelBottom);
            this.panelFill.Padding = new System.Windows.Forms.Padding(16);
            this.panelFill.Size = new System.Drawing.Size(873, 623);
            this.panelFill.TabIndex = 1;
            this.panelFill.Controls.SetChildIndex(this.panelBottom, 0);
            this.panelFill.Controls.SetChildIndex(this.label1, 0);
            this.panelFill.Controls.SetChildIndex(this.htmlPreview, 0);
            // 
            // label11
            // 
            this.label11.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label11.Location = new System.Drawing.Point(16, 64);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(96, 16);
            this.label11.TabIndex = 1;
            this.label11.Text = "Size and layout:";
            // 
            // labelPaperSize
            // 
            this.labelPaperSize.Location = new System.Drawing.Point(104, 80);
            this.labelPaperSize.Name = "labelPaperSize";
            this.labelPaperSize.Size = new System.Drawing.Size(100, 16);
            this.labelPaperSize.TabIndex = 4;
            this.labelPaperSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label15
            // 
            this.label15.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label15.Location = new System.Drawing.Point(16, 80);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(88, 16);
            this.label15.TabIndex = 3;
            this.label15.Text = "Paper size:";
            this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // linkChangeSize
            // 
            this.linkChangeSize.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkChangeSize.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkChangeSize.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(79)))), ((int)(((byte)(145)))));
            this.linkChangeSize.Location = new System.Drawing.Point(128, 64);
            this.linkChangeSize.Name = "linkChangeSize";
            this.linkChangeSize.Size = new System.Drawing.Size(56, 16);
            this.linkChangeSize.TabIndex = 2;
            this.linkChangeSize.TabStop = true;
            this.linkChangeSize.Text = "(change)";
            this.linkChangeSize.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkChangeSize_LinkClicked);
            // 
            // label14
            // 
            this.label14.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label14.Location = new System.Drawing.Point(16, 96);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(88, 16);
            this.label14.TabIndex = 5;
            this.label14.Text = "Margins";
            this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label17
            // 
            this.label17.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label17.Location = new System.Drawing.Point(40, 112);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(64, 16);
            this.label17.TabIndex = 6;
            this.label17.Text = "Top:";
            this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelMarginTop
            // 
            this.labelMarginTop.Location = new System.Drawing.Point(104, 112);
            this.labelMarginTop.Name = "labelMarginTop";
            this.labelMarginTop.Size = new System.Drawing.Size(100, 16);
            this.labelMarginTop.TabIndex = 7;
            this.labelMarginTop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelLabelMarginsLeft
            // 
            this.labelLabelMarginsLeft.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelLabelMarginsLeft.Location = new System.Drawing.Point(40, 128);
            this.labelLabelMarginsLeft.Name = "labelLabelMarginsLeft";
            this.labelLabelMarginsLeft.Size = new System.Drawing.Size(64, 16);
            this.labelLabelMarginsLeft.TabIndex = 8;
            this.labelLabelMarginsLeft.Text = "Left:";
            this.labelLabelMarginsLeft.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelMarginLeft
            // 
            this.labelMarginLeft.Location = new System.Drawing.Point(104, 128);
            this.labelMarginLeft.Name = "labelMarginLeft";
            this.labelMarginLeft.Size = new System.Drawing.Size(100, 16);
            this.labelMarginLeft.TabIndex = 9;
            this.labelMarginLeft.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label20
            // 
            this.label20.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label20.Location = new System.Drawing.Point(40, 144);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(64, 16);
            this.label20.TabIndex = 10;
            this.label20.Text = "Bottom:";
            this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelMarginBottom
            // 
            this.labelMarginBottom.Location = new System.Drawing.Point(104, 144);
            this.labelMarginBottom.Name = "labelMarginBottom";
            this.labelMarginBottom.Size = new System.Drawing.Size(100, 16);
            this.labelMarginBottom.TabIndex = 11;
            this.labelMarginBottom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelLabelMarginsRight
            // 
            this.labelLabelMarginsRight.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelLabelMarginsRight.Location = new System.Drawing.Point(40, 160);
            this.labelLabelMarginsRight.Name = "labelLabelMarginsRight";
            this.labelLabelMarginsRight.Size = new System.Drawing.Size(64, 16);
            this.labelLabelMarginsRight.TabIndex = 12;
            this.labelLabelMarginsRight.Text = "Right:";
            this.labelLabelMarginsRight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelMarginRight
            // 
            this.labelMarginRight.Location = new System.Drawing.Point(104, 160);
            this.labelMarginRight.Name = "labelMarginRight";
            this.labelMarginRight.Size = new System.Drawing.Size(100, 16);
            this.labelMarginRight.TabIndex = 13;
            this.labelMarginRight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label16.Location = new System.Drawing.Point(16, 196);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(38, 12);
            this.label16.TabIndex = 14;
            this.label16.Text = "Style:";
            // 
            // label22
            // 
            this.label22.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label22.Location = new System.Drawing.Point(16, 212);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(88, 16);
            this.label22.TabIndex = 16;
            this.label22.Text = "Stylesheet:";
            this.label22.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelStylesheet
            // 
            this.labelStylesheet.Location = new System.Drawing.Point(104, 212);
            this.labelStylesheet.Name = "labelStylesheet";
            this.labelStylesheet.Size = new System.Drawing.Size(100, 16);
            this.labelStylesheet.TabIndex = 17;
            this.labelStylesheet.Text = "Default";
            this.labelStylesheet.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // linkChangeStyle
            // 
            this.linkChangeStyle.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkChangeStyle.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkChangeStyle.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(79)))), ((int)(((byte)(145)))));
            this.linkChangeStyle.Location = new System.Drawing.Point(128, 196);
            this.linkChangeStyle.Name = "linkChangeStyle";
            this.linkChangeStyle.Size = new System.Drawing.Size(56, 16);
            this.linkChangeStyle.TabIndex = 15;
            this.linkChangeStyle.TabStop = true;
            this.linkChangeStyle.Text = "(change)";
            this.linkChangeStyle.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkChangeStyle_LinkClicked);
            // 
            // checkLargePrint
            // 
            this.checkLargePrint.Location = new System.Drawing.Point(107, 229);
            this.checkLargePrint.Name = "checkLargePrint";
            this.checkLargePrint.Size = new System.Drawing.Size(24, 16);
            this.checkLargePrint.TabIndex = 21;
            this.checkLargePrint.CheckedChanged += new System.EventHandler(this.checkLargePrint_CheckedChanged);
            // 
            // label18
            // 
            this.label18.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label18.Location = new System.Drawing.Point(16, 228);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(88, 16);
            this.label18.TabIndex = 18;
            this.label18.Text = "Large print:";
            this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnPrintBulletin
            // 
            this.btnPrintBulletin.Image = global::LANROTOR.Properties.Resources.print;
            this.btnPrintBulletin.Location = new System.Drawing.Point(0, 10);
            this.btnPrintBulletin.Name = "btnPrintBulletin";
            this.btnPrintBulletin.Size = new System.Drawing.Size(56, 56);
            this.btnPrintBulletin.TabIndex = 0;
            this.btnPrintBulletin.UseVisualStyleBackColor = true;
            this.btnPrintBulletin.Click += new System.EventHandler(this.btnPrintBulletin_Click);
            // 
            // btnSaveWord
            // 
            this.btnSaveWord.Image = global::LANROTOR.Properties.Resources.save_word;
            this.btnSaveWord.Location = new System.Drawing.Point(129, 24);
            this.btnSaveWord.Name = "btnSaveWord";
            this.btnSaveWord.Size = new System.Drawing.Size(56, 56);
            this.btnSaveWord.TabIndex = 2;
            this.btnSaveWord.UseVisualStyleBackColor = true;
            this.btnSaveWord.Click += new System.EventHandler(this.btnSaveWord_Click);
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.btnPrintBulletin);
            this.panelBottom.Controls.Add(this.label2);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(16, 541);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(841, 66);
            this.panelBottom.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(58, 25);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(140, 34);
            this.label2.TabIndex = 1;
            this.label2.Text = "Print a proof of the service for previewing.";
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(841, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "Preview:";
            // 
            // htmlPreview
            // 
            this.htmlPreview.AllowSelection = false;
            this.htmlPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.htmlPreview.HighContrastImagesOnly = true;
            this.htmlPreview.IndentButtons = true;
            this.htmlPreview.IsContentCopyrighted = true;
            this.htmlPreview.Location = new System.Drawing.Point(16, 34);
            this.htmlPreview.Name = "htmlPreview";
            this.htmlPreview.PageLayout = true;
            this.htmlPreview.PageWidth = 8F;
            this.htmlPreview.ReadOnly = true;
            this.htmlPreview.ResponsoryButtons = true;
            this.htmlPreview.ShowToolbuttons = false;
            this.htmlPreview.Size = new System.Drawing.Size(841, 507);
            this.htmlPreview.TabIndex = 1;
            this.htmlPreview.TextOnly = false;
            // 
            // checkNoFormatting
            // 
            this.checkNoFormatting.Location = new System.Drawing.Point(107, 245);
            this.checkNoFormatting.Name = "checkNoFormatting";
            this.checkNoFormatting.Size = new System.Drawing.Size(24, 16);
            this.checkNoFormatting.TabIndex = 20;
            this.checkNoFormatting.CheckedChanged += new System.EventHandler(this.checkNoFormatting_CheckedChanged);
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(16, 244);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(88, 16);
            this.label4.TabIndex = 19;
            this.label4.Text = "No formatting:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(16, 296);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(88, 16);
            this.label5.TabIndex = 24;
            this.label5.Text = "Scale music:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // linkChangePreferences
            // 
            this.linkChangePreferences.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkChangePreferences.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkChangePreferences.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(79)))), ((int)(((byte)(145)))));
            this.linkChangePreferences.Location = new System.Drawing.Point(128, 280);
            this.linkChangePreferences.Name = "linkChangePreferences";
            this.linkChangePreferences.Size = new System.Drawing.Size(56, 16);
            this.linkChangePreferences.TabIndex = 23;
            this.linkChangePreferences.TabStop = true;
            this.linkChangePreferences.Text = "(change)";
            this.linkChangePreferences.Visible = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(16, 280);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(87, 12);
            this.label6.TabIndex = 22;
            this.label6.Text = "Miscellaneous:";
            // 
            // groupSave
            // 
            this.groupSave.AutoSizeLabel = true;
            this.groupSave.BorderColor = System.Drawing.Color.Black;
            this.groupSave.BorderOpacity = 60;
            this.groupSave.BorderRadius = 6;
            this.groupSave.BorderSmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            this.groupSave.BorderWeight = 1F;
            this.groupSave.Controls.Add(this.btnSaveHtml);
            this.groupSave.Controls.Add(this.btnSaveRtf);
            this.groupSave.Controls.Add(this.btnSaveWord);
            this.groupSave.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupSave.Location = new System.Drawing.Point(16, 364);
            this.groupSave.Name = "groupSave";
            this.groupSave.Padding = new System.Windows.Forms.Padding(6, 19, 6, 6);
            this.groupSave.Size = new System.Drawing.Size(199, 90);
            this.groupSave.TabIndex = 26;
            this.groupSave.TabStop = false;
            this.groupSave.Text = "Save bulletin in a popular format:";
            this.groupSave.UseCustomDrawing = true;
            // 
            // btnSaveHtml
            // 
            this.btnSaveHtml.Image = global::LANROTOR.Properties.Resources.save_html;
            this.btnSaveHtml.Location = new System.Drawing.Point(71, 24);
            this.btnSaveHtml.Name = "btnSaveHtml";
            this.btnSaveHtml.Size = new System.Drawing.Size(56, 56);
            this.btnSaveHtml.TabIndex = 1;
            this.btnSaveHtml.UseVisualStyleBackColor = true;
            this.btnSaveHtml.Click += new System.EventHandler(this.btnSaveHtml_Click);
            // 
            // btnSaveRtf
            // 
            this.btnSaveRtf.Image = global::LANROTOR.Properties.Resources.save_rtf;
            this.btnSaveRtf.Location = new System.Drawing.Point(13, 24);
            this.btnSaveRtf.Name = "btnSaveRtf";
            this.btnSaveRtf.Size = new System.Drawing.Size(56, 56);
            this.btnSaveRtf.TabIndex = 0;
            this.btnSaveRtf.UseVisualStyleBackColor = true;
            this.btnSaveRtf.Click += new System.EventHandler(this.btnSaveRtf_Click);
            // 
            // saveBulletinDialog
            // 
            this.saveBulletinDialog.Title = "Lutheran Service Builder - Save Bulletin";
            // 
            // upDownScale
            // 
            this.upDownScale.Location = new System.Drawing.Point(16, 522);
            this.upDownScale.Maximum = new decimal(new int[] {
            800,
            0,
            0,
            0});
            this.upDownScale.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.upDownScale.Name = "upDownScale";
            this.upDownScale.ReadOnly = true;
            this.upDownScale.Size = new System.Drawing.Size(54, 20);
            this.upDownScale.TabIndex = 2;
            this.upDownScale.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.upDownScale.Visible = false;
            this.upDownScale.ValueChanged += new System.EventHandler(this.upDownScale_ValueChanged);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(16, 314);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(88, 16);
            this.label3.TabIndex = 19;
            this.label3.Text = "Auto scale:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkAutoScale
            // 
            this.checkAutoScale.Checked = true;
            this.checkAutoScale.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkAutoScale.Location = new System.Drawing.Point(107, 315);
            this.checkAutoScale.Name = "checkAutoScale";
            this.checkAutoScale.Size = new System.Drawing.Size(24, 16);
            this.checkAutoScale.TabIndex = 20;
            this.checkAutoScale.CheckedChanged += new System.EventHandler(this.checkAutoScale_CheckedChanged);
            // 
            // textScale
            // 
            this.textScale.Location = new System.Drawing.Point(107, 294);
            this.textScale.MaxLength = 4;
            this.textScale.Name = "textScale";
            this.textScale.ReadOnly = true;
            this.textScale.Size = new System.Drawing.Size(54, 20);
            this.textScale.TabIndex = 2;
            this.textScale.UseBlackBorder = true;
            this.textScale.Leave += new System.EventHandler(this.textScale_Leave);
            this.textScale.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textScale_KeyPress);
            // 
            // BulletinTask
            // 
            this.Name = "BulletinTask";
            this.Size = new System.Drawing.Size(1105, 623);
            this.panelSide.ResumeLayout(false);
            this.panelSide.PerformLayout();
            this.panelFill.ResumeLayout(false);
            this.panelFill.PerformLayout();
            this.panelBottom.ResumeLayout(false);
            this.groupSave.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.upDownScale)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// When disposing, the components container is released before the base class disposes its
        /// own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The icon's two images are embedded TIFF resources, one for the normal state and one for
        /// mouse-over. No disabled image is given.
        /// </summary>
        public override TaskIcon GetTaskIcon()
        {
            // The resources are looked up in the assembly that defines BulletinTask, so their
            // names must match resources embedded in that assembly.
            Assembly assembly = Assembly.GetAssembly(typeof(BulletinTask));
            int width = 56;
            int viewerOffset = -6;
            TaskIcon taskIcon = new TaskIcon(this);
            taskIcon.width = width;
            taskIcon.viewerOffset = viewerOffset;
            taskIcon.disabledImage = null;
            taskIcon.mouseOutImage = RENVATRA.Utilities.FromResource(assembly,
                "LANROTOR.Artwork.[task_out] bulletin.tiff");
            taskIcon.mouseOverImage = RENVATRA.Utilities.FromResource(assembly,
                "LANROTOR.Artwork.[task_over] bulletin.tiff");
            taskIcon.isMouseOver = false;
            taskIcon.tooltip = "Prepare a bulletin to be printed";
            return taskIcon;
        }

        /// <summary>
        /// Init keeps the service it hooked here, so it can unhook that same instance even after
        /// OpenService has changed.
        /// </summary>
        private LANROTOR.Recordsets.Service service;

        /// <summary>
        /// Returns the result of DisplaySettings, which is true when no service is open or when
        /// generation finishes.
        /// </summary>
        protected override bool Init()
        {
            // The handler is detached from the previous service first, so repeated Init calls
            // never leave it attached twice or to a stale service.
            if (this.service != null)
                this.service.AfterFieldChanged -= this.OpenService_AfterFieldChanged;

            this.service = this.OpenService;

            if (this.service != null)
                this.service.AfterFieldChanged += this.OpenService_AfterFieldChanged;

            // With allowCancel true, cancelling the HTML generation makes Init return false.
            return DisplaySettings(true);
        }

        /// <summary>
        /// The validate argument is not used. The open service is saved and success is reported
        /// whatever happens.
        /// </summary>
        public override bool Save(bool validate)
        {
            this.OpenService.Save();
            return true;
        }

        /// <summary>
        /// Only forwards to the base class. Re-hooking the field-change handler happens in Init.
        /// </summary>
        protected override void OnOpenServiceChanged(ServiceChangedEventArgs e)
        {
            base.OnOpenServiceChanged(e);
        }

        /// <summary>
        /// This flag is true only while DisplaySettings sets the auto-scale box and the music
        /// scale. Both OpenService_AfterFieldChanged and checkAutoScale_CheckedChanged read it.
        /// </summary>
        bool suppressEvent = false;

        /// <summary>
        /// Receives every field change on the hooked service. Any field other than the one listed
        /// is ignored.
        /// </summary>
        void OpenService_AfterFieldChanged(object sender, RENVATRA.Recordsets.Record2FieldChangedEventArgs e)
        {
            switch (e.Field)
            {
                // Only a music scale change rebuilds the preview here. During DisplaySettings it
                // is skipped, because that method refreshes the preview itself.
                case "bulletinMusicScale":
                    if (!this.suppressEvent)
                        this.RefreshHtml(false);
                    break;
            }
        }

        #region Events

        /// <summary>
        /// The dialog lists the data source's stylesheets with the service's current one
        /// preselected. Only OK writes the choice back; Cancel leaves the service unchanged.
        /// </summary>
        private void linkChangeStyle_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (BulletinStyleDialog dialog = new BulletinStyleDialog(this.dataSource.Stylesheets))
            {
                dialog.Stylesheet = this.OpenService.Stylesheet;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    this.OpenService.Stylesheet = dialog.Stylesheet;
                    // false is passed so the user cannot cancel this refresh. A new stylesheet can
                    // also change the Normal indent that the auto scale depends on.
                    this.DisplaySettings(false);
                }
            }
        }

        /// <summary>
        /// The seven layout values are copied into the dialog and copied back only on OK.
        /// DisplaySettings then updates the labels, the preview width and the auto scale, all of
        /// which depend on them.
        /// </summary>
        private void linkChangeSize_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (BulletinSizeDialog dialog = new BulletinSizeDialog())
            {
                dialog.PaperWidth = this.OpenService.paperWidth;
                dialog.PaperHeight = this.OpenService.paperHeight;
                dialog.Folded = this.OpenService.folded;
                dialog.MarginTop = this.OpenService.marginTop;
                dialog.MarginLeft = this.OpenService.marginLeft;
                dialog.MarginBottom = this.OpenService.marginBottom;
                dialog.MarginRight = this.OpenService.marginRight;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    this.OpenService.paperWidth = dialog.PaperWidth;
                    this.OpenService.paperHeight = dialog.PaperHeight;
                    this.OpenService.folded = dialog.Folded;
                    this.OpenService.marginTop = dialog.MarginTop;
                    this.OpenService.marginLeft = dialog.MarginLeft;
                    this.OpenService.marginBottom = dialog.MarginBottom;
                    this.OpenService.marginRight = dialog.MarginRight;
                    this.DisplaySettings(false);
                }
            }
        }

        private void checkLargePrint_CheckedChanged(object sender, EventArgs e)
        {
            // Large print and no formatting exclude each other. Clearing the other box raises its
            // own handler, which also calls DisplaySettings.
            if (this.checkLargePrint.Checked)
                this.checkNoFormatting.Checked = false;
            // The stylesheet link only makes sense when the service's own stylesheet is in use, so
            // it is hidden while either override is checked.
            this.linkChangeStyle.Visible = !this.checkLargePrint.Checked
                && !this.checkNoFormatting.Checked;
            // CurrentStylesheet has just changed with the box, so the label is updated at once.
            this.labelStylesheet.Text = this.CurrentStylesheet.ToString();
            this.DisplaySettings(false);
        }

        private void checkNoFormatting_CheckedChanged(object sender, EventArgs e)
        {
            // This mirrors checkLargePrint_CheckedChanged: checking this box clears large print.
            if (this.checkNoFormatting.Checked)
                this.checkLargePrint.Checked = false;
            this.linkChangeStyle.Visible = !this.checkLargePrint.Checked
                && !this.checkNoFormatting.Checked;
            this.labelStylesheet.Text = this.CurrentStylesheet.ToString();
            this.DisplaySettings(false);
        }


        /// <summary>
        /// The three save buttons differ only in the format they pass. That format sets the
        /// dialog's initial filter and default extension.
        /// </summary>
        private void btnSaveRtf_Click(object sender, EventArgs e)
        {
            this.SaveBulletin(BulletinFormat.RTF);
        }

        private void btnSaveHtml_Click(object sender, EventArgs e)
        {
            this.SaveBulletin(BulletinFormat.HTML);
        }

        private void btnSaveWord_Click(object sender, EventArgs e)
        {
            this.SaveBulletin(BulletinFormat.DOC);
        }

        /// <summary>
        /// Prints the preview as last refreshed, so the proof matches what is on screen.
        /// </summary>
        private void btnPrintBulletin_Click(object sender, EventArgs e)
        {
            // Printing goes through a template file whose path comes from the utilities.
            string hfpPathname = RENVATRA.Utilities.GetPathOfPrintTemplate();
            this.htmlPreview.Print(false, hfpPathname);
        }

        #endregion

        /// <summary>
        /// Returns false if the user cancels the HTML generation process.
        /// </summary>
        private bool DisplaySettings(bool allowCancel)
        {
            // With no open service, nothing is displayed and the method reports success.
            if (this.OpenService != null)
            {
                // For example, width 8.5, height 11 and folded give 8.5"x11" folded. When not
                // folded, a trailing space remains.
                this.labelPaperSize.Text = String.Format("{0}\"x{1}\" {2}",
                    this.OpenService.paperWidth,
                    this.OpenService.paperHeight,
                    (this.OpenService.folded ? "folded" : ""));
                // Each margin is cast to float and given an inch mark, so a margin of 0.5 shows as
                // 0.5".
                this.labelMarginLeft.Text = ((float)this.OpenService.marginLeft).ToString() + "\"";
                this.labelMarginTop.Text = ((float)this.OpenService.marginTop).ToString() + "\"";
                this.labelMarginRight.Text = ((float)this.OpenService.marginRight).ToString() + "\"";
                this.labelMarginBottom.Text = ((float)this.OpenService.marginBottom).ToString() + "\"";
                this.labelStylesheet.Text = this.CurrentStylesheet.ToString();

                // Setting checkAutoScale and the music scale would each raise handlers that
                // refresh the preview. suppressEvent holds those off so the HTML is rebuilt only
                // once, at the end of this method.
                this.suppressEvent = true;
                // The box is the inverse of the service's flag. If its value changes,
                // checkAutoScale_CheckedChanged runs, writes the flag back, and skips its own
                // recompute because suppressEvent is set.
                this.checkAutoScale.Checked = !this.OpenService.bulletinDontAutoScale;
                // This runs after the box is set, so the mode it checks is the service's current
                // one.
                this.SetBulletinMusicScaleAuto();
                this.suppressEvent = false;

                // The preview's page width follows the service so that on-screen layout matches
                // the chosen paper and margins.
                this.htmlPreview.PageWidth = (float)this.OpenService.GetPageWidth();
                // A cancel during generation is passed on to the caller as false.
                return this.RefreshHtml(allowCancel);
            }
            return true;
        }

        /// <summary>
        /// Returns false if the user cancels the HTML generation process.
        /// </summary>
        private bool RefreshHtml(bool allowCancel)
        {
            try
            {
                // With allowCancel true, the user can abort generation. That surfaces as a
                // UserCancelException, and the method then returns false.
                string html = this.OpenService.ToHtml(this.CurrentStylesheet, false, true, allowCancel);
                // The preview is replaced only after generation succeeds, so a cancel keeps the
                // previous preview.
                this.htmlPreview.Html = html;
            }
            catch (RENVATRA.UserCancelException)
            {
                // Only a user cancel is caught here. Any other exception from ToHtml reaches the
                // caller.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Large print takes precedence over no formatting. The service's stylesheet is used only
        /// when neither box is checked.
        /// </summary>
        private Stylesheet CurrentStylesheet
        {
            // Because the preview, the scale calculation, the label and every save read this
            // property, the two check boxes affect all of them.
            get
            {
                if (this.checkLargePrint.Checked)
                    return Stylesheet.LargePrint;
                else if (this.checkNoFormatting.Checked)
                    return Stylesheet.Empty;
                else
                    return this.OpenService.Stylesheet;
            }
        }

        /// <summary>
        /// Prepares saveHtmlDialog from the button's format and shows it. It then generates the
        /// document in the filter the user left selected and writes it through a single
        /// StreamWriter.
        /// </summary>
        private void SaveBulletin(BulletinFormat defaultFormat)
        {
            // The writer is declared outside the loop so the cancel handler and the finally block
            // can both close it. It is reset to null after each close.
            StreamWriter writer = null;
            // FilterIndex is 1-based, so the enum values 1 to 3 must stay in step with the order
            // of the filter entries: RTF, HTML, DOC.
            this.saveHtmlDialog.FilterIndex = (int)defaultFormat;
            this.saveHtmlDialog.DefaultExt = defaultFormat.ToString().ToLower();
            // The suggested file name comes from preferences for the open service. The chosen
            // extension is still enforced after the dialog closes.
            this.saveHtmlDialog.FileName = this.preferences.GetSuggestedFilename(this.OpenService);
            // The loop reopens the dialog only after an access or IO error that the user answers
            // with OK. A finished save, a cancelled dialog or a Cancel answer all leave the loop.
            while (true)
            {
                try
                {
                    // If the dialog is cancelled, nothing is written and the break that follows
                    // ends the loop.
                    if (this.saveHtmlDialog.ShowDialog() == DialogResult.OK)
                    {
                        string pathname = this.saveHtmlDialog.FileName;
                        // DefaultExt comes from the button pressed, not from the filter chosen.
                        // The check is an exact, case-sensitive match, so "Sunday" becomes
                        // "Sunday.rtf" and "Sunday.RTF" becomes "Sunday.RTF.rtf".
                        if (Path.GetExtension(pathname) != "." + this.saveHtmlDialog.DefaultExt)
                            pathname = pathname + "." + this.saveHtmlDialog.DefaultExt;
                        try
                        {
                            // An access or IO failure while creating the file is caught by the
                            // general handler below. It is shown in a message box and ends the
                            // save without reopening the dialog.
                            writer = File.CreateText(pathname);
                            // This switches on the filter the user left selected, which may differ
                            // from the button pressed. Picking "Html Document" after clicking the
                            // RTF button writes HTML.
                            switch ((BulletinFormat)this.saveHtmlDialog.FilterIndex)
                            {
                                case BulletinFormat.HTML:
                                    // HighResImages is whatever the user chose in the dialog. With
                                    // true as the last argument, generation can be cancelled,
                                    // which raises UserCancelException.
                                    string html = this.OpenService.ToHtml(this.CurrentStylesheet,
                                        this.saveHtmlDialog.HighResImages, true, true);
                                    // Images go in a folder beside the file, and every dot in the
                                    // file name becomes an underscore.
                                    // "C:\Bulletins\Easter.v2.html" gives
                                    // "C:\Bulletins\Easter_v2_images".
                                    string imagesFolder = String.Format("{0}\\{1}_images",
                                        Path.GetDirectoryName(this.saveHtmlDialog.FileName),
                                        Path.GetFileNameWithoutExtension(pathname).Replace(".", "_"));
                                    // The returned HTML is what gets written, so its image
                                    // references must match the folder the images were copied to.
                                    html = Globals.CopyImagesToPath(html, imagesFolder);
                                    // Only the HTML text goes into the file. The images sit in the
                                    // separate folder filled by CopyImagesToPath.
                                    writer.Write(html);
                                    // Usage is queued only after the document text has been
                                    // written.
                                    this.dataSource.ReportQueue.Add(this.OpenService, UsageServices.UsedFormat.Bulletin);
                                    break;
                                case BulletinFormat.RTF:
                                case BulletinFormat.DOC:
                                    // DOC and RTF both write the same RTF text, so a .doc file
                                    // holds RTF content.
                                    writer.Write(this.OpenService.ToRtf(this.CurrentStylesheet, true, true));
                                    // The report is added only after the write returns, so a
                                    // cancelled or failed generation queues nothing.
                                    this.dataSource.ReportQueue.Add(this.OpenService, UsageServices.UsedFormat.Bulletin);
                                    break;
                            }
                        }
                        catch (RENVATRA.UserCancelException)
                        {
                            // The writer is closed before the delete so the half-written file is
                            // not held open. A cancelled generation then leaves no partial
                            // document behind.
                            if (writer != null)
                            {
                                writer.Close();
                                writer.Dispose();
                                writer = null;
                            }
                            try
                            {
                                // pathname carries the enforced extension, so it names the file
                                // that CreateText actually made.
                                File.Delete(pathname);
                            }
                            catch (Exception ex)
                            {
                                // A failed delete is only logged, because the user already chose
                                // to cancel.
                                DebugLog.WriteLine("BulletinTask.SaveBulletin.DeleteFile: "
                                    + ex.Message);
                            }
                        }
                        catch (Exception ex)
                        {
                            // After the error is logged and shown, control reaches the break that
                            // follows, so the dialog is not offered again.
                            DebugLog.WriteLine("BulletinTask.SaveBulletin: " + ex.Message);
                            MessageBox.Show("An error occurred while generating the document:\r\n"
                                + ex.Message, "Lutheran Service Builder", MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                        }
                        finally
                        {
                            // This runs on success and on a reported error. After a cancel the
                            // writer is already null, so nothing is closed twice.
                            if (writer != null)
                            {
                                writer.Flush();
                                writer.Close();
                                writer.Dispose();
                                writer = null;
                            }
                        }
                    }
                    // Reached after the dialog closes with OK or Cancel, or after the inner
                    // handlers run. Only the two outer handlers below can cause another pass.
                    break;
                }
                catch (UnauthorizedAccessException)
                {
                    // OK goes round the loop and reopens the dialog, while Cancel abandons the
                    // save.
                    if (MessageBox.Show("You do not have permission to access this file.",
                        "Lutheran Service Builder", MessageBoxButtons.OKCancel,
                            MessageBoxIcon.Error) == DialogResult.Cancel)
                    {
                        break;
                    }
                }
                catch (IOException ex)
                {
                    // The message is reworded by replacing the phrase "The process cannot access"
                    // with "Cannot save to", then shown with the same OK-to-retry choice.
                    if (MessageBox.Show(ex.Message.Replace("The process cannot access", "Cannot save to"),
                        "Lutheran Service Builder", MessageBoxButtons.OKCancel,
                            MessageBoxIcon.Error) == DialogResult.Cancel)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// While auto-scale is on, both scale inputs are read-only, so the scale can only be edited
        /// by hand when it is off.
        /// </summary>
        private void checkAutoScale_CheckedChanged(object sender, EventArgs e)
        {
            bool auto = this.checkAutoScale.Checked;
            this.upDownScale.ReadOnly = auto;
            this.textScale.ReadOnly = auto;
            // The choice is stored on the service as its inverse, so a service with the flag unset
            // auto-scales by default.
            this.OpenService.bulletinDontAutoScale = !auto;
            // Only turning auto on recomputes the scale. Turning it off keeps the last value for
            // manual editing.
            if (!this.suppressEvent && auto)
                this.SetBulletinMusicScaleAuto();
        }

        /// <summary>
        /// This flag is true only while SetBulletinMusicScaleAuto writes textScale.Text.
        /// textScaleChanged checks it.
        /// </summary>
        bool suppressSet = false;
        /// <summary>
        /// One dialog is reused for every save. SaveBulletin resets its filter index, default
        /// extension and file name each time.
        /// </summary>
        global::SaveHtmlDialog saveHtmlDialog;

        /// <summary>
        /// In auto mode this recomputes the scale from the page width and the current stylesheet.
        /// In either mode it then shows the stored scale in textScale.
        /// </summary>
        private void SetBulletinMusicScaleAuto()
        {
            // In manual mode the stored scale is kept as is, but the text box is still refreshed
            // from it below.
            if (!this.OpenService.bulletinDontAutoScale)
            {
                float paperWidth = (float)this.OpenService.GetPageWidth();
                // The indent comes from CurrentStylesheet, so large print or no formatting can
                // change the result for the same paper.
                float indent = paperWidth - this.CurrentStylesheet.styles[Style.Name.Normal].paragraphIndent;
                // Scale is (page width minus the Normal style's paragraph indent) / 5, rounded to
                // two places. A width of 5.5 with an indent of 0.5 gives 1.0, shown as "100".
                float scale = indent / 5f;

                // Rounding to two places keeps the percentage shown in textScale a whole number,
                // so 0.9833 becomes 0.98 and shows as 98.
                scale = (float)Math.Round(scale, 2);

                // The scale is written to the service even when suppressEvent holds off the
                // preview refresh. DisplaySettings refreshes the preview afterwards.
                this.OpenService.bulletinMusicScale = scale;
            }
            // suppressSet stops textScaleChanged from writing the displayed value back into the
            // service while it is being set here.
            this.suppressSet = true;
            // The box shows a percentage, while the service stores a factor. 1.25 shows as "125".
            this.textScale.Text = (this.OpenService.bulletinMusicScale * 100).ToString();
            this.suppressSet = false;
        }

        private void upDownScale_ValueChanged(object sender, EventArgs e)
        {
        }

        private void textScale_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits, backspace, Enter and delete are accepted. With MaxLength 4, the largest
            // entry is 9999.
            int key = e.KeyChar;
            // A digit such as '5' skips the switch and is typed as usual. A letter such as 'a'
            // falls to the default case.
            if (key < '0' || key > '9')
            {
                switch (key)
                {
                    case '\b':
                    case '\r':
                    case '\x007F':
                        break;
                    default:
                        // Marking the key handled drops it, so it never reaches the text box.
                        e.Handled = true;
                        break;
                }
            }
            // Enter commits the value at once instead of waiting for focus to leave the box.
            if (key == '\r')//13
                this.textScaleChanged();
        }

        /// <summary>
        /// This is the other commit point besides Enter, so an edit left without pressing Enter
        /// still reaches the service.
        /// </summary>
        private void textScale_Leave(object sender, EventArgs e)
        {
            this.textScaleChanged();
        }

        /// <summary>
        /// Turns the percentage in textScale back into the factor stored on the service. It is
        /// called on Enter and when focus leaves the box.
        /// </summary>
        private void textScaleChanged()
        {
            float value;
            // Empty or non-numeric text leaves the stored scale unchanged. "150" becomes a factor
            // of 1.5.
            if (!this.suppressSet && float.TryParse(this.textScale.Text, out value))
                this.OpenService.bulletinMusicScale = value / 100f;
        }
    }
}
