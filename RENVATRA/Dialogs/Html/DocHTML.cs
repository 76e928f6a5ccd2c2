namespace RENVATRA.Dialogs.Html
{
	/// <summary>
	/// The editor's loaded document, as HtmlEditor.DocumentHTML hands it out.
	/// </summary>
	public class DocHTML
	{
		private HTMLDocument document;

		public DocHTML(HTMLDocument document) {
			this.document = document;
		}
	}
}
