/*
 * Lets the user choose the collect for one service element, either from the element's suggested
 * packages or by searching the hymnals, and shows the choice in an HTML preview. ShowCollectTab
 * loads an element and picks the list mode. The mode flag is shared by the two Show methods and
 * the toggle link. Tree selection drives ShowCollect, which fills the title and the three preview
 * renderings. A double-click or the select link then stores an HtmlPackage on the element, while
 * zoom and text/music changes are written back to the shared preferences and to the element.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RENVATRA;
using RENVATRA.Dialogs;

using LANROTOR.Recordsets;
using LANROTOR.UsageServices;

namespace LANROTOR.Tasks.ContentTask
{
	/// <summary>
	/// Tab for picking the collect of one service element, either from its suggested packages or by
	/// search, with a preview of the chosen text.
	/// </summary>
	public sealed class CollectTab : UserControl
	{
		/// <summary>
		/// InitializeComponent must run first, because the tree, the search controls and the
		/// preview used below are created there.
		/// </summary>
		public CollectTab(TheApp theApp)
		{
			InitializeComponent();
			this.theApp = theApp;
			this.preferences = theApp.preferences;
			Hymnal[] hymnals = theApp.Preferences.Hymnals.ToArray();
			this.treeCollectResults.Hymnals = hymnals;
			this.collectSearch.Init(theApp.Preferences.Hymnals);
			preferences.PreferenceChanged += new PreferenceChangedEventHandler(preferences_PreferenceChanged);
			// Applies the stored zoom at once, replacing the designer default of 100.
			DisplayPreferences(PreferenceField.All);
		}

		/// <summary>
		/// Handlers are attached to the link itself, so the sender they receive is the link label,
		/// not this tab.
		/// </summary>
		public event LinkLabelLinkClickedEventHandler WriteMyOwn
		{
			add { this.linkCustomCollect.LinkClicked += value; }
			remove { this.linkCustomCollect.LinkClicked -= value; }
		}

		/// <summary>
		/// Raised for every preference change; DisplayPreferences acts only on the fields it
		/// handles.
		/// </summary>
		private void preferences_PreferenceChanged(object sender, PreferenceChangedEventArgs e)
		{
			DisplayPreferences(e.Fields);
		}

		/// <summary>
		/// The cast relies on this handler being wired only to preview controls, as the designer
		/// code does for htmlPreviewCollect.
		/// </summary>
		private void htmlPreview_ZoomChanged(object sender, EventArgs e)
		{
			HtmlPreview htmlPreview = (HtmlPreview)sender;
			// Zoom is kept in the shared preferences; the new value returns through
			// PreferenceChanged to DisplayPreferences.
			this.preferences.Zoom = htmlPreview.Zoom;
		}

		private void DisplayPreferences(PreferenceField fields)
		{
			// Fields is a flag set, so any change that includes Zoom, such as All, updates the
			// preview.
			if ((fields & PreferenceField.Zoom) != 0)
			{
				this.htmlPreviewCollect.Zoom = preferences.Zoom;
			}
		}

		/// <summary>
		/// A null element disables the whole tab, but setCollect still receives the null.
		/// selectedElement is assigned first because the Show methods and ShowCollect read it.
		/// </summary>
		public void ShowCollectTab(Recordsets.ServiceElement element)
		{
			this.selectedElement = element;
			this.setCollect.ServiceElement = this.selectedElement;
			if (element == null)
			{
				this.Enabled = false;
			}
			else
			{
				this.Enabled = true;
				
				// With no suggestions, search mode is forced and the toggle link is hidden, since
				// there is nothing to switch back to. The flag is a field and is not reset here,
				// so later elements also open in search mode until the user switches back.
				if (this.selectedElement.SuggestedPackages.Count == 0)
				{
					this.collectSearchMode = true;
					this.linkCollectsAlternate.Visible = false;
				}
				else
				{
					this.linkCollectsAlternate.Visible = true;
				}

				if (this.collectSearchMode)
				{
					ShowCollectSearch();
				}
				else
				{
					ShowCollectsFromLectionary();
				}
				// The preview always opens on the element's current package, even in search mode
				// where the result list starts empty.
				ShowCollect(this.selectedElement.Package);
			}
		}

		/// <summary>
		/// Each Show method sets collectSearchMode itself, so a second click switches back.
		/// </summary>
		private void linkCollectsAlternate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (this.collectSearchMode)
			{
				ShowCollectsFromLectionary();
			}
			else
			{
				ShowCollectSearch();
			}
		}

		/// <summary>
		/// Rebuilds the list from scratch from the element's suggestions, with each node's Tag
		/// holding its Package for selection and SelectCollect.
		/// </summary>
		private void ShowCollectsFromLectionary()
		{
			this.collectSearchMode = false;
			this.labelCollectsCurrent.Text = "Suggested collects:";
			this.linkCollectsAlternate.Text = "Let me search for a collect.";
			this.collectSearch.Visible = false;
			this.treeCollectResults.Nodes.Clear();
			CustomNode node;
			// If more than one suggested package equals the current one, the last match ends up
			// selected.
			foreach (Package package in this.selectedElement.SuggestedPackages)
			{
				node = new CustomNode();
				node.Text = package.Name;
				node.Tag = package;
				this.treeCollectResults.Nodes.Add(node);
				// Preselects the package the element already uses, so the list opens on the
				// current choice.
				if (package.Equals(this.selectedElement.Package))
				{
					this.treeCollectResults.SelectedNode = node;
				}
			}
		}

		private void ShowCollectSearch()
		{
			this.collectSearchMode = true;
			this.labelCollectsCurrent.Text = "Search for a collects:";
			this.linkCollectsAlternate.Text = "Show me suggested collects.";
			this.collectSearch.Visible = true;
			// The result list stays empty until the user runs a search.
			this.treeCollectResults.Nodes.Clear();
		}

		/// <summary>
		/// Raised by the search controls when the user asks to search.
		/// </summary>
		void collectSearch_DoSearch(object sender, EventArgs e)
		{
			// The tree searches with its own filter properties, so they must be copied from the
			// search controls before DoSearch.
			this.treeCollectResults.TextFilter = this.collectSearch.TextFilter;
			this.treeCollectResults.TextSearchType = this.collectSearch.TextSearchType;
			this.treeCollectResults.TopicFilter = this.collectSearch.TopicFilter;
			this.treeCollectResults.DoSearch();
		}

		private void treeCollectResults_AfterSelect(object sender, EventArgs e)
		{
			INode node = this.treeCollectResults.SelectedNode;
			// No selection, or a tag that is not a Package, shows an empty preview.
			ShowCollect(node != null && node.Tag is Package? (Package)node.Tag: null);
		}

		/// <summary>
		/// Requires selectedElement to be non-null, since the template calls below run in every
		/// branch, including the empty one.
		/// </summary>
		private void ShowCollect(Package package)
		{
			string name;
			string text;
			if (package is CollectPackage)
			{
				CollectPackage collectPackage = (CollectPackage)package;
				// A CollectPackage previews its collect's textShort rather than full HTML.
				name = collectPackage.Collect.name;
				text = collectPackage.Collect.textShort;
				this.linkLabelSelectCollect.Enabled = true;
			}
			else if (package is HtmlPackage)
			{
				HtmlPackage htmlPackage = (HtmlPackage)package;
				name = htmlPackage.name;
				text = htmlPackage.html;
				this.linkLabelSelectCollect.Enabled = true;
			}
			else
			{
				if (package == null)
				{
					DebugLog.WriteLine("ContentTask.treeCollectResults_AfterSelect: package is <null>.");
				}
				else
				{
					DebugLog.WriteLine("ContentTask.treeCollectResults_AfterSelect: unrecognized package of type " + package.GetType().Name);
				}
				// Blank title and text, with the select link disabled, so an unknown or missing
				// package cannot be chosen.
				name = "";
				text = "";
				this.linkLabelSelectCollect.Enabled = false;
			}
			this.labelCollectTitle.Text = name;
			// The same text is rendered once for each of the three modes the preview offers.
			this.htmlPreviewCollect.HtmlText = this.selectedElement.ApplyTemplate(UsedTextMusic.UseText, text, true);
			this.htmlPreviewCollect.HtmlMelody = this.selectedElement.ApplyTemplate(UsedTextMusic.UseMelody, text, true);
			this.htmlPreviewCollect.HtmlSetting = this.selectedElement.ApplyTemplate(UsedTextMusic.UseBoth, text, true);
			this.htmlPreviewCollect.TextMusic = this.selectedElement.TextMusic;
		}

		private void treeCollectResults_DoubleClick(object sender, CustomTreeViewEventArgs e)
		{
			SelectCollect();
		}

		private void linkLabelSelectCollect_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			SelectCollect();
		}

		/// <summary>
		/// Only a selected node whose Tag is an HtmlPackage is stored on the element; no selection,
		/// or any other tag type, leaves the element unchanged.
		/// </summary>
		private void SelectCollect()
		{
			INode node = this.treeCollectResults.SelectedNode;
			if (node == null)
			{
				return;
			}
			object tag = node.Tag;
			if (tag is HtmlPackage)
			{
				this.selectedElement.Package = (HtmlPackage)tag;
			}
		}

		/// <summary>
		/// Requires a loaded element, because selectedElement is dereferenced without a null check.
		/// </summary>
		private void htmlPreviewCollect_TextMusicChanged(object sender, EventArgs e)
		{
			// Writes the preview's text/music choice back to the element.
			this.selectedElement.TextMusic = this.htmlPreviewCollect.TextMusic;
		}

		#region Visual Controls
		#region Visual Component Infrastructure
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components is only disposed when disposing is true, i.e. on an explicit Dispose
			// rather than from a finalizer.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.splitCollects = new RENVATRA.Dialogs.CustomSplitContainer();
            this.linkLabelSelectCollect = new System.Windows.Forms.LinkLabel();
            this.linkCollectsAlternate = new System.Windows.Forms.LinkLabel();
            this.labelCollectsCurrent = new System.Windows.Forms.Label();
            this.linkCustomCollect = new System.Windows.Forms.LinkLabel();
            this.htmlPreviewCollect = new LANROTOR.HtmlPreview();
            this.panelCollectTitle = new System.Windows.Forms.Panel();
            this.labelCollectTitle = new System.Windows.Forms.Label();
            this.panelCollectOptions = new System.Windows.Forms.Panel();
            this.checkCollectLongEnding = new System.Windows.Forms.CheckBox();
            this.treeCollectResults = new LANROTOR.CollectResultTree();
            this.collectSearch = new LANROTOR.CollectSearchControls();
            this.setCollect = new LANROTOR.ServiceElementTitle();
            this.splitCollects.Panel1.SuspendLayout();
            this.splitCollects.Panel2.SuspendLayout();
            this.splitCollects.SuspendLayout();
            this.panelCollectTitle.SuspendLayout();
            this.panelCollectOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitCollects
            // 
            this.splitCollects.Cursor = System.Windows.Forms.Cursors.Default;
            this.splitCollects.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitCollects.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitCollects.Location = new System.Drawing.Point(0, 0);
            this.splitCollects.Name = "splitCollects";
            // 
            // splitCollects.Panel1
            // 
            this.splitCollects.Panel1.Controls.Add(this.treeCollectResults);
            this.splitCollects.Panel1.Controls.Add(this.linkLabelSelectCollect);
            this.splitCollects.Panel1.Controls.Add(this.collectSearch);
            this.splitCollects.Panel1.Controls.Add(this.linkCollectsAlternate);
            this.splitCollects.Panel1.Controls.Add(this.labelCollectsCurrent);
            this.splitCollects.Panel1.Controls.Add(this.linkCustomCollect);
            this.splitCollects.Panel1.Controls.Add(this.setCollect);
            // 
            // splitCollects.Panel1MinSize
            // 
            this.splitCollects.Panel1MinSize = 208;
            // 
            // splitCollects.Panel2
            // 
            this.splitCollects.Panel2.Controls.Add(this.htmlPreviewCollect);
            this.splitCollects.Panel2.Controls.Add(this.panelCollectTitle);
            this.splitCollects.Panel2.Controls.Add(this.panelCollectOptions);
            this.splitCollects.Size = new System.Drawing.Size(700, 456);
            this.splitCollects.SplitterDistance = 217;
            this.splitCollects.SplitterWidth = 12;
            this.splitCollects.TabIndex = 23;
            // 
            // linkLabelSelectCollect
            // 
            this.linkLabelSelectCollect.AutoEllipsis = true;
            this.linkLabelSelectCollect.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.linkLabelSelectCollect.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabelSelectCollect.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelSelectCollect.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(79)))), ((int)(((byte)(145)))));
            this.linkLabelSelectCollect.Location = new System.Drawing.Point(0, 396);
            this.linkLabelSelectCollect.Name = "linkLabelSelectCollect";
            this.linkLabelSelectCollect.Size = new System.Drawing.Size(217, 18);
            this.linkLabelSelectCollect.TabIndex = 4;
            this.linkLabelSelectCollect.TabStop = true;
            this.linkLabelSelectCollect.Text = "Select this collect.";
            this.linkLabelSelectCollect.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelSelectCollect_LinkClicked);
            // 
            // linkCollectsAlternate
            // 
            this.linkCollectsAlternate.AutoEllipsis = true;
            this.linkCollectsAlternate.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.linkCollectsAlternate.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkCollectsAlternate.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkCollectsAlternate.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(79)))), ((int)(((byte)(145)))));
            this.linkCollectsAlternate.Location = new System.Drawing.Point(0, 414);
            this.linkCollectsAlternate.Name = "linkCollectsAlternate";
            this.linkCollectsAlternate.Size = new System.Drawing.Size(217, 21);
            this.linkCollectsAlternate.TabIndex = 5;
            this.linkCollectsAlternate.TabStop = true;
            this.linkCollectsAlternate.Text = "Search for special collects.";
            this.linkCollectsAlternate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkCollectsAlternate_LinkClicked);
            // 
            // labelCollectsCurrent
            // 
            this.labelCollectsCurrent.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelCollectsCurrent.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCollectsCurrent.Location = new System.Drawing.Point(0, 36);
            this.labelCollectsCurrent.Name = "labelCollectsCurrent";
            this.labelCollectsCurrent.Size = new System.Drawing.Size(217, 22);
            this.labelCollectsCurrent.TabIndex = 1;
            this.labelCollectsCurrent.Text = "Suggested collects:";
            this.labelCollectsCurrent.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // linkCustomCollect
            // 
            this.linkCustomCollect.AutoEllipsis = true;
            this.linkCustomCollect.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.linkCustomCollect.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkCustomCollect.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkCustomCollect.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(79)))), ((int)(((byte)(145)))));
            this.linkCustomCollect.Location = new System.Drawing.Point(0, 435);
            this.linkCustomCollect.Name = "linkCustomCollect";
            this.linkCustomCollect.Size = new System.Drawing.Size(217, 21);
            this.linkCustomCollect.TabIndex = 6;
            this.linkCustomCollect.TabStop = true;
            this.linkCustomCollect.Text = "I would like to write my own Collect.";
            // 
            // htmlPreviewCollect
            // 
            this.htmlPreviewCollect.AllowSelection = false;
            this.htmlPreviewCollect.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
            this.htmlPreviewCollect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.htmlPreviewCollect.IsContentCopyrighted = false;
            this.htmlPreviewCollect.Location = new System.Drawing.Point(0, 36);
            this.htmlPreviewCollect.Name = "htmlPreviewCollect";
            this.htmlPreviewCollect.Padding = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.htmlPreviewCollect.ShowMelodyOption = true;
            this.htmlPreviewCollect.ShowSettingOption = true;
            this.htmlPreviewCollect.ShowTextOption = true;
            this.htmlPreviewCollect.ShowTitleOption = true;
            this.htmlPreviewCollect.Size = new System.Drawing.Size(471, 399);
            this.htmlPreviewCollect.TabIndex = 1;
            this.htmlPreviewCollect.UseTextMusic = true;
            this.htmlPreviewCollect.Zoom = 100;
            this.htmlPreviewCollect.TextMusicChanged += new System.EventHandler(this.htmlPreviewCollect_TextMusicChanged);
            this.htmlPreviewCollect.ZoomChanged += new System.EventHandler(this.htmlPreview_ZoomChanged);
            // 
            // panelCollectTitle
            // 
            this.panelCollectTitle.Controls.Add(this.labelCollectTitle);
            this.panelCollectTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelCollectTitle.Location = new System.Drawing.Point(0, 0);
            this.panelCollectTitle.Name = "panelCollectTitle";
            this.panelCollectTitle.Padding = new System.Windows.Forms.Padding(4, 0, 5, 0);
            this.panelCollectTitle.Size = new System.Drawing.Size(471, 36);
            this.panelCollectTitle.TabIndex = 0;
            // 
            // labelCollectTitle
            // 
            this.labelCollectTitle.BackColor = System.Drawing.Color.LightGray;
            this.labelCollectTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelCollectTitle.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCollectTitle.Location = new System.Drawing.Point(4, 0);
            this.labelCollectTitle.Name = "labelCollectTitle";
            this.labelCollectTitle.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.labelCollectTitle.Size = new System.Drawing.Size(462, 20);
            this.labelCollectTitle.TabIndex = 0;
            this.labelCollectTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelCollectOptions
            // 
            this.panelCollectOptions.Controls.Add(this.checkCollectLongEnding);
            this.panelCollectOptions.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelCollectOptions.Location = new System.Drawing.Point(0, 435);
            this.panelCollectOptions.Name = "panelCollectOptions";
            this.panelCollectOptions.Size = new System.Drawing.Size(471, 21);
            this.panelCollectOptions.TabIndex = 2;
            this.panelCollectOptions.Visible = false;
            // 
            // checkCollectLongEnding
            // 
            this.checkCollectLongEnding.AutoSize = true;
            this.checkCollectLongEnding.Location = new System.Drawing.Point(0, 5);
            this.checkCollectLongEnding.Name = "checkCollectLongEnding";
            this.checkCollectLongEnding.Size = new System.Drawing.Size(103, 17);
            this.checkCollectLongEnding.TabIndex = 0;
            this.checkCollectLongEnding.Text = "Use long ending";
            this.checkCollectLongEnding.UseVisualStyleBackColor = true;
            // 
            // treeCollectResults
            // 
            this.treeCollectResults.AutoScroll = true;
            this.treeCollectResults.BackColor = System.Drawing.SystemColors.Window;
            this.treeCollectResults.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.treeCollectResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeCollectResults.Drawing = RENVATRA.Dialogs.CustomDrawing.Flat;
            this.treeCollectResults.EnableDrag = false;
            this.treeCollectResults.EntireNodeChecks = false;
            this.treeCollectResults.EntireNodeDrags = false;
            this.treeCollectResults.ForeColor = System.Drawing.Color.Black;
            this.treeCollectResults.HandlesAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Center;
            this.treeCollectResults.ItemHeight = 16;
            this.treeCollectResults.ItemIndent = 8;
            this.treeCollectResults.LabelEdit = false;
            this.treeCollectResults.Location = new System.Drawing.Point(0, 213);
            this.treeCollectResults.Margin = new System.Windows.Forms.Padding(0);
            this.treeCollectResults.Name = "treeCollectResults";
            this.treeCollectResults.NoNodesText = "No results were found.";
            this.treeCollectResults.OwnerDraw = false;
            this.treeCollectResults.ScrollOnSelection = false;
            this.treeCollectResults.ShowButtons = false;
            this.treeCollectResults.ShowHandles = RENVATRA.Dialogs.YesNoAuto.Auto;
            this.treeCollectResults.ShowHorizontalScrollbar = true;
            this.treeCollectResults.ShowNoNodesText = true;
            this.treeCollectResults.Size = new System.Drawing.Size(217, 183);
            this.treeCollectResults.TabIndex = 3;
            this.treeCollectResults.TextAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Top;
            this.treeCollectResults.TextFilter = "";
            this.treeCollectResults.TextSearchType = LANROTOR.CollectTextSearchType.ContentAnyWords;
            this.treeCollectResults.Toggle = RENVATRA.Dialogs.NodeToggleAgent.Toggle;
            this.treeCollectResults.TopicFilter = "";
            this.treeCollectResults.DoubleClick += new RENVATRA.Dialogs.CustomTreeViewEventHandler(this.treeCollectResults_DoubleClick);
            this.treeCollectResults.AfterSelect += new System.EventHandler(this.treeCollectResults_AfterSelect);
            // 
            // collectSearch
            // 
            this.collectSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.collectSearch.Location = new System.Drawing.Point(0, 58);
            this.collectSearch.Name = "collectSearch";
            this.collectSearch.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.collectSearch.Size = new System.Drawing.Size(217, 155);
            this.collectSearch.TabIndex = 2;
            this.collectSearch.Visible = false;
            this.collectSearch.DoSearch += new System.EventHandler(this.collectSearch_DoSearch);
            // 
            // setCollect
            // 
            this.setCollect.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
            this.setCollect.Dock = System.Windows.Forms.DockStyle.Top;
            this.setCollect.Location = new System.Drawing.Point(0, 0);
            this.setCollect.Name = "setCollect";
            this.setCollect.ServiceElement = null;
            this.setCollect.Size = new System.Drawing.Size(217, 36);
            this.setCollect.TabIndex = 0;
            // 
            // CollectTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
            this.Controls.Add(this.splitCollects);
            this.Name = "CollectTab";
            this.Size = new System.Drawing.Size(700, 456);
            this.splitCollects.Panel1.ResumeLayout(false);
            this.splitCollects.Panel2.ResumeLayout(false);
            this.splitCollects.ResumeLayout(false);
            this.panelCollectTitle.ResumeLayout(false);
            this.panelCollectOptions.ResumeLayout(false);
            this.panelCollectOptions.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		#endregion

		private RENVATRA.Dialogs.CustomSplitContainer splitCollects;
		/// <summary>
		/// Receives the hymnal array in the constructor and the text, search-type and topic filters
		/// before each DoSearch.
		/// </summary>
		private LANROTOR.CollectResultTree treeCollectResults;
		private System.Windows.Forms.LinkLabel linkLabelSelectCollect;
		/// <summary>
		/// Initialised with the preferences' hymnals, and shown only in search mode.
		/// </summary>
		private LANROTOR.CollectSearchControls collectSearch;
		private System.Windows.Forms.LinkLabel linkCollectsAlternate;
		private System.Windows.Forms.Label labelCollectsCurrent;
		private System.Windows.Forms.LinkLabel linkCustomCollect;
		/// <summary>
		/// Receives each element passed to ShowCollectTab, including null.
		/// </summary>
		private LANROTOR.ServiceElementTitle setCollect;
		private LANROTOR.HtmlPreview htmlPreviewCollect;
		private System.Windows.Forms.Panel panelCollectTitle;
		private System.Windows.Forms.Label labelCollectTitle;
		/// <summary>
		/// Hidden by the designer, and nothing in this tab makes it visible.
		/// </summary>
		private System.Windows.Forms.Panel panelCollectOptions;
		private System.Windows.Forms.CheckBox checkCollectLongEnding;
		#endregion

		#region Private Variables
		private TheApp theApp;
		/// <summary>
		/// Shared preference store; zoom set here is echoed back through PreferenceChanged.
		/// </summary>
		private Preferences preferences;
		/// <summary>
		/// The element currently being edited, or null when the tab is disabled.
		/// </summary>
		private Recordsets.ServiceElement selectedElement;
		/// <summary>
		/// True while the search controls are shown; it stays set across elements until the user
		/// switches back to suggestions.
		/// </summary>
		private bool collectSearchMode;
		#endregion
	}
}
