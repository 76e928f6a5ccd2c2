/*
 * A user control that lets the user choose which scripture passage a service element reads and
 * shows a preview of the result. The passage comes either from the element's suggested packages,
 * each shown as a generated radio button, or from a reference the user types into the "Other" box.
 * ShowReadingTab loads an element, and from then on every choice goes through SelectReading.
 * SelectReading stores the package on the element, rebuilds the three HTML previews and decides
 * which preference groups are shown. Pointing and verse-number settings are stored on the element,
 * while headings, summaries, Gloria Patri and zoom are stored in the shared Preferences, whose
 * changes come back through DisplayPreferences.
 */
using System;
using System.Windows.Forms;
using LANROTOR.Recordsets;
using LANROTOR;
using LANROTOR.UsageServices;
using System.Runtime.CompilerServices;
using System.Drawing;
using RENVATRA;

namespace LANROTOR.Tasks.ContentTask
{
	public sealed class ReadingTab : UserControl
	{
		private System.ComponentModel.IContainer components;
		private HtmlPreview htmlPreviewReading;
		private Panel panelReadingPreferences;
        private CustomGroupBox groupReadingPsalmTones;
		private CustomComboBox comboReadingPsalmTones;
        private CustomGroupBox groupReadingPreferences;
		private CheckBox checkScriptureVerseNumbers;
		private CheckBox checkPericopeSummaries;
		private CheckBox checkScriptureHeadings;
        private CustomGroupBox groupPsalmPreferences;
		private CheckBox checkPsalmVerseNumbers;
		private CheckBox checkPsalmWithGloriaPatri;
		private CheckBox checkPsalmPointing;
        private CustomGroupBox groupReadingOptions;
		private TextBox textReference;
		private RadioButton radioOtherReading;
		private ServiceElementTitle setReading;
        private Panel panelReadingOptions;
		private TheApp theApp;
		private Preferences preferences;
		private ServiceElement selectedElement;
		private int packagesOnLoad;
		private bool internalChangeToPreferences;
		/// <summary>
		/// While true, textReference_TextChanged does nothing, so a programmatic reset of the text
		/// box does not replace the element's package.
		/// </summary>
		private bool ignoreTextChange;
		/// <summary>
		/// Holds the reference CreateReading parsed last, so a repeat of an equal pericope is
		/// skipped; it is cleared when a suggested radio is picked, so that returning to the same
		/// typed text builds the reading again.
		/// </summary>
		private Pericope lastPericope;

