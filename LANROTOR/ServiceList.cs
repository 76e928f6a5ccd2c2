/*
 * Lists services in date, name and liturgy columns, merging planned services with default holiday
 * services that no planned service already covers. Clicking a default service does not select it:
 * OnBeforeSelect clones it into the planned list, rebuilds, and selects the clone instead. Moving
 * away from a planned service that is still detached removes it again. ReconstructNodes rebuilds
 * the list whenever either list, the sort, the enabled state or the recordset changes. It reuses
 * one cached node per service, and suppressSelection blocks selection handling while the new nodes
 * are installed. Init must run before recordset deletions refresh the list.
 */
namespace LANROTOR
{
	using System;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Drawing;
	using System.Windows.Forms;
	using RENVATRA;
	using RENVATRA.Dialogs;
	using RENVATRA.Recordsets;
	using LANROTOR.Recordsets;

	public sealed class ServiceList : CustomListView2
	{
		private ColumnHeader chDate;
		private ColumnHeader chName;
		private ColumnHeader chLiturgy;
		private Services services;

		/// <summary>
		/// Zero ticks; in this class the date is only stored and repainted, never compared against
		/// services.
		/// </summary>
		private DateTime selectedDate = new DateTime ( 0 );
		private INodeSorter sorter;
		/// <summary>
		/// Starts at 0 to match the date sorter built in the constructor, so a first click on Date
		/// toggles the order instead of replacing the sorter.
		/// </summary>
		private int sortColumn;

		private StringFormat format = new StringFormat();

		private Collection<Service> plannedServices = new Collection<Service>();
		private Collection<Service> defaultServices = new Collection<Service>();
		/// <summary>
		/// Caches one node per service, so rebuilds keep the same node objects; entries are dropped
		/// when a service is deleted.
		/// </summary>
		private Dictionary<Service, CustomNode> dictionary = new
			Dictionary<Service, CustomNode>();
		private bool suppressSelection;

