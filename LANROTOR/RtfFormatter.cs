using System;
using System.Text;
using System.Drawing;

namespace LANROTOR
{
	/// <summary>
	/// This class formats the service as RTF.
	/// </summary>
	public sealed class RtfFormatter : IFormatter
	{
		#region Page
		private int pageWidth = 8640;

		#endregion

		#region Document

		private int columns = 1;

		public RtfFormatter()
		{
		}

		#region IFormatter Members

		/// <summary>
		/// Use instance method OpenHeader(Service service)
		/// </summary>
		/// <returns></returns>
		public string OpenHeader()
		{
			// A width of zero leaves every right-aligned tab stop at position 0 until a real width
			// is supplied.
			return OpenHeader(0);
		}

		/// <summary>
		/// Returns the RTF heading tag with the info, then:
		/// the Stylesheet,
		/// then returns the page layouts
		///
		///</summary>
		public string OpenHeader(Recordsets.Service service)
		{
			return OpenHeader((float)service.GetPageWidth());
		}

		public string OpenHeader(float pageWidth)
		{
			// The page width arrives in inches and is kept in twips (1 inch = 1440 twips), e.g.
			// 6.0 in becomes 8640 twips. Right-aligned tab stops and the HTML-to-RTF conversion
			// both use this value, so it must be set before any style is begun.
			this.pageWidth = (int)(pageWidth * 1440);
			return "{\\rtf1\\ansi\\deflang1033\r\n\r\n";
		}

		public string GetStylesheet(Recordsets.Stylesheet stylesheet)
		{
			StringBuilder output = new StringBuilder();

			// output font table
			output.Append(GetFontTable(stylesheet.styles));
			output.Append("\r\n");

			// output color table
			output.Append(GetColorTable(stylesheet.styles));
			output.Append("\r\n");

			// output stylesheet table
			output.Append(GetStylesheet(stylesheet.styles));
			output.Append("\r\n");

			return output.ToString();
		}

		public string GetDocumentInfo(Recordsets.Service service)
		{
			StringBuilder output = new StringBuilder();

			// output info table
			output.Append(GetInfo(
				service.name,
				service.author));

			// output paper size and margins
			output.Append(GetPaperWidthAndMargins(
				service));

			// A folded service prints as a book fold on landscape sheets, so two half-width pages
			// share one physical sheet.
			if (service.folded)
			{
				output.Append("\\bookfold\\bookfoldsheets0");
				output.Append("\\lndscpsxn");
			}

			output.Append("\r\n\r\n");

			return output.ToString();
		}

		/// <summary>
		/// closes the header tag
		/// </summary>
		public string CloseHeader()
		{
			return "";
		}

		/// <summary>
		/// Opens the body tag
		/// </summary>
		public string OpenDocument()
		{
			// Clears any margin kept from an earlier service, so a reused formatter does not carry
			// it over.
			marginLeft = 0;
			return "";
		}

		/// <summary>
		/// Opens the body tag and processes some extra paramaters based on service properties.
		/// any new properties should be handled here
		///
		/// 1. Front/back of bulletin cover based on stylesheet stock and print method.
		/// </summary>
		public string OpenDocument(Recordsets.Stylesheet stylesheet, Recordsets.Service service)
		{
			// The margin is stored in twips, e.g. 0.75 in becomes 1080.
			marginLeft = (int)(service.marginLeft  * 1440);

			if (service.folded)
			{
				// The cover page goes in as the very first body content, so it becomes the outside
				// page of the folded bulletin.
				return GetCoverPage(service.coverArt, stylesheet.styles);
			}

			return "";
		}

