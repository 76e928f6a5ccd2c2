/*
 * Edits the customer number and the liturgy and hymn license numbers and unlock codes on one
 * property page. Initialize copies the stored Preferences into the text boxes. Each edit rechecks
 * the field lengths and raises DataValidated when validity flips. Save writes the boxes back into
 * Preferences. The hymn checkbox decides whether the hymn panel is enabled, whether the hymn
 * fields count toward validity and whether they are saved. Initialize must run first, because
 * until it does, Save and the checkbox handler skip the store.
 */
using System;
using System.Windows.Forms;
using LANROTOR.UnlockServices;

namespace LANROTOR.Property_Pages
{
	public sealed class PageActivatePhone : RENVATRA.Dialogs.PropertyPage
	{
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Null until Initialize; while it stays null, Save and the checkbox handler leave the
		/// store untouched.
		/// </summary>
		private Preferences preferences = null;
		/// <summary>
		/// Starts false so the first valid input raises DataValidated.
		/// </summary>
		private bool isValid = false;

		public PageActivatePhone()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Assigning the text boxes fires TextChanged, so validity and DataValidated update as the
		/// saved values load. The hymn number and code are assigned after the checkbox, so they
		/// hold the saved values even when the box ends up unticked.
		/// </summary>
		public void Initialize(Preferences preferences)
		{
			this.preferences = preferences;

			if (preferences != null)
			{
				// customer number;
				this.CustomerNumber = preferences.CustomerNumber;

				// liturgy
				this.LiturgyLicenseNumber = preferences.LiturgyLicenseNumber;
				this.LiturgyLicenseCode   = preferences.LiturgyLicenseKey;

				// hymnal
				this.checkOwnsHymLic.Checked = preferences.OwnsHymnLicense;
				this.HymnLicenseNumber       = preferences.HymnLicenseNumber;
				this.HymnLicenseCode         = preferences.HymnLicenseKey;
			}
		}

		#region PropertyPage overrides

		/// <summary>
		/// Returns false only when a Preferences setter throws, and any assignments made before the
		/// failing one stay applied. When the box is unticked, only the hymn number is blanked and
		/// the stored hymn key is left as it was.
		/// </summary>
		public bool Save()
		{
			if (preferences != null)
			{
				// save settings from UI to Preferences
				// try/catch to trap errors on setting/decrypting license codes
				try
				{
					preferences.CustomerNumber        = this.CustomerNumber;

					preferences.LiturgyLicenseNumber  = this.LiturgyLicenseNumber;
					preferences.LiturgyLicenseKey     = this.LiturgyLicenseCode;

					// check if user owns hymn license
					if (checkOwnsHymLic.Checked)
					{
						preferences.HymnLicenseNumber = this.HymnLicenseNumber;
						preferences.HymnLicenseKey    = this.HymnLicenseCode;
					}
					else
						preferences.HymnLicenseNumber = "";

					// Reached only if every earlier assignment succeeded.
					preferences.Edition               = LANROTOREdition.SocialWorship;
				}
				catch (Exception exc)
				{
					MessageBox.Show("Invalid key.", "Lutheran Service Builder",
						MessageBoxButtons.OK, MessageBoxIcon.Error);

					RENVATRA.DebugLog.WriteLine("PageActivatePhone.Save: " + exc.Message);
					return false;
				}
			}

			return true;
		}

		public bool IsValid
		{
			get { return this.isValid; }
		}

		#endregion // PropertyPage overrides

		public string CustomerNumber
		{
			get { return this.textCustomerNumber.Text; }
			set { this.textCustomerNumber.Text = value; }
		}

		public string LiturgyLicenseNumber
		{
			get { return this.textLitLicNumber.Text; }
			set { this.textLitLicNumber.Text = value; }
		}

		public string LiturgyLicenseCode
		{
			get { return this.textLitLicCode.Text; }
			set { this.textLitLicCode.Text = value; }
		}

		public string HymnLicenseNumber
		{
			get { return this.textHymLicNumber.Text; }
			set { this.textHymLicNumber.Text = value; }
		}

		public string HymnLicenseCode
		{
			get { return this.textHymLicCode.Text; }
			set { this.textHymLicCode.Text = value; }
		}

		#region form handlers