		public ServiceList()
		{
			InitializeComponent();
			sorter = new ServiceDateSorter();
			sorter.Order = SortOrder.Ascending;
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.chDate = new System.Windows.Forms.ColumnHeader();
			this.chName = new System.Windows.Forms.ColumnHeader();
			this.chLiturgy = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chDate,
            this.chName,
            this.chLiturgy});
			this.listView.Size = new System.Drawing.Size(460, 20);
			this.listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_ColumnClick);
			// 
			// surface
			// 
			this.surface.Size = new System.Drawing.Size(460, 13);
            // 
			// chDate
			// 
			this.chDate.Text = "Date";
			// 
			// chName
			// 
			this.chName.Text = "Name";
			this.chName.Width = 210;
			// 
			// chLiturgy
			// 
			this.chLiturgy.Text = "Liturgy";
			this.chLiturgy.Width = 170;
			// 
			// ServiceList
			// 
			this.Name = "ServiceList";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		protected override void Dispose( bool disposing )
		{
			base.Dispose (disposing);
		}

		public void Init(Preferences preferences)
		{
			this.services = preferences.Services;
			services.RecordDeleted += services_RecordDeleted;
		}

		[ReadOnly(true), Browsable(false)]
		public Collection<Service> PlannedServices
		{
			get
			{
				return plannedServices;
			}
			set
			{
		        // Unhook the old services first so edits to them no longer refresh this list.
		        if (plannedServices != null)
		        {
		            foreach (Service service in plannedServices)
		            {
                        service.AfterFieldChanged -= service_FieldChanged;
		            }
		        }
		        plannedServices = value;
		        if (plannedServices != null)
				{
					foreach (Service service in plannedServices)
					{
						service.AfterFieldChanged += service_FieldChanged;
					}
				}
				ReconstructNodes(true);
			}
		}

		[ReadOnly(true), Browsable(false)]
		public Collection<Service> DefaultServices
		{
			get { return defaultServices; }
			set
			{
				// Default services are not hooked to field changes, unlike planned ones.
				defaultServices = value;
				ReconstructNodes(true);
			}
		}

		[ReadOnly(true), Browsable(false)]
		public Service SelectedService
		{
			get
			{
				INode node = SelectedNode;
				if (node != null)
				{
					return node.Tag as Service;
				}
				return null;
			}
			set
			{
				// A service with no node, including null, finds nothing and clears the selection.
				SelectedNode = FindService(value);
			}
		}

		[ReadOnly(true), Browsable(false)]
		public DateTime SelectedDate
		{
			get
			{
				return selectedDate;
			}
			set
			{
				if (!selectedDate.Equals(value))
				{
					selectedDate = value;
					Refresh();
				}
			}
		}

        private void service_FieldChanged(object sender, Record2FieldChangedEventArgs e)
        {
            // Only these fields change what is drawn or whether a default service counts as
            // planned.
            switch (e.Field)
            {
                case "holidayID":
                case "name":
                case "liturgyID":
                    HardRefresh();
                    break;
            }
        }

        protected override void OnBeforeSelect(CustomTreeViewCancelEventArgs e)
		{
			// While nodes are being replaced, every selection is cancelled, but base still runs so
			// listeners see the cancelled event.
			if (suppressSelection)
			{
				e.Cancel = true;
				base.OnBeforeSelect (e);
				return;
			}
			if (e.Node != null && e.Node.Tag is Service)
			{
				Service service = (Service)e.Node.Tag;
				// For example, clicking a default service clones it, adds the clone as planned,
				// rebuilds and selects the clone; the original click is cancelled.
				if (defaultServices.Contains(service))
				{
					Service clone = (Service)service.Clone();
					clone.AfterFieldChanged += service_FieldChanged;
					plannedServices.Add(clone);
					ReconstructNodes(false);
					SelectedService = clone;
					e.Cancel = true;
				}
				else if (SelectedNode != e.Node)
				{
				    Service current = SelectedService;
					// A detached planned service left behind by moving to another row is unhooked
					// and removed from the list.
					if (current != null && current.IsDetached && plannedServices.Contains(current))
					{
                        current.AfterFieldChanged -= service_FieldChanged;
						plannedServices.Remove(current);
						ReconstructNodes(false);
					}
				}
			}
			base.OnBeforeSelect (e);
		}

		public void Sort()
		{
			ReconstructNodes(true);
		}

		public INodeSorter Sorter
		{
			get
			{
				return sorter;
			}
			set
			{
		        if (value == null) throw new ArgumentNullException();
				sorter = value;
			}
		}

		public SortOrder SortOrder
		{
			get
			{
				return sorter.Order;
			}
			set
			{
				sorter.Order = value;
			}
		}

		private INode FindService(Service value)
		{
			foreach (INode node in Nodes)
			{
				if (node.Tag is Service && (Service)node.Tag == value)
				{
					return node;
				}
			}
			return null;
		}

		private void ReconstructNodes(bool keepSelection)
		{
			if (keepSelection)
			{
				ReconstructNodes(SelectedService);
			}
			else
			{
				ReconstructNodes((Service)null);
			}
		}

		private void ReconstructNodes(Service selected)
		{
			CustomNodeCollection nodes = new CustomNodeCollection();
			CustomNode node;
			INode inode = null;
			// A disabled list is rebuilt with no nodes at all.
			if (Enabled)
			{
				// Add any detached nodes
				for (int i = 0; i < plannedServices.Count; i++)
				{
					Service service = plannedServices[i];
					if (service.IsDeleted)
					{
						dictionary.Remove(service);
						// Step back so the service shifted into this index is not skipped.
						plannedServices.RemoveAt (i);
						i--;
					}
					else
					{
						if (dictionary.ContainsKey(service))
						{
							node = dictionary[service];
						}
						else
						{
							node = new CustomNode(service);
							dictionary.Add(service, node);
						}

						// Adding with the sorter puts each node in its sorted place.
						nodes.Add(node, sorter);
						if (service == selected) inode = node;
					}
				}
				// Add all the default holiday services
				for (int i = 0; i < defaultServices.Count; i++)
				{
					Service service = defaultServices[i];
					// A default service is hidden once deleted or when a planned service matches
					// its holiday and date.
					if (!service.IsDeleted && !IsServicePlanned(service))
					{
						if (dictionary.ContainsKey(service))
						{
							node = dictionary[service];
						}
						else
						{
							node = new CustomNode(service);
							dictionary.Add(service, node);
						}

						nodes.Add(node, sorter);
						if (service == selected) inode = node;
					}
				}
			}
			// Without this flag, installing the nodes could trigger the clone and discard logic in
			// OnBeforeSelect.
			suppressSelection = true;
			SetNodes(nodes, inode);
			suppressSelection = false;
		}

		private bool IsServicePlanned(Service defaultService)
		{
			Guid guid = defaultService.Holiday.id;
			DateTime date = defaultService.date;
			foreach (Service service in plannedServices)
			{
				// DateTime.Compare matches the exact value including time of day, not just the
				// calendar date.
				if (!service.IsDeleted && DateTime.Compare(service.date, date) == 0)
				{
					if (service.Holiday.id.Equals(guid)) return true;
				}
			}
			return false;
		}

		public void DeleteService()
		{
			DeleteNode(SelectedNode, true);
			SelectedService = null;
		}

		protected override bool CanDeleteNode(INode node, bool prompt)
		{
			if (prompt)
			{
				Service service = node.Tag as Service;
				if (service != null)
				{
					// Only service nodes prompt; a No answer keeps the node.
					return (MessageBox.Show(string.Format("Do you want to delete the service \"{0}\"?",
						service.name), "Lutheran Service Builder - Delete Service", 
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question) == DialogResult.Yes);
				}
				return true;
			}
			return true;
		}

		protected override void RemoveNode(INode node)
		{
			if (node.Tag is Service)
			{
				Service service = (Service)node.Tag;
				// A detached service is only deselected, not deleted.
				if (service.IsDetached)
				{
					SelectedService = null;
					return;
				}
				if (plannedServices.Contains(service))
				{
					plannedServices.Remove(service);
				}
				if (dictionary.ContainsKey(service))
				{
					dictionary.Remove(service);
				}

				// Delete marks the record and Save persists it before the list is rebuilt without
				// it.
				service.Delete();
				service.Save();
				ReconstructNodes(false);
			}
			else
			{
				base.RemoveNode (node);
			}
		}

		private void services_RecordDeleted(object sender,
			Record2EventArgs e)
		{
			ReconstructNodes(true);
		}

		protected override void OnDrawNode(DrawNodeEventArgs2 e)
		{
            e.DrawNodeState();
			if (e.node.Tag is Service)
			{
			    Service service = (Service)e.node.Tag;
				Brush brush = Brushes.Black;
				// Detached services are drawn grey unless selected or under the mouse.
				if (service.IsDetached && !e.isSelected && !e.isMouseOver)
				{
					brush = Brushes.DarkGray;
				}

				RectangleF rectangle = RectangleF.Empty;
				rectangle.Y = e.textBounds.Top;
				rectangle.Height = e.textBounds.Height;
				// Cells start 2 pixels in and advance left to right by each column header's width.
				rectangle.X = e.textBounds.Left + 2;
				rectangle.Width = Columns[0].Width;
				// The format "MMM d" gives, for example, "Dec 25".
				e.graphics.DrawString(service.date.Date.ToString("MMM d"),
					Font, brush, rectangle, StringFormat);
				rectangle.X += rectangle.Width;

				rectangle.Width = Columns[1].Width;
				e.graphics.DrawString(service.name, Font,
					brush, rectangle, StringFormat);
				rectangle.X += rectangle.Width;

				rectangle.Width = Columns[2].Width;
			    e.graphics.DrawString(service.Liturgy.name, Font, brush, rectangle, StringFormat);
            }
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged (e);
			ReconstructNodes(false);
		}

		private void listView_ColumnClick(object sender,
			ColumnClickEventArgs e)
		{
			// For example, clicking Date twice turns ascending into descending.
			if (sortColumn == e.Column)
			{
				SortOrder order = SortOrder.Ascending;
				if (sorter.Order == SortOrder.Ascending)
				{
					order = SortOrder.Descending;
				}
				sorter.Order = order;
			}
			else
			{
				// Any other column gets a fresh ascending sorter; a column outside 0 to 2 keeps
				// the current sorter but still becomes the sort column.
				switch (e.Column)
				{
					case 0:
						sorter = new ServiceDateSorter();
						break;
					case 1:
						sorter = new ServiceNameSorter();
						break;
					case 2:
						sorter = new ServiceLiturgySorter();
						break;
				}

				sortColumn = e.Column;
				sorter.Order = SortOrder.Ascending;
			}
			Sort();
		}
	}
}
