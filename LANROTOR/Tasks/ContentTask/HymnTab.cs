// Owner: ui-content
using LANROTOR.Recordsets;
using RENVATRA.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LANROTOR.Tasks.ContentTask
{
    /// <summary>A control that allows the user to choose the hymn of a hymn element: find it among the hymns suggested for the service or by a search, choose its stanzas and what of it is shown, see and hear it.</summary>
    /// <remarks>Public events: Revert. Choosing a hymn sets ServiceElement.Package, which the content task checks for duplicate hymns and tunes.</remarks>
    public sealed class HymnTab : UserControl
    {
        #region Fields
        private TheApp theApp;
        private ServiceOutline serviceOutline;
        private Preferences preferences;
        private Service service;
        private ServiceElement selectedElement;
        // Whether the results are those of a search rather than the suggestions; kept for the next elements, as in CollectTab.
        private bool hymnSearchMode;

        private CustomSplitContainer splitHymns;
        private ServiceElementTitle setHymn;
        private Label labelHymnsCurrent;
        private HymnSearchControls hymnSearch;
        private HymnResultTree listResults;
        private LinkLabel linkSelectHymn;
        private LinkLabel linkHymnsAlternate;
        private LinkLabel linkHymnRevert;
        private HymnDetailView hymnView;
        #endregion

        #region Constructor
        /// <summary>Construct the HymnTab.</summary>
        public HymnTab(TheApp theApp, ServiceOutline serviceOutline)
        {
            InitializeComponent();
            this.theApp = theApp;
            this.serviceOutline = serviceOutline;
            this.preferences = theApp.preferences;
            listResults.HymnalsFilter = preferences.Hymnals.ToArray();
            hymnSearch.Init(preferences.Hymnals);
            hymnView.Init(preferences);
            // The constructor applies every preference once; later changes come only through this
            // handler.
            preferences.PreferenceChanged += new PreferenceChangedEventHandler(preferences_PreferenceChanged);
            DisplayPreferences(PreferenceField.All);
        }

        private static LinkLabel NewLink(string name, string text, int tabIndex)
        {
            LinkLabel link = new LinkLabel();
            link.AutoEllipsis = true;
            link.Dock = DockStyle.Bottom;
            link.Font = new Font("Verdana", 7.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            link.LinkBehavior = LinkBehavior.HoverUnderline;
            link.LinkColor = Color.FromArgb(61, 79, 145);
            link.Name = name;
            link.Size = new Size(228, 18);
            link.TabIndex = tabIndex;
            link.TabStop = true;
            link.Text = text;
            return link;
        }

        private void InitializeComponent()
        {
            this.splitHymns = new CustomSplitContainer();
            this.setHymn = new ServiceElementTitle();
            this.labelHymnsCurrent = new Label();
            this.hymnSearch = new HymnSearchControls();
            this.listResults = new HymnResultTree();
            this.linkSelectHymn = NewLink("linkSelectHymn", "Select this hymn.", 4);
            this.linkHymnsAlternate = NewLink("linkHymnsAlternate", "Let me search for a hymn.", 5);
            this.linkHymnRevert = NewLink("linkHymnRevert", "Revert.", 6);
            this.hymnView = new HymnDetailView();
            this.splitHymns.Panel1.SuspendLayout();
            this.splitHymns.Panel2.SuspendLayout();
            this.splitHymns.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitHymns
            // 
            this.splitHymns.Cursor = Cursors.Default;
            this.splitHymns.Dock = DockStyle.Fill;
            this.splitHymns.FixedPanel = FixedPanel.Panel1;
            this.splitHymns.Location = new Point(0, 0);
            this.splitHymns.Name = "splitHymns";
            this.splitHymns.Panel1.Controls.Add(this.listResults);
            this.splitHymns.Panel1.Controls.Add(this.hymnSearch);
            this.splitHymns.Panel1.Controls.Add(this.labelHymnsCurrent);
            this.splitHymns.Panel1.Controls.Add(this.setHymn);
            this.splitHymns.Panel1.Controls.Add(this.linkSelectHymn);
            this.splitHymns.Panel1.Controls.Add(this.linkHymnsAlternate);
            this.splitHymns.Panel1.Controls.Add(this.linkHymnRevert);
            this.splitHymns.Panel1MinSize = 208;
            this.splitHymns.Panel2.Controls.Add(this.hymnView);
            this.splitHymns.Size = new Size(812, 456);
            this.splitHymns.SplitterDistance = 248;
            this.splitHymns.SplitterWidth = 12;
            this.splitHymns.TabIndex = 0;
            // 
            // setHymn
            // 
            this.setHymn.BackColor = Color.FromArgb(195, 195, 195);
            this.setHymn.Dock = DockStyle.Top;
            this.setHymn.Name = "setHymn";
            this.setHymn.ServiceElement = null;
            this.setHymn.Size = new Size(248, 36);
            this.setHymn.TabIndex = 0;
            // 
            // labelHymnsCurrent
            // 
            this.labelHymnsCurrent.Dock = DockStyle.Top;
            this.labelHymnsCurrent.Font = new Font("Verdana", 7.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelHymnsCurrent.Name = "labelHymnsCurrent";
            this.labelHymnsCurrent.Size = new Size(248, 22);
            this.labelHymnsCurrent.TabIndex = 1;
            this.labelHymnsCurrent.Text = "Suggested hymns:";
            this.labelHymnsCurrent.TextAlign = ContentAlignment.BottomLeft;
            // 
            // hymnSearch
            // 
            this.hymnSearch.Dock = DockStyle.Top;
            this.hymnSearch.GroupText = "";
            this.hymnSearch.Name = "hymnSearch";
            this.hymnSearch.Orientation = Orientation.Vertical;
            this.hymnSearch.Padding = new Padding(0, 0, 0, 6);
            this.hymnSearch.ShowSearchReadingsLink = true;
            this.hymnSearch.Size = new Size(248, 320);
            this.hymnSearch.TabIndex = 2;
            this.hymnSearch.Visible = false;
            this.hymnSearch.DoSearch += new EventHandler(this.hymnSearch_DoSearch);
            this.hymnSearch.SearchReadings += new EventHandler(this.hymnSearch_SearchReadings);
            // 
            // listResults
            // 
            this.listResults.AutoScroll = true;
            this.listResults.BackColor = Color.White;
            this.listResults.BorderStyle = BorderStyle.FixedSingle;
            this.listResults.Dock = DockStyle.Fill;
            this.listResults.Drawing = CustomDrawing.All;
            this.listResults.ItemHeight = 16;
            this.listResults.Name = "listResults";
            this.listResults.NoNodesText = "No hymns were found.";
            this.listResults.ShowIcons = true;
            this.listResults.ShowNoNodesText = true;
            this.listResults.SortMode = SortMode.Alphabetical;
            this.listResults.TabIndex = 3;
            this.listResults.Toggle = NodeToggleAgent.DoubleClick;
            this.listResults.AfterSelect += new EventHandler(this.listResults_AfterSelect);
            this.listResults.DoubleClick += new CustomTreeViewEventHandler(this.listResults_DoubleClick);
            // 
            // links
            // 
            this.linkSelectHymn.Enabled = false;
            this.linkSelectHymn.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkSelectHymn_LinkClicked);
            this.linkHymnsAlternate.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkHymnsAlternate_LinkClicked);
            this.linkHymnRevert.Visible = false;
            // 
            // hymnView
            // 
            this.hymnView.BackColor = Color.FromArgb(195, 195, 195);
            this.hymnView.Dock = DockStyle.Fill;
            this.hymnView.HymnPackage = null;
            this.hymnView.Name = "hymnView";
            this.hymnView.ShowPrint = false;
            this.hymnView.TabIndex = 0;
            this.hymnView.UseTextMusic = false;
            this.hymnView.TextMusicChanged += new EventHandler(this.hymnView_TextMusicChanged);
            // 
            // HymnTab
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(195, 195, 195);
            this.Controls.Add(this.splitHymns);
            this.Name = "HymnTab";
            this.Size = new Size(812, 456);
            this.splitHymns.Panel1.ResumeLayout(false);
            this.splitHymns.Panel2.ResumeLayout(false);
            this.splitHymns.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Public properties and methods
        /// <summary>The user wants to go back to the element's standard content.</summary>
        public event LinkLabelLinkClickedEventHandler Revert
        {
            // Handlers go straight onto the link, so a Revert handler receives the link as sender.
            add { linkHymnRevert.LinkClicked += value; }
            remove { linkHymnRevert.LinkClicked -= value; }
        }

        /// <summary>The service whose elements are shown.</summary>
        public void SetService(Service service)
        {
            this.service = service;
            hymnView.SetService(service);
            listResults.SetService(service);
        }

        /// <summary>Set the element (null for none) and show the hymn tab: the element's hymn, and the hymns suggested for it (or the last search).</summary>
        public void ShowUserSuppliedTab(ServiceElement element)
        {
            selectedElement = element;
            setHymn.ServiceElement = element;
            Enabled = element != null;
            if (element == null)
            {
                // selectedElement is already null here, so the view is cleared and Select is
                // disabled.
                ShowHymn(null);
                return;
            }
            // Revert is offered only when the element's content differs from its standard content.
            linkHymnRevert.Visible = element.HasCustomContent;
            listResults.SetServiceElement(element);
            ShowHymn(element.Package as HymnPackage);
            // The mode carries over from the last element; in search mode the last search's
            // results stay as they are.
            if (hymnSearchMode)
            {
                ShowHymnSearch();
            }
            else
            {
                ShowSuggestedHymns();
            }
        }

        /// <summary>What of the selected hymn is shown (title, text, melody, setting).</summary>
        public TextMusic TextMusic
        {
            set { hymnView.TextMusic = value; }
        }

        /// <summary>The service's day has changed: the hymns suggested for it are found again.</summary>
        public void HolidayChanged()
        {
            // In search mode the results belong to the search and are left alone.
            if (selectedElement != null && !hymnSearchMode)
            {
                listResults.ShowSuggestions(selectedElement);
            }
        }
        #endregion

        #region Private methods
        private void preferences_PreferenceChanged(object sender, PreferenceChangedEventArgs e)
        {
            DisplayPreferences(e.Fields);
        }

        private void DisplayPreferences(PreferenceField fields)
        {
            if ((fields & PreferenceField.ShowHymnNumbersInResults) != 0)
            {
                listResults.ShowNumbers = preferences.ShowHymnNumbersInResults;
            }
        }

        private void ShowSuggestedHymns()
        {
            hymnSearchMode = false;
            labelHymnsCurrent.Text = "Suggested hymns:";
            linkHymnsAlternate.Text = "Let me search for a hymn.";
            hymnSearch.Visible = false;
            // The search reselects the element's hymn among the suggestions when it is one of them.
            listResults.ShowSuggestions(selectedElement);
        }

        private void ShowHymnSearch()
        {
            hymnSearchMode = true;
            labelHymnsCurrent.Text = "Search for a hymn:";
            linkHymnsAlternate.Text = "Show me suggested hymns.";
            hymnSearch.Visible = true;
        }

        /// <summary>Copies the criteria to the result tree, as the search task does, and searches.</summary>
        private void Search()
        {
            listResults.Restrictions = hymnSearch.Restrictions;
            listResults.TextSearchType = hymnSearch.TextSearchType;
            listResults.TextFilter = hymnSearch.TextFilter;
            listResults.NumberFilter = hymnSearch.NumberFilter;
            listResults.ScriptureFilter = hymnSearch.ScriptureFilter;
            listResults.TopicsFilter = hymnSearch.TopicsFilter;
            listResults.MeterFilter = hymnSearch.MeterFilter;
            listResults.TuneFilter = hymnSearch.TuneFilter;
            listResults.AuthorFilter = hymnSearch.AuthorFilter;
            listResults.CreatedByFilter = hymnSearch.CreatedByFilter;
            listResults.DoSearch();
        }

        /// <summary>Shows a hymn in the view; the element's own hymn is shown with the element's package (its stanzas) and what the element shows of it, which the view then sets.</summary>
        private void ShowHymn(HymnPackage package)
        {
            HymnPackage elementPackage = selectedElement == null ? null : selectedElement.Package as HymnPackage;
            // Another package of the element's own hymn is swapped for the element's package, so
            // its stanzas and what it shows are kept.
            if (package != null && elementPackage != null && package.Hymn == elementPackage.Hymn)
            {
                package = elementPackage;
            }
            bool isElementHymn = package != null && package == elementPackage;
            // UseTextMusic is set before the package changes, so a TextMusicChanged raised from
            // here on writes to the element only while its own hymn is shown.
            hymnView.UseTextMusic = isElementHymn;
            hymnView.HymnPackage = package;
            if (isElementHymn)
            {
                hymnView.TextMusic = selectedElement.TextMusic;
                hymnView.ShowTabOfUsedTextMusic();
            }
            // Select is offered only for a hymn that is not already the element's.
            linkSelectHymn.Enabled = package != null && !isElementHymn;
        }

        /// <summary>Makes the hymn selected in the results the element's (unless the duplicate check refuses it).</summary>
        private void SelectHymn()
        {
            HymnPackage package = listResults.SelectedHymn;
            if (selectedElement == null || package == null || package == selectedElement.Package)
            {
                return;
            }
            selectedElement.Package = package;
            // The Package setter can refuse the hymn (the duplicate check in the class remarks),
            // so it is read back, and the view changes only if the hymn was taken.
            if (selectedElement.Package == package)
            {
                ShowHymn(package);
            }
        }

        /// <summary>The references of the readings chosen for the service's elements, nested ones included.</summary>
        private static void AddReadings(ServiceElementCollection elements, List<string> references)
        {
            foreach (ServiceElement element in elements)
            {
                ReadingPackage reading = element.Package as ReadingPackage;
                // Readings with an empty name are skipped.
                if (reading != null && reading.Name.Length > 0)
                {
                    references.Add(reading.Name);
                }
                AddReadings(element.Elements, references);
            }
        }
        #endregion

        #region User events
        private void linkHymnsAlternate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (hymnSearchMode)
            {
                ShowSuggestedHymns();
            }
            else
            {
                ShowHymnSearch();
                // Clearing keeps the suggestions from passing for search results before the first
                // search.
                listResults.Clear();
            }
        }

        private void hymnSearch_DoSearch(object sender, EventArgs e)
        {
            Search();
        }

        private void hymnSearch_SearchReadings(object sender, EventArgs e)
        {
            List<string> references = new List<string>();
            AddReadings(serviceOutline.ServiceElements, references);
            // The restriction and references go into the search controls first, because Search
            // copies its criteria from there; with no readings the filter is an empty array.
            hymnSearch.Restrictions = RestrictHymnSearch.Scripture;
            hymnSearch.ScriptureFilter = references.ToArray();
            Search();
        }

        private void listResults_AfterSelect(object sender, EventArgs e)
        {
            // With no result selected (as while a search runs) the element's own hymn is shown.
            HymnPackage package = listResults.SelectedHymn;
            ShowHymn(package != null ? package : (selectedElement == null ? null : selectedElement.Package as HymnPackage));
        }

        private void listResults_DoubleClick(object sender, CustomTreeViewEventArgs e)
        {
            SelectHymn();
        }

        private void linkSelectHymn_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectHymn();
        }

        private void hymnView_TextMusicChanged(object sender, EventArgs e)
        {
            // Only the element's own hymn writes its choice back; other hymns only change the
            // view.
            if (selectedElement != null && hymnView.UseTextMusic)
            {
                selectedElement.TextMusic = hymnView.TextMusic;
            }
        }
        #endregion
    }
}
