using System;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR;

public delegate void CopyrightListEventHandler(object sender, CopyrightListEventArgs e);

public sealed class CopyrightListEventArgs : EventArgs
{
	public readonly Copyright Copyright;

	public CopyrightListEventArgs(Copyright copyright)
	{
		this.Copyright = copyright;
	}

	internal CopyrightListEventArgs(ListViewItem item) => this.Copyright = CopyrightList.CopyrightFromItem(item);
}
