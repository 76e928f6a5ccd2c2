/*
 * Searches a lectionary's holidays, year by year through its series, and turns each
 * holiday-and-year pair that passes the active filters into a result node. Callers set the filter
 * properties (holiday, scripture, text, season) and the restriction flags before the tree raises
 * its Search event, which InitializeComponent wires to HolidayResultTree_Search. Each filter has
 * two switches: a non-empty filter value turns its check on, and the matching bit in Restrictions
 * decides whether a failing entry is dropped. With the bit clear the check still runs but the
 * entry is added anyway. The handler also reports progress through the event arguments.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using RENVATRA;
using RENVATRA.Dialogs;
using LANROTOR.Recordsets;

namespace LANROTOR
{
    /// <summary>
    /// Implements a ResultTree that searches the propers of the lectionary's holidays.
    /// </summary>
    public sealed partial class HolidayResultTree : ResultTree
    {
        /// <summary>
        /// Bit set of RestrictHolidaySearch flags, read and written one bit at a time by the four
        /// RestrictSearchBy properties.
        /// </summary>
        private RestrictHolidaySearch restrictions;
        /// <summary>
        /// The array filters start empty rather than null so the Length checks in the Use
        /// properties work before any setter runs.
        /// </summary>
        private Holiday[] holidayFilter = new Holiday[0];
        private string[] scriptureFilter = new string[0];
        /// <summary>
        /// Parsed form of scriptureFilter; the ScriptureFilter setter rebuilds it whenever the
        /// string array is replaced, so the two stay in step.
        /// </summary>
        private PericopeCollection pericopeFilter = new PericopeCollection();
        private HymnTextSearchType textSearchType = HymnTextSearchType.ContentAnyWords;
        private ProperSearchType properSearchType = ProperSearchType.Anything;
        private Season[] seasonFilter = new Season[0];
        private Lectionary lectionary;
        /// <summary>
        /// Null until TextFilter or TextSearchType is first set; meanwhile the TextFilter getter
        /// reports an empty string, which keeps UseTextFilter false.
        /// </summary>
        private TextFilter textFilter;

        public HolidayResultTree() : base()
        {
            this.InitializeComponent();
            this.UseHandCursor = true;

            this.EnableScrollOnDrag = false;
        }

        [BrowsableAttribute(false), ReadOnly(true)]
        public RestrictHolidaySearch Restrictions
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

        [BrowsableAttribute(false), ReadOnly(true)]
        public bool RestrictSearchByDay
        {
            get { return (this.restrictions & RestrictHolidaySearch.Day) != 0; }
            set
            {
                // Sets or clears only the Day bit and leaves the others alone; e.g. with
                // restrictions holding Scripture, setting true gives Scripture | Day, and setting
                // false afterwards gives Scripture again.
                if (value)
                    this.restrictions |= RestrictHolidaySearch.Day;
                else
                    this.restrictions &= ~RestrictHolidaySearch.Day;
            }
        }

        [BrowsableAttribute(false), ReadOnly(true)]
        public bool RestrictSearchByScripture
        {
            get { return (this.restrictions & RestrictHolidaySearch.Scripture) != 0; }
            set
            {
                if (value)
                    this.restrictions |= RestrictHolidaySearch.Scripture;
                else
                    this.restrictions &= ~RestrictHolidaySearch.Scripture;
            }
        }

        [BrowsableAttribute(false), ReadOnly(true)]
        public bool RestrictSearchByText
        {
            get { return (this.restrictions & RestrictHolidaySearch.Text) != 0; }
            set
            {
                if (value)
                    this.restrictions |= RestrictHolidaySearch.Text;
                else
                    this.restrictions &= ~RestrictHolidaySearch.Text;
            }
        }

        [BrowsableAttribute(false), ReadOnly(true)]
        public bool RestrictSearchBySeason
        {
            get { return (this.restrictions & RestrictHolidaySearch.Season) != 0; }
            set
            {
                if (value)
                    this.restrictions |= RestrictHolidaySearch.Season;
                else
                    this.restrictions &= ~RestrictHolidaySearch.Season;
            }
        }

        [BrowsableAttribute(false), ReadOnly(true)]
        public Lectionary Lectionary
        {
            get { return this.lectionary; }
            set { if ( this.lectionary != value) this.lectionary = value; }
        }

        [BrowsableAttribute(false), ReadOnly(true)]
        public LANROTOR.Recordsets.Holiday[] HolidayFilter
        {
            get { return this.holidayFilter; }
            // A null value becomes an empty array, which turns UseHolidayFilter off rather than
            // leaving a null for the search to read.
            set { if ( HolidayFilter != value ) holidayFilter = value == null ? new Holiday[0] : value; }
        }

        [BrowsableAttribute(false), ReadOnly(true)]
        public string[] ScriptureFilter
        {
            get { return this.scriptureFilter; }
            set {
                // Like the other array setters this one replaces null with an empty array, so the
                // PericopeCollection and later the Length check in UseScriptureFilter never work
                // on null.
                if (value == null) value = new string[0];
                if (!this.scriptureFilter.Equals(value))
                {
                    this.scriptureFilter = value;
                    this.pericopeFilter = new PericopeCollection(value);
                }
            }
        }

        [BrowsableAttribute(false), ReadOnly(true)]
        public HymnTextSearchType TextSearchType
        {
            get { return this.textSearchType; }
            set
            {
                if (this.textSearchType != value)
                {
                    this.textSearchType = value;
                    // A TextFilter takes its exact-match choice when it is built, so changing the
                    // search type rebuilds it from the current text with the new TextExactMatch;
                    // with no text set yet this builds a filter over an empty string.
                    textFilter = new TextFilter(this.TextFilter, this.TextExactMatch);
                }
            }
        }

        [BrowsableAttribute(false), ReadOnly(true)]
        public ProperSearchType ProperSearchType
        {
            get { return this.properSearchType; }
            set { if ( this.properSearchType != value) this.properSearchType = value; }
        }

        [BrowsableAttribute(false), ReadOnly(true)]
        public string TextFilter
        {
            get { return textFilter != null ? textFilter.Filter : ""; }
            // Builds a new filter with the current exact-match setting; an equal string leaves the
            // existing filter in place.
            set { if (this.TextFilter != value)
                textFilter = new TextFilter(value, this.TextExactMatch); }
        }

        [BrowsableAttribute(false), ReadOnly(true)]
        public LANROTOR.Recordsets.Season[] SeasonFilter
        {
            get { return this.seasonFilter; }
            set { if ( this.SeasonFilter != value ) seasonFilter = value == null ? new Season[0] : value; }
        }

        /// <summary>
        /// True for both ExactMatch kinds, title or content; every TextFilter built here receives
        /// this value.
        /// </summary>
        private bool TextExactMatch { get { return TextSearchType == HymnTextSearchType.TitleExactMatch || TextSearchType == HymnTextSearchType.ContentExactMatch; } }

        private bool TextSearchTitle { get { return TextSearchType == HymnTextSearchType.TitleExactMatch || TextSearchType == HymnTextSearchType.TitleAnyWords; } }

        /// <summary>
        /// These four report only whether a filter has content; they switch a check on in the
        /// search, while the RestrictSearchBy flags decide whether failing entries are excluded.
        /// </summary>
        internal bool UseHolidayFilter { get { return this.HolidayFilter.Length > 0; } }

        internal bool UseScriptureFilter { get { return this.ScriptureFilter.Length > 0; } }

        internal bool UseTextFilter { get { return this.TextFilter.Length > 0; } }

        internal bool UseSeasonFilter { get { return this.SeasonFilter.Length > 0; } }

        private void HolidayResultTree_Search(object sender, ResultTreeSearchEventArgs e)
        {
            // Without a lectionary the handler returns before setting progress or adding any
            // nodes.
            if ( this.lectionary == null ) return;

            var holidays = this.lectionary.Holidays.ToArray(false);
            // Restricting by day replaces the lectionary's list with holidayFilter outright, so an
            // empty holiday filter with the Day bit set yields no results.
            if (this.RestrictSearchByDay) holidays = this.holidayFilter;

            // One progress step per holiday per series year: e.g. 4 holidays in a 3-year series
            // give a maximum of 12.
            e.Maximum = holidays.Length*this.lectionary.SeriesLength;
            e.Value = 0;
            e.Visible = true;

            foreach (var h in holidays)
            {
                for (int i=0; i<this.lectionary.SeriesLength; i++)
                {
                    var propersCollection = h.propersForYear[i];

                    // Counted before any filter, so skipped entries still advance the progress and
                    // Value ends equal to Maximum.
                    e.Value++;

                    if (this.UseScriptureFilter)
                    {
                        Pericope match;
                        // match comes back null when no pericope in this proper's references meets
                        // the filter; only that null is used here.
                        pericopeFilter.CompareAgainst(new PericopeCollection(propersCollection.GetReferences()), out match);

                        if (this.RestrictSearchByScripture && match == null)
                            continue;
                    }

                    if (this.UseTextFilter)
                    {
                        bool isWordFound = false;
                        // Each ProperSearchType bit chooses one proper whose html is searched, and
                        // a hit in any chosen proper sets isWordFound; if none of these four bits
                        // is set, nothing is searched and a restricted text search drops the
                        // entry.
                        if ((this.ProperSearchType & ProperSearchType.Introit) != 0)
                            isWordFound |= textFilter.IsFoundIn(propersCollection["Introit"].html);
                        if ((this.ProperSearchType & ProperSearchType.Gradual) != 0)
                            isWordFound |= textFilter.IsFoundIn(propersCollection["Gradual"].html);
                        if ((this.ProperSearchType & ProperSearchType.Verse) != 0)
                            isWordFound |= textFilter.IsFoundIn(propersCollection["Verse"].html);
                        if ((this.ProperSearchType & ProperSearchType.Collect) != 0)
                            isWordFound |= textFilter.IsFoundIn(propersCollection["Collect"].html);

                        if (this.RestrictSearchByText && !isWordFound)
                            continue;
                    }

                    if (this.UseSeasonFilter)
                    {
                        bool isSeasonFound = false;
                        // The holiday's season only has to equal one entry of the filter for the
                        // check to pass.
                        foreach (var season in this.seasonFilter)
                        {
                            if (h.season == season)
                                isSeasonFound = true;
                        }

                        if (this.RestrictSearchBySeason && !isSeasonFound)
                            continue;
                    }

                    // Each node pairs the holiday with the year index i, so one holiday can appear
                    // once per series year.
                    e.NewNodes.Add(new CustomNode(new PropersSet(h, i)));
                }
            }
        }
    }
}
