/*
 * A Windows Forms user control that shows and edits the fixed content of one service element.
 * ShowStaticTab stores the element in selectedElement and sets up the title, option links, package
 * radio buttons and, for lectionary Introits and Graduals, the psalm-tone and pointing options.
 * The radio-button, combo and checkbox handlers write the user's choice back to that element and
 * call RefreshStaticPreview. RefreshStaticPreview renders the current package through the
 * element's templates into the HTML preview and shows a MIDI player when a file exists. Zoom is
 * kept in step both ways with the shared preferences through PreferenceChanged and ZoomChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RENVATRA;
using LANROTOR.Recordsets;
using LANROTOR.UsageServices;

namespace LANROTOR.Tasks.ContentTask
{
	public sealed class StaticTab : UserControl
	{
		private System.ComponentModel.IContainer components;
		private Panel panelStaticMidi;
		private Label labelMidi;
		private MIDIPlayer midiPlayer;
		private HtmlPreview htmlPreviewStatic;
		private LinkLabel linkStaticRevert;
		private LinkLabel linkWriteMyOwn;
		private LinkLabel linkFindRole;
		private LinkLabel linkOtherLiturgies;
		private Panel panelStaticOptions;
		private CustomGroupBox groupStaticOptions;
		private Panel panelStaticPreferences;
		private CustomGroupBox groupStaticPsalmTones;
		private CustomComboBox comboStaticPsalmTones;
		private CustomGroupBox groupIntroitPreferences;
		private CheckBox checkIntroitPointing;
		private ServiceElementTitle setStatic;
		private TheApp theApp;
		private Preferences preferences;
		/// <summary>
		/// The element currently on display; null after ShowStaticTab(null). The handlers read
		/// their state from it and store the user's edits on it.
		/// </summary>
		private ServiceElement selectedElement;
		private int packagesOnLoad;

		protected override void Dispose(bool disposing)
		{
			// The base call disposes the child controls; this branch only adds the designer
			// container.
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and wires the child controls. Docked controls are laid out in reverse order of
		/// adding, so setStatic takes the top edge first. Then come the options panel and the
		/// links, the preferences panel takes the bottom, and the preview fills the rest.
		/// panelStaticMidi is not docked and floats over the preview.
		/// </summary>
		private void InitializeComponent()
		{
			panelStaticMidi = new Panel();
			labelMidi = new Label();
			midiPlayer = new MIDIPlayer();
			htmlPreviewStatic = new HtmlPreview();
			linkStaticRevert = new LinkLabel();
			linkWriteMyOwn = new LinkLabel();
			linkFindRole = new LinkLabel();
			linkOtherLiturgies = new LinkLabel();
			panelStaticOptions = new Panel();
			groupStaticOptions = new CustomGroupBox();
			panelStaticPreferences = new Panel();
			groupStaticPsalmTones = new CustomGroupBox();
			comboStaticPsalmTones = new CustomComboBox();
			groupIntroitPreferences = new CustomGroupBox();
			checkIntroitPointing = new CheckBox();
			setStatic = new ServiceElementTitle();
			panelStaticMidi.SuspendLayout();
			panelStaticOptions.SuspendLayout();
			panelStaticPreferences.SuspendLayout();
			groupStaticPsalmTones.SuspendLayout();
			groupIntroitPreferences.SuspendLayout();
			SuspendLayout();
			//
			// panelStaticMidi
			//
			panelStaticMidi.Controls.Add(labelMidi);
			panelStaticMidi.Controls.Add(midiPlayer);
			panelStaticMidi.Location = new System.Drawing.Point(645, 158);
			panelStaticMidi.Margin = new Padding(4, 4, 4, 4);
			panelStaticMidi.Name = "panelStaticMidi";
			panelStaticMidi.Size = new System.Drawing.Size(149, 30);
			panelStaticMidi.TabIndex = 19;
			//
			// labelMidi
			//
			labelMidi.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			labelMidi.AutoSize = true;
			labelMidi.Font = new System.Drawing.Font("Verdana", 7.5f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			labelMidi.ForeColor = System.Drawing.Color.Black;
			labelMidi.Location = new System.Drawing.Point(16, 7);
			labelMidi.Margin = new Padding(4, 0, 4, 0);
			labelMidi.Name = "labelMidi";
			labelMidi.Size = new System.Drawing.Size(58, 16);
			labelMidi.TabIndex = 0;
			labelMidi.Text = "Listen!";
			labelMidi.TextAlign = System.Drawing.ContentAlignment.TopRight;
			//
			// midiPlayer
			//
			midiPlayer.Enabled = false;
			midiPlayer.Location = new System.Drawing.Point(80, 0);
			midiPlayer.Margin = new Padding(4, 4, 4, 4);
			midiPlayer.Name = "midiPlayer";
			midiPlayer.Path = null;
			midiPlayer.Size = new System.Drawing.Size(64, 30);
			midiPlayer.TabIndex = 1;
			//
			// htmlPreviewStatic
			//
			htmlPreviewStatic.AllowSelection = false;
			htmlPreviewStatic.BackColor = System.Drawing.Color.FromArgb(195, 195, 195);
			htmlPreviewStatic.Dock = DockStyle.Fill;
			htmlPreviewStatic.IsContentCopyrighted = true;
			htmlPreviewStatic.Location = new System.Drawing.Point(0, 150);
			htmlPreviewStatic.Margin = new Padding(4, 4, 4, 4);
			htmlPreviewStatic.Name = "htmlPreviewStatic";
			htmlPreviewStatic.Padding = new Padding(0, 10, 0, 0);
			htmlPreviewStatic.ShowMelodyOption = true;
			htmlPreviewStatic.ShowSettingOption = true;
			htmlPreviewStatic.ShowTextOption = true;
			htmlPreviewStatic.ShowTitleOption = true;
			htmlPreviewStatic.Size = new System.Drawing.Size(927, 294);
			htmlPreviewStatic.TabIndex = 18;
			htmlPreviewStatic.UseTextMusic = true;
			htmlPreviewStatic.Zoom = 100;
			htmlPreviewStatic.LocationChanged += new EventHandler(htmlPreviewStaticBoundsChanged);
			htmlPreviewStatic.TextMusicChanged += new EventHandler(htmlPreviewStatic_TextMusicChanged);
			htmlPreviewStatic.ZoomChanged += new EventHandler(htmlPreview_ZoomChanged);
			htmlPreviewStatic.SizeChanged += new EventHandler(htmlPreviewStaticBoundsChanged);
			//
			// linkStaticRevert
			//
			linkStaticRevert.AutoSize = true;
			linkStaticRevert.Dock = DockStyle.Top;
			linkStaticRevert.Font = new System.Drawing.Font("Verdana", 7.5f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			linkStaticRevert.LinkBehavior = LinkBehavior.HoverUnderline;
			linkStaticRevert.LinkColor = System.Drawing.Color.FromArgb(61, 79, 145);
			linkStaticRevert.Location = new System.Drawing.Point(0, 134);
			linkStaticRevert.Margin = new Padding(4, 0, 4, 0);
			linkStaticRevert.Name = "linkStaticRevert";
			linkStaticRevert.Size = new System.Drawing.Size(56, 16);
			linkStaticRevert.TabIndex = 17;
			linkStaticRevert.TabStop = true;
			linkStaticRevert.Text = "Revert.";
			linkStaticRevert.Visible = false;
			//
			// linkWriteMyOwn
			//
			linkWriteMyOwn.AutoSize = true;
			linkWriteMyOwn.Dock = DockStyle.Top;
			linkWriteMyOwn.Font = new System.Drawing.Font("Verdana", 7.5f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			linkWriteMyOwn.LinkBehavior = LinkBehavior.HoverUnderline;
			linkWriteMyOwn.LinkColor = System.Drawing.Color.FromArgb(61, 79, 145);
			linkWriteMyOwn.Location = new System.Drawing.Point(0, 118);
			linkWriteMyOwn.Margin = new Padding(4, 0, 4, 0);
			linkWriteMyOwn.Name = "linkWriteMyOwn";
			linkWriteMyOwn.Size = new System.Drawing.Size(319, 16);
			linkWriteMyOwn.TabIndex = 16;
			linkWriteMyOwn.TabStop = true;
			linkWriteMyOwn.Text = "I would like to write my own <ServiceElement>";
			linkWriteMyOwn.Visible = false;
			//
			// linkFindRole
			//
			linkFindRole.AutoSize = true;
			linkFindRole.Dock = DockStyle.Top;
			linkFindRole.Font = new System.Drawing.Font("Verdana", 7.5f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			linkFindRole.LinkBehavior = LinkBehavior.HoverUnderline;
			linkFindRole.LinkColor = System.Drawing.Color.FromArgb(61, 79, 145);
			linkFindRole.Location = new System.Drawing.Point(0, 102);
			linkFindRole.Margin = new Padding(4, 0, 4, 0);
			linkFindRole.Name = "linkFindRole";
			linkFindRole.Size = new System.Drawing.Size(309, 16);
			linkFindRole.TabIndex = 15;
			linkFindRole.TabStop = true;
			linkFindRole.Text = "Show me hymns that can replace this <Role>";
			linkFindRole.Visible = false;
			//
			// linkOtherLiturgies
			//
			linkOtherLiturgies.AutoSize = true;
			linkOtherLiturgies.Dock = DockStyle.Top;
			linkOtherLiturgies.Font = new System.Drawing.Font("Verdana", 7.5f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			linkOtherLiturgies.LinkBehavior = LinkBehavior.HoverUnderline;
			linkOtherLiturgies.LinkColor = System.Drawing.Color.FromArgb(61, 79, 145);
			linkOtherLiturgies.Location = new System.Drawing.Point(0, 86);
			linkOtherLiturgies.Margin = new Padding(4, 0, 4, 0);
			linkOtherLiturgies.Name = "linkOtherLiturgies";
			linkOtherLiturgies.Size = new System.Drawing.Size(421, 16);
			linkOtherLiturgies.TabIndex = 14;
			linkOtherLiturgies.TabStop = true;
			linkOtherLiturgies.Text = "I would like to use the <ServiceElement> from another liturgy.";
			linkOtherLiturgies.Visible = false;
			linkOtherLiturgies.LinkClicked += new LinkLabelLinkClickedEventHandler(linkOtherLiturgies_LinkClicked);
			//
			// panelStaticOptions
			//
			panelStaticOptions.Controls.Add(groupStaticOptions);
			panelStaticOptions.Dock = DockStyle.Top;
			panelStaticOptions.Location = new System.Drawing.Point(0, 37);
			panelStaticOptions.Margin = new Padding(4, 4, 4, 4);
			panelStaticOptions.Name = "panelStaticOptions";
			panelStaticOptions.Size = new System.Drawing.Size(927, 49);
			panelStaticOptions.TabIndex = 21;
			//
			// groupStaticOptions
			//
			groupStaticOptions.AutoSizeLabel = true;
			groupStaticOptions.BorderColor = System.Drawing.Color.Black;
			groupStaticOptions.BorderOpacity = 60;
			groupStaticOptions.BorderRadius = 6;
			groupStaticOptions.BorderSmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			groupStaticOptions.BorderWeight = 1f;
			groupStaticOptions.Font = new System.Drawing.Font("Verdana", 7.5f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			groupStaticOptions.Location = new System.Drawing.Point(0, 0);
			groupStaticOptions.Margin = new Padding(4, 4, 4, 4);
			groupStaticOptions.Name = "groupStaticOptions";
			groupStaticOptions.Padding = new Padding(8, 23, 8, 7);
			groupStaticOptions.Size = new System.Drawing.Size(567, 34);
			groupStaticOptions.TabIndex = 0;
			groupStaticOptions.TabStop = false;
			groupStaticOptions.Text = "Choose one of the following options for this <Element>:";
			groupStaticOptions.UseCustomDrawing = true;
			//
			// panelStaticPreferences
			//
			panelStaticPreferences.Controls.Add(groupStaticPsalmTones);
			panelStaticPreferences.Controls.Add(groupIntroitPreferences);
			panelStaticPreferences.Dock = DockStyle.Bottom;
			panelStaticPreferences.Location = new System.Drawing.Point(0, 444);
			panelStaticPreferences.Margin = new Padding(4, 4, 4, 4);
			panelStaticPreferences.Name = "panelStaticPreferences";
			panelStaticPreferences.Size = new System.Drawing.Size(927, 85);
			panelStaticPreferences.TabIndex = 20;
			panelStaticPreferences.Visible = false;
			//
			// groupStaticPsalmTones
			//
			groupStaticPsalmTones.AutoSizeLabel = true;
			groupStaticPsalmTones.BorderColor = System.Drawing.Color.Black;
			groupStaticPsalmTones.BorderOpacity = 60;
			groupStaticPsalmTones.BorderRadius = 6;
			groupStaticPsalmTones.BorderSmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			groupStaticPsalmTones.BorderWeight = 1f;
			groupStaticPsalmTones.Controls.Add(comboStaticPsalmTones);
			groupStaticPsalmTones.Font = new System.Drawing.Font("Verdana", 7.5f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			groupStaticPsalmTones.Location = new System.Drawing.Point(300, 20);
			groupStaticPsalmTones.Margin = new Padding(4, 4, 4, 4);
			groupStaticPsalmTones.Name = "groupStaticPsalmTones";
			groupStaticPsalmTones.Padding = new Padding(4, 4, 4, 4);
			groupStaticPsalmTones.Size = new System.Drawing.Size(291, 65);
			groupStaticPsalmTones.TabIndex = 1;
			groupStaticPsalmTones.TabStop = false;
			groupStaticPsalmTones.Text = "Psalm tones";
			groupStaticPsalmTones.UseCustomDrawing = true;
			//
			// comboStaticPsalmTones
			//
			comboStaticPsalmTones.DropDownStyle = ComboBoxStyle.DropDownList;
			comboStaticPsalmTones.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			comboStaticPsalmTones.FormattingEnabled = true;
			comboStaticPsalmTones.Location = new System.Drawing.Point(23, 31);
			comboStaticPsalmTones.Margin = new Padding(4, 4, 4, 4);
			comboStaticPsalmTones.Name = "comboStaticPsalmTones";
			comboStaticPsalmTones.Size = new System.Drawing.Size(243, 25);
			comboStaticPsalmTones.TabIndex = 0;
			comboStaticPsalmTones.UseBlackBorder = true;
			comboStaticPsalmTones.SelectedIndexChanged += new EventHandler(comboStaticPsalmTones_SelectedIndexChanged);
			//
			// groupIntroitPreferences
			//
			groupIntroitPreferences.AutoSizeLabel = true;
			groupIntroitPreferences.BorderColor = System.Drawing.Color.Black;
			groupIntroitPreferences.BorderOpacity = 60;
			groupIntroitPreferences.BorderRadius = 6;
			groupIntroitPreferences.BorderSmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			groupIntroitPreferences.BorderWeight = 1f;
			groupIntroitPreferences.Controls.Add(checkIntroitPointing);
			groupIntroitPreferences.Font = new System.Drawing.Font("Verdana", 7.5f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			groupIntroitPreferences.Location = new System.Drawing.Point(0, 20);
			groupIntroitPreferences.Margin = new Padding(4, 4, 4, 4);
			groupIntroitPreferences.Name = "groupIntroitPreferences";
			groupIntroitPreferences.Padding = new Padding(8, 7, 8, 7);
			groupIntroitPreferences.Size = new System.Drawing.Size(276, 65);
			groupIntroitPreferences.TabIndex = 0;
			groupIntroitPreferences.TabStop = false;
			groupIntroitPreferences.Text = "Options";
			groupIntroitPreferences.UseCustomDrawing = true;
			groupIntroitPreferences.Visible = false;
			//
			// checkIntroitPointing
			//
			checkIntroitPointing.AutoSize = true;
			checkIntroitPointing.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			checkIntroitPointing.Location = new System.Drawing.Point(16, 32);
			checkIntroitPointing.Margin = new Padding(4, 4, 4, 4);
			checkIntroitPointing.Name = "checkIntroitPointing";
			checkIntroitPointing.Size = new System.Drawing.Size(178, 21);
			checkIntroitPointing.TabIndex = 0;
			checkIntroitPointing.Text = "Show pointing for chant";
			checkIntroitPointing.CheckedChanged += new EventHandler(checkIntroitPointing_CheckedChanged);
			//
			// setStatic
			//
			setStatic.BackColor = System.Drawing.Color.FromArgb(195, 195, 195);
			setStatic.Dock = DockStyle.Top;
			setStatic.Location = new System.Drawing.Point(0, 0);
			setStatic.Margin = new Padding(4, 4, 4, 4);
			setStatic.Name = "setStatic";
			setStatic.ServiceElement = null;
			setStatic.Size = new System.Drawing.Size(927, 37);
			setStatic.TabIndex = 13;
			//
			// StaticTab
			//
			AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = System.Drawing.Color.FromArgb(195, 195, 195);
			Controls.Add(panelStaticMidi);
			Controls.Add(htmlPreviewStatic);
			Controls.Add(linkStaticRevert);
			Controls.Add(linkWriteMyOwn);
			Controls.Add(linkFindRole);
			Controls.Add(linkOtherLiturgies);
			Controls.Add(panelStaticOptions);
			Controls.Add(panelStaticPreferences);
			Controls.Add(setStatic);
			Margin = new Padding(4, 4, 4, 4);
			Name = "StaticTab";
			Size = new System.Drawing.Size(927, 529);
			panelStaticMidi.ResumeLayout(false);
			panelStaticMidi.PerformLayout();
			panelStaticOptions.ResumeLayout(false);
			panelStaticPreferences.ResumeLayout(false);
			groupStaticPsalmTones.ResumeLayout(false);
			groupIntroitPreferences.ResumeLayout(false);
			groupIntroitPreferences.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// theApp must already carry its preferences, which this control reads and writes for zoom
		/// and subscribes to.
		/// </summary>
		public StaticTab(TheApp theApp)
		{
			InitializeComponent();
			this.theApp = theApp;
			preferences = theApp.preferences;

            // The tone list is filled once here and is not refilled anywhere else in this control.
            PsalmTone[] psalmTones = preferences.Hymnals.GetPsalmTones();
            // The empty tone comes first so the list always has a "none" entry to select.
            comboStaticPsalmTones.Items.Add(PsalmTone.Empty);
			comboStaticPsalmTones.Items.AddRange(psalmTones);
			preferences.PreferenceChanged += new PreferenceChangedEventHandler(preferences_PreferenceChanged);
			// Applies the saved zoom; with no element selected the preview refresh only clears it.
			DisplayPreferences(PreferenceField.All);
		}

		#region Event handling
		/// <summary>
		/// Subscribers attach straight to the link's click event; this control adds no handling.
		/// </summary>
		public event LinkLabelLinkClickedEventHandler WriteMyOwn {
			add { linkWriteMyOwn.LinkClicked += value; }
			remove { linkWriteMyOwn.LinkClicked -= value; }
		}

		public event LinkLabelLinkClickedEventHandler SubstituteHymn {
			add { linkFindRole.LinkClicked += value; }
			remove { linkFindRole.LinkClicked -= value; }
		}

		/// <summary>
		/// Only the Zoom and ShowChantLines flags in e.Fields have any effect here.
		/// </summary>
		private void preferences_PreferenceChanged(object sender, PreferenceChangedEventArgs e)
		{
			DisplayPreferences(e.Fields);
		}

		/// <summary>
		/// A zoom chosen in the preview becomes the saved preference. That raises PreferenceChanged
		/// back into DisplayPreferences, where the equality check stops the loop.
		/// </summary>
		private void htmlPreview_ZoomChanged(object sender, EventArgs e)
		{
			HtmlPreview hp = (HtmlPreview)sender;
			preferences.Zoom = hp.Zoom;
		}

		/// <summary>
		/// fields is tested as a bit set, so a value carrying several flags runs every matching
		/// branch.
		/// </summary>
		private void DisplayPreferences(PreferenceField fields)
		{
			if ((fields & PreferenceField.Zoom) != 0) {
				// Compare first: assigning Zoom raises ZoomChanged, which writes preferences.Zoom
				// and raises PreferenceChanged again; the check ends that round trip.
				if (htmlPreviewStatic.Zoom != preferences.Zoom) htmlPreviewStatic.Zoom = preferences.Zoom;
			}

			// A chant-lines change re-renders the current package. With no element shown it only
			// clears the preview.
			if ((fields & PreferenceField.ShowChantLines) != 0) {
				RefreshStaticPreview();
			}
		}
		#endregion

		#region Public properties and methods
		/// <summary>
		/// Entry point from the caller. A null element disables the whole control, while a non-null
		/// element rebuilds every option from that element's state.
		/// </summary>
		public void ShowStaticTab(ServiceElement element)
		{
			// Stored before the null check so handlers and RefreshStaticPreview see null and clear
			// the preview.
			selectedElement = element;
			if (element == null) {
				Enabled = false;
			} else {
				try {
				// The wait cursor covers the layout and rendering below, and the finally block
				// restores it even if they throw.
				Cursor.Current = Cursors.WaitCursor;
				setStatic.ServiceElement = element;
				Enabled = true;
				linkStaticRevert.Visible = element.HasCustomContent;
				linkOtherLiturgies.Visible = element.Replaceable;
				// Hymn substitution is offered only when the element has a role and allows
				// substitution.
				linkFindRole.Visible = (element.Role != Role.Empty && element.CanSubstituteHymn);
				linkWriteMyOwn.Visible = element.Rewriteable;
				linkOtherLiturgies.Text = String.Format("I would like to use the {0} from another liturgy.", element.Name);
				linkFindRole.Text = String.Format("Show me hymns that can replace this {0}.", element.Role.name);
                linkWriteMyOwn.Text = String.Format("I would like to write my own {0}.", element.Name);

                packagesOnLoad = element.SuggestedPackages.Count;
				// With zero or one suggestion there is nothing to choose, so the options panel is
				// hidden and the preview is rendered directly from element.Package.
				if (element.SuggestedPackages.Count > 1) {
					// Each package gets an 18-unit row plus 32 for the caption and padding, e.g. 3
					// packages give 86 units before scaling; the panel adds 16 more.
					groupStaticOptions.Height = (int)((element.SuggestedPackages.Count * 18 + 32) * Utilities.AutoScaleFactor.Height);
					panelStaticOptions.Height = groupStaticOptions.Height + (int)(16 * Utilities.AutoScaleFactor.Height);
					groupStaticOptions.Text = String.Format("Choose one of the following options for this {0}:", element.Name);
					// so we do some layout programming
					int x = (int)(12 * Utilities.AutoScaleFactor.Width);
					int y = (int)(24 * Utilities.AutoScaleFactor.Height);
					// Radio buttons from the previously shown element are removed before the new
					// set is built.
					groupStaticOptions.Controls.Clear();
					foreach (Package package in element.SuggestedPackages) {
						RadioButton r = new RadioButton();
						r.Location = new System.Drawing.Point(x, y);
						r.AutoSize = true;
						r.Text = package.ToString();
						r.Tag = package;
						r.Font = Font;
						r.CheckedChanged += radioPackage_CheckedChanged;
						// Checking here fires radioPackage_CheckedChanged, which stores the
						// package and refreshes the preview, so only the single-package branch
						// below calls RefreshStaticPreview directly.
						if (package.Equals(element.Package)) {
							r.Checked = true;
						}
                        groupStaticOptions.Controls.Add(r);
						y = y + (int)(18 * Utilities.AutoScaleFactor.Height);
					}
					panelStaticOptions.Visible = true;
				} else {
					panelStaticOptions.Visible = false;
					RefreshStaticPreview();
				}

				// Tone and pointing options apply only to lectionary Introits and Graduals.
				bool showStaticPreferences = (element.ContentSource == ContentSource.Lectionary &&
					(element.LectionaryField == "Introit" || element.LectionaryField == "Gradual"));
				groupIntroitPreferences.Visible = showStaticPreferences;
                panelStaticPreferences.Visible = showStaticPreferences;
				groupStaticPsalmTones.Visible = showStaticPreferences;
                if (showStaticPreferences)
                {
                    // Setting SelectedItem raises SelectedIndexChanged, which writes
                    // TemplatePackage back and refreshes; PsalmTone.Empty stands for an element
                    // with no psalm-tone template.
                    comboStaticPsalmTones.SelectedItem = (element.TemplatePackage is PsalmTonePackage ?
                        ((PsalmTonePackage)element.TemplatePackage).PsalmTone : PsalmTone.Empty);

					// ShowPointing is a nullable bool; null shows as Indeterminate, which the
					// CheckedChanged handler ignores, so nothing is written back.
					if (element.ShowPointing != null)
						checkIntroitPointing.CheckState = (element.ShowPointing == true ? CheckState.Checked : CheckState.Unchecked);
					else
						checkIntroitPointing.CheckState = CheckState.Indeterminate;
				}
				} finally {
					Cursor.Current = Cursors.Default;
				}
			}
		}

		public TextMusic TextMusic {
			get { return htmlPreviewStatic.TextMusic; }
			set { htmlPreviewStatic.TextMusic = value; }
		}
		#endregion

		#region SuggestedPackage button handling
		/// <summary>
		/// CheckedChanged fires for both the button losing and the button gaining the check. Acting
		/// only on the checked one gives one refresh per change.
		/// </summary>
		private void radioPackage_CheckedChanged(object sender, System.EventArgs e)
		{
			RadioButton rb = (RadioButton)sender;
			if (rb.Checked) {
				Package package = (Package)rb.Tag;
				selectedElement.Package = (Package)package;
				RefreshStaticPreview();
			}
		}
		#endregion

		#region Link handling
		/// <summary>
		/// The dialog is modal. On any result other than OK the element is left unchanged.
		/// </summary>
		private void linkOtherLiturgies_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			using (var f = new ReplaceStaticElementDialog(selectedElement, preferences.Hymnals)) {
				DialogResult result = f.ShowDialog();
				if (result == DialogResult.OK) {
					// The suggestions are replaced by the chosen liturgy's; the first becomes
					// current, and with none the old package stays. ShowStaticTab then rebuilds
					// the options.
					this.selectedElement.SubstituteLiturgy();
					this.selectedElement.SuggestedPackages.Clear();
					foreach (Package item in f.Replacement.SuggestedPackages) {
						this.selectedElement.SuggestedPackages.Add(item);
					}
					if (this.selectedElement.SuggestedPackages.Count > 0) {
						this.selectedElement.Package = this.selectedElement.SuggestedPackages[0];
					}
					
					ShowStaticTab(this.selectedElement);
				}
			}
		}
		#endregion

		/// <summary>
		/// Renders the text, melody and setting views separately. Each view takes the package's own
		/// HTML for that view and passes it through the element's template.
		/// </summary>
		private void RefreshStaticPreview()
		{
			// Without a package the preview is emptied and disabled and the player hidden.
			Package p = selectedElement == null ? null : selectedElement.Package;
			if (p == null) {
				htmlPreviewStatic.Enabled = false;
				htmlPreviewStatic.HtmlText = "";
				htmlPreviewStatic.HtmlMelody = "";
				htmlPreviewStatic.HtmlSetting = "";
				panelStaticMidi.Visible = false;
			} else {
				// Must run before ApplyTemplate so the rendered text reflects the pointing and
				// verse settings.
				selectedElement.ConfigurePointingAndVerseNumbers();
				htmlPreviewStatic.Enabled = true;
				// The false argument is passed the same way for all three views.
				htmlPreviewStatic.HtmlText = selectedElement.ApplyTemplate(UsedTextMusic.Text, p.ToHtml(UsedTextMusic.Text), false);
				htmlPreviewStatic.HtmlMelody = selectedElement.ApplyTemplate(UsedTextMusic.Melody, p.ToHtml(UsedTextMusic.Melody), false);
				htmlPreviewStatic.HtmlSetting = selectedElement.ApplyTemplate(UsedTextMusic.Setting, p.ToHtml(UsedTextMusic.Setting), false);
				htmlPreviewStatic.TextMusic = selectedElement.TextMusic;
				// Only an ElementPackage carries an Element with a MIDI path, so other package
				// types always hide the player.
				if (p is ElementPackage) {
					Element e = ((ElementPackage)p).Element;
					String midiFile = (e == null ? "" : e.Midi);
					// File.Exists is false for an empty path, so an element without MIDI hides
					// the player.
					bool hasMidi = System.IO.File.Exists(midiFile);
					panelStaticMidi.Visible = hasMidi;
					if (hasMidi) {
						midiPlayer.Path = midiFile;
					}
				} else {
					panelStaticMidi.Visible = false;
				}
			}
		}

		/// <summary>
		/// With a preview right edge at 927 and scale 1, the player's left edge lands at 717 and
		/// its top at 9 below the preview's top.
		/// </summary>
		private void htmlPreviewStaticBoundsChanged(object sender, EventArgs e)
		{
			// Keeps the player at the preview's top right, 210 by 9 units scaled, whenever the
			// preview moves or resizes.
			panelStaticMidi.Location = new System.Drawing.Point(htmlPreviewStatic.Right - (int)(210 * Utilities.AutoScaleFactor.Width), htmlPreviewStatic.Top + (int)(9 * Utilities.AutoScaleFactor.Height));
		}

		/// <summary>
		/// The user's choice of text or music view in the preview is stored on the element.
		/// </summary>
		private void htmlPreviewStatic_TextMusicChanged(object sender, EventArgs e)
		{
			selectedElement.TextMusic = htmlPreviewStatic.TextMusic;
		}

		private void checkIntroitPointing_CheckedChanged(object sender, EventArgs e)
		{
			if (selectedElement != null) {
				// Indeterminate means the element has no pointing choice yet; keep it null rather
				// than storing false.
				if (checkIntroitPointing.CheckState == CheckState.Indeterminate) return;
				selectedElement.ShowPointing = checkIntroitPointing.Checked;
				RefreshStaticPreview();
			}
		}

		/// <summary>
		/// The chosen tone is turned into a template package and stored on the element before the
		/// preview is rendered again.
		/// </summary>
		private void comboStaticPsalmTones_SelectedIndexChanged(object sender, EventArgs e)
		{
			selectedElement.TemplatePackage = ((PsalmTone)(comboStaticPsalmTones.SelectedItem)).ToPackage();
			RefreshStaticPreview();
		}
	}
}
