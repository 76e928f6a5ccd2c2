namespace LANROTOR
{
	/// <summary>
	/// How far back the hymn view counts a hymn's uses. Stored as its number, which is also the
	/// index of its item in the preferences dialog's list.
	/// </summary>
	public enum StatisticsRange
	{
		ThreeMonths,
		SixMonths,
		OneYear,
		FifteenMonths,
		TwoYears,
		ThreeYears,
		FiveYears,
		Forever
	}
}
