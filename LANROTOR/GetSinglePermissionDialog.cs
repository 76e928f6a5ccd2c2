// Owner: ui-content
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Asks the user how he has permission to use each holder's copyrighted material (a
	/// CopyrightHolderPermissionView each); OK only when he has it for all.
	/// </summary>
	public class GetSinglePermissionDialog : RENVATRA.Dialogs.DialogBase
	{
		private readonly Collection<CHCopyrights> copyrights;
		private Label labelInstructions;
		private Panel panelHolders;

		public GetSinglePermissionDialog(Preferences preferences, Collection<CHCopyrights> copyrights)
		{
			this.copyrights = copyrights;
			this.InitializeComponent();
			// Added in reverse, as each view docks on top of the ones before it.
			for (int i = copyrights.Count - 1; i >= 0; i--) {
				CopyrightHolderPermissionView view = new CopyrightHolderPermissionView(preferences, copyrights[i]);
				view.Dock = DockStyle.Top;
				view.PermissionChanged += new EventHandler(this.view_PermissionChanged);
				this.panelHolders.Controls.Add(view);
			}
			this.UpdateOK();
		}

		private void InitializeComponent()
		{
			this.labelInstructions = new Label();
			this.panelHolders = new Panel();
			this.SuspendLayout();
			this.btnOK.Location = new Point(366, 425);
			this.btnCancel.Location = new Point(447, 425);
			this.labelInstructions.Location = new Point(16, 16);
			this.labelInstructions.Name = "labelInstructions";
			this.labelInstructions.Size = new Size(506, 40);
			this.panelHolders.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.panelHolders.AutoScroll = true;
			this.panelHolders.Location = new Point(16, 60);
			this.panelHolders.Name = "panelHolders";
			this.panelHolders.Size = new Size(506, 355);
			this.ClientSize = new Size(538, 460);
			this.Controls.Add(this.labelInstructions);
			this.Controls.Add(this.panelHolders);
			this.Name = "GetSinglePermissionDialog";
			this.Text = "Lutheran Service Builder - Copyright Permission";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The text above the holders.
		/// </summary>
		public string Instructions
		{
			get { return this.labelInstructions.Text; }
			set { this.labelInstructions.Text = value; }
		}

		private void view_PermissionChanged(object sender, EventArgs e)
		{
			this.UpdateOK();
		}

		/// <summary>
		/// OK is enabled only while every permission of every holder is obtained.
		/// </summary>
		private void UpdateOK()
		{
			bool obtained = true;
			foreach (CHCopyrights chc in this.copyrights)
				foreach (Permission permission in chc.permissions)
					obtained &= permission.IsObtained;
			this.btnOK.Enabled = obtained;
		}
	}
}
