using System;
using System.Text;
using System.Drawing;

namespace LANROTOR
{
	/// <summary>
	/// This class formats the service as Html.
	/// </summary>
	public sealed class HtmlFormatter : IFormatter
	{
		#region IFormatter Members

		/// <summary>
		/// Use instance method OpenHeader(Service service)
		/// </summary>
		/// <returns></returns>
		public string OpenHeader()
		{
			return OpenHeader(0);
		}

		/// <summary>
		/// Returns the html heading tags
		///</summary>
		public string OpenHeader(LANROTOR.Recordsets.Service service)
		{
			return OpenHeader((float)service.GetPageWidth());
		}

		private float pageWidth;
		public string OpenHeader(float pageWidth)
		{
			// The width field used by GetStylesheet is assigned here, so the CSS width rule is
			// written when it is positive.
			this.pageWidth = pageWidth;
			return "<HTML>\r\n<HEAD>\r\n";
		}

		public string GetStylesheet(Recordsets.Stylesheet stylesheet)
		{
			StringBuilder output = new StringBuilder();

			output.Append("<STYLE TYPE=\"text/css\">\r\n");
			output.Append("<!--\r\n");
			// Zero paragraph margins stop browsers adding their own default space, so only the
			// per-style margin-top and margin-bottom count.
			output.Append("P\r\n{\r\n\tmargin-top:0em;\r\n\tmargin-bottom:0em;\r\n}\r\n");
			foreach (RENVATRA.Style style in stylesheet.styles)
			{
				// Each rule is an id selector that matches the DIV id written by BeginStyle, so
				// the style names must stay identical in both places.
				output.AppendFormat("#{0}\r\n", style.name.ToString());
				output.Append("{\r\n");

				output.AppendFormat("\tfont-family:'{0}';\r\n", style.Font.FontFamily.Name);
				output.AppendFormat("\tfont-size:{0}pt;\r\n", style.Font.Size);
				if ((style.Font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
					output.Append("\tfont-weight:bold;\r\n");
				if ((style.Font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
					output.Append("\tfont-style:italic;\r\n");
				if ((style.Font.Style & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline)
					output.Append("\ttext-decoration:underline;\r\n");

				// "X2" pads each channel to two hex digits, e.g. R=5 G=160 B=255 gives #05A0FF.
				output.AppendFormat("\tcolor:#{0}{1}{2};\r\n", style.color.R.ToString("X2"), style.color.G.ToString("X2"), style.color.B.ToString("X2"));

				if (style.toLower)
					output.Append("\ttext-transform:lowercase;\r\n");
				else if (style.toUpper)
					output.Append("\ttext-transform:uppercase;\r\n");

				if (style.rightAlignTab)
				{
					// hack alert - overrides style.align
					output.Append("\ttext-align:right;\r\n");
					// Absolute positioning with right:0 pins the text to the right edge, which
					// stands in for the RTF right-aligned tab.
					output.Append("\tposition:absolute;\r\n");
					output.Append("\tright:0px;\r\n");
				}
				else
				{
					// note: text-align:center doesn't work in absolute positioning, perhaps a style css bug
					output.Append("\tposition:relative;\r\n");
					switch (style.align)
					{
						case RENVATRA.Style.Align.Left:
							output.Append("\ttext-align:left;\r\n");
							output.AppendFormat("\tleft:{0}in;\r\n",
							    style.paragraphIndent);
							break;
						case RENVATRA.Style.Align.Center:
							output.Append("\ttext-align:center;\r\n");
							break;
						case RENVATRA.Style.Align.Right:
							output.Append("\ttext-align:right;\r\n");
							output.AppendFormat("\tright:{0}in;\r\n",
								style.paragraphIndent);
							break;
					}
				}

				// The indent is written in inches, like the paragraph indent.
				output.AppendFormat("\ttext-indent:{0}in;\r\n", style.firstLineIndent);

				output.AppendFormat("\tmargin-top:{0}pt;\r\n",
					style.spaceBefore);

				output.AppendFormat("\tmargin-bottom:{0}pt;\r\n",
					style.spaceAfter);

				if (style.lineSpacing != 1)
				{
					output.AppendFormat("\tline-height:{0}%;\r\n",
					    (int)(style.lineSpacing * 100));
				}

				if (style.keepWithNext)
				{
					output.Append("\tpage-break-after:avoid;\r\n");
				}

				// set the page width always, for absolute printing
				if (pageWidth > 0 && style.name != RENVATRA.Style.Name.Comment)
					output.AppendFormat("\twidth:{0}in;\r\n",
					 	(pageWidth - style.paragraphIndent));

				output.Append("\tword-wrap: break-word;\r\n");

				output.Append("}\r\n");
			}

			//	TD.TAG {WIDTH: 1.0in}
			output.AppendLine("TD.TAG");
			output.AppendLine("{");
			output.AppendFormat("\tWIDTH:{0}IN;\r\n",
				stylesheet.styles[RENVATRA.Style.Name.Normal].tagWidth + "");
			output.AppendLine("}");

			output.Append("-->\r\n");
			output.Append("</STYLE>");

			return output.ToString();
		}


		public string GetDocumentInfo(Recordsets.Service service)
		{
			return "";
		}

		/// <summary>
		/// closes the header tag
		/// </summary>
		public string CloseHeader()
		{
			return "</HEAD>\r\n";
		}

		/// <summary>
		/// Opens the body tag
		/// </summary>
		public string OpenDocument()
		{
			return "<BODY>\r\n";
		}

		/// <summary>
		/// Opens the body tag
		/// </summary>
		public string OpenDocument(LANROTOR.Recordsets.Stylesheet stylesheet, LANROTOR.Recordsets.Service service)
		{

			return OpenDocument();
		}

		/// <summary>
		/// Begins a html block for a certain style
		/// </summary>
		/// <param name="style"></param>
		/// <param name="inline">Set this to true if the style will be incorporated within another paragraph</param>
		/// <returns></returns>
		public string BeginStyle(RENVATRA.StyleCollection styles, RENVATRA.Style.Name style, bool inline)
		{
			return BeginStyle(styles, style, inline, 1, 0);
		}

		/// <summary>
		/// Begins a html block for a certain style
		/// </summary>
		/// <param name="style"></param>
		/// <param name="inline">Set this to true if the style will be incorporated within another paragraph</param>
		/// <returns></returns>
		public string BeginStyle(RENVATRA.StyleCollection styles, RENVATRA.Style.Name style,
			bool inline, int nColumns, float gutter)
		{
			// The id is the style name, so it matches the id selectors written in GetStylesheet.
			// The column arguments have no effect in HTML.
			string temp =
				String.Format("<DIV id=\"{0}\">", style.ToString());

			return temp;
		}


		public string BeginColumns(int nColumns, float inchesBetween)
		{
			return "";
		}


		public string EndColumns()
		{
			return "";
		}

		/// <summary>
		/// Appends the html code to the report.
		/// Assumes the text has no trailing paragraphs.
		/// </summary>
		/// <param name="html"></param>
		public string AppendHtml(string html, RENVATRA.Style style)
		{
			return AppendHtml(html, style, 1, false, true);
		}

		/// <summary>
		/// Appends the html code to the report.
		/// </summary>
		/// <param name="html"></param>
		public string AppendHtml(string html, RENVATRA.Style style, float imageScale, bool htmlHighRes, bool removeTrailingBreaks)
		{
			if (htmlHighRes)
			    html = UseHighResImages(html);

			if (removeTrailingBreaks)
				html = RENVATRA.Dialogs.Html.HtmlParser.RemoveTrailingBreaks(html);
			// Preview images are swapped for full-size ones before the trailing breaks are removed
			// and the HTML is prepared.
			html = RENVATRA.Dialogs.Html.HtmlParser.PrepareHtml(html);
			return html;
		}

		public string GetLineBreak()
		{
			return "<BR>\r\n";
		}

		/// <summary>
		/// Ends one style html block
		/// </summary>
		/// <param name="inline">Set this to true if the style will be incorporated within another paragraph</param>
		public string EndStyle(bool inline)
		{
			string output = "";
			output += "</DIV>";

			// end paragraph block
			if (!inline)
				output += "\r\n\r\n";

			return output;
		}

		public string GetEmptyLine()
		{
			return "<P>&nbsp;</P>\r\n";
		}

		/// <summary>
		/// closes the body tag
		/// </summary>
		public string CloseDocument(Recordsets.Stylesheet stylesheet, Recordsets.Service service)
		{
			return "</BODY>\r\n</HTML>\r\n";
		}

		#endregion

		private string UseHighResImages(string html)
		{
			// Full-size images share the preview file name without the "_preview" suffix, e.g.
			// a_preview.png becomes a.png.
			return html.Replace("_preview.png", ".png");
		}

		/// <summary>
		/// tests for empty html
		///
		/// should handle various ways of representing
		/// empty html
		/// </summary>
		public static bool IsEmptyHtml(string html)
		{
			// Only an empty string or a single non-breaking-space paragraph counts as empty;
			// whitespace or other markup does not. A null argument throws.
			if (html.Length == 0) return true;
			if (html.ToLower() == "<p>&nbsp;</p>") return true;
			return false;
		}
	}
}
