using System;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR;

public sealed class CopyrightListEventArgs : EventArgs
{
	public readonly Copyright Copyright;

	public CopyrightListEventArgs(Copyright copyright)
	{
		this.Copyright = copyright;
	}

	internal CopyrightListEventArgs(ListViewItem item) => this.Copyright = CopyrightList.CopyrightFromItem(item);
}