		#region Windows Form Designer generated code
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.htmlPreviewReading = new LANROTOR.HtmlPreview();
            this.panelReadingPreferences = new System.Windows.Forms.Panel();
            this.groupReadingPsalmTones = new LANROTOR.CustomGroupBox();
            this.comboReadingPsalmTones = new LANROTOR.CustomComboBox();
            this.groupReadingPreferences = new LANROTOR.CustomGroupBox();
            this.checkScriptureVerseNumbers = new System.Windows.Forms.CheckBox();
            this.checkPericopeSummaries = new System.Windows.Forms.CheckBox();
            this.checkScriptureHeadings = new System.Windows.Forms.CheckBox();
            this.groupPsalmPreferences = new LANROTOR.CustomGroupBox();
            this.checkPsalmVerseNumbers = new System.Windows.Forms.CheckBox();
            this.checkPsalmWithGloriaPatri = new System.Windows.Forms.CheckBox();
            this.checkPsalmPointing = new System.Windows.Forms.CheckBox();
            this.panelReadingOptions = new System.Windows.Forms.Panel();
            this.groupReadingOptions = new LANROTOR.CustomGroupBox();
            this.textReference = new System.Windows.Forms.TextBox();
            this.radioOtherReading = new System.Windows.Forms.RadioButton();
            this.setReading = new LANROTOR.ServiceElementTitle();
            this.panelReadingPreferences.SuspendLayout();
            this.groupReadingPsalmTones.SuspendLayout();
            this.groupReadingPreferences.SuspendLayout();
            this.groupPsalmPreferences.SuspendLayout();
            this.panelReadingOptions.SuspendLayout();
            this.groupReadingOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // htmlPreviewReading
            // 
            this.htmlPreviewReading.AllowSelection = true;
            this.htmlPreviewReading.Dock = System.Windows.Forms.DockStyle.Fill;
            this.htmlPreviewReading.IsContentCopyrighted = false;
            this.htmlPreviewReading.Location = new System.Drawing.Point(0, 121);
            this.htmlPreviewReading.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.htmlPreviewReading.Name = "htmlPreviewReading";
            this.htmlPreviewReading.ShowMelodyOption = true;
            this.htmlPreviewReading.ShowSettingOption = true;
            this.htmlPreviewReading.ShowTextOption = true;
            this.htmlPreviewReading.ShowTitleOption = true;
            this.htmlPreviewReading.Size = new System.Drawing.Size(1052, 384);
            this.htmlPreviewReading.TabIndex = 19;
            this.htmlPreviewReading.UseTextMusic = true;
            this.htmlPreviewReading.Zoom = 100;
            this.htmlPreviewReading.TextMusicChanged += new System.EventHandler(this.htmlPreviewReading_TextMusicChanged);
            this.htmlPreviewReading.ZoomChanged += new System.EventHandler(this.htmlPreview_ZoomChanged);
            // 
            // panelReadingPreferences
            // 
            this.panelReadingPreferences.Controls.Add(this.groupReadingPsalmTones);
            this.panelReadingPreferences.Controls.Add(this.groupPsalmPreferences);
            this.panelReadingPreferences.Controls.Add(this.groupReadingPreferences);
            this.panelReadingPreferences.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelReadingPreferences.Location = new System.Drawing.Point(0, 505);
            this.panelReadingPreferences.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.panelReadingPreferences.Name = "panelReadingPreferences";
            this.panelReadingPreferences.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.panelReadingPreferences.Size = new System.Drawing.Size(1052, 85);
            this.panelReadingPreferences.TabIndex = 20;
            // 
            // groupReadingPsalmTones
            // 
            this.groupReadingPsalmTones.AutoSizeLabel = true;
            this.groupReadingPsalmTones.BorderColor = System.Drawing.Color.Black;
            this.groupReadingPsalmTones.BorderOpacity = 60;
            this.groupReadingPsalmTones.BorderRadius = 6;
            this.groupReadingPsalmTones.BorderSmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            this.groupReadingPsalmTones.BorderWeight = 1F;
            this.groupReadingPsalmTones.Controls.Add(this.comboReadingPsalmTones);
            this.groupReadingPsalmTones.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupReadingPsalmTones.Location = new System.Drawing.Point(300, 20);
            this.groupReadingPsalmTones.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupReadingPsalmTones.Name = "groupReadingPsalmTones";
            this.groupReadingPsalmTones.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupReadingPsalmTones.Size = new System.Drawing.Size(291, 65);
            this.groupReadingPsalmTones.TabIndex = 3;
            this.groupReadingPsalmTones.TabStop = false;
            this.groupReadingPsalmTones.Text = "Psalm tones";
            this.groupReadingPsalmTones.UseCustomDrawing = true;
            // 
            // comboReadingPsalmTones
            // 
            this.comboReadingPsalmTones.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboReadingPsalmTones.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboReadingPsalmTones.FormattingEnabled = true;
            this.comboReadingPsalmTones.Location = new System.Drawing.Point(23, 31);
            this.comboReadingPsalmTones.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.comboReadingPsalmTones.Name = "comboReadingPsalmTones";
            this.comboReadingPsalmTones.Size = new System.Drawing.Size(243, 25);
            this.comboReadingPsalmTones.TabIndex = 0;
            this.comboReadingPsalmTones.UseBlackBorder = true;
            this.comboReadingPsalmTones.SelectedIndexChanged += new System.EventHandler(this.comboReadingPsalmTone_SelectedIndexChanged);
            // 
            // groupReadingPreferences
            // 
            this.groupReadingPreferences.AutoSizeLabel = true;
            this.groupReadingPreferences.BorderColor = System.Drawing.Color.Black;
            this.groupReadingPreferences.BorderOpacity = 60;
            this.groupReadingPreferences.BorderRadius = 6;
            this.groupReadingPreferences.BorderSmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            this.groupReadingPreferences.BorderWeight = 1F;
            this.groupReadingPreferences.Controls.Add(this.checkScriptureVerseNumbers);
            this.groupReadingPreferences.Controls.Add(this.checkPericopeSummaries);
            this.groupReadingPreferences.Controls.Add(this.checkScriptureHeadings);
            this.groupReadingPreferences.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupReadingPreferences.Location = new System.Drawing.Point(0, 20);
            this.groupReadingPreferences.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupReadingPreferences.Name = "groupReadingPreferences";
            this.groupReadingPreferences.Padding = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.groupReadingPreferences.Size = new System.Drawing.Size(276, 65);
            this.groupReadingPreferences.TabIndex = 0;
            this.groupReadingPreferences.TabStop = false;
            this.groupReadingPreferences.Text = "Options";
            this.groupReadingPreferences.UseCustomDrawing = true;
            // 
            // checkScriptureVerseNumbers
            // 
            this.checkScriptureVerseNumbers.AutoSize = true;
            this.checkScriptureVerseNumbers.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkScriptureVerseNumbers.Location = new System.Drawing.Point(16, 32);
            this.checkScriptureVerseNumbers.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.checkScriptureVerseNumbers.Name = "checkScriptureVerseNumbers";
            this.checkScriptureVerseNumbers.Size = new System.Drawing.Size(162, 21);
            this.checkScriptureVerseNumbers.TabIndex = 2;
            this.checkScriptureVerseNumbers.Text = "Show verse numbers";
            this.checkScriptureVerseNumbers.CheckedChanged += new System.EventHandler(this.checkScriptureVerseNumbers_CheckedChanged);
            // 
            // checkPericopeSummaries
            // 
            this.checkPericopeSummaries.AutoSize = true;
            this.checkPericopeSummaries.Enabled = false;
            this.checkPericopeSummaries.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkPericopeSummaries.Location = new System.Drawing.Point(16, 81);
            this.checkPericopeSummaries.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.checkPericopeSummaries.Name = "checkPericopeSummaries";
            this.checkPericopeSummaries.Size = new System.Drawing.Size(218, 21);
            this.checkPericopeSummaries.TabIndex = 1;
            this.checkPericopeSummaries.Text = "Show summaries of pericopes";
            this.checkPericopeSummaries.Visible = false;
            this.checkPericopeSummaries.CheckedChanged += new System.EventHandler(this.checkPericopeSummaries_CheckedChanged);
            // 
            // checkScriptureHeadings
            // 
            this.checkScriptureHeadings.AutoSize = true;
            this.checkScriptureHeadings.Enabled = false;
            this.checkScriptureHeadings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkScriptureHeadings.Location = new System.Drawing.Point(16, 57);
            this.checkScriptureHeadings.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.checkScriptureHeadings.Name = "checkScriptureHeadings";
            this.checkScriptureHeadings.Size = new System.Drawing.Size(228, 21);
            this.checkScriptureHeadings.TabIndex = 0;
            this.checkScriptureHeadings.Text = "Show headings in Scripture text";
            this.checkScriptureHeadings.Visible = false;
            this.checkScriptureHeadings.CheckedChanged += new System.EventHandler(this.checkScriptureHeadings_CheckedChanged);
            // 
            // groupPsalmPreferences
            // 
            this.groupPsalmPreferences.AutoSizeLabel = true;
            this.groupPsalmPreferences.BorderColor = System.Drawing.Color.Black;
            this.groupPsalmPreferences.BorderOpacity = 60;
            this.groupPsalmPreferences.BorderRadius = 6;
            this.groupPsalmPreferences.BorderSmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            this.groupPsalmPreferences.BorderWeight = 1F;
            this.groupPsalmPreferences.Controls.Add(this.checkPsalmVerseNumbers);
            this.groupPsalmPreferences.Controls.Add(this.checkPsalmWithGloriaPatri);
            this.groupPsalmPreferences.Controls.Add(this.checkPsalmPointing);
            this.groupPsalmPreferences.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPsalmPreferences.Location = new System.Drawing.Point(0, 20);
            this.groupPsalmPreferences.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupPsalmPreferences.Name = "groupPsalmPreferences";
            this.groupPsalmPreferences.Padding = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.groupPsalmPreferences.Size = new System.Drawing.Size(276, 90);
            this.groupPsalmPreferences.TabIndex = 2;
            this.groupPsalmPreferences.TabStop = false;
            this.groupPsalmPreferences.Text = "Options";
            this.groupPsalmPreferences.UseCustomDrawing = true;
            this.groupPsalmPreferences.Visible = false;
            // 
            // checkPsalmVerseNumbers
            // 
            this.checkPsalmVerseNumbers.AutoSize = true;
            this.checkPsalmVerseNumbers.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkPsalmVerseNumbers.Location = new System.Drawing.Point(16, 32);
            this.checkPsalmVerseNumbers.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.checkPsalmVerseNumbers.Name = "checkPsalmVerseNumbers";
            this.checkPsalmVerseNumbers.Size = new System.Drawing.Size(162, 21);
            this.checkPsalmVerseNumbers.TabIndex = 2;
            this.checkPsalmVerseNumbers.Text = "Show verse numbers";
            this.checkPsalmVerseNumbers.CheckedChanged += new System.EventHandler(this.checkPsalmVerseNumbers_CheckedChanged);
            // 
            // checkPsalmWithGloriaPatri
            // 
            this.checkPsalmWithGloriaPatri.AutoSize = true;
            this.checkPsalmWithGloriaPatri.Enabled = false;
            this.checkPsalmWithGloriaPatri.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkPsalmWithGloriaPatri.Location = new System.Drawing.Point(16, 81);
            this.checkPsalmWithGloriaPatri.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.checkPsalmWithGloriaPatri.Name = "checkPsalmWithGloriaPatri";
            this.checkPsalmWithGloriaPatri.Size = new System.Drawing.Size(233, 21);
            this.checkPsalmWithGloriaPatri.TabIndex = 1;
            this.checkPsalmWithGloriaPatri.Text = "Conclude psalm with Gloria Patri";
            this.checkPsalmWithGloriaPatri.Visible = false;
            this.checkPsalmWithGloriaPatri.CheckedChanged += new System.EventHandler(this.checkPsalmWithGloriaPatri_CheckedChanged);
            // 
            // checkPsalmPointing
            // 
            this.checkPsalmPointing.AutoSize = true;
            this.checkPsalmPointing.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkPsalmPointing.Location = new System.Drawing.Point(16, 57);
            this.checkPsalmPointing.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.checkPsalmPointing.Name = "checkPsalmPointing";
            this.checkPsalmPointing.Size = new System.Drawing.Size(178, 21);
            this.checkPsalmPointing.TabIndex = 0;
            this.checkPsalmPointing.Text = "Show pointing for chant";
            this.checkPsalmPointing.CheckedChanged += new System.EventHandler(this.checkPsalmPointing_CheckedChanged);
            // 
            // panelReadingOptions
            // 
            this.panelReadingOptions.Controls.Add(this.groupReadingOptions);
            this.panelReadingOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelReadingOptions.Location = new System.Drawing.Point(0, 37);
            this.panelReadingOptions.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.panelReadingOptions.Name = "panelReadingOptions";
            this.panelReadingOptions.Size = new System.Drawing.Size(1052, 84);
            this.panelReadingOptions.TabIndex = 21;
            // 
            // groupReadingOptions
            // 
            this.groupReadingOptions.AutoSizeLabel = true;
            this.groupReadingOptions.BorderColor = System.Drawing.Color.Black;
            this.groupReadingOptions.BorderOpacity = 60;
            this.groupReadingOptions.BorderRadius = 6;
            this.groupReadingOptions.BorderSmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            this.groupReadingOptions.BorderWeight = 1F;
            this.groupReadingOptions.Controls.Add(this.textReference);
            this.groupReadingOptions.Controls.Add(this.radioOtherReading);
            this.groupReadingOptions.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupReadingOptions.Location = new System.Drawing.Point(0, 0);
            this.groupReadingOptions.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupReadingOptions.Name = "groupReadingOptions";
            this.groupReadingOptions.Padding = new System.Windows.Forms.Padding(8, 23, 8, 7);
            this.groupReadingOptions.Size = new System.Drawing.Size(507, 64);
            this.groupReadingOptions.TabIndex = 0;
            this.groupReadingOptions.TabStop = false;
            this.groupReadingOptions.Text = "Which pericope will be read for the <Reading>?";
            this.groupReadingOptions.UseCustomDrawing = true;
            // 
            // textReference
            // 
            this.textReference.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textReference.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textReference.Location = new System.Drawing.Point(91, 28);
            this.textReference.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.textReference.Name = "textReference";
            this.textReference.Size = new System.Drawing.Size(391, 23);
            this.textReference.TabIndex = 1;
            this.textReference.TextChanged += new System.EventHandler(this.textReference_TextChanged);
            this.textReference.Enter += new System.EventHandler(this.textReference_Enter);
            // 
            // radioOtherReading
            // 
            this.radioOtherReading.AutoSize = true;
            this.radioOtherReading.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioOtherReading.Location = new System.Drawing.Point(16, 30);
            this.radioOtherReading.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.radioOtherReading.Name = "radioOtherReading";
            this.radioOtherReading.Size = new System.Drawing.Size(69, 21);
            this.radioOtherReading.TabIndex = 0;
            this.radioOtherReading.Text = "Other:";
            this.radioOtherReading.CheckedChanged += new System.EventHandler(this.radioPericope_CheckedChanged);
            // 
            // setReading
            // 
            this.setReading.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
            this.setReading.Dock = System.Windows.Forms.DockStyle.Top;
            this.setReading.Location = new System.Drawing.Point(0, 0);
            this.setReading.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.setReading.Name = "setReading";
            this.setReading.ServiceElement = null;
            this.setReading.Size = new System.Drawing.Size(1052, 37);
            this.setReading.TabIndex = 18;
            // 
            // ReadingTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
            this.Controls.Add(this.htmlPreviewReading);
            this.Controls.Add(this.panelReadingPreferences);
            this.Controls.Add(this.panelReadingOptions);
            this.Controls.Add(this.setReading);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "ReadingTab";
            this.Size = new System.Drawing.Size(1052, 590);
            this.panelReadingPreferences.ResumeLayout(false);
            this.groupReadingPsalmTones.ResumeLayout(false);
            this.groupReadingPreferences.ResumeLayout(false);
            this.groupReadingPreferences.PerformLayout();
            this.groupPsalmPreferences.ResumeLayout(false);
            this.groupPsalmPreferences.PerformLayout();
            this.panelReadingOptions.ResumeLayout(false);
            this.groupReadingOptions.ResumeLayout(false);
            this.groupReadingOptions.PerformLayout();
            this.ResumeLayout(false);
        }
		#endregion
		#endregion

