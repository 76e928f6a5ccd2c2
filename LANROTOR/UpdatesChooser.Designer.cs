using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RENVATRA;
using RENVATRA.Dialogs;
using LANROTOR.Properties;
using System.Resources;

namespace LANROTOR {
	public sealed partial class UpdatesChooser : DialogBase {
		private System.ComponentModel.IContainer components;
		private ListView listView1;
		private Button btnAdvanced;
		private Label labelText;
		private PictureBox pictureIcon;
		private ColumnHeader columnHeader1;

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.btnAdvanced = new System.Windows.Forms.Button();
            this.labelText = new System.Windows.Forms.Label();
            this.pictureIcon = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(189, 208);
            this.btnOK.Text = "Yes";
            this.btnOK.LocationChanged += new System.EventHandler(this.btnOK_LocationChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(270, 208);
            this.btnCancel.Text = "No";
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView1.Location = new System.Drawing.Point(59, 35);
            this.listView1.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(277, 165);
            this.listView1.TabIndex = 2;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.Visible = false;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Text";
            this.columnHeader1.Width = 600;
            // 
            // btnAdvanced
            // 
            this.btnAdvanced.Location = new System.Drawing.Point(108, 206);
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.Size = new System.Drawing.Size(75, 23);
            this.btnAdvanced.TabIndex = 4;
            this.btnAdvanced.Text = "Details...";
            this.btnAdvanced.UseVisualStyleBackColor = true;
            this.btnAdvanced.Click += new System.EventHandler(this.btnAdvanced_Click);
            // 
            // labelText
            // 
            this.labelText.AutoSize = true;
            this.labelText.Location = new System.Drawing.Point(59, 11);
            this.labelText.Name = "labelText";
            this.labelText.Size = new System.Drawing.Size(50, 13);
            this.labelText.TabIndex = 5;
            this.labelText.Text = "labelText";
            // 
            // pictureIcon
            // 
            this.pictureIcon.Location = new System.Drawing.Point(11, 11);
            this.pictureIcon.Name = "pictureIcon";
            this.pictureIcon.Size = new System.Drawing.Size(32, 32);
            this.pictureIcon.TabIndex = 6;
            this.pictureIcon.TabStop = false;
            // 
            // UpdatesChooser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(355, 243);
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.pictureIcon);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.btnAdvanced);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "UpdatesChooser";
            this.Padding = new System.Windows.Forms.Padding(59, 16, 16, 40);
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Controls.SetChildIndex(this.btnAdvanced, 0);
            this.Controls.SetChildIndex(this.listView1, 0);
            this.Controls.SetChildIndex(this.btnOK, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.pictureIcon, 0);
            this.Controls.SetChildIndex(this.labelText, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
