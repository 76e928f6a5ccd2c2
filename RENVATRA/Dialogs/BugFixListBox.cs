// Owner: ui-shell
using System;
using System.Windows.Forms;

namespace RENVATRA.Dialogs
{
	/// <summary>
	/// The list box of the program's lists of times.
	/// </summary>
	public class BugFixListBox : ListBox
	{
	}
}
