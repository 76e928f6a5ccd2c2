// Owner: ui-shell
using System;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Help ▸ Database Versions: the program's version, and the data version and last update of
	/// each module (system, hymnals with the user's data, lectionaries).
	/// </summary>
	public class VersionDialog : RENVATRA.Dialogs.DialogBase
	{
		private System.Windows.Forms.Label labelProgram;
		private System.Windows.Forms.ListView listModules;

		public VersionDialog()
		{
			this.InitializeComponent();
			this.labelProgram.Text = "Lutheran Service Builder " + RENVATRA.Utilities.GetVersionString();
			this.AddModule(Package.System);
			if(Package.Hymnals != null)
				foreach(Hymnal hymnal in Package.Hymnals)
					this.AddModule(hymnal);
			if(Package.Lectionaries != null)
				foreach(Lectionary lectionary in Package.Lectionaries)
					this.AddModule(lectionary);
		}

		private void AddModule(Module module)
		{
			// Modules without Properties are left out of the list.
			if(module == null || module.Properties == null)
				return;
			DateTime updated = module.Properties.LastUpdated;
			ListViewItem item = new ListViewItem(module.ToString());
			item.SubItems.Add(module.Properties.DataVersion);
			// A LastUpdated of zero ticks means no date and shows an empty cell instead of
			// DateTime.MinValue.
			item.SubItems.Add(updated.Ticks == 0 ? "" : updated.ToString("d"));
			this.listModules.Items.Add(item);
		}

		private void InitializeComponent()
		{
			this.labelProgram = new System.Windows.Forms.Label();
			this.listModules = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// labelProgram
			// 
			this.labelProgram.Location = new System.Drawing.Point(12, 12);
			this.labelProgram.Name = "labelProgram";
			this.labelProgram.Size = new System.Drawing.Size(416, 16);
			this.labelProgram.TabIndex = 2;
			// 
			// listModules
			// 
			this.listModules.Columns.Add("Database", 220);
			this.listModules.Columns.Add("Version", 80);
			this.listModules.Columns.Add("Last Updated", 100);
			this.listModules.FullRowSelect = true;
			this.listModules.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listModules.Location = new System.Drawing.Point(12, 36);
			this.listModules.Name = "listModules";
			this.listModules.Size = new System.Drawing.Size(416, 160);
			this.listModules.TabIndex = 3;
			this.listModules.View = System.Windows.Forms.View.Details;
			// 
			// btnCancel
			// 
			this.btnCancel.Visible = false;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(353, 206);
			// 
			// VersionDialog
			// 
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(440, 241);
			this.Controls.Add(this.labelProgram);
			this.Controls.Add(this.listModules);
			this.Name = "VersionDialog";
			this.Text = "Database Versions";
			this.ResumeLayout(false);
		}
	}
}
