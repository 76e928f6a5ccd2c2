// Owner: ui-shell
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// File ▸ Export ▸ Data: the user chooses which of his own records (hymns, elements, collects,
	/// tunes, copyright holders …) to export.
	/// </summary>
	public class ExportDataDialog : RENVATRA.Dialogs.DialogBase
	{
		private readonly Hymnal hymnal;

		public ExportDataDialog(Hymnal hymnal)
		{
			this.hymnal = hymnal;
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
		}

		/// <summary>
		/// The records chosen.
		/// </summary>
		public Collection<IRecord> Records
		{
			get { throw new NotImplementedException("skeleton"); }
		}
	}
}
