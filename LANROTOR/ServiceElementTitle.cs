/*
 * Shows a service element's name as a bold title bar and, through three small radio buttons,
 * writes a TextMusic choice back into that element. The ServiceElement property sets the label
 * text, and TextMusicChanged, wired to all three buttons, updates the element currently held. The
 * buttons sit in a right-docked panel that starts hidden.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// Element that shows the title of a service.
	/// </summary>
	public sealed class ServiceElementTitle : UserControl
	{
        private System.ComponentModel.IContainer components;
		private LANROTOR.OfficeRadioButton radioTitle;
		private LANROTOR.OfficeRadioButton radioMusic;
		private LANROTOR.OfficeRadioButton radioText;
		private Label labelTitle;
        private Panel panelContent;
        private Panel panelTextMusic;

        private ServiceElement element;

        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
                components.Dispose();
            base.Dispose( disposing );
        }

		#region Designer
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.radioTitle = new LANROTOR.OfficeRadioButton();
            this.radioMusic = new LANROTOR.OfficeRadioButton();
            this.radioText = new LANROTOR.OfficeRadioButton();
            this.labelTitle = new System.Windows.Forms.Label();
            this.panelContent = new System.Windows.Forms.Panel();
            this.panelTextMusic = new System.Windows.Forms.Panel();
            this.panelContent.SuspendLayout();
            this.panelTextMusic.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioTitle
            // 
            this.radioTitle.BackColor = System.Drawing.Color.LightGray;
            this.radioTitle.Image = null;
            this.radioTitle.ImageDown = null;
            this.radioTitle.ImageOver = null;
            this.radioTitle.Location = new System.Drawing.Point(2, 0);
            this.radioTitle.Name = "radioTitle";
            this.radioTitle.Superselect = false;
            this.radioTitle.Size = new System.Drawing.Size(20, 20);
            this.radioTitle.TabIndex = 0;
            this.radioTitle.TabStop = true;
            this.radioTitle.Text = "Ti";
            this.radioTitle.UseVisualStyleBackColor = false;
            this.radioTitle.CheckedChanged += new System.EventHandler(this.TextMusicChanged);
            // 
            // radioMusic
            // 
            this.radioMusic.BackColor = System.Drawing.Color.LightGray;
            this.radioMusic.Image = null;
            this.radioMusic.ImageDown = null;
            this.radioMusic.ImageOver = null;
            this.radioMusic.Location = new System.Drawing.Point(46, 0);
            this.radioMusic.Name = "radioMusic";
            this.radioMusic.Superselect = false;
            this.radioMusic.Size = new System.Drawing.Size(20, 20);
            this.radioMusic.TabIndex = 1;
            this.radioMusic.TabStop = true;
            this.radioMusic.Text = "Mu";
            this.radioMusic.UseVisualStyleBackColor = false;
            this.radioMusic.CheckedChanged += new System.EventHandler(this.TextMusicChanged);
            // 
            // radioText
            // 
            this.radioText.BackColor = System.Drawing.Color.LightGray;
            this.radioText.Checked = true;
            this.radioText.Image = null;
            this.radioText.ImageDown = null;
            this.radioText.ImageOver = null;
            this.radioText.Location = new System.Drawing.Point(24, 0);
            this.radioText.Name = "radioText";
            this.radioText.Superselect = false;
            this.radioText.Size = new System.Drawing.Size(20, 20);
            this.radioText.TabIndex = 2;
            this.radioText.TabStop = true;
            this.radioText.Text = "Tx";
            this.radioText.UseVisualStyleBackColor = false;
            this.radioText.CheckedChanged += new System.EventHandler(this.TextMusicChanged);
            // 
            // labelTitle
            // 
            this.labelTitle.AutoEllipsis = true;
            this.labelTitle.BackColor = System.Drawing.Color.LightGray;
            this.labelTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelTitle.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTitle.Location = new System.Drawing.Point(0, 0);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.labelTitle.Size = new System.Drawing.Size(650, 20);
            this.labelTitle.TabIndex = 10;
            this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.labelTitle);
            this.panelContent.Controls.Add(this.panelTextMusic);
            this.panelContent.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelContent.Location = new System.Drawing.Point(0, 0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(716, 20);
            this.panelContent.TabIndex = 11;
            // 
            // panelTextMusic
            // 
            this.panelTextMusic.Controls.Add(this.radioMusic);
            this.panelTextMusic.Controls.Add(this.radioTitle);
            this.panelTextMusic.Controls.Add(this.radioText);
            this.panelTextMusic.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelTextMusic.Location = new System.Drawing.Point(650, 0);
            this.panelTextMusic.Name = "panelTextMusic";
            this.panelTextMusic.Size = new System.Drawing.Size(66, 20);
            this.panelTextMusic.TabIndex = 12;
            this.panelTextMusic.Visible = false;
            // 
            // ServiceElementTitle
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
            this.Controls.Add(this.panelContent);
            this.Name = "ServiceElementTitle";
            this.Size = new System.Drawing.Size(716, 34);
            this.panelContent.ResumeLayout(false);
            this.panelTextMusic.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
 
		public ServiceElementTitle()
		{
			InitializeComponent();
            // Runs after InitializeComponent, which sets AutoScaleMode to None, so the control
            // ends up scaling with its parent.
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
		}

        public ServiceElement ServiceElement
        {
            get
            {
                return this.element;
            }
            set
            {
                // Assigning the same reference again does nothing, and null clears the title. The
                // buttons are not set from the element's current TextMusic.
                if( this.element != value )
                {
                    this.element = value;

                    if( this.element != null )
                    {
                        this.labelTitle.Text = this.element.Name;
                    }
                    else
                    {
                        this.labelTitle.Text = "";
                    }
                }
            }
        }

        private void TextMusicChanged(object sender, EventArgs e)
        {
            // The designer checks radioText before any element is assigned, so this guard also
            // absorbs that early event.
            if( this.element != null )
            {
                if( this.radioTitle.Checked )
                {
                    this.element.TextMusic = TextMusic.Title;
                }
                else if( this.radioText.Checked )
                {
                    this.element.TextMusic = TextMusic.Text;
                }
                else if( this.radioMusic.Checked )
                {
                    this.element.TextMusic = TextMusic.Music;
                }
                else
                {
                    // Both is written only when none of the three buttons reports Checked.
                    this.element.TextMusic = TextMusic.Both;
                }
            }
        }
	}
}
