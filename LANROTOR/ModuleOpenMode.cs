namespace LANROTOR
{
	/// <summary>
	/// How a module is opened. Normal: by the program, to read the library modules (their tables
	/// load only the columns it lists first) and to work in the user's; Builder: read-only (but
	/// for the user module, see IsReadOnly); Editor: to edit a library module,
	/// every column loaded; ReadData: by the updater, to read what is installed.
	/// </summary>
	public enum ModuleOpenMode
	{
		Normal,
		Builder,
		Editor,
		ReadData
	}
}
