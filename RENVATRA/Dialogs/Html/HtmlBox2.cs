namespace RENVATRA.Dialogs.Html
{
	/// <summary>
	/// The HTML box of the previews, the collect editor and the updater's patch notes: the document
	/// view under the name their designers use.
	/// </summary>
	public class HtmlBox2 : HtmlDocumentView
	{
	}
}
