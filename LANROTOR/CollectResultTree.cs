/*
 * Lists the collects from a set of hymnals that pass a text filter and a topic filter. The caller
 * sets Hymnals and the filters, and the base class raises Search. CollectResultTree_Search then
 * walks every collect of every hymnal and adds a node for each match to the event's new nodes.
 * TextSearchType chooses both the field that is checked and whether the text must match exactly.
 */
using RENVATRA.Dialogs;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// Displays a list of collect search results.
	/// </summary>
	public sealed class CollectResultTree : ResultTree
	{
		private System.ComponentModel.IContainer components;

		private Hymnal[] hymnals;
		private string textFilter = "";
		private CollectTextSearchType textSearchType = CollectTextSearchType.ContentAnyWords;
		private string topicFilter = "";

		public CollectResultTree()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			base.SuspendLayout();
			this.surface.Size = new System.Drawing.Size(167, 0);
			this.BackColor = System.Drawing.Color.White;
			base.Drawing = CustomDrawing.NetFrameworkNative;
			base.EnableDrag = false;
			this.ForeColor = System.Drawing.Color.Black;
			base.LabelEdit = false;
			base.Name = "CollectResultTree";
			base.Size = new System.Drawing.Size(167, 116);
			base.Toggle = NodeToggleAgent.NoIcons;
			base.Search += new RENVATRA.Dialogs.ResultTreeSearchEventHandler(this.CollectResultTree_Search);
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		[System.ComponentModel.ReadOnly(true)]
		[System.ComponentModel.Browsable(false)]
        /// <summary>
        /// Which hymnals to search through.
        /// </summary>
		public Hymnal[] Hymnals
		{
			get
			{
				return this.hymnals;
			}
			set
			{
				if (this.hymnals != value)
				{
					this.hymnals = value;
					// Enabled follows whether an array is set, so the control is off while there
					// are no hymnals for the search loop to walk.
					base.Enabled = (value != null);
				}
			}
		}

        /// <summary>
        /// The text to search for.
        /// </summary>
		public string TextFilter
		{
			get
			{
				return this.textFilter;
			}
			set
			{
				this.textFilter = value;
            }
        }//end TextFilter

        /// <summary>
        /// The type of search to do.
        /// </summary>
        public CollectTextSearchType TextSearchType
		{
			get
			{
				return this.textSearchType;
			}
			set
			{
				this.textSearchType = value;
            }
        }//end TextSearchType

        /// <summary>
        /// The text that the collect topics must contain.
        /// </summary>
		public string TopicFilter
		{
			get
			{
				return this.topicFilter;
			}
			set
			{
				this.topicFilter = value;
            }
        }//end TopicFilter

        /// <summary>
        /// Null nodes and nodes with no Tag are refused, so only nodes that carry a payload can be
        /// selected.
        /// </summary>
        public override bool CanSelectNodeInternal(RENVATRA.INode node)
        {
            return (node != null && node.Tag != null);
        }//end CanSelectNodeInternal

        /// <summary>
        /// Progress goes into e.Value: it starts at 0, rises once after the filters are built and
        /// once per added collect, so two matches leave it at 3.
        /// </summary>
        private void CollectResultTree_Search(object sender, ResultTreeSearchEventArgs e)
        {
            int countTotal = 1;
            foreach (Hymnal item in this.hymnals)
                countTotal += item.Collects.Count;
            e.Value = 0;
            e.Visible = true;
            // The flag is true for both exact-match types, so title and content searches share one
            // matching mode and differ only in the field tested below.
            RENVATRA.TextFilter textFilterObj = new RENVATRA.TextFilter(
                this.TextFilter,
                this.TextSearchType == CollectTextSearchType.TitleExactMatch || this.TextSearchType == CollectTextSearchType.ContentExactMatch
            );
            string topicFilter = this.TopicFilter;
            e.Value++;
            // An empty filter is skipped, so with both filters empty every collect is listed.
            bool haveTextFilter = this.textFilter.Length > 0;
            bool haveTopicFilter = topicFilter.Length > 0;
            foreach (Hymnal hymnal in this.hymnals)
            {
                foreach (Collect collect in hymnal.Collects)
                {
                    if (haveTextFilter)
                    {
                        // Only the two title types test the name; every other type tests the short
                        // text.
                        if (this.TextSearchType == CollectTextSearchType.TitleAnyWords || this.TextSearchType == CollectTextSearchType.TitleExactMatch)
                        {
                            if (!textFilterObj.IsFoundIn(collect.name))
                                continue;
                        }
                        else
                        {
                            if (!textFilterObj.IsFoundIn(collect.textShort))
                                continue;
                        }
                    }
                    // The topic must equal the filter as a whole, case-sensitive string, not
                    // merely contain it.
                    if (haveTopicFilter && collect.topic != topicFilter)
                        continue;
                    // The node shows the name and short text, and CustomNode(object) makes the
                    // package its Tag, which CanSelectNodeInternal requires.
                    CustomNode newNode = new CustomNode(new HtmlPackage(collect.name, collect.textShort));
                    e.NewNodes.Add(newNode);
                    e.Value++;
                }//next collect
            }//next hymnal
        }//end CollectResultTree_Search
    }//end class
}//end namespace
