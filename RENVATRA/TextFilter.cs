using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Security.Permissions;

namespace RENVATRA
{
	public sealed class TextFilter
	{
		// Class is thread-safe.  Do not use member variables for intermediate results
		public const string wildcards = "*?%";

		private String textFilter;
		bool ignoreCase;
		bool ignorePunctuation;

		public TextFilter(string filter, bool exactMatch) : this(filter, exactMatch, true, true) 
		{
		}

		public TextFilter(string filter, bool exactMatch, bool ignoreCase, bool ignorePunctuation)
		{
			this.textFilter = filter;
			this.ignoreCase = ignoreCase;
			this.ignorePunctuation = ignorePunctuation;
			// The filter and the searched text go through the same ProcessString settings for case
			// and punctuation, so both compare in one normalized form.
			filter = Utilities.ProcessString(filter, true, ignorePunctuation, ignoreCase, false, wildcards);
			filter = filter.Trim();

			ParseSearchText(filter, exactMatch);
		}

		private StringCollection textOR = new StringCollection();
		private StringCollection textNOT = new StringCollection();
		
		public bool IsFoundIn(string text)
		{
			// pad with spaces for generic find and filter
			string strMatch = " " + Utilities.ProcessString(text, true, ignorePunctuation, ignoreCase, true, "") + " ";
			
			// For any text to be found it must contain every '+'-joined keyword of each
			// textOR phrase, and must not contain any of the textNOT phrases
			for (int i = 0; i < textOR.Count; i++)
			{
				string[] keywords = textOR[i].Split(new char[] {'+'});
				for (int j = 0; j < keywords.Length; j++)
				{
					if (!TextContainsFilter(strMatch, keywords[j]))
						return false;
				}
			}
			for (int i = 0; i < textNOT.Count; i++)
			{
				if (TextContainsFilter(strMatch, textNOT[i]))
					return false;
			}
			return true;
		}

		public string Filter
		{
			get
			{
				return textFilter;
			}
		}

		protected void ParseSearchText(string text, bool exactMatch)
		{
			// An exact match keeps the entire filter as one phrase, with quotes removed and no
			// keyword parsing.
			if (exactMatch)
			{
				// remove all quotes
				text = text.Replace("\"", "");
				text = text.Replace("'", "");
				textOR.Clear();
				textNOT.Clear();
				textOR.Add(" " + text + " ");
				return;
			}

			// These replacements must run in this order: commas become spaces, then " and "
			// becomes '+' and " not " becomes '-', and finally the spaces around '+' and '-' are
			// removed. For example, "red and blue not green" becomes "red+blue-green".
			text = text.Replace(',', ' ');
			text = text.Replace(" and ", "+");
			text = text.Replace(" not ", "-");
			text = text.Replace(" or ", " ");
			text = text.Replace("  ", " ");
			text = text.Replace("+ ", "+");
			text = text.Replace(" +", "+");
			text = text.Replace("- ", "-");
			text = text.Replace(" -", "-");

			textOR.Clear();
			textNOT.Clear();

			System.Text.StringBuilder word = new System.Text.StringBuilder();
			StringCollection cur = textOR;
			bool inQuote = false;
			for (int i = 0; i < text.Length; i++)
			{
				if (inQuote)
				{
					switch (text[i])
					{
						case '"':
							inQuote = false;
							break;
						default:
							word.Append(text[i]);
							break;
					}
					continue;
				}

				switch (text[i])
				{
					case '"':
						inQuote = true;
						break;
					case ' ':
						// A space ends a term and sends the next one back to the OR list; a '-'
						// sends the next term to the NOT list.
						cur.Add(" " + word.ToString() + " ");
						word = new System.Text.StringBuilder();
						cur = textOR;
						break;
					case '-':
						cur.Add(" " + word.ToString() + " ");
						word = new System.Text.StringBuilder();
						cur = textNOT;
						break;

					case '!':
					default:
						// Only letters, digits, '*' and '+' are kept outside quotes; inside quotes
						// every character except the closing quote is kept.
						if (char.IsLetterOrDigit(text[i]) || text[i] == '*' || text[i] == '+')
							word.Append(text[i]);
						break;
				}
			}
			if (word.Length > 0)
				cur.Add(" " + word.ToString() + " ");
		}

		/// <summary>
		/// Scans the text once while stepping through the filter. A '?' matches any one non-space
		/// character. A '*' lets the match skip characters up to the next space. An empty filter
		/// never matches.
		/// </summary>
		protected bool TextContainsFilter(string text, string filter)
		{
			int filterLength = filter.Length;
			if (filterLength == 0)
				return false;

			int startText = -1;
			int current = 0;
			bool wild = false;

			for (int i = 0; i < text.Length; i++)
			{
				if ((filter[current] == text[i]) ||
					(((filter[current] == '?') && (text[i] != ' '))))
				{
					if (current == 0)
						startText = i;
					current++;
					if (current >= filterLength)
						return true;
					wild = (filter[current] == '*');
					if (wild)
					{
						current++;
						if (current >= filterLength)
							return true;
					}
				}
				// if matching a wild card, stop at the next delimeter
				// else if we are doing a wildcard, keep looking until next space
				else if (!wild || (text[i] == ' '))
				{
					if (startText != -1) // we are matching, but do not have a match
					{
						if (text[i] == ' ')
						{
							// don't give up on a word in the middle unless we were wild
							current = 0;
							wild = false;
							// The match restarts from where the failed attempt began, and the
							// loop's increment then moves it one character further on.
							i = startText;
							startText = -1;
						}
						else
						{
							// go back to the last wildcard, or to the start of the name
							int lastCur = current;
							wild = false;
							for (; current >= 0; current--)
							{
								if (filter[current] == '*') // we were doing a wildcard keep looking till next whitespace
								{
									wild = true;
									break;
								}
							}
							current++;
							lastCur -= current;
							i -= lastCur;
						}
					}
				}
			}
			return false;
		}
	}
}
