/*
 * A fixed-border dialog built on DialogBase that shows an icon, a message label and three buttons:
 * Restore (returns OK), the inherited OK button relabelled Retry (returns Retry), and Cancel.
 * Setting Message resizes the form around the label, and Restore follows OK's position.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LANROTOR
{
    public sealed class RepairDataDialog : RENVATRA.Dialogs.DialogBase
    {
        private IContainer components;
        private PictureBox pictureIcon;
        private Label labelText;
        private System.Windows.Forms.Button btnRepair;


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureIcon = new System.Windows.Forms.PictureBox();
            this.labelText = new System.Windows.Forms.Label();
            this.btnRepair = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this.btnOK.Location = new System.Drawing.Point(153, 112);
            this.btnOK.Text = "Retry";
            this.btnOK.LocationChanged += new System.EventHandler(this.btnOK_LocationChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(234, 112);
            // 
            // pictureIcon
            // 
            this.pictureIcon.Location = new System.Drawing.Point(11, 11);
            this.pictureIcon.Name = "pictureIcon";
            this.pictureIcon.Size = new System.Drawing.Size(32, 32);
            this.pictureIcon.TabIndex = 2;
            this.pictureIcon.TabStop = false;
            // 
            // labelText
            // 
            this.labelText.AutoSize = true;
            this.labelText.Location = new System.Drawing.Point(59, 11);
            this.labelText.Name = "labelText";
            this.labelText.Size = new System.Drawing.Size(50, 13);
            this.labelText.TabIndex = 0;
            this.labelText.Text = "labelText";
            // 
            // btnRepair
            // 
            this.btnRepair.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnRepair.Location = new System.Drawing.Point(72, 112);
            this.btnRepair.Name = "btnRepair";
            this.btnRepair.Size = new System.Drawing.Size(75, 23);
            this.btnRepair.TabIndex = 3;
            this.btnRepair.Text = "Restore";
            this.btnRepair.UseVisualStyleBackColor = true;
            // 
            // RepairDataDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(319, 147);
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.pictureIcon);
            this.Controls.Add(this.btnRepair);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MinimumSize = new System.Drawing.Size(287, 127);
            this.Name = "RepairDataDialog";
            this.Controls.SetChildIndex(this.btnRepair, 0);
            this.Controls.SetChildIndex(this.pictureIcon, 0);
            this.Controls.SetChildIndex(this.labelText, 0);
            this.Controls.SetChildIndex((System.Windows.Forms.Control)(this.btnOK), 0);
            this.Controls.SetChildIndex((System.Windows.Forms.Control)(this.btnCancel), 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        
        /// <summary>
        /// Create a new Dialog which will use the given Icon in the message. 
        /// </summary>
        public RepairDataDialog(System.Drawing.Icon icon)
        {
            InitializeComponent();

            Bitmap bitmap = icon.ToBitmap();
            pictureIcon.Size = bitmap.Size;
            pictureIcon.Image = bitmap;

            // The picture box has just been resized to the bitmap, so the label's left edge is
            // placed 16 pixels past the icon's actual right edge.
            labelText.Left = pictureIcon.Right + 16;
        }

        #region Properties
        /// <summary>
        /// The message that is displayed by the dialog box.
        /// </summary>
        public string Message
        {
            get { return labelText.Text; }
            set 
            { 
                labelText.Text = value;

                // adjust size..!
                int width = this.Width - this.ClientSize.Width + (int)(70 * RENVATRA.Utilities.AutoScaleFactor.Width) + labelText.Width;
                int height = this.Height - this.ClientSize.Height + (int)(56 * RENVATRA.Utilities.AutoScaleFactor.Height) + labelText.Height;
                
                // The form size is the non-client border plus the label plus margins of 70 by 56
                // scaled by AutoScaleFactor; at factor 1, a 200-wide label gives a client width of
                // 270.
                Size = new Size(width, height);
            }
        }

        /// <summary>
        /// The label of the restore button.
        /// </summary>
        public string ButtonOptionLabel
        {
            get { return btnRepair.Text; }
            set 
            {
                btnRepair.Text = value;
            }
        }
        #endregion
        #region Private Methods
        private void btnOK_LocationChanged(object sender, EventArgs e)
        {
            // The OK-to-Cancel gap is reused to place Restore left of OK on the same row: with the
            // designer's 153 and 234 the offset is 81, putting Restore at 72.
            int offset = btnCancel.Left - btnOK.Left;
            btnRepair.Location = new System.Drawing.Point(btnOK.Left - offset, btnOK.Top);
        }
        #endregion
    }
}
