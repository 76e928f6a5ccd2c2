// Owner: ui-shell
using System;
using System.Windows.Forms;

namespace LANROTOR.Tasks
{
	/// <summary>
	/// The panel down a task's left side, beside its FillPanel.
	/// </summary>
	public class SidePanel : Panel
	{
	}
}
