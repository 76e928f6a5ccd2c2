// Owner: presentation
namespace LANROTOR
{
	/// <summary>
	/// Writes a document (a service, a set of propers) in one format, piece by piece: each method
	/// gives the text of its piece. HtmlFormatter and RtfFormatter implement it.
	/// </summary>
	public interface IFormatter
	{
		string OpenHeader();
		string OpenHeader(LANROTOR.Recordsets.Service service);
		string OpenHeader(float pageWidth);
		string GetStylesheet(LANROTOR.Recordsets.Stylesheet stylesheet);
		string GetDocumentInfo(LANROTOR.Recordsets.Service service);
		string CloseHeader();
		string OpenDocument();
		string OpenDocument(LANROTOR.Recordsets.Stylesheet stylesheet, LANROTOR.Recordsets.Service service);
		string BeginStyle(RENVATRA.StyleCollection styles, RENVATRA.Style.Name style, bool inline);
		string BeginColumns(int nColumns, float inchesBetween);
		string EndColumns();
		string AppendHtml(string html, RENVATRA.Style style);
		string AppendHtml(string html, RENVATRA.Style style, float imageScale, bool htmlHighRes, bool removeTrailingBreaks);
		string GetLineBreak();
		string EndStyle(bool inline);
		string GetEmptyLine();
		string CloseDocument(LANROTOR.Recordsets.Stylesheet stylesheet, LANROTOR.Recordsets.Service service);
	}
}
