/*
 * Supplies the three sort orders used by ServiceList's column clicks. Each sorter compares the
 * Service held in two nodes' Tags, by date, by name or by liturgy name. Each flips the sign of the
 * result when its Order is descending. The INodeSorter entry points cast each Tag to Service, so
 * every node compared must carry a Service. Order is plain mutable state, so ServiceList can flip
 * it between sorts.
 */
namespace LANROTOR
{
	using System;
	using System.Windows.Forms;
	using RENVATRA;
	using RENVATRA.Dialogs;
	using LANROTOR.Recordsets;

	public sealed class ServiceDateSorter : INodeSorter
	{
		private SortOrder order = SortOrder.Ascending;

		public int Compare(Service service1, Service service2)
		{
			int diff = DateTime.Compare(service1.date, service2.date);
			if (order == SortOrder.Ascending) return diff;
			// Negating reverses order: a diff of -1, meaning service1 comes first, becomes 1 for
			// descending.
			return -diff;
		}

		int INodeSorter.Compare(INode node1, INode node2)
		{
			return this.Compare((Service)node1.Tag, (Service)node2.Tag);
		}

		public SortOrder Order
		{
			get { return order; }
			set { order = value; }
		}
	}

	public sealed class ServiceNameSorter : INodeSorter
	{
		private SortOrder order = SortOrder.Ascending;

		public int Compare(Service service1, Service service2)
		{
			// string.Compare is culture-sensitive, and a null name sorts before any non-null name.
			int diff = string.Compare(service1.name, service2.name);
			if (order == SortOrder.Ascending) return diff;
			return -diff;
		}

		int INodeSorter.Compare(INode node1, INode node2)
		{
			return this.Compare((Service)node1.Tag, (Service)node2.Tag);
		}

		public SortOrder Order
		{
			get { return order; }
			set { order = value; }
		}
	}

	public sealed class ServiceLiturgySorter : INodeSorter
	{
		private SortOrder order = SortOrder.Ascending;

		public int Compare(Service service1, Service service2)
		{
			// Compares through each service's Liturgy, so both services need a Liturgy to be
			// compared.
			int diff = string.Compare(service1.Liturgy.name, service2.Liturgy.name);
			if (order == SortOrder.Ascending) return diff;
			return -diff;
		}

		int INodeSorter.Compare(INode node1, INode node2)
		{
			return this.Compare((Service)node1.Tag, (Service)node2.Tag);
		}

		public SortOrder Order
		{
			get { return order; }
			set { order = value; }
		}
	}
}
