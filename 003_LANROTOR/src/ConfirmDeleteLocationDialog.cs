// Owner: ui-shell
using System;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Asks the user to confirm deleting a location (and all its services); OK deletes.
	/// </summary>
	public class ConfirmDeleteLocationDialog : RENVATRA.Dialogs.DialogBase
	{
		public ConfirmDeleteLocationDialog(string message)
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
		}
	}
}
