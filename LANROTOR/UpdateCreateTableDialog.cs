// Owner: updater
using System;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Asks whether a table the master server lacks is made there (when a module is uploaded).
	/// OK makes it; Cancel, or closing the dialog, skips the table.
	/// </summary>
	public class UpdateCreateTableDialog : RENVATRA.Dialogs.DialogBase
	{
		private readonly string tableName;
		private Label labelQuestion;

		public UpdateCreateTableDialog(string tableName)
		{
			this.tableName = tableName;
			this.InitializeComponent();
			this.labelQuestion.Text = string.Format("The table \"{0}\" does not exist on the server.\r\nWould you like to create it and upload its records?", this.tableName);
		}

		private void InitializeComponent()
		{
			this.labelQuestion = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// The size comes first: the buttons keep their distance to the bottom right corner.
			this.ClientSize = new System.Drawing.Size(360, 100);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(194, 65);
			this.btnOK.Text = "Create";
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(275, 65);
			this.btnCancel.Text = "Skip";
			// 
			// labelQuestion
			// 
			this.labelQuestion.AutoSize = true;
			this.labelQuestion.Location = new System.Drawing.Point(12, 12);
			this.labelQuestion.Name = "labelQuestion";
			this.labelQuestion.TabIndex = 2;
			// 
			// UpdateCreateTableDialog
			// 
			this.Controls.Add(this.labelQuestion);
			this.Name = "UpdateCreateTableDialog";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Whether the user chose to make the table.
		/// </summary>
		public bool CreateTable
		{
			get { return this.DialogResult == DialogResult.OK; }
		}
	}
}
