namespace LANROTOR
{
	/// <summary>
	/// How a proper is written by PropersFormatter: shown (its title and text, also called Paragraph:
	/// the value a new formatter has, as the designers write it), left out, or only its title
	/// (TitleOnly, also called Title).
	/// </summary>
	public enum ProperFormat
	{
		Paragraph,
		Shown = Paragraph,
		Hidden,
		TitleOnly,
		Title = TitleOnly
	}
}
