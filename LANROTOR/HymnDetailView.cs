/*
 * Shows one hymn package in a tabbed view with formatted text, rendered music, an information tree
 * and per-hymn notes. Setting HymnPackage marks every page stale and reloads only the visible one.
 * Other pages are built lazily by LoadTabPage when the tab control's Selecting event fires, and
 * isTabValid records which pages are current. The strip of text/music tabs and the Info/Notes
 * radio buttons both decide which page is selected, while the bottom strip holds zoom, MIDI
 * playback and stanza selection. Init must supply preferences before zoom, notes, statistics or
 * export are used, because each of them reads or writes preferences. Print and copy first pass a
 * lock and licence check, then queue a usage report, then build an HTML document for the chosen
 * text or music.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Text;
using System.Windows.Forms;

using RENVATRA;
using RENVATRA.Dialogs;
using RENVATRA.Dialogs.Html;

using LANROTOR.Properties;
using LANROTOR.Recordsets;
using LANROTOR.UsageServices;
using LANROTOR.UnlockServices;

namespace LANROTOR {
	/// <summary>
	/// Each page's content comes from the current package, and shared state (hymn, package,
	/// preferences, service) is kept in the fields below.
	/// </summary>
	public sealed class HymnDetailView : UserControl {
		private Panel panelTop;
		private Label labelZoom;
		private MIDIPlayer midiPlayer;
		private Panel panelZoom;
		private Panel panelMidi;
		private System.Windows.Forms.Label labelMidi;
		private OfficeRadioButton radioInfo;
		private RENVATRA.Dialogs.TabWizard tabWizard;
		private System.Windows.Forms.TabPage tabText;
		private RENVATRA.Dialogs.Html.HtmlDocumentView htmlBox;
		private Panel panelPrintText;
		private System.Windows.Forms.Button btnCopyText;
		private System.Windows.Forms.Button btnPrintText;
		private System.Windows.Forms.TabPage tabInfo;
		private System.Windows.Forms.TabPage tabNotes;
		private System.Windows.Forms.TabPage tabForum;
		private System.Windows.Forms.TabPage tabMusic;
		private MusicView musicView;
		private Panel panelPrintMusic;
		private System.Windows.Forms.Button btnCopyMusic;
		private System.Windows.Forms.Button btnPrintMusic;
		private LANROTOR.OfficeButton btnStanzas;
		private Panel panelScrollMusic;
		private Panel panelBottom;
		private CustomNumericUpDown upDownZoom;
		private TabPage tabEmpty;
		private HtmlContentEditor htmlEditorNotes;
		private OfficeRadioButton radioNotes;
		private TabPage tabCompanion;
		private TextMusicTabs textMusicTabs;
		
		private RENVATRA.Dialogs.ResultTree treeInfo;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Cached from package.Hymn when the package is set, and null whenever the package is null.
		/// </summary>
		private Hymn hymn;
		private HymnPackage package;
		private Preferences preferences;
		private System.Drawing.Font fontVerdana, fontVerdanaBold;
		/// <summary>
		/// Rebuilt on each load of the Information page. treeInfo_LinkClicked and treeInfo_DrawNode
		/// compare nodes against these references to decide what a row means.
		/// </summary>
		private CustomNode nodeTopics, nodeScripture, nodeFindMeter;
		/// <summary>
		/// Only the caller's request. DoShowPrint combines it with the licence state in
		/// preferences.
		/// </summary>
		private bool showPrint = false;
		/// <summary>
		/// Recomputed from the DPI scale in the constructor. The value here applies only before
		/// that.
		/// </summary>
		private int InfoTextHeight = 14;
		private int textSpace = 8;
		private int InfoBlockSpace = 12;
		/// <summary>
		/// When set, its own use of the hymn is skipped in the usage statistics, and suggestions
		/// come only from its location's lectionary.
		/// </summary>
		private Service service;

		/// <summary>
		/// Mirrors textMusicTabs.TextMusic and is updated through TextMusicInternal.
		/// </summary>
		private TextMusic textMusic = TextMusic.Uset;
		/// <summary>
		/// There is one flag per tab page in tabWizard, indexed as tabEmpty 0, Text 1, Music 2,
		/// Info 3, Notes 4, Forum 5, Companion 6. The array length must match the tab count.
		/// </summary>
		private bool[] isTabValid = new bool[7];
		
		public HymnDetailView() {
			InitializeComponent();
			treeInfo.BorderStyle = BorderStyle.None;

			// Row height and block spacing follow the DPI scale. For example, at a 1.5 height
			// factor InfoTextHeight becomes 21.
			InfoTextHeight = (int)(14.0f*RENVATRA.Utilities.AutoScaleFactor.Height);
			InfoBlockSpace = (int)(12.0f*RENVATRA.Utilities.AutoScaleFactor.Height);
			// Replaces the Text value that the designer gave the tabs.
			textMusicTabs.TextMusic = LANROTOR.Recordsets.TextMusic.Uset;
			tabWizard.SelectedTab = tabText;

			// Used only by treeInfo_DrawNode: bold for top-level headings, and regular for
			// children of nodeScripture. This control owns both and disposes them.
			this.fontVerdana = new Font("Verdana", 7.5f);
			this.fontVerdanaBold = new Font(this.fontVerdana, FontStyle.Bold);
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Creates the child controls and hooks up every event handler in this class. Layout stays
		/// suspended until all properties are set.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HymnDetailView));
			this.panelTop = new System.Windows.Forms.Panel();
			this.radioNotes = new LANROTOR.OfficeRadioButton();
			this.radioInfo = new LANROTOR.OfficeRadioButton();
			this.textMusicTabs = new TextMusicTabs();
			this.panelMidi = new System.Windows.Forms.Panel();
			this.labelMidi = new System.Windows.Forms.Label();
			this.midiPlayer = new MIDIPlayer();
			this.panelZoom = new System.Windows.Forms.Panel();
			this.upDownZoom = new LANROTOR.CustomNumericUpDown();
			this.labelZoom = new System.Windows.Forms.Label();
			this.panelBottom = new System.Windows.Forms.Panel();
			this.btnStanzas = new LANROTOR.OfficeButton();
			this.tabWizard = new RENVATRA.Dialogs.TabWizard();
			this.tabEmpty = new System.Windows.Forms.TabPage();
			this.tabText = new System.Windows.Forms.TabPage();
			this.htmlBox = new RENVATRA.Dialogs.Html.HtmlDocumentView();
			this.panelPrintText = new System.Windows.Forms.Panel();
			this.btnCopyText = new System.Windows.Forms.Button();
			this.btnPrintText = new System.Windows.Forms.Button();
			this.tabMusic = new System.Windows.Forms.TabPage();
			this.panelScrollMusic = new System.Windows.Forms.Panel();
			this.musicView = new LANROTOR.MusicView();
			this.panelPrintMusic = new System.Windows.Forms.Panel();
			this.btnCopyMusic = new System.Windows.Forms.Button();
			this.btnPrintMusic = new System.Windows.Forms.Button();
			this.tabInfo = new System.Windows.Forms.TabPage();
			this.treeInfo = new RENVATRA.Dialogs.ResultTree();
			this.tabNotes = new System.Windows.Forms.TabPage();
			this.htmlEditorNotes = new LANROTOR.HtmlContentEditor();
			this.tabForum = new System.Windows.Forms.TabPage();
			this.tabCompanion = new System.Windows.Forms.TabPage();
			this.panelTop.SuspendLayout();
			this.panelMidi.SuspendLayout();
			this.panelZoom.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.upDownZoom)).BeginInit();
			this.panelBottom.SuspendLayout();
			this.tabWizard.SuspendLayout();
			this.tabText.SuspendLayout();
			this.panelPrintText.SuspendLayout();
			this.tabMusic.SuspendLayout();
			this.panelScrollMusic.SuspendLayout();
			this.panelPrintMusic.SuspendLayout();
			this.tabInfo.SuspendLayout();
			this.tabNotes.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.radioNotes);
			this.panelTop.Controls.Add(this.radioInfo);
			this.panelTop.Controls.Add(this.textMusicTabs);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Padding = new System.Windows.Forms.Padding(2, 0, 4, 0);
			this.panelTop.Size = new System.Drawing.Size(694, 28);
			this.panelTop.TabIndex = 12;
			// 
			// radioNotes
			// 
			this.radioNotes.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioNotes.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
			this.radioNotes.Dock = System.Windows.Forms.DockStyle.Left;
			this.radioNotes.EnableSuperselection = true;
			this.radioNotes.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.radioNotes.Image = ((System.Drawing.Image)(resources.GetObject("radioNotes.Image")));
			this.radioNotes.ImageDown = null;
			this.radioNotes.ImageOver = null;
			this.radioNotes.Location = new System.Drawing.Point(346, 0);
			this.radioNotes.Name = "radioNotes";
			this.radioNotes.Size = new System.Drawing.Size(72, 28);
			this.radioNotes.Superselect = false;
			this.radioNotes.SuperselectColor = System.Drawing.Color.Blue;
			this.radioNotes.TabIndex = 2;
			this.radioNotes.Text = "Notes";
			this.radioNotes.UseVisualStyleBackColor = false;
			this.radioNotes.CheckedChanged += new System.EventHandler(this.RadioCheckedChanged);
			// 
			// radioInfo
			// 
			this.radioInfo.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
			this.radioInfo.Dock = System.Windows.Forms.DockStyle.Left;
			this.radioInfo.EnableSuperselection = true;
			this.radioInfo.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.radioInfo.Image = ((System.Drawing.Image)(resources.GetObject("radioInfo.Image")));
			this.radioInfo.ImageDown = null;
			this.radioInfo.ImageOver = null;
			this.radioInfo.Location = new System.Drawing.Point(288, 0);
			this.radioInfo.Name = "radioInfo";
			this.radioInfo.Size = new System.Drawing.Size(58, 28);
			this.radioInfo.Superselect = false;
			this.radioInfo.SuperselectColor = System.Drawing.Color.Blue;
			this.radioInfo.TabIndex = 1;
			this.radioInfo.Text = "Info";
			this.radioInfo.UseVisualStyleBackColor = false;
			this.radioInfo.CheckedChanged += new System.EventHandler(this.RadioCheckedChanged);
			// 
			// textMusicTabs
			// 
			this.textMusicTabs.ChangeTabOnEnable = false;
			this.textMusicTabs.Dock = System.Windows.Forms.DockStyle.Left;
			this.textMusicTabs.Location = new System.Drawing.Point(2, 0);
			this.textMusicTabs.MelodyEnabled = false;
			this.textMusicTabs.MelodyVisible = true;
			this.textMusicTabs.Name = "textMusicTabs";
			this.textMusicTabs.SelectedTab = LANROTOR.UsageServices.UsedTextMusic.Text;
			this.textMusicTabs.SettingEnabled = false;
			this.textMusicTabs.SettingVisible = true;
			this.textMusicTabs.Size = new System.Drawing.Size(286, 28);
			this.textMusicTabs.TabIndex = 0;
			this.textMusicTabs.TextEnabled = true;
			this.textMusicTabs.TextMusic = LANROTOR.Recordsets.TextMusic.Text;
			this.textMusicTabs.TextVisible = true;
			this.textMusicTabs.TitleVisible = true;
			this.textMusicTabs.UseTextMusic = true;
			this.textMusicTabs.SelectedTabChanged += new System.EventHandler(this.textMusicTabs_SelectedTabChanged);
			this.textMusicTabs.TextMusicChanged += new System.EventHandler(this.textMusicTabs_TextMusicChanged);
			// 
			// panelMidi
			// 
			this.panelMidi.Controls.Add(this.labelMidi);
			this.panelMidi.Controls.Add(this.midiPlayer);
			this.panelMidi.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelMidi.Location = new System.Drawing.Point(472, 0);
			this.panelMidi.Name = "panelMidi";
			this.panelMidi.Size = new System.Drawing.Size(112, 24);
			this.panelMidi.TabIndex = 1;
			// 
			// labelMidi
			// 
			this.labelMidi.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelMidi.ForeColor = System.Drawing.Color.Gray;
			this.labelMidi.Location = new System.Drawing.Point(12, 6);
			this.labelMidi.Name = "labelMidi";
			this.labelMidi.Size = new System.Drawing.Size(44, 16);
			this.labelMidi.TabIndex = 1;
			this.labelMidi.Text = "Listen!";
			this.labelMidi.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// midiPlayer
			// 
			this.midiPlayer.Enabled = false;
			this.midiPlayer.Location = new System.Drawing.Point(61, 0);
			this.midiPlayer.Name = "midiPlayer";
			this.midiPlayer.Path = null;
			this.midiPlayer.Size = new System.Drawing.Size(48, 24);
			this.midiPlayer.TabIndex = 0;
			this.midiPlayer.EnabledChanged += new System.EventHandler(this.midiPlayer_EnabledChanged);
			// 
			// panelZoom
			// 
			this.panelZoom.Controls.Add(this.upDownZoom);
			this.panelZoom.Controls.Add(this.labelZoom);
			this.panelZoom.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelZoom.Location = new System.Drawing.Point(584, 0);
			this.panelZoom.Name = "panelZoom";
			this.panelZoom.Size = new System.Drawing.Size(110, 24);
			this.panelZoom.TabIndex = 2;
			// 
			// upDownZoom
			// 
			this.upDownZoom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.upDownZoom.Location = new System.Drawing.Point(56, 2);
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
			this.upDownZoom.TabIndex = 1;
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
			this.labelZoom.AutoSize = true;
			this.labelZoom.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelZoom.Location = new System.Drawing.Point(15, 5);
			this.labelZoom.Name = "labelZoom";
			this.labelZoom.Size = new System.Drawing.Size(41, 12);
			this.labelZoom.TabIndex = 0;
			this.labelZoom.Text = "Zoom:";
			this.labelZoom.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// panelBottom
			// 
			this.panelBottom.Controls.Add(this.btnStanzas);
			this.panelBottom.Controls.Add(this.panelMidi);
			this.panelBottom.Controls.Add(this.panelZoom);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Location = new System.Drawing.Point(0, 378);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(694, 24);
			this.panelBottom.TabIndex = 1;
			// 
			// btnStanzas
			// 
			this.btnStanzas.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnStanzas.EnableSuperselection = false;
			this.btnStanzas.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnStanzas.Image = null;
			this.btnStanzas.ImageDown = null;
			this.btnStanzas.ImageOver = null;
			this.btnStanzas.Location = new System.Drawing.Point(342, 0);
			this.btnStanzas.Name = "btnStanzas";
			this.btnStanzas.Size = new System.Drawing.Size(130, 24);
			this.btnStanzas.Superselect = false;
			this.btnStanzas.SuperselectColor = System.Drawing.Color.Blue;
			this.btnStanzas.TabIndex = 0;
			this.btnStanzas.Text = "Change Stanzas...";
			this.btnStanzas.Click += new System.EventHandler(this.btnStanzas_Click);
			// 
			// tabWizard
			// 
			this.tabWizard.Controls.Add(this.tabEmpty);
			this.tabWizard.Controls.Add(this.tabText);
			this.tabWizard.Controls.Add(this.tabMusic);
			this.tabWizard.Controls.Add(this.tabInfo);
			this.tabWizard.Controls.Add(this.tabNotes);
			this.tabWizard.Controls.Add(this.tabForum);
			this.tabWizard.Controls.Add(this.tabCompanion);
			this.tabWizard.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabWizard.Location = new System.Drawing.Point(0, 28);
			this.tabWizard.Multiline = true;
			this.tabWizard.Name = "tabWizard";
			this.tabWizard.Padding = new System.Drawing.Point(0, 0);
			this.tabWizard.SelectedIndex = 0;
			this.tabWizard.Size = new System.Drawing.Size(694, 350);
			this.tabWizard.TabIndex = 0;
			this.tabWizard.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabWizard_Selecting);
			// 
			// tabEmpty
			// 
			this.tabEmpty.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
			this.tabEmpty.Location = new System.Drawing.Point(4, 22);
			this.tabEmpty.Name = "tabEmpty";
			this.tabEmpty.Size = new System.Drawing.Size(686, 324);
			this.tabEmpty.TabIndex = 5;
			this.tabEmpty.Text = "Empty";
			// 
			// tabText
			// 
			this.tabText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
			this.tabText.Controls.Add(this.htmlBox);
			this.tabText.Controls.Add(this.panelPrintText);
			this.tabText.Location = new System.Drawing.Point(4, 22);
			this.tabText.Name = "tabText";
			this.tabText.Size = new System.Drawing.Size(686, 324);
			this.tabText.TabIndex = 1;
			this.tabText.Text = "Text";
			// 
			// htmlBox
			// 
			this.htmlBox.AutoScroll = true;
			this.htmlBox.BackColor = System.Drawing.SystemColors.Window;
			this.htmlBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.htmlBox.DisableTextSelection = true;
			this.htmlBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.htmlBox.FormatPaste = true;
			this.htmlBox.IsContentCopyrighted = false;
			this.htmlBox.Location = new System.Drawing.Point(0, 0);
			this.htmlBox.Name = "htmlBox";
			this.htmlBox.PageLayout = false;
			this.htmlBox.PageWidth = 8F;
			this.htmlBox.ReadOnly = true;
			this.htmlBox.Size = new System.Drawing.Size(622, 324);
			this.htmlBox.TabIndex = 0;
			this.htmlBox.TextPadding = 6;
			this.htmlBox.Zoom = 100;
			// 
			// panelPrintText
			// 
			this.panelPrintText.Controls.Add(this.btnCopyText);
			this.panelPrintText.Controls.Add(this.btnPrintText);
			this.panelPrintText.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelPrintText.Enabled = false;
			this.panelPrintText.Location = new System.Drawing.Point(622, 0);
			this.panelPrintText.Name = "panelPrintText";
			this.panelPrintText.Size = new System.Drawing.Size(64, 324);
			this.panelPrintText.TabIndex = 1;
			this.panelPrintText.Visible = false;
			// 
			// btnCopyText
			// 
			this.btnCopyText.Image = global::LANROTOR.Properties.Resources.clipboard;
			this.btnCopyText.Location = new System.Drawing.Point(8, 62);
			this.btnCopyText.Name = "btnCopyText";
			this.btnCopyText.Size = new System.Drawing.Size(56, 56);
			this.btnCopyText.TabIndex = 1;
			this.btnCopyText.UseVisualStyleBackColor = true;
			this.btnCopyText.Click += new System.EventHandler(this.btnCopyText_Click);
			// 
			// btnPrintText
			// 
			this.btnPrintText.Image = global::LANROTOR.Properties.Resources.print;
			this.btnPrintText.Location = new System.Drawing.Point(8, 0);
			this.btnPrintText.Name = "btnPrintText";
			this.btnPrintText.Size = new System.Drawing.Size(56, 56);
			this.btnPrintText.TabIndex = 0;
			this.btnPrintText.UseVisualStyleBackColor = true;
			this.btnPrintText.Click += new System.EventHandler(this.btnPrintText_Click);
			// 
			// tabMusic
			// 
			this.tabMusic.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
			this.tabMusic.Controls.Add(this.panelScrollMusic);
			this.tabMusic.Controls.Add(this.panelPrintMusic);
			this.tabMusic.Location = new System.Drawing.Point(4, 22);
			this.tabMusic.Name = "tabMusic";
			this.tabMusic.Size = new System.Drawing.Size(686, 324);
			this.tabMusic.TabIndex = 4;
			this.tabMusic.Text = "Music";
			// 
			// panelScrollMusic
			// 
			this.panelScrollMusic.AutoScroll = true;
			this.panelScrollMusic.BackColor = System.Drawing.Color.White;
			this.panelScrollMusic.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelScrollMusic.Controls.Add(this.musicView);
			this.panelScrollMusic.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelScrollMusic.Location = new System.Drawing.Point(0, 0);
			this.panelScrollMusic.Name = "panelScrollMusic";
			this.panelScrollMusic.Size = new System.Drawing.Size(622, 324);
			this.panelScrollMusic.TabIndex = 0;
			// 
			// musicView
			// 
			this.musicView.AllowDrop = true;
			this.musicView.AllowSelection = false;
			this.musicView.BackColor = System.Drawing.Color.White;
			this.musicView.IsContentCopyrighted = false;
			this.musicView.Location = new System.Drawing.Point(0, 0);
			this.musicView.Name = "musicView";
			this.musicView.Size = new System.Drawing.Size(18, 18);
			this.musicView.TabIndex = 0;
			this.musicView.Zoom = 100;
			// 
			// panelPrintMusic
			// 
			this.panelPrintMusic.Controls.Add(this.btnCopyMusic);
			this.panelPrintMusic.Controls.Add(this.btnPrintMusic);
			this.panelPrintMusic.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelPrintMusic.Enabled = false;
			this.panelPrintMusic.Location = new System.Drawing.Point(622, 0);
			this.panelPrintMusic.Name = "panelPrintMusic";
			this.panelPrintMusic.Size = new System.Drawing.Size(64, 324);
			this.panelPrintMusic.TabIndex = 1;
			this.panelPrintMusic.Visible = false;
			// 
			// btnCopyMusic
			// 
			this.btnCopyMusic.Image = global::LANROTOR.Properties.Resources.clipboard;
			this.btnCopyMusic.Location = new System.Drawing.Point(8, 62);
			this.btnCopyMusic.Name = "btnCopyMusic";
			this.btnCopyMusic.Size = new System.Drawing.Size(56, 56);
			this.btnCopyMusic.TabIndex = 1;
			this.btnCopyMusic.UseVisualStyleBackColor = true;
			this.btnCopyMusic.Click += new System.EventHandler(this.btnCopyMusic_Click);
			// 
			// btnPrintMusic
			// 
			this.btnPrintMusic.Image = global::LANROTOR.Properties.Resources.print;
			this.btnPrintMusic.Location = new System.Drawing.Point(8, 0);
			this.btnPrintMusic.Name = "btnPrintMusic";
			this.btnPrintMusic.Size = new System.Drawing.Size(56, 56);
			this.btnPrintMusic.TabIndex = 0;
			this.btnPrintMusic.UseVisualStyleBackColor = true;
			this.btnPrintMusic.Click += new System.EventHandler(this.btnPrintMusic_Click);
			// 
			// tabInfo
			// 
			this.tabInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
			this.tabInfo.Controls.Add(this.treeInfo);
			this.tabInfo.Location = new System.Drawing.Point(4, 22);
			this.tabInfo.Name = "tabInfo";
			this.tabInfo.Size = new System.Drawing.Size(686, 324);
			this.tabInfo.TabIndex = 0;
			this.tabInfo.Text = "Information";
			// 
			// treeInfo
			// 
			this.treeInfo.AllowReorder = false;
			this.treeInfo.AllowSelectionOfInvisibleNodes = false;
			this.treeInfo.AutoScroll = true;
			this.treeInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
			this.treeInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.treeInfo.CanNodesHaveChildren = true;
			this.treeInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeInfo.Drawing = RENVATRA.Dialogs.CustomDrawing.Custom;
			this.treeInfo.EnableDrag = false;
			this.treeInfo.EntireNodeChecks = false;
			this.treeInfo.EntireNodeDrags = false;
			this.treeInfo.HandlesAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Center;
			this.treeInfo.ItemHeight = 16;
			this.treeInfo.ItemIndent = 0;
			this.treeInfo.LabelEdit = false;
			this.treeInfo.Location = new System.Drawing.Point(0, 0);
			this.treeInfo.Margin = new System.Windows.Forms.Padding(0);
			this.treeInfo.Name = "treeInfo";
			this.treeInfo.NoNodesText = "No results were found.";
			this.treeInfo.OwnerDraw = true;
			this.treeInfo.ScrollOnSelection = false;
			this.treeInfo.ShowButtons = true;
			this.treeInfo.ShowHandles = RENVATRA.Dialogs.YesNoAuto.Auto;
			this.treeInfo.ShowHorizontalScrollbar = true;
			this.treeInfo.ShowNoNodesText = false;
			this.treeInfo.Size = new System.Drawing.Size(686, 324);
			this.treeInfo.TabIndex = 0;
			this.treeInfo.TextAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Center;
			this.treeInfo.Toggle = RENVATRA.Dialogs.NodeToggleAgent.Node;
			this.treeInfo.LinkClicked += new RENVATRA.Dialogs.CustomTreeViewEventHandler(this.treeInfo_LinkClicked);
			this.treeInfo.DrawNode += new RENVATRA.Dialogs.DrawNodeEventHandler2(this.treeInfo_DrawNode);
			this.treeInfo.BeforeHighlight += new RENVATRA.Dialogs.CustomTreeViewCancelEventHandler(this.treeInfo_BeforeHighlight);
			this.treeInfo.BeforeSelect += new RENVATRA.Dialogs.CustomTreeViewCancelEventHandler(this.treeInfo_BeforeSelect);
			// 
			// tabNotes
			// 
			this.tabNotes.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
			this.tabNotes.Controls.Add(this.htmlEditorNotes);
			this.tabNotes.Location = new System.Drawing.Point(4, 22);
			this.tabNotes.Name = "tabNotes";
			this.tabNotes.Size = new System.Drawing.Size(686, 324);
			this.tabNotes.TabIndex = 2;
			this.tabNotes.Text = "Notes";
			// 
			// htmlEditorNotes
			// 
			this.htmlEditorNotes.AllowSelection = true;
			this.htmlEditorNotes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.htmlEditorNotes.HighContrastImagesOnly = true;
			this.htmlEditorNotes.IndentButtons = false;
			this.htmlEditorNotes.IsContentCopyrighted = false;
			this.htmlEditorNotes.Location = new System.Drawing.Point(0, 0);
			this.htmlEditorNotes.Name = "htmlEditorNotes";
			this.htmlEditorNotes.PageLayout = false;
			this.htmlEditorNotes.PageWidth = 8F;
			this.htmlEditorNotes.ReadOnly = false;
			this.htmlEditorNotes.ResponsoryButtons = false;
			this.htmlEditorNotes.ShowToolbuttons = true;
			this.htmlEditorNotes.Size = new System.Drawing.Size(686, 324);
			this.htmlEditorNotes.TabIndex = 0;
			this.htmlEditorNotes.TextOnly = true;
			this.htmlEditorNotes.ContentChanged += new System.EventHandler(this.htmlEditorNotes_ContentChanged);
			// 
			// tabForum
			// 
			this.tabForum.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
			this.tabForum.Location = new System.Drawing.Point(4, 22);
			this.tabForum.Name = "tabForum";
			this.tabForum.Size = new System.Drawing.Size(686, 324);
			this.tabForum.TabIndex = 3;
			this.tabForum.Text = "Forum";
			// 
			// tabCompanion
			// 
			this.tabCompanion.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
			this.tabCompanion.Location = new System.Drawing.Point(4, 22);
			this.tabCompanion.Name = "tabCompanion";
			this.tabCompanion.Padding = new System.Windows.Forms.Padding(3);
			this.tabCompanion.Size = new System.Drawing.Size(686, 324);
			this.tabCompanion.TabIndex = 6;
			this.tabCompanion.Text = "Companion";
			// 
			// HymnDetailView
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
			this.Controls.Add(this.tabWizard);
			this.Controls.Add(this.panelBottom);
			this.Controls.Add(this.panelTop);
			this.Name = "HymnDetailView";
			this.Size = new System.Drawing.Size(694, 402);
			this.panelTop.ResumeLayout(false);
			this.panelMidi.ResumeLayout(false);
			this.panelZoom.ResumeLayout(false);
			this.panelZoom.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.upDownZoom)).EndInit();
			this.panelBottom.ResumeLayout(false);
			this.tabWizard.ResumeLayout(false);
			this.tabText.ResumeLayout(false);
			this.panelPrintText.ResumeLayout(false);
			this.tabMusic.ResumeLayout(false);
			this.panelScrollMusic.ResumeLayout(false);
			this.panelPrintMusic.ResumeLayout(false);
			this.tabInfo.ResumeLayout(false);
			this.tabNotes.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		protected override void Dispose(bool disposing) {
			if(disposing) {
				// Notes are saved here one last time because ContentChanged may not fire for the
				// final edit before the control goes away. The hymn and the preferences must both
				// still be set.
				if(this.hymn != null && this.preferences != null && this.htmlEditorNotes != null && this.isTabValid[4]) {
					// Comments may be absent, and in that case nothing is saved.
					Comments comments = this.preferences.Comments;
					if(comments != null) {
						comments.SetHymnComments(hymn, this.htmlEditorNotes.Html);
					}
				}
				// The bold font is built from fontVerdana, so it is disposed first and its base
				// font after it.
				if(this.fontVerdanaBold != null) {
					this.fontVerdanaBold.Dispose();
					this.fontVerdanaBold = null;
				}
				if(this.fontVerdana != null) {
					this.fontVerdana.Dispose();
					this.fontVerdana = null;
				}
				if(this.components != null) {
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region public methods
		
		/// <summary>
		/// Needed before zoom, notes, statistics or export work, since all of them use these
		/// preferences.
		/// </summary>
		public void Init(Preferences preferences) {
			this.preferences = preferences;

			// Setting Value raises upDownZoom_ValueChanged, which writes preferences.Zoom. For
			// that reason, preferences must be assigned before this line.
			this.upDownZoom.Value = this.preferences.Zoom;
			// From here on, zoom and stanza-number changes made elsewhere reach this view.
			this.preferences.PreferenceChanged += new PreferenceChangedEventHandler(preferences_PreferenceChanged);
			// The print panels can only be decided once the licence state in preferences is known.
			DoShowPrint();
		}
		#endregion
		#region public events

		/// <summary>
		/// Raised when the meter link row on the Information page is clicked.
		/// </summary>
		public event System.EventHandler FindOtherTunesClicked;

		/// <summary>
		/// Raised for a topic link, and its arguments carry the topic's text.
		/// </summary>
		public event FindTopicEventHandle FindTopicLinkClicked;

		public event System.EventHandler TextMusicChanged;
		/// <summary>
		/// Called only from TextMusicInternal, and only while UseTextMusic is on.
		/// </summary>
		protected void OnTextMusicChanged(System.EventArgs e) {
			if(this.TextMusicChanged != null) {
				this.TextMusicChanged(this, e);
			}
		}
		#endregion
		#region public properties
		
		[ReadOnly(false)]
		[Browsable(false)]
		public HymnPackage HymnPackage {
			get { return this.package; }
			set {
				// The comparison is by reference, so assigning the same package again reloads
				// nothing.
				if(this.package != value) {

					// Every tab is marked stale so that each page reloads from the new package the
					// next time it is selected. Only the currently selected page is loaded right
					// away, further below.
					isTabValid[0] = false;
					isTabValid[1] = false;
					isTabValid[2] = false;
					isTabValid[3] = false;
					isTabValid[4] = false;
					isTabValid[5] = false;
					isTabValid[6] = false;

					// This is superseded by the Visible assignments just below. It only has an
					// effect if setting package first would otherwise be observed while still
					// visible.
					this.Visible = DesignMode || value != null;

					this.package = value;

					if(value == null) {
						Visible = DesignMode;
						this.panelPrintMusic.Enabled = false;
						this.panelPrintText.Enabled = false;
						this.hymn = null;
					}
					else {
						Visible = true;
						this.panelPrintMusic.Enabled = true;
						this.panelPrintText.Enabled = true;
						this.hymn = value.Hymn;
						// The melody and setting tabs are enabled only when the hymn has that kind
						// of music.
						this.textMusicTabs.MelodyEnabled = hymn.HasMelody;
						this.textMusicTabs.SettingEnabled = hymn.HasSetting;
						// The player's EnabledChanged handler recolours the "Listen!" label.
						this.midiPlayer.Path = hymn.GetMidiPath();
					}

					// Selecting does not fire for a page that is already shown, so the visible
					// page has to be reloaded here by hand.
					LoadTabPage(this.tabWizard.SelectedIndex);
				}
			}
		}

		/// <summary>
		/// Passes straight through to the tabs. It also gates both the TextMusic setter and the
		/// TextMusicChanged event.
		/// </summary>
		public bool UseTextMusic {
			get {
				return this.textMusicTabs.UseTextMusic;
			}
			set {
				this.textMusicTabs.UseTextMusic = value;
			}
		}

		[Browsable(false), ReadOnly(true)]
		public TextMusic TextMusic {
			get {
				return this.textMusic;
			}
			set {
				// When UseTextMusic is off, the value is ignored completely and neither the field
				// nor the tabs change.
				if(this.UseTextMusic) {
					// This is assigned before the tabs, so TextMusicInternal finds the value
					// already stored when the tabs report it back, and the event is raised at most
					// once.
					this.TextMusicInternal = value;
					this.textMusicTabs.TextMusic = value;
				}
			}
		}

		/// <summary>
		/// The Information page is not marked stale here, so a new service affects statistics and
		/// suggestions only once that page is rebuilt after the next package change.
		/// </summary>
		public void SetService(Service service) {
			this.service = service;
		}

		#endregion

		#region private methods
		
		/// <summary>
		/// Shared by both radios and raised for unchecking as well. Switching the tabs to
		/// Information raises textMusicTabs_SelectedTabChanged, which leaves the radios and the
		/// selected page alone for that value.
		/// </summary>
		private void RadioCheckedChanged(object sender, System.EventArgs e) {
			if(this.radioInfo.Checked) {
				this.tabWizard.SelectedTab = this.tabInfo;
				this.panelZoom.Visible = false;
				this.textMusicTabs.SelectedTab = UsedTextMusic.Information;
			}
			else if(this.radioNotes.Checked) {
				this.tabWizard.SelectedTab = this.tabNotes;
				this.panelZoom.Visible = false;
				this.textMusicTabs.SelectedTab = UsedTextMusic.Information;
			}
		}

		/// <summary>
		/// Selecting fires before the page becomes visible, so the content is ready when it is
		/// shown.
		/// </summary>
		private void tabWizard_Selecting(object sender, TabControlCancelEventArgs e) {
			this.LoadTabPage(e.TabPageIndex);
		}

		/// <summary>
		/// The index must lie between 0 and 6. Pages 0, 5 and 6 load nothing here, but they are
		/// still marked valid.
		/// </summary>
		private void LoadTabPage(int index) {
			// A page is built once per package. The flag is set before loading, so a page that
			// throws partway is not retried until the package changes.
			if(!this.isTabValid[index]) {
				this.isTabValid[index] = true;
				try {
					Cursor.Current = Cursors.WaitCursor;
					switch(index) {
						case 1:
							if(this.package != null) {
								this.htmlBox.Enabled = true;
								// Only the stanzas in the package's mask are included.
								// btnStanzas_Click rebuilds this when the mask changes.
								this.htmlBox.Html = this.hymn.GetHtml(this.package.StanzaMask);
								this.htmlBox.IsContentCopyrighted = this.package.IsCopyrighted(UsedTextMusic.Text);
							}
							else {
								this.htmlBox.Html = "";
								this.htmlBox.Enabled = false;
								this.htmlBox.IsContentCopyrighted = false;
							}
							break;
						case 2:
							if(this.package != null) {
								// This draws whichever music variant the tabs currently show.
								this.musicView.DisplayHymn(this.hymn, this.textMusicTabs.SelectedTab, this.package.StanzaMask);
								this.musicView.IsContentCopyrighted = this.package.IsCopyrighted(this.textMusicTabs.SelectedTab);
							}
							else {
								this.musicView.DisplayHymn(null, this.textMusicTabs.SelectedTab);
								this.musicView.IsContentCopyrighted = false;
							}
							break;
						case 3:
							this.LoadInformationTab();
							break;
						case 4:
							if(this.package != null) {
								this.htmlEditorNotes.Enabled = true;
								// Notes are kept in preferences and keyed by hymn.
								// htmlEditorNotes_ContentChanged writes each edit back.
								this.htmlEditorNotes.Html = this.preferences.Comments.GetHymnComments(hymn);
							}
							else {
								this.htmlEditorNotes.Enabled = false;
							}
							break;
						case 5:
							break;
						case 6:
							break;

					}

				}
				finally {
					Cursor.Current = Cursors.Default;
				}
			}
		}
		private void LoadInformationTab() {
			CustomNodeCollection nodes = new CustomNodeCollection();
			if(this.package == null) {
				this.treeInfo.Visible = false;
				return;
			}
			this.treeInfo.Visible = true;

			string authorText = this.hymn.GetAuthors().ToString(this.package.StanzaMask);
			string copyrightText = HtmlParser.HtmlToUnicode(this.hymn.GetCopyrights().GetHtml(this.package.StanzaMask, null, true));
			Tune tune = hymn.Tune;

			CustomNode node = nodes.Append("Author/Composer:");
			foreach(string text in authorText.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)) {
				node.Nodes.Append(text);
			}
			node = nodes.Append("Copyright information:");
			node.Height = 28;
			foreach(string text in copyrightText.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)) {
				node.Nodes.Append(text);
			}
			node = nodes.Append("Tune:");
			node.Height = 28;
			node.Nodes.Append("Tune:  " + tune.name);
			node.Nodes.Append("Meter:  " + tune.meter);
			node.Nodes.Append("Key:  " + this.hymn.key.ToString());
			// Created anew on each load, so the reference test in treeInfo_LinkClicked matches the
			// tree now on screen.
			this.nodeFindMeter = new LinkNode("Find all hymns that have this meter.");
			node.Nodes.Add(this.nodeFindMeter);
			this.nodeTopics = nodes.Append("Topics:");
			this.nodeTopics.Height = 28;
			foreach(string text in this.hymn.topics) {
				this.nodeTopics.Nodes.Add(new LinkNode(text));
			}
			this.nodeScripture = nodes.Append("Related scripture:");
			this.nodeScripture.Height = 28;
			foreach(string text in this.hymn.scripture) {
				// The rank suffix is stripped, so the text shown can be parsed later as a passage
				// by treeInfo_LinkClicked.
				this.nodeScripture.Nodes.Add(new LinkNode(this.RemoveRank(text)));
			}
			foreach(Stanza stanza in this.hymn.Stanzas) {
				// Each stanza is added as a plain heading row under "Related scripture", with that
				// stanza's references added after it. Its references go to nodeScripture itself,
				// so they remain links.
				CustomNode stanzaNode = this.nodeScripture.Nodes.Append(stanza);
				stanzaNode.Height = 22;
				foreach(string text in stanza.scripture) {
					this.nodeScripture.Nodes.Add(new LinkNode(this.RemoveRank(text)));
				}
			}

			node = nodes.Append("History of usage:");
			node.Height = 28;
			this.DoStats(node);

			node = nodes.Append("Suggested on:");
			node.Height = 28;

			Guid hymnID = this.hymn.id;
			// Without a current service, suggestions from every lectionary in the package are
			// listed. With a service, only the lectionary of that service's location is used.
			if(this.service == null) {
				foreach(Lectionary lectionary in Package.Lectionaries) {
					for(int i = 0; i < lectionary.Suggestions.Count; i++) {
						Suggestion suggestion = lectionary.Suggestions[i];
						if(hymnID.Equals(suggestion.hymnID)) {
							// For example, year 1 in a lectionary with SeriesLength 3 gives
							// "<holiday> (<lectionary name> B)".
							string display = suggestion.Holiday.ToString();
							display += " (" + lectionary.Name;
							if(lectionary.SeriesLength > 1) {
								// This maps the year index to a series letter: year 0 gives 'A'
								// (65), and year 2 gives 'C'. The letter is added only for
								// lectionaries with more than one series.
								display += " " + ((char)(suggestion.year + 65)).ToString();
							}
							display += ")";
							node.Nodes.Append(display);
						}
					}
				}
			}
			else {
				// Uses the same row format as the branch above, limited to one lectionary.
				Lectionary lectionary = this.service.Location.Lectionary;
				for(int i = 0; i < lectionary.Suggestions.Count; i++) {
					Suggestion suggestion = lectionary.Suggestions[i];
					if(hymnID.Equals(suggestion.hymnID)) {
						string display = suggestion.Holiday.ToString();
						display += " (" + lectionary.Name;
						if(lectionary.SeriesLength > 1) {
							display += " " + ((char)(suggestion.year + 65)).ToString();
						}
						display += ")";
						node.Nodes.Append(display);
					}
				}
			}
			this.treeInfo.Nodes = nodes;
		}

		/// <summary>
		/// Counter is a struct, so counts are raised through the array slot itself. Copying an
		/// element into a local would change only the copy.
		/// </summary>
		private struct Counter {
			public string location;
			public int count;
			public Counter(string name) {
				this.location = name;
				this.count = 0;
			}

		}

		/// <summary>
		/// Appends a most-recent-use row and per-location use counts under root. Any exception is
		/// logged, and the rows appended before it are kept.
		/// </summary>
		private void DoStats(CustomNode root) {
			try {
				Counter[] locations;
				bool isPreferencesValid;
				if(this.preferences != null) {
					isPreferencesValid = true;
					// One slot per configured location plus a final "Other" slot. For example,
					// three locations give four counters, and index 3 is "Other".
					locations = new Counter[this.preferences.Locations.Count + 1];
					int n = -1;
					foreach(Location location in this.preferences.Locations) {
						locations[++n] = new Counter(location.name);
					}
					locations[++n] = new Counter("Other");
				}
				else {
					isPreferencesValid = false;
					// Without preferences there is one unnamed counter, and every match goes into
					// it.
					locations = new Counter[] { new Counter("") };
				}


				Service mostRecentUse = null;
				DateTime statsStartDate;
				// This reads preferences even when the branch above found them null. In that case
				// the exception lands in the catch below and the history node stays empty.
				switch(this.preferences.StatisticsRange) {
					// Ranges count back from today's date, so a service dated today is always
					// inside the range.
					case (StatisticsRange.ThreeMonths): statsStartDate = DateTime.Today.AddMonths(-3); break;
					case (StatisticsRange.SixMonths): statsStartDate = DateTime.Today.AddMonths(-6); break;
					case (StatisticsRange.OneYear): statsStartDate = DateTime.Today.AddYears(-1); break;
					case (StatisticsRange.FifteenMonths): statsStartDate = DateTime.Today.AddMonths(-15); break;
					case (StatisticsRange.TwoYears): statsStartDate = DateTime.Today.AddYears(-2); break;
					case (StatisticsRange.ThreeYears): statsStartDate = DateTime.Today.AddYears(-3); break;
					case (StatisticsRange.FiveYears): statsStartDate = DateTime.Today.AddYears(-5); break;
					// Ticks 0 is DateTime.MinValue, so no service date is ever earlier than it and
					// the whole list is scanned.
					default: statsStartDate = new DateTime(0); break;
				}

				foreach(Service service in this.preferences.Services) {
					// Services are assumed to be ordered newest first: the loop stops at the first
					// service older than the range start, and the first match it finds becomes the
					// most recent use.
					if(service.date < statsStartDate) break;
					// The service this view is attached to is skipped, so planning a hymn in that
					// service does not count it as a past use.
					if(service != this.service && this.ElementsContainHymnRecursive(service.elements, this.hymn)) {
						if(mostRecentUse == null) {
							mostRecentUse = service;
						}
						if(isPreferencesValid) {
							for(int i = 0; i < locations.Length; i++) {
								// The last slot always takes the count when no earlier location
								// name matches, so a service at an unlisted location is counted
								// under "Other".
								if(i == locations.Length - 1 || locations[i].location == service.Location.name) {
									locations[i].count++;
									break;
								}
							}
						}
						else {
							locations[0].count++;
						}
					}
				}

				if(mostRecentUse != null) {
					// The date uses the current culture's short date format.
					root.Nodes.Append(string.Format("Most recent use: {0} at {1}",
						mostRecentUse.date.ToShortDateString(), mostRecentUse.Location.name));
				}
				else {
					root.Nodes.Append("Most recent use: This hymn has not been used recently.");
				}

				for(int j = 0; j < locations.Length; j++) {
					StringBuilder sb = new StringBuilder();
					// The "Other" row is shown only when something was counted in it. Rows for
					// named locations are shown even at zero.
					if(locations[j].location != "Other" || locations[j].count > 0) {
						sb.Append(locations[j].location);
						sb.Append(": used ");
						sb.Append(locations[j].count.ToString());
						// Only an exact count of 1 takes the singular.
						if(locations[j].count == 1) {
							sb.Append(" time");
						}
						else {
							sb.Append(" times");
						}
						root.Nodes.Append(sb.ToString());
					}
				}
			}
			catch(Exception ex) {
				DebugLog.WriteLine("HymnDetailView.DoStats: " + ex.Message);
				DebugLog.WriteLine(ex.StackTrace);
			}
		}

		/// <summary>
		/// Raised when the user changes tabs and also when this class sets SelectedTab, as
		/// RadioCheckedChanged, ShowTabOfUsedTextMusic and SetState do.
		/// </summary>
		private void textMusicTabs_SelectedTabChanged(object sender, System.EventArgs e) {
			// Choosing text or music clears the Info and Notes buttons and brings zoom back. The
			// Book and Information choices leave the radios as they are.
			if(this.textMusicTabs.SelectedTab != UsedTextMusic.Book &&
				this.textMusicTabs.SelectedTab != UsedTextMusic.Information) {
				this.radioInfo.Checked = false;
				this.radioNotes.Checked = false;
				this.panelZoom.Visible = true;
			}
			switch(this.textMusicTabs.SelectedTab) {
				case(UsedTextMusic.Text): {
					this.tabWizard.SelectedTab = this.tabText;
					break;
				}
				case(UsedTextMusic.Book):
					break;
				case(UsedTextMusic.Information):
					break;
				// Melody and setting share one page, which may already be marked valid. Because
				// Selecting will not reload it for a different variant, it is redrawn directly
				// here.
				default: {
					this.tabWizard.SelectedTab = this.tabMusic;
					if(this.hymn != null && this.package != null) {
						this.musicView.DisplayHymn(this.hymn, this.textMusicTabs.SelectedTab, this.package.StanzaMask);
					}
					break;
				}
			}
		}

		/// <summary>
		/// The tabs are the source of truth, and this copies their value into the field.
		/// </summary>
		private void textMusicTabs_TextMusicChanged(object sender, System.EventArgs e) {
			this.TextMusicInternal = this.textMusicTabs.TextMusic;
		}

		[Browsable(false), ReadOnly(true)]
		private LANROTOR.Recordsets.TextMusic TextMusicInternal {
			get {
				return this.textMusic;
			}
			set {
				if(this.textMusic != value) {
					this.textMusic = value;
					// The stored value always follows the tabs, but listeners are told about the
					// change only while UseTextMusic is on.
					if(this.UseTextMusic) {
						this.OnTextMusicChanged(EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Black when playback is available, and gray when it is not.
		/// </summary>
		private void midiPlayer_EnabledChanged(object sender, System.EventArgs e) {
			this.labelMidi.ForeColor = this.midiPlayer.Enabled ? Color.Black : Color.Gray;
		}

		/// <summary>
		/// Used for both hymn-level and stanza-level references before they become link rows.
		/// </summary>
		private string RemoveRank(string scripture) {
			// Anything from the first '{' onward is dropped. For example, "John 3:16{2}" becomes
			// "John 3:16". A string without '{' is returned unchanged.
			int n = scripture.IndexOf('{');
			if(n != -1) {
				scripture = scripture.Substring(0, n);
			}
			return scripture;
		}

		/// <summary>
		/// The text buttons always export text. The music buttons export whichever music variant
		/// the tabs show.
		/// </summary>
		private void btnPrintText_Click(object sender, System.EventArgs e) {
			this.Print(UsedTextMusic.Text);
		}

		private void btnCopyText_Click(object sender, System.EventArgs e) {
			this.Copy(UsedTextMusic.Text);
		}

		private void btnPrintMusic_Click(object sender, System.EventArgs e) {
			this.Print(this.textMusicTabs.SelectedTab);
		}

		private void btnCopyMusic_Click(object sender, System.EventArgs e) {
			this.Copy(this.textMusicTabs.SelectedTab);
		}

		/// <summary>
		/// Nothing happens unless GetPermissionToExport agrees, and no report is queued without it.
		/// </summary>
		private void Print(UsedTextMusic utm) {
			if(this.GetPermissionToExport(utm)) {
				string html = this.GetHtml(utm, true);
				// A usage report is queued before printing, and the queue entry is not withdrawn
				// if the print fails.
				preferences.ReportQueue.Add(hymn, utm, UsedFormat.Print);
				HtmlEditor.Print(html, true);
			}
		}

		/// <summary>
		/// A usage report is queued before the copy is tried, and the result of the copy decides
		/// which message is shown.
		/// </summary>
		private void Copy(UsedTextMusic utm) {
			if(this.GetPermissionToExport(utm)) {
				string html = this.GetHtml(utm, true);
				preferences.ReportQueue.Add(hymn, utm, UsedFormat.Copy);
				if(HtmlEditor.CopyToClipboard(html)) {
					MessageBox.Show("The " + utm.ToString().ToLower() + " of \"" + hymn.name + "\" has been copied to the clipboard.", "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else {
					MessageBox.Show("There was an error copying the " + utm.ToString().ToLower() + " of \"" + hymn.name + "\" to the clipboard.", "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
		}

		/// <summary>
		/// Returns true only when no lock applies and every required permission has been obtained
		/// or granted in the dialog. Each refusal shows its own message first.
		/// </summary>
		private bool GetPermissionToExport(UsedTextMusic utm) {
			// A locked text blocks every export, including music exports, because music carries
			// the text too. A locked melody blocks only melody export.
			if(hymn.textLocked) {
				MessageBox.Show("The text of '" + hymn.name + "' is locked and cannot be exported.", "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			if(hymn.melodyLocked && utm == UsedTextMusic.Melody) {
				MessageBox.Show("The melody of '" + hymn.name + "' is locked and cannot be exported.", "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			// Work that needs no permission is allowed at once, without looking at individual
			// permissions.
			if(!package.RequiresPermission(utm)) {
				return true;
			}
			bool allPermissionsObtained = true;
			PermissionCollection permissions = this.package.GetPermissions(utm);
			foreach(Permission permission in permissions) {
				if(!permission.IsObtained) {
					// Every unobtained permission is offered to the licenses, even after one has
					// failed, so that each one that can be satisfied is recorded. The dialog is
					// shown only if any remain unobtained.
					if(!preferences.QueryLicensesForPermission(package, permission)) {
						allPermissionsObtained = false;
					}
				}
			}
			if(!allPermissionsObtained) {
				using(GetSinglePermissionDialog dlg = new GetSinglePermissionDialog(preferences, package.GetCHCopyrightsCollection(utm))) {
					dlg.Instructions = string.Format("The {0} of \"{1}\" is copyrighted material. You must obtain permission to reproduce it.", utm.ToString().ToLower(), hymn.name);
					return dlg.ShowDialog() == DialogResult.OK;
				}
			}
			return true;
		}

		private string GetHtml(UsedTextMusic utm, bool htmlHighRes) {
			StringBuilder sb = new StringBuilder();
			sb.Append("<STYLE type=\"text/css\">");
			sb.Append("P { margin-top: 0em; margin-bottom: 0em; } ");
			sb.Append("BLOCKQUOTE { margin-top: 0em; margin-bottom: 0em; padding-left: .08in } ");
			sb.Append("TD.TAG { width:0.235in; } ");
			sb.Append("</STYLE>");
			sb.Append("<P>");
			sb.Append("<DIV STYLE='font-size:16pt;font-weight:bold;'>");
			sb.Append(hymn.number);
			sb.Append(" ");
			sb.Append(hymn.name);
			sb.Append("</DIV>");
			sb.Append("</P>");
			sb.Append("<P>&nbsp;</P>");

			switch(utm) {
				case(UsedTextMusic.Text):
					// The text export reuses the HTML already shown in htmlBox, which already
					// reflects the current stanza mask. The Text tab must therefore have been
					// loaded.
					sb.Append(this.htmlBox.Html);
					break;
				case(UsedTextMusic.Melody):
				case(UsedTextMusic.Setting): {
					// The music slices honour the same stanza mask as the on-screen view.
					HymnExportParams p = new HymnExportParams(utm);
					p.stanzaMask = this.package.StanzaMask;
					p.htmlHighRes = htmlHighRes;
					sb.Append(this.hymn.GetHtmlOfSliceCollection(p));
					break;
				}
				default:
					DebugLog.WriteLine("HymnDetailView.GetHtml: unhandled value " + utm.ToString());
					// An empty string is returned for any value other than text, melody or
					// setting, so callers then print or copy nothing.
					return "";
			}

			sb.Append("<P>");
			sb.Append("<DIV STYLE='font-size:8pt;'>");
			sb.Append(this.package.GetCopyrightHtml(utm, true));
			sb.Append("<P>Created by Lutheran Service Builder &copy; 2006 Ixnenor Publishing House.</P>\r\n");
			sb.Append("</DIV>");
			sb.Append("</P>");
			return HtmlParser.UnicodeToEscapeCode(sb.ToString());
		}

		/// <summary>
		/// Setting the same value does nothing. Before Init, the value is stored, but the panels
		/// are decided only when Init calls DoShowPrint.
		/// </summary>
		[Browsable(true)]
		public bool ShowPrint {
			get {
				return this.showPrint;
			}
			set {
				if(this.showPrint != value) {
					this.showPrint = value;
					this.DoShowPrint();
				}
			}
		}

		private void DoShowPrint() {
			if(this.preferences != null) {
				// Print and copy buttons appear only when both the caller has asked for them and
				// the edition or license allows it. Without preferences, the visibility is left
				// unchanged.
				bool isEnabled = this.showPrint && (this.preferences.OwnsLiturgyLicense || this.preferences.Edition == LANROTOREdition.HymnOnly);
				this.panelPrintText.Visible = isEnabled;
				this.panelPrintMusic.Visible = isEnabled;
			}
		}

		/// <summary>
		/// The package maps the stored TextMusic value to a tab. Selecting that tab raises
		/// textMusicTabs_SelectedTabChanged, which shows the matching page.
		/// </summary>
		public void ShowTabOfUsedTextMusic() {
			if(this.package != null) {
				UsedTextMusic utm = package.GetUsedTextMusic(this.TextMusic);
				this.textMusicTabs.SelectedTab = utm;
			}
		}

		/// <summary>
		/// Nested elements are searched depth-first, and the search stops at the first element
		/// whose package holds this exact hymn instance.
		/// </summary>
		private bool ElementsContainHymnRecursive(ServiceElementCollection collection, Hymn hymn) {
			// Children are searched even when the element's package is not a hymn package.
			foreach(ServiceElement element in collection) {
				if(element.Package is HymnPackage) {
					HymnPackage package = (HymnPackage)element.Package;
					// This compares references, so a different Hymn object with the same data does
					// not match.
					if(package.Hymn == hymn) {
						return true;
					}
				}
				if(this.ElementsContainHymnRecursive(element.Elements, hymn)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The decimal value is cast to an integer percentage within the 10 to 500 range, and both
		/// views get the same zoom.
		/// </summary>
		private void upDownZoom_ValueChanged(object sender, System.EventArgs e) {
			int value = (int)this.upDownZoom.Value;
			this.htmlBox.Zoom = value;
			this.musicView.Zoom = value;
			// Writing the zoom back raises PreferenceChanged. The handler compares the values
			// before setting them again, which stops a loop between the two.
			this.preferences.Zoom = value;
		}

		/// <summary>
		/// Both text and music are redrawn directly with the new mask. The Information page keeps
		/// the mask it was built with until the package changes.
		/// </summary>
		private void btnStanzas_Click(object sender, System.EventArgs e) {
			try {
				using(SelectStanzasDialog dlg = new SelectStanzasDialog(this.hymn, this.package.StanzaMask)) {
					if(dlg.ShowDialog() == DialogResult.OK) {
						// Stored on the package itself, so export and later page loads use the new
						// selection.
						this.package.StanzaMask = dlg.SelectedStanzas;
						// This redraws as Melody no matter which music tab is selected.
						musicView.DisplayHymn(this.hymn, UsedTextMusic.Melody, this.package.StanzaMask);
						htmlBox.Html = this.hymn.GetHtml(this.package.StanzaMask);
					}
				}
			}
			catch(Exception ex) {
				DebugLog.WriteLine("HymnDetailView.btnStanzas_Click: " + ex.Message);
				DebugLog.WriteLine(ex.StackTrace);
			}
		}

		private void preferences_PreferenceChanged(object sender, PreferenceChangedEventArgs e) {
			// Stanza numbering lives in the generated HTML, so the text has to be rebuilt when
			// that preference changes.
			if((e.Fields & PreferenceField.ShowStanzaNumbers) != 0 && this.package != null) {
				this.htmlBox.Html = package.Hymn.GetHtml(this.package.StanzaMask);
			}
			// The comparison prevents ValueChanged from writing the same zoom back into
			// preferences again.
			if((e.Fields & PreferenceField.Zoom) != 0 && this.upDownZoom.Value != this.preferences.Zoom) {
				this.upDownZoom.Value = this.preferences.Zoom;
			}
		}

		/// <summary>
		/// Every edit is written at once, so leaving the page needs no separate save.
		/// </summary>
		private void htmlEditorNotes_ContentChanged(object sender, System.EventArgs e) {
			this.preferences.Comments.SetHymnComments(this.hymn, this.htmlEditorNotes.Html);
		}
		#endregion

		#region state

		/// <summary>
		/// Captures only the package and the selected tab, and SetState restores both.
		/// </summary>
		public HymnViewState GetState() {
			HymnViewState hvs = new HymnViewState();
			hvs.HymnPackage = this.HymnPackage;
			hvs.SelectedTab = this.textMusicTabs.SelectedTab;
			return hvs;
		}

		public void SetState(HymnViewState hvs) {
			// The package has to be set before the tab, because setting the package reloads the
			// pages that the chosen tab will show.
			this.HymnPackage = hvs.HymnPackage;
			this.textMusicTabs.SelectedTab = hvs.SelectedTab;
		}
		#endregion

		#region TreeView event handlers

		/// <summary>
		/// An empty-area event has a null node, and it is allowed so hovering off a row still
		/// updates.
		/// </summary>
		private void treeInfo_BeforeHighlight(object sender, CustomTreeViewCancelEventArgs e) {
			// Only link rows and the empty area may highlight. Plain rows never do, and selection
			// is blocked entirely in BeforeSelect.
			if(e.Node == null) {
				e.Cancel = false;
				return;
			}
			if(e.Node.IsLink) {
				e.Cancel = false;
				return;
			}
			e.Cancel = true;
		}

		private void treeInfo_BeforeSelect(object sender, CustomTreeViewCancelEventArgs e) {
			e.Cancel = true;
		}

		/// <summary>
		/// The background is painted in the page's gray first, and the handles are drawn next. Link
		/// rows then draw themselves, while plain rows are drawn as bottom-aligned text.
		/// </summary>
		private void treeInfo_DrawNode(object sender, DrawNodeEventArgs2 e) {
			using(System.Drawing.SolidBrush GrayBrush = new System.Drawing.SolidBrush(Color.FromArgb(195, 195, 195))) {
				e.graphics.FillRectangle(GrayBrush, e.fillBounds);
			}
			e.DrawNodeHandles();
			if(e.node.IsLink) {
				e.node.Draw(e);
			}
			else {
				System.Drawing.StringFormat sf = new System.Drawing.StringFormat();
				sf.LineAlignment = System.Drawing.StringAlignment.Far;
				Font font = this.Font;
				// Top-level section headings are drawn bold.
				if(e.node.PerceivedLevel == 0) font = this.fontVerdanaBold;
				// Children of nodeScripture (the stanza headings) are drawn in plain Verdana
				// instead of the tree font.
				if(e.node.Parent == this.nodeScripture) font = this.fontVerdana;
				e.graphics.DrawString(e.node.Text, font, System.Drawing.Brushes.Black, e.textBounds, sf);
			}
		}

		/// <summary>
		/// Works out what was clicked from node identity: the meter link itself, a child of
		/// nodeTopics, or a child of nodeScripture.
		/// </summary>
		private void treeInfo_LinkClicked(object sender, CustomTreeViewEventArgs e) {
			if(e.Node == this.nodeFindMeter) {
				if(this.FindOtherTunesClicked != null) {
					this.FindOtherTunesClicked(this, EventArgs.Empty);
				}
			}
			else if(e.Node.Parent == this.nodeTopics) {
				if(this.FindTopicLinkClicked != null) {
					this.FindTopicLinkClicked(this, new FindTopicEventArgs(e.Node.Text));
				}
			}
			else if(e.Node.Parent == this.nodeScripture) {
				// The row text, with its rank already removed, is parsed as a passage. Its text is
				// then read from the Bible in preferences and shown in a dialog with the
				// attribution footer.
				Pericope p = new Pericope(e.Node.Text);
				using(HtmlViewDialog dlg = new HtmlViewDialog(p.WellFormatedPassage,
					preferences.Bible.GetTextOfPassage(p),
					"<P>Scripture quotations are from <I>The Holy Bible, English Standard Version</I>, copyright &copy; 2001 by Crossway Bibles, a division of Good News Publishers. Used by permission. All rights reserved.</P>\r\n" +
					"<P>Created by Lutheran Service Builder &copy; 2006 Ixnenor Publishing House.</P>\r\n")) {
					Utilities.SafeShowDialog(dlg);
				}
			}
		}
		#endregion

	}
}
