// Owner: ui-shell
using System;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// The settings page of how a location's services are shown by default (title, text, music, or
	/// text and music of hymns and of the liturgy), in the setup wizard and the preferences dialog.
	/// Like PageServiceTimes, every choice is written straight into the locations in the context.
	/// </summary>
	public class PageServiceFormat : LocationPropertyPage
	{
		private System.Windows.Forms.GroupBox groupHymns;
		private System.Windows.Forms.GroupBox groupLiturgy;
		private System.Windows.Forms.Label labelInstructions;
		private RadioButton[] radioHymns;
		private RadioButton[] radioLiturgy;

		/// <summary>
		/// The choices, in the order of the radio buttons of each group.
		/// </summary>
		private static readonly TextMusic[] choices = { TextMusic.Title, TextMusic.Text, TextMusic.Music, TextMusic.Both };
		private static readonly string[] choiceTexts = { "Title only", "Text only", "Music only", "Text and music" };

		private Location[] locationArray = new Location[0];
		private bool showing;

		public PageServiceFormat()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelInstructions = new System.Windows.Forms.Label();
			this.groupHymns = new System.Windows.Forms.GroupBox();
			this.groupLiturgy = new System.Windows.Forms.GroupBox();
			this.panelSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelInstructions
			// 
			this.labelInstructions.Location = new System.Drawing.Point(0, 0);
			this.labelInstructions.Name = "labelInstructions";
			this.labelInstructions.Size = new System.Drawing.Size(440, 32);
			this.labelInstructions.TabIndex = 0;
			this.labelInstructions.Text = "Choose how the hymns and the liturgy of a new service at this location are shown. You can change it for each element of a service.";
			// 
			// groupHymns
			// 
			this.groupHymns.Location = new System.Drawing.Point(0, 40);
			this.groupHymns.Name = "groupHymns";
			this.groupHymns.Size = new System.Drawing.Size(210, 118);
			this.groupHymns.TabIndex = 1;
			this.groupHymns.TabStop = false;
			this.groupHymns.Text = "Hymns";
			this.radioHymns = this.AddChoices(this.groupHymns);
			// 
			// groupLiturgy
			// 
			this.groupLiturgy.Location = new System.Drawing.Point(226, 40);
			this.groupLiturgy.Name = "groupLiturgy";
			this.groupLiturgy.Size = new System.Drawing.Size(210, 118);
			this.groupLiturgy.TabIndex = 2;
			this.groupLiturgy.TabStop = false;
			this.groupLiturgy.Text = "Liturgy";
			this.radioLiturgy = this.AddChoices(this.groupLiturgy);
			// 
			// panelSettings
			// 
			this.panelSettings.Controls.Add(this.labelInstructions);
			this.panelSettings.Controls.Add(this.groupHymns);
			this.panelSettings.Controls.Add(this.groupLiturgy);
			// 
			// PageServiceFormat
			// 
			this.Name = "PageServiceFormat";
			this.panelSettings.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private RadioButton[] AddChoices(GroupBox group)
		{
			RadioButton[] radios = new RadioButton[choices.Length];
			for(int i = 0; i < choices.Length; i++)
			{
				radios[i] = new RadioButton();
				radios[i].Location = new System.Drawing.Point(12, 20 + i * 23);
				radios[i].Name = group.Name + i;
				radios[i].Size = new System.Drawing.Size(180, 21);
				radios[i].TabIndex = i;
				radios[i].Text = choiceTexts[i];
				radios[i].CheckedChanged += new EventHandler(this.radio_CheckedChanged);
				group.Controls.Add(radios[i]);
			}
			return radios;
		}

		/// <summary>
		/// Shows the preferences' locations; changes go to them.
		/// </summary>
		public override void Initialize(Preferences preferences)
		{
			base.Initialize(preferences);
		}

		protected override void SetContext(Location[] locations)
		{
			this.locationArray = locations;
			if(locations.Length != 1)
				return;
			this.showing = true;
			this.ShowChoice(this.radioHymns, locations[0].textMusicHymns);
			this.ShowChoice(this.radioLiturgy, locations[0].textMusicLiturgy);
			this.showing = false;
		}

		/// <summary>
		/// Checks the choice of the value (none when it is none of them).
		/// </summary>
		private void ShowChoice(RadioButton[] radios, TextMusic value)
		{
			for(int i = 0; i < choices.Length; i++)
				radios[i].Checked = choices[i] == value;
		}

		private void radio_CheckedChanged(object sender, EventArgs e)
		{
			RadioButton radio = (RadioButton)sender;
			if(this.showing || !radio.Checked)
				return;
			int i = Array.IndexOf(this.radioHymns, radio);
			foreach(Location location in this.locationArray)
			{
				if(i >= 0)
					location.textMusicHymns = choices[i];
				else
					location.textMusicLiturgy = choices[Array.IndexOf(this.radioLiturgy, radio)];
			}
			this.OnDataValidated(EventArgs.Empty);
		}
	}
}
