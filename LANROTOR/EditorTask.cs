/*
 * Edits the user's own hymns, elements, collects and tunes inside one task panel. A side panel
 * holds four record trees, and a toggle link above each tree expands that tree while collapsing
 * the other three. Selecting a record first saves the previously selected record of the same kind,
 * then loads the new one into its tab of the main tab wizard. A hymn is spread over four sub-tabs
 * chosen with radio buttons. Most hymn controls write their change straight into the selected
 * hymn, so SaveHymn only has to persist the record when the selection changes or when Save runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RENVATRA;
using RENVATRA.Dialogs;
using RENVATRA.Recordsets;
using LANROTOR.Dialogs;
using LANROTOR.Editors;
using LANROTOR.Recordsets;
using LANROTOR.Tasks;
using LANROTOR.UsageServices;

namespace LANROTOR
{
	public sealed class EditorTask : LANROTOR.InternalTaskBase
	{
		private Label labelQuestion;
		private TabWizard tabWizard;
		private TabPage tabEmpty;
		private TabPage tabHymns;
		private TabPage tabElements;
		private TabPage tabCollects;
		private Panel panelSideContainer;
		private ToggleLink toggleCollects;
		private ToggleLink toggleElements;
		private ToggleLink toggleHymns;
		private Panel panelTop;
		private OfficeRadioButton radioHymnSetting;
		private OfficeRadioButton radioHymnText;
		private OfficeRadioButton radioHymnMelody;
		private OfficeRadioButton radioHymnInfo;
		private TabWizard tabWizardHymn;
		private TabPage tabHymnText;
		private StanzaBox stanzaBox;
		private TabPage tabHymnMelody;
		private Panel panelBorderHymnMelody;
		private MusicView musicViewHymnMelody;
		private TabPage tabHymnInfo;
		private TabPage tabHymnSetting;
		private Panel panelBorderHymnSetting;
		private MusicView musicViewHymnSetting;
		private LANROTOR.ExpandCollapseLabel btnTopics;
		private LANROTOR.ExpandCollapseLabel btnAuthors;
		private Panel panelTopics;
		private Label labelGeneral;
		private Panel panel2;
		private CustomTextBox textHymnName;
		private Label label1;
		private Label label2;
		private CustomComboBox comboStanzas;
		private Panel panelTune;
		private Button btnMidiBrowse;
		private MIDIPlayer midiPlayer;
		private CustomTextBox textMidiPath;
		private Label label5;
		private CustomComboBox comboKey;
		private Label label4;
		private CustomComboBox comboTune;
		private Label label3;
		private LANROTOR.ExpandCollapseLabel btnTune;
		private Button btnEditTunes;
		private Label label6;
		private CustomTextBox textTopics;
		private Panel panelScripture;
		private Label label7;
		private CustomTextBox textScripture;
		private LANROTOR.ExpandCollapseLabel btnScripture;
		private Panel panelStanza;
		private CheckBox checkStanzaIsDoxological;
		private LANROTOR.ExpandCollapseLabel btnCopyrights;
		private OpenFileDialog BrowseImageDialog;
		private OpenFileDialog browseMidiDialog;
		private ToggleLink toggleTunes;
		private RecordTreeEx treeTunes;
		private RecordTreeEx treeCollects;
		private RecordTreeEx treeElements;
		private RecordTreeEx treeHymns;
		private TabPage tabTunes;
		private AuthorsView authorsView;
		private CopyrightsView copyrightsView;
		private Panel panelCopyrights;
		private Panel panelAuthors;
		private TuneEditor tuneEditor;
		private MyElementEditor elementEditor;
		private Panel panelHymnTextOptions;
		private Button btnDeleteStanza;
		private Button btnAddStanza;
		private Panel panelHymnMelodyOptions;
		private Button btnHymnMelodyStanzas;
		private Button btnHymnMelodyNewImage;
		private Panel panelHymnSettingOptions;
		private Button btnHymnSettingStanzas;
		private Button btnHymnSettingNewImage;
		private CollectEditor collectEditor;
		private IContainer components;
		/// <summary>
		/// The current record of each kind, or null when none is chosen. The matching Save method
		/// and Edit method both test these for null, and replacing one always goes through its
		/// RecordSelected handler, which saves the old record first.
		/// </summary>
		private Hymn selectedHymn;
		private Element selectedElement;
		private Collect selectedCollect;
		private CheckBox checkRefrain;
		private Button btnRenameStanza;
		private Tune selectedTune;

		/// <summary>
		/// InitializeComponent has to run first, because every later line uses controls it creates.
		/// RelistTunes fills the tune combo before any hymn can be selected, so the tune lookup in
		/// treeHymns_RecordSelected has entries to match against.
		/// </summary>
		public EditorTask(TheApp theApp) : base(theApp)
		{
			this.InitializeComponent();
			this.tuneEditor.Init((Hymnal)Package.User);
			this.RelistTunes();
			// Each key signature is added as its display string, so index 0 is the first enum
			// value. Selecting it here leaves comboKey with a selected item before any hymn is
			// loaded.
			foreach (KeySignature k in Enum.GetValues(typeof(KeySignature)))
			{
				((ComboBox)this.comboKey).Items.Add(Globals.KeySignatureToString(k));
			}
			((ListControl)this.comboKey).SelectedIndex = 0;
			foreach (Hymnal k in this.preferences.Hymnals)
			{
				((Recordset2<Tune, Tunes>)k.Tunes).RecordsetUpdated += new EventHandler(this.TunesUpdated);
			}
		}

		/// <summary>
		/// Sets up the form layout between paired SuspendLayout and ResumeLayout calls, so the many
		/// property changes cause only one layout pass. Controls docked to the top are placed in
		/// reverse order of adding. In the Info tab, panel2 is added last and so sits at the top,
		/// while panelCopyrights is added first and sits at the bottom. In the side container,
		/// toggleHymns is added last and is the topmost link, with treeTunes at the bottom.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(EditorTask));
			this.labelQuestion = new Label();
			this.tabWizard = new TabWizard();
			this.tabEmpty = new TabPage();
			this.tabHymns = new TabPage();
			this.tabWizardHymn = new TabWizard();
			this.tabHymnText = new TabPage();
			this.stanzaBox = new StanzaBox();
			this.panelHymnTextOptions = new Panel();
			this.btnDeleteStanza = new Button();
			this.btnAddStanza = new Button();
			this.tabHymnMelody = new TabPage();
			this.panelBorderHymnMelody = new Panel();
			this.musicViewHymnMelody = new MusicView();
			this.panelHymnMelodyOptions = new Panel();
			this.btnHymnMelodyStanzas = new Button();
			this.btnHymnMelodyNewImage = new Button();
			this.tabHymnInfo = new TabPage();
			this.panelCopyrights = new Panel();
			this.copyrightsView = new CopyrightsView();
			this.btnCopyrights = new LANROTOR.ExpandCollapseLabel();
			this.panelAuthors = new Panel();
			this.authorsView = new AuthorsView();
			this.btnAuthors = new LANROTOR.ExpandCollapseLabel();
			this.panelScripture = new Panel();
			this.textScripture = new CustomTextBox();
			this.label7 = new Label();
			this.btnScripture = new LANROTOR.ExpandCollapseLabel();
			this.panelTopics = new Panel();
			this.textTopics = new CustomTextBox();
			this.label6 = new Label();
			this.btnTopics = new LANROTOR.ExpandCollapseLabel();
			this.panelTune = new Panel();
			this.btnEditTunes = new Button();
			this.btnMidiBrowse = new Button();
			this.midiPlayer = new MIDIPlayer();
			this.textMidiPath = new CustomTextBox();
			this.label5 = new Label();
			this.comboKey = new CustomComboBox();
			this.label4 = new Label();
			this.comboTune = new CustomComboBox();
			this.label3 = new Label();
			this.btnTune = new LANROTOR.ExpandCollapseLabel();
			this.panelStanza = new Panel();
			this.checkRefrain = new CheckBox();
			this.checkStanzaIsDoxological = new CheckBox();
			this.panel2 = new Panel();
			this.btnRenameStanza = new Button();
			this.label2 = new Label();
			this.textHymnName = new CustomTextBox();
			this.comboStanzas = new CustomComboBox();
			this.label1 = new Label();
			this.labelGeneral = new Label();
			this.tabHymnSetting = new TabPage();
			this.panelBorderHymnSetting = new Panel();
			this.musicViewHymnSetting = new MusicView();
			this.panelHymnSettingOptions = new Panel();
			this.btnHymnSettingStanzas = new Button();
			this.btnHymnSettingNewImage = new Button();
			this.panelTop = new Panel();
			this.radioHymnSetting = new OfficeRadioButton();
			this.radioHymnText = new OfficeRadioButton();
			this.radioHymnMelody = new OfficeRadioButton();
			this.radioHymnInfo = new OfficeRadioButton();
			this.tabElements = new TabPage();
			this.elementEditor = new MyElementEditor();
			this.tabCollects = new TabPage();
			this.collectEditor = new CollectEditor();
			this.tabTunes = new TabPage();
			this.tuneEditor = new TuneEditor();
			this.panelSideContainer = new Panel();
			this.treeTunes = new RecordTreeEx();
			this.toggleTunes = new ToggleLink();
			this.treeCollects = new RecordTreeEx();
			this.toggleCollects = new ToggleLink();
			this.treeElements = new RecordTreeEx();
			this.toggleElements = new ToggleLink();
			this.treeHymns = new RecordTreeEx();
			this.toggleHymns = new ToggleLink();
			this.BrowseImageDialog = new OpenFileDialog();
			this.browseMidiDialog = new OpenFileDialog();
			this.panelSide.SuspendLayout();
			this.panelFill.SuspendLayout();
			this.tabWizard.SuspendLayout();
			this.tabHymns.SuspendLayout();
			this.tabWizardHymn.SuspendLayout();
			this.tabHymnText.SuspendLayout();
			this.panelHymnTextOptions.SuspendLayout();
			this.tabHymnMelody.SuspendLayout();
			this.panelBorderHymnMelody.SuspendLayout();
			this.panelHymnMelodyOptions.SuspendLayout();
			this.tabHymnInfo.SuspendLayout();
			this.panelCopyrights.SuspendLayout();
			this.panelAuthors.SuspendLayout();
			this.panelScripture.SuspendLayout();
			this.panelTopics.SuspendLayout();
			this.panelTune.SuspendLayout();
			this.panelStanza.SuspendLayout();
			this.panel2.SuspendLayout();
			this.tabHymnSetting.SuspendLayout();
			this.panelBorderHymnSetting.SuspendLayout();
			this.panelHymnSettingOptions.SuspendLayout();
			this.panelTop.SuspendLayout();
			this.tabElements.SuspendLayout();
			this.tabCollects.SuspendLayout();
			this.tabTunes.SuspendLayout();
			this.panelSideContainer.SuspendLayout();
			base.SuspendLayout();
			this.panelSide.Controls.Add(this.panelSideContainer);
			this.panelSide.Controls.Add(this.labelQuestion);
			this.panelSide.Padding = new Padding(16, 40, 16, 16);
			this.panelSide.Size = new Size(280, 640);
			this.panelSide.TabIndex = 0;
			this.panelFill.Controls.Add(this.tabWizard);
			this.panelFill.Location = new Point(280, 0);
			this.panelFill.Padding = new Padding(16);
			this.panelFill.Size = new Size(744, 640);
			this.panelFill.TabIndex = 1;
			this.panelFill.Controls.SetChildIndex(this.tabWizard, 0);
			this.labelQuestion.Dock = DockStyle.Top;
			this.labelQuestion.Font = new Font("Verdana", 7.5f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.labelQuestion.Location = new Point(16, 40);
			this.labelQuestion.Name = "labelQuestion";
			this.labelQuestion.Size = new Size(248, 21);
			this.labelQuestion.TabIndex = 0;
			this.labelQuestion.Text = "What do you want to edit?";
			this.tabWizard.Controls.Add(this.tabEmpty);
			this.tabWizard.Controls.Add(this.tabHymns);
			this.tabWizard.Controls.Add(this.tabElements);
			this.tabWizard.Controls.Add(this.tabCollects);
			this.tabWizard.Controls.Add(this.tabTunes);
			this.tabWizard.Dock = DockStyle.Fill;
			this.tabWizard.Location = new Point(16, 16);
			this.tabWizard.Multiline = true;
			this.tabWizard.Name = "tabWizard";
			this.tabWizard.Padding = new Point(0, 0);
			this.tabWizard.SelectedIndex = 0;
			this.tabWizard.Size = new Size(712, 608);
			this.tabWizard.TabIndex = 0;
			this.tabEmpty.BackColor = Color.FromArgb(195, 195, 195);
			this.tabEmpty.Location = new Point(4, 25);
			this.tabEmpty.Name = "tabEmpty";
			this.tabEmpty.Padding = new Padding(3);
			this.tabEmpty.Size = new Size(704, 579);
			this.tabEmpty.TabIndex = 0;
			this.tabEmpty.Text = "Empty";
			this.tabHymns.BackColor = Color.FromArgb(195, 195, 195);
			this.tabHymns.Controls.Add(this.tabWizardHymn);
			this.tabHymns.Controls.Add(this.panelTop);
			this.tabHymns.Location = new Point(4, 25);
			this.tabHymns.Name = "tabHymns";
			this.tabHymns.Padding = new Padding(3);
			this.tabHymns.Size = new Size(704, 579);
			this.tabHymns.TabIndex = 1;
			this.tabHymns.Text = "Hymn";
			this.tabWizardHymn.Controls.Add(this.tabHymnText);
			this.tabWizardHymn.Controls.Add(this.tabHymnMelody);
			this.tabWizardHymn.Controls.Add(this.tabHymnInfo);
			this.tabWizardHymn.Controls.Add(this.tabHymnSetting);
			this.tabWizardHymn.Dock = DockStyle.Fill;
			this.tabWizardHymn.Location = new Point(3, 27);
			this.tabWizardHymn.Multiline = true;
			this.tabWizardHymn.Name = "tabWizardHymn";
			this.tabWizardHymn.Padding = new Point(0, 0);
			this.tabWizardHymn.SelectedIndex = 0;
			this.tabWizardHymn.Size = new Size(698, 549);
			this.tabWizardHymn.TabIndex = 14;
			this.tabHymnText.BackColor = Color.FromArgb(195, 195, 195);
			this.tabHymnText.Controls.Add(this.stanzaBox);
			this.tabHymnText.Controls.Add(this.panelHymnTextOptions);
			this.tabHymnText.Location = new Point(4, 25);
			this.tabHymnText.Name = "tabHymnText";
			this.tabHymnText.Size = new Size(690, 520);
			this.tabHymnText.TabIndex = 0;
			this.tabHymnText.Text = "Text";
			this.stanzaBox.AutoScroll = true;
			this.stanzaBox.BackColor = SystemColors.Window;
			this.stanzaBox.BorderStyle = BorderStyle.FixedSingle;
			this.stanzaBox.Cursor = Cursors.IBeam;
			this.stanzaBox.DisableTextSelection = false;
			this.stanzaBox.Dock = DockStyle.Fill;
			this.stanzaBox.FormatPaste = true;
			this.stanzaBox.IsContentCopyrighted = false;
			this.stanzaBox.IsDesignMode = true;
			this.stanzaBox.Location = new Point(0, 0);
			this.stanzaBox.Name = "stanzaBox";
			this.stanzaBox.Size = new Size(690, 477);
			this.stanzaBox.TabIndex = 0;
			this.stanzaBox.Zoom = 100;
			this.stanzaBox.SelectedEditorChanged += new EventHandler(this.stanzaBox_SelectedEditorChanged);
			this.panelHymnTextOptions.Controls.Add(this.btnDeleteStanza);
			this.panelHymnTextOptions.Controls.Add(this.btnAddStanza);
			this.panelHymnTextOptions.Dock = DockStyle.Bottom;
			this.panelHymnTextOptions.Location = new Point(0, 477);
			this.panelHymnTextOptions.Name = "panelHymnTextOptions";
			this.panelHymnTextOptions.Size = new Size(690, 43);
			this.panelHymnTextOptions.TabIndex = 1;
			this.btnDeleteStanza.Enabled = false;
			this.btnDeleteStanza.Location = new Point(105, 4);
			this.btnDeleteStanza.Name = "btnDeleteStanza";
			this.btnDeleteStanza.Size = new Size(96, 23);
			this.btnDeleteStanza.TabIndex = 0;
			this.btnDeleteStanza.Text = "Delete Stanza";
			this.btnDeleteStanza.UseVisualStyleBackColor = true;
			this.btnDeleteStanza.Click += new EventHandler(this.btnDeleteStanza_Click);
			this.btnAddStanza.Location = new Point(3, 4);
			this.btnAddStanza.Name = "btnAddStanza";
			this.btnAddStanza.Size = new Size(96, 23);
			this.btnAddStanza.TabIndex = 0;
			this.btnAddStanza.Text = "Add Stanza";
			this.btnAddStanza.UseVisualStyleBackColor = true;
			this.btnAddStanza.Click += new EventHandler(this.btnAddStanza_Click);
			this.tabHymnMelody.BackColor = Color.FromArgb(195, 195, 195);
			this.tabHymnMelody.Controls.Add(this.panelBorderHymnMelody);
			this.tabHymnMelody.Controls.Add(this.panelHymnMelodyOptions);
			this.tabHymnMelody.Location = new Point(4, 25);
			this.tabHymnMelody.Name = "tabHymnMelody";
			this.tabHymnMelody.Size = new Size(690, 520);
			this.tabHymnMelody.TabIndex = 1;
			this.tabHymnMelody.Text = "Melody";
			this.panelBorderHymnMelody.AutoScroll = true;
			this.panelBorderHymnMelody.BackColor = Color.White;
			this.panelBorderHymnMelody.BorderStyle = BorderStyle.FixedSingle;
			this.panelBorderHymnMelody.Controls.Add(this.musicViewHymnMelody);
			this.panelBorderHymnMelody.Dock = DockStyle.Fill;
			this.panelBorderHymnMelody.Location = new Point(0, 0);
			this.panelBorderHymnMelody.Name = "panelBorderHymnMelody";
			this.panelBorderHymnMelody.Size = new Size(690, 477);
			this.panelBorderHymnMelody.TabIndex = 0;
			this.musicViewHymnMelody.AllowDrop = true;
			this.musicViewHymnMelody.AllowSelection = true;
			this.musicViewHymnMelody.BackColor = Color.White;
			this.musicViewHymnMelody.IsContentCopyrighted = false;
			this.musicViewHymnMelody.Location = new Point(0, 0);
			this.musicViewHymnMelody.Name = "musicViewHymnMelody";
			this.musicViewHymnMelody.Size = new Size(18, 18);
			this.musicViewHymnMelody.TabIndex = 0;
			this.musicViewHymnMelody.Zoom = 100;
			this.panelHymnMelodyOptions.Controls.Add(this.btnHymnMelodyStanzas);
			this.panelHymnMelodyOptions.Controls.Add(this.btnHymnMelodyNewImage);
			this.panelHymnMelodyOptions.Dock = DockStyle.Bottom;
			this.panelHymnMelodyOptions.Location = new Point(0, 477);
			this.panelHymnMelodyOptions.Name = "panelHymnMelodyOptions";
			this.panelHymnMelodyOptions.Size = new Size(690, 43);
			this.panelHymnMelodyOptions.TabIndex = 2;
			this.btnHymnMelodyStanzas.Location = new Point(105, 4);
			this.btnHymnMelodyStanzas.Name = "btnHymnMelodyStanzas";
			this.btnHymnMelodyStanzas.Size = new Size(96, 23);
			this.btnHymnMelodyStanzas.TabIndex = 0;
			this.btnHymnMelodyStanzas.Text = "Stanzas...";
			this.btnHymnMelodyStanzas.UseVisualStyleBackColor = true;
			this.btnHymnMelodyStanzas.Click += new EventHandler(this.btnHymnMelodyStanzas_Click);
			this.btnHymnMelodyNewImage.Location = new Point(3, 4);
			this.btnHymnMelodyNewImage.Name = "btnHymnMelodyNewImage";
			this.btnHymnMelodyNewImage.Size = new Size(96, 23);
			this.btnHymnMelodyNewImage.TabIndex = 0;
			this.btnHymnMelodyNewImage.Text = "New Image...";
			this.btnHymnMelodyNewImage.UseVisualStyleBackColor = true;
			this.btnHymnMelodyNewImage.Click += new EventHandler(this.btnHymnMelodyNewImage_Click);
			this.tabHymnInfo.AutoScroll = true;
			this.tabHymnInfo.BackColor = Color.FromArgb(195, 195, 195);
			this.tabHymnInfo.Controls.Add(this.panelCopyrights);
			this.tabHymnInfo.Controls.Add(this.btnCopyrights);
			this.tabHymnInfo.Controls.Add(this.panelAuthors);
			this.tabHymnInfo.Controls.Add(this.btnAuthors);
			this.tabHymnInfo.Controls.Add(this.panelScripture);
			this.tabHymnInfo.Controls.Add(this.btnScripture);
			this.tabHymnInfo.Controls.Add(this.panelTopics);
			this.tabHymnInfo.Controls.Add(this.btnTopics);
			this.tabHymnInfo.Controls.Add(this.panelTune);
			this.tabHymnInfo.Controls.Add(this.btnTune);
			this.tabHymnInfo.Controls.Add(this.panelStanza);
			this.tabHymnInfo.Controls.Add(this.panel2);
			this.tabHymnInfo.Location = new Point(4, 25);
			this.tabHymnInfo.Name = "tabHymnInfo";
			this.tabHymnInfo.Padding = new Padding(3, 8, 80, 3);
			this.tabHymnInfo.Size = new Size(690, 520);
			this.tabHymnInfo.TabIndex = 3;
			this.tabHymnInfo.Text = "Info";
			this.panelCopyrights.AutoSize = true;
			this.panelCopyrights.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.panelCopyrights.Controls.Add(this.copyrightsView);
			this.panelCopyrights.Dock = DockStyle.Top;
			this.panelCopyrights.Location = new Point(3, 618);
			this.panelCopyrights.Name = "panelCopyrights";
			this.panelCopyrights.Padding = new Padding(16, 0, 0, 0);
			this.panelCopyrights.Size = new Size(586, 72);
			this.panelCopyrights.TabIndex = 39;
			this.copyrightsView.AutoSize2 = true;
			this.copyrightsView.Location = new Point(16, 0);
			this.copyrightsView.Margin = new Padding(4);
			this.copyrightsView.Name = "copyrightsView";
			this.copyrightsView.Size = new Size(327, 68);
			this.copyrightsView.TabIndex = 0;
			this.copyrightsView.CopyrightsChanged += new EventHandler(this.copyrightsView_CopyrightsChanged);
			this.btnCopyrights.Dock = DockStyle.Top;
			this.btnCopyrights.Expanded = true;
			this.btnCopyrights.Font = new Font("Verdana", 7.5f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.btnCopyrights.ImageIndex = 0;
			this.btnCopyrights.Location = new Point(3, 602);
			this.btnCopyrights.Name = "btnCopyrights";
			this.btnCopyrights.Size = new Size(586, 16);
			this.btnCopyrights.TabIndex = 32;
			this.btnCopyrights.Text = "Copyright(s):";
			this.btnCopyrights.TextAlign = ContentAlignment.BottomLeft;
			this.btnCopyrights.UseVisualStyleBackColor = false;
			this.btnCopyrights.ExpandedChanged += new EventHandler(this.btnCopyrights_ExpandedChanged);
			this.panelAuthors.AutoSize = true;
			this.panelAuthors.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.panelAuthors.Controls.Add(this.authorsView);
			this.panelAuthors.Dock = DockStyle.Top;
			this.panelAuthors.Location = new Point(3, 514);
			this.panelAuthors.Name = "panelAuthors";
			this.panelAuthors.Padding = new Padding(16, 0, 0, 0);
			this.panelAuthors.Size = new Size(586, 88);
			this.panelAuthors.TabIndex = 38;
			this.authorsView.AutoSize2 = true;
			this.authorsView.Location = new Point(16, 0);
			this.authorsView.Margin = new Padding(4);
			this.authorsView.Name = "authorsView";
			this.authorsView.Size = new Size(327, 84);
			this.authorsView.TabIndex = 0;
			this.authorsView.AuthorsChanged += new EventHandler(this.authorsView_AuthorsChanged);
			this.btnAuthors.Dock = DockStyle.Top;
			this.btnAuthors.Expanded = true;
			this.btnAuthors.Font = new Font("Verdana", 7.5f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.btnAuthors.ImageIndex = 0;
			this.btnAuthors.Location = new Point(3, 498);
			this.btnAuthors.Name = "btnAuthors";
			this.btnAuthors.Size = new Size(586, 16);
			this.btnAuthors.TabIndex = 24;
			this.btnAuthors.Text = "Author(s)/Composer(s):";
			this.btnAuthors.TextAlign = ContentAlignment.BottomLeft;
			this.btnAuthors.UseVisualStyleBackColor = false;
			this.btnAuthors.ExpandedChanged += new EventHandler(this.btnAuthors_ExpandedChanged);
			this.panelScripture.Controls.Add(this.textScripture);
			this.panelScripture.Controls.Add(this.label7);
			this.panelScripture.Dock = DockStyle.Top;
			this.panelScripture.Location = new Point(3, 387);
			this.panelScripture.Name = "panelScripture";
			this.panelScripture.Size = new Size(586, 111);
			this.panelScripture.TabIndex = 31;
			this.textScripture.AcceptsReturn = true;
			this.textScripture.Location = new Point(16, 18);
			this.textScripture.Multiline = true;
			this.textScripture.Name = "textScripture";
			this.textScripture.Size = new Size(236, 79);
			this.textScripture.TabIndex = 0;
			this.textScripture.UseBlackBorder = true;
			this.textScripture.TextChanged += new EventHandler(this.textScripture_TextChanged);
			this.label7.AutoSize = true;
			this.label7.Font = new Font("Verdana", 7.5f, FontStyle.Italic, GraphicsUnit.Point, 0);
			this.label7.Location = new Point(16, 3);
			this.label7.Name = "label7";
			this.label7.Size = new Size(207, 16);
			this.label7.TabIndex = 37;
			this.label7.Text = "(Place one reference per line)";
			this.btnScripture.Dock = DockStyle.Top;
			this.btnScripture.Expanded = true;
			this.btnScripture.Font = new Font("Verdana", 7.5f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.btnScripture.ImageIndex = 0;
			this.btnScripture.Location = new Point(3, 371);
			this.btnScripture.Name = "btnScripture";
			this.btnScripture.Size = new Size(586, 16);
			this.btnScripture.TabIndex = 30;
			this.btnScripture.Text = "Scripture for <Stanza>:";
			this.btnScripture.TextAlign = ContentAlignment.BottomLeft;
			this.btnScripture.UseVisualStyleBackColor = false;
			this.btnScripture.ExpandedChanged += new EventHandler(this.btnScripture_ExpandedChanged);
			this.panelTopics.Controls.Add(this.textTopics);
			this.panelTopics.Controls.Add(this.label6);
			this.panelTopics.Dock = DockStyle.Top;
			this.panelTopics.Location = new Point(3, 260);
			this.panelTopics.Name = "panelTopics";
			this.panelTopics.Size = new Size(586, 111);
			this.panelTopics.TabIndex = 23;
			this.textTopics.AcceptsReturn = true;
			this.textTopics.Location = new Point(16, 18);
			this.textTopics.Multiline = true;
			this.textTopics.Name = "textTopics";
			this.textTopics.Size = new Size(236, 79);
			this.textTopics.TabIndex = 0;
			this.textTopics.UseBlackBorder = true;
			this.textTopics.TextChanged += new EventHandler(this.textTopics_TextChanged);
			this.label6.AutoSize = true;
			this.label6.Font = new Font("Verdana", 7.5f, FontStyle.Italic, GraphicsUnit.Point, 0);
			this.label6.Location = new Point(16, 3);
			this.label6.Name = "label6";
			this.label6.Size = new Size(175, 16);
			this.label6.TabIndex = 37;
			this.label6.Text = "(Place one topic per line)";
			this.btnTopics.Dock = DockStyle.Top;
			this.btnTopics.Expanded = true;
			this.btnTopics.Font = new Font("Verdana", 7.5f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.btnTopics.ImageIndex = 0;
			this.btnTopics.Location = new Point(3, 244);
			this.btnTopics.Name = "btnTopics";
			this.btnTopics.Size = new Size(586, 16);
			this.btnTopics.TabIndex = 22;
			this.btnTopics.Text = "Topics:";
			this.btnTopics.TextAlign = ContentAlignment.BottomLeft;
			this.btnTopics.UseVisualStyleBackColor = false;
			this.btnTopics.ExpandedChanged += new EventHandler(this.btnTopics_ExpandedChanged);
			this.panelTune.Controls.Add(this.btnEditTunes);
			this.panelTune.Controls.Add(this.btnMidiBrowse);
			this.panelTune.Controls.Add(this.midiPlayer);
			this.panelTune.Controls.Add(this.textMidiPath);
			this.panelTune.Controls.Add(this.label5);
			this.panelTune.Controls.Add(this.comboKey);
			this.panelTune.Controls.Add(this.label4);
			this.panelTune.Controls.Add(this.comboTune);
			this.panelTune.Controls.Add(this.label3);
			this.panelTune.Dock = DockStyle.Top;
			this.panelTune.Location = new Point(3, 146);
			this.panelTune.Name = "panelTune";
			this.panelTune.Size = new Size(586, 98);
			this.panelTune.TabIndex = 29;
			this.btnEditTunes.Location = new Point(207, -1);
			this.btnEditTunes.Name = "btnEditTunes";
			this.btnEditTunes.Size = new Size(136, 23);
			this.btnEditTunes.TabIndex = 1;
			this.btnEditTunes.Text = "Edit My Tunes...";
			this.btnEditTunes.UseVisualStyleBackColor = true;
			this.btnEditTunes.Click += new EventHandler(this.btnEditTunes_Click);
			this.btnMidiBrowse.Location = new Point(66, 68);
			this.btnMidiBrowse.Name = "btnMidiBrowse";
			this.btnMidiBrowse.Size = new Size(78, 23);
			this.btnMidiBrowse.TabIndex = 4;
			this.btnMidiBrowse.Text = "Browse...";
			this.btnMidiBrowse.UseVisualStyleBackColor = true;
			this.btnMidiBrowse.Click += new EventHandler(this.btnMidiBrowse_Click);
			this.midiPlayer.Enabled = false;
			this.midiPlayer.Location = new Point(147, 68);
			this.midiPlayer.Name = "midiPlayer";
			this.midiPlayer.Path = null;
			this.midiPlayer.Size = new Size(52, 24);
			this.midiPlayer.TabIndex = 5;
			this.textMidiPath.Location = new Point(67, 47);
			this.textMidiPath.Name = "textMidiPath";
			this.textMidiPath.ReadOnly = true;
			this.textMidiPath.Size = new Size(251, 22);
			this.textMidiPath.TabIndex = 3;
			this.textMidiPath.UseBlackBorder = true;
			this.label5.AutoSize = true;
			this.label5.Font = new Font("Verdana", 7.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label5.Location = new Point(16, 51);
			this.label5.Name = "label5";
			this.label5.Size = new Size(39, 16);
			this.label5.TabIndex = 33;
			this.label5.Text = "Midi:";
			this.comboKey.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboKey.FormattingEnabled = true;
			this.comboKey.Location = new Point(67, 24);
			this.comboKey.Name = "comboKey";
			this.comboKey.Size = new Size(80, 24);
			this.comboKey.TabIndex = 2;
			this.comboKey.UseBlackBorder = true;
			this.comboKey.SelectedIndexChanged += new EventHandler(this.comboKey_SelectedIndexChanged);
			this.label4.AutoSize = true;
			this.label4.Font = new Font("Verdana", 7.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label4.Location = new Point(16, 28);
			this.label4.Name = "label4";
			this.label4.Size = new Size(38, 16);
			this.label4.TabIndex = 31;
			this.label4.Text = "Key:";
			this.comboTune.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			this.comboTune.AutoCompleteSource = AutoCompleteSource.ListItems;
			this.comboTune.FormattingEnabled = true;
			this.comboTune.Location = new Point(67, 1);
			this.comboTune.Name = "comboTune";
			this.comboTune.Size = new Size(135, 24);
			this.comboTune.TabIndex = 0;
			this.comboTune.UseBlackBorder = true;
			this.comboTune.SelectedIndexChanged += new EventHandler(this.comboTune_SelectedIndexChanged);
			this.label3.AutoSize = true;
			this.label3.Font = new Font("Verdana", 7.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label3.Location = new Point(16, 5);
			this.label3.Name = "label3";
			this.label3.Size = new Size(47, 16);
			this.label3.TabIndex = 29;
			this.label3.Text = "Tune:";
			this.btnTune.Dock = DockStyle.Top;
			this.btnTune.Expanded = true;
			this.btnTune.Font = new Font("Verdana", 7.5f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.btnTune.ImageIndex = 0;
			this.btnTune.Location = new Point(3, 130);
			this.btnTune.Name = "btnTune";
			this.btnTune.Size = new Size(586, 16);
			this.btnTune.TabIndex = 28;
			this.btnTune.Text = "Tune:";
			this.btnTune.TextAlign = ContentAlignment.BottomLeft;
			this.btnTune.UseVisualStyleBackColor = false;
			this.btnTune.ExpandedChanged += new EventHandler(this.btnTune_ExpandedChanged);
			this.panelStanza.Controls.Add(this.checkRefrain);
			this.panelStanza.Controls.Add(this.checkStanzaIsDoxological);
			this.panelStanza.Dock = DockStyle.Top;
			this.panelStanza.Location = new Point(3, 74);
			this.panelStanza.Name = "panelStanza";
			this.panelStanza.Size = new Size(586, 56);
			this.panelStanza.TabIndex = 35;
			this.checkStanzaIsDoxological.AutoSize = true;
			this.checkStanzaIsDoxological.Location = new Point(16, 4);
			this.checkStanzaIsDoxological.Name = "checkStanzaIsDoxological";
			this.checkStanzaIsDoxological.Size = new Size(207, 21);
			this.checkStanzaIsDoxological.TabIndex = 0;
			this.checkStanzaIsDoxological.Text = "This is a doxological stanza.";
			this.checkStanzaIsDoxological.UseVisualStyleBackColor = true;
			this.checkStanzaIsDoxological.CheckedChanged += new EventHandler(this.checkStanzaIsDoxological_CheckedChanged);
			this.panel2.Controls.Add(this.btnRenameStanza);
			this.panel2.Controls.Add(this.label2);
			this.panel2.Controls.Add(this.textHymnName);
			this.panel2.Controls.Add(this.comboStanzas);
			this.panel2.Controls.Add(this.label1);
			this.panel2.Controls.Add(this.labelGeneral);
			this.panel2.Dock = DockStyle.Top;
			this.panel2.Location = new Point(3, 8);
			this.panel2.Name = "panel2";
			this.panel2.Padding = new Padding(16, 0, 0, 0);
			this.panel2.Size = new Size(586, 66);
			this.panel2.TabIndex = 27;
			this.label2.AutoSize = true;
			this.label2.Font = new Font("Verdana", 7.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label2.Location = new Point(16, 44);
			this.label2.Name = "label2";
			this.label2.Size = new Size(60, 16);
			this.label2.TabIndex = 28;
			this.label2.Text = "Stanza:";
			this.textHymnName.Location = new Point(67, 16);
			this.textHymnName.Name = "textHymnName";
			this.textHymnName.Size = new Size(135, 22);
			this.textHymnName.TabIndex = 0;
			this.textHymnName.UseBlackBorder = true;
			this.textHymnName.TextChanged += new EventHandler(this.textHymnName_TextChanged);
			this.comboStanzas.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboStanzas.FormattingEnabled = true;
			this.comboStanzas.Location = new Point(67, 39);
			this.comboStanzas.Name = "comboStanzas";
			this.comboStanzas.Size = new Size(135, 24);
			this.comboStanzas.TabIndex = 1;
			this.comboStanzas.UseBlackBorder = true;
			this.comboStanzas.SelectedIndexChanged += new EventHandler(this.comboStanzas_SelectedIndexChanged);
			this.label1.AutoSize = true;
			this.label1.Font = new Font("Verdana", 7.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label1.Location = new Point(16, 20);
			this.label1.Name = "label1";
			this.label1.Size = new Size(50, 16);
			this.label1.TabIndex = 27;
			this.label1.Text = "Name:";
			this.labelGeneral.Dock = DockStyle.Top;
			this.labelGeneral.Font = new Font("Verdana", 7.5f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.labelGeneral.Location = new Point(16, 0);
			this.labelGeneral.Name = "labelGeneral";
			this.labelGeneral.Size = new Size(570, 16);
			this.labelGeneral.TabIndex = 26;
			this.labelGeneral.Text = "General:";
			this.tabHymnSetting.BackColor = Color.FromArgb(195, 195, 195);
			this.tabHymnSetting.Controls.Add(this.panelBorderHymnSetting);
			this.tabHymnSetting.Controls.Add(this.panelHymnSettingOptions);
			this.tabHymnSetting.Location = new Point(4, 25);
			this.tabHymnSetting.Name = "tabHymnSetting";
			this.tabHymnSetting.Size = new Size(690, 520);
			this.tabHymnSetting.TabIndex = 2;
			this.tabHymnSetting.Text = "Setting";
			this.panelBorderHymnSetting.AutoScroll = true;
			this.panelBorderHymnSetting.BackColor = Color.White;
			this.panelBorderHymnSetting.BorderStyle = BorderStyle.FixedSingle;
			this.panelBorderHymnSetting.Controls.Add(this.musicViewHymnSetting);
			this.panelBorderHymnSetting.Dock = DockStyle.Fill;
			this.panelBorderHymnSetting.Location = new Point(0, 0);
			this.panelBorderHymnSetting.Name = "panelBorderHymnSetting";
			this.panelBorderHymnSetting.Size = new Size(690, 477);
			this.panelBorderHymnSetting.TabIndex = 1;
			this.musicViewHymnSetting.AllowDrop = true;
			this.musicViewHymnSetting.AllowSelection = true;
			this.musicViewHymnSetting.BackColor = Color.White;
			this.musicViewHymnSetting.IsContentCopyrighted = false;
			this.musicViewHymnSetting.Location = new Point(0, 0);
			this.musicViewHymnSetting.Name = "musicViewHymnSetting";
			this.musicViewHymnSetting.Size = new Size(18, 18);
			this.musicViewHymnSetting.TabIndex = 0;
			this.musicViewHymnSetting.Zoom = 100;

			this.panelHymnSettingOptions.Controls.Add(this.btnHymnSettingStanzas);
			this.panelHymnSettingOptions.Controls.Add(this.btnHymnSettingNewImage);
			this.panelHymnSettingOptions.Dock = DockStyle.Bottom;
			this.panelHymnSettingOptions.Location = new Point(0, 477);
			this.panelHymnSettingOptions.Name = "panelHymnSettingOptions";
			this.panelHymnSettingOptions.Size = new Size(690, 43);
			this.panelHymnSettingOptions.TabIndex = 3;
			this.btnHymnSettingStanzas.Location = new Point(105, 4);
			this.btnHymnSettingStanzas.Name = "btnHymnSettingStanzas";
			this.btnHymnSettingStanzas.Size = new Size(96, 23);
			this.btnHymnSettingStanzas.TabIndex = 0;
			this.btnHymnSettingStanzas.Text = "Stanzas...";
			this.btnHymnSettingStanzas.UseVisualStyleBackColor = true;
			this.btnHymnSettingStanzas.Click += new EventHandler(this.btnHymnSettingStanzas_Click);
			this.btnHymnSettingNewImage.Location = new Point(3, 4);
			this.btnHymnSettingNewImage.Name = "btnHymnSettingNewImage";
			this.btnHymnSettingNewImage.Size = new Size(96, 23);
			this.btnHymnSettingNewImage.TabIndex = 0;
			this.btnHymnSettingNewImage.Text = "New Image...";
			this.btnHymnSettingNewImage.UseVisualStyleBackColor = true;
			this.btnHymnSettingNewImage.Click += new EventHandler(this.btnHymnSettingNewImage_Click);
			this.panelTop.Controls.Add(this.radioHymnSetting);
			this.panelTop.Controls.Add(this.radioHymnText);
			this.panelTop.Controls.Add(this.radioHymnMelody);
			this.panelTop.Controls.Add(this.radioHymnInfo);
			this.panelTop.Dock = DockStyle.Top;
			this.panelTop.Location = new Point(3, 3);
			this.panelTop.Name = "panelTop";
			this.panelTop.Padding = new Padding(0, 0, 4, 0);
			this.panelTop.Size = new Size(698, 24);
			this.panelTop.TabIndex = 13;
			this.radioHymnSetting.Appearance = Appearance.Button;
			this.radioHymnSetting.BackColor = Color.FromArgb(195, 195, 195);
			this.radioHymnSetting.EnableSuperselection = false;
			this.radioHymnSetting.Font = new Font("Verdana", 7.5f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.radioHymnSetting.Image = (Image)componentResourceManager.GetObject("radioHymnSetting.Image");
			this.radioHymnSetting.ImageDown = (Image)null;
			this.radioHymnSetting.ImageOver = (Image)null;
			this.radioHymnSetting.Location = new Point(214, 0);
			this.radioHymnSetting.Name = "radioHymnSetting";
			this.radioHymnSetting.Size = new Size(74, 24);
			this.radioHymnSetting.Superselect = false;
			this.radioHymnSetting.SuperselectColor = Color.Blue;
			this.radioHymnSetting.TabIndex = 6;
			this.radioHymnSetting.Text = "Setting";
			this.radioHymnSetting.UseVisualStyleBackColor = false;
			this.radioHymnSetting.CheckedChanged += new EventHandler(this.RadioHymnCheckedChanged);
			this.radioHymnText.Appearance = Appearance.Button;
			this.radioHymnText.BackColor = Color.FromArgb(195, 195, 195);
			this.radioHymnText.Checked = true;
			this.radioHymnText.EnableSuperselection = false;
			this.radioHymnText.Font = new Font("Verdana", 7.5f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.radioHymnText.Image = (Image)componentResourceManager.GetObject("radioHymnText.Image");
			this.radioHymnText.ImageDown = (Image)null;
			this.radioHymnText.ImageOver = (Image)null;
			this.radioHymnText.Location = new Point(67, 0);
			this.radioHymnText.Name = "radioHymnText";
			this.radioHymnText.Size = new Size(61, 24);
			this.radioHymnText.Superselect = false;
			this.radioHymnText.SuperselectColor = Color.Blue;
			this.radioHymnText.TabIndex = 5;
			this.radioHymnText.TabStop = true;
			this.radioHymnText.Text = "Text";
			this.radioHymnText.UseVisualStyleBackColor = false;
			this.radioHymnText.CheckedChanged += new EventHandler(this.RadioHymnCheckedChanged);
			this.radioHymnMelody.Appearance = Appearance.Button;
			this.radioHymnMelody.BackColor = Color.FromArgb(195, 195, 195);
			this.radioHymnMelody.EnableSuperselection = false;
			this.radioHymnMelody.Font = new Font("Verdana", 7.5f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.radioHymnMelody.Image = (Image)componentResourceManager.GetObject("radioHymnMelody.Image");
			this.radioHymnMelody.ImageDown = (Image)null;
			this.radioHymnMelody.ImageOver = (Image)null;
			this.radioHymnMelody.Location = new Point(133, 0);
			this.radioHymnMelody.Name = "radioHymnMelody";
			this.radioHymnMelody.Size = new Size(76, 24);
			this.radioHymnMelody.Superselect = false;
			this.radioHymnMelody.SuperselectColor = Color.Blue;
			this.radioHymnMelody.TabIndex = 3;
			this.radioHymnMelody.Text = "Melody";
			this.radioHymnMelody.UseVisualStyleBackColor = false;
			this.radioHymnMelody.CheckedChanged += new EventHandler(this.RadioHymnCheckedChanged);
			this.radioHymnInfo.Appearance = Appearance.Button;
			this.radioHymnInfo.BackColor = Color.FromArgb(195, 195, 195);
			this.radioHymnInfo.EnableSuperselection = false;
			this.radioHymnInfo.Font = new Font("Verdana", 7.5f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.radioHymnInfo.Image = (Image)componentResourceManager.GetObject("radioHymnInfo.Image");
			this.radioHymnInfo.ImageDown = (Image)null;
			this.radioHymnInfo.ImageOver = (Image)null;
			this.radioHymnInfo.Location = new Point(4, 0);
			this.radioHymnInfo.Name = "radioHymnInfo";
			this.radioHymnInfo.Size = new Size(58, 24);
			this.radioHymnInfo.Superselect = false;
			this.radioHymnInfo.SuperselectColor = Color.Blue;
			this.radioHymnInfo.TabIndex = 5;
			this.radioHymnInfo.Text = "Info";
			this.radioHymnInfo.UseVisualStyleBackColor = false;
			this.radioHymnInfo.CheckedChanged += new EventHandler(this.RadioHymnCheckedChanged);
			this.tabElements.BackColor = Color.FromArgb(195, 195, 195);
			this.tabElements.Controls.Add(this.elementEditor);
			this.tabElements.Location = new Point(4, 25);
			this.tabElements.Name = "tabElements";
			this.tabElements.Padding = new Padding(8);
			this.tabElements.Size = new Size(704, 579);
			this.tabElements.TabIndex = 2;
			this.tabElements.Text = "Element";
			this.elementEditor.Dock = DockStyle.Fill;
			this.elementEditor.Location = new Point(8, 8);
			this.elementEditor.Margin = new Padding(4);
			this.elementEditor.Name = "elementEditor";
			this.elementEditor.Size = new Size(688, 563);
			this.elementEditor.TabIndex = 0;
			this.elementEditor.TextMusic = TextMusic.Text | TextMusic.Music;
			this.elementEditor.UseTextMusic = true;
			this.tabCollects.BackColor = Color.FromArgb(195, 195, 195);
			this.tabCollects.Controls.Add(this.collectEditor);
			this.tabCollects.Location = new Point(4, 25);
			this.tabCollects.Name = "tabCollects";
			this.tabCollects.Size = new Size(704, 579);
			this.tabCollects.TabIndex = 3;
			this.tabCollects.Text = "Collect";
			this.collectEditor.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.collectEditor.Location = new Point(-20, -19);
			this.collectEditor.Name = "collectEditor";
			this.collectEditor.Size = new Size(720, 552);
			this.collectEditor.TabIndex = 0;
			this.collectEditor.UseCustomControls = true;
			this.tabTunes.BackColor = Color.FromArgb(195, 195, 195);
			this.tabTunes.Controls.Add(this.tuneEditor);
			this.tabTunes.Location = new Point(4, 25);
			this.tabTunes.Name = "tabTunes";
			this.tabTunes.Padding = new Padding(3);
			this.tabTunes.Size = new Size(704, 579);
			this.tabTunes.TabIndex = 4;
			this.tabTunes.Text = "Tunes";
			this.tuneEditor.Location = new Point(8, 8);
			this.tuneEditor.Margin = new Padding(4);
			this.tuneEditor.Name = "tuneEditor";
			this.tuneEditor.Size = new Size(295, 418);
			this.tuneEditor.TabIndex = 0;
			this.tuneEditor.UseCustomControls = false;
			this.panelSideContainer.Controls.Add(this.treeTunes);
			this.panelSideContainer.Controls.Add(this.toggleTunes);
			this.panelSideContainer.Controls.Add(this.treeCollects);
			this.panelSideContainer.Controls.Add(this.toggleCollects);
			this.panelSideContainer.Controls.Add(this.treeElements);
			this.panelSideContainer.Controls.Add(this.toggleElements);
			this.panelSideContainer.Controls.Add(this.treeHymns);
			this.panelSideContainer.Controls.Add(this.toggleHymns);
			this.panelSideContainer.Dock = DockStyle.Fill;
			this.panelSideContainer.Location = new Point(16, 61);
			this.panelSideContainer.Name = "panelSideContainer";
			this.panelSideContainer.Size = new Size(248, 563);
			this.panelSideContainer.TabIndex = 0;
			this.treeTunes.Dock = DockStyle.Top;
			this.treeTunes.Enabled = false;
			this.treeTunes.EnableDrag = true;
			this.treeTunes.Location = new Point(0, 418);
			this.treeTunes.Margin = new Padding(4);
			this.treeTunes.Name = "treeTunes";
			this.treeTunes.SelectedRecord = null;
			this.treeTunes.ShowButtons = true;
			this.treeTunes.Size = new Size(248, 110);
			this.treeTunes.TabIndex = 7;
			this.treeTunes.Visible = false;
			this.treeTunes.NewRecord += new EventHandler(this.treeTunes_CreateRecord);
			this.treeTunes.RecordSelected += new RecordTreeEventHandler(this.treeTunes_RecordSelected);
			this.toggleTunes.Active = true;
			this.toggleTunes.ActiveText = "My Tunes.";
			this.toggleTunes.Dock = DockStyle.Top;
			this.toggleTunes.InactiveText = "My Tunes:";
			this.toggleTunes.Location = new Point(0, 396);
			this.toggleTunes.Margin = new Padding(4);
			this.toggleTunes.Name = "toggleTunes";
			this.toggleTunes.Padding = new Padding(0, 6, 0, 4);
			this.toggleTunes.Size = new Size(248, 22);
			this.toggleTunes.TabIndex = 6;
			this.toggleTunes.LinkClicked += new LinkLabelLinkClickedEventHandler(this.toggleTunes_LinkClicked);
			this.treeCollects.Dock = DockStyle.Top;
			this.treeCollects.Enabled = false;
			this.treeCollects.EnableDrag = true;
			this.treeCollects.Location = new Point(0, 286);
			this.treeCollects.Margin = new Padding(4);
			this.treeCollects.Name = "treeCollects";
			this.treeCollects.SelectedRecord = null;
			this.treeCollects.ShowButtons = true;
			this.treeCollects.Size = new Size(248, 110);
			this.treeCollects.TabIndex = 5;
			this.treeCollects.Visible = false;
			this.treeCollects.NewRecord += new EventHandler(this.treeCollects_CreateRecord);
			this.treeCollects.RecordSelected += new RecordTreeEventHandler(this.treeCollects_RecordSelected);
			this.toggleCollects.Active = true;
			this.toggleCollects.ActiveText = "My Collects.";
			this.toggleCollects.Dock = DockStyle.Top;
			this.toggleCollects.InactiveText = "My Collects:";
			this.toggleCollects.Location = new Point(0, 264);
			this.toggleCollects.Margin = new Padding(4);
			this.toggleCollects.Name = "toggleCollects";
			this.toggleCollects.Padding = new Padding(0, 6, 0, 4);
			this.toggleCollects.Size = new Size(248, 22);
			this.toggleCollects.TabIndex = 4;
			this.toggleCollects.LinkClicked += new LinkLabelLinkClickedEventHandler(this.toggleCollects_LinkClicked);
			this.treeElements.Dock = DockStyle.Top;
			this.treeElements.Enabled = false;
			this.treeElements.EnableDrag = true;
			this.treeElements.Location = new Point(0, 154);
			this.treeElements.Margin = new Padding(4);
			this.treeElements.Name = "treeElements";
			this.treeElements.SelectedRecord = null;
			this.treeElements.ShowButtons = true;
			this.treeElements.Size = new Size(248, 110);
			this.treeElements.TabIndex = 3;
			this.treeElements.Visible = false;
			this.treeElements.NewRecord += new EventHandler(this.treeElements_CreateRecord);
			this.treeElements.RecordSelected += new RecordTreeEventHandler(this.treeElements_RecordSelected);
			this.toggleElements.Active = true;
			this.toggleElements.ActiveText = "My Elements.";
			this.toggleElements.Dock = DockStyle.Top;
			this.toggleElements.InactiveText = "My Elements:";
			this.toggleElements.Location = new Point(0, 132);
			this.toggleElements.Margin = new Padding(4);
			this.toggleElements.Name = "toggleElements";
			this.toggleElements.Padding = new Padding(0, 6, 0, 4);
			this.toggleElements.Size = new Size(248, 22);
			this.toggleElements.TabIndex = 2;
			this.toggleElements.LinkClicked += new LinkLabelLinkClickedEventHandler(this.toggleElements_LinkClicked);
			this.treeHymns.Dock = DockStyle.Top;
			this.treeHymns.Enabled = false;
			this.treeHymns.EnableDrag = true;
			this.treeHymns.Location = new Point(0, 22);
			this.treeHymns.Margin = new Padding(4);
			this.treeHymns.Name = "treeHymns";
			this.treeHymns.SelectedRecord = null;
			this.treeHymns.ShowButtons = true;
			this.treeHymns.Size = new Size(248, 110);
			this.treeHymns.TabIndex = 1;
			this.treeHymns.Visible = false;
			this.treeHymns.NewRecord += new EventHandler(this.treeHymns_CreateRecord);
			this.treeHymns.RecordSelected += new RecordTreeEventHandler(this.treeHymns_RecordSelected);
			this.toggleHymns.Active = true;
			this.toggleHymns.ActiveText = "My Hymns.";
			this.toggleHymns.Dock = DockStyle.Top;
			this.toggleHymns.InactiveText = "My Hymns:";
			this.toggleHymns.Location = new Point(0, 0);
			this.toggleHymns.Margin = new Padding(4);
			this.toggleHymns.Name = "toggleHymns";
			this.toggleHymns.Padding = new Padding(0, 6, 0, 4);
			this.toggleHymns.Size = new Size(248, 22);
			this.toggleHymns.TabIndex = 0;
			this.toggleHymns.LinkClicked += new LinkLabelLinkClickedEventHandler(this.toggleHymns_LinkClicked);
			this.BrowseImageDialog.Filter = "Image Files (*. bmp; *.gif; *.jpeg; *.png; *.tiff)|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff|All Files (*.*)|*.*";
			this.browseMidiDialog.Filter = "Midi Files (*.mid)|*.mid";
			this.checkRefrain.AutoSize = true;
			this.checkRefrain.Location = new Point(16, 25);
			this.checkRefrain.Name = "checkRefrain";
			this.checkRefrain.Size = new Size(186, 21);
			this.checkRefrain.TabIndex = 0;
			this.checkRefrain.Text = "This stanza is the refrain";
			this.checkRefrain.UseVisualStyleBackColor = true;
			this.checkRefrain.CheckedChanged += new EventHandler(this.checkRefrain_CheckedChanged);
			this.btnRenameStanza.Location = new Point(208, 40);
			this.btnRenameStanza.Name = "btnRenameStanza";
			this.btnRenameStanza.Size = new Size(111, 23);
			this.btnRenameStanza.TabIndex = 1;
			this.btnRenameStanza.Text = "Rename";
			this.btnRenameStanza.UseVisualStyleBackColor = true;
			this.btnRenameStanza.Click += new EventHandler(this.btnRenameStanza_Click);
			base.Name = "EditorTask";
			base.Size = new Size(1024, 640);
			this.panelSide.ResumeLayout(false);
			this.panelFill.ResumeLayout(false);
			this.panelFill.PerformLayout();
			this.tabWizard.ResumeLayout(false);
			this.tabHymns.ResumeLayout(false);
			this.tabWizardHymn.ResumeLayout(false);
			this.tabHymnText.ResumeLayout(false);
			this.panelHymnTextOptions.ResumeLayout(false);
			this.tabHymnMelody.ResumeLayout(false);
			this.panelBorderHymnMelody.ResumeLayout(false);
			this.panelHymnMelodyOptions.ResumeLayout(false);
			this.tabHymnInfo.ResumeLayout(false);
			this.tabHymnInfo.PerformLayout();
			this.panelCopyrights.ResumeLayout(false);
			this.panelAuthors.ResumeLayout(false);
			this.panelScripture.ResumeLayout(false);
			this.panelScripture.PerformLayout();
			this.panelTopics.ResumeLayout(false);
			this.panelTopics.PerformLayout();
			this.panelTune.ResumeLayout(false);
			this.panelTune.PerformLayout();
			this.panelStanza.ResumeLayout(false);
			this.panelStanza.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.tabHymnSetting.ResumeLayout(false);
			this.panelBorderHymnSetting.ResumeLayout(false);
			this.panelHymnSettingOptions.ResumeLayout(false);
			this.panelTop.ResumeLayout(false);
			this.tabElements.ResumeLayout(false);
			this.tabCollects.ResumeLayout(false);
			this.tabTunes.ResumeLayout(false);
			this.panelSideContainer.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			// Releases the components container only on an explicit dispose. The base call then
			// handles the child controls.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		public override TaskIcon GetTaskIcon()
		{
			// Builds the toolbar icon from two embedded TIFF resources, one for mouse-out and one
			// for mouse-over. No disabled image is set.
			TaskIcon taskIcon = new TaskIcon(this);
			taskIcon.width = 60;
			taskIcon.viewerOffset = -6;
			taskIcon.disabledImage = null;
			taskIcon.mouseOutImage = Utilities.FromResource(this.assembly, "LANROTOR.Artwork.[task_out] edit.tiff");
			taskIcon.mouseOverImage = Utilities.FromResource(this.assembly, "LANROTOR.Artwork.[task_over] edit.tiff");
			taskIcon.isMouseOver = false;
			taskIcon.tooltip = "Edit Content.";
			return taskIcon;
		}

		/// <summary>
		/// Each of the four current records is saved before the base save runs. A Save call for a
		/// kind of record with no selection does nothing.
		/// </summary>
		public override bool Save(bool validate)
		{
			this.SaveHymn();
			this.SaveElement();
			this.SaveCollect();
			this.SaveTune();
			// The validate flag is passed only to the base save, whose result is returned. The
			// four record saves above run whatever that result turns out to be.
			return base.Save(validate);
		}

		protected override bool Init()
		{
			// The trees are bound before the base initialization runs.
			this.DisplayRecordsets();
			return base.Init();
		}

		/// <summary>
		/// Binds each side tree to the matching recordset of the user hymnal, together with a type
		/// label. It is called from Init and again after an import, so the trees show records added
		/// since the last binding.
		/// </summary>
		private void DisplayRecordsets()
		{
			this.treeHymns.DisplayRecordset(this.preferences.Hymnals.User.Hymns, "Hymn");
			this.treeElements.DisplayRecordset(this.preferences.Hymnals.User.Elements, "Element");
			this.treeCollects.DisplayRecordset(this.preferences.Hymnals.User.Collects, "Collect");
			this.treeTunes.DisplayRecordset(this.preferences.Hymnals.User.Tunes, "Tune");
		}

		/// <summary>
		/// Tree heights come from the side container's height, so they are recomputed on every
		/// resize.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Before the control is created, the side container has no final height yet, so
			// resizing the trees then would give them wrong heights.
			if (base.Created)
			{
				this.ResizeSideControls();
			}
		}

		/// <summary>
		/// Each toggle link only switches the editor to its record kind. The Edit methods do the
		/// expanding, collapsing and tab choice.
		/// </summary>
		private void toggleHymns_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.EditHymns();
		}

		private void toggleElements_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.EditElements();
		}

		private void toggleCollects_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.EditCollects();
		}

		private void toggleTunes_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.EditTunes();
		}

		/// <summary>
		/// Expands only the hymn tree and shows the hymn tab. If no hymn has been chosen yet, the
		/// empty tab is shown instead. The three methods below follow the same pattern for their
		/// own record type.
		/// </summary>
		public void EditHymns()
		{
			this.toggleHymns.Active = false;
			this.toggleElements.Active = true;
			this.toggleCollects.Active = true;
			this.toggleTunes.Active = true;
			// This must come after the Active flags change, because ResizeSideControls reads those
			// flags to decide which tree gets the full height.
			this.ResizeSideControls();
			this.tabWizard.SelectedTab = ((this.selectedHymn == null) ? this.tabEmpty : this.tabHymns);
		}

		public void EditElements()
		{
			this.toggleHymns.Active = true;
			this.toggleElements.Active = false;
			this.toggleCollects.Active = true;
			this.toggleTunes.Active = true;
			this.ResizeSideControls();
			this.tabWizard.SelectedTab = ((this.selectedElement == null) ? this.tabEmpty : this.tabElements);
		}

		public void EditCollects()
		{
			this.toggleHymns.Active = true;
			this.toggleElements.Active = true;
			this.toggleCollects.Active = false;
			this.toggleTunes.Active = true;
			this.ResizeSideControls();
			// The combo entries follow the declaration order of KeySignature, and each item is its
			// string form, which comboKey_SelectedIndexChanged converts back.
			this.tabWizard.SelectedTab = ((this.selectedCollect == null) ? this.tabEmpty : this.tabCollects);
		}

		public void EditTunes()
		{
			// Subscribes to updates from every hymnal's tune recordset, not only the user's,
			// because the tune combo lists unique tunes taken from all hymnals.
			this.toggleHymns.Active = true;
			this.toggleElements.Active = true;
			this.toggleCollects.Active = true;
			this.toggleTunes.Active = false;
			this.ResizeSideControls();
			this.tabWizard.SelectedTab = ((this.selectedTune == null) ? this.tabEmpty : this.tabTunes);
		}

		private void ResizeSideControls()
		{
			// Every tree gets the container height minus a fixed, DPI-scaled 88 pixels reserved
			// for the toggle links. For example, a container 563 pixels high at a scale factor of
			// 1.0 gives trees 475 pixels high. An Active toggle shows its collapsed state, so its
			// tree is given zero height and hidden.
			int num = this.panelSideContainer.Height - (int)(88f * Utilities.AutoScaleFactor.Height);
			// Suspending layout lets the four height changes and four visibility changes trigger a
			// single layout pass. ResumeLayout(true) then forces that pass.
			this.panelSideContainer.SuspendLayout();
			this.treeHymns.Height = (this.toggleHymns.Active ? 0 : num);
			this.treeElements.Height = (this.toggleElements.Active ? 0 : num);
			this.treeCollects.Height = (this.toggleCollects.Active ? 0 : num);
			this.treeTunes.Height = (this.toggleTunes.Active ? 0 : num);
			this.treeHymns.Visible = !this.toggleHymns.Active;
			this.treeElements.Visible = !this.toggleElements.Active;
			this.treeCollects.Visible = !this.toggleCollects.Active;
			this.treeTunes.Visible = !this.toggleTunes.Active;
			this.panelSideContainer.ResumeLayout(true);
		}

		/// <summary>
		/// The handler is shared by all four radio buttons and runs twice per switch: once for the
		/// button being unchecked and once for the one being checked. Both runs end on the checked
		/// button's tab. When none of the first three is checked, the Setting tab is the fallback.
		/// </summary>
		private void RadioHymnCheckedChanged(object sender, EventArgs e)
		{
			if (this.radioHymnInfo.Checked)
			{
				this.tabWizardHymn.SelectedTab = this.tabHymnInfo;
				return;
			}
			if (this.radioHymnText.Checked)
			{
				this.tabWizardHymn.SelectedTab = this.tabHymnText;
				return;
			}
			if (this.radioHymnMelody.Checked)
			{
				this.tabWizardHymn.SelectedTab = this.tabHymnMelody;
				return;
			}
			this.tabWizardHymn.SelectedTab = this.tabHymnSetting;
		}

		private void RelistTunes()
		{
			// Clearing drops the current selection. comboTune_SelectedIndexChanged ignores the
			// resulting null item, so relisting never overwrites the selected hymn's tune.
			this.comboTune.Items.Clear();
			this.comboTune.Items.AddRange(this.preferences.Hymnals.GetUniqueTunes());
		}

		/// <summary>
		/// Raised by the tune recordset of any hymnal, so the combo also picks up tune changes made
		/// outside this task.
		/// </summary>
		private void TunesUpdated(object sender, EventArgs e)
		{
			this.RelistTunes();
		}

		/// <summary>
		/// A blank hymn is appended to the user recordset before the wizard opens. On cancel the
		/// record is deleted and then saved, so the delete is persisted and no empty hymn is left
		/// in the library.
		/// </summary>
		private void treeHymns_CreateRecord(object sender, EventArgs e)
		{
			Hymn hymn = this.preferences.Hymnals.User.Hymns.Append();
			hymn.name = "";
			using (HymnWizard2 hymnWizard = new HymnWizard2(this.preferences, hymn))
			{
				if (hymnWizard.ShowDialog() == DialogResult.OK)
				{
					((Record2<Hymn, Hymns>)hymn).Save();
					// The hymn is added to the tree only when the wizard is confirmed, and only
					// after it has been saved.
					this.treeHymns.AppendNew(hymn);
				}
				else
				{
					((Record2<Hymn, Hymns>)hymn).Delete();
					((Record2<Hymn, Hymns>)hymn).Save();
				}
			}
		}

		/// <summary>
		/// Elements, collects and tunes have no creation wizard here; the tree appends the new
		/// record itself.
		/// </summary>
		private void treeElements_CreateRecord(object sender, EventArgs e)
		{
			this.treeElements.AppendNew(true);
		}

		private void treeCollects_CreateRecord(object sender, EventArgs e)
		{
			this.treeCollects.AppendNew(true);
		}

		private void treeTunes_CreateRecord(object sender, EventArgs e)
		{
			this.treeTunes.AppendNew(true);
		}

		/// <summary>
		/// Saves the previously selected hymn before switching, so edits made on its tabs are
		/// written before the fields are refilled from the new record. Any exception while loading
		/// is only logged, which can leave the hymn tabs partly filled with the old hymn's values.
		/// </summary>
		private void treeHymns_RecordSelected(object sender, RecordTreeEventArgs e)
		{
			this.SaveHymn();
			this.selectedHymn = (e.Record as Hymn);
			if (this.selectedHymn != null)
			{
				try
				{
					Cursor.Current = Cursors.WaitCursor;
					this.stanzaBox.Stanzas = this.selectedHymn.Stanzas;
					this.musicViewHymnMelody.DisplayHymn(this.selectedHymn, UsedTextMusic.Melody);
					this.musicViewHymnSetting.DisplayHymn(this.selectedHymn, UsedTextMusic.Setting);
					// Setting these controls raises their change handlers, which write the same
					// values back into the now-current hymn.
					this.textHymnName.Text = this.selectedHymn.name;
					this.RelistStanzas();
					// Index 0 is always the "All Stanzas" entry added by RelistStanzas, so
					// selecting it shows hymn-wide scripture and disables the per-stanza
					// checkboxes.
					this.comboStanzas.SelectedIndex = 0;
					// Finds the combo entry whose tune equals the hymn's tune. The result stays -1
					// when the tune is missing from the list built by RelistTunes, and the combo
					// text is then cleared instead of keeping the previous hymn's selection.
					int num = -1;
					for (int i = 0; i < this.comboTune.Items.Count; i++)
					{
						TuneEx tuneEx = this.comboTune.Items[i] as TuneEx;
						if (tuneEx != null && tuneEx.Tune.Equals(this.selectedHymn.Tune))
						{
							num = i;
							break;
						}
					}
					if (num == -1)
					{
						this.comboTune.Text = "";
					}
					else
					{
						this.comboTune.SelectedIndex = num;
					}
					// Setting the key triggers comboKey_SelectedIndexChanged, which writes the
					// same key back to the hymn, because selectedHymn is already assigned at this
					// point.
					this.comboKey.SelectedItem = Globals.KeySignatureToString(this.selectedHymn.key);
					this.textMidiPath.Text = this.selectedHymn.Midi;
					this.midiPlayer.Path = this.selectedHymn.Midi;
					this.textTopics.Lines = this.selectedHymn.topics;
					StanzaCollection collection = this.selectedHymn.Stanzas.GetCollection();
					this.authorsView.Init(collection, Hymn.ValidCreditTypes);
					this.copyrightsView.Init(collection, Hymn.ValidCreditTypes, (Hymnal)Package.User);
					this.authorsView.AuthorCollection = this.selectedHymn.GetAuthors(collection, UsedTextMusic.Setting, true);
					this.copyrightsView.CopyrightCollection = this.selectedHymn.GetCopyrights(collection, UsedTextMusic.Setting, true);
					// The hymn tab is chosen only after all fields load. If an exception occurs,
					// the previously shown tab stays.
					this.tabWizard.SelectedTab = this.tabHymns;
				}
				catch (Exception ex)
				{
					DebugLog.WriteLine("EditorTask.treeHymns_RecordSelected: " + ex.Message);
					DebugLog.WriteLine(ex.StackTrace);
				}
				finally
				{
					Cursor.Current = Cursors.Default;
				}
			}
			else
			{
				// A non-hymn or null record leaves selectedHymn null. From then on SaveHymn does
				// nothing until another hymn is chosen.
				this.tabWizard.SelectedTab = this.tabEmpty;
			}
		}

		private void treeElements_RecordSelected(object sender, RecordTreeEventArgs e)
		{
			this.SaveElement();
			// The type test turns any record that is not an Element into null, which shows the
			// empty tab. The collect and tune handlers below work the same way.
			this.selectedElement = ((e.Record is Element) ? ((Element)e.Record) : null);
			if (this.selectedElement != null)
			{
				this.elementEditor.Element = this.selectedElement;
				this.tabWizard.SelectedTab = this.tabElements;
				return;
			}
			this.tabWizard.SelectedTab = this.tabEmpty;
		}

		private void treeCollects_RecordSelected(object sender, RecordTreeEventArgs e)
		{
			this.SaveCollect();
			this.selectedCollect = ((e.Record is Collect) ? ((Collect)e.Record) : null);
			if (this.selectedCollect != null)
			{
				this.collectEditor.CurrentRecord = this.selectedCollect;
				this.tabWizard.SelectedTab = this.tabCollects;
				return;
			}
			this.tabWizard.SelectedTab = this.tabEmpty;
		}

		private void treeTunes_RecordSelected(object sender, RecordTreeEventArgs e)
		{
			this.SaveTune();
			this.selectedTune = ((e.Record is Tune) ? ((Tune)e.Record) : null);
			if (this.selectedTune != null)
			{
				this.tuneEditor.Tune = this.selectedTune;
				this.tabWizard.SelectedTab = this.tabTunes;
				return;
			}
			this.tabWizard.SelectedTab = this.tabEmpty;
		}

		/// <summary>
		/// Only the MIDI path is copied from a control here. The other hymn fields are written into
		/// the record as their controls change, so this call only persists them. The module's
		/// stanza recordset is saved as well, so stanza edits are persisted together with the hymn.
		/// </summary>
		private void SaveHymn()
		{
			if (this.selectedHymn != null)
			{
				// textMidiPath is read-only, so its value changes only through btnMidiBrowse_Click
				// or by loading a hymn. A browsed path reaches the record only here.
				this.selectedHymn.Midi = this.textMidiPath.Text;
				((Record2<Hymn, Hymns>)this.selectedHymn).Save();
				((Recordset2<Stanza, Stanzas>)this.selectedHymn.Module.Stanzas).Save();
			}
		}

		private void SaveElement()
		{
			if (this.selectedElement != null)
			{
				((Record2<Element, Elements>)this.selectedElement).Save();
			}
		}

		/// <summary>
		/// The collect editor keeps pending edits of its own, and they must be flushed into the
		/// record before Save is called, or they are lost.
		/// </summary>
		private void SaveCollect()
		{
			if (this.selectedCollect != null)
			{
				this.collectEditor.SaveEdits();
				((Record2<Collect, Collects>)this.selectedCollect).Save();
			}
		}

		private void SaveTune()
		{
			if (this.selectedTune != null)
			{
				((Record2<Tune, Tunes>)this.selectedTune).Save();
			}
		}

		/// <summary>
		/// Requires a selected hymn. The list is built as "All Stanzas" at index 0 and stanza n at
		/// index n. For example, a hymn with three stanzas gives four entries, and its second
		/// stanza sits at index 2.
		/// </summary>
		private void RelistStanzas()
		{
			this.comboStanzas.Items.Clear();
			this.comboStanzas.Items.Add("All Stanzas");
			foreach (Stanza item in this.selectedHymn.Stanzas)
			{
				this.comboStanzas.Items.Add(item);
			}
		}

		private void btnTune_ExpandedChanged(object sender, EventArgs e)
		{
			this.panelTune.Visible = this.btnTune.Expanded;
		}

		private void btnTopics_ExpandedChanged(object sender, EventArgs e)
		{
			this.panelTopics.Visible = this.btnTopics.Expanded;
		}

		private void btnScripture_ExpandedChanged(object sender, EventArgs e)
		{
			this.panelScripture.Visible = this.btnScripture.Expanded;
		}

		private void btnAuthors_ExpandedChanged(object sender, EventArgs e)
		{
			this.authorsView.Visible = this.btnAuthors.Expanded;
		}

		private void btnCopyrights_ExpandedChanged(object sender, EventArgs e)
		{
			this.copyrightsView.Visible = this.btnCopyrights.Expanded;
		}

		private void btnMidiBrowse_Click(object sender, EventArgs e)
		{
			// Only the text box and the player are updated here. The hymn record gets the path
			// when SaveHymn copies it.
			if (this.browseMidiDialog.ShowDialog() == DialogResult.OK)
			{
				this.textMidiPath.Text = this.browseMidiDialog.FileName;
				this.midiPlayer.Path = this.browseMidiDialog.FileName;
			}
		}

		/// <summary>
		/// The first combo entry is a string ("All Stanzas") and every other entry is a Stanza.
		/// That difference in item type decides whether scripture and flags are edited for the
		/// whole hymn or for one stanza.
		/// </summary>
		private void comboStanzas_SelectedIndexChanged(object sender, EventArgs e)
		{
			object selectedItem = this.comboStanzas.SelectedItem;
			if (selectedItem is string)
			{
				// Filling the scripture box raises textScripture_TextChanged. In this branch the
				// combo item is a string, so that handler writes the same lines back to the hymn.
				this.textScripture.Lines = this.selectedHymn.scripture;
				this.btnScripture.Text = "Scripture for All Stanzas:";
				this.checkStanzaIsDoxological.Enabled = false;
				this.checkStanzaIsDoxological.Checked = false;
				this.checkRefrain.Enabled = false;
				this.checkRefrain.Checked = false;
				return;
			}
			if (selectedItem is Stanza)
			{
				Stanza stanza = (Stanza)selectedItem;
				this.textScripture.Lines = stanza.scripture;
				this.btnScripture.Text = string.Format("Scripture for {0}:", stanza);
				this.checkStanzaIsDoxological.Enabled = true;
				// Setting Checked raises the checkbox handlers, which write the same value back to
				// this stanza because it is the selected combo item.
				this.checkStanzaIsDoxological.Checked = stanza.isDoxological;
				this.checkRefrain.Enabled = true;
				this.checkRefrain.Checked = stanza.isRefrain;
				return;
			}
			// Reached when the selected item is neither the string entry nor a Stanza, for example
			// when nothing is selected. Scripture and both flags then return to a neutral,
			// disabled state.
			this.textScripture.Text = "";
			this.btnScripture.Text = "Scripture:";
			this.checkStanzaIsDoxological.Enabled = false;
			this.checkStanzaIsDoxological.Checked = false;
			this.checkRefrain.Enabled = false;
			this.checkRefrain.Checked = false;
		}

		private void textHymnName_TextChanged(object sender, EventArgs e)
		{
			// The name goes straight into the record with every keystroke, and it is persisted on
			// the next SaveHymn.
			this.selectedHymn.name = this.textHymnName.Text;
		}

		private void authorsView_AuthorsChanged(object sender, EventArgs e)
		{
			// Both views hold their own collections, and each change event copies the whole
			// collection into the hymn.
			this.selectedHymn.SetAuthors(this.authorsView.AuthorCollection);
		}

		private void copyrightsView_CopyrightsChanged(object sender, EventArgs e)
		{
			this.selectedHymn.SetCopyrights(this.copyrightsView.CopyrightCollection);
		}

		private void btnEditTunes_Click(object sender, EventArgs e)
		{
			// The tune combo is not relisted here. RelistTunes runs only from the constructor and
			// from TunesUpdated.
			using (TunesDialog tunesDialog = new TunesDialog(this.preferences.Hymnals.User.Tunes))
			{
				tunesDialog.ShowDialog();
			}
		}

		/// <summary>
		/// The new stanza is appended to the combo as well, so the combo order stays in step with
		/// the stanza box.
		/// </summary>
		private void btnAddStanza_Click(object sender, EventArgs e)
		{
			Stanza item = this.stanzaBox.AddStanza(true);
			this.comboStanzas.Items.Add(item);
		}

		private void btnDeleteStanza_Click(object sender, EventArgs e)
		{
			// The stanza is removed from the combo before it is removed from the box. The button
			// is enabled only while the stanza box has an editor selected, as set in
			// stanzaBox_SelectedEditorChanged.
			Stanza selectedStanza = this.stanzaBox.SelectedStanza;
			this.comboStanzas.Items.Remove(selectedStanza);
			this.stanzaBox.RemoveStanza(selectedStanza);
		}

		private void btnHymnMelodyNewImage_Click(object sender, EventArgs e)
		{
			// A null result means one of the dialogs was cancelled or the file was rejected, so
			// the hymn's current melody image is kept.
			MusicSliceCollection newMusicSliceCollection = this.GetNewMusicSliceCollection();
			if (newMusicSliceCollection != null)
			{
				this.selectedHymn.MelodySliceCollection = newMusicSliceCollection;
				this.musicViewHymnMelody.ReloadHymn();
			}
		}

		/// <summary>
		/// The dialog is given the hymn's current slice collection and may change it in place. The
		/// collection is assigned back afterwards so the hymn stores it and the view reloads it.
		/// Cancelling skips the reassignment.
		/// </summary>
		private void btnHymnMelodyStanzas_Click(object sender, EventArgs e)
		{
			MusicSliceCollection musicSlices = this.selectedHymn.MelodySliceCollection;
			using (MusicStanzaDialog musicStanzaDialog = new MusicStanzaDialog(this.selectedHymn, musicSlices))
			{
				if (musicStanzaDialog.ShowDialog() == DialogResult.Cancel)
				{
					return;
				}
			}
			// Reached only when the dialog closed with a result other than Cancel.
			this.selectedHymn.MelodySliceCollection = musicSlices;
			this.musicViewHymnMelody.ReloadHymn();
		}

		private void btnHymnSettingNewImage_Click(object sender, EventArgs e)
		{
			// Mirrors the melody version, but writes to the setting slices and reloads the setting
			// view.
			MusicSliceCollection newMusicSliceCollection = this.GetNewMusicSliceCollection();
			if (newMusicSliceCollection != null)
			{
				this.selectedHymn.SettingSliceCollection = newMusicSliceCollection;
				this.musicViewHymnSetting.ReloadHymn();
			}
		}

		/// <summary>
		/// Mirrors btnHymnMelodyStanzas_Click for the setting slices and the setting view.
		/// </summary>
		private void btnHymnSettingStanzas_Click(object sender, EventArgs e)
		{
			MusicSliceCollection musicSlices = this.selectedHymn.SettingSliceCollection;
			using (MusicStanzaDialog musicStanzaDialog = new MusicStanzaDialog(this.selectedHymn, musicSlices))
			{
				if (musicStanzaDialog.ShowDialog() == DialogResult.Cancel)
				{
					return;
				}
			}
			this.selectedHymn.SettingSliceCollection = musicSlices;
			this.musicViewHymnSetting.ReloadHymn();
		}

		/// <summary>
		/// Keeps reprompting for a file only when access is denied. Cancelling any of the three
		/// dialogs returns null, so the caller leaves the existing image unchanged.
		/// </summary>
		private MusicSliceCollection GetNewMusicSliceCollection()
		{
			while (true)
			{
				try
				{
					if (this.BrowseImageDialog.ShowDialog() != DialogResult.OK)
					{
						break;
					}
					// This bitmap is passed to the slicing dialog and is not disposed in this
					// method.
					Bitmap bitmap = new Bitmap(this.BrowseImageDialog.FileName);
					using (MusicSliceDialog musicSliceDialog = new MusicSliceDialog(bitmap))
					{
						if (musicSliceDialog.ShowDialog() == DialogResult.Cancel)
						{
							break;
						}
						MusicSliceCollection musicSliceCollection = musicSliceDialog.MusicSliceCollection;
						using (MusicStanzaDialog musicStanzaDialog = new MusicStanzaDialog(this.selectedHymn, musicSliceCollection))
						{
							if (musicStanzaDialog.ShowDialog() != DialogResult.Cancel)
							{
								return musicSliceCollection;
							}
						}
					}
					// Reached when the stanza dialog is cancelled. Only an access error goes back
					// to the file dialog.
					break;
				}
				catch (UnauthorizedAccessException)
				{
					// No break follows, so the loop opens the file dialog again and lets the user
					// pick another file.
					MessageBox.Show("You do not have permission to access this file.");
				}
				catch (ArgumentException)
				{
					// The Bitmap constructor throws ArgumentException for a file it cannot read as
					// an image. The method then gives up and returns null.
					MessageBox.Show("The selected file is not a valid image.");
					break;
				}
			}
			return null;
		}

		private void checkStanzaIsDoxological_CheckedChanged(object sender, EventArgs e)
		{
			object selectedItem = this.comboStanzas.SelectedItem;
			// With "All Stanzas" selected the checkbox is disabled and unchecked, and this test
			// also keeps any write away from the hymn.
			if (selectedItem is Stanza)
			{
				Stanza stanza = (Stanza)selectedItem;
				stanza.isDoxological = this.checkStanzaIsDoxological.Checked;
			}
		}

		private void checkRefrain_CheckedChanged(object sender, EventArgs e)
		{
			object selectedItem = this.comboStanzas.SelectedItem;
			// The same rule as for the doxological flag: the refrain flag is written only to a
			// selected Stanza.
			if (selectedItem is Stanza)
			{
				Stanza stanza = (Stanza)selectedItem;
				stanza.isRefrain = this.checkRefrain.Checked;
			}
		}

		/// <summary>
		/// Relisting is needed so the combo shows the new stanza name. The previous index is
		/// restored afterwards because Clear drops the selection.
		/// </summary>
		private void btnRenameStanza_Click(object sender, EventArgs e)
		{
			object selectedItem = this.comboStanzas.SelectedItem;
			if (selectedItem is Stanza)
			{
				Stanza stanza = (Stanza)selectedItem;
				using (NameMeDialog nameMeDialog = new NameMeDialog("stanza", stanza.name))
				{
					if (nameMeDialog.ShowDialog() == DialogResult.OK)
					{
						stanza.name = nameMeDialog.Value;
						// Example: renaming the stanza at index 2 rebuilds the list and selects
						// index 2 again. That reselection raises
						// comboStanzas_SelectedIndexChanged, which reloads the stanza's scripture
						// and flags and updates the section label with the new name.
						int selectedIndex = this.comboStanzas.SelectedIndex;
						this.RelistStanzas();
						this.comboStanzas.SelectedIndex = selectedIndex;
					}
				}
			}
		}

		private void textTopics_TextChanged(object sender, EventArgs e)
		{
			// The topics box is filled while a hymn loads, so this check covers edits made while
			// no hymn is selected.
			if (this.selectedHymn != null)
			{
				this.selectedHymn.topics = this.textTopics.Lines;
			}
		}

		/// <summary>
		/// When a stanza is selected, scripture goes to that stanza. Otherwise it goes to the hymn,
		/// including the case where the combo holds "All Stanzas".
		/// </summary>
		private void textScripture_TextChanged(object sender, EventArgs e)
		{
			object selectedItem = this.comboStanzas.SelectedItem;
			if (selectedItem is Stanza)
			{
				Stanza stanza = (Stanza)selectedItem;
				stanza.scripture = this.textScripture.Lines;
				return;
			}
			if (this.selectedHymn != null)
			{
				this.selectedHymn.scripture = this.textScripture.Lines;
			}
		}

		private void comboTune_SelectedIndexChanged(object sender, EventArgs e)
		{
			// When no list entry is selected, SelectedItem is null and the hymn's tune is left
			// unchanged. This happens after RelistTunes or when typed text matches no entry.
			TuneEx tuneEx = this.comboTune.SelectedItem as TuneEx;
			if (tuneEx != null && this.selectedHymn != null)
			{
				this.selectedHymn.Tune = tuneEx.Tune;
			}
		}

		/// <summary>
		/// SelectedIndex is set to 0 in the constructor, so SelectedItem is non-null whenever a
		/// hymn is selected.
		/// </summary>
		private void comboKey_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.selectedHymn != null)
			{
				// The display string is converted back to the key signature, the reverse of the
				// conversion used when filling the combo.
				this.selectedHymn.key = Globals.StringToKeySignature(this.comboKey.SelectedItem.ToString());
			}
		}

		/// <summary>
		/// Deleting a stanza is only allowed while a stanza editor is selected in the stanza box.
		/// </summary>
		private void stanzaBox_SelectedEditorChanged(object sender, EventArgs e)
		{
			this.btnDeleteStanza.Enabled = (this.stanzaBox.Editor != null);
		}

		/// <summary>
		/// Imported data can add records to the user recordsets, so every tree is rebound.
		/// </summary>
		protected override void OnDataImported(EventArgs e)
		{
			base.OnDataImported(e);
			this.DisplayRecordsets();
		}
	}
}
