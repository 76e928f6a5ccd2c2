using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using RENVATRA;

namespace LANROTOR
{
	/// <summary>
	/// This class represents a ListView with nice features and clean signature.
	/// </summary>
	public class CustomListView : ListView
	{
		/// <summary>
		/// The default column sorter for the list view.
		/// </summary>
		protected ListViewColumnSorter sorter;

        /// <summary>
        /// What item the mouse is over.
        /// </summary>
        protected ListViewItem itemHover;

        /// <summary>
        /// One StringFormat per control, shared by every DoDrawSubItem call, so a change made
        /// through StringFormat affects all later drawing.
        /// </summary>
        private StringFormat format = new StringFormat();

		/// <summary>
		/// Constructs the custom list view.
		/// </summary>
		public CustomListView()
		{
			// This calls are required for the smooth drawing operations.
			SetStyle(ControlStyles.Opaque, true);
			// Skipping the background erase and painting through a back buffer keeps the
			// owner-drawn rows from flickering.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

			// Set up this component.
			InitializeComponent();

			// Create the default sorter.
			sorter = GetSorter();
			// The sorter starts with Order None, so Compare reports every pair as equal until a
			// column header is clicked.
			this.ListViewItemSorter = sorter;

            // Customize string drawing
            format.Trimming = StringTrimming.EllipsisCharacter;
		}

