using System.ComponentModel;
using System.Windows.Forms;

namespace LANROTOR.Property_Pages {
    partial class PageEULA {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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
            this.radioAccept = new System.Windows.Forms.RadioButton();
            this.radioDontAccept = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.textEULA = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioAccept
            // 
            this.radioAccept.AutoSize = true;
            this.radioAccept.Location = new System.Drawing.Point(0, 15);
            this.radioAccept.Name = "radioAccept";
            this.radioAccept.Size = new System.Drawing.Size(232, 17);
            this.radioAccept.TabIndex = 4;
            this.radioAccept.Text = "I &accept the terms of the license agreement.";
            this.radioAccept.UseVisualStyleBackColor = true;
            this.radioAccept.CheckedChanged += new System.EventHandler(this.AcceptanceCheckChanged);
            // 
            // radioDontAccept
            // 
            this.radioDontAccept.AutoSize = true;
            this.radioDontAccept.Location = new System.Drawing.Point(0, 38);
            this.radioDontAccept.Name = "radioDontAccept";
            this.radioDontAccept.Size = new System.Drawing.Size(265, 17);
            this.radioDontAccept.TabIndex = 6;
            this.radioDontAccept.Text = "I &do not accept the terms of the license agreement.";
            this.radioDontAccept.UseVisualStyleBackColor = true;
            this.radioDontAccept.CheckedChanged += new System.EventHandler(this.AcceptanceCheckChanged);
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(470, 19);
            this.label1.TabIndex = 6;
            this.label1.Text = "Please read through the following license agreement carefully:";
            // 
            // textEULA
            // 
            this.textEULA.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textEULA.Location = new System.Drawing.Point(0, 19);
            this.textEULA.Multiline = true;
            this.textEULA.Name = "textEULA";
            this.textEULA.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textEULA.Size = new System.Drawing.Size(470, 196);
            this.textEULA.TabIndex = 7;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.radioAccept);
            this.panel1.Controls.Add(this.radioDontAccept);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 215);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(470, 66);
            this.panel1.TabIndex = 8;
            // 
            // PageEULA
            // 
            this.Controls.Add(this.textEULA);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.Name = "PageEULA";
            this.Size = new System.Drawing.Size(470, 281);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }


        #endregion

        private RadioButton radioAccept;
        private RadioButton radioDontAccept;
        private Label label1;
        private TextBox textEULA;
        private Panel panel1;
    }
}
