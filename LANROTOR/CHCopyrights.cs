using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// CHCopyrights
	/// </summary>
	public sealed class CHCopyrights
	{
		public CHCopyrights ()
		{
		}

		/// <summary>
		/// Unlike the other fields, this starts null.
		/// </summary>
		public string [] copyrightLines;
		
		public CopyrightHolder copyrightHolder = CopyrightHolder.Empty;
		
		public CopyrightCollection copyrights = new CopyrightCollection ();
		
		public PermissionCollection permissions = new PermissionCollection ();

	}
}