		/// <summary>
		/// Attached to the customer number box and both licence number boxes, not to the code
		/// boxes. Character codes 48 to 57 are the digits 0 to 9. Any other key except backspace,
		/// enter and delete is swallowed by setting Handled.
		/// </summary>
		private void AllowOnlyNumeralsOnKeyPress(object sender, KeyPressEventArgs e)
		{
			int keyCode = e.KeyChar;

			// not digits 0 to 9
			if (keyCode < 48 || keyCode > 57)
				switch (keyCode)
				{
					// allow control characters
					case 8:   // backspace
					case 13:  // return/enter
					case 127: // delete
						break;
					default:
						e.Handled = true;
						break;
				}
		}

		private void checkOwnsHymLic_CheckedChanged(object sender, EventArgs e)
		{
			panelHymLic.Enabled = checkOwnsHymLic.Checked;

			// Unchecking clears the fields, and rechecking restores the saved values from
			// preferences rather than what the user had typed.
			if (!panelHymLic.Enabled)
			{
				// clear hymn license fields when disabled
				textHymLicNumber.Text = "";
				textHymLicCode.Text = "";
			}
			else
			{
				// set hymn license fields from preferences when enabled
				if (preferences != null)
				{
					this.HymnLicenseNumber = preferences.HymnLicenseNumber;
					this.HymnLicenseCode = preferences.HymnLicenseKey;
				}
			}
		}