		/// <summary>
		/// Begins a rtf block for a certain style
		/// </summary>
		/// <param name="style"></param>
		/// <param name="inline">Set this to true if the style will be incorporated within another paragraph</param>
		/// <returns></returns>
		public string BeginStyle(RENVATRA.StyleCollection styles, RENVATRA.Style.Name style, bool inline)
		{
			StringBuilder output = new StringBuilder();

			// start paragraph block, if not inline
			if (!inline)
				output.Append("\\pard");

			// \plain resets the character formatting, so an inline style does not inherit bold,
			// italic or size from the text around it.
			output.Append("\\plain");

			// output the style attributes
			output.Append(GetStyle(styles[style], pageWidth));

			// output right align tab (if needed)
			if (style == RENVATRA.Style.Name.Line
				&& styles[RENVATRA.Style.Name.Comment].rightAlignTab)
			{
				output.Append("\\tqr");
				output.Append("\\tx");
				output.Append(pageWidth);
			}

			// open the style group
			output.Append(" {");
			if (style == RENVATRA.Style.Name.Comment)
				output.Append("\\tab ");
			return output.ToString();
		}

		public string BeginColumns(int nColumns, float inchesBetween)
		{
			StringBuilder output = new StringBuilder();

			// The column count is recorded as 2 whatever nColumns is; only the \cols value below
			// uses nColumns.
			this.columns = 2;

			// section description
			output.Append("\\sect\\sectd ");

			// landscape mode
			output.Append("\\lndscpsxn");

			// continuous section breaks
			output.Append("\\sbknone\\linex0");

			// number of columns
			output.AppendFormat("\\cols{0}", nColumns);

			// distance between columns
			int nTwips = (int)(inchesBetween * 1440f);
			output.AppendFormat("\\colsx{0}", nTwips);

			// allow the cols to break across pages
			output.Append("\\sectdefaultcl\r\n");

			return output.ToString();
		}


		public string EndColumns()
		{
			StringBuilder output = new StringBuilder();

			// Starts a new continuous section with no \cols control, so the text goes back to the
			// default single column.
			this.columns = 1;

			// section description
			output.Append("\\sect\\sectd ");

			// landscape mode
			output.Append("\\lndscpsxn");

			// continuous section breaks
			output.Append("\\sbknone\\linex0");

			// allow the cols to break across pages
			output.Append("\\sectdefaultcl\r\n");

			return output.ToString();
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
			if (removeTrailingBreaks)
				html = RENVATRA.Dialogs.Html.HtmlParser.RemoveTrailingBreaks(html);
			// The RTF output ignores htmlHighRes; only the HTML formatter swaps in the full-size
			// images.
			return RENVATRA.Dialogs.Html.HtmlParser.HtmlToRtf(html, style, imageScale, pageWidth, 1);
		}

		/// <summary>
		/// Ends one style rtf block
		/// </summary>
		/// <param name="inline">Set this to true if the style will be incorporated within another paragraph</param>
		public string EndStyle(bool inline)
		{
			string output = "";
			// Closes the group opened by " {" in BeginStyle, so every BeginStyle must be paired
			// with exactly one EndStyle.
			output += "}";

			// end paragraph block
			if (!inline)
				output += "\r\n\r\n";

			return output;
		}

		public string GetLineBreak()
		{
			return "\\par";
		}

		public string GetEmptyLine()
		{
			return "\\par ";
		}

		/// <summary>
		/// closes the body tag
		/// </summary>
		public string CloseDocument(Recordsets.Stylesheet stylesheet, Recordsets.Service service)
		{
			return "}";
		}

		#endregion

		/// <summary>
		/// Gets the font table for a given set of styles
		/// </summary>
		/// <param name="styles"></param>
		/// <returns></returns>
		private string GetFontTable(RENVATRA.StyleCollection styles)
		{
			// Font numbers follow the order of the collection, so style n uses \f n. GetStyle
			// depends on this when it writes \f with style.index.
			int i = 0;
			StringBuilder output = new StringBuilder("");
			output.Append("{\\fonttbl\r\n");
			foreach (RENVATRA.Style s in styles)
			{
				output.Append(GetFont(i++, s.Font));
			}

			// The two symbol fonts use fixed numbers 11 and 12. They do not clash only while the
			// collection holds at most 11 styles (\f0 to \f10).
			output.Append("{\\f11\\fnil\\fcharset0\\fprq2 LANROTORSymbol}\r\n");
			output.Append("{\\f12\\fnil\\fcharset0\\fprq2 Symbol}\r\n");
			output.Append("}\r\n");

			return output.ToString();
		}

