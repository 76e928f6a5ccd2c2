/*
 * Lists hymns from a set of hymnals as an owner-drawn tree of Result nodes, grouped under hymnal
 * or suggestion headings, and checks each hymn against a set of criteria. Callers set filter
 * values and restriction flags, then start a search through DoSearch, FindRole or ShowSuggestions.
 * That search raises the Search event, whose handler walks each hymnal or suggestion list, passes
 * every hymn through AppendHymn and ProcessResult, and hands the built headings back through the
 * event arguments. Each filter that has a value marks its match field on the result, while the
 * restriction flags decide which misses drop the hymn. A SortMode change reaches the Sort handler,
 * which rebuilds the shown Results in the new order without filtering them again.
 */
namespace LANROTOR
{
    using System;
    using System.Collections;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    using RENVATRA;
    using RENVATRA.Dialogs;
    using RENVATRA.Dialogs.Html;
    using RENVATRA.Recordsets;

    using LANROTOR.Recordsets;

    /// <summary>
    /// Provides a specialized treeview control for hymns, inherits primarily from ResultTree.
    /// </summary>
    [Designer(typeof(ResultTreeDesigner))]
    public sealed class HymnResultTree : RENVATRA.Dialogs.ResultTree
    {
        private ToolTip toolTip;
        /// <summary>
        /// Owns the tooltip, so disposing this container in Dispose releases the tooltip too.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// One format shared by every node draw: no wrapping, trimmed with an ellipsis at word
        /// boundaries when the label is too wide, with tab stops set in the constructor.
        /// </summary>
        private readonly StringFormat format;

        /// <summary>
        /// Bit flags naming the filters a hymn must match to stay in the results. Zero requires
        /// nothing, so a search lists every hymn with its match marks. A value of exactly Suggested
        /// switches the Search handler to suggestion mode.
        /// </summary>
        private RestrictHymnSearch restrictions = 0;
        /// <summary>
        /// Rebuilt whenever the text or the search type changes; while it is null, TextFilter reads
        /// as an empty string, which turns text filtering off.
        /// </summary>
        private TextFilter textFilter;
        /// <summary>
        /// Always built for exact matching, whatever TextSearchType says; null reads as an empty
        /// AuthorFilter.
        /// </summary>
        private TextFilter authorFilter;

        /// <summary>
        /// Captured by ShowSuggestions: the element's current hymn package, which is reselected
        /// after the search, and the holiday and lectionary year index whose suggestion lists fill
        /// the tree.
        /// </summary>
        private HymnPackage selectedPackage;
        private Holiday holiday;
        private int year;

        /// <summary>
        /// When true, OnAfterSelect skips the base call, so selection changes raise no AfterSelect
        /// notification.
        /// </summary>
        private bool suppressSelectEvent;

        private bool showIcons = true;
        private bool showNumbers = true;
        private SortMode sortMode = SortMode.Alphabetical;

        /// <summary>
        /// Indexes into icons; each pair holds the hover image and the normal image of one badge
        /// kind.
        /// </summary>
        private const int BibleActive = 0;
        private const int BibleInactive = 1;
        private const int CopyrightActive = 2;
        private const int CopyrightInactive = 3;
        private const int RoleActive = 4;
        private const int RoleInactive = 5;

        /// <summary>
        /// Applies the designer defaults first, then builds the shared text format and loads the
        /// six badge images from this assembly's embedded resources.
        /// </summary>
        public HymnResultTree()
        {
            InitializeComponent();

            this.UseHandCursor = true;
            this.EnableScrollOnDrag = false;

            // SetTabStops takes the first value as the offset and each later value as the distance
            // from the previous stop, so the stops fall at 20, 120 and 220.
            float[] tabs = new float[] { 20, 100, 100 };
            this.format = new StringFormat();
            this.format.SetTabStops(0, tabs);
            this.format.FormatFlags = StringFormatFlags.NoWrap;
            this.format.Trimming = StringTrimming.EllipsisWord;

            // Replaces the empty default array; the constant indexes above fill its slots, and
            // Dispose releases them.
            this.icons = new Bitmap[6];

            Assembly asm = Assembly.GetAssembly(typeof(HymnResultTree));
            this.icons[BibleActive] = (Bitmap)Utilities.FromResource(asm, "LANROTOR.Artwork.bible2_over.png");
            this.icons[BibleInactive] = (Bitmap)Utilities.FromResource(asm, "LANROTOR.Artwork.bible2_out.png");
            this.icons[CopyrightActive] = (Bitmap)Utilities.FromResource(asm, "LANROTOR.Artwork.copyright_over.png");
            this.icons[CopyrightInactive] = (Bitmap)Utilities.FromResource(asm, "LANROTOR.Artwork.copyright_out.png");
            this.icons[RoleActive] = (Bitmap)Utilities.FromResource(asm, "LANROTOR.Artwork.role_over.png");
            this.icons[RoleInactive] = (Bitmap)Utilities.FromResource(asm, "LANROTOR.Artwork.role_out.png");
        }

        /// <summary>
        /// Hooks the Search and Sort events to this class's handlers, so every search or re-sort
        /// requested of the base tree comes back here to build the nodes.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);

            this.SuspendLayout();

            // surface
            this.surface.AutoScrollOffset = new Point(-68, 0);
            this.surface.Size = new Size(0, 0);

            // toolTip
            this.toolTip.ShowAlways = true;

