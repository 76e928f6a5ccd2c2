using System;
using System.Collections;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR;

public sealed class CopyrightList : CustomListView
{
	#region Child Controls

	private ColumnHeader chType;
	private ColumnHeader chYear;
	private ColumnHeader chStanzas;
	private ColumnHeader chCopyrightHolder;
	
	#endregion
	
	#region Construct / Destruct
	
	/// <summary>
	/// Stays false until InitializeComponent has created the column headers, so OnSizeChanged,
	/// which can run while the base control is still being built, never reads their widths while
	/// they are null.
	/// </summary>
	private bool initialized = false;
	
	public CopyrightList()
	{
		InitializeComponent();
		initialized = true;
	}

	#region Component Designer

	private void InitializeComponent()
	{ 
		this.SuspendLayout();
		//
		// chType
		//
		this.chType = new ColumnHeader(); 
		this.chType.Text = "Type";
		this.chType.Width = 90;
		//
		// chCopyrightHolder
		//
		this.chCopyrightHolder = new ColumnHeader();
		this.chCopyrightHolder.Text = "Copyright Holder";
		this.chCopyrightHolder.Width = 220;
		//
		// chYear
		//
		this.chYear = new ColumnHeader(); 
		this.chYear.Text = "Year";
		//
		// chStanzas
		//
		this.chStanzas = new ColumnHeader(); 
		this.chStanzas.Text = "Stanzas";
		this.Columns.AddRange(new[] {this.chType, this.chStanzas, this.chCopyrightHolder, this.chYear});
		this.ResumeLayout(false);
	}
	#endregion

	protected override void Dispose(bool disposing) => base.Dispose(disposing);

	#endregion

	public CopyrightListCollection Copyrights => new CopyrightListCollection(this.Items);

	[System.ComponentModel.Browsable(false)]
	[System.ComponentModel.ReadOnly(true)]
	public int SelectedIndex
	{
		get => SelectedIndices.Count != 0 ? SelectedIndices[0] : -1;
		set
		{
			// The selection is always cleared first, so any value outside 0..Count-1, including
			// -1, leaves no row selected.
			SelectedIndices.Clear();
			if ((value >= 0) && (value < this.Items.Count))
				SelectedIndices.Add(value);
		}
	}

	[System.ComponentModel.ReadOnly(true)]
	[System.ComponentModel.Browsable(false)]
	public Copyright SelectedCopyright
	{
		get => Copyrights[SelectedIndex];
		set => SelectedIndex = Copyrights.IndexOf(value);
	}

	private CopyrightListEventHandler HoverEvent;

