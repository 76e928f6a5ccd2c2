/*
 * Shows Author records in a ListView with one row per author, and stores each Author object in its
 * row's Tag. AuthorListCollection wraps the control's Items and converts between rows and Authors
 * through ItemFromAuthor and AuthorFromItem. It holds no state of its own, so every change made
 * through it acts directly on the visible rows. Selection is handled as a single index, and the
 * Hover and SelectionChanged events pass along the Author taken from the row. Pressing Delete
 * removes the selected author, and the Name column stretches to fill the width the other columns
 * leave.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	public sealed class AuthorList : CustomListView
	{
		private ColumnHeader chType;
		private ColumnHeader chDeath;
		private ColumnHeader chBirth;
		private ColumnHeader chStanzas;
		private ColumnHeader chName;

		/// <summary>
		/// Set only after InitializeComponent has created the column headers; OnSizeChanged checks
		/// it, so any resize raised before then leaves the headers alone.
		/// </summary>
		private bool initialized;

		//
		public AuthorList()
		{
			InitializeComponent();
			this.initialized = true;
		}

		//
		private void InitializeComponent()
		{
			this.chType = new ColumnHeader();
			this.chName = new ColumnHeader();
			this.chDeath = new ColumnHeader();
			this.chBirth = new ColumnHeader();
			this.chStanzas = new ColumnHeader();

			this.SuspendLayout();

			chType.Text = "Type";
			chType.Width = 80;
			chName.Text = "Name";
			chName.Width = 160;
			chDeath.Text = "Death";
			chBirth.Text = "Birth";
			chStanzas.Text = "Stanzas";

			Columns.AddRange(new ColumnHeader[] { this.chType, this.chStanzas, this.chName, this.chBirth, this.chDeath });

			this.ResumeLayout(false);
		}

		//
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		//
		public AuthorListCollection Authors {
			// A new wrapper is built on every access; it only refers to Items, so anything done
			// through it changes the control's rows directly.
			get { return new AuthorListCollection(this.Items); }
		}

		//
		[Browsable(false)]
		[ReadOnly(true)]
		public int SelectedIndex {
			// Only the first selected index counts; -1 means nothing is selected.
			get { return (this.SelectedIndices.Count > 0) ? this.SelectedIndices[0] : -1; }
			set {
				// Clearing first means an out-of-range value, including -1, leaves nothing
				// selected.
				this.SelectedIndices.Clear();
				if (value >= 0 && value < this.Items.Count) {
					this.SelectedIndices.Add(value);
				}
			}
		}

		//
		[Browsable(false)]
		[ReadOnly(true)]
		public Author SelectedAuthor {
			// With nothing selected the index is -1, which the collection indexer turns into null;
			// setting an author that is not listed gets -1 from IndexOf and so clears the
			// selection.
			get { return this.Authors[this.SelectedIndex]; }
			set { this.SelectedIndex = this.Authors.IndexOf(value); }
		}

		//
		public event AuthorListEventHandler Hover;

		//
		public event AuthorListEventHandler SelectionChanged;

		//
		protected override void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs e)
		{
			// Only a row becoming selected raises the event; deselecting a row does not.
			if (e.IsSelected && SelectionChanged != null) {
				SelectionChanged(this, new AuthorListEventArgs(e.Item));
			}
		}

		//
		protected override void OnItemMouseHover(ListViewItemMouseHoverEventArgs e)
		{
			if (Hover != null) {
				Hover(this, new AuthorListEventArgs(e.Item));
			}
		}

		//
		public void RefreshAuthor(Author author)
		{
			RefreshAuthor(this.Authors.IndexOf(author));
		}

		//
		public void RefreshAuthor(int index)
		{
			if (index < 0) {
				return;
			}
			// Rewrites the existing row in place from the Author held in its Tag, so edits made to
			// that Author show up without rebuilding the list.
			ListViewItem item = Items[index];
			ItemFromAuthor(ref item, this.Authors[index]);
		}

		//
		public void RefreshAuthor()
		{
			RefreshAuthor(this.SelectedIndex);
		}

		//
		public void DeleteAuthor()
		{
			Author author = SelectedAuthor;
			if (author == null) {
				return;
			}
			// Keeps the selection at the same position: with three rows, deleting row 1 reselects
			// index 1 (the former row 2); deleting row 2 leaves two rows, so 2 is out of range and
			// the postfix decrement selects 1; deleting the only row ends at -1, which clears the
			// selection.
			int index = SelectedIndex;
			Authors.Remove(author);
			if (index < Items.Count) {
				SelectedIndex = index;
			} else {
				if (index-- >= 0) {
					SelectedIndex = index;
				}
			}
		}

		//
		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (e.KeyData == Keys.Delete) {
				this.DeleteAuthor();
			}
			base.OnKeyUp(e);
		}

		//
		protected override void OnSizeChanged(EventArgs e)
		{
			if (this.initialized) {
				// Name takes whatever width the other four columns leave, never less than 160: if
				// the others total 260, a 500-wide client area gives Name 240, while at 380 wide
				// the 120 left over is raised to 160.
				int w = chType.Width + chStanzas.Width + chBirth.Width + chDeath.Width;
				int possible = this.ClientSize.Width - w;
				if (possible < 160) {
					possible = 160;
				}
				chName.Width = possible;
			}
			base.OnSizeChanged(e);
		}

		//
		internal static Author AuthorFromItem(ListViewItem item)
		{
			if (item == null || item.Tag == null) {
				return null;
			}
			// The Tag is cast directly, so it must hold an Author.
			return (Author)item.Tag;
		}

		//
		internal static void ItemFromAuthor(ref ListViewItem item, Author author)
		{
			item.SubItems.Clear();
			item.SubItems[0].Text = author.Type.ToString();
			// Sub-items follow the column order Type, Stanzas, Name, Birth, Death, so Line appears
			// under Name, minYear under Birth and maxYear under Death; the first sub-item is the
			// item's own text in the Type column.
			item.SubItems.AddRange(new string[] { author.Stanzas.ToString(), author.Line, author.minYear.ToString(), author.maxYear.ToString() });
			item.Tag = author;
		}

		//
		public sealed class AuthorListCollection : IEnumerable
		{
			private ListView.ListViewItemCollection items;

			internal AuthorListCollection(ListView.ListViewItemCollection items)
			{
				this.items = items;
			}

			public Author this[int index] {
				get {
					// The -1 that SelectedIndex returns for no selection yields null here instead
					// of an index error.
					return index == -1 ? null : AuthorFromItem(items[index]);
				}
				set {
					// Assigning builds a fresh row and replaces the old one rather than updating
					// it.
					ListViewItem item = new ListViewItem();
					ItemFromAuthor(ref item, (Author)value);
					items[index] = item;
				}
			}

			public int Count {
				get { return this.items.Count; }
			}

			public int Add(Author author)
			{
				ListViewItem item = new ListViewItem();
				ItemFromAuthor(ref item, author);
				items.Add(item);
				// The returned position is found by searching the items after the add.
				return items.IndexOf(item);
			}

			public void AddRange(Author[] authors)
			{
				foreach (Author author in authors) {
					this.Add(author);
				}
			}

			public void AddRange(AuthorCollection authors)
			{
				foreach (Author author in authors) {
					this.Add(author);
				}
			}

			public void Clear()
			{
				items.Clear();
			}

			public int IndexOf(Author author)
			{
				for (int i = 0; i < items.Count; i++) {
					// Compares each row's Tag with == and returns the first match, or -1 when none
					// matches.
					if (AuthorFromItem(items[i]) == author) {
						return i;
					}
				}
				return -1;
			}

			public void Insert(int index, Author author)
			{
				ListViewItem item = new ListViewItem();
				ItemFromAuthor(ref item, author);
				items.Insert(index, item);
			}

			public void Remove(Author author)
			{
				int index = IndexOf(author);
				RemoveAt(index);
			}

			public void RemoveAt(int index)
			{
				items.RemoveAt(index);
			}

			public AuthorCollection ToCollection()
			{
				AuthorCollection result = new AuthorCollection();
				foreach (Author author in this) {
					result.Add(author);
				}
				return result;
			}

			public System.Collections.IEnumerator GetEnumerator()
			{
				return new Enumerator(this.items.GetEnumerator());
			}

			public sealed class Enumerator : IEnumerator
			{
				#region Constructors

				//
				public Enumerator(IEnumerator enumerator)
				{
					this.ListViewItemEnumerator = enumerator;
				}

				#endregion
				#region Methods
//――――――――――――――――――――――――――――――――――――――

				//
				public void Reset()
				{
					this.ListViewItemEnumerator.Reset();
				}


				#endregion
				#region Fields
//――――――――――――――――――――――――――――――――――――――

				//
				IEnumerator ListViewItemEnumerator;

				#endregion
				#region IEnumerator Members
//――――――――――――――――――――――――――――――――――――――

				//
				public object Current {
					get {
						ListViewItem item = (ListViewItem)ListViewItemEnumerator.Current;
						// Yields each row's Tag, so a foreach over the collection gives Authors,
						// or null for a row without a Tag.
						return item.Tag;
					}
				}

				//
				public bool MoveNext()
				{
					return ListViewItemEnumerator.MoveNext();
				}

				#endregion
			}
		}
	}

	public delegate void AuthorListEventHandler(object sender, AuthorListEventArgs e);

	public sealed class AuthorListEventArgs : EventArgs
	{
		public readonly Author Author;
		
		public AuthorListEventArgs(Author author)
		{
			this.Author = author;
		}

		//
		internal AuthorListEventArgs(ListViewItem item)
		{
			// Author is null when the item is null or has no Tag.
			this.Author = AuthorList.AuthorFromItem(item);
		}
	}
}
