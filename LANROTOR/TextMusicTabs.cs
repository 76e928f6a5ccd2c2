/*
 * Shows a strip made of a title button and three radios (Text, Melody, Setting) that carries two
 * separate values. TextMusic is set by clicks and shown as the buttons' superselect highlight,
 * while SelectedTab follows whichever radio is checked. Clicks go through SetTextMusic, which
 * redraws the highlights and, when asked, stores the value through TextMusicInternal; that setter
 * raises TextMusicChanged only when the value actually differs. Check changes pass through
 * RadioCheckedChanged into SelectedTabInternal, which likewise raises SelectedTabChanged only on a
 * change, whereas the public SelectedTab setter raises it on every assignment. While
 * ChangeTabOnEnable is true, enabling or disabling a radio can also move the checked tab.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LANROTOR.Recordsets;
using LANROTOR.UsageServices;

namespace LANROTOR
{
	/// <summary>
	/// Two states are kept apart: TextMusic is the highlighted part, changed by clicks, and
	/// SelectedTab is the checked radio.
	/// </summary>
	public sealed class TextMusicTabs : System.Windows.Forms.UserControl
	{
		#region Instance Data

		/// <summary>
		/// Null equals none of the values SetTextMusic compares against, so no button starts
		/// highlighted.
		/// </summary>
		private Recordsets.TextMusic textMusic = Recordsets.TextMusic.Null;
		private Package context = null;
		/// <summary>
		/// Matches radioText being checked in the designer, so both states agree before any
		/// assignment.
		/// </summary>
		private UsedTextMusic selectedTab = UsedTextMusic.Text;
		/// <summary>
		/// Set while SelectedTab clears the radios one by one, so RadioCheckedChanged does nothing
		/// in between.
		/// </summary>
		private bool ignoreEvent = false;
		private bool useTextMusic = true;
		private bool titleVisible = true;
		private bool textVisible = true;
		private bool melodyVisible = true;
		private bool settingVisible = true;
		/// <summary>
		/// When false, RadioEnabledChanged leaves the checked radio alone on enable or disable.
		/// </summary>
		private bool changeTabOnEnable = true;

		/// <summary>
		/// These three fields are not read anywhere in this class.
		/// </summary>
		public object TextTag = null;
		public object MelodyTag = null;
		public object SettingTag = null;

		public event EventHandler TextMusicChanged = null;
		public event EventHandler SelectedTabChanged = null;

		private System.ComponentModel.IContainer components = null;
		private OfficeRadioButton radioSetting;
		private OfficeRadioButton radioMelody;
		private OfficeRadioButton radioText;
		private OfficeButton btnTitle;

		#endregion

		#region Destruction

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Construction

		public TextMusicTabs()
		{
			InitializeComponent();
		}

		#endregion

		#region Window Generated Code

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextMusicTabs));
			this.radioSetting = new OfficeRadioButton();
			this.radioMelody = new OfficeRadioButton();
			this.radioText = new OfficeRadioButton();
			this.btnTitle = new OfficeButton();
			this.SuspendLayout();
			// 
			// radioSetting
			// 
			this.radioSetting.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioSetting.Dock = System.Windows.Forms.DockStyle.Left;
			this.radioSetting.Enabled = false;
			this.radioSetting.EnableSuperselection = true;
			this.radioSetting.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioSetting.Image = ((System.Drawing.Image)(resources.GetObject("radioSetting.Image")));
			this.radioSetting.ImageDown = null;
			this.radioSetting.ImageOver = null;
			this.radioSetting.Location = new System.Drawing.Point(196, 0);
			this.radioSetting.Name = "radioSetting";
			this.radioSetting.Size = new System.Drawing.Size(74, 28);
			this.radioSetting.Superselect = false;
			this.radioSetting.SuperselectColor = System.Drawing.Color.FromArgb(((System.Byte)(61)), ((System.Byte)(79)), ((System.Byte)(145)));
			this.radioSetting.TabIndex = 3;
			this.radioSetting.Text = "Setting";
			this.radioSetting.UseVisualStyleBackColor = false;
			this.radioSetting.Click += new System.EventHandler(this.radioSetting_Click);
			this.radioSetting.CheckedChanged += new System.EventHandler(this.RadioCheckedChanged);
			this.radioSetting.EnabledChanged += new System.EventHandler(this.RadioEnabledChanged);
			// 
			// radioMelody
			// 
			this.radioMelody.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioMelody.Dock = System.Windows.Forms.DockStyle.Left;
			this.radioMelody.Enabled = false;
			this.radioMelody.EnableSuperselection = true;
			this.radioMelody.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioMelody.Image = ((System.Drawing.Image)(resources.GetObject("radioMelody.Image")));
			this.radioMelody.ImageDown = null;
			this.radioMelody.ImageOver = null;
			this.radioMelody.Location = new System.Drawing.Point(120, 0);
			this.radioMelody.Name = "radioMelody";
			this.radioMelody.Size = new System.Drawing.Size(76, 28);
			this.radioMelody.Superselect = false;
			this.radioMelody.SuperselectColor = System.Drawing.Color.FromArgb(((System.Byte)(61)), ((System.Byte)(79)), ((System.Byte)(145)));
			this.radioMelody.TabIndex = 2;
			this.radioMelody.Text = "Melody";
			this.radioMelody.UseVisualStyleBackColor = false;
			this.radioMelody.Click += new System.EventHandler(this.radioMelody_Click);
			this.radioMelody.CheckedChanged += new System.EventHandler(this.RadioCheckedChanged);
			this.radioMelody.EnabledChanged += new System.EventHandler(this.RadioEnabledChanged);
			// 
			// radioText
			// 
			this.radioText.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioText.Checked = true;
			this.radioText.Dock = System.Windows.Forms.DockStyle.Left;
			this.radioText.EnableSuperselection = true;
			this.radioText.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioText.Image = ((System.Drawing.Image)(resources.GetObject("radioText.Image")));
			this.radioText.ImageDown = null;
			this.radioText.ImageOver = null;
			this.radioText.Location = new System.Drawing.Point(59, 0);
			this.radioText.Name = "radioText";
			this.radioText.Size = new System.Drawing.Size(61, 28);
			this.radioText.Superselect = false;
			this.radioText.SuperselectColor = System.Drawing.Color.FromArgb(((System.Byte)(61)), ((System.Byte)(79)), ((System.Byte)(145)));
			this.radioText.TabIndex = 1;
			this.radioText.TabStop = true;
			this.radioText.Text = "Text";
			this.radioText.UseVisualStyleBackColor = false;
			this.radioText.Click += new System.EventHandler(this.radioText_Click);
			this.radioText.CheckedChanged += new System.EventHandler(this.RadioCheckedChanged);
			this.radioText.EnabledChanged += new System.EventHandler(this.RadioEnabledChanged);
			// 
			// btnTitle
			// 
			this.btnTitle.Dock = System.Windows.Forms.DockStyle.Left;
			this.btnTitle.EnableSuperselection = true;
			this.btnTitle.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnTitle.Image = ((System.Drawing.Image)(resources.GetObject("btnTitle.Image")));
			this.btnTitle.ImageDown = null;
			this.btnTitle.ImageOver = null;
			this.btnTitle.Location = new System.Drawing.Point(0, 0);
			this.btnTitle.Name = "btnTitle";
			this.btnTitle.Size = new System.Drawing.Size(59, 28);
			this.btnTitle.Superselect = false;
			this.btnTitle.SuperselectColor = System.Drawing.Color.FromArgb(((System.Byte)(61)), ((System.Byte)(79)), ((System.Byte)(145)));
			this.btnTitle.TabIndex = 0;
			this.btnTitle.Text = "Title";
			this.btnTitle.UseVisualStyleBackColor = false;
			this.btnTitle.Click += new System.EventHandler(this.btnTitle_Click);
			// 
			// TextMusicTabs
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.radioSetting);
			this.Controls.Add(this.radioMelody);
			this.Controls.Add(this.radioText);
			this.Controls.Add(this.btnTitle);
			this.Name = "TextMusicTabs";
			this.Size = new System.Drawing.Size(286, 28);
			this.ResumeLayout(false);
		}
		#endregion

		#endregion

		protected void OnTextMusicChanged(EventArgs e)
		{
			if(TextMusicChanged != null)
				TextMusicChanged(this, e);
		}

		protected void OnSelectedTabChanged(EventArgs e)
		{
			if(SelectedTabChanged != null)
				SelectedTabChanged(this, e);
		}

		public bool UseTextMusic
		{
			get
			{
				return useTextMusic;
			}
			set
			{
				useTextMusic = value;
				// The title button shows only when both this flag and titleVisible are true.
				btnTitle.Visible = value && titleVisible;
				// The width follows the right edge of the Setting radio plus a margin; with the
				// designer layout 196 + 74 + 16 = 286.
				Width = (radioSetting.Right + 16);
				if(value)
				{
					// Restores the highlights from the stored value without raising
					// TextMusicChanged.
					SetTextMusic(textMusic, false);
				}
				else
				{
					// The title button is hidden here, so only the three radios need their
					// highlight cleared.
					radioText.Superselect = false;
					radioMelody.Superselect = false;
					radioSetting.Superselect = false;
				}
			}
		}

		[ReadOnly(true), Browsable(false)]
		public Package ContextPackage
		{
			get
			{
				return context;
			}
			set
			{
				// Only stored and returned; nothing in this class reads it.
				context = value;
			}
		}

		public UsedTextMusic SelectedTab
		{
			set
			{
				// Stored before the radios change, so for Text and Melody RadioCheckedChanged sees
				// no difference and raises no second event.
				selectedTab = value;
				switch(value)
				{
					case UsedTextMusic.Unknown:
					case UsedTextMusic.TitleOnly:
						ignoreEvent = true;
						radioText.Checked = false;
						radioMelody.Checked = false;
						radioSetting.Checked = false;
						ignoreEvent = false;
					break;
					case UsedTextMusic.Text:
						radioText.Checked = true;
					break;
					case UsedTextMusic.Melody:
						radioMelody.Checked = true;
					break;
					// Every value other than Unknown, TitleOnly, Text and Melody checks the
					// Setting radio.
					default:
						// For any value other than Setting1 that newly checks this radio,
						// RadioCheckedChanged replaces the stored value with Setting1 and raises
						// an extra SelectedTabChanged before the one below.
						radioSetting.Checked = true;
					break;
				}
				// Raised on every assignment, even when the value is unchanged.
				OnSelectedTabChanged(EventArgs.Empty);
			}
			get
			{
				return SelectedTabInternal;
			}
		}

		private UsedTextMusic SelectedTabInternal
		{
			set
			{
				// Switching radios fires CheckedChanged on both the unchecked and the checked
				// radio; this comparison keeps it to one event per actual change.
				if(selectedTab != value)
				{
					selectedTab = value;
					OnSelectedTabChanged(EventArgs.Empty);
				}
			}
			get
			{
				return selectedTab;
			}
		}

		public Recordsets.TextMusic TextMusic
		{
			get
			{
				return TextMusicInternal;
			}
			set
			{
				// Comparing first means an equal value neither raises the event nor touches the
				// highlights.
				if(TextMusicInternal != value)
				{
					// This raises TextMusicChanged; SetTextMusic with false then only updates the
					// highlights.
					TextMusicInternal = value;
					SetTextMusic(value, false);
				}
			}
		}

		private Recordsets.TextMusic TextMusicInternal
		{
			set
			{
				if(textMusic != value)
				{
					textMusic = value;
					OnTextMusicChanged(EventArgs.Empty);
				}
			}
			get
			{
				return textMusic;
			}
		}

		public bool TextEnabled
		{
			get
			{
				return radioText.Enabled;
			}
			set
			{
				// Changing Enabled triggers RadioEnabledChanged, which may check or uncheck tabs.
				radioText.Enabled = value;
			}
		}

		public bool MelodyEnabled
		{
			get
			{
				return radioMelody.Enabled;
			}
			set
			{
				radioMelody.Enabled = value;
			}
		}

		public bool SettingEnabled
		{
			get
			{
				return radioSetting.Enabled;
			}
			set
			{
				radioSetting.Enabled = value;
			}
		}

		public bool TitleVisible
		{
			get
			{
				return titleVisible;
			}
			set
			{
				titleVisible = value;
				// Unlike UseTextMusic, this sets the button's visibility from this flag alone.
				btnTitle.Visible = value;
			}
		}

		public bool TextVisible
		{
			get
			{
				return textVisible;
			}
			set
			{
				textVisible = value;
				radioText.Visible = value;
			}
		}

		public bool MelodyVisible
		{
			get
			{
				return melodyVisible;
			}
			set
			{
				melodyVisible = value;
				radioMelody.Visible = value;
			}
		}

		public bool SettingVisible
		{
			get
			{
				return settingVisible;
			}
			set
			{
				settingVisible = value;
				radioSetting.Visible = value;
			}
		}

		public bool ChangeTabOnEnable
		{
			get
			{
				return changeTabOnEnable;
			}
			set
			{
				changeTabOnEnable = value;
			}
		}

		private void RadioCheckedChanged(object sender, System.EventArgs e)
		{
			if(!ignoreEvent)
			{
				// Tested in the order Text, Melody, Setting. With none checked, the stored tab is
				// left as it is, which is how Unknown or TitleOnly set through SelectedTab
				// survive.
				if(radioText.Checked)
				{
					SelectedTabInternal = UsedTextMusic.Text;
				}
				else if(radioMelody.Checked)
				{
					SelectedTabInternal = UsedTextMusic.Melody;
				}
				else if(radioSetting.Checked)
				{
					// The Setting radio always reports Setting1.
					SelectedTabInternal = UsedTextMusic.Setting1;
				}
			}
		}

		/// <summary>
		/// Disabling a radio unchecks it and falls back to Text, or to Unknown if Text is disabled
		/// too. Enabling a radio checks it only when nothing else is checked.
		/// </summary>
		private void RadioEnabledChanged(object sender, System.EventArgs e)
		{
			if(changeTabOnEnable)
			{
				// The handler is wired only to the three radios, so the cast holds.
				RadioButton radio = (RadioButton) sender;
	
				// Check to see if the button currently selected is 
				// being disabled...
				if(!radio.Enabled)
				{
					// Make sure the radio is not checked.
					radio.Checked = false;
					
					// If none of the buttons are checked...
					if(!radioText.Checked && !radioMelody.Checked && !radioSetting.Checked)
					{
						// Example: disabling the checked Melody radio while Text is enabled
						// unchecks Melody (no change is stored, since nothing is checked), then
						// SelectedTab = Text checks Text and raises exactly one
						// SelectedTabChanged.
						if(radioText.Enabled)
							SelectedTab = UsedTextMusic.Text;
						else
							SelectedTab = UsedTextMusic.Unknown;
					}
				}
				else
				{
					if(!radioText.Checked && !radioMelody.Checked && !radioSetting.Checked)
					{
						// Example: with Unknown selected and no radio checked, enabling Melody
						// checks it, and RadioCheckedChanged then stores Melody and raises
						// SelectedTabChanged.
						radio.Checked = true;
					}
				}
			}
		}

		private void btnTitle_Click(object sender, System.EventArgs e)
		{
			// Clicks pass true so the highlighted value is also stored and reported.
			SetTextMusic(Recordsets.TextMusic.TitleOnly, true);
		}

		private void radioText_Click(object sender, System.EventArgs e)
		{
			SetTextMusic(Recordsets.TextMusic.TextOnly, true);
		}

		private void radioMelody_Click(object sender, System.EventArgs e)
		{
			// A click stores the Preferred value; MelodyOnly highlights the same radio but is only
			// kept when assigned through TextMusic.
			SetTextMusic(Recordsets.TextMusic.MelodyPreferred, true);
		}

		private void radioSetting_Click(object sender, System.EventArgs e)
		{
			SetTextMusic(Recordsets.TextMusic.SettingPreferred, true);
		}

		/// <summary>
		/// The parameter hides the field of the same name. Nothing happens while UseTextMusic is
		/// false.
		/// </summary>
		private void SetTextMusic(Recordsets.TextMusic textMusic, bool refreshValue)
		{
			if(UseTextMusic)
			{
				// Every highlight is recomputed from the argument, so the previous one clears;
				// MelodyPreferred, for example, lights only the Melody radio.
				btnTitle.Superselect = (textMusic == Recordsets.TextMusic.TitleOnly);
				radioText.Superselect = (textMusic == Recordsets.TextMusic.TextOnly);
				radioMelody.Superselect = ((textMusic == Recordsets.TextMusic.MelodyOnly) ||
					(textMusic == Recordsets.TextMusic.MelodyPreferred));
				radioSetting.Superselect = ((textMusic == Recordsets.TextMusic.SettingOnly) ||
					(textMusic == Recordsets.TextMusic.SettingPreferred));

				// A value that highlights nothing leaves the stored value unchanged.
				if(refreshValue)
				{
					// The stored value is mapped back from the highlight rather than copied from
					// the argument, so the Only and Preferred forms of Setting are both stored as
					// SettingPreferred.
					if(btnTitle.Superselect)
					{
						TextMusicInternal = Recordsets.TextMusic.TitleOnly;
					}
					else if(radioText.Superselect)
					{
						TextMusicInternal = Recordsets.TextMusic.TextOnly;
					}
					else if(radioMelody.Superselect)
					{
						TextMusicInternal = Recordsets.TextMusic.MelodyPreferred;
					}
					else if(radioSetting.Superselect)
					{
						TextMusicInternal = Recordsets.TextMusic.SettingPreferred;
					}
				}
			}
		}
	}
}
