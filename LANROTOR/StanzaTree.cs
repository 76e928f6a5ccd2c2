using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RENVATRA.Dialogs;

namespace LANROTOR 
{
	/// <summary>
	/// Summary description for StanzaTree.
	/// </summary>
	public sealed class StanzaTree : RENVATRA.Dialogs.CustomTreeView2
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Tree for hymn stanzas that shows no expand buttons and never toggles nodes.
		/// </summary>
		public StanzaTree()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Set after InitializeComponent so these choices are not overwritten by designer
			// settings.
			this.ShowButtons = false;
			this.Toggle = RENVATRA.Dialogs.NodeToggleAgent.None;
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// StanzaTree
			// 
			this.BackColor = System.Drawing.Color.White;
			this.ForeColor = System.Drawing.Color.Black;
			this.Name = "StanzaTree";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}
