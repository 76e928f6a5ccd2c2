/*
 * Converts HTML into the forms the editor needs: RTF for rich-text output, plain text, the Windows
 * clipboard HTML format, and a reduced HTML for pasting. All members are static and keep no state
 * between calls; the only fields are the clipboard header and the list of whitespace markup. The
 * tag and style parsers (GetTagAttributes, GetCssAttributes, GetTag, GetStyleAttribute) sit under
 * every converter. Each converter walks its input one character at a time and treats a '<'…'>' run
 * or an '&'…';' run as one unit. HtmlToRtf runs PrepareHtml first and then holds its formatting
 * state in local variables while it writes RTF control words.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace RENVATRA.Dialogs.Html
{
    public static class HtmlParser
    {
        /// <summary>
        /// Header of the Windows clipboard "HTML Format". Each run of ten letters is a placeholder
        /// that HtmlToClipboardFormat replaces with a ten-digit offset, so the header keeps its
        /// length. The per-line counts add up to a header of 183 characters. The selection fields
        /// reuse the fragment placeholders, so they get the same offsets as the fragment.
        /// </summary>
        private const string HtmlDescription = "Version:1.0\r\n" +  // 13
            "StartHTML:aaaaaaaaaa\r\n" +                            // 22
            "EndHTML:bbbbbbbbbb\r\n" +                              // 20
            "StartFragment:cccccccccc\r\n" +                        // 26
            "EndFragment:dddddddddd\r\n" +                          // 24
            "StartSelection:cccccccccc\r\n" +                       // 29
            "EndSelection:dddddddddd\r\n" +                         // 27
            "SourceURL:about:blank\r\n";                            // 22

        #region Tags

        /// <summary>
        /// Returns the element name of one tag. Trimming spaces and both brackets from each end
        /// leaves the name first, and a closing tag keeps its slash: "&lt;P ALIGN=LEFT&gt;" gives
        /// "P" and "&lt;/TD&gt;" gives "/TD". Throws ArgumentException unless the string starts
        /// with '&lt;' and ends with '&gt;'.
        /// </summary>
        public static string GetTagName(string tag)
        {
            if (!tag.StartsWith("<") || !tag.EndsWith(">"))
                throw new ArgumentException("'" + tag + "' is not a valid html tag.");

            // get rid of the brackets
            string bracket = " <>";
            tag = tag.Trim(bracket.ToCharArray());

            // get rid of attributes
            int endOfName = tag.IndexOf(' ');
            // After the trim the first character can't be a space, so a match always cuts at the
            // first space. With no space, the whole trimmed text is the name.
            if (endOfName > 0)
                return tag.Substring(0, endOfName);
            else
                return tag;
        }

        /// <summary>
        /// Checks only the first and last characters and nothing between them, so "&lt;&gt;" passes
        /// too.
        /// </summary>
        public static bool IsHtmlTag(string tag)
        {
            return tag.StartsWith("<") && tag.EndsWith(">");
        }

        /// <summary>
        /// Splits a tag into name/value pairs. The first token is the element name, so the first
        /// entry in the collection holds the name with a null Value; FormatHtmlPaste and
        /// FilterAttributes read the name from index 0. Names and values keep their case, so
        /// callers that compare against upper-case names upper-case the tag first.
        /// </summary>
        public static HtmlAttributeCollection GetTagAttributes(string tag)
        {
            HtmlAttributeCollection attributes = new HtmlAttributeCollection();

            if (!IsHtmlTag(tag))
                throw new ArgumentException("'" + tag + "' is not a valid html tag.");

            // tokenise the tag
            System.Collections.Specialized.StringCollection tokens = GetAttributes(tag);

            // create HtmlAttributes for each token
            int equalsAt;
            HtmlAttribute htmlAttribute;
            foreach (string token in tokens)
            {
                htmlAttribute = new HtmlAttribute();
                equalsAt = token.IndexOf('=');
                // Only the first '=' splits the token, and every double quote is removed from the
                // value: STYLE="A: 1; B: 2" gives name STYLE and value A: 1; B: 2. A token with no
                // '=', or one that starts with '=', keeps the whole token as its name with a null
                // Value. This marks a bare attribute such as DISABLED.
                if (equalsAt > 0)
                {
                    htmlAttribute.Name = token.Substring(0, equalsAt).Trim();
                    htmlAttribute.Value = token.Substring(equalsAt + 1).Replace("\"", "").Trim();
                }
                else    // attribute : true/false
                {
                    htmlAttribute.Name = token;
                    htmlAttribute.Value = null;
                }
                attributes.Add(htmlAttribute);
            }

            return attributes;
        }

        /// <summary>
        /// Splits the inside of a tag on spaces but keeps quoted values whole. Each pass finds the
        /// next space. If a double quote opens before that space, the search skips to the first
        /// space after the closing quote. Tokens are cut from the front of the remaining text until
        /// no space is left, and what remains becomes the last token.
        /// </summary>
        private static System.Collections.Specialized.StringCollection GetAttributes(string tag)
        {
            System.Collections.Specialized.StringCollection tokens = new System.Collections.Specialized.StringCollection();

            // get rid of the brackets
            string bracket = " <>";
            tag = tag.Trim(bracket.ToCharArray());

            // we cannot use split or StringTokenizer, because the values may contain spaces

            int index; // index of the next space
            int startquote; // start quote
            do
            {
                index = tag.IndexOf(' ');
                // Trace for P STYLE="A: 1". The first space (position 1) comes before the first
                // quote (position 8), so "P" is taken. In the rest, the space after "A:" lies
                // after the opening quote, so the search moves past the closing quote, finds no
                // space, and STYLE="A: 1" is the final token.
                if (index != -1)
                {
                    // a space might have occurred in a quoted string, like style="..."
                    startquote = tag.IndexOf('"');
                    if (startquote < index)
                    {
                        startquote = tag.IndexOf('"', startquote + 1);
                        index = tag.IndexOf(' ', startquote + 1);
                    }
                }
                if (index == -1)
                    tokens.Add(tag);
                else
                {
                    // index is 0 when spaces are doubled. The empty token is then skipped and only
                    // the space is cut off.
                    if (index > 0)
                        tokens.Add(tag.Substring(0, index));
                    tag = tag.Substring(index+1);
                }
            } while (index != -1);

            return tokens;
        }

        #endregion
        #region CSS Attributes

        /// <summary>
        /// Splits the value of a STYLE attribute on ';' into CSS properties. Either ':' or '='
        /// separates a name from its value, and single quotes are removed from both: "FONT-FAMILY:
        /// 'ARIAL'" gives FONT-FAMILY and ARIAL. A piece with no separator is kept as a name with a
        /// null Value, so a trailing ';' adds one entry with an empty name. Names keep their case.
        /// </summary>
        public static CssAttributeCollection GetCssAttributes(HtmlAttribute htmlAttribute)
        {
            CssAttributeCollection cssAttributes = new CssAttributeCollection();
            // The name test ignores case, so "style" from a tag that wasn't upper-cased is also
            // accepted.
            if (htmlAttribute.Name != "STYLE" && htmlAttribute.Name.ToUpper() != "STYLE")
                throw new ArgumentException("'htmlAttribute' must refer to a STYLE attribute");
            string tokenstream = htmlAttribute.Value;
            // tokenise the string
            int colonAt;
            CssAttribute cssAttribute;
            string style;
            foreach (string token in tokenstream.Split(';'))
            {
                style = token.Trim();
                cssAttribute = new CssAttribute();
                colonAt = style.IndexOfAny(new char[] { ':', '=' });
                if (colonAt > 0)
                {
                    cssAttribute.Name = style.Substring(0, colonAt).Replace("'", "").Trim();
                    cssAttribute.Value = style.Substring(colonAt + 1).Replace("'", "").Trim();
                }
                else    // attribute : true/false
                {
                    cssAttribute.Name = style;
                    cssAttribute.Value = null;
                }
                cssAttributes.Add(cssAttribute);
            }

            return cssAttributes;
        }

        /// <summary>
        /// Accepts a collection of name-value properties and formats them into something like -> STYLE="name:value; name1:value1; name2:value2"
        /// </summary>
        /// <param name="styles"> The styles collection </param>
        /// <returns> Returns a complete STYLE attribute </returns>
        public static HtmlAttribute GetStyleAttribute(CssAttributeCollection styles)
        {
            // Pairs are separated by one space and each ends with ';', so A=1 followed by a bare B
            // gives "A: 1; B;". A property with a null Value is written by its name only.
            HtmlAttribute attribute = new HtmlAttribute();
            attribute.Name = "STYLE";
            StringBuilder text = new StringBuilder();
            string seperator = "";
            foreach (CssAttribute style in styles)
            {
                text.Append(seperator);
                text.Append(style.Name);
                if (style.Value != null)
                {
                    text.Append(": ");
                    text.Append(style.Value);
                }
                text.Append(";");
                seperator = " ";
            }
            attribute.Value = text.ToString();
            return attribute;
        }

        /// <summary>
        /// Rebuilds a tag from a name and its attributes, with one space before each attribute. A
        /// value is quoted only when the attribute is named exactly STYLE or the value contains a
        /// space; other values are written bare. An attribute with a null Value appears by name
        /// only. Example: name P with ALIGN=LEFT and STYLE=MARGIN: 0; gives &lt;P ALIGN=LEFT
        /// STYLE="MARGIN: 0;"&gt;.
        /// </summary>
        public static string GetTag(string tagName, HtmlAttributeCollection attributes)
        {
            StringBuilder tag = new StringBuilder();
            tag.Append("<");
            tag.Append(tagName);
            foreach(HtmlAttribute attribute in attributes)
            {
                tag.Append(" ");
                tag.Append(attribute.Name);
                if (attribute.Value != null)
                {
                    tag.Append("=");
                    if (attribute.Name == "STYLE" || attribute.Value.Contains(" "))
                        tag.AppendFormat("\"{0}\"", attribute.Value);
                    else
                        tag.Append(attribute.Value);
                }
            }
            tag.Append(">");
            return tag.ToString();
        }

        #endregion
        #region Convert HTML to Unicode

        /// <summary>
        /// Normalises HTML before RTF conversion. It rewrites a few upper-case tags, removes style
        /// blocks, gives rubric cells top alignment, turns characters from 128 up into entities,
        /// and trims the result. The three Replace calls are case-sensitive and match only these
        /// exact tags. Turning &lt;LI&gt; into &lt;P&gt;&lt;LI&gt; and &lt;/LI&gt; into &lt;/P&gt;
        /// lets HtmlToRtf treat list items as paragraphs; the &lt;P handling there later resets the
        /// list indent.
        /// </summary>
        public static string PrepareHtml(string html)
        {
            html = html.Replace("<TBODY>", "<TBODY id=\"Normal\">");
            html = html.Replace("<LI>", "<P><LI>");
            html = html.Replace("</LI>", "</P>");

            // remove style tags
            int index, last;
            while (true)
            {
                // The search always restarts at 0 because the block found last time has already
                // been removed. The match ignores case and also catches longer names that begin
                // with <STYLE.
                index = html.IndexOf("<STYLE", 0, StringComparison.CurrentCultureIgnoreCase);
                if (index == -1)
                    break;
                // If "</STYLE>" is missing, the rest of the text is removed.
                last = html.IndexOf("</STYLE>", index, StringComparison.CurrentCultureIgnoreCase);
                // last + 7 is the '>' of the eight-character "</STYLE>", so the count last - index
                // + 1 removes the whole block through that bracket. When there is no closing tag,
                // last is the final character and everything from <STYLE onward goes.
                last = last < 0 ? html.Length - 1 : last + 7;
                html = html.Remove(index, last - index + 1);
            }

            // make sure each rubric cell has VALIGN set
            int i = 0;
            while (true)
            {
                // The whole opening tag, up to its '>', is replaced by the fixed <TD CLASS=TAG
                // VALIGN=TOP>, which drops any other attributes the cell had. The replacement
                // itself begins with <TD CLASS=TAG, so the search must move on by one (i++);
                // otherwise it would find the same tag again forever.
                i = html.IndexOf("<TD CLASS=TAG", i, StringComparison.CurrentCultureIgnoreCase);
                if (i == -1)
                    break;
                int j = html.IndexOf('>', i) - i;
                html = html.Remove(i, j + 1);
                html = html.Insert(i, "<TD CLASS=TAG VALIGN=TOP>");
                i++;
            }
 
            // This runs after the tag edits, so every character from 128 up reaches HtmlToRtf as
            // an entity. The RTF writer converts these entities through
            // ConvertHtmlEscapeCodeToRtf.
            html = UnicodeToEscapeCode(html);

            return html.Trim();
        }

        /// <summary>
        /// Markup that counts as empty at either end of a fragment. The entries are tried in order
        /// and matched without regard to case, so &lt;BR&gt; and &lt;P&gt;&amp;nbsp;&lt;/P&gt; also
        /// count.
        /// </summary>
        private static readonly string[] HtmlWhiteSpace = { "\r", "\n", " ", "&nbsp;", "<br>", "<p></p>", "<p> </p>", "<p>&nbsp;</p>" };
        /// <summary>
        /// Cuts one matching entry from the end and restarts the scan, until no entry matches.
        /// Example: "Hi&lt;br&gt;&amp;nbsp; " loses the space, then &amp;nbsp;, then &lt;br&gt;,
        /// leaving "Hi". An empty string comes back unchanged, because an empty string never ends
        /// with a non-empty entry.
        /// </summary>
        public static string RemoveTrailingBreaks(string html)
        {
            bool check;
            do
            {
                check = true;
                for (int i = 0; i < HtmlWhiteSpace.Length; i++)
                {
                    if (html.EndsWith(HtmlWhiteSpace[i], StringComparison.InvariantCultureIgnoreCase))
                    {
                        html = html.Substring(0, html.Length - HtmlWhiteSpace[i].Length);
                        check = false;
                        break;
                    }
                }
            }
            while (!check);
            return html;
        }

        /// <summary>
        /// Works like RemoveTrailingBreaks but from the front: "\r\n&lt;BR&gt;Text" gives "Text".
        /// Only whole entries at the very start are cut, so text after them is untouched.
        /// </summary>
        public static string RemoveLeadingBreaks(string html)
        {
            bool check;
            do
            {
                check = true;
                for (int i = 0; i < HtmlWhiteSpace.Length; i++)
                {
                    if (html.StartsWith(HtmlWhiteSpace[i], StringComparison.InvariantCultureIgnoreCase))
                    {
                        html = html.Substring(HtmlWhiteSpace[i].Length);
                        check = false;
                        break;
                    }
                }
            }
            while (!check);
            return html;
        }

        public static string UnicodeToEscapeCode(char c)
        {
            switch (c)
            {
                case (char)169: return "&copy;";
                case (char)8220: return "&ldquo;";
                case (char)8221: return "&rdquo;";
                case (char)8216: return "&lsquo;";
                case (char)8217: return "&rsquo;";
                case (char)8212: return "&mdash;";
                case (char)8211: return "&ndash;";
                default:
                    int i = (int)c;
                    if (i >= 128)
                        return string.Format("&#{0};", i.ToString());
                    else
                        return c.ToString();
            }
        }
        /// <summary>
        /// Applies the per-character mapping to a whole string. Markup characters such as '&lt;'
        /// and '&amp;' stay as they are, so it can run over HTML.
        /// </summary>
        public static string UnicodeToEscapeCode(string text)
        {
            string html = "";
            foreach (char c in text)
                html += UnicodeToEscapeCode(c);
            return html;
        }

        /// <summary>
        /// Escapes '&amp;', '&lt;' and '&gt;' first, then falls back to UnicodeToEscapeCode. Plain
        /// text such as "a&lt;b ©" becomes "a&amp;lt;b &amp;copy;".
        /// </summary>
        public static string PlainTextToHtml(char c)
        {
            switch (c)
            {
                case '&': return "&amp;";
                case '<': return "&lt;";
                case '>': return "&gt;";
                default: return HtmlParser.UnicodeToEscapeCode(c);
            }
        }
        /// <summary>
        /// The whole-string form. In its output the three markup characters no longer appear
        /// literally, so the result can be placed as text content.
        /// </summary>
        public static string PlainTextToHtml(string text)
        {
            string html = "";
            foreach (char c in text)
                html += PlainTextToHtml(c);
            return html;
        }

        /// <summary>
        /// Decodes one entity, including its '&amp;' and ';'. If the second character is '#' and a
        /// decimal number follows, the result is that code point, e.g. "&amp;#233;" gives 'é'.
        /// Otherwise the named entities below are tried. The caller passes lower-case text. Hex
        /// forms such as "&amp;#xe9;" fail the number parse and fall through to the name switch.
        /// </summary>
        public static char EscapeCodeToUnicode(string code)
        {
            // &#nnnn;
            if(code.Length > 3)
                if (code[1] == '#')
                {
                    // Skips the two leading characters "&#" and the final ';'. For example,
                    // "&#8212;" has length 7, so Substring(2, 4) gives "8212".
                    string temp = code.Substring(2, code.Length - 3);
                    int i;
                    if (int.TryParse(temp, out i))
                        return (char)i;
                }

            switch (code)
            {
                case "&amp;": return '&';
                case "&lt;": return '<';
                case "&gt;": return '>';
                case "&copy;": return (char)169;
                case "&ldquo;": return (char)8220;
                case "&rdquo;": return (char)8221;
                case "&lsquo;": return (char)8216;
                case "&rsquo;": return (char)8217;
                case "&mdash;": return (char)8212;
                case "&ndash;": return (char)8211;
                case "&nbsp;": return ' ';

                // An unrecognised entity is logged and decoded as a space, so it still leaves one
                // character in the text.
                default:
                    DebugLog.WriteLine("HtmlParser.EscapeCodeToUnicode: " + code + " not found.");
                    return ' '; ;
            }
        }

        /// <summary>
        /// Turns HTML into plain text. NUL, CR and LF are dropped because line breaks come only
        /// from markup: &lt;BR&gt; and &lt;/P&gt; become CRLF, and &lt;/TD&gt; becomes a space.
        /// Other tags are removed, style blocks are skipped with their contents, and entities are
        /// decoded through EscapeCodeToUnicode. Tags are compared after upper-casing, so &lt;br&gt;
        /// works as well.
        /// </summary>
        public static string HtmlToUnicode(string html)
        {
            StringBuilder temp = new StringBuilder();
            char c;
            int end;
            string tag;
            for (int i = 0; i < html.Length; i++)
            {
                c = html[i];
                switch (c)
                {
                    case '\0':
                    case '\n':
                    case '\r':
                        break;
                    case '<':
                        // end is the distance to the next '>'. When there is none, end is
                        // negative; only the '<' itself is dropped and the text after it is kept.
                        end = html.IndexOf('>', i) - i;
                        if (end >= 0)
                        {
                            tag = html.Substring(i, end + 1);
                            tag = tag.ToUpper();
                            i += end;

                            // <BR> = line break
                            if (tag == "<BR>" || tag == "</P>")
                                temp.Append("\r\n");
                            
                            // table cell -> space
                            else if (tag == "</TD>")
                                temp.Append(" ");

                            // remove style tags
                            else if (tag.StartsWith("<STYLE"))
                            {
                                // Puts i on the '>' of </STYLE> (start + 7), so the loop's i++
                                // moves past it. Without a closing tag, i goes to the end and the
                                // rest of the input is skipped.
                                int styleEnd = html.IndexOf("</STYLE>", i, StringComparison.CurrentCultureIgnoreCase);
                                i = styleEnd < 0 ? html.Length : styleEnd + 7;
                            }
                        }
                        break;
                    case '&':
                        // Entities work the same way: an '&' with no ';' anywhere after it is
                        // dropped, and the text after it is kept. The span runs up to the next
                        // ';', wherever that is, and is lower-cased before decoding.
                        end = html.IndexOf(';', i) - i;
                        if (end >= 0)
                        {
                            tag = html.Substring(i, end + 1);
                            tag = tag.ToLower();
                            i += end;

                            // special chars
                            temp.Append(HtmlParser.EscapeCodeToUnicode(tag));
                        }
                        break;
                    default:
                        temp.Append(c);
                        break;
                }// end switch (c)
            }
            return temp.ToString();
        }
        
        /// <summary>
        /// Strips markup with HtmlToUnicode, then passes the text to Utilities.ProcessString with
        /// the flags shown.
        /// </summary>
        public static string HtmlToText(string html)
        {
            return Utilities.ProcessString(HtmlToUnicode(html), true, false, false);
        }

        #endregion
        #region Convert From HTML

        /// <summary>
        /// Uses a default Style, image scale 1, one column, and a page width of 8640 twips, which
        /// is six inches at 1440 twips per inch.
        /// </summary>
        public static string HtmlToRtf(string html)
        {
            return HtmlToRtf(html, new Style(), 1f, 8640, 1);
        }

        /// <summary>
        /// Uses the same page-width and column defaults as the one-argument form.
        /// </summary>
        public static string HtmlToRtf(string html, Style style, float imageScale)
        {
            return HtmlToRtf(html, style, imageScale, 8640, 1);
        }

        /// <summary>
        /// Converts HTML into an RTF body; no document header or font table is written here. Each
        /// tag updates the local formatting state and appends control words. Before each text
        /// character, pending work is flushed: cell paragraphs, a formatting reset, a list bullet
        /// and a delimiter space. The character is then written with RTF escaping. Indents are in
        /// twips, since Style values are multiplied by 1440; a paragraphIndent of 0.5 gives \li720.
        /// </summary>
        public static string HtmlToRtf(string html, Style style, float imageScale, int pageWidth, int columns)
        {
            StringBuilder rtf = new StringBuilder("");
            // PrepareHtml runs first, so style blocks are already gone and non-ASCII text arrives
            // as entities.
            html = PrepareHtml(html);

            int index, end, length;
            string tag;
            HtmlAttributeCollection attributes;

            // fontStyle tracks the bold and italic currently in force, starting from the style's
            // font. Duplicate <B> tags therefore add nothing, and a reset can re-apply the state.
            FontStyle fontStyle = style.Font.Style;
            bool superscript = false;
            int paraIndent = (int)(style.paragraphIndent * 1440);
            int firstLine = (int)(style.firstLineIndent * 1440);
            // RTF \sl with \slmult1 counts in 240ths of a single line, so a lineSpacing of 1.5
            // gives 360. A value of 240 means single spacing and is not written.
            int spacing = (int)(style.lineSpacing * 240);   // default line spacing is 240
            bool caps = false;
            // changed means a control word was just appended and needs a delimiter space before
            // the next literal text. Without it, \b followed by "old" would be read as the control
            // word \bold.
            bool changed = false;
            // When set, the next text character must be preceded by \plain and a full restatement
            // of paragraph and character state. <LI> sets it so the new hanging indent takes
            // effect. </SUP> sets it because superscript is ended by this reset rather than by a
            // control word of its own.
            bool pendingUnformatAfterListItem = false;
            // When set, a bullet and a tab are written before the next text character.
            bool listBullet = false;
            // When set, the next <BR> or </P> is swallowed. It is set when a table ends, so the
            // paragraph mark just after the table does not add an empty line. Any text character
            // or <P tag clears it.
            bool breakFlag = false;
            // True inside a RESPONSORIAL or STANZA table. Paragraph ends then become cell
            // paragraphs, and resets add \intbl.
            bool tableStart = false;
            // Counts paragraph ends seen in the current cell but not yet written as \par. They are
            // written only when more text follows, so the last paragraph of a cell gets no \par
            // before \cell.
            int cellCount = 0;
            // Set after a cell has been ended with \cell while the group opened at <TD is still
            // open; the next tag decides how that group is closed.
            bool emptyCell = false;
            for (index = 0; index < html.Length; index++)
            {
                char c = html[index];

                // Characters above 256 are only logged. PrepareHtml has normally turned them into
                // entities already.
                if (c > 256)
                    DebugLog.WriteLine(string.Format("HtmlParser.HtmlToRtf, extended character ({0}): {1}", ((int)c), c.ToString()));
                switch (c)
                {
                    case '\0':
                    case '\n':
                    case '\r':
                        continue;
                    case '<':
                        end = html.IndexOf('>', index);
                        // A '<' with no '>' after it ends the conversion: index jumps to the end
                        // and the loop exits, dropping the rest of the text.
                        if (end < 0)
                        {
                            index = html.Length; // try to bail out somehow
                            continue;
                        }
                        length = end - index;
                        tag = html.Substring(index, (length + 1));
                        // Only the tag is upper-cased, so the literal comparisons below work for
                        // any input case. Text between tags keeps its case.
                        tag = tag.ToUpper();
                        index += length;

                        // After </TD>, if </TR> comes next, it writes \row and then the brace that
                        // closes the cell group, and is not handled again. Any other tag first
                        // closes that group with '}' and then goes through the switch.
                        if (emptyCell)
                        {
                            emptyCell = false;
                            if (tag != "</TR>")
                                rtf.Append("}\r\n");
                            else
                            {
                                rtf.Append("\\row}\r\n");
                                continue;
                            }
                        }

                        // does this tag affect formatting?
                        // basic assumption: tags don't overlap
                        switch (tag)
                        {
                            #region Table End Tag
                            // Ends table mode and starts a plain paragraph with the base style
                            // from GetStyle, opening a new group. breakFlag then drops the next
                            // <BR> or </P>.
                            case "</TABLE>":
                                rtf.Append("}\r\n\r\n");
                                rtf.Append("\\pard\\plain");
                                rtf.Append(GetStyle(style, pageWidth));
                                rtf.Append(" {");
                                tableStart = false;
                                changed = false;
                                breakFlag = true;
                                break;
                            #endregion Table End Tag
                            #region Table Cell End Tag
                            // The first pending paragraph is the cell's own last paragraph and is
                            // discarded; any others become \par. Trace: <TD><P>a</P><P>b</P></TD>
                            // gives a\par b\cell. The \par after a was written when b arrived, and
                            // at this point the count is 1 again.
                            case "</TD>":
                                if (cellCount > 0)
                                    cellCount--;
                                while (cellCount > 0)
                                {
                                    rtf.Append("\\par");
                                    cellCount--;
                                }
                                rtf.Append("\\cell");
                                emptyCell = true;
                                changed = false;
                                break;
                            #endregion Table Cell End Tag
                            #region Table Row End Tag
                            // Reached only when </TR> does not directly follow </TD>. It writes
                            // the row end as a paragraph group of its own.
                            case "</TR>":
                                rtf.Append("\\pard\\intbl {\\row}\r\n");
                                changed = false;
                                break;
                            #endregion Table Row End Tag
                            #region Inline End Tag
                            // Ending a span or div does one of two things. If a span turned on
                            // small caps, it turns small caps off. Otherwise it resets with \plain
                            // and restates indent, first-line indent, spacing, font, size, bold,
                            // italic and superscript from the tracked state. The reset also
                            // removes span-only formatting, such as FONT-SIZE or FONT-WEIGHT, that
                            // never entered fontStyle.
                            case "</DIV>":
                            case "</SPAN>":
                                if (caps)
                                {
                                    rtf.Append("\\scaps0");
                                    caps = false;
                                    changed = true;
                                }
                                else
                                {
                                    rtf.Append("\\plain");
                                    if (tableStart)
                                        rtf.Append("\\intbl ");
                                    if (paraIndent != 0)
                                    {
                                        if (style.align == Style.Align.Right)
                                            rtf.AppendFormat("\\ri{0}", paraIndent);
                                        else
                                            rtf.AppendFormat("\\li{0}", paraIndent);
                                    }
                                    rtf.AppendFormat("\\fi{0}", firstLine);
                                    if (spacing != 240)
                                        rtf.AppendFormat("\\sl{0}\\slmult1", spacing);
                                    rtf.AppendFormat("\\f{0}", style.index);
                                    rtf.AppendFormat("\\fs{0}", (style.Font.SizeInPoints * 2));
                                    if ((fontStyle & FontStyle.Bold) == FontStyle.Bold)
                                        rtf.Append("\\b");
                                    if ((fontStyle & FontStyle.Italic) == FontStyle.Italic)
                                        rtf.Append("\\i");
                                    if (superscript)
                                        rtf.Append("\\super");
                                    changed = true;
                                }
                                break;
                            #endregion Inline End Tag
                            #region Formatting Tags
                            #region Bold Tags
                            // Bold is written only when it is not already on in the tracked
                            // fontStyle.
                            case "<B>":
                            case "<STRONG>":
                                if ((fontStyle & FontStyle.Bold) != 0)
                                    break;
                                fontStyle |= FontStyle.Bold;
                                rtf.Append("\\b");
                                changed = true;
                                break;
                            // Clears bold from the tracked state and writes \b0, so later resets
                            // do not turn it back on.
                            case "</B>":
                            case "</STRONG>":
                                if ((fontStyle | FontStyle.Bold) == 0)
                                    break;
                                fontStyle &= ~FontStyle.Bold;
                                rtf.Append("\\b0");
                                changed = true;
                                break;
                            #endregion Bold Tags
                            #region Italic Tags
                            case "<I>":
                            case "<EM>":
                            case "<VAR>":
                                if ((fontStyle & FontStyle.Italic) != 0)
                                    break;
                                fontStyle |= FontStyle.Italic;
                                rtf.Append("\\i");
                                changed = true;
                                break;
                            case "</I>":
                            case "</EM>":
                            case "</VAR>":
                                if ((fontStyle | FontStyle.Italic) == 0)
                                    break;
                                fontStyle &= ~FontStyle.Italic;
                                rtf.Append("\\i0");
                                changed = true;
                                break;
                            #endregion Italic Tags
                            #region Superscript Tags
                            // Superscript is tracked so that resets re-apply it while it is open.
                            case "<SUP>":
                                if (superscript)
                                    break;
                                superscript = true;
                                rtf.Append("\\super");
                                changed = true;
                                break;
                            // No off word is written here. The pending reset before the next text
                            // character restates the formatting, and \super is left out because
                            // superscript is now false.
                            case "</SUP>":
                                if (!superscript)
                                    break;
                                superscript = false;
                                pendingUnformatAfterListItem = true;
                                break;
                            #endregion Superscript Tags
                            #region Linebreak Tag
                            // A line break inside the paragraph. The trailing CRLF only lays out
                            // the RTF source; RTF readers ignore it.
                            case "<BR>":
                                if (breakFlag)
                                    breakFlag = false;
                                else
                                {
                                    rtf.Append("\\line\r\n");
                                    changed = false;
                                }
                                break;
                            #endregion Linebreak Tag
                            #region Paragraph End Tag
                            // Inside a table, the paragraph end is only counted (see cellCount).
                            // Right after a table, it is swallowed once. Otherwise it becomes
                            // \par.
                            case "</P>":
                                if (tableStart)
                                {
                                    cellCount++;
                                }
                                else if (breakFlag)
                                    breakFlag = false;
                                else
                                {
                                    rtf.Append("\\par\r\n");
                                    changed = false;
                                }
                                break;
                            #endregion Paragraph End Tag
                            #region Symbols
                            // Only this exact upper-cased tag switches to font 11. </FONT> always
                            // returns to the style's font.
                            case "<FONT FACE=LSBSYMBOL>":
                                rtf.Append("\\f11");
                                changed = true;
                                break;

                            case "</FONT>":
                                rtf.AppendFormat("\\f{0}", style.index);
                                changed = true;
                                break;
                            #endregion Symbols
                            #region Indentation
                            // Each blockquote level is 720 twips (half an inch). For right-aligned
                            // styles the indent goes on the right edge.
                            case "</BLOCKQUOTE>":
                                paraIndent -= 720;
                                if (style.align == Style.Align.Right)
                                    rtf.AppendFormat("\\ri{0}", paraIndent);
                                else
                                    rtf.AppendFormat("\\li{0}", paraIndent);
                                changed = true;
                                break;
                            #endregion Indentation
                            #region Lists
                            // A list item gets a hanging indent: the left indent grows by 720
                            // twips while the first line moves back by 720, so the bullet starts
                            // 720 twips left of the text. There is no </LI> case because
                            // PrepareHtml turned </LI> into </P>. The next <P tag recomputes both
                            // values from the style, which removes the list indent.
                            case "<LI>":
                                firstLine -= 720;
                                paraIndent += 720;
                                pendingUnformatAfterListItem = true;
                                listBullet = true;
                                break;
                            #endregion Lists
                            #endregion Formatting Tags
                            default:
                                // A paragraph opener recomputes the indent from the style's base
                                // values plus the CSS margins; it does not add to the current
                                // indent. It writes \li or \ri and \fi only when the values
                                // differ, so temporary indents from earlier tags are reset at each
                                // paragraph.
                                if (tag.StartsWith("<P"))
                                {
                                    int parser_Content_Left = (int)(style.paragraphIndent * 1440);
                                    int parser_Content_First = (int)(style.firstLineIndent * 1440);
                                    attributes = HtmlParser.GetTagAttributes(tag);
                                    foreach (HtmlAttribute attribute in attributes)
                                    {
                                        if (attribute.Name == "STYLE")
                                        {
                                            CssAttributeCollection style_properties = GetCssAttributes(attribute);
                                            foreach (CssAttribute property in style_properties)
                                            {
                                                switch (property.Name)
                                                {
                                                    #region Margin-left
                                                    // For right-aligned styles the indent is written as
                                                    // \ri, so the right margin is the one that counts
                                                    // and the left margin is ignored. The next case does
                                                    // the reverse.
                                                    case "MARGIN-LEFT":
                                                        if (style.align == Style.Align.Right)
                                                            break;
                                                        parser_Content_Left += ConvertCSSUnitsToTwips(property.Value, pageWidth);
                                                        break;
                                                    #endregion
                                                    #region Margin-right
                                                    case "MARGIN-RIGHT":
                                                        if (style.align != Style.Align.Right)
                                                            break;
                                                        parser_Content_Left += ConvertCSSUnitsToTwips(property.Value, pageWidth);
                                                        break;
                                                    #endregion
                                                    #region Margin
                                                    // In the MARGIN shorthand, with two or three values
                                                    // the second is the horizontal one, and with four
                                                    // values the last is the left margin. Example: "0
                                                    // 0.5IN" adds 720 twips. A single value adds
                                                    // nothing.
                                                    case "MARGIN":
                                                        string[] margin = property.Value.Split(' ');
                                                        switch (margin.Length)
                                                        {
                                                            case 2: // top&bottom left&right
                                                            case 3: // top left&right bottom
                                                                parser_Content_Left += ConvertCSSUnitsToTwips(margin[1], pageWidth);
                                                                break;
                                                            case 4: // top right bottom left
                                                                parser_Content_Left += ConvertCSSUnitsToTwips(margin[3], pageWidth);
                                                                break;
                                                            default:
                                                                break;
                                                        }
                                                        break;
                                                    #endregion
                                                    #region Text-indent
                                                    // TEXT-INDENT adds to the first-line offset. A
                                                    // negative value such as "-0.25IN" gives -360, a
                                                    // first line that starts left of the rest.
                                                    case "TEXT-INDENT":
                                                        parser_Content_First += ConvertCSSUnitsToTwips(property.Value, pageWidth);
                                                        break;
                                                    #endregion
                                                    default:
                                                        break;
                                                }
                                            }
                                        }
                                    }
                                    // Apply any styles we found.
                                    if (paraIndent != parser_Content_Left)
                                    {
                                        paraIndent = parser_Content_Left;
                                        if (style.align == Style.Align.Right)
                                            rtf.AppendFormat("\\ri{0}", paraIndent);
                                        else
                                            rtf.AppendFormat("\\li{0}", paraIndent);
                                        changed = true;
                                    }
                                    if (firstLine != parser_Content_First)
                                    {
                                        firstLine = parser_Content_First;
                                        rtf.AppendFormat("\\fi{0}", firstLine);
                                        changed = true;
                                    }
                                    // A new paragraph cancels any pending swallow left by a table
                                    // end, so this paragraph's </P> is written.
                                    breakFlag = false;
                                }
                                // Tables
                                else if (tag.StartsWith("<TABLE"))
                                {
                                    // These attributes are read as pixels and multiplied by 20
                                    // below, which counts one pixel as one point (20 twips).
                                    // int.Parse throws if a value is not a plain integer or the
                                    // attribute has no value.
                                    int border = 0;             // px
                                    int cellpadding = 0;        // px
                                    int cellspacing = 0;        // px
                                    string tableclass = "";
                                    attributes = HtmlParser.GetTagAttributes(tag);
                                    foreach (HtmlAttribute attribute in attributes)
                                    {
                                        switch (attribute.Name)
                                        {
                                            case "CLASS":
                                                tableclass = attribute.Value;
                                                break;
                                            case "BORDER":
                                                border = int.Parse(attribute.Value);
                                                break;
                                            case "CELLPADDING":
                                                cellpadding = int.Parse(attribute.Value);
                                                break;
                                            case "CELLSPACING":
                                                cellspacing = int.Parse(attribute.Value);
                                                break;
                                            default:
                                                break;
                                        }
                                    }

                                    // Only RESPONSORIAL and STANZA tables become RTF tables.
                                    // GetKnownTable lays them out as a tag column of
                                    // style.tagWidth inches plus a content column, starting at the
                                    // current paraIndent.
                                    if (tableclass == "RESPONSORIAL" || tableclass == "STANZA")
                                    {
                                        rtf.Append("\r\n");
                                        rtf.Append(GetKnownTable(paraIndent, (int)(style.tagWidth * 1440),
                                            border * 20, cellpadding * 20, cellspacing * 20, pageWidth, columns));
                                        tableStart = true;
                                        cellCount = 0;
                                    }
                                    else
                                    {
                                        // jump over other tables
                                        int tableEnd = html.IndexOf("</TABLE>", index);
                                        // Other tables are skipped together with their contents.
                                        // The search for </TABLE> is case-sensitive, and if none
                                        // is found the rest of the input is skipped. index lands
                                        // on the '>', so the loop moves past it.
                                        index = tableEnd < 0 ? html.Length : tableEnd + 7;
                                    }
                                }
                                // Table cells
                                else if (tag.StartsWith("<TD"))
                                {
                                    // Opens the cell group that is closed after </TD>. The spacing
                                    // is repeated here because \pard resets paragraph properties.
                                    rtf.Append("{\\pard\\intbl");
                                    if (style.lineSpacing != 1.0f)
                                        rtf.AppendFormat("\\sl{0}\\slmult1", (int)(style.lineSpacing * 240));
                                    changed = true;
                                }
                                // Table row
                                else if (tag.StartsWith("<TR"))
                                {
                                    // The tag is upper-case and matched as written, so the style
                                    // must read page-break-inside:avoid with no space around the
                                    // colon.
                                    if (tag.Contains("PAGE-BREAK-INSIDE:AVOID"))
                                        rtf.Append("\\trkeep");
                                    rtf.Append("\r\n\r\n");
                                }

                                // Blockquotes
                                else if (tag.StartsWith("<BLOCKQUOTE"))
                                {
                                    // Opening a blockquote raises the indent by 720 twips; the
                                    // closing tag lowers it by the same amount.
                                    paraIndent += 720;
                                    if (style.align == Style.Align.Right)
                                        rtf.AppendFormat("\\ri{0}", paraIndent);
                                    else
                                        rtf.AppendFormat("\\li{0}", paraIndent);
                                    changed = true;
                                }

                                // Images
                                else if (tag.StartsWith("<IMG"))
                                {
                                    // An image is embedded only when Utilities.GetPathFromIMGtag
                                    // gives a path to an existing file; other images are dropped.
                                    // ConvertImage encodes the bitmap using imageScale.
                                    string path = Utilities.GetPathFromIMGtag(tag, true);
                                    if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path))
                                    {
                                        rtf.Append(HtmlParser.ConvertImage(new Bitmap(path), imageScale));
                                    }
                                }

                                // Spans & Divs
                                else if (tag.StartsWith("<SPAN") || tag.StartsWith("<DIV"))
                                {
                                    attributes = HtmlParser.GetTagAttributes(tag);
                                    foreach (HtmlAttribute attribute in attributes)
                                    {
                                        if (attribute.Name.ToUpper() == "STYLE")
                                        {
                                            CssAttributeCollection styles = GetCssAttributes(attribute);
                                            foreach (CssAttribute cssattribute in styles)
                                            {
                                                // Span properties are written straight to RTF and
                                                // never enter the tracked state, so the \plain reset
                                                // at </SPAN> or </DIV> removes them again.
                                                switch (cssattribute.Name.ToUpper())
                                                {
                                                    case "FONT-SIZE":
                                                        // Twips divided by 20 give points, using integer
                                                        // division because the helper returns int. RTF \fs
                                                        // takes half-points. Example: "12PT" is 240 twips,
                                                        // 12 points, \fs24. "10PX" is 150 twips, 7 points,
                                                        // \fs14.
                                                        float fsize = ConvertCSSUnitsToTwips(cssattribute.Value, pageWidth) / 20;
                                                        rtf.Append("\\fs" + ((int)(fsize * 2)));
                                                        changed = true;
                                                        break;
                                                    case "FONT-WEIGHT":
                                                        switch (cssattribute.Value.ToUpper())
                                                        {
                                                            case "BOLD":
                                                                rtf.Append("\\b");
                                                                changed = true;
                                                                break;
                                                            default:
                                                                break;
                                                        }
                                                        break;
                                                    case "FONT-VARIANT":
                                                        if (cssattribute.Value.ToUpper() == "SMALL-CAPS")
                                                        {
                                                            // With caps set, the next </SPAN> or </DIV> writes
                                                            // \scaps0 instead of doing the full reset.
                                                            caps = true;
                                                            rtf.Append("\\scaps");
                                                            changed = true;
                                                        }
                                                        break;
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                        }// end switch(tag)
                        // Tags never produce text, so the flush steps below run only for text
                        // characters.
                        continue;
                }// end switch (c)

                // From here on, c is text. Pending state is flushed in a fixed order before the
                // character is written: first cell paragraphs, then the reset, then the bullet,
                // then the delimiter space.
                breakFlag = false;
                while (cellCount > 0)
                {
                    rtf.Append("\\par");
                    cellCount--;
                    changed = true;
                }
                // Restates all formatting after \plain, which clears character formatting. The
                // steps match those used when a span ends.
                if(pendingUnformatAfterListItem)
                {
                    pendingUnformatAfterListItem = false;
                    rtf.Append("\\plain");
                    if(tableStart)
                        rtf.Append("\\intbl ");
                    if (paraIndent != 0)
                    {
                        if (style.align == Style.Align.Right)
                            rtf.AppendFormat("\\ri{0}", paraIndent);
                        else
                            rtf.AppendFormat("\\li{0}", paraIndent);
                    }
                    rtf.AppendFormat("\\fi{0}", firstLine);
                    if (spacing != 240)
                        rtf.AppendFormat("\\sl{0}\\slmult1", spacing);
                    rtf.AppendFormat("\\f{0}", style.index);
                    rtf.AppendFormat("\\fs{0}", (style.Font.SizeInPoints * 2));
                    if ((fontStyle & FontStyle.Bold) == FontStyle.Bold)
                        rtf.Append("\\b");
                    if ((fontStyle & FontStyle.Italic) == FontStyle.Italic)
                        rtf.Append("\\i");
                    if (superscript)
                        rtf.Append("\\super");
                    changed = true;
                }
                if (listBullet)
                {
                    // Switches to font 12 for the character hex b7, returns to the style font,
                    // then tabs to where the hanging indent's text starts.
                    rtf.AppendFormat("\\f12\\'b7\\f{0}\\tab", style.index);
                    listBullet = false;
                }
                // Writes the delimiter once. A space that ends a control word is consumed by RTF
                // readers and does not show.
                if (changed)
                {
                    rtf.Append(" ");
                    changed = false;
                }

                switch (c)
                {
                    case '&':
                        // The entity runs up to the next ';'; with none, the rest of the input is
                        // dropped. ConvertHtmlEscapeCodeToRtf turns the lower-cased entity into
                        // RTF, and unknown entities disappear.
                        end = html.IndexOf(';', index);
                        if (end < 0)
                        {
                            index = html.Length; // try to bail out somehow
                            break;
                        }
                        length = end - index;
                        tag = html.Substring(index, (length + 1));
                        tag = tag.ToLower();
                        index += length;

                        rtf.Append(ConvertHtmlEscapeCodeToRtf(tag));
                        break;
                    // Backslash and braces are RTF syntax, so each must be escaped with a
                    // backslash to appear as text.
                    case '\\':
                    case '{':
                    case '}':
                        rtf.Append("\\" + c);
                        break;
                    default:
                        // Case conversion applies only to literal characters. Entities such as
                        // &amp; pass through unchanged.
                        if (style.toUpper)
                            rtf.Append(char.ToUpper(c));
                        else if (style.toLower)
                            rtf.Append(Char.ToLower(c));
                        else
                            rtf.Append(c);
                        break;
                }
            }

            // Paragraph ends still counted when the input runs out are written here, so no counted
            // paragraph is lost.
            while (cellCount > 0)
            {
                rtf.Append("\\par");
                cellCount--;
                changed = true;
            }

            return rtf.ToString();
        }

        #endregion

        #region Convert To HTML

        /// <summary>
        /// Wraps an HTML fragment in the Windows clipboard "HTML Format": the header, a minimal
        /// document, and comment markers around the fragment. StartHTML is the header length and
        /// EndHTML the total length. StartFragment points just after &lt;!--StartFragment--&gt;,
        /// and EndFragment just before &lt;!--EndFragment--&gt;. Offsets count characters of the
        /// string, so for an empty fragment StartFragment equals EndFragment.
        /// </summary>
        public static string HtmlToClipboardFormat(string html)
        {
            string starthtml = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">\r\n" +
                "<HTML><HEAD></HEAD><BODY><!--StartFragment-->";
            string endhtml = "<!--EndFragment--></BODY></HTML>";
            string clipboard = HtmlDescription + starthtml + html + endhtml;
            int start_html = HtmlDescription.Length;
            int end_html = clipboard.Length;
            int start_fragment = starthtml.Length;
            int end_fragment = endhtml.Length;
            // Each placeholder is ten letters and each replacement ten digits, so the lengths
            // measured above still hold after replacing.
            clipboard = clipboard.Replace("aaaaaaaaaa", start_html.ToString("0000000000"));
            clipboard = clipboard.Replace("bbbbbbbbbb", end_html.ToString("0000000000"));
            clipboard = clipboard.Replace("cccccccccc", (start_html + start_fragment).ToString("0000000000"));
            clipboard = clipboard.Replace("dddddddddd", (end_html - end_fragment).ToString("0000000000"));
            return clipboard;
        }

        /// <summary>
        /// Reduces pasted HTML to a kept subset. Tags are upper-cased and named by their first
        /// attribute entry. Listed tags are kept with filtered attributes, while unknown tags are
        /// dropped and their text stays. HEAD, SCRIPT and TITLE are removed with their contents.
        /// Paragraph-like tags are rebuilt one at a time: content is collected in pbuilder and
        /// written to text when the paragraph ends or the next one starts.
        /// </summary>
        public static string FormatHtmlPaste(string html)
        {
            if (string.IsNullOrEmpty(html))
                return "";

            StringBuilder text = new StringBuilder();
            int end;
            string tag;
            HtmlAttributeCollection attributes;
            // Set when a table other than RESPONSORIAL or STANZA opens. Its rows and cells are
            // then turned into paragraphs instead of being kept.
            bool table = false;
            // Stacks of the filtered opening tags, so each closing tag can tell whether its opener
            // was written.
            System.Collections.Specialized.StringCollection fonts = new System.Collections.Specialized.StringCollection();
            System.Collections.Specialized.StringCollection spans = new System.Collections.Specialized.StringCollection();
            // newp stays true until a text character lands in the current paragraph. A paragraph
            // with no text is then written without its opening and closing tags.
            bool newp = true;
            StringBuilder pbuilder = new StringBuilder();
            // current is where output goes: text normally, pbuilder while a paragraph is open.
            StringBuilder current = text;
            // openp counts open paragraphs and never goes above 1, because opening a second
            // paragraph first flushes the one already open.
            int openp = 0;
            // oldp holds the opening tag of the paragraph being collected. The flush writes it
            // before the collected content and closes with </P>.
            string oldp = "";

            int pos = 0;
            while (pos < html.Length)
            {
                char c = html[pos];
                if (c == '\0')
                {
                    pos++;
                    continue;
                }
                else if (c == '<') // tag
                {
                    // A '<' with no closing '>' is kept as text.
                    end = html.IndexOf('>', pos) - pos;
                    if (end < 0) { current.Append("&lt;"); newp = false; pos++; continue; }
                    tag = html.Substring(pos, (end + 1));
                    tag = tag.ToUpper();
                    pos += end;
                    // Parse the tag attributes
                    attributes = HtmlParser.GetTagAttributes(tag);
                    // attributes[0] is the element name, so closing tags appear as "/P" and the
                    // like. A tag written with a trailing slash, such as <BR/>, gets the name BR/
                    // and falls to the default case.
                    switch (attributes[0].Name)
                    {
                        /*
                         * These tags are kept; of their attributes, only
                         * a fixed set is kept and all others are removed.
                        */

                        #region Keep Tag & Attributes
                        case "BODY":
                        case "/BODY":
                        case "BR":
                        case "B":
                        case "/B":
                        case "DIV":
                        case "/DIV":
                        case "EM":
                        case "/EM":
                        case "HTML":
                        case "/HTML":
                        case "I":
                        case "/I":
                        case "IMG":
                        case "SUP":
                        case "/SUP":
                        case "STRONG":
                        case "/STRONG":
                            // FilterAttributes rebuilds the tag with only allowed attributes, so
                            // <B CLASS=X> becomes <B>.
                            current.Append(FilterAttributes(tag));
                            break;
                        #endregion
                        #region Spans
                        case "SPAN":
                            // Every span is pushed, even a bare one that is not written, so its
                            // closing tag pops the right entry. A span that kept attributes is
                            // written, and its closing tag is written later.
                            tag = FilterAttributes(tag);
                            spans.Add(tag);
                            if(tag != "<SPAN>")
                                current.Append(tag);

                            break;
                        #endregion
                        #region Fonts
                        case "FONT":
                            tag = FilterAttributes(tag);
                            fonts.Add(tag);
                            // Every font tag is pushed so closing tags can be paired, but only the
                            // symbol face is written. FACE is looked up on the unfiltered
                            // attributes.
                            if (attributes["FACE"].ToUpper() == "LSBSYMBOL")
                                current.Append(tag);
                            break;
                        #endregion
                        #region Font End
                        case "/FONT":
                            if (fonts.Count > 0)
                            {
                                // A closing tag is written whenever the stacked opener kept any
                                // attribute. A closing tag that arrives with an empty stack is
                                // dropped.
                                if (fonts[fonts.Count - 1] != "<FONT>")
                                    current.Append("</FONT>");
                                fonts.RemoveAt(fonts.Count - 1);
                            }
                            break;
                        #endregion
                        #region Span End
                        case "/SPAN":
                            if (spans.Count > 0)
                            {
                                if(!string.Equals(spans[spans.Count - 1],"<SPAN>"))
                                    current.Append("</SPAN>");
                                spans.RemoveAt(spans.Count - 1);
                            }
                            break;
                        #endregion
                        case "TABLE":
                            // Known table classes are kept. Any other table switches on paragraph
                            // conversion for its cells and rows.
                            if (attributes["CLASS"] == "RESPONSORIAL" || attributes["CLASS"] == "STANZA")
                                current.Append(FilterAttributes(tag));
                            else
                                table = true;
                            break;

                        case "TBODY":
                        case "/TBODY":
                        case "/TABLE":
                            if (!table)
                                current.Append(FilterAttributes(tag));
                            break;

                        #region Table handling
                        case "TD":
                        case "TR":
                            if (!table)
                                current.Append(FilterAttributes(tag));
                            else
                            {
                                // In a dissolved table, each cell or row opener acts like <P: it
                                // flushes any open paragraph and starts a new one. Example: <TD
                                // ALIGN=LEFT> starts a paragraph opened by <P ALIGN=LEFT>, and
                                // <TR> one opened by <P>.
                                openp++;
                                if (openp > 1)
                                {
                                    openp--;
                                    if (!newp)
                                    {
                                        current = text;
                                        current.Append(oldp + pbuilder.ToString() + "</P>");
                                    }
                                    else
                                    {
                                        current = text;
                                        current.Append(pbuilder.ToString());
                                    }
                                }
                                newp = true;
                                pbuilder = new StringBuilder();
                                current = pbuilder;
                                // For dissolved tables the cell or row tag becomes a P opener
                                // that keeps its filtered attributes, matching the "</P>" the
                                // flush writes as the closing tag.
                                oldp = "<P" + FilterAttributes(tag).Substring(3);
                            }
                            break;
                        case "/TD":
                        case "/TR":
                            if (!table)
                                current.Append(FilterAttributes(tag));
                            else if (openp > 0)
                            {
                                // Closing a cell or row ends the collected paragraph. With text,
                                // it is wrapped in oldp and </P>; without text, only the collected
                                // inline markup is written.
                                openp--;
                                if (!newp)
                                {
                                    current = text;
                                    current.Append(oldp + pbuilder.ToString() + "</P>");
                                }
                                else
                                {
                                    current = text;
                                    current.Append(pbuilder.ToString());
                                }
                            }
                            break;
                        #endregion

                        #region Paragraph handling
                        case "LI":
                        case "H1":
                        case "H2":
                        case "H3":
                        case "H4":
                        case "H5":
                        case "H6":
                        case "P":
                            // Opening a paragraph, heading or list item while one is open flushes
                            // the old one first, and openp goes back to 1. Example: "<P>a<P>b</P>"
                            // gives "<P>a</P><P>b</P>".
                            openp++;
                            if (openp > 1)
                            {
                                openp--;
                                if (!newp)
                                {
                                    current = text;
                                    current.Append(oldp + pbuilder.ToString() + "</P>");
                                }
                                else
                                {
                                    current = text;
                                    current.Append(pbuilder.ToString());
                                }
                            }
                            newp = true;
                            pbuilder = new StringBuilder();
                            current = pbuilder;
                            // oldp keeps the filtered opener, including allowed attributes such as
                            // ALIGN or STYLE margins.
                            oldp = FilterAttributes(tag);
                            break;
                        case "/LI":
                        case "/H1":
                        case "/H2":
                        case "/H3":
                        case "/H4":
                        case "/H5":
                        case "/H6":
                        case "/P":
                            // A closing tag with nothing open is ignored, so stray closers add
                            // nothing.
                            if (openp > 0)
                            {
                                openp--;
                                if (!newp)
                                {
                                    current = text;
                                    current.Append(oldp + pbuilder.ToString() + "</P>");
                                }
                                else
                                {
                                    current = text;
                                    current.Append(pbuilder.ToString());
                                }
                            }
                            break;
                        #endregion

                        #region Removed Content:
                        case "HEAD":
                        case "SCRIPT":
                        case "TITLE":
                            // blasting all of this stuff away, because we don't want it.
                            string fullname = string.Format("</{0}>", attributes[0].Name);
                            // Everything up to the matching closing tag is skipped, and pos then
                            // lands on its '>' so that pos++ moves past it. If that closing tag is
                            // missing, only the opening tag is skipped.
                            int closeAt = html.IndexOf(fullname, pos, StringComparison.OrdinalIgnoreCase);
                            if (closeAt >= 0)
                                pos = closeAt + (fullname.Length - 1);
                            break;
                        #endregion
                        // Any other tag is dropped, but the text around it is kept.
                        default:
                            break;
                    }
                }// end if(c == '<')
                else
                {
                    // Characters above 256 become numeric or named entities. All others, including
                    // those from 128 to 256, are copied as they are.
                    if (c > 256)
                    {
                        string htmlchar = HtmlParser.UnicodeToEscapeCode(c);
                        current.Append(htmlchar);
                    }
                    else
                        current.Append(c);
                    // Any character, even a space, marks the paragraph as having content.
                    newp = false;
                }
                pos++;
            }
            return text.ToString();
        }

        /// <summary>
        /// Rebuilds a tag keeping only the listed attributes. CLASS survives only with
        /// RESPONSORIAL, STANZA, TAG or CONTENT. STYLE is cut down by FilterStyles and removed if
        /// nothing is left. Example: &lt;P CLASS=MSONORMAL STYLE="MARGIN-LEFT: 1IN; COLOR: RED"&gt;
        /// becomes &lt;P STYLE="MARGIN-LEFT: 1IN;"&gt;. Matching is exact, so the tag must already
        /// be upper-case.
        /// </summary>
        private static string FilterAttributes(string tag)
        {
            HtmlAttributeCollection all_attributes = HtmlParser.GetTagAttributes(tag);
            string name = all_attributes[0].Name;
            // The name entry is removed so the loop sees only real attributes; GetTag puts the
            // name back in front.
            all_attributes.RemoveAt(0);
            int i = 0;
            // i moves on only when an attribute is kept. After a removal, the next attribute has
            // moved into slot i.
            while (i < all_attributes.Count)
            {
                HtmlAttribute attribute = all_attributes[i];
                switch (attribute.Name)
                {
                    case "CLASS":
                        if (attribute.Value != "RESPONSORIAL" &&
                            attribute.Value != "STANZA" &&
                            attribute.Value != "TAG" &&
                            attribute.Value != "CONTENT")
                        {
                            all_attributes.RemoveAt(i);
                            break;
                        }
                        i++;
                        break;
                    case "STYLE":
                        all_attributes[i] = FilterStyles(attribute);
                        if (all_attributes[i].Value.Length == 0)
                        {
                            all_attributes.RemoveAt(i);
                            break;
                        }
                        i++;
                        break;
                    case "ALIGN":
                    case "ALT":
                    case "BORDER":
                    case "CELLPADDING":
                    case "CELLSPACING":
                    case "CONTENTEDITABLE":
                    case "DISABLED":
                    case "FACE":
                    case "HEIGHT":
                    case "HIDEFOCUS":
                    case "ID":
                    case "SRC":
                    case "UNSELECTABLE":
                    case "VALIGN":
                    case "WIDTH":
                        i++;
                        break;
                    default:
                        all_attributes.RemoveAt(i);
                        break;
                }
            }
            return HtmlParser.GetTag(name, all_attributes);
        }

        /// <summary>
        /// Keeps only layout properties (alignment, width, margins, text indent, font variant and
        /// one tab-count property) and rebuilds the STYLE value with GetStyleAttribute. Names must
        /// be upper-case. The empty entry produced by a trailing ';' is removed here, so "WIDTH:
        /// 50%;" comes back as "WIDTH: 50%;". A style with nothing kept ends up with an empty
        /// value.
        /// </summary>
        private static HtmlAttribute FilterStyles(HtmlAttribute htmlAttribute)
        {
            CssAttributeCollection styles = GetCssAttributes(htmlAttribute);
            int i = 0;
            while (i < styles.Count)
            {
                switch (styles[i].Name)
                {
                    case "FONT-VARIANT":
                    case "MSO-TAB-COUNT":
                    case "ALIGN":
                    case "TEXT-ALIGN":
                    case "WIDTH":
                    case "MARGIN":
                    case "MARGIN-LEFT":
                    case "MARGIN-RIGHT":
                    case "TEXT-INDENT":
                        i++;
                        break;
                    default:
                        styles.RemoveAt(i);
                        break;
                }
            }
            return HtmlParser.GetStyleAttribute(styles);
        }

        #endregion

        #region Conversion to/from RTF

        /// <summary>
        /// Writes the paragraph and character control words for a Style: alignment; indents in
        /// twips (inches × 1440); space before and after in twips (points × 20, so 6 gives \sb120);
        /// line spacing in 240ths; an optional right tab at pageWidth; bold, italic and underline
        /// from the font; colour style.index + 1; font style.index; and size in half-points (12 pt
        /// gives \fs24). HtmlToRtf uses it to restore the base style after a table.
        /// </summary>
        public static string GetStyle(Style style, int pageWidth)
        {
            StringBuilder text = new StringBuilder("");
            switch (style.align)
            {
                case Style.Align.Center:
                    text.Append("\\qc");
                    break;
                case Style.Align.Right:
                    text.Append("\\qr");
                    break;
                default:
                    text.Append("\\ql");
                    break;
            }
            if (style.firstLineIndent != 0)
            {
                text.Append("\\fi");
                text.Append((int)(style.firstLineIndent * 1440));
            }
            if (style.paragraphIndent != 0)
            {
                if (style.align == Style.Align.Right)
                    text.Append("\\ri");
                else
                    text.Append("\\li");
                text.Append((int)(style.paragraphIndent * 1440));
            }

            if (style.spaceBefore != 0)
            {
                text.Append("\\sb");
                text.Append(style.spaceBefore * 20);
            }
            if (style.spaceAfter != 0)
            {
                text.Append("\\sa");
                text.Append(style.spaceAfter * 20);
            }
            if (style.lineSpacing != 1f)
                text.AppendFormat("\\sl{0}\\slmult1", (int)(style.lineSpacing * 240));
            if (style.rightAlignTab)
            {
                text.Append("\\tqr");
                text.Append("\\tx");
                text.Append(pageWidth);
            }
            FontStyle fontStyle = style.Font.Style;
            if ((fontStyle & FontStyle.Bold) == FontStyle.Bold)
                text.Append("\\b");
            if ((fontStyle & FontStyle.Italic) == FontStyle.Italic)
                text.Append("\\i");
            if ((fontStyle & FontStyle.Underline) == FontStyle.Underline)
                text.Append("\\ul");

            text.Append("\\cf");
            text.Append(style.index + 1);
            text.Append("\\f");
            text.Append(style.index);
            text.Append("\\fs");
            text.Append(style.Font.SizeInPoints * 2);
            if (style.keepWithNext)
                text.Append("\\keepn");
            return text.ToString();
        }

        /// <summary>
        /// Maps one lower-cased entity to RTF text. The named quotes and dashes use RTF symbol
        /// words or code-page escapes. &amp;amp;, &amp;lt; and &amp;gt; become the literal
        /// characters, which need no RTF escaping. Unknown entities and numbers that don't parse
        /// give an empty string, so the entity disappears.
        /// </summary>
        private static string ConvertHtmlEscapeCodeToRtf(string code)
        {
            int num;
            switch (code)
            {
                case "&nbsp;":
                    return " ";
                case "&copy;":
                    return "\\'a9";
                case "&amp;":
                    return "&";
                case "&lt;":
                    return "<";
                case "&gt;":
                    return ">";
                case "&ldquo;":
                    return "\\'93";
                case "&rdquo;":
                    return "\\'94";
                case "&lsquo;":
                    return "\\lquote ";
                case "&rsquo;":
                    return "\\rquote ";
                case "&mdash;":
                    return "\\emdash ";
                case "&ndash;":
                    return "\\endash ";
                default:
                    if (code.StartsWith("&#"))
                    {
                        // Numeric entities up to 255 are written as an RTF \' hex escape with two
                        // digits; larger code points are written as \u with a '?' fallback.
                        if (!int.TryParse(code.Substring(2, code.Length - 3), out num))
                            break;
                        if (num > 255)
                            return string.Format("\\u{0}?", num > 32767 ? num - 65536 : num);
                        return string.Format("\\'{0}", num.ToString("X2"));
                    }
                    break;
            }
            return "";
        }

        /// <summary>
        /// Parses a CSS length into twips, at 1440 per inch. Leading digits, '-' and '.' form the
        /// number, and the rest, lower-cased, is the unit. Examples: "0.5in" gives 720, "1cm" 567,
        /// "12pt" 240, "2pc" 480, "10px" 150 at 96 pixels per inch, and "50%" of an 8640 page 4320.
        /// em, a bare number and unknown units give 0.
        /// </summary>
        private static int ConvertCSSUnitsToTwips(string measurement, int pageWidth)
        {
            measurement = measurement.Trim();
            measurement = measurement.ToLower();

            // separate value from units
            StringBuilder value = new StringBuilder("");
            string units = "";
            char c;
            int i;
            for (i = 0; i < measurement.Length; i++)
            {
                c = measurement[i];
                if ((c >= '0' && c <= '9') || c == '-' || c == '.')
                    value.Append(c);
                else
                    break;
            }
            if (i < measurement.Length)
                units = measurement.Substring(i);

            #region Parse Inputs
            // When no leading digits were found, for example on "auto" or an empty value, the
            // measurement contributes 0.
            decimal dvalue;
            if (!decimal.TryParse(value.ToString(), out dvalue))
                return 0;
            switch (units)
            {
                case "cm":
                    return (int)Math.Round((dvalue / 2.54m) * 1440);

                case "mm":
                    return (int)Math.Round((dvalue / 25.4m) * 1440);

                case "in":
                    return (int)Math.Round(dvalue * 1440);

                // Points are truncated rather than rounded. At 20 twips per point, only the part
                // of a point below a twentieth is lost: "10.52pt" gives 210.
                case "pt":
                    return (int)(dvalue * 20);

                case "pc":
                    return (int)Math.Round((dvalue / 6) * 1440);

                case "%":
                    return (int)Math.Round(pageWidth * (dvalue / 100));

                case "px":
                    return (int)Math.Round((dvalue / 96) * 1440);

                case "em":
                    return 0;

                default:
                    return 0;
            }
            #endregion
        }

        /// <summary>
        /// Writes an RTF row definition with two cells. The tag column is tagWidth wide and ends at
        /// indent + tagWidth; the content column ends at pageWidth. Example: indent 0, tagWidth
        /// 1440, pageWidth 8640 and one column give \cellx1440 and \cellx8640, with a content width
        /// of 7200. Borders, when wanted, go on all six row edges with width border. cellpadding is
        /// raised to at least 3.
        /// </summary>
        private static string GetKnownTable(int indent, int tagWidth, int border,
            int cellpadding, int cellspacing, int pageWidth, int columns)
        {
            int width_tag = tagWidth;
            int width_content = pageWidth/columns - (indent + width_tag);
            if (cellpadding < 3)
                cellpadding = 3;

            // Format for one row border: {0} is the edge letter (t, l, b, r, h, v) and {1} is the
            // width in twips.
            string borderstart = "\\trbrdr{0}\\brdrs\\brdrw{1} \r\n"; 

            StringBuilder buffer = new StringBuilder("");
            // Start the row
            buffer.Append("\\trowd");
            buffer.AppendFormat(" \\trql");         // Left justified
            // \trleft puts the row's left edge at the current indent.
            buffer.AppendFormat("\\trgaph108\\trleft{0}\r\n", indent);
            // Enable borders
            if (border > 0)
            {
                buffer.AppendFormat(borderstart, 't', border);
                buffer.AppendFormat(borderstart, 'l', border);
                buffer.AppendFormat(borderstart, 'b', border);
                buffer.AppendFormat(borderstart, 'r', border);
                buffer.AppendFormat(borderstart, 'h', border);
                buffer.AppendFormat(borderstart, 'v', border);
            }
            // Set cell margins
            buffer.Append("\\trftsWidth3\\trftsWidthB0\\trftsWidthA0\r\n");
            buffer.AppendFormat("\\trpaddfl{0}", cellpadding);
            buffer.AppendFormat("\\trpaddft{0}", cellpadding);
            buffer.AppendFormat("\\trpaddfb{0}", cellpadding);
            buffer.AppendFormat("\\trpaddfr{0}\r\n", cellpadding);
            // Columns
            buffer.Append("\\clftsWidth3\\clwWidth");
            buffer.Append(width_tag);
            buffer.Append("\\clshdrawnil ");
            // Cell width(s)
            buffer.Append("\\cellx");
            buffer.Append(indent + width_tag);
            buffer.Append("\r\n");

            buffer.Append("\\clftsWidth3\\clwWidth");
            buffer.Append(width_content);
            buffer.Append("\\clshdrawnil ");
            buffer.Append("\\cellx");
            buffer.Append(pageWidth);
            buffer.Append("\r\n");

            return buffer.ToString();
        }

        /// <summary>
        /// Embeds a bitmap as a PNG picture in RTF. The image is saved to memory as PNG, its size
        /// in hundredths of a millimetre comes from its pixels and resolution, and the bytes are
        /// written as hex after \pngblip. Example: 192 pixels at 96 dpi is 2 inches, which gives
        /// 5080. Any exception is logged and an empty string returned, so the picture is left out.
        /// The bitmap is not disposed here.
        /// </summary>
        public static string ConvertImage(Bitmap bitmap, float scale)
        {
            StringBuilder output = new StringBuilder("");
            string uid;
            Random random = new Random();
            using (MemoryStream memstream = new MemoryStream())
            {
                try
                {
                    bitmap.Save(memstream, ImageFormat.Png);
                    double res_x = bitmap.HorizontalResolution; // (pels / inch)
                    double res_y = bitmap.VerticalResolution;   // (pels / inch)
                    // \picscalex and \picscaley are percentages, so a scale of 0.5 gives 50. \picw
                    // and \pich are also multiplied by scale.
                    int scalex = (int)(scale * 100);
                    int scaley = (int)(scale * 100);
                    int wi = (int)Math.Round((double)bitmap.Width * 2540 / res_x);  // hundredths of a millimetre
                    int he = (int)Math.Round((double)bitmap.Height * 2540 / res_y);  // hundredths of a millimetre
                    output.Append("{\\*\\shppict\r\n");
                    output.Append("{\\pict");
                    output.Append("\\picscalex"); output.Append(scalex);
                    output.Append("\\picscaley"); output.Append(scaley);
                    output.Append("\\picw"); output.Append((int)(wi*scale));
                    output.Append("\\pich"); output.Append((int)(he*scale));
                    output.Append("\\pngblip");
                    // bliptag is a random number and blipuid a new GUID without dashes, so each
                    // call gives a different identifier, even for the same image.
                    output.Append("\\bliptag"); output.Append(random.Next());
                    output.Append("{\\*\\blipuid ");
                    uid = Guid.NewGuid().ToString();
                    output.Append(uid.Replace("-", ""));
                    output.Append("}");
                    output.Append("\r\n");
                    byte[] buffer = memstream.ToArray();
                    // BitConverter gives pairs like "0A-1B"; removing the dashes leaves the plain
                    // hex that RTF expects.
                    string data = BitConverter.ToString(buffer);
                    output.Append(data.Replace("-", ""));
                    output.Append("}");
                    output.Append("}\r\n");
                }
                catch (Exception exp)
                {
                    DebugLog.WriteLine("HtmlParser.ConvertImage: " + exp.Message);
                    DebugLog.WriteLine(exp.StackTrace);
                    return "";
                }
            }// end using (MemoryStream memstream = new MemoryStream())
            return output.ToString(); ;
        }

        #endregion
        #region "RTB => Nop Multi-Columns"

        /// <summary>
        /// Removes table structure tags (TABLE, TBODY, TR, TD and their closing tags) and keeps
        /// everything else, so cell contents flow as ordinary text. Matching is case-sensitive and
        /// upper-case only. NUL, CR and LF are dropped, and a '&lt;' without a '&gt;' ends the
        /// scan, dropping the rest.
        /// </summary>
        public static string RemoveTables(string temp)
        {
            StringBuilder buffer = new StringBuilder();
            char c;
            int end;
            string tag;
            for (int i = 0; i < temp.Length; i++)
            {
                c = temp[i];
                switch (c)
                {
                    case '\0':
                    case '\n':
                    case '\r':
                        break;
                    case '<':
                        end = temp.IndexOf('>', i);
                        if (end < 0)
                        {
                            i = temp.Length; // try to bail out somehow
                            break;
                        }
                        int length = end - i;
                        tag = temp.Substring(i, (length + 1));
                        // i lands on the '>', so the loop steps past the whole tag.
                        i += length;
                        if (tag.Equals("</TD>") ||
                            tag.Equals("</TR>") ||
                            tag.Equals("</TBODY>") ||
                            tag.Equals("</TABLE>") ||
                            tag.StartsWith("<TABLE") ||
                            tag.StartsWith("<TBODY") ||
                            tag.StartsWith("<TR") ||
                            tag.StartsWith("<TD"))
                            break;
                        else
                            buffer.Append(tag);
                        break;
                    default:
                        buffer.Append(c);
                        break;
                }// end switch (c)
            }
            return buffer.ToString();
        }
        #endregion
    }
}
