using System;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace RENVATRA.Dialogs.Html
{
	/// <summary>
	/// Loads HTML into a document and reads the document back.
	/// </summary>
	public static class utils
	{
		/// <summary>
		/// Writes html into the document, which then loads it and becomes "complete". With ansi the
		/// text goes through the system's ANSI code page first, so characters it lacks become '?'.
		/// With wait the call returns once the document is complete: the documents made for printing
		/// and pasting have no site to be told.
		/// </summary>
		public static void LoadDocument(ref HTMLDocument doc, string html, bool ansi, bool wait) {
			if (ansi)
				html = Encoding.Default.GetString(Encoding.Default.GetBytes(html));
			IHTMLDocument2 document = (IHTMLDocument2) doc;
			document.Write(html);
			document.Close();
			if (wait) {
				while (document.GetReadyState() != "complete")
					Application.DoEvents();
			}
		}

		/// <summary>
		/// Loads the page at url; "about:blank" is the empty page.
		/// </summary>
		public static void LoadUrl(ref HTMLDocument doc, string url, bool wait) {
			string html = "";
			if (!url.Equals("about:blank", StringComparison.OrdinalIgnoreCase)) {
				using (WebClient client = new WebClient())
					html = client.DownloadString(url);
			}
			LoadDocument(ref doc, html, false, wait);
		}

		/// <summary>
		/// The whole document's HTML as it reads in the given encoding: characters the encoding lacks
		/// become '?'.
		/// </summary>
		public static string GetDocumentSource(ref HTMLDocument doc, EncodingType encoding) {
			string source = ((IHTMLDocument2) doc).GetBody().parentElement.outerHTML;
			Encoding bytes;
			switch (encoding) {
				case EncodingType.ASCII:
					bytes = Encoding.ASCII;
					break;
				case EncodingType.WindowsCurrent:
					bytes = Encoding.Default;
					break;
				default:
					return source;
			}
			return bytes.GetString(bytes.GetBytes(source));
		}

		/// <summary>
		/// A color as the document's color commands take it, "#RRGGBB".
		/// </summary>
		public static object GetCsColor(Color color) {
			return ColorTranslator.ToHtml(color);
		}
	}
}
