using System;

namespace LANROTOR
{
	/// <summary>
	/// The order of the hymn results: one of Alphabetical, Numerical and Priority, to which
	/// Categorical may be added.
	/// </summary>
	[Flags]
	public enum SortMode
	{
		Alphabetical = 0x1,
		Numerical = 0x2,
		Priority = 0x4,
		Categorical = 0x8
	}

	/// <summary>
	/// Where the words of a collect search are looked for (title or content) and whether they must
	/// appear as one phrase (ExactMatch) or any of them will do (AnyWords).
	/// </summary>
	public enum CollectTextSearchType
	{
		ContentAnyWords,
		ContentExactMatch,
		TitleAnyWords,
		TitleExactMatch
	}

	/// <summary>
	/// The same choice for hymn and proper searches.
	/// </summary>
	public enum HymnTextSearchType
	{
		ContentAnyWords,
		ContentExactMatch,
		TitleAnyWords,
		TitleExactMatch
	}

	/// <summary>
	/// The propers whose text a proper search looks in; Anything is all of them.
	/// </summary>
	[Flags]
	public enum ProperSearchType
	{
		Introit = 0x1,
		Gradual = 0x2,
		Verse = 0x4,
		Collect = 0x8,
		Anything = Introit | Gradual | Verse | Collect
	}

	/// <summary>
	/// The hymn filters that are hard requirements of a search. Suggested stands alone: it lists
	/// the hymns suggested for a service element.
	/// </summary>
	[Flags]
	public enum RestrictHymnSearch
	{
		Number = 0x001,
		Text = 0x002,
		Scripture = 0x004,
		Tune = 0x008,
		Meter = 0x010,
		Role = 0x020,
		Topics = 0x040,
		Author = 0x080,
		CreatedBy = 0x100,
		Copyright = 0x200,
		Suggested = 0x400
	}

	/// <summary>
	/// The proper filters that are hard requirements of a search.
	/// </summary>
	[Flags]
	public enum RestrictHolidaySearch
	{
		Day = 0x1,
		Scripture = 0x2,
		Text = 0x4,
		Season = 0x8
	}
}
