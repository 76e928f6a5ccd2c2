/*
 * Lets the user pick one activation or subscription-verification choice from a set of radio
 * buttons and exposes that pick as an ActivationOption. Initialize presets the choice from the
 * edition in the preferences. Option maps each enum value to one button in both directions, and
 * IsValid reports whether any button is checked. Setting Renewal swaps the instruction text and
 * captions and decides which of two buttons placed at the same spot is shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;

using System.Drawing.Drawing2D;

namespace LANROTOR.Property_Pages
{
	/// <summary>
	/// Activation options property page for LANROTOR.
	/// </summary>
	public sealed class PageActivationOptions : RENVATRA.Dialogs.PropertyPage
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.RadioButton radioActivateLater;
		private System.Windows.Forms.RadioButton radioActivatePhone;
		private System.Windows.Forms.RadioButton radioDontActivate;
		private System.Windows.Forms.RadioButton radioActivateInternet;
		private System.Windows.Forms.Label label1;

        /// <summary>
        /// Shown in label1 when Renewal is set to false, with renewalInstructions used when it is
        /// set to true; until Renewal is assigned, label1 keeps the resource text loaded in
        /// InitializeComponent.
        /// </summary>
        private const string activateInstructions = "If you purchased the Congregational Edition, " +
                                       "you will need to activate Lutheran Service Builder.  " +
                                       "You can activate The Builder one of two ways: the Builder can " +
                                       "activate itself using your internet connection or you " +
                                       "can call RENVATRA's Customer Support.  " +
                                       "If you purchased the Home Edition, you do not need to activate it.";

        private const string renewalInstructions = "This wizard will help Lutheran Service Builder to verfiy your annual subscriptions to the RENVATRA Liturgy License and (if you own it) LANROTOR Hymn License .NET. There are two ways you can verify these subscriptions: " +
                                                   "the Builder can do so automatically using your internet " +
                                                   "connection or you can call RENVATRA's Customer Support.";
		/// <summary>
		/// Sits at the same point (3, 132) as radioActivateLater and starts hidden; the Renewal
		/// setter shows exactly one of the two.
		/// </summary>
		private System.Windows.Forms.RadioButton radioActivateCancel;
        private bool renewal;

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
   System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageActivationOptions));
   this.radioActivateLater = new System.Windows.Forms.RadioButton();
   this.radioActivatePhone = new System.Windows.Forms.RadioButton();
   this.radioDontActivate = new System.Windows.Forms.RadioButton();
   this.radioActivateInternet = new System.Windows.Forms.RadioButton();
   this.label1 = new System.Windows.Forms.Label();
   this.radioActivateCancel = new System.Windows.Forms.RadioButton();
   this.SuspendLayout();
   // 
   // radioActivateLater
   // 
   this.radioActivateLater.AutoSize = true;
   this.radioActivateLater.Location = new System.Drawing.Point(3, 132);
   this.radioActivateLater.Name = "radioActivateLater";
   this.radioActivateLater.Size = new System.Drawing.Size(377, 21);
   this.radioActivateLater.TabIndex = 4;
   this.radioActivateLater.Text = "I have the Congregational Edition and will activate later.";
   this.radioActivateLater.UseVisualStyleBackColor = true;
   this.radioActivateLater.CheckedChanged += new System.EventHandler(this.ActivationCheckChanged);
   // 
   // radioActivatePhone
   // 
   this.radioActivatePhone.AutoSize = true;
   this.radioActivatePhone.Location = new System.Drawing.Point(3, 109);
   this.radioActivatePhone.Name = "radioActivatePhone";
   this.radioActivatePhone.Size = new System.Drawing.Size(510, 21);
   this.radioActivatePhone.TabIndex = 2;
   this.radioActivatePhone.Text = "I have the Congregational Edition and would like to activate using the phone.";
   this.radioActivatePhone.UseVisualStyleBackColor = true;
   this.radioActivatePhone.CheckedChanged += new System.EventHandler(this.ActivationCheckChanged);
   // 
   // radioDontActivate
   // 
   this.radioDontActivate.AutoSize = true;
   this.radioDontActivate.Location = new System.Drawing.Point(3, 155);
   this.radioDontActivate.Name = "radioDontActivate";
   this.radioDontActivate.Size = new System.Drawing.Size(183, 21);
   this.radioDontActivate.TabIndex = 6;
   this.radioDontActivate.Text = "I have the Home Edition.";
   this.radioDontActivate.UseVisualStyleBackColor = true;
   this.radioDontActivate.CheckedChanged += new System.EventHandler(this.ActivationCheckChanged);
   // 
   // radioActivateInternet
   // 
   this.radioActivateInternet.AutoSize = true;
   this.radioActivateInternet.Checked = true;
   this.radioActivateInternet.Location = new System.Drawing.Point(3, 86);
   this.radioActivateInternet.Name = "radioActivateInternet";
   this.radioActivateInternet.Size = new System.Drawing.Size(518, 21);
   this.radioActivateInternet.TabIndex = 0;
   this.radioActivateInternet.TabStop = true;
   this.radioActivateInternet.Text = "I have the Congregational Edition and would like to activate using the internet.";
   this.radioActivateInternet.UseVisualStyleBackColor = true;
   this.radioActivateInternet.CheckedChanged += new System.EventHandler(this.ActivationCheckChanged);
   // 
   // label1
   // 
   this.label1.Dock = System.Windows.Forms.DockStyle.Top;
   this.label1.Location = new System.Drawing.Point(0, 0);
   this.label1.Name = "label1";
   this.label1.Size = new System.Drawing.Size(473, 64);
   this.label1.TabIndex = 6;
   this.label1.Text = resources.GetString("label1.Text");
   // 
   // radioActivateCancel
   // 
   this.radioActivateCancel.AutoSize = true;
   this.radioActivateCancel.Location = new System.Drawing.Point(3, 132);
   this.radioActivateCancel.Name = "radioActivateCancel";
   this.radioActivateCancel.Size = new System.Drawing.Size(175, 21);
   this.radioActivateCancel.TabIndex = 6;
   this.radioActivateCancel.Text = "Don't remind me again.";
   this.radioActivateCancel.UseVisualStyleBackColor = true;
   this.radioActivateCancel.Visible = false;
   this.radioActivateCancel.CheckedChanged += new System.EventHandler(this.ActivationCheckChanged);
   // 
   // PageActivationOptions
   // 
   this.Controls.Add(this.radioActivateLater);
   this.Controls.Add(this.radioActivatePhone);
   this.Controls.Add(this.radioActivateCancel);
   this.Controls.Add(this.radioDontActivate);
   this.Controls.Add(this.radioActivateInternet);
   this.Controls.Add(this.label1);
   this.Name = "PageActivationOptions";
   this.Size = new System.Drawing.Size(473, 213);
   this.ResumeLayout(false);
   this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Constructs the page.
		/// </summary>
		public PageActivationOptions()
		{
			InitializeComponent();
		}

		#region IPropertyPage Members

		/// <summary>
		/// A null preferences object leaves the current selection untouched, which after
		/// construction is Internet; otherwise the Home edition selects Unneccessary and any other
		/// edition selects Internet.
		/// </summary>
		public void Initialize( Preferences preferences )
		{
			if( preferences != null )
			{
				this.Option = ( preferences.Edition == UnlockServices.LANROTOREdition.Home ? ActivationOption.Unneccessary : ActivationOption.Internet );
			}
		}

		/// <summary>
		/// Returns if the current control is in a valid state.
		/// </summary>
		public bool IsValid
		{
			get
			{
				// False only when no button is checked, which happens after Option is set to a
				// value outside the five handled cases.
				if( radioActivateInternet.Checked == false &&
					radioActivatePhone.Checked == false &&
					radioActivateLater.Checked == false &&
                    radioActivateCancel.Checked == false &&
					radioDontActivate.Checked == false )
				{
					return false;
				}

				return true;
			}
		}

		#endregion

		#region own properties

		public ActivationOption Option
		{
			get
			{
				// Buttons are tested in a fixed order and the first checked one wins; with none
				// checked the result is Unknown.
				if( radioActivateInternet.Checked == true )
					return ActivationOption.Internet;
				if( radioActivatePhone.Checked == true )
					return ActivationOption.Phone;
				if( radioActivateLater.Checked == true )
					return ActivationOption.Later;
				if( radioDontActivate.Checked == true )
					return ActivationOption.Unneccessary;
                if( radioActivateCancel.Checked == true )
                    return ActivationOption.Cancel;

				return ActivationOption.Unknown;
			}
			set
			{
				// Checking one radio button unchecks its siblings in the same container, so each
				// case only has to set the chosen button.
				switch( value )
				{
					case ActivationOption.Internet:
						radioActivateInternet.Checked = true;
                        break;
					case ActivationOption.Phone:
						radioActivatePhone.Checked = true;
                        break;
					case ActivationOption.Later:
						radioActivateLater.Checked = true;
                        break;
                    case ActivationOption.Unneccessary:
						radioDontActivate.Checked = true;
                        break;
                    case ActivationOption.Cancel:
						radioActivateCancel.Checked = true;
                        break;
					// Any other value, such as Unknown, clears every button, after which IsValid
					// returns false and the getter returns Unknown.
					default:
						radioActivateInternet.Checked = false;
						radioActivatePhone.Checked = false;
						radioActivateLater.Checked = false;
						radioDontActivate.Checked = false;
                        radioActivateCancel.Checked = false;
                        break;
				}
			}
		}

        public bool Renewal
        {
            get
            {
                return this.renewal;
            }
            set
            {
                this.renewal = value;

                this.label1.Text = (renewal) ? renewalInstructions : activateInstructions;

                if( renewal )
                {
                    this.radioActivateInternet.Text = "Verify subscriptions automatically using my internet connection.";
                    this.radioActivatePhone.Text = "Verify subscriptions over the phone.";
                
                    // In renewal mode only Internet, Phone and Cancel are visible, and Cancel
                    // takes the spot Later occupies.
                    this.radioActivateCancel.Visible = true;
                    this.radioActivateLater.Visible = false;
                    this.radioDontActivate.Visible = false;

                    return;
                }
               
                this.radioActivateInternet.Text = "I have the Congregational Edition and would like to activate using the internet.";
				this.radioActivatePhone.Text = "I have the Congregational Edition and would like to activate using the phone.";
                
                // Outside renewal mode the activation captions and the Later and Home Edition
                // buttons return, and Cancel is hidden again.
                this.radioActivateCancel.Visible = false;
                this.radioActivateLater.Visible = true;
                this.radioDontActivate.Visible = true;
            }
        }

		#endregion

		/// <summary>
		/// Wired to all five buttons; CheckedChanged is raised for the button being unchecked as
		/// well as the one being checked, so one switch reaches OnDataValidated twice.
		/// </summary>
		private void ActivationCheckChanged(object sender, System.EventArgs e)
		{
			this.OnDataValidated( EventArgs.Empty );
		}
	}
}
