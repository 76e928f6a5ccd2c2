namespace LANROTOR
{
	/// <summary>
	/// The links under a hint: none, a discard link only (Close), or Yes and discard (YesNo).
	/// </summary>
	public enum HintButtons
	{
		None,
		Close,
		YesNo
	}

	/// <summary>
	/// Where HintPanel puts a new hint: on top of the others, or below the last one.
	/// </summary>
	public enum HintPriority
	{
		DontCare,
		Top
	}
}
