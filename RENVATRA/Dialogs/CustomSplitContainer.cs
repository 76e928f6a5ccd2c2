// Owner: ui-shell
using System;
using System.Windows.Forms;

namespace RENVATRA.Dialogs
{
	/// <summary>
	/// The split container of the program's panes.
	/// </summary>
	public class CustomSplitContainer : SplitContainer
	{
	}
}
