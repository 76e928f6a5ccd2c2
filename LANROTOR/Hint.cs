/*
 * A notice control stacks a bold title, wrapping text and an optional row of "yes" and "close"
 * links, and keeps its own height fitted to the text. The constructors fill the labels, set the
 * link row's height from HintButtons and measure the text. Changing Text or resizing the control
 * measures the text again at the current width. Clicks on the links are passed on as YesClicked
 * and DiscardClicked, with the control as sender.
 */
namespace LANROTOR
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

		public sealed class Hint : System.Windows.Forms.UserControl
		{
			private System.Windows.Forms.Label labelTitle;
			private System.Windows.Forms.Label labelHint;
			private System.Windows.Forms.Panel panelOptions;
			private System.Windows.Forms.LinkLabel linkDiscard;
			private System.Windows.Forms.LinkLabel linkYes;
			/// <summary>
			/// Required designer variable.
			/// </summary>
			private System.ComponentModel.Container components = null;

			protected Hint()
			{
				// This call is required by the Windows.Forms Designer.
				InitializeComponent();
			}
			internal Hint(string title, string text) : this(title, text, HintButtons.None)
			{
			}
			internal Hint(string title, string text, HintButtons buttons) : this()
			{
				this.labelTitle.Text = title;
				this.labelHint.Text = text;
				// Any HintButtons value other than None gives the link row 16 pixels; None
				// collapses it to zero so it adds no height.
				this.panelOptions.Height = buttons == HintButtons.None ? 0 : 16;
				this.SizeToText(text);
					// Only YesNo shows the yes link; the close link stays visible in any non-empty
					// row.
					this.linkYes.Visible = buttons == HintButtons.YesNo;
			}

			/// <summary>
			/// Required method for Designer support - do not modify
			/// the contents of this method with the code editor.
			/// </summary>
			private void InitializeComponent()
			{
				this.labelTitle = new System.Windows.Forms.Label();
				this.labelHint = new System.Windows.Forms.Label();
				this.panelOptions = new System.Windows.Forms.Panel();
				this.linkYes = new System.Windows.Forms.LinkLabel();
				this.linkDiscard = new System.Windows.Forms.LinkLabel();
				this.panelOptions.SuspendLayout();
				this.SuspendLayout();
				// 
				// labelTitle
				// 
				this.labelTitle.AutoSize = true;
				this.labelTitle.Dock = System.Windows.Forms.DockStyle.Top;
				this.labelTitle.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
				this.labelTitle.Location = new System.Drawing.Point(4, 4);
				this.labelTitle.Name = "labelTitle";
				this.labelTitle.Size = new System.Drawing.Size(28, 12);
				this.labelTitle.TabIndex = 0;
				this.labelTitle.Text = "title";
				// 
				// labelHint
				// 
				this.labelHint.Dock = System.Windows.Forms.DockStyle.Fill;
				this.labelHint.Location = new System.Drawing.Point(4, 16);
				this.labelHint.Name = "labelHint";
				this.labelHint.Size = new System.Drawing.Size(328, 44);
				this.labelHint.TabIndex = 1;
				this.labelHint.Text = "note";
				// 
				// panelOptions
				// 
				this.panelOptions.Controls.Add(this.linkYes);
				this.panelOptions.Controls.Add(this.linkDiscard);
				this.panelOptions.Dock = System.Windows.Forms.DockStyle.Bottom;
				this.panelOptions.Location = new System.Drawing.Point(4, 60);
				this.panelOptions.Name = "panelOptions";
				this.panelOptions.Size = new System.Drawing.Size(328, 16);
				this.panelOptions.TabIndex = 2;
				// 
				// linkYes
				// 
				this.linkYes.AutoSize = true;
				this.linkYes.BackColor = System.Drawing.Color.Transparent;
				this.linkYes.Dock = System.Windows.Forms.DockStyle.Right;
				this.linkYes.LinkColor = System.Drawing.Color.Blue;
				this.linkYes.Location = new System.Drawing.Point(267, 0);
				this.linkYes.Name = "linkYes";
				this.linkYes.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
				this.linkYes.Size = new System.Drawing.Size(29, 13);
				this.linkYes.TabIndex = 17;
				this.linkYes.TabStop = true;
				this.linkYes.Text = "yes";
				this.linkYes.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
				this.linkYes.VisitedLinkColor = System.Drawing.Color.Blue;
				this.linkYes.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkYes_LinkClicked);
				// 
				// linkDiscard
				// 
				this.linkDiscard.AutoSize = true;
				this.linkDiscard.BackColor = System.Drawing.Color.Transparent;
				this.linkDiscard.Dock = System.Windows.Forms.DockStyle.Right;
				this.linkDiscard.LinkColor = System.Drawing.Color.Blue;
				this.linkDiscard.Location = new System.Drawing.Point(296, 0);
				this.linkDiscard.Name = "linkDiscard";
				this.linkDiscard.Size = new System.Drawing.Size(32, 13);
				this.linkDiscard.TabIndex = 16;
				this.linkDiscard.TabStop = true;
				this.linkDiscard.Text = "close";
				this.linkDiscard.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
				this.linkDiscard.VisitedLinkColor = System.Drawing.Color.Blue;
				this.linkDiscard.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkDiscard_LinkClicked);
				// 
				// Hint
				// 
				this.AutoScroll = true;
				this.Controls.Add(this.labelHint);
				this.Controls.Add(this.panelOptions);
				this.Controls.Add(this.labelTitle);
				this.Name = "Hint";
				this.Padding = new System.Windows.Forms.Padding(4);
				this.Size = new System.Drawing.Size(336, 80);
				this.panelOptions.ResumeLayout(false);
				this.panelOptions.PerformLayout();
				this.ResumeLayout(false);
				this.PerformLayout();

			}

			/// <summary>
			/// Clean up any resources being used.
			/// </summary>
			protected override void Dispose( bool disposing )
			{
				if( disposing )
				{
					if(components != null)
					{
						components.Dispose();
					}
				}
				base.Dispose( disposing );
			}
		
			public event EventHandler YesClicked;
			public event EventHandler DiscardClicked;
			public string Title
			{
				get
				{
					return this.labelTitle.Text;
				}
				set
				{
					this.labelTitle.Text = value;
					// An empty title hides the title label.
					this.labelTitle.Visible = value.Length > 0;
				}
			}
			public string Text
			{
				get
				{
					return this.labelHint.Text;
				}
				set
				{
					if (this.labelHint.Text != value)
					{
						// The label holds the new value before it is measured, since the height
						// change makes OnSizeChanged measure the label's text again.
						this.labelHint.Text = value;
						this.SizeToText(value);
					}
				}
			}
			private void SizeToText(string text)
			{
				using (Graphics g = this.CreateGraphics())
				{
					// The control's width is the wrap limit, so a narrower control measures taller
					// text.
					SizeF n = g.MeasureString(text, this.labelHint.Font, this.Width);
					// For example, padding 4, title 12, text 26 and link row 16 give 4+12+26+16+4
					// = 62. Setting Height raises OnSizeChanged, which measures again; the same
					// result leaves Height unchanged, so the resizing stops.
					this.Height = DockPadding.Top + this.labelTitle.Height + (int)n.Height + this.panelOptions.Height + DockPadding.Bottom;
				}
			}
			protected override void OnBackColorChanged(EventArgs e)
			{
				base.OnBackColorChanged (e);
			}
			protected override void OnSizeChanged(EventArgs e)
			{
				this.SizeToText(this.Text);
				base.OnSizeChanged (e);
			}

			private void linkYes_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
			{
				// The link's click arguments are passed on as the event data.
				if (this.YesClicked != null)
					this.YesClicked(this, e);
			}
	
			private void linkDiscard_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
			{
				if (this.DiscardClicked != null)
					this.DiscardClicked(this, e);
			}
		}
}