		/// <summary>
		/// Requires theApp.preferences to be ready, because its hymnals, event and values are read
		/// here.
		/// </summary>
		public ReadingTab(TheApp theApp)
		{
			InitializeComponent();

			this.theApp = theApp;
			this.preferences = theApp.preferences;

			// Populate the combo boxes
			PsalmTone[] tones = this.preferences.Hymnals.GetPsalmTones();
			// PsalmTone.Empty goes in first because ShowPreferences selects it whenever the
			// element's template package is not a PsalmTonePackage.
			this.comboReadingPsalmTones.Items.Add(PsalmTone.Empty);
			this.comboReadingPsalmTones.Items.AddRange(tones);

			// Preferences
			this.preferences.PreferenceChanged += new PreferenceChangedEventHandler(preferences_PreferenceChanged);
			DisplayPreferences(PreferenceField.All);
		}

		private void preferences_PreferenceChanged(object sender, PreferenceChangedEventArgs e)
		{
			DisplayPreferences(e.Fields);
		}

		/// <summary>
		/// Writes the preview's zoom back to the shared preferences; DisplayPreferences only copies
		/// zoom into the preview when the two values differ.
		/// </summary>
		private void htmlPreview_ZoomChanged(object sender, EventArgs e)
		{
			HtmlPreview _this = (HtmlPreview)sender;
			this.preferences.Zoom = _this.Zoom;
		}