            // HymnResultTree
            this.BackColor = SystemColors.Window;
            this.Drawing = CustomDrawing.Owner;
            this.EntireNodeDrags = true;
            this.ItemIndent = 5;
            this.LabelEdit = false;
            this.Name = "HymnResultTree";
            this.ShowHandles = YesNoAuto.Auto;
            this.Size = new System.Drawing.Size(144, 110);
            this.Toggle = NodeToggleAgent.GlyphOnly;
            this.Search += new ResultTreeSearchEventHandler(this.HymnResultTree_Search);
            this.Sort += new ResultTreeSearchEventHandler(this.HymnResultTree_Sort);

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Releases the owned grey pen and the badge bitmaps only when called from code;
        /// outlinePenOver is the shared Pens.Black and is not disposed. The null checks let an
        /// empty icon slot pass.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.outlinePenOut != null)
                {
                    this.outlinePenOut.Dispose();
                }

                foreach (Bitmap bitmap in this.icons)
                {
                    if (bitmap != null)
                    {
                        bitmap.Dispose();
                    }
                }

                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Redeclared as private to hide the base property from code that uses this type; the
        /// nested designer also removes it from the property grid.
        /// </summary>
        private new bool LabelEdit
        {
            get { return base.LabelEdit; }
            set { base.LabelEdit = value; }
        }

        private new bool EnableDrag
        {
            get { return base.EnableDrag; }
            set { base.EnableDrag = value; }
        }

        /// <summary>
        /// The first assignment to an empty list only stores the array. Later assignments start a
        /// search when the reference changes. A new array with the same contents therefore searches
        /// again, while editing the items of the current array does not.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public Hymnal[] HymnalsFilter
        {
            get { return this.hymnals; }
            set
            {
                if (this.hymnals.Length == 0)
                {
                    this.hymnals = value;
                }
                else if (this.hymnals != value)
                {
                    this.hymnals = value;
                    this.DoSearch();
                }
            }
        }

        /// <summary>
        /// Reading returns the package of the selected Result, or null when a heading or nothing is
        /// selected. Setting selects the first Result found depth-first for the hymn, or clears the
        /// selection when there is none.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public HymnPackage SelectedHymn
        {
            get
            {
                Result result = this.SelectedResult;
                return (result == null ? null : result.HymnPackage);
            }
            set
            {
                this.SelectedNode = (value == null ? null : this.FindHymn(value.Hymn));
            }
        }

        /// <summary>
        /// Headings are CustomNode rather than Result, so this returns null while one is selected.
        /// </summary>
        [ReadOnly(true), Browsable(false)]
        public Result SelectedResult
        {
            get
            {
                INode node = this.SelectedNode;
                return (node is Result ? (Result)node : null);
            }
            set
            {
                this.SelectedNode = value;
            }
        }