		private string GetFont(int f, Font font)
		{
			StringBuilder output = new StringBuilder("");
			output.Append("{\\f");
			output.Append(f.ToString());

			RENVATRA.LOGFONT lf = new RENVATRA.LOGFONT();
			font.ToLogFont(lf);
			// The high nibble of lfPitchAndFamily holds the font family. Script fonts are written
			// as \fswiss, the same as Swiss.
			switch ((RENVATRA.FF)(lf.lfPitchAndFamily & 0xF0))
			{
				case RENVATRA.FF.Decorative: output.Append("\\fdecor"); break;
				case RENVATRA.FF.Modern: output.Append("\\fmodern"); break;
				case RENVATRA.FF.Roman: output.Append("\\froman"); break;
				case RENVATRA.FF.Script: output.Append("\\fswiss"); break;
				case RENVATRA.FF.Swiss: output.Append("\\fswiss"); break;
				default: output.Append("\\fnil"); break;
			}

			output.Append("\\fcharset0");
			output.Append("\\fprq2");
			output.Append(" " + font.Name);
			output.Append("}\r\n");

			return output.ToString();
		}

		private string GetColorTable(RENVATRA.StyleCollection styles)
		{
			StringBuilder output = new StringBuilder("");
			// The empty entry before the first ';' is colour 0, the automatic colour. Style n
			// therefore takes colour n+1, which is why GetStyle writes \cf with index + 1.
			output.Append("{\\colortbl;\r\n");

			foreach (RENVATRA.Style s in styles)
			{
				output.Append("\\red");
				output.Append(s.color.R);
				output.Append("\\green");
				output.Append(s.color.G);
				output.Append("\\blue");
				output.Append(s.color.B);
				output.Append(";\r\n");
			}

			output.Append("}\r\n");

			return output.ToString();
		}

		private string GetStylesheet(RENVATRA.StyleCollection styles)
		{
			StringBuilder output = new StringBuilder("");

			// output all styles
			output.Append("{\\stylesheet\r\n");
			// These style numbers are fixed and tie the Actor, Line and Rubric styles to the names
			// Heading, Caption and Rubric inside the RTF stylesheet.
			output.Append("{\\s1" + GetStyle(styles[RENVATRA.Style.Name.Normal], pageWidth) + " Normal}\r\n");
			output.Append("{\\s2" + GetStyle(styles[RENVATRA.Style.Name.Actor], pageWidth) + " Heading}\r\n");
			output.Append("{\\s3" + GetStyle(styles[RENVATRA.Style.Name.Line], pageWidth) + " Caption}\r\n");
			output.Append("{\\s4" + GetStyle(styles[RENVATRA.Style.Name.Rubric], pageWidth) + " Rubric}\r\n");
			output.Append("{\\s5" + GetStyle(styles[RENVATRA.Style.Name.Comment], pageWidth) + " Comment}\r\n");
			output.Append("{\\s6" + GetStyle(styles[RENVATRA.Style.Name.Copyright], pageWidth) + " Copyright}\r\n");
			output.Append("}\r\n");

			return output.ToString();
		}

		/// <summary>
		/// Gets RTF code for the attributes and color of the style.
		/// </summary>
		/// <param name="style"></param>
		/// <returns></returns>
		public static string GetStyle(RENVATRA.Style style)
		{
			// 8640 twips is 6 inches, the page width used when no width is given.
			return GetStyle(style, 8640);
		}