		private void DisplayPreferences(PreferenceField fields)
		{
			// Zoom
			if ((fields & PreferenceField.Zoom) != PreferenceField.None && this.htmlPreviewReading.Zoom != this.preferences.Zoom)
            {
                this.htmlPreviewReading.Zoom = this.preferences.Zoom;
            }

			// Show chant lines
			if ((fields & PreferenceField.ShowChantLines) != PreferenceField.None)
            {
                RefreshReadingPreview();
            }

			// Show verse numbers
			if ((fields & PreferenceField.ShowVerseNumbers) != PreferenceField.None)
            {
                RefreshReadingPreview();
            }

			// These three boxes are synced whatever fields changed; setting Checked raises
			// CheckedChanged only when the value actually differs, and that handler writes the
			// same value back to preferences.
			checkScriptureHeadings.Checked = this.preferences.ShowHeadingsInScripture;
			checkPericopeSummaries.Checked = this.preferences.ShowSummariesOfReadings;
			checkPsalmWithGloriaPatri.Checked = this.preferences.UseGloriaPatri;
		}

		/// <summary>
		/// A null element disables the whole control; otherwise the options group is rebuilt for
		/// that element.
		/// </summary>
		public void ShowReadingTab(ServiceElement element)
		{
			this.selectedElement = element;
			this.setReading.ServiceElement = this.selectedElement;

			if (element != null)
			{
				Enabled = true;

				bool readingsOnlyPackagesAreAllowed = element.IsReading;
				packagesOnLoad = element.SuggestedPackages.Count;

				// Don't save the reference as if the user typed it
				ignoreTextChange = true;
				// Psalm slots start with "Psalm " so only the numbers need typing;
				// ignoreTextChange keeps this reset from becoming a reading.
				this.textReference.Text = (this.selectedElement.LectionaryField == "Psalm") ? "Psalm " : "";
				ignoreTextChange = false;

				// Reset the "other selected" package
				this.radioOtherReading.Tag = new ReadingPackage();
				this.radioOtherReading.Checked = false;

				//check if the element uses a package not included in the suggested ones
				bool packageNotIncludedInSuggested = !element.SuggestedPackages.Contains(element.Package) &&
					element.Package is ReadingPackage && element.Package.Name.Length > 0;

				int heightExtra = (packageNotIncludedInSuggested ? 1 : 0) * 18;
				// For example, 3 suggestions plus an extra row gives 3*18 + 52 + 18 = 124, which
				// is then scaled; the panel is 16 scaled pixels taller than the group.
				int height = element.SuggestedPackages.Count * 18 + 52+ heightExtra;
				groupReadingOptions.Height = (int)(height * Utilities.AutoScaleFactor.Height);
				panelReadingOptions.Height = groupReadingOptions.Height + (int)(16 * Utilities.AutoScaleFactor.Height);
				groupReadingOptions.Text = string.Format("Which pericope will be read for the {0}?", element.Name);

				// Remove the radio buttons of the previous element
				for (int i = 0; i < groupReadingOptions.Controls.Count; )
				{
					if (groupReadingOptions.Controls[i] != textReference && groupReadingOptions.Controls[i] != radioOtherReading)
						groupReadingOptions.Controls.RemoveAt(i);
					else i++;
				}

				// Create radiobuttons
				int y = (int)(24 * Utilities.AutoScaleFactor.Height);
				RadioButton radio;
				// Rows start at 24 and are spaced 18 apart, both scaled. Checking a radio whose
				// Name matches raises radioPericope_CheckedChanged, which assigns that package and
				// refreshes the preview.
				foreach (ReadingPackage reading in element.SuggestedPackages)
				{
					radio = CreateRadioForPackage(reading, y);
					if (element.Package != null)
						radio.Checked = reading.Name == element.Package.Name;
					y += (int)(18 * Utilities.AutoScaleFactor.Height);
				}
				if (packageNotIncludedInSuggested)
				{
					radio = CreateRadioForPackage(((ReadingPackage)element.Package), y);
					radio.Checked = true;
					y += 18;
				}

				// Relocate radio button for other reading
				radioOtherReading.Top = y;
				textReference.Top = y - 1;

				// Update preferences
				this.ShowPreferences();

				// Pointing
                if (element.ShowPointing != null)
                {
                    checkPsalmPointing.CheckState = element.ShowPointing.Value ? CheckState.Checked : CheckState.Unchecked;
                }
                else
                {
                    checkPsalmPointing.CheckState = CheckState.Indeterminate;
                }

				// Verse numbers
				if (element.ShowVerseNumbers != null)
				{
					checkScriptureVerseNumbers.CheckState = element.ShowVerseNumbers.Value ? CheckState.Checked : CheckState.Unchecked;
					checkPsalmVerseNumbers.CheckState = element.ShowVerseNumbers.Value ? CheckState.Checked : CheckState.Unchecked;
				}
				else
				{
					checkScriptureVerseNumbers.CheckState = CheckState.Indeterminate;
					checkPsalmVerseNumbers.CheckState = CheckState.Indeterminate;
				}

				return;
				
			}
			Enabled = false;
		}

