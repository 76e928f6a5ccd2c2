// Owner: updater
using System;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Asks whether a table the master server lacks is made there (when a module is uploaded).
	/// </summary>
	public class UpdateCreateTableDialog : RENVATRA.Dialogs.DialogBase
	{
		private readonly string tableName;

		public UpdateCreateTableDialog(string tableName)
		{
			this.tableName = tableName;
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
		}

		/// <summary>
		/// Whether the user chose to make the table.
		/// </summary>
		public bool CreateTable
		{
			get { throw new NotImplementedException("skeleton"); }
		}
	}
}
