// Owner: ui-shell
using System;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Help ▸ About: the program's name, version and licence (edition, customer number).
	/// </summary>
	public class AboutBox : RENVATRA.Dialogs.DialogBase
	{
		private readonly Preferences preferences;

		public AboutBox(Preferences preferences)
		{
			this.preferences = preferences;
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
		}
	}
}