		/// <summary>
		/// The Tag holds the package that radioPericope_CheckedChanged reads back. The font is
		/// copied from the group's first child, which after the removal loop in ShowReadingTab is
		/// one of the two fixed controls.
		/// </summary>
		private RadioButton CreateRadioForPackage(ReadingPackage package, int y)
		{
			RadioButton radio = new RadioButton();
			radio.Location = new System.Drawing.Point(this.radioOtherReading.Left, y);
			radio.AutoSize = true;
			radio.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			radio.Text = package.ToString();
			radio.Tag = package;
			radio.Font = this.groupReadingOptions.Controls[0].Font;
			radio.CheckedChanged += new EventHandler(this.radioPericope_CheckedChanged);
			this.groupReadingOptions.Controls.Add(radio);
			return radio;
		}

		/// <summary>
		/// Expects selectedElement to be set. The package name is parsed as a pericope: a psalm
		/// shows the psalm options and tone combo in a 110-high panel, and anything else shows the
		/// scripture options in an 85-high panel.
		/// </summary>
		private void ShowPreferences()
		{
			// Decide what set of preferences to show
			// Psalm tone preferences only if the element displayed is a psalm from the book of Psalms
            ReadingPackage readingOrSetting = selectedElement.Package as ReadingPackage;
            bool psalmTonePreferencesAreVisible = false;
            if (readingOrSetting != null)
            {
                Pericope pericope = new Pericope(readingOrSetting.Name);
                psalmTonePreferencesAreVisible = pericope.Book == 19/*Psalms*/;
            }
			this.groupPsalmPreferences.Visible = psalmTonePreferencesAreVisible;
			this.panelReadingPreferences.Height = psalmTonePreferencesAreVisible ? 110 : 85;
			this.groupReadingPreferences.Visible = !psalmTonePreferencesAreVisible;
			this.groupReadingPsalmTones.Visible = psalmTonePreferencesAreVisible;
			this.panelReadingPreferences.Visible = true;

			// Individual psalm tone preferences
			if (psalmTonePreferencesAreVisible)
				this.comboReadingPsalmTones.SelectedItem = (selectedElement.TemplatePackage is PsalmTonePackage) ? ((PsalmTonePackage)selectedElement.TemplatePackage).PsalmTone : PsalmTone.Empty;
		}

