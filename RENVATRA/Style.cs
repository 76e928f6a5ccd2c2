using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace RENVATRA
{
	/// <summary>
	/// How one kind of text of a bulletin is set: font, colour, alignment, indents and spacing (in
	/// inches and points), letter case, and text put before and after it.
	/// </summary>
	public class Style
	{
		/// <summary>
		/// The kinds of text, in the order of a style sheet: body text, heading, caption, rubric,
		/// subcaption, copyright and footer. The other names are the ones the formatters use.
		/// </summary>
		public enum Name
		{
			STANDARD,
			HEADING1,
			HEADING2,
			EMPHASIS,
			RIGHTALIGNTAB,
			FOOTNOTE,
			FOOTER,

			Normal = STANDARD,
			Reading = STANDARD,
			Section = STANDARD,
			Reading1 = HEADING1,
			Actor = HEADING1,
			Description = HEADING1,
			Caption = HEADING2,
			Line = HEADING2,
			Subtitle = HEADING2,
			Rubric = EMPHASIS,
			Comment = RIGHTALIGNTAB,
			Comments = RIGHTALIGNTAB,
			Copyright = FOOTNOTE,
			Footer = FOOTER
		}

		public enum Align
		{
			Left,
			Center,
			Right,

			CENTER = Center
		}

		public Name name = Name.STANDARD;
		public Font Font = new Font("Times New Roman", 12F);
		public Color color = Color.Black;
		public Align align = Align.Left;
		/// <summary>
		/// Line height as a multiple of the font's.
		/// </summary>
		public float lineSpacing = 1F;
		public float paragraphIndent;
		public float firstLineIndent;
		public float spaceBefore;
		public float spaceAfter;
		public float tableIndent;
		public float tagWidth;
		public float stanzaColumnsGutter;
		public bool rightAlignTab;
		public bool toUpper;
		public bool toLower;
		public bool keepWithNext;
		public bool additionalStanzasInColumns;
		public string prefix = "";
		public string suffix = "";
		public int lineBreaksAfter;
		/// <summary>
		/// The style's font in the font table of an RTF document.
		/// </summary>
		public int index;

		/// <summary>
		/// The content with the style's prefix before it and its suffix after it, written in the
		/// content's format.
		/// </summary>
		public string ApplyPrefixSuffix(string content, TextDataFormat format)
		{
			string before = prefix ?? "";
			string after = suffix ?? "";
			if (format == TextDataFormat.Html)
			{
				before = WebUtility.HtmlEncode(before);
				after = WebUtility.HtmlEncode(after);
			}
			return before + content + after;
		}

		internal Style Clone()
		{
			return (Style)MemberwiseClone();
		}
	}
}
