using System;
using System.Windows.Forms;

namespace RENVATRA
{
	/// <summary>
	/// Sorts nodes by their text, as the current culture orders it.
	/// </summary>
	public sealed class AlphabeticalNodeSorter : INodeSorter
	{
		private SortOrder order = SortOrder.Ascending;

		public int Compare(INode node1, INode node2)
		{
			int diff = string.Compare(node1.Text, node2.Text);
			if (order == SortOrder.Descending) return -diff;
			return diff;
		}

		public SortOrder Order
		{
			get { return order; }
			set { order = value; }
		}
	}

	/// <summary>
	/// Sorts nodes by the order they stand in among their siblings, which is the order of their
	/// records.
	/// </summary>
	public sealed class RecordOrderNodeSorter : INodeSorter
	{
		private SortOrder order = SortOrder.Ascending;

		public int Compare(INode node1, INode node2)
		{
			int diff = node1.Index - node2.Index;
			if (order == SortOrder.Descending) return -diff;
			return diff;
		}

		public SortOrder Order
		{
			get { return order; }
			set { order = value; }
		}
	}
}
