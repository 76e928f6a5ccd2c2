namespace RENVATRA.Dialogs
{
	/// <summary>
	/// How a CustomTreeView2 paints its nodes: in the system's colours or in the tree's own. The
	/// other names are the ones the trees use for these two.
	/// </summary>
	public enum CustomDrawing
	{
		MatchSystem,
		LANROTOR,

		Simple = MatchSystem,
		System = MatchSystem,
		Standard = MatchSystem,
		Default = MatchSystem,
		None = MatchSystem,
		Gdi = MatchSystem,
		NetFrameworkNative = MatchSystem,

		WinTheme = LANROTOR,
		Custom = LANROTOR,
		Custom2 = LANROTOR,
		All = LANROTOR,
		AllCustomDraw = LANROTOR,
		Enabled = LANROTOR,
		Flat = LANROTOR,
		GroupIcons = LANROTOR,
		HotOne = LANROTOR,
		Owner = LANROTOR,
		OwnerDrawData = LANROTOR,
		OwnerDrawFixedSize = LANROTOR,
		OwnerDrawText = LANROTOR,
		StaticNode = LANROTOR,
		UserCustomizedBlended = LANROTOR
	}

	/// <summary>
	/// What a click toggles a node with: its handle, the whole node, or nothing. The other names
	/// are the ones the trees use for these three.
	/// </summary>
	public enum NodeToggleAgent
	{
		Handles,
		EntireNode,
		None,

		PlusMinus = Handles,
		GlyphOnly = Handles,
		SimpleArrow = Handles,
		CursorOverHandle = Handles,
		Windows = Handles,
		Auto = Handles,
		DoubleClick = Handles,
		Toggle = Handles,
		NoIcons = Handles,

		Node = EntireNode,
		ToggleClick = EntireNode
	}

	public enum YesNoAuto
	{
		Yes,
		No,
		Auto,

		Automatic = Auto
	}

	/// <summary>
	/// Where a dropped node goes: first or last of the tree, under the target, or before or after it.
	/// </summary>
	public enum DropAction
	{
		None,
		First,
		Last,
		Under,
		Before,
		After,

		InsertAfter = After
	}
}