		private void ValidateOnTextChanged(object sender, EventArgs e)
		{
			bool validityNow = ValidateText();

			// DataValidated is raised only on a change of validity, not on every keystroke, so
			// listeners see transitions only.
			if (this.isValid != validityNow)
			{
				this.isValid = validityNow;
				OnDataValidated(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Checks minimum lengths only, not content. For example, a 7-character customer number
		/// fails at once, whatever the other fields hold.
		/// </summary>
		private bool ValidateText()
		{
			if (this.textCustomerNumber.Text.Length < 8)
				return false;

			// Licence numbers are exactly 9 characters (MaxLength 9), customer number and codes
			// exactly 8.
			if (this.textLitLicNumber.Text.Length < 9)
				return false;

			if (this.textLitLicCode.Text.Length < 8)
				return false;

			// Hymn fields count toward validity only while the checkbox is ticked; unticked, they
			// are empty and ignored.
			if (this.checkOwnsHymLic.Checked)
			{
				if (this.textHymLicNumber.Text.Length < 9)
					return false;

				if (this.textHymLicCode.Text.Length < 8)
					return false;
			}

			return true;
		}

		#endregion // form handlers

		#region Dispose/IDisposible and IContainer

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// InitializeComponent never assigns components, so this branch is skipped and the base
			// disposal handles the child controls.
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary>
		/// The checkbox is set ticked before its CheckedChanged handler is attached. The page
		/// therefore starts with the hymn panel enabled without running the handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.textLitLicNumber = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.textLitLicCode = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.textHymLicNumber = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.textHymLicCode = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.textCustomerNumber = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.panelHymLic = new System.Windows.Forms.Panel();
			this.checkOwnsHymLic = new System.Windows.Forms.CheckBox();
			this.panelHymLic.SuspendLayout();
			this.SuspendLayout();
			// 
			// textLitLicNumber
			// 
			this.textLitLicNumber.Location = new System.Drawing.Point(174, 97);
			this.textLitLicNumber.MaxLength = 9;
			this.textLitLicNumber.Name = "textLitLicNumber";
			this.textLitLicNumber.Size = new System.Drawing.Size(145, 20);
			this.textLitLicNumber.TabIndex = 2;
			this.textLitLicNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AllowOnlyNumeralsOnKeyPress);
			this.textLitLicNumber.TextChanged += new System.EventHandler(this.ValidateOnTextChanged);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(0, 100);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(121, 13);
			this.label4.TabIndex = 2;
			this.label4.Text = "Liturgy License Number:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(0, 35);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(209, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "Customer Support Number: (800) 555-0100";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(0, 0);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(284, 48);
			this.label5.TabIndex = 40;
			this.label5.Text = "RENVATRA Customer Support will ask you for your customer number and will give you an " +
				"8-digit activation code.";
			// 
			// textLitLicCode
			// 
			this.textLitLicCode.Location = new System.Drawing.Point(174, 123);
			this.textLitLicCode.MaxLength = 8;
			this.textLitLicCode.Name = "textLitLicCode";
			this.textLitLicCode.Size = new System.Drawing.Size(145, 20);
			this.textLitLicCode.TabIndex = 4;
			this.textLitLicCode.TextChanged += new System.EventHandler(this.ValidateOnTextChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(0, 126);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(146, 13);
			this.label1.TabIndex = 41;
			this.label1.Text = "Liturgy License Unlock Code:";
			// 
			// textHymLicNumber
			// 
			this.textHymLicNumber.Location = new System.Drawing.Point(174, 0);
			this.textHymLicNumber.MaxLength = 9;
			this.textHymLicNumber.Name = "textHymLicNumber";
			this.textHymLicNumber.Size = new System.Drawing.Size(145, 20);
			this.textHymLicNumber.TabIndex = 8;
			this.textHymLicNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AllowOnlyNumeralsOnKeyPress);
			this.textHymLicNumber.TextChanged += new System.EventHandler(this.ValidateOnTextChanged);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(0, 3);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(145, 13);
			this.label3.TabIndex = 43;
			this.label3.Text = "Hymn License .NET Number:";
			// 
			// textHymLicCode
			// 
			this.textHymLicCode.Location = new System.Drawing.Point(174, 26);
			this.textHymLicCode.MaxLength = 8;
			this.textHymLicCode.Name = "textHymLicCode";
			this.textHymLicCode.Size = new System.Drawing.Size(145, 20);
			this.textHymLicCode.TabIndex = 10;
			this.textHymLicCode.TextChanged += new System.EventHandler(this.ValidateOnTextChanged);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(0, 29);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(170, 13);
			this.label6.TabIndex = 45;
			this.label6.Text = "Hymn License .NET Unlock Code:";
			// 
			// textCustomerNumber
			// 
			this.textCustomerNumber.Location = new System.Drawing.Point(174, 71);
			this.textCustomerNumber.MaxLength = 8;
			this.textCustomerNumber.Name = "textCustomerNumber";
			this.textCustomerNumber.Size = new System.Drawing.Size(145, 20);
			this.textCustomerNumber.TabIndex = 0;
			this.textCustomerNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AllowOnlyNumeralsOnKeyPress);
			this.textCustomerNumber.TextChanged += new System.EventHandler(this.ValidateOnTextChanged);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(0, 74);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(94, 13);
			this.label7.TabIndex = 47;
			this.label7.Text = "Customer Number:";
			// 
			// panelHymLic
			// 
			this.panelHymLic.Controls.Add(this.textHymLicCode);
			this.panelHymLic.Controls.Add(this.label6);
			this.panelHymLic.Controls.Add(this.textHymLicNumber);
			this.panelHymLic.Controls.Add(this.label3);
			this.panelHymLic.Location = new System.Drawing.Point(0, 172);
			this.panelHymLic.Name = "panelHymLic";
			this.panelHymLic.Size = new System.Drawing.Size(319, 56);
			this.panelHymLic.TabIndex = 49;
			// 
			// checkOwnsHymLic
			// 
			this.checkOwnsHymLic.AutoSize = true;
			this.checkOwnsHymLic.Checked = true;
			this.checkOwnsHymLic.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkOwnsHymLic.Location = new System.Drawing.Point(3, 149);
			this.checkOwnsHymLic.Name = "checkOwnsHymLic";
			this.checkOwnsHymLic.Size = new System.Drawing.Size(177, 17);
			this.checkOwnsHymLic.TabIndex = 6;
			this.checkOwnsHymLic.Text = "I have LANROTOR Hymn License .NET";
			this.checkOwnsHymLic.UseVisualStyleBackColor = true;
			this.checkOwnsHymLic.CheckedChanged += new System.EventHandler(this.checkOwnsHymLic_CheckedChanged);
			// 
			// PageActivatePhone
			// 
			this.Controls.Add(this.checkOwnsHymLic);
			this.Controls.Add(this.panelHymLic);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textCustomerNumber);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.textLitLicCode);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.textLitLicNumber);
			this.Controls.Add(this.label4);
			this.Name = "PageActivatePhone";
			this.Size = new System.Drawing.Size(408, 333);
			this.panelHymLic.ResumeLayout(false);
			this.panelHymLic.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.Windows.Forms.TextBox textLitLicNumber;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox textLitLicCode;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textHymLicNumber;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox textHymLicCode;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox textCustomerNumber;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Panel panelHymLic;
		private System.Windows.Forms.CheckBox checkOwnsHymLic;

		#endregion // Component Designer generated code

		#endregion // Dispose/IDisposible and IContainer
	}
}
