using System;
using System.Drawing;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Asks for the name of a new or renamed thing (a stylesheet, a stanza, a location, a liturgy).
	/// OK is enabled only while a name is typed; Value is the name without surrounding spaces.
	/// </summary>
	public sealed class NameMeDialog : RENVATRA.Dialogs.DialogBase
	{
		private Label labelName;
		private TextBox textName;

		public NameMeDialog(string kind) : this(kind, "")
		{
		}

		public NameMeDialog(string kind, string initialName)
		{
			InitializeComponent();
			labelName.Text = string.Format("Type a name for the {0}:", kind.ToLower());
			textName.Text = initialName;
			textName.SelectAll();
		}

		public string Value
		{
			get { return textName.Text.Trim(); }
		}

		private void textName_TextChanged(object sender, EventArgs e)
		{
			btnOK.Enabled = Value.Length > 0;
		}

		private void InitializeComponent()
		{
			this.labelName = new System.Windows.Forms.Label();
			this.textName = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// The size comes first: the buttons keep their distance to the bottom right corner.
			this.ClientSize = new System.Drawing.Size(296, 107);
			// 
			// btnOK
			// 
			this.btnOK.Enabled = false;
			this.btnOK.Location = new System.Drawing.Point(128, 72);
			this.btnOK.TabIndex = 2;
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(209, 72);
			this.btnCancel.TabIndex = 3;
			// 
			// labelName
			// 
			this.labelName.AutoSize = true;
			this.labelName.Location = new System.Drawing.Point(12, 12);
			this.labelName.Name = "labelName";
			this.labelName.TabIndex = 0;
			// 
			// textName
			// 
			this.textName.Location = new System.Drawing.Point(12, 32);
			this.textName.Name = "textName";
			this.textName.Size = new System.Drawing.Size(272, 20);
			this.textName.TabIndex = 1;
			this.textName.TextChanged += new System.EventHandler(this.textName_TextChanged);
			// 
			// NameMeDialog
			// 
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.textName);
			this.Name = "NameMeDialog";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
