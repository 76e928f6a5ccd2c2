// Owner: presentation
using System;

namespace LANROTOR
{
	public sealed partial class Preferences
	{
		/// <summary>
		/// Prints the report of the hymn uses not reported yet (a header, then the uses, through
		/// printDocument_PrintPage).
		/// </summary>
		public void PrintReport()
		{
			throw new NotImplementedException("skeleton");
		}
	}
}
