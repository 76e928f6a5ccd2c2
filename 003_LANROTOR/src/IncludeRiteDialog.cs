// Owner: ui-shell
using System;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Asks whether a rite dropped into a service comes whole or as its title only.
	/// </summary>
	public class IncludeRiteDialog : RENVATRA.Dialogs.DialogBase
	{
		public IncludeRiteDialog()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
		}

		public bool TitleOnly
		{
			get { throw new NotImplementedException("skeleton"); }
		}
	}
}