		/// <summary>
		/// Gets RTF code for the attributes and color of the style.
		/// </summary>
		/// <param name="style"></param>
		/// <param name="pageWidth">in twips</param>
		/// <returns></returns>
		public static string GetStyle(RENVATRA.Style style, int pageWidth)
		{
			StringBuilder output = new StringBuilder("");

			switch (style.align)
			{
				case RENVATRA.Style.Align.Center: output.Append("\\qc"); break;
				case RENVATRA.Style.Align.Right: output.Append("\\qr"); break;
				default: output.Append("\\ql"); break;
			}

			if (style.firstLineIndent != 0)
			{
				output.Append("\\fi"); // first line indent
				output.Append((int)(style.firstLineIndent * 1440));
			}
			if (style.paragraphIndent != 0)
			{
				// A right-aligned paragraph is indented from the right margin; left and centred
				// text is indented from the left.
				if (style.align == RENVATRA.Style.Align.Right)
					output.Append("\\ri"); // paragraph indent
				else
					// use left indent for left and center align
					output.Append("\\li"); // paragraph indent

				output.Append((int)(style.paragraphIndent * 1440));
			}
			if (style.spaceBefore != 0)
			{
				output.Append("\\sb");
				output.Append(style.spaceBefore * 20); // 1 pt = 20 TWIPs
			}
			if (style.spaceAfter != 0)
			{
				output.Append("\\sa");
				output.Append(style.spaceAfter * 20); // 1 pt = 20 TWIPs
			}
			if (style.lineSpacing != 1)
			{
				// With \slmult1 the line spacing is a multiple of 240 twips (a single line), e.g.
				// a spacing of 1.5 gives \sl360.
				output.AppendFormat("\\sl{0}\\slmult1", (int)(style.lineSpacing * 240f));
			}

			// right align tab
			if (style.rightAlignTab)
			{
				output.Append("\\tqr");
				output.Append("\\tx");
				output.Append(pageWidth);
			}

			Font font = style.Font;

			FontStyle fontStyle = font.Style;

			if ((fontStyle & FontStyle.Bold) == FontStyle.Bold)
				output.Append("\\b");  // bold

			if ((fontStyle & FontStyle.Italic) == FontStyle.Italic)
				output.Append("\\i");  // italic

			if ((fontStyle & FontStyle.Underline) == FontStyle.Underline)
				output.Append("\\ul");  // underline

			output.Append("\\cf"); // color
			output.Append(style.index + 1); // 1 based
			output.Append("\\f"); // font
			output.Append(style.index);
			output.Append("\\fs"); // size
			// \fs is measured in half-points, e.g. a 10.5 pt font gives \fs21.
			output.Append(font.SizeInPoints * 2);
			if (style.keepWithNext)
				output.Append("\\keepn");

			return output.ToString();
		}

		// fields
		int marginLeft; // 1 point = 20 twips, 1 inch = 1440 twips

		private string GetInfo(string title, string author)
		{
			string currentTime = GetCurrentTime();
			StringBuilder temp = new StringBuilder("");

			temp.Append("{\\info\r\n");
			temp.Append("{\\title ");
			temp.Append(title);
			temp.Append("}\r\n");
			temp.Append("{\\author ");
			temp.Append(author);
			temp.Append("}\r\n");
			temp.Append("{\\operator ");
			temp.Append(System.Environment.UserName);
			temp.Append("}\r\n");
			temp.Append("{\\creatim");
			// GetCurrentTime returns RTF date controls and not a plain string, so the creation and
			// revision times stay in step.
			temp.Append(currentTime.ToString());
			temp.Append("}\r\n");
			temp.Append("{\\revtim");
			temp.Append(currentTime.ToString());
			temp.Append("}\r\n");
			temp.Append("{\\version1}\r\n");
			temp.Append("{\\edmins1}\r\n");
			temp.Append("}\r\n\r\n");

			return temp.ToString();
		}