		public TextMusic TextMusic
		{
			get { return htmlPreviewReading.TextMusic; }
			set { htmlPreviewReading.TextMusic = value; }
		}

		/// <summary>
		/// Shared by the generated radios and the Other radio; because unchecking also fires this
		/// event, only the newly checked radio acts.
		/// </summary>
		private void radioPericope_CheckedChanged(object sender, EventArgs e)
		{
			if (!(sender is RadioButton))
				return;

			RadioButton radio = (RadioButton)sender;

			if (!radio.Checked)
				return;

			if (radio == radioOtherReading)
			{
				CreateReading();
			}
			else
			{
				lastPericope = null;
				// A Tag that is not a ReadingPackage selects null, which clears the preview.
				this.SelectReading(radio.Tag is ReadingPackage ? (ReadingPackage)radio.Tag : null);
			}
		}

		/// <summary>
		/// Focusing the box selects Other, which in turn runs CreateReading on the current text.
		/// </summary>
		private void textReference_Enter(object sender, EventArgs e)
		{
			radioOtherReading.Checked = true;
		}

		private void textReference_TextChanged(object sender, EventArgs e)
		{
			if (ignoreTextChange)
				return;

			CreateReading();
		}

		/// <summary>
		/// Creates a new reading from the free form reading text box.
		/// </summary>
		private void CreateReading()
		{
			// An invalid reference, or one with no Bible text, such as a bare "Psalm ", falls
			// through to SelectReading(null) and clears the element's package.
			Pericope pericope = new Pericope(this.textReference.Text);

			if (pericope.Equals(lastPericope))
				return;

			lastPericope = pericope;

			if (pericope.IsValid)
			{
				string text = this.preferences.Bible.GetTextOfPassage(pericope);

				if (text.Length > 0)
				{
					ReadingPackage reading;

					// The package is named after the normalised passage, so ShowPreferences can
					// parse the name again later.
					reading = new ReadingPackage(pericope.WellFormatedPassage, text);

					SelectReading(reading);
					return;
				}
			}

			SelectReading(null);
		}

