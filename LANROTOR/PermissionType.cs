namespace LANROTOR
{
	/// <summary>
	/// How the use of a copyrighted item is permitted. Stored by name (Package). None: not
	/// permitted; Public: needs no permission (public domain); Auto: granted by the program;
	/// Individual (Obtained): permission the user obtained from the holder; Licensed: under one
	/// of the user's music licences; FreeLicense: under the program's liturgy or hymn licence;
	/// FreePersonal: free under the personal edition.
	/// </summary>
	public enum PermissionType
	{
		None,
		Public,
		Auto,
		Individual,
		Licensed,
		FreeLicense,
		FreePersonal,
		Obtained = Individual
	}
}