        /// <summary>
        /// Icons change only the painting, so a plain Refresh is enough here.
        /// </summary>
        public bool ShowIcons
        {
            get { return this.showIcons; }
            set
            {
                if (this.showIcons != value)
                {
                    this.showIcons = value;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Unlike ShowIcons, a change calls HardRefresh, because the number prefix changes the
        /// label text drawn in OnDrawNode.
        /// </summary>
        public bool ShowNumbers
        {
            get { return this.showNumbers; }
            set
            {
                if (this.showNumbers != value)
                {
                    this.showNumbers = value;
                    this.HardRefresh();
                }
            }
        }

        /// <summary>
        /// Read as flags by both handlers: Numerical chooses the number sorter over the
        /// alphabetical one, and Categorical nests each hymn under its category path. A change
        /// calls ReSort.
        /// </summary>
        public SortMode SortMode
        {
            get { return this.sortMode; }
            set
            {
                if (this.sortMode != value)
                {
                    this.sortMode = value;
                    this.ReSort();
                }
            }
        }

        /// <summary>
        /// Changing the flags starts no search by itself; FindRole, for example, sets them and then
        /// calls DoSearch.
        /// </summary>
        [ReadOnly(true), Browsable(false)]
        public RestrictHymnSearch Restrictions
        {
            get { return this.restrictions; }
            set
            {
                if (this.restrictions != value)
                {
                    this.restrictions = value;
                }
            }
        }

        /// <summary>
        /// Each flag property in this run sets or clears one bit and leaves the others alone. For
        /// example, with Text set, setting this to true gives Text | Number, and then clearing Text
        /// leaves Number.
        /// </summary>
        [ReadOnly(true), Browsable(false)]
        public bool RestrictSearchByNumber
        {
            get { return ((this.restrictions & RestrictHymnSearch.Number) != 0); }
            set
            {
                if (value)
                {
                    this.restrictions |= RestrictHymnSearch.Number;
                }
                else
                {
                    this.restrictions &= ~RestrictHymnSearch.Number;
                }
            }
        }

        [ReadOnly(true), Browsable(false)]
        public bool RestrictSearchByText
        {
            get { return ((this.restrictions & RestrictHymnSearch.Text) != 0); }
            set
            {
                if (value)
                {
                    this.restrictions |= RestrictHymnSearch.Text;
                }
                else
                {
                    this.restrictions &= ~RestrictHymnSearch.Text;
                }
            }
        }

        [ReadOnly(true), Browsable(false)]
        public bool RestrictSearchByScripture
        {
            get { return ((this.restrictions & RestrictHymnSearch.Scripture) != 0); }
            set
            {
                if (value)
                {
                    this.restrictions |= RestrictHymnSearch.Scripture;
                }
                else
                {
                    this.restrictions &= ~RestrictHymnSearch.Scripture;
                }
            }
        }

        [ReadOnly(true), Browsable(false)]
        public bool RestrictSearchByTune
        {
            get { return ((this.restrictions & RestrictHymnSearch.Tune) != 0); }
            set
            {
                if (value)
                {
                    this.restrictions |= RestrictHymnSearch.Tune;
                }
                else
                {
                    this.restrictions &= ~RestrictHymnSearch.Tune;
                }
            }
        }

        [ReadOnly(true), Browsable(false)]
        public bool RestrictSearchByMeter
        {
            get { return ((this.restrictions & RestrictHymnSearch.Meter) != 0); }
            set
            {
                if (value)
                {
                    this.restrictions |= RestrictHymnSearch.Meter;
                }
                else
                {
                    this.restrictions &= ~RestrictHymnSearch.Meter;
                }
            }
        }

        [ReadOnly(true), Browsable(false)]
        public bool RestrictSearchByRole
        {
            get { return ((this.restrictions & RestrictHymnSearch.Role) != 0); }
            set
            {
                if (value)
                {
                    this.restrictions |= RestrictHymnSearch.Role;
                }
                else
                {
                    this.restrictions &= ~RestrictHymnSearch.Role;
                }
            }
        }

        [ReadOnly(true), Browsable(false)]
        public bool RestrictSearchByTopics
        {
            get { return ((this.restrictions & RestrictHymnSearch.Topics) != 0); }
            set
            {
                if (value)
                {
                    this.restrictions |= RestrictHymnSearch.Topics;
                }
                else
                {
                    this.restrictions &= ~RestrictHymnSearch.Topics;
                }
            }
        }

        [ReadOnly(true), Browsable(false)]
        public bool RestrictSearchByAuthor
        {
            get { return ((this.restrictions & RestrictHymnSearch.Author) != 0); }
            set
            {
                if (value)
                {
                    this.restrictions |= RestrictHymnSearch.Author;
                }
                else
                {
                    this.restrictions &= ~RestrictHymnSearch.Author;
                }
            }
        }

        [ReadOnly(true), Browsable(false)]
        public bool RestrictSearchByCreatedBy
        {
            get { return ((this.restrictions & RestrictHymnSearch.CreatedBy) != 0); }
            set
            {
                if (value)
                {
                    this.restrictions |= RestrictHymnSearch.CreatedBy;
                }
                else
                {
                    this.restrictions &= ~RestrictHymnSearch.CreatedBy;
                }
            }
        }

        [ReadOnly(true), Browsable(false)]
        public bool RestrictSearchToPublicDomain
        {
            get { return ((this.restrictions & RestrictHymnSearch.Copyright) != 0); }
            set
            {
                if (value)
                {
                    this.restrictions |= RestrictHymnSearch.Copyright;
                }
                else
                {
                    this.restrictions &= ~RestrictHymnSearch.Copyright;
                }
            }
        }

        /// <summary>
        /// Starts empty, so the search loops do nothing until hymnals are assigned, and so
        /// HymnalsFilter can tell when it is being assigned for the first time.
        /// </summary>
        private Hymnal[] hymnals = new Hymnal[0];

        /// <summary>
        /// A type change rebuilds textFilter from the current text, because the exact-match flag
        /// given to the TextFilter object depends on the type.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public HymnTextSearchType TextSearchType
        {
            get { return this.textSearchType; }
            set
            {
                if (this.textSearchType != value)
                {
                    this.textSearchType = value;
                    this.textFilter = new TextFilter(this.TextFilter, this.TextExactMatch);
                }
            }
        }

        /// <summary>
        /// The text lives inside a TextFilter object built with the current type's exact-match
        /// setting. Equal text leaves the existing object in place.
        /// </summary>
        [ReadOnly(true), Browsable(false)]
        public string TextFilter
        {
            get { return (this.textFilter == null ? "" : this.textFilter.Filter); }
            set
            {
                if (this.TextFilter != value)
                {
                    this.textFilter = new TextFilter(value, this.TextExactMatch);
                }
            }
        }

        /// <summary>
        /// The default searches stanza text for any of the words, so a text filter set without a
        /// type goes through the stanza word index.
        /// </summary>
        private HymnTextSearchType textSearchType = HymnTextSearchType.ContentAnyWords;
        private string numberFilter = "";
        /// <summary>
        /// Parsed form of numberFilter. The NumberFilter setter keeps the two in step, so
        /// ProcessResult does not parse the filter again for each hymn.
        /// </summary>
        private IntRangeCollection numberRange = new IntRangeCollection();

        [ReadOnly(true), Browsable(false)]
        public string NumberFilter
        {
            get { return this.numberFilter; }
            set
            {
                if (this.numberFilter != value)
                {
                    this.numberFilter = value;
                    this.numberRange = IntRangeCollection.Parse(value);
                }
            }
        }

        private string[] scriptureFilter = new string[0];

        /// <summary>
        /// A null value is stored as an empty array, so UseScriptureFilter can read Length. Array
        /// Equals compares references, so any new array rebuilds pericopeFilter, even one holding
        /// the same passages.
        /// </summary>
        [ReadOnly(true), Browsable(false)]
        public string[] ScriptureFilter
        {
            get { return this.scriptureFilter; }
            set
            {
                if (value == null) value = new string[0];
                if (!(this.scriptureFilter.Equals(value)))
                {
                    this.scriptureFilter = value;
                    this.pericopeFilter = new PericopeCollection(value);
                }
            }
        }

        private Tune tuneFilter = Tune.Empty;

        /// <summary>
        /// Both sides are cast to Record2&lt;Tune, Tunes&gt;, so the != used is the one resolved
        /// for that type rather than any operator declared on Tune.
        /// </summary>
        [ReadOnly(true), Browsable(false)]
        public Tune TuneFilter
        {
            get { return this.tuneFilter; }
            set
            {
                if (((Record2<Tune, Tunes>)this.tuneFilter) != ((Record2<Tune, Tunes>)value))
                {
                    this.tuneFilter = value;
                }
            }
        }

        private string meterFilter = "";

        [ReadOnly(true), Browsable(false)]
        public string MeterFilter
        {
            get { return this.meterFilter; }
            set
            {
                if (this.meterFilter != value)
                {
                    this.meterFilter = value;
                }
            }
        }

        /// <summary>
        /// Role.Empty means no role filter, as UseRoleFilter checks.
        /// </summary>
        private Role roleFilter = Role.Empty;
        private Season seasonFilter = Season.None;
        private Holiday holidaysFilter = Holiday.Empty;

        [ReadOnly(true), Browsable(false)]
        public Role RoleFilter
        {
            get { return this.roleFilter; }
            set
            {
                if (((Record2<Role, Roles>)this.roleFilter) != ((Record2<Role, Roles>)value))
                {
                    this.roleFilter = value;
                }
            }
        }

        private string[] topicsFilter = new string[0];

        /// <summary>
        /// Compares array references. ProcessResult matches the topics case-insensitively.
        /// </summary>
        [ReadOnly(true), Browsable(false)]
        public string[] TopicsFilter
        {
            get { return this.topicsFilter; }
            set
            {
                if (this.topicsFilter != value)
                {
                    this.topicsFilter = value;
                }
            }
        }

        [ReadOnly(true), Browsable(false)]
        public string AuthorFilter
        {
            get { return (this.authorFilter == null ? "" : this.authorFilter.Filter); }
            set
            {
                if (this.AuthorFilter != value)
                {
                    this.authorFilter = new TextFilter(value, true);
                }
            }
        }

        /// <summary>
        /// ProcessResult compares it case-insensitively against the whole createdBy value of each
        /// hymn.
        /// </summary>
        private string createdByFilter = "";

        [ReadOnly(true), Browsable(false)]
        public string CreatedByFilter
        {
            get { return this.createdByFilter; }
            set
            {
                if (this.createdByFilter != value)
                {
                    this.createdByFilter = value;
                }
            }
        }

        /// <summary>
        /// Each Use* property says only that a filter has a value, whatever the restriction flags
        /// are. ProcessResult runs every filter in use to mark matches, and the flags only decide
        /// whether a miss drops the hymn.
        /// </summary>
        internal bool UseTextFilter { get { return this.TextFilter.Length > 0; } }
        internal bool UseNumberFilter { get { return this.NumberFilter.Length > 0; } }
        internal bool UseScriptureFilter { get { return this.ScriptureFilter.Length > 0; } }
        /// <summary>
        /// Checks for null before calling Equals, so a null TuneFilter counts as no filter.
        /// </summary>
        internal bool UseTuneFilter { get { return this.TuneFilter != null && !this.TuneFilter.Equals(Tune.Empty); } }
        internal bool UseMeterFilter { get { return this.MeterFilter.Length > 0; } }
        internal bool UseRoleFilter { get { return this.RoleFilter != null && this.RoleFilter != Role.Empty; } }
        internal bool UseTopicsFilter { get { return this.TopicsFilter.Length > 0; } }
        internal bool UseAuthorFilter { get { return this.AuthorFilter.Length > 0; } }
        internal bool UseCreatedByFilter { get { return this.CreatedByFilter.Length > 0; } }

        /// <summary>
        /// The exact types require every word: the index lookup uses And, and each stanza is then
        /// checked for the literal text. The Title types compare against the hymn name instead of
        /// the stanza text.
        /// </summary>
        bool TextExactMatch { get { return (this.TextSearchType == HymnTextSearchType.TitleExactMatch || this.TextSearchType == HymnTextSearchType.ContentExactMatch); } }
        bool TextSearchTitle { get { return (this.TextSearchType == HymnTextSearchType.TitleExactMatch || this.TextSearchType == HymnTextSearchType.TitleAnyWords); } }

        /// <summary>
        /// Switches the tree to suggestion mode for the service that owns the element. It records
        /// the holiday, the lectionary year index for the service date (0 when there is no
        /// lectionary), the element's suggested packages and its current hymn package, then starts
        /// the search. Any other restriction flags are replaced. A null element, or one without an
        /// owner, changes nothing.
        /// </summary>
        public void ShowSuggestions(ServiceElement element)
        {
            Service service = (element == null ? null : element.Owner);
            if (service != null)
            {
                this.holiday = service.Holiday;
                Lectionary lectionary = (this.holiday == null ? null : this.holiday.Module);
                this.year = (lectionary == null ? 0 : lectionary.GetIndexForDate(service.date));

                this.restrictions = RestrictHymnSearch.Suggested;
                this.packages = element.SuggestedPackages;
                this.selectedPackage = element.Package as HymnPackage;

                // The handler removes itself when it runs, so each call adds one subscription that
                // fires once, after this search.
                base.SearchFinished += new EventHandler(this.HymnResultTree_SearchFinished);
                this.DoSearch();
            }
        }

        /// <summary>
        /// After this, FindHymn returns null and the Sort handler returns at once, because Nodes is
        /// null.
        /// </summary>
        public void Clear()
        {
            base.Nodes = null;
        }

        /// <summary>
        /// Suggested packages from the last ShowSuggestions call; only the HymnPackage items among
        /// them are listed.
        /// </summary>
        PackageCollection packages = new PackageCollection();

        /// <summary>
        /// Builds the headings for one search in newNodes. The finally block always hands them to
        /// e.NewNodes, even after the early return in suggestion mode or an exception, so the
        /// result can be partial or empty.
        /// </summary>
        void HymnResultTree_Search(object sender, ResultTreeSearchEventArgs e)
        {
            CustomNode node = null;
            CustomNodeCollection newNodes = new CustomNodeCollection();
            try
            {
                CustomNodeCollection collection;

                INodeSorter sorter;
                // SortMode is read as flags. The Numerical bit chooses the number sorter;
                // otherwise hymns sort alphabetically.
                if ((this.SortMode & SortMode.Numerical) != 0)
                    sorter = new NumericalResultSorter();
                else
                    sorter = new AlphabeticalNodeSorter();

                bool usePath = (this.SortMode & SortMode.Categorical) != 0;

                // Applies when Restrictions is exactly Suggested, so no filter's restriction bit
                // is set. A miss drops no hymn here, but ProcessResult still marks matches for
                // every filter that has a value. Category paths are never used in this mode.
                if (this.Restrictions == RestrictHymnSearch.Suggested)
                {
                    if (this.UseTextFilter && !this.TextSearchTitle)
                    {
                        // Suggested hymns may come from any hymnal, so the stanza IDs of every
                        // hymnal are gathered before ProcessResult reads them.
                        Collection<Guid> ids = new Collection<Guid>();
                        foreach (Hymnal hymnal in this.hymnals)
                        {
                            foreach (Guid id in GetFilteredStanzaIDs(hymnal))
                            {
                                ids.Add(id);
                            }
                        }
                        this.filteredStanzaIDs = ids;
                    }

                    // The packages handed over by ShowSuggestions come first. The three holiday
                    // lists below are used only when none of those packages produces a node.
                    node = new CustomNode("Built-in Suggestions");
                    foreach (Package package in this.packages)
                    {
                        if (package is HymnPackage)
                        {
                            this.AppendHymn(((HymnPackage)package).Hymn, node.Nodes, false, sorter);
                        }
                    }

                    if (node.Nodes.Count > 0)
                    {
                        newNodes.Add(node);
                    }
                    else
                    {
                        // Hymn of the Day
                        SuggestionCollection suggestions = this.holiday.GetSuggestions(this.year, SuggestionType.HymnOfTheDay);
                        // Each holiday list becomes its own heading, and a heading with no nodes
                        // is dropped. A hymn named in several lists appears under each of them.
                        node = new CustomNode("Hymn of the Day");
                        foreach (Suggestion suggestion in suggestions)
                        {
                            this.AppendHymn(suggestion.Hymn, node.Nodes, false, sorter);
                        }
                        if (node.Nodes.Count > 0)
                        {
                            newNodes.Add(node);
                        }

                        // Hymns for the Readings
                        suggestions = this.holiday.GetSuggestions(this.year, SuggestionType.ForTheReadings);
                        node = new CustomNode("Hymns for the Readings");
                        foreach (Suggestion suggestion in suggestions)
                        {
                            this.AppendHymn(suggestion.Hymn, node.Nodes, false, sorter);
                        }
                        if (node.Nodes.Count > 0) 
                        {
                            newNodes.Add(node);
                        }

                        // Other Suggested Hymns
                        suggestions = this.holiday.GetSuggestions(this.year, SuggestionType.Suggested);
                        node = new CustomNode("Other Suggested Hymns");
                        foreach (Suggestion suggestion in suggestions)
                        {
                            this.AppendHymn(suggestion.Hymn, node.Nodes, false, sorter);
                        }
                        if (node.Nodes.Count > 0)
                        {
                            newNodes.Add(node);
                        }
                    }
                    // The finally block still runs after this return, so the suggestion headings
                    // reach e.NewNodes.
                    return;
                }

                // Counts the filters that are both required and have a value. A search runs only
                // when at least one does, or when no flag is set at all. For example, Restrictions
                // = Number with an empty NumberFilter gives 0 and an empty tree, while
                // Restrictions = 0 lists every hymn.
                int filterCount = 0;
                if (this.RestrictSearchByNumber && this.UseNumberFilter)
                    filterCount++;
                if (this.RestrictSearchByText && this.UseTextFilter)
                    filterCount++;
                if (this.RestrictSearchByScripture && this.UseScriptureFilter)
                    filterCount++;
                if (this.RestrictSearchByTune && this.UseTuneFilter)
                    filterCount++;
                if (this.RestrictSearchByMeter && this.UseMeterFilter)
                    filterCount++;
                if (this.RestrictSearchByRole && this.UseRoleFilter)
                    filterCount++;
                if (this.RestrictSearchByTopics && this.UseTopicsFilter)
                    filterCount++;
                if (this.RestrictSearchByAuthor && this.UseAuthorFilter)
                    filterCount++;
                if (this.RestrictSearchByCreatedBy && this.UseCreatedByFilter)
                    filterCount++;

                if (filterCount > 0 || this.Restrictions == 0)
                {
                    // The progress maximum is the hymn count of all hymnals. Each hymn visited
                    // adds one, whether it is kept or not.
                    int total = 0;
                    foreach (Hymnal hymnal in this.hymnals)
                    {
                        total += hymnal.Hymns.Count;
                    }

                    e.Maximum = total;
                    e.Value = 0;
                    e.Visible = true;

                    foreach (Hymnal hymnal in this.hymnals)
                    {
                        if (hymnal.IsUser)
                        {
                            // This hack gives the UI the chance to redraw itself with
                            // searching-specific changes.  Needed sometimes with user
                            // hymnals.
                            Thread.Sleep(10);
                        }

                        // Replaces the IDs of the previous hymnal, because ProcessResult reads
                        // filteredStanzaIDs for the hymnal being walked.
                        if (this.UseTextFilter && !this.TextSearchTitle)
                        {
                            this.filteredStanzaIDs = GetFilteredStanzaIDs(hymnal);
                        }

                        // One heading per hymnal, kept only if at least one of its hymns passed.
                        node = new CustomNode(hymnal.Name);
                        collection = node.Nodes;
                        foreach (Hymn hymn in hymnal.Hymns)
                        {
                            e.Value += 1;
                            this.AppendHymn(hymn, collection, usePath, sorter);
                        }

                        if (node != null && node.Nodes.Count > 0)
                        {
                            newNodes.Add(node);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown; headings finished before the failure are
                // still returned by the finally block.
                DebugLog.WriteLine("HymnResultTree.HymnResultTree_Search: " + ex.Message);
                DebugLog.WriteLine(ex.StackTrace);
            }
            finally
            {
                e.NewNodes = newNodes;
            }
        }

        /// <summary>
        /// Rebuilds the shown tree in the current SortMode from clones of the existing Results,
        /// without running the filters again.
        /// </summary>
        void HymnResultTree_Sort(object sender, ResultTreeSearchEventArgs e)
        {
            // With nothing shown, the handler leaves e.NewNodes unset.
            if (this.Nodes == null || this.Nodes.Count == 0)
            {
                return;
            }

            INodeSorter sorter;
            if ((this.SortMode & SortMode.Numerical) != 0)
                sorter = new NumericalResultSorter();
            else
                sorter = new AlphabeticalNodeSorter();

            bool usePath = (this.SortMode & SortMode.Categorical) != 0;

            CustomNodeCollection newNodes = new CustomNodeCollection();

            // Progress counts every node, headings included, and goes up by one for each node
            // visited below.
            e.Maximum = this.CountAll;
            e.Value = 0;
            e.Visible = true;

            INode node;
            // Suggestion headings keep their names and order. Only the Results inside each heading
            // are cloned and added again through the new sorter.
            if (this.Restrictions == RestrictHymnSearch.Suggested)
            {
                for (int i = 0; i < this.Nodes.Count; i++)
                {
                    node = this.Nodes[i];
                    CustomNode clone = new CustomNode(node.Text);
                    for (int j = 0; j < node.Nodes.Count; j++)
                    {
                        clone.Nodes.Add(((Result)node.Nodes[j]).Clone(), sorter);
                        e.Value += 1;
                    }
                    newNodes.Add(clone);
                    e.Value += 1;
                }
            }
            else
            {
                // Follows node.Next from the first node and adds a clone of each Result it
                // reaches. Other nodes are skipped, because ReSort builds the headings again from
                // each hymn's path.
                node = this.Nodes[0];
                while (node != null)
                {
                    if (node is Result)
                    {
                        this.ReSort(((Result)node).Clone(), newNodes, usePath, sorter);
                    }
                    node = node.Next;
                    e.Value += 1;
                }
            }

            e.NewNodes = newNodes;
        }

        /// <summary>
        /// The path is the hymnal name, followed by a backslash and the category when usePath is
        /// on. For example, hymnal "Main" with category "Praise" gives "Main\Praise", and just
        /// "Main" with Categorical off. This gives AddUsingPath a path that starts at the hymnal
        /// heading the search created.
        /// </summary>
        private void ReSort(Result result, CustomNodeCollection nodes, bool usePath, INodeSorter sorter)
        {
            string path = (usePath ? result.hymn.GetCategory() : "");

            if (path.Length > 0) path = "\\" + path;

            path = result.hymn.Module.Name + path;

            nodes.AddUsingPath(result, path, sorter);
        }

        /// <summary>
        /// Runs once after a suggestion search. It finds the first Result for the element's current
        /// hymn and gives it the element's own package, so SelectedHymn returns that package. It
        /// then selects that Result, or clears the selection when it is missing.
        /// </summary>
        private void HymnResultTree_SearchFinished(object sender, EventArgs e)
        {
            if (this.restrictions == RestrictHymnSearch.Suggested && this.selectedPackage != null)
            {
                Result result = this.FindHymn(this.selectedPackage.Hymn);
                if (result != null)
                {
                    result.package = this.selectedPackage;
                }
                this.SelectedNode = result;
            }
            // Removing through a newly created delegate works, because delegates compare equal
            // when their target and method match.
            base.SearchFinished -= new EventHandler(this.HymnResultTree_SearchFinished);
        }

        public void SetService(Service service)
        {
        }

        /// <summary>
        /// Replaces every restriction flag with Role alone. Other filters that have values still
        /// mark matches, but their misses no longer drop hymns.
        /// </summary>
        public void FindRole(Role role)
        {
            this.Restrictions = RestrictHymnSearch.Role;
            this.RoleFilter = role;
            this.DoSearch();
        }

        /// <summary>
        /// Compares hymns by reference and returns the first match in a depth-first walk, or null
        /// for a null hymn or an empty tree.
        /// </summary>
        public Result FindHymn(Hymn hymn)
        {
            if (hymn == null)
            {
                return null;
            }
            else
            {
                return this.FindHymnRecursive(this.Nodes, hymn);
            }
        }

        /// <summary>
        /// Set by the Search handler before the hymns are processed; ProcessResult reads it only
        /// for searches of stanza content.
        /// </summary>
        Collection<Guid> filteredStanzaIDs;

        // The ids of a hymnal's stanzas whose words match the text filter.
        Collection<Guid> GetFilteredStanzaIDs(Hymnal hymnal)
        {
            // Exact types combine the word lookups with And, so a stanza must hold every word;
            // other types use Or, so any one word is enough.
            return hymnal.Stanzas.Index.GetGuids(Globals.GetIndexWords(this.textFilter.Filter), (this.TextExactMatch ? IndexCombineMode.And : IndexCombineMode.Or));
        }

        public void SetServiceElement(ServiceElement element)
        {
        }

        /// <summary>
        /// Parsed form of ScriptureFilter, rebuilt by its setter.
        /// </summary>
        PericopeCollection pericopeFilter = new PericopeCollection();

        /// <summary>
        /// Receives a result, checks it against the current search criteria, and sets its "match" properties accordingly.
        /// </summary>
        /// <param name="result">The result to process.</param>
        /// <returns>True if the result passed to it should remain in the result list.</returns>
        protected bool ProcessResult(ref Result result)
        {
            // Each filter that has a value sets its match field on result. A miss returns false
            // only when that filter's restriction bit is set, and the match fields of later
            // filters then stay unset.
            if (this.UseTextFilter)
            {
                if (this.TextSearchTitle)
                {
                    result.textMatch = this.textFilter.IsFoundIn(result.hymn.name);
                }
                else
                {
                    string stanzaText;

                    // The mask starts as the hymn's standard stanzas and gains each matching
                    // stanza, with no duplicates, before it is stored on the package.
                    StanzaCollection stanzas = result.hymn.Stanzas.GetStandardCollection();

                    foreach (Stanza stanza in result.hymn.Stanzas)
                    {
                        if (this.filteredStanzaIDs.Contains(stanza.id))
                        {
                            // The index lookup works on words, so exact searches also check the
                            // literal text of the stanza after converting it from HTML. A stanza
                            // that fails is skipped and adds nothing.
                            if (this.TextExactMatch)
                            {
                                stanzaText = HtmlParser.HtmlToUnicode(stanza.text);
                                if (!this.textFilter.IsFoundIn(stanzaText))
                                {
                                    continue;
                                }
                            }
                            result.textMatch = true;
                            if (! stanzas.Contains(stanza))
                            {
                                stanzas.Add(stanza);
                            }
                        }
                    }

                    result.HymnPackage.StanzaMask = stanzas;
                }

                if (this.RestrictSearchByText && !result.textMatch)
                {
                    return false;
                }
            }

            IntRangeCollection numberRange = this.numberRange;

            if (this.UseNumberFilter)
            {
                int intResult;
                // When the number is not a plain integer, for example "12a", numberMatch is not
                // set here.
                if (Int32.TryParse(result.hymn.number, out intResult))
                {
                    result.numberMatch = numberRange.Contains(intResult);
                }

                if (this.RestrictSearchByNumber && !result.numberMatch)
                {
                    return false;
                }
            }

            if (this.UseScriptureFilter)
            {
                Pericope foundPericope = null;
                // The out value is the passage found in the hymn's own scripture list, or null;
                // only a non-null value counts as a match.
                this.pericopeFilter.CompareAgainst(new PericopeCollection(result.hymn.GetScripture()), out foundPericope);
                result.scriptureMatch = (foundPericope != null);
                if (this.RestrictSearchByScripture && !result.scriptureMatch)
                {
                    return false;
                }
            }

            if (this.UseTuneFilter)
            {
                if (result.hymn.Tune.Equals(this.TuneFilter))
                {
                    result.tuneMatch = true;
                }

                if (this.RestrictSearchByTune && !result.tuneMatch)
                {
                    return false;
                }
            }

            if (this.UseMeterFilter)
            {
                // Meters are compared with ordinary string equality, so case and spacing must
                // match exactly.
                if (result.hymn.Tune.meter == this.MeterFilter)
                {
                    result.meterMatch = true;
                }

                if (this.RestrictSearchByMeter && !result.meterMatch)
                {
                    return false;
                }
            }

            if (this.UseRoleFilter)
            {
                result.roleMatch = (result.hymn.Role == this.RoleFilter);

                if (this.RestrictSearchByRole && !result.roleMatch)
                {
                    return false;
                }
            }

            if (this.UseTopicsFilter)
            {
                // Every hymn topic is compared case-insensitively with every filter topic, and one
                // equal pair is enough to match.
                foreach (string topic in result.hymn.topics)
                {
                    foreach (string filterTopic in this.TopicsFilter)
                    {
                        if (topic.ToLower() == filterTopic.ToLower())
                        {
                            result.topicMatch = true;
                        }
                    }
                }

                if (this.RestrictSearchByTopics && !result.topicMatch)
                {
                    return false;
                }
            }

            if (this.UseAuthorFilter)
            {
                // Stops at the first author whose line contains the filter.
                AuthorCollection authors = result.hymn.GetAuthors();
                foreach (Author author in authors)
                {
                    if (this.authorFilter.IsFoundIn(author.Line))
                    {
                        result.authorMatch = true;
                        break;
                    }
                }

                if (this.RestrictSearchByAuthor && !result.authorMatch)
                {
                    return false;
                }
            }

            if (this.UseCreatedByFilter)
            {
                // Case-insensitive comparison of the whole string, not a search for a part of it.
                result.createdByMatch = (result.hymn.createdBy.ToLower() == this.createdByFilter.ToLower());

                if (this.RestrictSearchByCreatedBy && !result.createdByMatch)
                {
                    return false;
                }
            }

            result.publicDomain = result.hymn.IsPublicDomain;

            if (this.RestrictSearchToPublicDomain && !result.publicDomain)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Weights the matches: scripture 3, role 2, season 2, public domain 1. The sum is
        /// subtracted from 99 and written as three digits, so stronger matches give smaller strings
        /// that sort first as text. For example, scripture plus public domain gives 99 - 4 = 95,
        /// written "095".
        /// </summary>
        private string GetResultPriority(Result result)
        {
            int num = 0;

            if (result.scriptureMatch) num += 3;
            if (result.roleMatch) num += 2;
            if (result.seasonMatch) num += 2;
            if (result.publicDomain) num += 1;

            return (99 - num).ToString("000");
        }

        /// <summary>
        /// Checks each node, then its children, before moving to the next sibling; a null
        /// collection ends that branch.
        /// </summary>
        private Result FindHymnRecursive(INodeCollection nodes, Hymn hymn)
        {
            if (nodes == null)
            {
                return null;
            }
            else
            {
                Result result;
                foreach (INode node in nodes)
                {
                    result = node as Result;
                    if (result != null && result.hymn == hymn)
                    {
                        return result;
                    }

                    result = this.FindHymnRecursive(node.Nodes, hymn);
                    if (result != null)
                    {
                        return result;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Null hymns and hymns rejected by ProcessResult add nothing and return null. Otherwise
        /// the Result is placed in collection under its category path (empty when usePath is
        /// false), in the position the sorter gives it.
        /// </summary>
        private Result AppendHymn(Hymn hymn, CustomNodeCollection collection, bool usePath, INodeSorter sorter)
        {
            if (hymn == null)
                return null;

            Result result = new Result(hymn);
            if (this.ProcessResult(ref result) == false)
                return null;

            string path = (usePath ? hymn.GetCategory() : "");
            collection.AddUsingPath(result, path, sorter);

            return result;
        }

        /// <summary>
        /// Replaced in the constructor by a six-slot array filled from resources.
        /// </summary>
        internal Bitmap[] icons = new Bitmap[0];
        /// <summary>
        /// Source rectangle of each badge image: its top-left 17 by 14 pixels, the same size as
        /// each drawn slot.
        /// </summary>
        public readonly Rectangle IconBounds = new Rectangle(0, 0, 17, 14);
        internal readonly Pen outlinePenOver = Pens.Black;
        /// <summary>
        /// Owned by this control and disposed in Dispose.
        /// </summary>
        internal readonly Pen outlinePenOut = new Pen(Color.FromArgb(166, 166, 166));

        /// <summary>
        /// Draws the default node first and then the label over it. Results get "number name" text
        /// with room kept for badges on the right; headings get bold text.
        /// </summary>
        protected override void OnDrawNode(DrawNodeEventArgs2 e)
        {
            e.DrawDefault();

            Rectangle bounds = e.textBounds;

            if (e.node is Result)
            {
                Result result = (Result)e.node;

                string text = result.hymn.name;
                if (this.ShowNumbers) text = result.hymn.number + " " + text;

                // The badge strip is 18 pixels per icon minus 5, so three icons take 49 pixels,
                // and none is kept while dragging. With no icons the value is -5, which widens the
                // text bounds by 5.
                int iconWidth = (e.isInDrag ? 0 : result.Icons.Count * 18 - 5);

                bounds.Width -= iconWidth;
                e.graphics.DrawString(text, this.Font, Brushes.Black, bounds, this.format);

                if (this.showIcons && !e.isInDrag)
                {
                    // Badges are drawn right to left. left starts 3 pixels inside the right edge
                    // and drops by 18 before each draw, so the first badge spans Right-21 to
                    // Right-4.
                    int left = e.textBounds.Right - 3;
                    foreach (Icon icon in result.Icons)
                    {
                        // Shows the hover images while the mouse is over the node.
                        Image image = (e.isMouseOver ? icon.activeImage : icon.image);
                        if (image != null)
                        {
                            e.graphics.DrawImage(image, new Rectangle(left -= 18, e.textBounds.Top, 17, 14), this.IconBounds, GraphicsUnit.Pixel);
                        }
                    }
                }
            }
            else
            {
                // A bold font is created for each heading draw and disposed in finally, even if
                // drawing throws.
                Font boldFont = new Font(this.Font, FontStyle.Bold);
                try
                {
                    e.graphics.DrawString(e.node.Text, boldFont, Brushes.Black, bounds, this.format);
                }
                finally
                {
                    if (boldFont != null)
                    {
                        boldFont.Dispose();
                    }
                }
            }
        }

        protected override DragDropEffects GetDragDropEffects(INode node)
        {
            // Every drag offers only the Link effect.
            return DragDropEffects.Link;
        }

        public override bool CanSelectNodeInternal(INode node)
        {
            // Only Results can be selected, so clicking a heading selects nothing.
            return (node is Result);
        }

        public override bool CanDragNode(INode node)
        {
            // Headings cannot be dragged, even when the base tree would allow it.
            return (base.CanDragNode(node) && (node is Result));
        }

        public override bool CanDropOnNode(INode dragNode, ref INode dropTarget)
        {
            // No node accepts a drop, so this tree works only as a drag source.
            return false;
        }

        protected override void OnAfterSelect(EventArgs e)
        {
            // Skips the base call while suppressSelectEvent is true.
            if (!this.suppressSelectEvent)
            {
                base.OnAfterSelect(e);
            }
        }

        /// <summary>
        /// The class's Designer attribute selects this designer, which removes these three
        /// properties from the designer's property list for this control.
        /// </summary>
        public sealed class ResultTreeDesigner : ControlDesigner
        {
            protected override void PostFilterProperties(IDictionary properties)
            {
                properties.Remove("EnableDelete");
                properties.Remove("EnableDrag");
                properties.Remove("LabelEdit");
            }
        }
    }
}
