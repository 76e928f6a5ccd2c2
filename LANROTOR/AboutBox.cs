// Owner: ui-shell
using System;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Help ▸ About: the program's name, version and licence (edition, customer number).
	/// </summary>
	public class AboutBox : RENVATRA.Dialogs.DialogBase
	{
		private readonly Preferences preferences;
		private System.Windows.Forms.Label labelProduct;
		private System.Windows.Forms.Label labelVersion;
		private System.Windows.Forms.Label labelLicense;

		public AboutBox(Preferences preferences)
		{
			this.preferences = preferences;
			this.InitializeComponent();
			this.labelVersion.Text = "Version " + RENVATRA.Utilities.GetVersionString();
			// An edition is shown only once activated; before that the label says so instead.
			this.labelLicense.Text = "Edition: " + (this.preferences.RequiresActivation ? "not activated" : this.preferences.Edition.ToString());
			if(this.preferences.CustomerNumber.Length > 0)
				this.labelLicense.Text += "\r\nCustomer number: " + this.preferences.CustomerNumber;
		}

		/// <summary>
		/// Esc closes with btnOK, since btnCancel is hidden and serves as nothing here.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelProduct = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.labelLicense = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelProduct
			// 
			this.labelProduct.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelProduct.Location = new System.Drawing.Point(16, 16);
			this.labelProduct.Name = "labelProduct";
			this.labelProduct.Size = new System.Drawing.Size(328, 24);
			this.labelProduct.TabIndex = 2;
			this.labelProduct.Text = "Lutheran Service Builder";
			// 
			// labelVersion
			// 
			this.labelVersion.Location = new System.Drawing.Point(16, 48);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(328, 16);
			this.labelVersion.TabIndex = 3;
			// 
			// labelLicense
			// 
			this.labelLicense.Location = new System.Drawing.Point(16, 72);
			this.labelLicense.Name = "labelLicense";
			this.labelLicense.Size = new System.Drawing.Size(328, 48);
			this.labelLicense.TabIndex = 4;
			// 
			// btnCancel
			// 
			this.btnCancel.Visible = false;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(275, 130);
			// 
			// AboutBox
			// 
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(360, 165);
			this.Controls.Add(this.labelProduct);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.labelLicense);
			this.Name = "AboutBox";
			this.Text = "About Lutheran Service Builder";
			this.ResumeLayout(false);
		}
	}
}
