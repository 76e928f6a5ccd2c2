/*
 * Loads the passage table from esv.xml and serves it three ways: as HTML for a pericope's unit_id
 * ranges, as search results over modified_content, and through the static ApplyPreferences filter.
 * GetTextOfPassage uses FilterByRange to pull rows in unit_id order and joins their HTML.
 * Searching first narrows rows with a LIKE query, then, unless quickSearch is set, strips each row
 * to plain text with StripHtmlTags and tests it with a TextFilter. The two static flags are shared
 * by every caller of ApplyPreferences and decide whether SUP elements and chant marks survive.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using RENVATRA;
using RENVATRA.Dialogs.Html;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// Provides access to the bible text.  Note: The term "Pericope" will
	/// be used within this class, but also the added Uri of the pericope.  These
	/// two should be unique per pericope, but not per table row.
	/// </summary>
	public sealed class Bible
	{
        private DataSet dataSet;
		private DataTable dataTable;

        /// <summary>
        /// Read by ApplyPreferences on every call; when false, SUP elements and their content are
        /// dropped.
        /// </summary>
        public static bool ShowVerseNumbers = true;
        public static bool ShowChantLines = true;

        /// <summary>
        /// Removes inter-verse text from the incoming text based on what the user set
        /// in the options.
        /// </summary>
        /// <param name="html">The pericope text to filter.</param>
        public static string ApplyPreferences(string html)
        {
            StringBuilder output = new StringBuilder();
            int count;
            string htmlTag;
            char ch;
            bool needSpace = false;

            for (int i = 0; i < html.Length; ++i)
            {
                ch = html[i];
                switch (ch)
                {
                    case '<':
                        // count is the offset of the closing '>', so the whole tag is copied and
                        // appended in upper case, attributes included.
                        count = html.IndexOf('>', i) - i;
                        htmlTag = html.Substring(i, count + 1);
                        htmlTag = htmlTag.ToUpper();
                        i += count;
                        if (!ShowVerseNumbers && (htmlTag == "<SUP>"))
                        {
                            // IndexOf finds the start of </SUP>, and +5 lands on its '>', which
                            // the loop's ++i then passes. For '<sup>12</sup>text', i becomes 12
                            // and the next character read is 't'.
                            i = html.IndexOf("</SUP>", i, StringComparison.OrdinalIgnoreCase) + 5;
                        }
                        else
                            output.Append(htmlTag);
                        break;
                    case '*':
                        if (ShowChantLines)
                            output.Append(ch);
                        break;
                    case '|':
                        if (ShowChantLines)
                            output.Append(ch);
                        else
                        {
                            // With chant lines hidden, '|' walks back from the end of output,
                            // deleting trailing spaces and &nbsp; entities and stepping over
                            // trailing tags without deleting them, until it reaches text.
                            count = output.Length - 1;
                            while (true)
                            {
                                if (output[count] == ' ')
                                {
                                    output.Remove(count, 1); 
                                    --count;
                                }
                                else if ((output[count] == ';') &&
                                    (Char.ToLower(output[count - 1]) == 'p') &&
                                    (Char.ToLower(output[count - 2]) == 's') &&
                                    (Char.ToLower(output[count - 3]) == 'b') &&
                                    (Char.ToLower(output[count - 4]) == 'n') &&
                                    (output[count - 5] == '&'))
                                {
                                    output.Remove(count - 5, 6); 
                                    count -= 6;
                                }
                                else if (output[count] == '>')
                                {
                                    // Moves count onto the tag's '<' and then one before it, so
                                    // the tag stays in output and the backward scan continues
                                    // ahead of it.
                                    do
                                    {
                                        --count;
                                    }
                                    while ((count >= 0) && (output[count] != '<'));
                                    --count;
                                }
                                else
                                    break;
                            }
                            // A hyphen before the mark is removed so the split word rejoins, e.g.
                            // 'sing- |' becomes 'sing'. Otherwise a single space replaces what was
                            // trimmed, e.g. 'Lord&nbsp; |' becomes 'Lord '.
                            if (output[count] == '-')
                                output.Remove(count, 1);
                            else
                                output.Append(" ");
                            // needSpace suppresses the following spaces and &nbsp; entities until
                            // an ordinary character resets it; other entities are appended but
                            // leave it set.
                            needSpace = true;
                        }
                        break;
                    case ' ':
                        if (!needSpace)
                            output.Append(' ');
                        break;
                    case '&':
                        count = html.IndexOf(';', i) - i;
                        // With no ';' after the '&', IndexOf gives -1 and count goes negative, so
                        // the '&' is kept as a literal character.
                        if (count < 0)
                        {
                            needSpace = false;
                            output.Append(ch);
                            break;
                        }
                        htmlTag = html.Substring(i, count + 1);
                        htmlTag = htmlTag.ToLower();
                        i += count;
                        switch (htmlTag)
                        {
                            case "&nbsp;":
                                // continue skips the append and moves on to the next character of
                                // the for loop, dropping the &nbsp; after a joined chant line.
                                if (needSpace) 
                                    continue;
                                break;
                        }
                        output.Append(htmlTag);
                        break;
                    default:
                        needSpace = false;
                        output.Append(ch);
                        break;
                }
            }
            return output.ToString();
        }


		/// <summary>
		/// Constructs the database object.
		/// </summary>
		/// <param name="dataPath">The folder that holds the esv.xml file.</param>
		public Bible(string dataPath)
		{
            // The loop ends either by break after a successful read or by process exit; each retry
            // builds a fresh DataSet.
            while (true)
            {
                try
                {
                    dataSet = new DataSet();
                    // A backslash is inserted before the file name, so dataPath is expected
                    // without a trailing separator; 'data' becomes 'data\esv.xml'.
                    dataSet.ReadXml(dataPath + @"\esv.xml");
                    dataTable = dataSet.Tables[0];
                    break;
                }
                catch (System.Data.OleDb.OleDbException e)
                {
                    string s = "The Lutheran Service Builder was unable to open the database 'bible.mdb'.\n";
                    s += "(" + e.Message + ")\n";
                    s += "If the database is being used by another application, please close that.";
                    DialogResult r = MessageBox.Show(s, "Error while opening table", MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning);
                    // Only an OleDbException leads to this prompt. Choosing Cancel ends the
                    // process with the current exit code, and other exceptions propagate to the
                    // caller.
                    if (r != DialogResult.Retry)
                    {
                        System.Environment.Exit(System.Environment.ExitCode);
                    }
                }
            }
		}

        #region Getting specified passages
        /// <summary>
        /// Returns a string (which represents an HTML snippet) for the given pericope meta-source.  This
        /// gets the text from the modified_content field.
        /// </summary>
        /// <param name="pericope">The pericope meta-source.</param>
        /// <returns>The pericope text as a string of as HTML snippet.</returns>
        public string GetTextOfPassage(Pericope pericope)
        {
            StringBuilder builder = new StringBuilder();
            int count;
            object value;
            // Each range adds its rows in unit_id order, each prefixed by a space. A range whose
            // rows yield no string content adds nothing, not even the paragraph spacer.
            foreach (IntRange range in pericope.RangeList)
            {
                count = 0;
                DataRow[] rows = FilterByRange(range);
                foreach(DataRow dataRow in rows)
                {
                    value = dataRow["modified_content"];
                    if (value is string)
                    {
                        ++count;
                        builder.Append(" ");
                        builder.Append((string)value);
                    }
                    else
                    {
                        // Non-string values, such as DBNull, are logged and skipped.
                        DebugLog.WriteLine("Bible.GetTextOfPassage: bad data in row.");
                    }
                }
                if( count>0 )
                {
                    builder.Append("<P>&nbsp;</P>");
                }
            }

            string r = builder.ToString();
            // Replace is case-sensitive, so only upper-case DIV tags are removed.
            r = r.Replace("<DIV>", "");
            r = r.Replace("</DIV>", "");
            return r;
        }

        private DataRow[] FilterByRange(IntRange range)
        {
            // Both bounds are inclusive: low 10 and high 12 select units 10, 11 and 12.
            string filter = "unit_id >= " + range.low + " AND unit_id <= " + range.high;
            return dataTable.Select(filter, "unit_id ASC");
        }

        #endregion

        #region Searching

        /// <summary>
        /// Returns a list of pericope Uris which represent the pericopae that
        /// have a match for the given text.
        /// </summary>
        /// <param name="text">The text to search for.</param>
        /// <returns>The list of pericope Uris.</returns>
        public PericopeCollection SearchForReferencesWithText(
            string text, 
            bool quickSearch,
            IProgress progress)
        {
            // Initialize what to return.
            PericopeCollection pericopae = new PericopeCollection();

            // Check for degenerate case
            if (text.Length == 0)
                return pericopae;

            // This is the filter string for the query.
            string filterText = text.Replace("'", HtmlParser.EscapeCodeToUnicode("&rsquo;").ToString());
            // The LIKE query runs on stored HTML, so an apostrophe is searched as the &rsquo;
            // entity. filterText holds the decoded character instead, because StripHtmlTags
            // decodes entities before TextFilter sees the text. Removing the apostrophe also keeps
            // it from closing the quoted literal in the Select expression.
            text = text.Replace("'", "&rsquo;");
            DataRow[] rows = dataTable.Select(
                string.Format("modified_content LIKE '*{0}*'", text),
                "unit_id ASC");

            // Mass up all the data rows.
            if (quickSearch)
            {
                // Quick search accepts each LIKE match as is. Every returned row becomes a
                // Pericope without stripping tags, and progress only counts up without its range
                // being set.
                foreach (DataRow dataRow in rows)
                {
                    pericopae.Add(new Pericope((int)dataRow["unit_id"]));
                    if (progress != null)
                        ++progress.Value;
                }
            }
            else
            {
                if (progress != null)
                {
                    // The progress range equals the row count, so Value reaches Maximum after the
                    // last row.
                    progress.Minimum = 0;
                    progress.Maximum = rows.Length;
                    progress.Value = 0;
                    progress.Visible = true;
                }
                TextFilter filter = new TextFilter(filterText, true);
                string s;
                foreach (DataRow dataRow in rows)
                {
                    // Stripping removes tags and SUP content, so a LIKE hit that only matched
                    // inside markup or a SUP element is dropped here.
                    s = StripHtmlTags((string)dataRow["modified_content"]);
                    if (filter.IsFoundIn(s))
                        pericopae.Add(new Pericope((int)dataRow["unit_id"]));
                    if (progress != null)
                        ++progress.Value;
                }
                if (progress != null)
                    progress.Visible = false;
            }

            return pericopae;
        }

        /// <summary>
        /// Strips all recognized HTML tags from text.
        /// </summary>
        /// <param name="html">The HTML with embedded tags.</param>
        /// <returns>The HTML with tags stripped away.</returns>
        private string StripHtmlTags(string html)
        {
            StringBuilder output = new StringBuilder();
            int count;
            string htmlTag;
            char ch;

            for (int i = 0; i < html.Length; ++i)
            {
                ch = html[i];
                switch (ch)
                {
                    // NUL, CR and LF are dropped, so the only line breaks in the result are the
                    // CRLF pairs added for <BR> and </P>.
                    case '\0':
                        continue;
                    case '\n':
                        continue;
                    case '\r':
                        continue;
                    case '<':
                        count = html.IndexOf('>', i) - i;
                        htmlTag = html.Substring(i, count + 1);
                        htmlTag = htmlTag.ToUpper();
                        i += count;
                        // Tags other than these three are discarded, and SUP skips to its closing
                        // tag in the same way as ApplyPreferences.
                        switch (htmlTag)
                        {
                            case "<BR>":
                            case "</P>":
                                output.Append("\r\n");
                                break;
                            case "<SUP>":
                                i = html.IndexOf("</SUP>", i, StringComparison.OrdinalIgnoreCase) + 5;
                                break;
                        }
                        break;
                    case '&':
                        count = html.IndexOf(';', i) - i;
                        // An '&' with no later ';' is dropped here, unlike ApplyPreferences, which
                        // keeps it.
                        if (count < 0)
                            break;
                        htmlTag = html.Substring(i, count + 1);
                        htmlTag = htmlTag.ToLower();
                        i += count;
                        output.Append(HtmlParser.EscapeCodeToUnicode(htmlTag));
                        break;
                    default:
                        output.Append(ch);
                        break;
                }
            }
            return Utilities.ProcessString(output.ToString(), true, false, false);
        }

        #endregion
    }
}
