// Owner: ui-content
using System;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// A record tree that lists the records of a recordset under their categories, with a button
	/// that makes a new record.
	/// </summary>
	public class RecordTreeEx : RecordTree
	{
		/// <summary>
		/// The user asks for a new record.
		/// </summary>
		public event EventHandler NewRecord;

		/// <summary>
		/// Lists the records of the recordset (called typeName, as "Hymn", "Element").
		/// </summary>
		public void DisplayRecordset(IRecordset recordset, string typeName)
		{
			throw new NotImplementedException("skeleton");
		}

		protected virtual void OnNewRecord(EventArgs e)
		{
			if (this.NewRecord != null)
				this.NewRecord(this, e);
		}
	}
}
