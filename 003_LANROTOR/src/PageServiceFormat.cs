// Owner: ui-shell
using System;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// The settings page of how services are shown by default (text or music of hymns and
	/// liturgy), in the setup wizard and the preferences dialog.
	/// </summary>
	public class PageServiceFormat : RENVATRA.Dialogs.PropertyPage
	{
		private Preferences preferences;

		public PageServiceFormat()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
		}

		/// <summary>
		/// Shows the preferences' settings; changes go to them.
		/// </summary>
		public void Initialize(Preferences preferences)
		{
			throw new NotImplementedException("skeleton");
		}
	}
}