		/// <summary>
		/// Accepts null, which leaves the element without a package and the preview empty.
		/// </summary>
		private void SelectReading(ReadingPackage package)
		{
			if (selectedElement != null)
				selectedElement.Package = package;

			RefreshReadingPreview();
			this.ShowPreferences();
		}

		/// <summary>
		/// ConfigurePointingAndVerseNumbers runs first so the element's flags apply. The package
		/// HTML is built once as text and then wrapped by the template three times, once for each
		/// text, melody and setting view.
		/// </summary>
		private void RefreshReadingPreview()
		{
			if (htmlPreviewReading != null && selectedElement != null && selectedElement.Package != null)
			{
                selectedElement.ConfigurePointingAndVerseNumbers();
				string text = selectedElement.Package.ToHtml(UsedTextMusic.Text);
				htmlPreviewReading.HtmlText = selectedElement.ApplyTemplate(UsedTextMusic.Text, text, false);
				htmlPreviewReading.HtmlMelody = selectedElement.ApplyTemplate(UsedTextMusic.Melody, text, false);
				htmlPreviewReading.HtmlSetting = selectedElement.ApplyTemplate(UsedTextMusic.Setting, text, false);
				htmlPreviewReading.TextMusic = selectedElement.TextMusic;
			}
			else
			{
				htmlPreviewReading.HtmlText = "";
				htmlPreviewReading.HtmlMelody = "";
				htmlPreviewReading.HtmlSetting = "";
			}
		}

