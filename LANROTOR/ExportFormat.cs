namespace LANROTOR
{
	/// <summary>
	/// What TheApp.Export writes: a service (*.lanrotor) or the user's own data (*.lsbd).
	/// </summary>
	public enum ExportFormat
	{
		Service,
		Data
	}
}
