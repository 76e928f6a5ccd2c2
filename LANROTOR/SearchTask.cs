/*
 * Provides a search screen with four modes: hymns, collects, propers for days of the church year,
 * and Bible passages. Each mode has a page on tabWizard, and every mode except Bible also has a
 * search-controls panel in the side panel. The side toggle links call SearchHymns, SearchCollects,
 * SearchPropers or SearchBible, which show the matching controls and select the page. A
 * search-controls DoSearch event copies that panel's filters into the matching result tree and
 * runs its search. Selecting a result renders HTML into a preview box, and that box's print and
 * copy buttons pass the shown HTML along with a fixed notice. On the Bible page, the passage shown
 * in shownPericope can seed the propers or hymn search, which then switches to that mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using RENVATRA;
using RENVATRA.Dialogs;
using RENVATRA.Dialogs.Html;

using LANROTOR.Recordsets;
using LANROTOR.Tasks;
using LANROTOR.UsageServices;

namespace LANROTOR
{
    /// <summary>
    /// Fields such as preferences, assembly, panelSide and panelFill are not declared here, so they
    /// come from InternalTaskBase.
    /// </summary>
    public sealed class SearchTask : InternalTaskBase
    {
        /// <summary>
        /// Holds five pages, and tabEmpty is added first with SelectedIndex 0, so no search page is
        /// shown until one of the mode methods selects one.
        /// </summary>
        private TabWizard tabWizard;
        private TabPage tabEmpty;
        private TabPage tabHymns;
        private TabPage tabCollect;
        private TabPage tabProper;
        private TabPage tabBible;
        private Label labelQuestion;
        private TextBox textSearchBible;
        private Label label1;
        private CustomTreeView2 treeBibleVerses;
        private Label label2;
        private Button btnSearchBible;
        private Label label4;
        private LinkLabel linkBibleSearchPericope;
        private HtmlBox2 htmlBible;
        private Label label9;
        private Label label10;
        private Label label11;
        private Label label12;
        private LinkLabel linkBibleSearchHymns;
        private Label label7;
        private Label labelPericopeCount;
        private ToggleLink toggleLinkHymns;
        private ToggleLink toggleLinkCollect;
        private ToggleLink toggleLinkProper;
        private HymnSearchControls hymnSearch;
        private ToggleLink toggleLinkBible;
        private CustomSplitContainer splitHymns;
        private HymnResultTree listResults;
        private HymnDetailView hymnView;
        private CollectSearchControls collectSearch;
        private Label label3;
        private CustomSplitContainer splitCollects;
        private CollectResultTree treeCollectResults;
        private Label labelCollectsCurrent;
        private Button button2;
        private HtmlBox2 htmlPreviewCollect;
        private Label labelCollectTitle;
        private CustomSplitContainer splitPropers;
        private Label label5;
        private HtmlBox2 htmlProper;
        private Label label6;
        private Label labelNoPropersFound;
        private HolidaySearchControls holidaySearch;
        private HolidayResultTree treePropers;
        private Panel panelProperOptions;
        private Button btnCopyText;
        private Button btnPrintText;
        private Button btnProperties;
        private SortOptions hymnSortOptions;
        private Container components;
        private Panel panelCollectOptions;
        private Button btnCopyCollect;
        private Button btnPrintCollect;
        private CustomProgressBar progressSearchBible;
        private Button btnBibleCopy;
        private Button btnBiblePrint;

        /// <summary>
        /// One formatter instance is shared by the HTML render, the RTF copy and the properties
        /// dialog, so settings changed in the dialog apply to all three.
        /// </summary>
        private PropersFormatter formatter = new PropersFormatter();
        /// <summary>
        /// The passage currently shown in htmlBible, or null when the preview is blank. Only
        /// SelectPericope writes it, and the lookup links and the Bible copy button read it.
        /// </summary>
        private Pericope shownPericope;

        /// <summary>
        /// Passes theApp to the base before this body runs, so preferences is already usable in the
        /// lines below.
        /// </summary>
        public SearchTask(TheApp theApp) :
            base(theApp)
        {
            // Must run first, because every control field used below is null until it is created
            // here.
            InitializeComponent();

            // The same array instance is shared by both result trees.
            var array = theApp.Preferences.Hymnals.ToArray();
            listResults.HymnalsFilter = array;
            treeCollectResults.Hymnals = array;

            // The side search controls are filled from preferences, while the two result trees
            // above get the array taken from theApp.Preferences.
            hymnSearch.Init(preferences.Hymnals);
            holidaySearch.Init(preferences.Lectionaries);
            collectSearch.Init(preferences.Hymnals);

            hymnView.Init(preferences);

            // Subscribed for the life of the task; Dispose does not unsubscribe.
            preferences.PreferenceChanged += preferences_PreferenceChanged;
            // At this point tabEmpty is still selected, so only the hymn-number setting takes
            // effect and the propers re-render is skipped.
            DisplayPreferences(PreferenceField.All);
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds and wires every control, and the handlers attached here are the only links
        /// between the controls and the methods below. The side panel children are docked Top and
        /// added in reverse of their on-screen order: labelQuestion is added last and sits highest
        /// (y 40), then toggleLinkHymns (54), hymnSearch (78), toggleLinkProper (362), and so on
        /// down to toggleLinkBible (953). Reordering the Add calls therefore reorders the side
        /// panel.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SearchTask));
            this.labelQuestion = new Label();
            this.tabWizard = new TabWizard();
            this.tabEmpty = new TabPage();
            this.tabHymns = new TabPage();
            this.splitHymns = new CustomSplitContainer();
            this.hymnSortOptions = new SortOptions();
            this.listResults = new HymnResultTree();
            this.label3 = new Label();
            this.hymnView = new HymnDetailView();
            this.label10 = new Label();
            this.tabCollect = new TabPage();
            this.splitCollects = new CustomSplitContainer();
            this.treeCollectResults = new CollectResultTree();
            this.labelCollectsCurrent = new Label();
            this.htmlPreviewCollect = new HtmlBox2();
            this.panelCollectOptions = new Panel();
            this.btnCopyCollect = new Button();
            this.btnPrintCollect = new Button();
            this.labelCollectTitle = new Label();
            this.label9 = new Label();
            this.tabProper = new TabPage();
            this.splitPropers = new CustomSplitContainer();
            this.treePropers = new HolidayResultTree();
            this.label5 = new Label();
            this.htmlProper = new HtmlBox2();
            this.panelProperOptions = new Panel();
            this.btnProperties = new Button();
            this.btnCopyText = new Button();
            this.btnPrintText = new Button();
            this.labelNoPropersFound = new Label();
            this.label6 = new Label();
            this.label11 = new Label();
            this.tabBible = new TabPage();
            this.btnBibleCopy = new Button();
            this.btnBiblePrint = new Button();
            this.progressSearchBible = new CustomProgressBar();
            this.labelPericopeCount = new Label();
            this.label12 = new Label();
            this.htmlBible = new HtmlBox2();
            this.btnSearchBible = new Button();
            this.treeBibleVerses = new CustomTreeView2();
            this.textSearchBible = new TextBox();
            this.linkBibleSearchPericope = new LinkLabel();
            this.linkBibleSearchHymns = new LinkLabel();
            this.label7 = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.label4 = new Label();
            this.toggleLinkHymns = new ToggleLink();
            this.hymnSearch = new HymnSearchControls();
            this.toggleLinkProper = new ToggleLink();
            this.toggleLinkCollect = new ToggleLink();
            this.toggleLinkBible = new ToggleLink();
            this.collectSearch = new CollectSearchControls();
            this.button2 = new Button();
            this.holidaySearch = new HolidaySearchControls();
            this.panelSide.SuspendLayout();
            this.panelFill.SuspendLayout();
            this.tabWizard.SuspendLayout();
            this.tabHymns.SuspendLayout();
            this.splitHymns.Panel1.SuspendLayout();
            this.splitHymns.Panel2.SuspendLayout();
            this.splitHymns.SuspendLayout();
            this.tabCollect.SuspendLayout();
            this.splitCollects.Panel1.SuspendLayout();
            this.splitCollects.Panel2.SuspendLayout();
            this.splitCollects.SuspendLayout();
            this.panelCollectOptions.SuspendLayout();
            this.tabProper.SuspendLayout();
            this.splitPropers.Panel1.SuspendLayout();
            this.splitPropers.Panel2.SuspendLayout();
            this.splitPropers.SuspendLayout();
            this.panelProperOptions.SuspendLayout();
            this.tabBible.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelSide
            // 
            this.panelSide.Controls.Add(this.toggleLinkBible);
            this.panelSide.Controls.Add(this.collectSearch);
            this.panelSide.Controls.Add(this.toggleLinkCollect);
            this.panelSide.Controls.Add(this.holidaySearch);
            this.panelSide.Controls.Add(this.button2);
            this.panelSide.Controls.Add(this.toggleLinkProper);
            this.panelSide.Controls.Add(this.hymnSearch);
            this.panelSide.Controls.Add(this.toggleLinkHymns);
            this.panelSide.Controls.Add(this.labelQuestion);
            this.panelSide.Padding = new Padding(16, 40, 16, 16);
            this.panelSide.Size = new Size(280, 706);
            this.panelSide.TabIndex = 0;
            // 
            // panelFill
            // 
            this.panelFill.Controls.Add(this.tabWizard);
            this.panelFill.Location = new Point(280, 0);
            this.panelFill.Padding = new Padding(14, 12, 20, 12);
            this.panelFill.Size = new Size(825, 706);
            this.panelFill.TabIndex = 1;
            this.panelFill.Controls.SetChildIndex(this.tabWizard, 0);
            // 
            // labelQuestion
            // 
            this.labelQuestion.Dock = DockStyle.Top;
            this.labelQuestion.Font = new Font("Verdana", 7.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelQuestion.Location = new Point(16, 40);
            this.labelQuestion.Name = "labelQuestion";
            this.labelQuestion.Size = new Size(248, 14);
            this.labelQuestion.TabIndex = 0;
            this.labelQuestion.Text = "What do you want to find?";
            // 
            // tabWizard
            // 
            this.tabWizard.Controls.Add(this.tabEmpty);
            this.tabWizard.Controls.Add(this.tabHymns);
            this.tabWizard.Controls.Add(this.tabCollect);
            this.tabWizard.Controls.Add(this.tabProper);
            this.tabWizard.Controls.Add(this.tabBible);
            this.tabWizard.Dock = DockStyle.Fill;
            this.tabWizard.Location = new Point(14, 12);
            this.tabWizard.Multiline = true;
            this.tabWizard.Name = "tabWizard";
            this.tabWizard.Padding = new Point(0, 0);
            this.tabWizard.SelectedIndex = 0;
            this.tabWizard.Size = new Size(791, 682);
            this.tabWizard.TabIndex = 0;
            // 
            // tabEmpty
            // 
            this.tabEmpty.BackColor = Color.FromArgb(195, 195, 195);
            this.tabEmpty.Location = new Point(4, 22);
            this.tabEmpty.Name = "tabEmpty";
            this.tabEmpty.Size = new Size(783, 656);
            this.tabEmpty.TabIndex = 2;
            this.tabEmpty.Text = "Empty";
            // 
            // tabHymns
            // 
            this.tabHymns.BackColor = Color.FromArgb(195, 195, 195);
            this.tabHymns.Controls.Add(this.splitHymns);
            this.tabHymns.Controls.Add(this.label10);
            this.tabHymns.Location = new Point(4, 22);
            this.tabHymns.Name = "tabHymns";
            this.tabHymns.Size = new Size(783, 656);
            this.tabHymns.TabIndex = 0;
            this.tabHymns.Text = "Hymns";
            this.tabHymns.Visible = false;
            // 
            // splitHymns
            // 
            this.splitHymns.Cursor = Cursors.Default;
            this.splitHymns.Dock = DockStyle.Fill;
            this.splitHymns.FixedPanel = FixedPanel.Panel1;
            this.splitHymns.Location = new Point(0, 40);
            this.splitHymns.Name = "splitHymns";
            this.splitHymns.Panel1.Controls.Add(this.hymnSortOptions);
            this.splitHymns.Panel1.Controls.Add(this.listResults);
            this.splitHymns.Panel1.Controls.Add(this.label3);
            this.splitHymns.Panel1.Padding = new Padding(0, 10, 0, 0);
            this.splitHymns.Panel1.SizeChanged += new EventHandler(this.splitHymns_Panel1_SizeChanged);
            this.splitHymns.Panel1MinSize = 200;
            this.splitHymns.Panel2.Controls.Add(this.hymnView);
            this.splitHymns.Panel2MinSize = 100;
            this.splitHymns.Size = new Size(783, 616);
            this.splitHymns.SplitterDistance = 280;
            this.splitHymns.SplitterWidth = 12;
            this.splitHymns.TabIndex = 15;
            // 
            // hymnSortOptions
            // 
            this.hymnSortOptions.Location = new Point(186, 0);
            this.hymnSortOptions.Name = "hymnSortOptions";
            this.hymnSortOptions.Size = new Size(82, 26);
            this.hymnSortOptions.SortMode = SortMode.Alphabetical;
            this.hymnSortOptions.TabIndex = 3;
            this.hymnSortOptions.SortModeChanged += new EventHandler(this.hymnSortOptions_SortModeChanged);
            // 
            // listResults
            // 
            this.listResults.AllowDrop = true;
            this.listResults.AllowReorder = false;
            this.listResults.AllowSelectionOfInvisibleNodes = false;
            this.listResults.AutoScroll = true;
            this.listResults.BackColor = Color.White;
            this.listResults.BorderStyle = BorderStyle.FixedSingle;
            this.listResults.CanNodesHaveChildren = true;
            this.listResults.Cursor = Cursors.Default;
            this.listResults.Dock = DockStyle.Fill;
            this.listResults.Drawing = CustomDrawing.All;
            this.listResults.EntireNodeChecks = false;
            this.listResults.EntireNodeDrags = true;
            this.listResults.HandlesAlignment = CustomTreeView2.VerticalAlignment.Middle;
            this.listResults.ItemHeight = 16;
            this.listResults.ItemIndent = 5;
            this.listResults.Location = new Point(0, 27);
            this.listResults.Margin = new Padding(0);
            this.listResults.Name = "listResults";
            this.listResults.NoNodesText = "No results were found.";
            this.listResults.OwnerDraw = false;
            this.listResults.ScrollOnSelection = false;
            this.listResults.ShowButtons = true;
            this.listResults.ShowHandles = YesNoAuto.Auto;
            this.listResults.ShowHorizontalScrollbar = false;
            this.listResults.ShowIcons = true;
            this.listResults.ShowNoNodesText = true;
            this.listResults.ShowNumbers = true;
            this.listResults.Size = new Size(280, 589);
            this.listResults.SortMode = SortMode.Alphabetical;
            this.listResults.TabIndex = 2;
            this.listResults.TextAlignment = CustomTreeView2.VerticalAlignment.Top;
            this.listResults.Toggle = NodeToggleAgent.DoubleClick;
            this.listResults.AfterSelect += new EventHandler(this.listResults_SelectionChanged);
            // 
            // label3
            // 
            this.label3.Dock = DockStyle.Top;
            this.label3.Font = new Font("Verdana", 7.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new Point(0, 10);
            this.label3.Name = "label3";
            this.label3.Size = new Size(280, 17);
            this.label3.TabIndex = 1;
            this.label3.Text = "Search results:";
            // 
            // hymnView
            // 
            this.hymnView.BackColor = Color.FromArgb(195, 195, 195);
            this.hymnView.Dock = DockStyle.Fill;
            this.hymnView.HymnPackage = null;
            this.hymnView.Location = new Point(0, 0);
            this.hymnView.Name = "hymnView";
            this.hymnView.ShowPrint = true;
            this.hymnView.Size = new Size(491, 616);
            this.hymnView.TabIndex = 0;
            this.hymnView.UseTextMusic = false;
            this.hymnView.FindOtherTunesClicked += new EventHandler(this.hymnView_FindOtherTunesClicked);
            this.hymnView.FindTopicLinkClicked += this.hymnView_FindTopicLinkClicked;
            // 
            // label10
            // 
            this.label10.Dock = DockStyle.Top;
            this.label10.Font = new Font("Verdana", 14.25F, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new Point(0, 0);
            this.label10.Name = "label10";
            this.label10.Size = new Size(783, 40);
            this.label10.TabIndex = 0;
            this.label10.Text = "Find a hymn or song";
            this.label10.TextAlign = ContentAlignment.TopRight;
            // 
            // tabCollect
            // 
            this.tabCollect.BackColor = Color.FromArgb(195, 195, 195);
            this.tabCollect.Controls.Add(this.splitCollects);
            this.tabCollect.Controls.Add(this.label9);
            this.tabCollect.Location = new Point(4, 22);
            this.tabCollect.Name = "tabCollect";
            this.tabCollect.Size = new Size(783, 656);
            this.tabCollect.TabIndex = 3;
            this.tabCollect.Text = "Collect";
            // 
            // splitCollects
            // 
            this.splitCollects.Cursor = Cursors.Default;
            this.splitCollects.Dock = DockStyle.Fill;
            this.splitCollects.FixedPanel = FixedPanel.Panel1;
            this.splitCollects.Location = new Point(0, 40);
            this.splitCollects.Name = "splitCollects";
            this.splitCollects.Panel1.Controls.Add(this.treeCollectResults);
            this.splitCollects.Panel1.Controls.Add(this.labelCollectsCurrent);
            this.splitCollects.Panel1MinSize = 180;
            this.splitCollects.Panel2.Controls.Add(this.htmlPreviewCollect);
            this.splitCollects.Panel2.Controls.Add(this.panelCollectOptions);
            this.splitCollects.Panel2.Controls.Add(this.labelCollectTitle);
            this.splitCollects.Size = new Size(783, 616);
            this.splitCollects.SplitterDistance = 234;
            this.splitCollects.SplitterWidth = 12;
            this.splitCollects.TabIndex = 23;
            // 
            // treeCollectResults
            // 
            this.treeCollectResults.AllowReorder = false;
            this.treeCollectResults.AllowSelectionOfInvisibleNodes = false;
            this.treeCollectResults.AutoScroll = true;
            this.treeCollectResults.BackColor = SystemColors.Window;
            this.treeCollectResults.BorderStyle = BorderStyle.FixedSingle;
            this.treeCollectResults.CanNodesHaveChildren = true;
            this.treeCollectResults.Dock = DockStyle.Fill;
            this.treeCollectResults.Drawing = CustomDrawing.All;
            this.treeCollectResults.EnableDrag = false;
            this.treeCollectResults.EntireNodeChecks = false;
            this.treeCollectResults.EntireNodeDrags = false;
            this.treeCollectResults.ForeColor = Color.Black;
            this.treeCollectResults.HandlesAlignment = CustomTreeView2.VerticalAlignment.Middle;
            this.treeCollectResults.ItemHeight = 16;
            this.treeCollectResults.ItemIndent = 8;
            this.treeCollectResults.LabelEdit = false;
            this.treeCollectResults.Location = new Point(0, 15);
            this.treeCollectResults.Margin = new Padding(0);
            this.treeCollectResults.Name = "treeCollectResults";
            this.treeCollectResults.NoNodesText = "No results were found.";
            this.treeCollectResults.OwnerDraw = false;
            this.treeCollectResults.ScrollOnSelection = false;
            this.treeCollectResults.ShowButtons = false;
            this.treeCollectResults.ShowHandles = YesNoAuto.Auto;
            this.treeCollectResults.ShowHorizontalScrollbar = true;
            this.treeCollectResults.ShowNoNodesText = true;
            this.treeCollectResults.Size = new Size(234, 601);
            this.treeCollectResults.TabIndex = 1;
            this.treeCollectResults.TextAlignment = CustomTreeView2.VerticalAlignment.Top;
            this.treeCollectResults.TextFilter = "";
            this.treeCollectResults.TextSearchType = CollectTextSearchType.ContentAnyWords;
            this.treeCollectResults.Toggle = NodeToggleAgent.DoubleClick;
            this.treeCollectResults.TopicFilter = "";
            this.treeCollectResults.AfterSelect += new EventHandler(this.treeCollectResults_AfterSelect);
            // 
            // labelCollectsCurrent
            // 
            this.labelCollectsCurrent.Dock = DockStyle.Top;
            this.labelCollectsCurrent.Font = new Font("Verdana", 7.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelCollectsCurrent.Location = new Point(0, 0);
            this.labelCollectsCurrent.Name = "labelCollectsCurrent";
            this.labelCollectsCurrent.Size = new Size(234, 15);
            this.labelCollectsCurrent.TabIndex = 0;
            this.labelCollectsCurrent.Text = "Search results:";
            // 
            // htmlPreviewCollect
            // 
            this.htmlPreviewCollect.AutoScroll = true;
            this.htmlPreviewCollect.BackColor = SystemColors.Window;
            this.htmlPreviewCollect.BorderStyle = BorderStyle.FixedSingle;
            this.htmlPreviewCollect.DisableTextSelection = true;
            this.htmlPreviewCollect.Dock = DockStyle.Fill;
            this.htmlPreviewCollect.FormatPaste = true;
            this.htmlPreviewCollect.IsContentCopyrighted = false;
            this.htmlPreviewCollect.Location = new Point(0, 15);
            this.htmlPreviewCollect.Name = "htmlPreviewCollect";
            this.htmlPreviewCollect.PageLayout = false;
            this.htmlPreviewCollect.PageWidth = 8F;
            this.htmlPreviewCollect.ReadOnly = true;
            this.htmlPreviewCollect.Size = new Size(473, 601);
            this.htmlPreviewCollect.TabIndex = 1;
            this.htmlPreviewCollect.TextPadding = 6;
            this.htmlPreviewCollect.Zoom = 100;
            // 
            // panelCollectOptions
            // 
            this.panelCollectOptions.Controls.Add(this.btnCopyCollect);
            this.panelCollectOptions.Controls.Add(this.btnPrintCollect);
            this.panelCollectOptions.Dock = DockStyle.Right;
            this.panelCollectOptions.Enabled = false;
            this.panelCollectOptions.Location = new Point(473, 15);
            this.panelCollectOptions.Name = "panelCollectOptions";
            this.panelCollectOptions.Size = new Size(64, 601);
            this.panelCollectOptions.TabIndex = 9;
            // 
            // btnCopyCollect
            // 
            this.btnCopyCollect.Image = ((Image)(resources.GetObject("btnCopyCollect.Image")));
            this.btnCopyCollect.Location = new Point(8, 62);
            this.btnCopyCollect.Name = "btnCopyCollect";
            this.btnCopyCollect.Size = new Size(56, 56);
            this.btnCopyCollect.TabIndex = 1;
            this.btnCopyCollect.UseVisualStyleBackColor = true;
            this.btnCopyCollect.Click += new EventHandler(this.btnCopyCollect_Click);
            // 
            // btnPrintCollect
            // 
            this.btnPrintCollect.Image = ((Image)(resources.GetObject("btnPrintCollect.Image")));
            this.btnPrintCollect.Location = new Point(8, 0);
            this.btnPrintCollect.Name = "btnPrintCollect";
            this.btnPrintCollect.Size = new Size(56, 56);
            this.btnPrintCollect.TabIndex = 0;
            this.btnPrintCollect.UseVisualStyleBackColor = true;
            this.btnPrintCollect.Click += new EventHandler(this.btnPrintCollect_Click);
            // 
            // labelCollectTitle
            // 
            this.labelCollectTitle.Dock = DockStyle.Top;
            this.labelCollectTitle.Font = new Font("Verdana", 7.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelCollectTitle.Location = new Point(0, 0);
            this.labelCollectTitle.Name = "labelCollectTitle";
            this.labelCollectTitle.Size = new Size(537, 15);
            this.labelCollectTitle.TabIndex = 0;
            this.labelCollectTitle.Text = "Collect:";
            // 
            // label9
            // 
            this.label9.Dock = DockStyle.Top;
            this.label9.Font = new Font("Verdana", 14.25F, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new Point(0, 0);
            this.label9.Name = "label9";
            this.label9.Size = new Size(783, 40);
            this.label9.TabIndex = 0;
            this.label9.Text = "Find a collect";
            this.label9.TextAlign = ContentAlignment.TopRight;
            // 
            // tabProper
            // 
            this.tabProper.BackColor = Color.FromArgb(195, 195, 195);
            this.tabProper.Controls.Add(this.splitPropers);
            this.tabProper.Controls.Add(this.label11);
            this.tabProper.Location = new Point(4, 22);
            this.tabProper.Name = "tabProper";
            this.tabProper.Size = new Size(783, 656);
            this.tabProper.TabIndex = 4;
            this.tabProper.Text = "Proper";
            // 
            // splitPropers
            // 
            this.splitPropers.Cursor = Cursors.Default;
            this.splitPropers.Dock = DockStyle.Fill;
            this.splitPropers.Location = new Point(0, 40);
            this.splitPropers.Name = "splitPropers";
            this.splitPropers.Panel1.Controls.Add(this.treePropers);
            this.splitPropers.Panel1.Controls.Add(this.label5);
            this.splitPropers.Panel2.Controls.Add(this.htmlProper);
            this.splitPropers.Panel2.Controls.Add(this.panelProperOptions);
            this.splitPropers.Panel2.Controls.Add(this.labelNoPropersFound);
            this.splitPropers.Panel2.Controls.Add(this.label6);
            this.splitPropers.Size = new Size(783, 616);
            this.splitPropers.SplitterDistance = 230;
            this.splitPropers.SplitterWidth = 12;
            this.splitPropers.TabIndex = 22;
            // 
            // treePropers
            // 
            this.treePropers.AllowReorder = false;
            this.treePropers.AllowSelectionOfInvisibleNodes = false;
            this.treePropers.AutoScroll = true;
            this.treePropers.BackColor = SystemColors.Window;
            this.treePropers.BorderStyle = BorderStyle.FixedSingle;
            this.treePropers.CanNodesHaveChildren = true;
            this.treePropers.Dock = DockStyle.Fill;
            this.treePropers.Drawing = CustomDrawing.All;
            this.treePropers.EnableDrag = false;
            this.treePropers.EntireNodeChecks = false;
            this.treePropers.EntireNodeDrags = false;
            this.treePropers.HandlesAlignment = CustomTreeView2.VerticalAlignment.Middle;
            this.treePropers.ItemHeight = 16;
            this.treePropers.ItemIndent = 8;
            this.treePropers.LabelEdit = false;
            this.treePropers.Location = new Point(0, 15);
            this.treePropers.Margin = new Padding(0);
            this.treePropers.Name = "treePropers";
            this.treePropers.NoNodesText = "No results were found.";
            this.treePropers.OwnerDraw = false;
            this.treePropers.ScrollOnSelection = false;
            this.treePropers.ShowButtons = false;
            this.treePropers.ShowHandles = YesNoAuto.Auto;
            this.treePropers.ShowHorizontalScrollbar = true;
            this.treePropers.ShowNoNodesText = true;
            this.treePropers.Size = new Size(230, 601);
            this.treePropers.TabIndex = 1;
            this.treePropers.TextAlignment = CustomTreeView2.VerticalAlignment.Top;
            this.treePropers.Toggle = NodeToggleAgent.DoubleClick;
            this.treePropers.AfterSelect += new EventHandler(this.treePropers_AfterSelect);
            // 
            // label5
            // 
            this.label5.Dock = DockStyle.Top;
            this.label5.Font = new Font("Verdana", 7.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new Point(0, 0);
            this.label5.Name = "label5";
            this.label5.Size = new Size(230, 15);
            this.label5.TabIndex = 0;
            this.label5.Text = "Results:";
            // 
            // htmlProper
            // 
            this.htmlProper.AutoScroll = true;
            this.htmlProper.BackColor = SystemColors.Window;
            this.htmlProper.BorderStyle = BorderStyle.FixedSingle;
            this.htmlProper.Cursor = Cursors.IBeam;
            this.htmlProper.DisableTextSelection = false;
            this.htmlProper.Dock = DockStyle.Fill;
            this.htmlProper.FormatPaste = true;
            this.htmlProper.IsContentCopyrighted = false;
            this.htmlProper.Location = new Point(0, 15);
            this.htmlProper.Name = "htmlProper";
            this.htmlProper.PageLayout = false;
            this.htmlProper.PageWidth = 8F;
            this.htmlProper.ReadOnly = true;
            this.htmlProper.Size = new Size(477, 601);
            this.htmlProper.TabIndex = 1;
            this.htmlProper.TextPadding = 6;
            this.htmlProper.Zoom = 100;
            // 
            // panelProperOptions
            // 
            this.panelProperOptions.Controls.Add(this.btnProperties);
            this.panelProperOptions.Controls.Add(this.btnCopyText);
            this.panelProperOptions.Controls.Add(this.btnPrintText);
            this.panelProperOptions.Dock = DockStyle.Right;
            this.panelProperOptions.Enabled = false;
            this.panelProperOptions.Location = new Point(477, 15);
            this.panelProperOptions.Name = "panelProperOptions";
            this.panelProperOptions.Size = new Size(64, 601);
            this.panelProperOptions.TabIndex = 8;
            // 
            // btnProperties
            // 
            this.btnProperties.Image = ((Image)(resources.GetObject("btnProperties.Image")));
            this.btnProperties.Location = new Point(9, 0);
            this.btnProperties.Name = "btnProperties";
            this.btnProperties.Size = new Size(56, 56);
            this.btnProperties.TabIndex = 2;
            this.btnProperties.UseVisualStyleBackColor = true;
            this.btnProperties.Click += new EventHandler(this.btnProperties_Click);
            // 
            // btnCopyText
            // 
            this.btnCopyText.Image = ((Image)(resources.GetObject("btnCopyText.Image")));
            this.btnCopyText.Location = new Point(8, 124);
            this.btnCopyText.Name = "btnCopyText";
            this.btnCopyText.Size = new Size(56, 56);
            this.btnCopyText.TabIndex = 1;
            this.btnCopyText.UseVisualStyleBackColor = true;
            this.btnCopyText.Click += new EventHandler(this.btnCopyProper_Click);
            // 
            // btnPrintText
            // 
            this.btnPrintText.Image = ((Image)(resources.GetObject("btnPrintText.Image")));
            this.btnPrintText.Location = new Point(8, 62);
            this.btnPrintText.Name = "btnPrintText";
            this.btnPrintText.Size = new Size(56, 56);
            this.btnPrintText.TabIndex = 0;
            this.btnPrintText.UseVisualStyleBackColor = true;
            this.btnPrintText.Click += new EventHandler(this.btnPrintProper_Click);
            // 
            // labelNoPropersFound
            // 
            this.labelNoPropersFound.AutoSize = true;
            this.labelNoPropersFound.BackColor = Color.White;
            this.labelNoPropersFound.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelNoPropersFound.Location = new Point(10, 22);
            this.labelNoPropersFound.Name = "labelNoPropersFound";
            this.labelNoPropersFound.Size = new Size(228, 13);
            this.labelNoPropersFound.TabIndex = 7;
            this.labelNoPropersFound.Text = "No propers were found containing the text <x>.";
            this.labelNoPropersFound.Visible = false;
            // 
            // label6
            // 
            this.label6.Dock = DockStyle.Top;
            this.label6.Font = new Font("Verdana", 7.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new Point(0, 0);
            this.label6.Name = "label6";
            this.label6.Size = new Size(541, 15);
            this.label6.TabIndex = 0;
            this.label6.Text = "Text:";
            // 
            // label11
            // 
            this.label11.Dock = DockStyle.Top;
            this.label11.Font = new Font("Verdana", 14.25F, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.label11.Location = new Point(0, 0);
            this.label11.Name = "label11";
            this.label11.Size = new Size(783, 40);
            this.label11.TabIndex = 0;
            this.label11.Text = "Find the propers for a day of the church year";
            this.label11.TextAlign = ContentAlignment.TopRight;
            // 
            // tabBible
            // 
            this.tabBible.BackColor = Color.FromArgb(195, 195, 195);
            this.tabBible.Controls.Add(this.btnBibleCopy);
            this.tabBible.Controls.Add(this.btnBiblePrint);
            this.tabBible.Controls.Add(this.progressSearchBible);
            this.tabBible.Controls.Add(this.labelPericopeCount);
            this.tabBible.Controls.Add(this.label12);
            this.tabBible.Controls.Add(this.htmlBible);
            this.tabBible.Controls.Add(this.btnSearchBible);
            this.tabBible.Controls.Add(this.treeBibleVerses);
            this.tabBible.Controls.Add(this.textSearchBible);
            this.tabBible.Controls.Add(this.linkBibleSearchPericope);
            this.tabBible.Controls.Add(this.linkBibleSearchHymns);
            this.tabBible.Controls.Add(this.label7);
            this.tabBible.Controls.Add(this.label2);
            this.tabBible.Controls.Add(this.label1);
            this.tabBible.Controls.Add(this.label4);
            this.tabBible.Location = new Point(4, 22);
            this.tabBible.Name = "tabBible";
            this.tabBible.Size = new Size(783, 656);
            this.tabBible.TabIndex = 5;
            this.tabBible.Text = "Bible";
            // 
            // btnBibleCopy
            // 
            this.btnBibleCopy.Image = Properties.Resources.clipboard;
            this.btnBibleCopy.Location = new Point(450, 184);
            this.btnBibleCopy.Name = "btnBibleCopy";
            this.btnBibleCopy.Size = new Size(56, 56);
            this.btnBibleCopy.TabIndex = 15;
            this.btnBibleCopy.UseVisualStyleBackColor = true;
            this.btnBibleCopy.Click += new EventHandler(this.btnBibleCopy_Click);
            // 
            // btnBiblePrint
            // 
            this.btnBiblePrint.Image = Properties.Resources.print;
            this.btnBiblePrint.Location = new Point(450, 122);
            this.btnBiblePrint.Name = "btnBiblePrint";
            this.btnBiblePrint.Size = new Size(56, 56);
            this.btnBiblePrint.TabIndex = 14;
            this.btnBiblePrint.UseVisualStyleBackColor = true;
            this.btnBiblePrint.Click += new EventHandler(this.btnBiblePrint_Click);
            // 
            // progressSearchBible
            // 
            this.progressSearchBible.BackColor = SystemColors.Window;
            this.progressSearchBible.ForeColor = Color.Black;
            this.progressSearchBible.Label = "";
            this.progressSearchBible.Location = new Point(14, 132);
            this.progressSearchBible.Maximum = 100;
            this.progressSearchBible.Minimum = 0;
            this.progressSearchBible.Name = "progressSearchBible";
            this.progressSearchBible.Opacity = 35;
            this.progressSearchBible.ShowBorder = true;
            this.progressSearchBible.Size = new Size(132, 11);
            this.progressSearchBible.TabIndex = 7;
            this.progressSearchBible.Value = 0;
            this.progressSearchBible.Visible = false;
            // 
            // labelPericopeCount
            // 
            this.labelPericopeCount.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelPericopeCount.Location = new Point(48, 290);
            this.labelPericopeCount.Name = "labelPericopeCount";
            this.labelPericopeCount.Size = new Size(48, 16);
            this.labelPericopeCount.TabIndex = 11;
            this.labelPericopeCount.Text = "0";
            // 
            // label12
            // 
            this.label12.Dock = DockStyle.Top;
            this.label12.Font = new Font("Verdana", 14.25F, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.label12.Location = new Point(0, 0);
            this.label12.Name = "label12";
            this.label12.Size = new Size(783, 23);
            this.label12.TabIndex = 0;
            this.label12.Text = "Find a Bible verse";
            this.label12.TextAlign = ContentAlignment.TopRight;
            // 
            // htmlBible
            // 
            this.htmlBible.AutoScroll = true;
            this.htmlBible.BackColor = SystemColors.Window;
            this.htmlBible.BorderStyle = BorderStyle.FixedSingle;
            this.htmlBible.Cursor = Cursors.IBeam;
            this.htmlBible.DisableTextSelection = false;
            this.htmlBible.FormatPaste = true;
            this.htmlBible.IsContentCopyrighted = false;
            this.htmlBible.Location = new Point(172, 122);
            this.htmlBible.Name = "htmlBible";
            this.htmlBible.PageLayout = false;
            this.htmlBible.PageWidth = 8F;
            this.htmlBible.ReadOnly = true;
            this.htmlBible.Size = new Size(272, 158);
            this.htmlBible.TabIndex = 9;
            this.htmlBible.TextPadding = 6;
            this.htmlBible.Zoom = 100;
            // 
            // btnSearchBible
            // 
            this.btnSearchBible.Location = new Point(369, 56);
            this.btnSearchBible.Name = "btnSearchBible";
            this.btnSearchBible.Size = new Size(75, 23);
            this.btnSearchBible.TabIndex = 3;
            this.btnSearchBible.Text = "Search";
            this.btnSearchBible.UseVisualStyleBackColor = true;
            this.btnSearchBible.Click += new EventHandler(this.btnSearchBible_Click);
            // 
            // treeBibleVerses
            // 
            this.treeBibleVerses.AllowReorder = false;
            this.treeBibleVerses.AllowSelectionOfInvisibleNodes = false;
            this.treeBibleVerses.AutoScroll = true;
            this.treeBibleVerses.BackColor = SystemColors.Window;
            this.treeBibleVerses.BorderStyle = BorderStyle.FixedSingle;
            this.treeBibleVerses.CanNodesHaveChildren = true;
            this.treeBibleVerses.Drawing = CustomDrawing.All;
            this.treeBibleVerses.EnableDrag = true;
            this.treeBibleVerses.EntireNodeChecks = false;
            this.treeBibleVerses.EntireNodeDrags = false;
            this.treeBibleVerses.HandlesAlignment = CustomTreeView2.VerticalAlignment.Middle;
            this.treeBibleVerses.ItemHeight = 16;
            this.treeBibleVerses.ItemIndent = 8;
            this.treeBibleVerses.LabelEdit = false;
            this.treeBibleVerses.Location = new Point(4, 122);
            this.treeBibleVerses.Margin = new Padding(0);
            this.treeBibleVerses.Name = "treeBibleVerses";
            this.treeBibleVerses.OwnerDraw = false;
            this.treeBibleVerses.ScrollOnSelection = false;
            this.treeBibleVerses.ShowButtons = false;
            this.treeBibleVerses.ShowHandles = YesNoAuto.Auto;
            this.treeBibleVerses.ShowHorizontalScrollbar = true;
            this.treeBibleVerses.Size = new Size(152, 158);
            this.treeBibleVerses.TabIndex = 6;
            this.treeBibleVerses.TextAlignment = CustomTreeView2.VerticalAlignment.Top;
            this.treeBibleVerses.Toggle = NodeToggleAgent.DoubleClick;
            this.treeBibleVerses.WindowPosChanged += new EventHandler(this.treeBibleVerses_WindowPosChanged);
            this.treeBibleVerses.AfterSelect += new EventHandler(this.treeBibleVerses_SelectionChanged);
            // 
            // textSearchBible
            // 
            this.textSearchBible.BorderStyle = BorderStyle.FixedSingle;
            this.textSearchBible.Location = new Point(4, 58);
            this.textSearchBible.Name = "textSearchBible";
            this.textSearchBible.Size = new Size(359, 20);
            this.textSearchBible.TabIndex = 2;
            this.textSearchBible.KeyPress += new KeyPressEventHandler(this.textSearchBible_KeyPress);
            // 
            // linkBibleSearchPericope
            // 
            this.linkBibleSearchPericope.Font = new Font("Verdana", 7.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.linkBibleSearchPericope.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkBibleSearchPericope.LinkColor = Color.FromArgb(61, 79, 145);
            this.linkBibleSearchPericope.Location = new Point(170, 289);
            this.linkBibleSearchPericope.Name = "linkBibleSearchPericope";
            this.linkBibleSearchPericope.Size = new Size(283, 16);
            this.linkBibleSearchPericope.TabIndex = 12;
            this.linkBibleSearchPericope.TabStop = true;
            this.linkBibleSearchPericope.Text = "Show me when this pericope occurs in the lectionary.";
            this.linkBibleSearchPericope.Visible = false;
            this.linkBibleSearchPericope.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkBibleSearchPericope_LinkClicked);
            // 
            // linkBibleSearchHymns
            // 
            this.linkBibleSearchHymns.Font = new Font("Verdana", 7.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.linkBibleSearchHymns.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkBibleSearchHymns.LinkColor = Color.FromArgb(61, 79, 145);
            this.linkBibleSearchHymns.Location = new Point(170, 306);
            this.linkBibleSearchHymns.Name = "linkBibleSearchHymns";
            this.linkBibleSearchHymns.Size = new Size(272, 16);
            this.linkBibleSearchHymns.TabIndex = 13;
            this.linkBibleSearchHymns.TabStop = true;
            this.linkBibleSearchHymns.Text = "Show me hymns based on this pericope.";
            this.linkBibleSearchHymns.Visible = false;
            this.linkBibleSearchHymns.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkBibleSearchHymns_LinkClicked);
            // 
            // label7
            // 
            this.label7.Font = new Font("Verdana", 7.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new Point(4, 290);
            this.label7.Name = "label7";
            this.label7.Size = new Size(48, 16);
            this.label7.TabIndex = 10;
            this.label7.Text = "Count:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Verdana", 7.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new Point(4, 107);
            this.label2.Name = "label2";
            this.label2.Size = new Size(51, 12);
            this.label2.TabIndex = 5;
            this.label2.Text = "Results:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Verdana", 7.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new Point(4, 43);
            this.label1.Name = "label1";
            this.label1.Size = new Size(238, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "Search for the following text or pericope:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new Font("Verdana", 7.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new Point(172, 107);
            this.label4.Name = "label4";
            this.label4.Size = new Size(34, 12);
            this.label4.TabIndex = 8;
            this.label4.Text = "Text:";
            // 
            // toggleLinkHymns
            // 
            this.toggleLinkHymns.Active = true;
            this.toggleLinkHymns.ActiveText = "A hymn or song.";
            this.toggleLinkHymns.Dock = DockStyle.Top;
            this.toggleLinkHymns.InactiveText = "Find a hymn or song using...";
            this.toggleLinkHymns.Location = new Point(16, 54);
            this.toggleLinkHymns.Name = "toggleLinkHymns";
            this.toggleLinkHymns.Padding = new Padding(0, 10, 0, 0);
            this.toggleLinkHymns.Size = new Size(248, 24);
            this.toggleLinkHymns.TabIndex = 1;
            this.toggleLinkHymns.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkHymns_LinkClicked);
            // 
            // hymnSearch
            // 
            this.hymnSearch.Dock = DockStyle.Top;
            this.hymnSearch.GroupText = "";
            this.hymnSearch.Location = new Point(16, 78);
            this.hymnSearch.Name = "hymnSearch";
            this.hymnSearch.Orientation = Orientation.Vertical;
            this.hymnSearch.Padding = new Padding(0, 0, 16, 0);
            this.hymnSearch.ShowSearchReadingsLink = false;
            this.hymnSearch.Size = new Size(248, 284);
            this.hymnSearch.TabIndex = 2;
            this.hymnSearch.Visible = false;
            this.hymnSearch.DoSearch += new EventHandler(this.hymnSearch_DoSearch);
            // 
            // toggleLinkProper
            // 
            this.toggleLinkProper.Active = true;
            this.toggleLinkProper.ActiveText = "The propers for a day in the church year.";
            this.toggleLinkProper.Dock = DockStyle.Top;
            this.toggleLinkProper.InactiveText = "Find a proper using...";
            this.toggleLinkProper.Location = new Point(16, 362);
            this.toggleLinkProper.Name = "toggleLinkProper";
            this.toggleLinkProper.Padding = new Padding(0, 10, 0, 0);
            this.toggleLinkProper.Size = new Size(248, 24);
            this.toggleLinkProper.TabIndex = 4;
            this.toggleLinkProper.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkProper_LinkClicked);
            // 
            // toggleLinkCollect
            // 
            this.toggleLinkCollect.Active = true;
            this.toggleLinkCollect.ActiveText = "Collects.";
            this.toggleLinkCollect.Dock = DockStyle.Top;
            this.toggleLinkCollect.InactiveText = "Find Collects...";
            this.toggleLinkCollect.Location = new Point(16, 793);
            this.toggleLinkCollect.Name = "toggleLinkCollect";
            this.toggleLinkCollect.Padding = new Padding(0, 10, 0, 0);
            this.toggleLinkCollect.Size = new Size(248, 24);
            this.toggleLinkCollect.TabIndex = 5;
            this.toggleLinkCollect.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkCollect_LinkClicked);
            // 
            // toggleLinkBible
            // 
            this.toggleLinkBible.Active = true;
            this.toggleLinkBible.ActiveText = "A Bible verse.";
            this.toggleLinkBible.Dock = DockStyle.Top;
            this.toggleLinkBible.InactiveText = "A Bible verse.";
            this.toggleLinkBible.Location = new Point(16, 953);
            this.toggleLinkBible.Name = "toggleLinkBible";
            this.toggleLinkBible.Padding = new Padding(0, 10, 0, 0);
            this.toggleLinkBible.Size = new Size(248, 24);
            this.toggleLinkBible.TabIndex = 6;
            this.toggleLinkBible.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkBible_LinkClicked);
            // 
            // collectSearch
            // 
            this.collectSearch.Dock = DockStyle.Top;
            this.collectSearch.Location = new Point(16, 817);
            this.collectSearch.Name = "collectSearch";
            this.collectSearch.Padding = new Padding(0, 0, 40, 0);
            this.collectSearch.Size = new Size(248, 136);
            this.collectSearch.TabIndex = 6;
            this.collectSearch.Visible = false;
            this.collectSearch.DoSearch += new EventHandler(this.collectSearch_DoSearch);
            // 
            // button2
            // 
            this.button2.Location = new Point(79, 558);
            this.button2.Name = "button2";
            this.button2.Size = new Size(100, 31);
            this.button2.TabIndex = 8;
            this.button2.Text = "View Clipboard";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Visible = false;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // holidaySearch
            // 
            this.holidaySearch.Dock = DockStyle.Top;
            this.holidaySearch.Location = new Point(16, 386);
            this.holidaySearch.Name = "holidaySearch";
            this.holidaySearch.Padding = new Padding(0, 0, 16, 0);
            this.holidaySearch.Size = new Size(248, 407);
            this.holidaySearch.TabIndex = 0;
            this.holidaySearch.Visible = false;
            this.holidaySearch.DoSearch += new EventHandler(this.holidaySearch_DoSearch);
            // 
            // SearchTask
            // 
            this.Name = "SearchTask";
            this.Size = new Size(1105, 706);
            this.panelSide.ResumeLayout(false);
            this.panelFill.ResumeLayout(false);
            this.panelFill.PerformLayout();
            this.tabWizard.ResumeLayout(false);
            this.tabHymns.ResumeLayout(false);
            this.splitHymns.Panel1.ResumeLayout(false);
            this.splitHymns.Panel2.ResumeLayout(false);
            this.splitHymns.ResumeLayout(false);
            this.tabCollect.ResumeLayout(false);
            this.splitCollects.Panel1.ResumeLayout(false);
            this.splitCollects.Panel2.ResumeLayout(false);
            this.splitCollects.ResumeLayout(false);
            this.panelCollectOptions.ResumeLayout(false);
            this.tabProper.ResumeLayout(false);
            this.splitPropers.Panel1.ResumeLayout(false);
            this.splitPropers.Panel2.ResumeLayout(false);
            this.splitPropers.Panel2.PerformLayout();
            this.splitPropers.ResumeLayout(false);
            this.panelProperOptions.ResumeLayout(false);
            this.tabBible.ResumeLayout(false);
            this.tabBible.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// With disposing false, components is skipped and only the base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in this class, so this branch runs only if something
            // else sets it.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a new TaskIcon on every call and loads both images from embedded resources in
        /// assembly, looked up by their full resource names.
        /// </summary>
        public override TaskIcon GetTaskIcon()
        {
            // viewerOffset and width position the task icon; disabledImage is left null.
            TaskIcon ti    = new TaskIcon(this);
            ti.width       = 60;
            ti.viewerOffset = -2;
            ti.disabledImage = null;
            ti.mouseOutImage = Utilities.FromResource(assembly, "LANROTOR.Artwork.[task_out] search.tiff");
            ti.mouseOverImage = Utilities.FromResource(assembly, "LANROTOR.Artwork.[task_over] search.tiff");
            ti.isMouseOver = false;
            ti.tooltip     = "Select content.";
            return ti;
        }

        /// <summary>
        /// The validate flag is ignored.
        /// </summary>
        public override bool Save(bool validate) {
            // There is no state to persist, so saving always succeeds.
            return true;
        }

        /// <summary>
        /// The four link handlers only forward to the public mode methods, so other code can switch
        /// modes the same way a click does.
        /// </summary>
        private void linkHymns_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            SearchHymns();
        }

        private void linkCollect_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            SearchCollects();
        }

        private void linkProper_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            SearchPropers();
        }

        private void linkBible_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            SearchBible();
        }

        /// <summary>
        /// Switches to hymn mode without searching, so the hymn page shows whatever listResults
        /// held from its last search.
        /// </summary>
        public void SearchHymns() {
            toggleLinkHymns.Active = false;
            toggleLinkProper.Active = true;
            toggleLinkCollect.Active = true;
            toggleLinkBible.Active = true;
            hymnSearch.Visible = true;
            collectSearch.Visible = false;
            holidaySearch.Visible = false;
            // The page is selected last, after the side controls have been set up for the new
            // mode.
            tabWizard.SelectedTab = tabHymns;
        }

        /// <summary>
        /// Same pattern as SearchHymns: only the collect link is made inactive and only
        /// collectSearch is shown.
        /// </summary>
        public void SearchCollects() {
            toggleLinkHymns.Active = true;
            toggleLinkProper.Active = true;
            toggleLinkCollect.Active = false;
            toggleLinkBible.Active = true;
            hymnSearch.Visible = false;
            collectSearch.Visible = true;
            holidaySearch.Visible = false;
            tabWizard.SelectedTab = tabCollect;
        }

        /// <summary>
        /// Same pattern again, with holidaySearch shown and the propers page selected. Callers that
        /// want fresh results run ShowHolidayResults first.
        /// </summary>
        public void SearchPropers() {
            toggleLinkHymns.Active = true;
            toggleLinkProper.Active = false;
            toggleLinkCollect.Active = true;
            toggleLinkBible.Active = true;
            hymnSearch.Visible = false;
            collectSearch.Visible = false;
            holidaySearch.Visible = true;
            tabWizard.SelectedTab = tabProper;
        }

        public void SearchBible() {
            toggleLinkHymns.Active = true;
            toggleLinkProper.Active = true;
            // Exactly one toggle link is inactive, and that one is the current mode. The Bible
            // mode has no side search controls, so all three side panels are hidden here.
            toggleLinkCollect.Active = true;
            toggleLinkBible.Active = false;
            hymnSearch.Visible = false;
            collectSearch.Visible = false;
            // The Bible search uses controls on its own tab rather than in the side panel.
            holidaySearch.Visible = false;
            tabWizard.SelectedTab = tabBible;
        }

        protected override void OnLoad(EventArgs e)
        {
            // The base call comes first, so the Load event is raised before the extra size pass.
            base.OnLoad(e);
            // The size change is raised once after load, so size-dependent layout runs before the
            // first user resize.
            this.OnSizeChanged(e);
        }

        #region Preferences

        /// <summary>
        /// Raised for any preference change; e.Fields says which ones, and only those are
        /// reapplied.
        /// </summary>
        private void preferences_PreferenceChanged(object sender,
            PreferenceChangedEventArgs e)
        {
            DisplayPreferences(e.Fields);
        }

        private void DisplayPreferences(PreferenceField fields)
        {
            // Fields is a bit set. PreferenceField.All passes every test, which is why the
            // constructor call applies all settings at once.
            if ((fields & PreferenceField.ShowHymnNumbersInResults) != 0) {
                // The result tree handles this change itself, and no new search is run here.
                listResults.ShowNumbers = preferences.ShowHymnNumbersInResults;
            }

            if ((fields & PreferenceField.ShowChantLines) != 0 ||
                (fields & PreferenceField.ShowVerseNumbers) != 0)
            {
                // Chant and verse-number settings change the rendered propers. A re-render happens
                // only while the propers tab is visible; otherwise the old HTML stays until the
                // next selection.
                if (tabWizard.SelectedTab == tabProper)
                    RefreshProperHtml();
            }
        }

        #endregion

        #region Search Hymns

        /// <summary>
        /// Restricts the hymn search to hymns sharing the shown hymn's tune meter.
        /// </summary>
        private void hymnView_FindOtherTunesClicked(object sender, EventArgs e) {
            // Assigning replaces any earlier restriction, such as a topic search, rather than
            // adding to it.
            hymnSearch.Restrictions = RestrictHymnSearch.Meter;
            // This assumes a hymn is being shown. The event comes from hymnView, whose HymnPackage
            // is set from the selected result.
            hymnSearch.MeterFilter = hymnView.HymnPackage.Hymn.Tune.meter;
            // Runs the search but does not switch pages, because this event comes from the hymn
            // page itself.
            ShowHymnResults();
        }

        /// <summary>
        /// Restricts the hymn search to a single topic: the one whose link was clicked in the
        /// detail view.
        /// </summary>
        private void hymnView_FindTopicLinkClicked(object sender, FindTopicEventArgs e) {
            hymnSearch.Restrictions = RestrictHymnSearch.Topics;
            // Replacing the restrictions and filters on hymnSearch changes what a later DoSearch
            // from the side panel will use as well.
            hymnSearch.TopicsFilter = new string[] { e.Topic };
            ShowHymnResults();
        }

        private void hymnSearch_DoSearch(object sender, EventArgs e) {
            ShowHymnResults();
        }

        /// <summary>
        /// Copies the filters from the side controls and then runs the search. Callers that set
        /// hymnSearch fields directly must do so before calling this.
        /// </summary>
        private void ShowHymnResults() {
            // Every filter is copied, even ones outside the current Restrictions, so the result
            // tree receives the full state of the search controls.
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

            // Must come after every assignment above, because the tree searches with whatever
            // filters it holds when this is called.
            listResults.DoSearch();
        }

        private void listResults_SelectionChanged(object sender, EventArgs e) {
            // SelectedHymn may be null when nothing is selected, and that clears the detail view.
            hymnView.HymnPackage = listResults.SelectedHymn;
        }

        /// <summary>
        /// Only the sort order of the tree changes; the same results are kept.
        /// </summary>
        private void hymnSortOptions_SortModeChanged(object sender, EventArgs e) {
            listResults.SortMode = hymnSortOptions.SortMode;
        }
        #endregion

        #region Search Propers

        private void holidaySearch_DoSearch(object sender, System.EventArgs e) {
            ShowHolidayResults();
        }

        /// <summary>
        /// Like ShowHymnResults, copies all holiday filters across and then searches. It does not
        /// touch htmlProper, so the previous proper text stays until a new selection is made.
        /// </summary>
        private void ShowHolidayResults() {
            treePropers.Restrictions = holidaySearch.Restrictions;
            treePropers.Lectionary = holidaySearch.Lectionary;
            treePropers.HolidayFilter = holidaySearch.Holidays;
            treePropers.ScriptureFilter = holidaySearch.ScriptureFilter;
            treePropers.TextFilter = holidaySearch.TextFilter;
            treePropers.SeasonFilter = holidaySearch.Seasons;
            // Runs after every filter is set, so the search sees the full current state of
            // holidaySearch.
            treePropers.DoSearch();
        }

        private void treePropers_AfterSelect(object sender, System.EventArgs e) {
            RefreshProperHtml();
        }

        /// <summary>
        /// Called after a tree selection, a chant or verse-number preference change, and a
        /// confirmed properties dialog. Each time it formats the selected set again, against
        /// preferences.Bible, with a new HtmlFormatter.
        /// </summary>
        private void RefreshProperHtml()
        {
            INode node = treePropers.SelectedNode;
            // Only PropersSet tags render. Other nodes, such as grouping nodes, disable print and
            // copy but leave the last HTML shown.
            if (node != null && node.Tag is PropersSet)
            {
                var html = formatter.Format((PropersSet)node.Tag,
                    preferences.Bible, new HtmlFormatter());

                htmlProper.Html = html;
                // Enabling this panel is what makes the print, copy and properties buttons
                // clickable.
                panelProperOptions.Enabled = true;
            }
            else panelProperOptions.Enabled = false;
        }

        /// <summary>
        /// The dialog receives the shared formatter and the stylesheet list, and the using block
        /// disposes it after it closes.
        /// </summary>
        private void btnProperties_Click(object sender, EventArgs e)
        {
            using (var dialog = new ProperFormatterDialog(formatter, preferences.Stylesheets))
            {
                // Only a confirmed dialog re-renders. The formatter instance is shared, so any
                // changes the dialog makes carry over to later renders and copies.
                if (dialog.ShowDialog() == DialogResult.OK)
                    RefreshProperHtml();
            }
        }

        /// <summary>
        /// Prints the HTML currently in the preview, so the print reflects the formatter settings
        /// of the last render.
        /// </summary>
        private void btnPrintProper_Click(object sender, EventArgs e)
        {
            // The notice is passed alongside the previewed HTML for printing.
            Globals.Print(htmlProper.Html,
                "<P>From <I>Lutheran Service Book</I> &copy; 2006 Ixnenor Publishing House.</P>\r\n" +
                "<P>Created by Lutheran Service Builder &copy; 2006 Ixnenor Publishing House.</P>\r\n");
        }

        /// <summary>
        /// Builds an RTF copy next to the shown HTML, then reports success or failure in a message
        /// box.
        /// </summary>
        private void btnCopyProper_Click(object sender, EventArgs e)
        {
            // Stays empty when the selection is not a PropersSet, and the message then shows empty
            // quotes.
            string name = "";
            var node = treePropers.SelectedNode;
            if (node != null && node.Tag is PropersSet)
                name = node.Tag.ToString();

            // When no PropersSet node is selected, the cast passes null to Format. The Print and
            // Copy buttons are reached only through panelProperOptions, which RefreshProperHtml
            // enables only when such a node is selected.
            var rtf = formatter.Format((PropersSet)node.Tag,
                preferences.Bible, new RtfFormatter());

            // The HTML that goes on the clipboard is whatever htmlProper currently shows. The RTF
            // is rebuilt here with the same formatter settings, so the two formats match only if
            // no settings changed since the last RefreshProperHtml.
            if (HtmlEditor.CopyToClipboard(htmlProper.Html, rtf))
            {
                // The message box names the set through its ToString text, taken above.
                MessageBox.Show(
                    "The text of \"" + name + "\" has been copied to the clipboard.",
                    "Lutheran Service Builder", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            else MessageBox.Show(
                "There was an error copying the text of \"" + name +
                "\" to the clipboard.",
                "Lutheran Service Builder", MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
        #endregion

        #region Search Collects

        /// <summary>
        /// Collects have no restriction set; the text, the search type and the topic are copied
        /// across, and the search runs afterwards.
        /// </summary>
        private void collectSearch_DoSearch(object sender, EventArgs e) {
            treeCollectResults.TextFilter = collectSearch.TextFilter;
            treeCollectResults.TextSearchType = collectSearch.TextSearchType;
            treeCollectResults.TopicFilter = collectSearch.TopicFilter;

            treeCollectResults.DoSearch();
        }

        private void treeCollectResults_AfterSelect(object sender, EventArgs e) {
            INode node = treeCollectResults.SelectedNode;
            // Unlike the propers tab, a non-collect selection here also blanks the preview.
            if (node != null && node.Tag is HtmlPackage) {
                HtmlPackage p = (HtmlPackage)node.Tag;
                // The title is put in front of the text so that print and copy, which read this
                // Html, include the collect's name.
                htmlPreviewCollect.Html = Globals.ConcatTitleAndText(p.name, p.html);
                
                // Enables print and copy only while a collect is shown.
                panelCollectOptions.Enabled = true;
            } else {
                htmlPreviewCollect.Html = "";
                
                panelCollectOptions.Enabled = false;
            }
        }

        /// <summary>
        /// Uses the same notice as the propers print.
        /// </summary>
        private void btnPrintCollect_Click(object sender, EventArgs e) {
            Globals.Print(htmlPreviewCollect.Html,
                "<P>From <I>Lutheran Service Book</I> &copy; 2006 Ixnenor Publishing House.</P>\r\n" +
                "<P>Created by Lutheran Service Builder &copy; 2006 Ixnenor Publishing House.</P>\r\n");
        }

        /// <summary>
        /// Goes through Globals.CopyToClipboard with the shown HTML and a notice, so unlike the
        /// propers copy no RTF is built here.
        /// </summary>
        private void btnCopyCollect_Click(object sender, EventArgs e) {
            string name = "";
            INode node = treeCollectResults.SelectedNode;
            // If nothing is selected, the clipboard label stays empty, although the panel is
            // disabled in that case anyway.
            if (node != null && node.Tag is HtmlPackage) 
                name = node.Tag.ToString();

            // The Bible copy button passes the same UsedTextMusic value, with its own notice and
            // passage name.
            Globals.CopyToClipboard(htmlPreviewCollect.Html,
                "<P>From <I>Lutheran Service Book</I> &copy; 2006 Ixnenor Publishing House.</P>\r\n" +
                "<P>Created by Lutheran Service Builder &copy; 2006 Ixnenor Publishing House.</P>\r\n",
                UsedTextMusic.displayMusic, name);
        }
        #endregion

        private void splitHymns_Panel1_SizeChanged(object sender, EventArgs e) {
            // This keeps the sort options right-aligned in Panel1 as the splitter moves. For
            // example, a panel 280 wide and a control 82 wide give Left = 198. (Panel1's width is
            // its splitter distance; Mono's panel reads 0 wide while its tab is hidden.)
            hymnSortOptions.Left = splitHymns.SplitterDistance - hymnSortOptions.Width;
        }

        private void treeBibleVerses_WindowPosChanged(object sender, EventArgs e) {
            // The progress bar follows the tree's client width, minus 18 pixels. For example, a
            // client width of 150 gives a bar 132 pixels wide, which is the designer size.
            progressSearchBible.Width = treeBibleVerses.ClientSize.Width - 18;
        }

        private void textSearchBible_KeyPress(object sender, KeyPressEventArgs e) {
            // Enter starts the same search as the button. Handled is set so the TextBox does not
            // process the key itself.
            if (e.KeyChar == '\r') {
                // Passes this as the sender; the click handler never reads its sender.
                btnSearchBible_Click(this, EventArgs.Empty);
                e.Handled = true;
            }
        }

        private void btnSearchBible_Click(object sender, EventArgs e) {
            // Text that parses as a reference is shown directly. Anything else is treated as a
            // full-text search over preferences.Bible.
            Pericope p = new Pericope(textSearchBible.Text);
            // IsValid decides between the two paths. For example, text that parses as a reference
            // takes the first branch, and a plain phrase takes the search branch.
            if (p.IsValid) {
                // A reference lookup clears the result list but leaves labelPericopeCount at its
                // previous value.
                treeBibleVerses.Nodes.Clear();
                // Shows the passage directly, with no selectable node left in the tree.
                SelectPericope(p);
            } else {
                // BeginUpdate/EndUpdate bracket the search and the node swap, so the tree repaints
                // once rather than once per node. If the search throws, EndUpdate is never
                // reached.
                treeBibleVerses.BeginUpdate();

                // This runs on the UI thread, with progressSearchBible reporting progress. The
                // window stays busy until the search returns.
                var array = preferences.Bible.SearchForReferencesWithText(
                    textSearchBible.Text, false, progressSearchBible);
                
                // The new nodes are collected off the tree, so the old results stay in place until
                // the swap below.
                var nodes = new CustomNodeCollection();
                CustomNode node;

                // Add all nodes...
                foreach (Pericope pText in array) {
                    node = new CustomNode();
                    node.Text = pText.WellFormatedPassage;
                    // Each node keeps its Pericope in Tag, which treeBibleVerses_SelectionChanged
                    // reads back.
                    node.Tag = pText;
                    nodes.Add(node);
                }
                // The whole collection is replaced in one assignment rather than added to node by
                // node. An empty array leaves an empty tree and a count of 0.
                treeBibleVerses.Nodes = nodes;

                treeBibleVerses.EndUpdate();

                // Read after the swap, so the count matches the nodes now in the tree.
                labelPericopeCount.Text = treeBibleVerses.Nodes.Count.ToString();
                // The preview is cleared because none of the new nodes is selected yet.
                SelectPericope(null);
            }
        }

        private void treeBibleVerses_SelectionChanged(object sender, EventArgs e) {
            INode node = treeBibleVerses.SelectedNode;
            // A null node or a non-Pericope tag goes through the clear branch of SelectPericope.
            SelectPericope((node == null) ? null : node.Tag as Pericope);
        }

        /// <summary>
        /// Keeps shownPericope, the preview HTML and the two link visibilities in step; every Bible
        /// display change goes through here.
        /// </summary>
        private void SelectPericope(Pericope pericope)
        {
            // Stored before rendering, so the field already names the new passage while its text
            // is being fetched.
            shownPericope = pericope;
            if (pericope != null)
            {
                // The title is the formatted reference and the body is its text from
                // preferences.Bible, joined by ConcatTitleAndText in the same way as collects.
                htmlBible.Html = Globals.ConcatTitleAndText(
                    pericope.WellFormatedPassage,
                    preferences.Bible.GetTextOfPassage(pericope));

                // The lookup links only appear while a passage is shown, because their handlers
                // read the passage that is shown.
                linkBibleSearchPericope.Visible = true;
                linkBibleSearchHymns.Visible = true;
            }
            else
            {
                htmlBible.Html = "";
                linkBibleSearchPericope.Visible = false;
                linkBibleSearchHymns.Visible = false;
            }
        }

        /// <summary>
        /// Turns the shown passage into a propers search by scripture.
        /// </summary>
        private void linkBibleSearchPericope_LinkClicked(object sender,
            LinkLabelLinkClickedEventArgs e)
        {
            if (shownPericope != null) {
                // Replaces any earlier holiday restriction with scripture alone. The filter is the
                // formatted passage text, not the Pericope object.
                holidaySearch.Restrictions = RestrictHolidaySearch.Scripture;
                holidaySearch.ScriptureFilter = new string[] {
                    shownPericope.WellFormatedPassage};
                // The results are filled before switching tabs, so the propers tab never appears
                // with stale results from an earlier search.
                ShowHolidayResults();
                SearchPropers();
            }
        }

        /// <summary>
        /// Turns the shown passage into a hymn search by scripture.
        /// </summary>
        private void linkBibleSearchHymns_LinkClicked(object sender,
            LinkLabelLinkClickedEventArgs e) {
            if (shownPericope != null) {
                // As with propers, this replaces the previous hymn restriction, so the side
                // controls now hold a scripture search.
                hymnSearch.Restrictions = RestrictHymnSearch.Scripture;
                hymnSearch.ScriptureFilter = new string[] {
                    shownPericope.WellFormatedPassage};
                // The order is the same as for propers: the results are built first, then
                // SearchHymns shows the hymn tab and its side controls.
                ShowHymnResults();
                SearchHymns();
            }
        }

        /// Holds a proper together with its display name.
        public sealed class ProperEx
        {
            /// <summary>
            /// Both fields are public and mutable. Equals compares them, but GetHashCode uses the
            /// inherited hash of the object itself.
            /// </summary>
            public string Name;
            /// <summary>
            /// Neither field is checked in the constructor, so either one may be null.
            /// </summary>
            public Proper Proper;

            public ProperEx(string name, Proper proper) {
                this.Name = name;
                this.Proper = proper;
            }

            /// <summary>
            /// Returns Name, so a ProperEx shows its name wherever it is displayed as text.
            /// </summary>
            public override string ToString() {
                return this.Name;
            }

            /// Cast from proper ex to proper.
            static public explicit operator Proper(ProperEx tx) {
                // Casting a null ProperEx throws, because tx is dereferenced.
                return tx.Proper;
            }

            /// <summary>
            /// Returns false for null or for any other type, because of the is check. Name is
            /// compared with string ==, which compares by value, and Proper with ==. For example,
            /// two ProperEx built from the same name and the same Proper instance compare equal.
            /// </summary>
            public override bool Equals(object obj) {
                return (obj is ProperEx && this.Name == ((ProperEx)obj).Name && (
                    this.Proper == ((ProperEx)obj).Proper));
            }

            public override int GetHashCode() {
                return base.GetHashCode();
            }
        }

        private void button2_Click(object sender, EventArgs e) {
            // Lists every clipboard format, then the RTF text, for inspecting copy output. The
            // button is hidden by default.
            StringBuilder sb = new StringBuilder(); 
            // Reads the clipboard's current data object and lists each format it offers on its own
            // line.
            System.Windows.Forms.IDataObject data = Clipboard.GetDataObject();
            foreach (string format in data.GetFormats()) {
                sb.Append(format + "\r\n");
            }
            
            // Returns an empty string when the clipboard holds no RTF, so the box then lists only
            // the formats.
            string text = Clipboard.GetText(TextDataFormat.Rtf);

            sb.Append(text);
            MessageBox.Show(sb.ToString());
        }

        #region Search Bible
        private void btnBiblePrint_Click(object sender, EventArgs e) {
            Globals.Print(htmlBible.Html,
                "<P>Scripture quotations are from <I>The Holy Bible, English Standard Version</I>, copyright &copy; 2001 by Crossway Bibles, a division of Good News Publishers. Used by permission. All rights reserved.</P>\r\n" +
                "<P>Created by Lutheran Service Builder &copy; 2006 Ixnenor Publishing House.</P>\r\n");
        }

        private void btnBibleCopy_Click(object sender, EventArgs e) {
            // Stays empty when no passage is shown; the passage name is passed to CopyToClipboard
            // with the HTML and notice.
            string pedicopeName = "";
            if (shownPericope != null)
                pedicopeName = shownPericope.WellFormatedPassage;

            // Copies whatever htmlBible currently holds, which is blank after a text search until
            // a result is selected.
            Globals.CopyToClipboard(htmlBible.Html,
                "<P>Scripture quotations are from <I>The Holy Bible, English Standard Version</I>, copyright &copy; 2001 by Crossway Bibles, a division of Good News Publishers. Used by permission. All rights reserved.</P>\r\n" +
                "<P>Created by Lutheran Service Builder &copy; 2006 Ixnenor Publishing House.</P>\r\n",
                UsedTextMusic.displayMusic, pedicopeName);
        }

        #endregion
    }
}
