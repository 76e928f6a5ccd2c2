using System;

namespace LANROTOR
{
	/// <summary>
	/// The preferences a PreferenceChanged event reports, as a bit set: receivers test each flag
	/// with &amp;, and All passes every test, so a view applies all its settings at once.
	/// </summary>
	[Flags]
	public enum PreferenceField
	{
		None = 0,
		AutoReports = 0x0001,
		AutoUpdates = 0x0002,
		CleanupOnExit = 0x0004,
		AutoRemoveElements = 0x0008,
		StatisticsRange = 0x0010,
		Zoom = 0x0020,
		ShowHymnNumbersInResults = 0x0040,
		ShowChantLines = 0x0080,
		ShowVerseNumbers = 0x0100,
		ShowHeadingsInScripture = 0x0200,
		ShowSummariesOfReadings = 0x0400,
		UseGloriaPatri = 0x0800,
		ShowStanzaNumbers = 0x1000,
		MusicLicenses = 0x2000,
		UnlockKeys = 0x4000,
		Locations = 0x8000,
		All = 0xFFFF
	}
}