		/// <summary>
		/// Configures the visual components of this control.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// CustomListView
			// 
			this.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.AutoArrange = false;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.FullRowSelect = true;
			this.HideSelection = false;
			this.LabelWrap = false;
			this.Location = new System.Drawing.Point(347, 376);
			this.MultiSelect = false;
			this.OwnerDraw = true;
			this.Size = new System.Drawing.Size(371, 97);
			this.TabIndex = 57;
			this.UseCompatibleStateImageBehavior = false;
			this.View = System.Windows.Forms.View.Details;
			this.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.CustomListView_DrawItem);
			this.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.CustomListView_DrawSubItem);
			this.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.CustomListView_ColumnClick);
			this.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.CustomListView_DrawColumnHeader);
			this.ResumeLayout(false);

		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		/// <summary>
		/// Overrides the on mouse move event to do hot-item effects.
		/// </summary>
		/// <param name="e">The mouse event arguments.</param>
		protected override void OnMouseMove (MouseEventArgs e)
		{
			// Be sure to call the base method (which allows the event to register).
			base.OnMouseMove (e);

			// Find out which item is being hovered over and whether it has changed.
			ListViewItem hoverItem = this.GetItemAt (e.X, e.Y);
			// GetItemAt returns null over empty space, so moving off an item raises the hover
			// event with a null item. The event fires only when the hovered item changes.
			if (itemHover != hoverItem)
			{
				itemHover = hoverItem;
				OnItemMouseHover (new ListViewItemMouseHoverEventArgs (itemHover));
			}
		}

		/// <summary>
		/// Overrides the on mouse leave event.
		/// </summary>
		/// <param name="e">The mouse event arguments.</param>
		protected override void OnMouseLeave (EventArgs e)
		{
			// Be sure to call the base method (which allows the event to register).
			base.OnMouseLeave (e);

			// Set the hover item to null and trigger an item mouse hover event.
			if (itemHover != null)
			{
				// Without clearing here, the last row would stay hot after the pointer leaves the
				// control.
				itemHover = null;
				OnItemMouseHover (new ListViewItemMouseHoverEventArgs(null));
			}
		}

		private void CustomListView_DrawItem(
            object sender,
			DrawListViewItemEventArgs e)
		{
			// We do custom item painting--specifically so we can
			// draw the underline.
			e.DrawDefault = false;
		}

        private void CustomListView_DrawSubItem(
            object sender, 
            DrawListViewSubItemEventArgs e)
        {
            // The whole row is painted when column 0 is drawn. Events for the other columns draw
            // nothing, since DoDrawSubItem has already drawn every subitem.
            e.DrawDefault = false;
            if (e.ColumnIndex == 0)
            {
                // With FullRowSelect, Bounds covers the full row, so one fill backs every column.
                Rectangle rect = e.Item.Bounds;

                // Fill in the background color for the item.
                Color color = e.Item.Selected ? CustomColors.Selection : Color.White;
                // The hover fill comes after this one, so a hot selected row is painted with the
                // highlight color over the selection color.
                using (SolidBrush brush = new SolidBrush(color))
                    e.Graphics.FillRectangle(brush, rect);

                // If the item is hot...
                if (e.Item == itemHover)
                    using (SolidBrush brush = new SolidBrush(CustomColors.Highlight))
                        e.Graphics.FillRectangle(brush, rect);

                // Have each subitem do its own drawing.
                foreach (ListViewItem.ListViewSubItem subitem in e.Item.SubItems)
                    DoDrawSubItem(e.Graphics, e.Item, subitem);
            }
        }

        private void CustomListView_DrawColumnHeader(
            object sender,
            DrawListViewColumnHeaderEventArgs e)
        {
            // Headers keep the system look; only the rows are owner-drawn.
            e.DrawDefault = true;
        }

        /// <summary>
        /// Derived classes should override this method to draw each individual subitem.
        /// </summary>
        /// <param name="graphics">The graphics context for drawing.</param>
        /// <param name="item">The list view item.</param>
        /// <param name="subitem">The specific sub item to draw.</param>
        protected virtual void DoDrawSubItem (
			Graphics graphics, 
			ListViewItem item, 
			ListViewItem.ListViewSubItem subitem)
		{
            // Default simple text drawing
            Rectangle rect = subitem.Bounds;
            // Leave 2 pixels on each side: a 100-pixel column gives 96 pixels for text, and longer
            // text is trimmed with an ellipsis.
            rect.Inflate(-2, 0);
            graphics.DrawString(subitem.Text, this.Font, Brushes.Black, rect, StringFormat);
		}

        /// <summary>
        /// The string format to use for drawing.  This enables trimming for long text.
        /// </summary>
        protected StringFormat StringFormat
        {
            get { return format; }
        }

		#region Sorting
		/// <summary>
		/// Defines what should happen when a column is clicked.
		/// </summary>
		/// <param name="sender">The sending object.</param>
		/// <param name="e">The event arguments.</param>
		private void CustomListView_ColumnClick(
			object sender, 
			ColumnClickEventArgs e)
		{
			// Check to see if clicked column is already the column to sort.
			if (e.Column == sorter.SortColumn)
			{
				// Toggle between ascending and descending sort order.
				if (sorter.Order == SortOrder.Ascending)
					sorter.Order = SortOrder.Descending;
				else
					sorter.Order = SortOrder.Ascending;
			}
			else
			{
				// Tell the sorter to sort by this column, and sort Ascending.
				sorter.SortColumn = e.Column;
				// Switching to a different column always restarts ascending, whatever order the
				// previous column had.
				sorter.Order = SortOrder.Ascending;
			}
			// Perform the sort using these new settings.
			this.Sort();
		}

		/// <summary>
		/// Returns the list view column sorter to use for this control.
		/// </summary>
		/// <returns>An instance of a ListViewColumnSorter.</returns>
		protected virtual ListViewColumnSorter GetSorter()
		{
			// Called from the CustomListView constructor, so an override runs before the derived
			// constructor body and cannot rely on the derived class's own fields being set.
			return new ListViewColumnSorter();
		}
		#endregion
	}

	/// <summary>
	/// Implements the manual sorting of items by columns.
	/// It actually sorts by the first column only.  Use the
	/// other constructor to sort by many columms.
	/// </summary>
	public class ListViewColumnSorter : IComparer 
	{
        /// <summary>
        /// Specifies the column to be sorted
        /// </summary>
        private int ColumnToSort;

        /// <summary>
        /// Specifies the order in which to sort (i.e. 'Ascending').
        /// </summary>
        private SortOrder OrderOfSort;

        /// <summary>
        /// Case-insensitive comparer object
        /// </summary>
        private CaseInsensitiveComparer ObjectCompare;

        /// <summary>
        /// Class constructor.  Initializes various elements
        /// </summary>
        public ListViewColumnSorter()
        {
            // Initialize the column to '0'
            ColumnToSort = 0;

            // Initialize the sort order to 'none'
            OrderOfSort = SortOrder.None;

            // Initialize the CaseInsensitiveComparer object
            ObjectCompare = new CaseInsensitiveComparer();
        }

        /// <summary>
        /// This method is inherited from the IComparer interface.  It compares the 
        /// two objects passed using a case insensitive comparison.
        /// </summary>
        /// <param name="x">First object to be compared</param>
        /// <param name="y">Second object to be compared</param>
        /// <returns>The result of the comparison. "0" if equal, negative if 'x' is 
        /// less than 'y' and positive if 'x' is greater than 'y'</returns>
        public int Compare(object x, object y)
        {
            int compareResult;
            // Every item must be a ListViewItem or the cast throws. The column comparison runs
            // even for None, and its result is then discarded.
            compareResult = this.Compare((ListViewItem)x, (ListViewItem)y);
            // Descending negates the result; None makes all items equal.
            if (OrderOfSort == SortOrder.Ascending)
            {
                // Ascending sort is selected, return normal result of compare operation
                return compareResult;
            }
            else if (OrderOfSort == SortOrder.Descending)
            {
                // Descending sort is selected, return negative result of compare operation
                return (-compareResult);
            }
            else
            {
                // Return '0' to indicate they are equal
                return 0;
            }
        }

        /// <summary>
        /// Returns the result of comparing the primary column text of the
        /// two list view items.  Override this to provide a more sophisticated
        /// comparison.
        /// </summary>
        /// <param name="x">The first item.</param>
        /// <param name="y">The other item.</param>
        /// <returns></returns>
        public virtual int Compare(ListViewItem x, ListViewItem y)
        {
            // Every item needs at least SortColumn + 1 subitems, or the indexing throws. Texts
            // compare case-insensitively with the current culture, so "10" sorts before "9".
            return ObjectCompare.Compare(
                x.SubItems[ColumnToSort].Text,
                y.SubItems[ColumnToSort].Text);      
        }

        /// <summary>
        /// Gets or sets the number of the column to which to 
        /// apply the sorting operation (Defaults to '0').
        /// </summary>
        public int SortColumn
        {
            set
            {
                // No range check here; an out-of-range column only fails once Compare runs.
                ColumnToSort = value;
            }

            get
            {
                return ColumnToSort;
            }
        }

        /// <summary>
        /// Gets or sets the order of sorting to apply (for example, 'Ascending' or 'Descending').
        /// </summary>
        public SortOrder Order
        {
            set
            {
                OrderOfSort = value;
            }

            get
            {
                return OrderOfSort;
            }
        }
    }
}
