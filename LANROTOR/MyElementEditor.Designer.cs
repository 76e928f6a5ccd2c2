using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LANROTOR {
    partial class MyElementEditor {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.labelName = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox2 = new LANROTOR.CustomGroupBox();
            this.copyrightsView = new LANROTOR.Dialogs.CopyrightsView();
            this.groupBox1 = new LANROTOR.CustomGroupBox();
            this.authorsView = new LANROTOR.Dialogs.AuthorsView();
            this.textName = new LANROTOR.CustomTextBox();
            this.htmlEditor = new LANROTOR.HtmlContentEditor();
            this.radioText = new LANROTOR.OfficeRadioButton();
            this.radioMelody = new LANROTOR.OfficeRadioButton();
            this.radioSetting = new LANROTOR.OfficeRadioButton();
            this.textMusicTabs = new LANROTOR.TextMusicTabs();
            this.panel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelName.Location = new System.Drawing.Point(1, 9);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(42, 12);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Name:";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.textName);
            this.panel1.Controls.Add(this.labelName);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(656, 160);
            this.panel1.TabIndex = 1;
            // 
            // groupBox2
            // 
            this.groupBox2.AutoSizeLabel = true;
            this.groupBox2.BorderColor = System.Drawing.Color.Black;
            this.groupBox2.BorderOpacity = 60;
            this.groupBox2.BorderRadius = 6;
            this.groupBox2.BorderSmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            this.groupBox2.BorderWeight = 1F;
            this.groupBox2.Controls.Add(this.copyrightsView);
            this.groupBox2.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox2.Location = new System.Drawing.Point(241, 37);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(6);
            this.groupBox2.Size = new System.Drawing.Size(226, 114);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Copyrights";
            this.groupBox2.UseCustomDrawing = true;
            // 
            // copyrightsView
            // 
            this.copyrightsView.AutoSize2 = false;
            this.copyrightsView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
            this.copyrightsView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.copyrightsView.Location = new System.Drawing.Point(14, 20);
            this.copyrightsView.Name = "copyrightsView";
            this.copyrightsView.Size = new System.Drawing.Size(192, 88);
            this.copyrightsView.TabIndex = 0;
            this.copyrightsView.CopyrightsChanged += new System.EventHandler(this.copyrightsView_CopyrightsChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.AutoSizeLabel = true;
            this.groupBox1.BorderColor = System.Drawing.Color.Black;
            this.groupBox1.BorderOpacity = 60;
            this.groupBox1.BorderRadius = 6;
            this.groupBox1.BorderSmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            this.groupBox1.BorderWeight = 1F;
            this.groupBox1.Controls.Add(this.authorsView);
            this.groupBox1.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(0, 37);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(6);
            this.groupBox1.Size = new System.Drawing.Size(226, 114);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Authors";
            this.groupBox1.UseCustomDrawing = true;
            // 
            // authorsView
            // 
            this.authorsView.AutoSize2 = false;
            this.authorsView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
            this.authorsView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.authorsView.Location = new System.Drawing.Point(14, 20);
            this.authorsView.Name = "authorsView";
            this.authorsView.Size = new System.Drawing.Size(192, 88);
            this.authorsView.TabIndex = 0;
            this.authorsView.AuthorsChanged += new System.EventHandler(this.authorsView_AuthorsChanged);
            // 
            // textName
            // 
            this.textName.Location = new System.Drawing.Point(46, 5);
            this.textName.Name = "textName";
            this.textName.Size = new System.Drawing.Size(180, 20);
            this.textName.TabIndex = 1;
            this.textName.UseBlackBorder = true;
            this.textName.TextChanged += new System.EventHandler(this.textName_TextChanged);
            // 
            // htmlEditor
            // 
            this.htmlEditor.AllowSelection = true;
            this.htmlEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.htmlEditor.HighContrastImagesOnly = true;
            this.htmlEditor.IndentButtons = true;
            this.htmlEditor.IsContentCopyrighted = false;
            this.htmlEditor.Location = new System.Drawing.Point(0, 188);
            this.htmlEditor.Name = "htmlEditor";
            this.htmlEditor.PageLayout = true;
            this.htmlEditor.PageWidth = 8F;
            this.htmlEditor.ReadOnly = false;
            this.htmlEditor.ResponsoryButtons = true;
            this.htmlEditor.ShowToolbuttons = true;
            this.htmlEditor.Size = new System.Drawing.Size(656, 320);
            this.htmlEditor.TabIndex = 0;
            this.htmlEditor.TextOnly = false;
            this.htmlEditor.ContentChanged += new System.EventHandler(this.htmlEditor_ContentChanged);
            // 
            // radioText
            // 
            this.radioText.EnableSuperselection = false;
            this.radioText.Image = null;
            this.radioText.ImageDown = null;
            this.radioText.ImageOver = null;
            this.radioText.Location = new System.Drawing.Point(0, 0);
            this.radioText.Name = "radioText";
            this.radioText.Size = new System.Drawing.Size(104, 24);
            this.radioText.Superselect = false;
            this.radioText.SuperselectColor = System.Drawing.Color.Blue;
            this.radioText.TabIndex = 0;
            // 
            // radioMelody
            // 
            this.radioMelody.EnableSuperselection = false;
            this.radioMelody.Image = null;
            this.radioMelody.ImageDown = null;
            this.radioMelody.ImageOver = null;
            this.radioMelody.Location = new System.Drawing.Point(0, 0);
            this.radioMelody.Name = "radioMelody";
            this.radioMelody.Size = new System.Drawing.Size(104, 24);
            this.radioMelody.Superselect = false;
            this.radioMelody.SuperselectColor = System.Drawing.Color.Blue;
            this.radioMelody.TabIndex = 0;
            // 
            // radioSetting
            // 
            this.radioSetting.EnableSuperselection = false;
            this.radioSetting.Image = null;
            this.radioSetting.ImageDown = null;
            this.radioSetting.ImageOver = null;
            this.radioSetting.Location = new System.Drawing.Point(0, 0);
            this.radioSetting.Name = "radioSetting";
            this.radioSetting.Size = new System.Drawing.Size(104, 24);
            this.radioSetting.Superselect = false;
            this.radioSetting.SuperselectColor = System.Drawing.Color.Blue;
            this.radioSetting.TabIndex = 0;
            // 
            // textMusicTabs
            // 
            this.textMusicTabs.ChangeTabOnEnable = false;
            this.textMusicTabs.Dock = System.Windows.Forms.DockStyle.Top;
            this.textMusicTabs.Location = new System.Drawing.Point(0, 160);
            this.textMusicTabs.MelodyEnabled = true;
            this.textMusicTabs.MelodyVisible = true;
            this.textMusicTabs.Name = "textMusicTabs";
            this.textMusicTabs.SelectedTab = LANROTOR.UsageServices.UsedTextMusic.TextOnly;
            this.textMusicTabs.SettingEnabled = true;
            this.textMusicTabs.SettingVisible = true;
            this.textMusicTabs.Size = new System.Drawing.Size(656, 28);
            this.textMusicTabs.TabIndex = 2;
            this.textMusicTabs.TextEnabled = true;
            this.textMusicTabs.TextMusic = LANROTOR.Recordsets.TextMusic.MusicOnly;
            this.textMusicTabs.TextVisible = true;
            this.textMusicTabs.TitleVisible = true;
            this.textMusicTabs.UseTextMusic = true;
            this.textMusicTabs.SelectedTabChanged += new System.EventHandler(this.textMusicTabs_SelectedTabChanged);
            // 
            // MyElementEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.htmlEditor);
            this.Controls.Add(this.textMusicTabs);
            this.Controls.Add(this.panel1);
            this.Name = "MyElementEditor";
            this.Size = new System.Drawing.Size(656, 508);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private LANROTOR.Recordsets.Element element;
        private HtmlContentEditor htmlEditor;
        private Label labelName;
        private Panel panel1;
        private CustomTextBox textName;
        private CustomGroupBox groupBox2;
        private LANROTOR.Dialogs.CopyrightsView copyrightsView;
        private CustomGroupBox groupBox1;
        private LANROTOR.Dialogs.AuthorsView authorsView;
        private OfficeRadioButton radioText;
        private OfficeRadioButton radioMelody;
        private OfficeRadioButton radioSetting;
        private TextMusicTabs textMusicTabs;
    }
}
