// Owner: ui-shell
using System;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Asks whether a rite dropped into a service comes whole (each of its elements) or as its
	/// title only (one element with the rite's name and page).
	/// </summary>
	public class IncludeRiteDialog : RENVATRA.Dialogs.DialogBase
	{
		private System.Windows.Forms.Label labelQuestion;
		private System.Windows.Forms.RadioButton radioWhole;
		private System.Windows.Forms.RadioButton radioTitleOnly;

		public IncludeRiteDialog()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelQuestion = new System.Windows.Forms.Label();
			this.radioWhole = new System.Windows.Forms.RadioButton();
			this.radioTitleOnly = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// labelQuestion
			// 
			this.labelQuestion.Location = new System.Drawing.Point(12, 12);
			this.labelQuestion.Name = "labelQuestion";
			this.labelQuestion.Size = new System.Drawing.Size(336, 32);
			this.labelQuestion.TabIndex = 2;
			this.labelQuestion.Text = "How would you like to include this rite in the service?";
			// 
			// radioWhole
			// 
			this.radioWhole.Checked = true;
			this.radioWhole.Location = new System.Drawing.Point(24, 50);
			this.radioWhole.Name = "radioWhole";
			this.radioWhole.Size = new System.Drawing.Size(320, 21);
			this.radioWhole.TabIndex = 3;
			this.radioWhole.TabStop = true;
			this.radioWhole.Text = "Include every part of the rite.";
			// 
			// radioTitleOnly
			// 
			this.radioTitleOnly.Location = new System.Drawing.Point(24, 76);
			this.radioTitleOnly.Name = "radioTitleOnly";
			this.radioTitleOnly.Size = new System.Drawing.Size(320, 21);
			this.radioTitleOnly.TabIndex = 4;
			this.radioTitleOnly.Text = "Include only the title and page number of the rite.";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(194, 112);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(275, 112);
			// 
			// IncludeRiteDialog
			// 
			this.ClientSize = new System.Drawing.Size(360, 147);
			this.Controls.Add(this.labelQuestion);
			this.Controls.Add(this.radioWhole);
			this.Controls.Add(this.radioTitleOnly);
			this.Name = "IncludeRiteDialog";
			this.Text = "Include Rite";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Whether only the rite's title is included.
		/// </summary>
		public bool TitleOnly
		{
			get { return this.radioTitleOnly.Checked; }
		}
	}
}
