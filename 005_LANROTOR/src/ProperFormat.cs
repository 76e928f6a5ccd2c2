namespace LANROTOR
{
	/// <summary>
	/// How a proper is written by PropersFormatter: left out, shown, run into one paragraph, or
	/// only its title (TitleOnly, also called Title).
	/// </summary>
	public enum ProperFormat
	{
		Hidden,
		Shown,
		Paragraph,
		TitleOnly,
		Title = TitleOnly
	}
}
