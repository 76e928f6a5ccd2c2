namespace RENVATRA.Dialogs
{
	/// <summary>
	/// What to do with a record someone else changed meanwhile: nothing, load their version, or
	/// save over it.
	/// </summary>
	public enum ConcurrentModificationResolution
	{
		Cancel,
		Load,
		Save
	}
}
