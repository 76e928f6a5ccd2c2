/*
 * Adds a picture that stays aligned with the bottom edge of the inherited wizard picture. Its
 * position is recomputed on load and on every resize.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using RENVATRA.Dialogs;
using System.Drawing.Drawing2D;

namespace LANROTOR.Dialogs
{
	public class LANROTORWizardBase : WizardBase
    {
        private System.ComponentModel.IContainer components;
        private PictureBox pictureWizardBottom;

        public LANROTORWizardBase()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			LocateGraphic();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			LocateGraphic ();
		}

		private void LocateGraphic()
		{
			// Resize events can fire before the form exists, such as when ClientSize is set during
			// construction, so repositioning waits until creation.
			if (Created)
			{
				// Aligns the two bottom edges. For example, if the wizard picture's bottom is 393
				// and this picture's height is 170, its top becomes 223.
				this.pictureWizardBottom.Top = this.pictureWizard.Bottom - this.pictureWizardBottom.Height;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
            this.pictureWizardBottom = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureSpacer)).BeginInit();
            this.panelSpacer.SuspendLayout();
            this.panelWizardStepTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureWizard)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureWizardBottom)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(597, 410);
            // 
            // btnPrev
            // 
            this.btnPrev.Location = new System.Drawing.Point(435, 410);
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(516, 410);
            // 
            // pictureWizardBottom
            // 
            this.pictureWizardBottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(62)))), ((int)(((byte)(119)))));
            this.pictureWizardBottom.Image = global::LANROTOR.Properties.Resources.wizard_bottom2;
            this.pictureWizardBottom.Location = new System.Drawing.Point(16, 223);
            this.pictureWizardBottom.Name = "pictureWizardBottom";
            this.pictureWizardBottom.Size = new System.Drawing.Size(136, 170);
            this.pictureWizardBottom.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureWizardBottom.TabIndex = 8;
            this.pictureWizardBottom.TabStop = false;
            // 
            // LANROTORWizardBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(682, 445);
            this.Controls.Add(this.pictureWizardBottom);
            this.Name = "LANROTORWizardBase";
            this.Controls.SetChildIndex(this.btnNext, 0);
            this.Controls.SetChildIndex(this.panelSpacer, 0);
            this.Controls.SetChildIndex(this.pictureWizard, 0);
            this.Controls.SetChildIndex(this.panelWizardStepTitle, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.btnPrev, 0);
            this.Controls.SetChildIndex(this.tabWizard, 0);
            this.Controls.SetChildIndex(this.pictureWizardBottom, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureSpacer)).EndInit();
            this.panelSpacer.ResumeLayout(false);
            this.panelWizardStepTitle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureWizard)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureWizardBottom)).EndInit();
            this.ResumeLayout(false);

		}
	}
}