		private string GetCurrentTime()
		{
			// Each part reads DateTime.Now separately, so a call made right at the turn of a
			// minute or hour can mix parts from two moments.
			StringBuilder now = new StringBuilder("");

			now.Append("\\yr");
			now.Append(DateTime.Now.Year);
			now.Append("\\mo");
			now.Append(DateTime.Now.Month);
			now.Append("\\dy");
			now.Append(DateTime.Now.Day);
			now.Append("\\hr");
			now.Append(DateTime.Now.Hour);
			now.Append("\\min");
			now.Append(DateTime.Now.Minute);

			return now.ToString();
		}

		/// <summary>
		/// gets the user's paper width and margins, in twips
		/// </summary>
		private string GetPaperWidthAndMargins(Recordsets.Service service)
		{
			StringBuilder output = new StringBuilder();

			// paper width and height in twips, if folded, use the orignial paper width, since we will get
			// the wider page by unfolding
			int paperWidth = (int)(service.paperWidth * 1440);
			if (service.folded) {
				paperWidth = paperWidth / 2;
			}
			output.Append("\\paperw");
			output.Append(paperWidth);

			output.Append("\\paperh");
			output.Append((int)(service.paperHeight * 1440));

			// margin left
			int marginLeft = (int)(service.marginLeft * 1440);
			output.Append("\\margl");
			output.Append(marginLeft);

			// margin right
			int marginRight = (int)(service.marginRight * 1440);
			output.Append("\\margr");
			output.Append(marginRight);

			// margin top
			output.Append("\\margt");
			output.Append((int)(service.marginTop * 1440));

			// margin bottom
			output.Append("\\margb");
			output.Append((int)(service.marginBottom * 1440));

			output.Append("\r\n\r\n");

			return output.ToString();
		}

		// output cover page
		private string GetCoverPage(System.Drawing.Bitmap bitmap, RENVATRA.StyleCollection styles)
		{
			StringBuilder output = new StringBuilder();

			RENVATRA.Style style = styles[RENVATRA.Style.Name.Normal];

			// always output cover page
			output.Append(BeginStyle(styles, RENVATRA.Style.Name.Normal, false));

			output.Append
				(RENVATRA.Dialogs.Html.HtmlParser.HtmlToRtf(GetCoverPage(), styles[RENVATRA.Style.Name.Normal], 1, pageWidth, 1));

			// guarantee a true page, because the bulletin cover stock might be not entirely covered from the text
			output.Append("\\page");
			output.Append(EndStyle(false)); // no inline

			return output.ToString();
		}

		private string GetCoverPage()
		{
			return @"
<P><B>This page is intended to be the cover page for your bulletin.</B></P>
<P>&nbsp;</P>
<P>Lutheran Service Builder has automatically arranged the pages of your
 service to fit a folded bulletin cover, and ensured the outside pages of the
 service are blank, so they won't interfere with photocopying the service
 onto your bulletin cover later.</P>
<P>&nbsp;</P>
<P>Ixnenor Publishing House also offers a subscription service to provide you
 and your congregation with professionally-designed, full-color bulletin
 covers.  If you are not yet a subscriber to the Every Sunday Bulletin
 Series, please take the time to visit our Web site, at:</P>
<P>&nbsp;</P>
<P>http://www.publisher.example/esbs/</P>
<P>&nbsp;</P>
<P>to learn more about bulletin covers that give you:</P>
<P>&nbsp;</P>
<UL>
<LI>a design focused and intended for Lutheran congregations,</LI>
<LI>Scripture readings or devotionals based upon the Three-Year Lectionary series
 and the English Standard Version (used in Lutheran Service Book),</LI>
<LI>choice of two bulletin sizes to fit the specific needs of your congregation,</LI>
<LI>high-quality and durable paper, with beautiful, inspiring, and thematic full-color covers.</LI>
<LI>your choice of one of three options for pre-formatted back covers to each bulletin, and</LI>
<LI>a useful tool for devotional reflection for each parishioner before, during, and after each service.</LI>
</UL>
<P>&nbsp;</P>
<P><B>Please make sure you delete the text of this page before you photocopy your bulletins from this master.</B></P>";
		}

		#endregion
	}
}
