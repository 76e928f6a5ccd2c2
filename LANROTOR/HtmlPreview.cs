/*
 * Shows one of three stored HTML strings (text, melody or setting) in an HtmlBox2 below a
 * TextMusicTabs strip, with a zoom box at the top right. Each HTML setter stores its string and
 * enables or disables the matching tab by whether the string holds content. It pushes the string
 * into the box only while that tab is selected, and switching tabs pulls the stored string
 * instead. The TextMusic setter picks the tab through GetUsedTextMusic, which reads those enabled
 * flags, so the HTML strings should be set before TextMusic. Zoom flows from the up-down to the
 * box.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
public sealed class HtmlPreview : System.Windows.Forms.UserControl
{
	//===============================================================
	#region " Windows Code "

	public HtmlPreview()
	{
		// This call is required by the Windows.Forms Designer.
		InitializeComponent();
		// Overrides the ReadOnly = false that InitializeComponent sets, so the box is read-only
		// once construction finishes.
		htmlBox.ReadOnly = true;
	}




	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if(disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	#endregion

	#region " Designer Code "
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;


	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.BrowseImageDialog = new System.Windows.Forms.OpenFileDialog();
		this.panelButtons = new System.Windows.Forms.Panel();
		this.textMusicTabs = new TextMusicTabs();
		this.upDownZoom = new LANROTOR.CustomNumericUpDown();
		this.labelZoom = new System.Windows.Forms.Label();
		this.htmlBox = new RENVATRA.Dialogs.Html.HtmlBox2();
		this.panelButtons.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.upDownZoom)).BeginInit();
		this.SuspendLayout();
		// 
		// BrowseImageDialog
		// 
		this.BrowseImageDialog.Filter = "Image Files (*. bmp; *.gif; *.jpeg; *.png; *.tiff)|*.bmp;*.gif;*.jpg;*.jpeg;*.png" +
			";*.tif;*.tiff|All Files (*.*)|*.*";
		// 
		// panelButtons
		// 
		this.panelButtons.Controls.Add(this.upDownZoom);
		this.panelButtons.Controls.Add(this.labelZoom);
		this.panelButtons.Controls.Add(this.textMusicTabs);
		this.panelButtons.Dock = System.Windows.Forms.DockStyle.Top;
		this.panelButtons.Location = new System.Drawing.Point(0, 0);
		this.panelButtons.Name = "panelButtons";
		this.panelButtons.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
		this.panelButtons.Size = new System.Drawing.Size(448, 33);
		this.panelButtons.TabIndex = 40;
		// 
		// textMusicTabs
		// 
		this.textMusicTabs.ChangeTabOnEnable = true;
		this.textMusicTabs.Dock = System.Windows.Forms.DockStyle.Left;
		this.textMusicTabs.Location = new System.Drawing.Point(0, 0);
		this.textMusicTabs.MelodyEnabled = false;
		this.textMusicTabs.MelodyVisible = true;
		this.textMusicTabs.Name = "textMusicTabs";
		this.textMusicTabs.SelectedTab = LANROTOR.UsageServices.UsedTextMusic.Text;
		this.textMusicTabs.SettingEnabled = false;
		this.textMusicTabs.SettingVisible = true;
		this.textMusicTabs.Size = new System.Drawing.Size(286, 28);
		this.textMusicTabs.TabIndex = 0;
		this.textMusicTabs.TextEnabled = true;
		this.textMusicTabs.TextMusic = LANROTOR.Recordsets.TextMusic.Null;
		this.textMusicTabs.TextVisible = true;
		this.textMusicTabs.TitleVisible = true;
		this.textMusicTabs.UseTextMusic = true;
		this.textMusicTabs.SelectedTabChanged += new System.EventHandler(this.textMusicTabs_SelectedTabChanged);
		this.textMusicTabs.TextMusicChanged += new System.EventHandler(this.textMusicTabs_TextMusicChanged);
		// 
		// upDownZoom
		// 
		this.upDownZoom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.upDownZoom.Location = new System.Drawing.Point(368, 10);
		this.upDownZoom.Maximum = new decimal(new int[] {
															500,
															0,
															0,
															0});
		this.upDownZoom.Minimum = new decimal(new int[] {
															10,
															0,
															0,
															0});
		this.upDownZoom.Name = "upDownZoom";
		this.upDownZoom.Size = new System.Drawing.Size(50, 20);
		this.upDownZoom.TabIndex = 2;
		this.upDownZoom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
		this.upDownZoom.Value = new decimal(new int[] {
														  100,
														  0,
														  0,
														  0});
		this.upDownZoom.ValueChanged += new System.EventHandler(this.upDownZoom_ValueChanged);
		// 
		// labelZoom
		// 
		this.labelZoom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.labelZoom.AutoSize = true;
		this.labelZoom.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.labelZoom.Location = new System.Drawing.Point(325, 13);
		this.labelZoom.Name = "labelZoom";
		this.labelZoom.Size = new System.Drawing.Size(41, 12);
		this.labelZoom.TabIndex = 1;
		this.labelZoom.Text = "Zoom:";
		this.labelZoom.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		// 
		// htmlBox
		// 
		this.htmlBox.AutoScroll = true;
		this.htmlBox.BackColor = System.Drawing.SystemColors.Window;
		this.htmlBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.htmlBox.Cursor = System.Windows.Forms.Cursors.IBeam;
		this.htmlBox.DisableTextSelection = false;
		this.htmlBox.Dock = System.Windows.Forms.DockStyle.Fill;
		this.htmlBox.FormatPaste = true;
		this.htmlBox.IsContentCopyrighted = false;
		this.htmlBox.Location = new System.Drawing.Point(0, 33);
		this.htmlBox.Name = "htmlBox";
		this.htmlBox.PageLayout = false;
		this.htmlBox.PageWidth = 8F;
		this.htmlBox.ReadOnly = false;
		this.htmlBox.Size = new System.Drawing.Size(448, 343);
		this.htmlBox.TabIndex = 0;
		this.htmlBox.TextPadding = 6;
		this.htmlBox.Zoom = 100;
		// 
		// HtmlPreview
		// 
		this.Controls.Add(this.htmlBox);
		this.Controls.Add(this.panelButtons);
		this.Name = "HtmlPreview";
		this.Size = new System.Drawing.Size(448, 376);
		this.panelButtons.ResumeLayout(false);
		this.panelButtons.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.upDownZoom)).EndInit();
		this.ResumeLayout(false);
	}
	#endregion


	//==============================================================================================================
	#region " Designer Variables "

	private System.Windows.Forms.OpenFileDialog			BrowseImageDialog;
	private System.Windows.Forms.Panel					panelButtons;
	/// <summary>
	/// Displays whichever stored string matches the selected tab, and is emptied and disabled when
	/// a tab with no HTML of its own is selected.
	/// </summary>
	private RENVATRA.Dialogs.Html.HtmlBox2					htmlBox;
	private System.Windows.Forms.Label					labelZoom;
	private LANROTOR.CustomNumericUpDown						upDownZoom;
	private TextMusicTabs								textMusicTabs;
	#endregion

	//===========================================================================================
	#region " Events "

	protected void OnTextMusicChanged(EventArgs e)
	{ TextMusicChanged?.Invoke(this, e); }

	/// <summary>
	/// Raised only from upDownZoom_ValueChanged, after htmlBox.Zoom already holds the new value, so
	/// a handler reading Zoom sees it.
	/// </summary>
	protected void OnZoomChanged(EventArgs e)
	{ ZoomChanged?.Invoke(this, e); }

	#endregion

	//===============================================================
	#region " Properties "


	[ReadOnly(true)]
	[Browsable(false)]
	public string HtmlText
	{
		get { return this.htmlText;  }
		set
		{
			this.htmlText = value;
			// A value counts as empty when it is "" or exactly "<P>&nbsp;</P>", and then the Text
			// tab is disabled. A null value is stored first and then throws at Length.
			if (this.htmlText.Length == 0  ||  this.htmlText == "<P>&nbsp;</P>")
				this.textMusicTabs.TextEnabled = false;
			else
				this.textMusicTabs.TextEnabled = true;

			// While another tab is selected the string is only stored, and
			// textMusicTabs_SelectedTabChanged shows it later when its tab is chosen.
			if (this.textMusicTabs.SelectedTab == UsageServices.UsedTextMusic.Text) this.htmlBox.Html = this.htmlText;
		}
	}

	[ReadOnly(true)]
	[Browsable(false)]
	public string HtmlMelody
	{
		get { return this.htmlMelody;  }
		set
		{
			this.htmlMelody = value;
			// Same emptiness rule as the text: "" or a single "<P>&nbsp;</P>" disables the Melody
			// tab, and null throws.
			if (this.htmlMelody.Length == 0  ||  this.htmlMelody == "<P>&nbsp;</P>")
				this.textMusicTabs.MelodyEnabled = false;
			else
				this.textMusicTabs.MelodyEnabled = true;

			if (this.textMusicTabs.SelectedTab == UsageServices.UsedTextMusic.Melody) this.htmlBox.Html = this.htmlMelody;
		}
	}

	[ReadOnly(true)]
	[Browsable(false)]
	public string HtmlSetting
	{
		get { return this.htmlSetting;  }
		set
		{
			htmlSetting = value;

			if (htmlSetting.Length == 0  ||  htmlSetting == "<P>&nbsp;</P>")
				this.textMusicTabs.SettingEnabled = false;
			else
				this.textMusicTabs.SettingEnabled = true;

			// The setting string belongs to the Setting1 tab, not to a tab named Setting.
			if (this.textMusicTabs.SelectedTab == UsageServices.UsedTextMusic.Setting1) this.htmlBox.Html = this.htmlSetting;
		}
	}

	[ReadOnly(true)]
	[Browsable(false)]
	public TextMusic TextMusic
	{
		// Returns the last value stored through TextMusicInternal, whether it was set here or
		// reported back by the tabs in textMusicTabs_TextMusicChanged.
		get { return this.TextMusicInternal; }
		set
		{
			// The field is updated first. If the tabs then report this same value back,
			// TextMusicInternal sees no change and raises nothing further.
			this.TextMusicInternal = value;
			this.textMusicTabs.TextMusic = value;
			// The choice depends on MelodyEnabled and SettingEnabled as they stand now. For
			// example, MelodyPreferred with HtmlMelody set to "" has MelodyEnabled false, so the
			// Text tab is selected.
			this.textMusicTabs.SelectedTab = this.GetUsedTextMusic(value);
		}
	}

	public bool ShowTitleOption
	{
		get { return this.textMusicTabs.TitleVisible;  }
		set { this.textMusicTabs.TitleVisible = value;  }
	}

	public bool ShowTextOption
	{
		get { return this.textMusicTabs.TextVisible;  }
		set { this.textMusicTabs.TextVisible = value;  }
	}

	public bool ShowMelodyOption
	{
		get { return this.textMusicTabs.MelodyVisible;  }
		set { this.textMusicTabs.MelodyVisible = value;  }
	}

	public bool ShowSettingOption
	{
		get { return this.textMusicTabs.SettingVisible;  }
		set { this.textMusicTabs.SettingVisible = value;  }
	}

	public bool IsContentCopyrighted
	{
		get { return this.htmlBox.IsContentCopyrighted;  }
		set { this.htmlBox.IsContentCopyrighted = value;  }
	}

	public bool AllowSelection
	{
		// Inverts DisableTextSelection, so true here means the user can select text.
		get { return !this.htmlBox.DisableTextSelection;  }
		set { this.htmlBox.DisableTextSelection = !value; }
	}

	public bool UseTextMusic
	{
		get { return this.textMusicTabs.UseTextMusic;  }
		set { this.textMusicTabs.UseTextMusic = value; }
	}

	public int Zoom
	{
		// Reads the box, which follows upDownZoom through upDownZoom_ValueChanged.
		get { return this.htmlBox.Zoom;  }
		// Goes through the up-down so the box update and ZoomChanged happen in one place. The
		// up-down allows 10 to 500, and NumericUpDown throws ArgumentOutOfRangeException outside
		// that range, so Zoom = 5 throws.
		set { this.upDownZoom.Value = value; }
	}
	#endregion

	//=========================================================================
	#region " Event Handlers "

	protected override void OnSizeChanged(EventArgs e)
	{
		base.OnSizeChanged(e);

		// Keeps the zoom box flush with the right edge and the label just left of it. With the
		// designer sizes and a width of 448, the box goes to x = 398 and the label to 398 - 41 =
		// 357.
		this.upDownZoom.Location = new Point(this.Width - this.upDownZoom.Width, 3);
		this.labelZoom.Location  = new Point(this.upDownZoom.Left - this.labelZoom.Width, 5);
	}

	private void upDownZoom_ValueChanged(object sender, System.EventArgs e)
	{
		// The up-down's decimal is cast to int for the box before ZoomChanged is raised.
		this.htmlBox.Zoom = (int)this.upDownZoom.Value;

		this.OnZoomChanged(EventArgs.Empty);
	}

	private void textMusicTabs_SelectedTabChanged(object sender, System.EventArgs e)
	{
		switch (this.textMusicTabs.SelectedTab)
		{
			case UsageServices.UsedTextMusic.Text:     this.htmlBox.Enabled = true;  this.labelZoom.Visible = true;  this.upDownZoom.Visible = true;  this.htmlBox.Html = this.htmlText;     break;
			case UsageServices.UsedTextMusic.Melody:   this.htmlBox.Enabled = true;  this.labelZoom.Visible = true;  this.upDownZoom.Visible = true;  this.htmlBox.Html = this.htmlMelody;   break;
			case UsageServices.UsedTextMusic.Setting1: this.htmlBox.Enabled = true;  this.labelZoom.Visible = true;  this.upDownZoom.Visible = true;  this.htmlBox.Html = this.htmlSetting;  break;
			// Any other tab, such as TitleOnly, has no HTML of its own, so the box is emptied and
			// disabled and the zoom controls are hidden.
			default:                                   this.htmlBox.Enabled = false; this.labelZoom.Visible = false; this.upDownZoom.Visible = false; this.htmlBox.Html = "";  break;
		}
	}


	/// <summary>
	/// Mirrors a change made in the tabs; TextMusicInternal raises TextMusicChanged only if the
	/// value differs.
	/// </summary>
	private void textMusicTabs_TextMusicChanged(object sender, EventArgs e)
	{ this.TextMusicInternal = this.textMusicTabs.TextMusic; }
	#endregion

	//==============================================================================================================
	#region " Private Properties "
	[ReadOnly(true)]
	[Browsable(false)]
	 private TextMusic TextMusicInternal
	{
		get { return this.textMusic; }
		// Raises TextMusicChanged only on a real change, so assigning the current value again does
		// nothing.
		set { if (this.textMusic != value)  {  this.textMusic = value;  this.OnTextMusicChanged(EventArgs.Empty);  } }
	}
	#endregion

	//==============================================================================================================
	#region " Private Methods "
	private UsageServices.UsedTextMusic GetUsedTextMusic(TextMusic textMusic)
	{
		// The Only values fall back to TitleOnly when their tab is disabled, the Preferred values
		// fall back to Text, and Null or any unlisted value gives Text. For example, SettingOnly
		// with an empty HtmlSetting yields TitleOnly.
		switch (textMusic)
		{
			case TextMusic.TitleOnly:
				return UsageServices.UsedTextMusic.TitleOnly;

			case TextMusic.MelodyOnly:
				return this.textMusicTabs.MelodyEnabled ? UsageServices.UsedTextMusic.Melody : UsageServices.UsedTextMusic.TitleOnly;

			case TextMusic.MelodyPreferred:
				return this.textMusicTabs.MelodyEnabled ? UsageServices.UsedTextMusic.Melody : UsageServices.UsedTextMusic.Text;


			case TextMusic.SettingOnly:
				return this.textMusicTabs.SettingEnabled ? UsageServices.UsedTextMusic.Setting1 : UsageServices.UsedTextMusic.TitleOnly;

			case TextMusic.SettingPreferred:
				return this.textMusicTabs.SettingEnabled ? UsageServices.UsedTextMusic.Setting1 : UsageServices.UsedTextMusic.Text;


			case TextMusic.Null:
			default:  return UsageServices.UsedTextMusic.Text;
		}

	}
	#endregion

	//==============================================================================================================
	#region " Public Events "
	public event EventHandler TextMusicChanged;

	public event EventHandler ZoomChanged;
	#endregion

	//==============================================================================================================
	#region " Variables "

	private string htmlText    = "";
	private string htmlMelody  = "";
	private string htmlSetting = "";
	/// <summary>
	/// Starts as Null, matching the value the designer gives textMusicTabs.
	/// </summary>
	private TextMusic textMusic = TextMusic.Null;
	#endregion
}

}