		/// <summary>
		/// Stores the user's chosen text/music view on the element, which RefreshReadingPreview
		/// later copies back into the preview.
		/// </summary>
		private void htmlPreviewReading_TextMusicChanged(object sender, EventArgs e)
		{
			selectedElement.TextMusic = htmlPreviewReading.TextMusic;
		}

		/// <summary>
		/// Indeterminate is the "not set on element" state coming from ShowReadingTab, so it is not
		/// written back.
		/// </summary>
		private void checkPsalmPointing_CheckedChanged(object sender, EventArgs e)
		{
			if (selectedElement != null)
			{
                if (checkPsalmPointing.CheckState == CheckState.Indeterminate)
                    return;
                selectedElement.ShowPointing = checkPsalmPointing.Checked;
                RefreshReadingPreview();
			}
		}

		/// <summary>
		/// Gloria Patri is a shared preference rather than a per-element setting.
		/// </summary>
		private void checkPsalmWithGloriaPatri_CheckedChanged(object sender, EventArgs e)
		{
			this.internalChangeToPreferences = true;
			preferences.UseGloriaPatri = checkPsalmWithGloriaPatri.Checked;
			this.internalChangeToPreferences = false;
			RefreshReadingPreview();
		}

		private void checkPsalmVerseNumbers_CheckedChanged(object sender, EventArgs e)
		{
			if (selectedElement != null)
			{
				if (checkPsalmVerseNumbers.CheckState == CheckState.Indeterminate)
					return;
                selectedElement.ShowVerseNumbers = checkPsalmVerseNumbers.Checked;
				RefreshReadingPreview();
			}
		}

		private void checkScriptureHeadings_CheckedChanged(object sender, EventArgs e)
		{
			this.internalChangeToPreferences = true;
			preferences.ShowHeadingsInScripture = checkScriptureHeadings.Checked;
			this.internalChangeToPreferences = false;
			RefreshReadingPreview();
		}

		private void checkPericopeSummaries_CheckedChanged(object sender, EventArgs e)
		{
			this.internalChangeToPreferences = true;
			preferences.ShowSummariesOfReadings = checkPericopeSummaries.Checked;
			this.internalChangeToPreferences = false;
			RefreshReadingPreview();
		}

		private void checkScriptureVerseNumbers_CheckedChanged(object sender, EventArgs e)
		{
			if (selectedElement != null)
			{
				if (checkScriptureVerseNumbers.CheckState == CheckState.Indeterminate)
					return;
                selectedElement.ShowVerseNumbers = checkScriptureVerseNumbers.Checked;
				RefreshReadingPreview();
			}
		}

		/// <summary>
		/// Every item in the combo is a PsalmTone, including Empty, so the cast holds whenever an
		/// item is selected.
		/// </summary>
		private void comboReadingPsalmTone_SelectedIndexChanged(object sender, EventArgs e)
		{
			selectedElement.TemplatePackage = ((PsalmTone)this.comboReadingPsalmTones.SelectedItem).ToPackage();
			RefreshReadingPreview();
		}
	}
}