	public event CopyrightListEventHandler Hover
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] 
		add
		{
			HoverEvent += value;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] 
		remove
		{
			HoverEvent -= value;
		}
	}

	private CopyrightListEventHandler SelectionChangedEvent;

	public event CopyrightListEventHandler SelectionChanged
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] 
		add
		{
			SelectionChangedEvent += value;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] 
		remove
		{
			SelectionChangedEvent -= value;
		}
	}
	
	#region Protected Methods
	
	protected override void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs e)
	{
		// Only a row becoming selected raises SelectionChanged; a deselection raises nothing.
		if (e.IsSelected && SelectionChangedEvent != null)
		{
			SelectionChangedEvent(this, new CopyrightListEventArgs(e.Item));
		}
	}
	
	protected override void OnItemMouseHover(ListViewItemMouseHoverEventArgs e)
	{
		HoverEvent?.Invoke(this, new CopyrightListEventArgs(e.Item));
	}


	#endregion
	
	#region Methods
	
	public void RefreshCopyright(Copyright copyright) => RefreshCopyright(Copyrights.IndexOf(copyright));

	public void RefreshCopyright(int index)
	{
		if (index < 0) return;
		
		var item = this.Items[index];
		ItemFromCopyright(ref item, Copyrights[index]);
	}

	public void RefreshCopyright() => RefreshCopyright(SelectedIndex);
	
	public void DeleteCopyright()
	{
		var copyright = SelectedCopyright;
		if (copyright == null) return;


		// The index is taken before removal so the same position can be reselected once the next
		// row slides into it. Example: with 5 rows and row 4 deleted, 4 is not below the new Count
		// of 4, so row 3 is selected; deleting the only row leaves nothing selected.
		int selectedItem = SelectedIndex;
		Copyrights.Remove(copyright);
		
		if (selectedItem < this.Items.Count)
		{
			SelectedIndex = selectedItem;
		}
		else
		{
			selectedItem--;
			if (selectedItem >= 0)
			{
				SelectedIndex = selectedItem;
			}
		}
	}
	
	#endregion
	
	#region Event Handlers
	
	protected override void OnKeyUp(KeyEventArgs e)
	{
		if (e.KeyData == Keys.Delete)
		{
			DeleteCopyright();
		}
		
		base.OnKeyUp (e);
	}
		
	protected override void OnSizeChanged(EventArgs e)
	{
		if (initialized)
		{
			int forced = chType.Width + chYear.Width + chStanzas.Width;
			int width = this.ClientSize.Width - forced;
			if(width < 160) width = 160;
			
			chCopyrightHolder.Width = width;
		}
		
		base.OnSizeChanged (e);
	}
	
	#endregion
	
	
	/// <summary>
	///		Returns the copyright associated with the list view item
	/// </summary>
	/// <param name="item">The item.</param>
	/// <returns>The copyright represented by the item.</returns>
	internal static Copyright CopyrightFromItem(ListViewItem item)
	{
		if (item == null || item.Tag == null)
			return null;
				
		return (Copyright)item.Tag;
	}
	
	/// <summary>
	///		Fills a list view item with information about the specified copyright.
	/// </summary>
	/// <param name="item">A reference to the list view item to fill.</param>
	/// <param name="copyright">The copyright.</param>
	internal static void ItemFromCopyright(ref ListViewItem item, Copyright copyright)
	{
		item.SubItems.Clear();
		item.SubItems[0].Text = copyright.Type.ToString();
		item.SubItems.AddRange(new[] {copyright.Stanzas.ToString(), copyright.CopyrightHolder.name, copyright.Origin});

		item.Tag = copyright;
	}

	public sealed class CopyrightListCollection : IEnumerable
	{
		private ListView.ListViewItemCollection items;
		
		internal CopyrightListCollection(ListView.ListViewItemCollection items)
		{
			this.items = items;
		}
		
		#region Methods
		
		public Copyright this[int index]
		{
			get
			{
				// -1, the no-selection index, maps to null; any other out-of-range index throws
				// from the underlying item collection.
				if (index == -1)
					return null;
				
				return CopyrightFromItem(items[index]);
			}
			set
			{
				var item = new ListViewItem();
				ItemFromCopyright(ref item, value);
				items[index] = item;
			}
		}

		public int Count => items.Count;

		public int Add(Copyright copyright)
		{
			ListViewItem item = new ListViewItem();
			ItemFromCopyright(ref item, copyright);
			items.Add(item);
			
			return items.IndexOf(item);
		}
		
		public void AddRange(Copyright[] copyrights)
		{
			foreach (Copyright copyright in copyrights)
				Add(copyright);
		}
		
		public void AddRange(CopyrightCollection copyrights)
		{
			foreach (Copyright copyright in copyrights)
				Add(copyright);
		}

		public void Clear() => items.Clear();

		public int IndexOf(Copyright copyright)
		{
			for (int k = 0; k < this.items.Count; k++)
			{
				if (ReferenceEquals(CopyrightFromItem(items[k]), copyright))
					return k;
			}
			
			return -1;
		}
	
		public void Insert(int index, Copyright copyright)
		{
			ListViewItem item = new ListViewItem();
			ItemFromCopyright(ref item, copyright);
			items.Insert(index, item);
		}
		
		public void Remove(Copyright copyright)
		{
			int index = IndexOf(copyright);
			RemoveAt(index);
		}

		public void RemoveAt(int index) => items.RemoveAt(index);

		public CopyrightCollection ToCollection()
		{
			var collection = new CopyrightCollection();
			foreach (Copyright copyright in this)
				collection.Add(copyright);
			return collection;
		}

		#endregion
		
		#region IEnumerable interface
		
		public IEnumerator GetEnumerator() => new Enumerator(items.GetEnumerator());

		public sealed class Enumerator : IEnumerator
		{
			private IEnumerator ListViewItemEnumerator;
			
			public Enumerator(IEnumerator enumerator)
			{
				this.ListViewItemEnumerator = enumerator;
			}

			public void Reset() => this.ListViewItemEnumerator.Reset();

			public object Current
			{
				get
				{
					ListViewItem item = (ListViewItem)ListViewItemEnumerator.Current;
					return item.Tag;
				}
			}

			public bool MoveNext() => this.ListViewItemEnumerator.MoveNext();
		}
		
		#endregion
	}
}
