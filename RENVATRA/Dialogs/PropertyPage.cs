using System;
using System.Windows.Forms;

namespace RENVATRA.Dialogs
{
	/// <summary>
	/// A page of settings in a wizard or a dialog. The page raises DataValidated whenever it has
	/// checked what the user entered, so that its host can enable its buttons.
	/// </summary>
	public class PropertyPage : System.Windows.Forms.UserControl
	{
		public event EventHandler DataValidated;

		protected virtual void OnDataValidated(EventArgs e)
		{
			if (DataValidated != null)
				DataValidated(this, e);
		}
	}
}
