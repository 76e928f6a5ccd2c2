// Owner: ui-shell
using System;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Help ▸ Database Versions: the version of each module (system, hymnals, lectionaries, the
	/// user's data).
	/// </summary>
	public class VersionDialog : RENVATRA.Dialogs.DialogBase
	{
		public VersionDialog()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
		}
	}
}
