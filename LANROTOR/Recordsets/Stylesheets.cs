/*
 * Builds the built-in stylesheets for a user module's stylesheet recordset. CreateDefaults, which
 * overrides the ModuleRecordset base, creates four Stylesheet objects and stores each in a static
 * field on Stylesheet. It fills each one's styles from one of the private Get...Styles builders,
 * then returns all four as an array. Each builder creates a fresh RENVATRA.StyleCollection keyed
 * by RENVATRA.Style.Name, with a new Style and Font for every entry, so no two stylesheets share a
 * style instance.
 */
using System;
using System.Drawing;

namespace LANROTOR.Recordsets
{
    /// <summary>
    /// A sealed recordset of Stylesheet rows owned by a UserModule. Its own code only supplies the
    /// column list and the built-in default rows, and leaves the rest to the generic base.
    /// </summary>
    public sealed class Stylesheets : ModuleRecordset<Stylesheet, Stylesheets, UserModule>
    {
        #region Default Formatters

        /// <summary>
        /// Builds the "Default" set with seven entries: STANDARD, HEADING1, HEADING2, EMPHASIS,
        /// RIGHTALIGNTAB, FOOTNOTE and FOOTER. Body text is 10.5 pt, the two heading levels are 20
        /// pt and 11 pt bold, and footnotes and footers shrink to 6 pt and 5 pt.
        /// </summary>
        private RENVATRA.StyleCollection GetDefaultStyles()
        {
            RENVATRA.Style style;
            // The collection starts empty, and each Style.Name key is written exactly once below,
            // so each key maps to one finished Style.
            RENVATRA.StyleCollection formatter = new RENVATRA.StyleCollection();

            // The style variable is reused, but every entry gets its own new RENVATRA.Style, so
            // changing one stored style never affects another.
            style = new RENVATRA.Style();
            // Font(string, float) measures the size in points, so 10.5F gives a 10.5 pt face.
            style.Font          = new Font("Times New Roman", 10.5F);
            style.color         = Color.Black;
            // In this set only STANDARD, FOOTNOTE and FOOTER get paragraphIndent, each 0.5. The
            // other entries keep whatever a new Style starts with.
            style.paragraphIndent = 0.5F;
            formatter[RENVATRA.Style.Name.STANDARD] = style;

            style = new RENVATRA.Style();
            style.Font          = new Font("Trebuchet MS", 20F);
            style.color         = Color.Black;
            // spaceBefore and spaceAfter are set only on HEADING1, 6 each, which separates
            // top-level headings from the text around them.
            style.spaceBefore   = 6F;
            style.spaceAfter    = 6F;
            formatter[RENVATRA.Style.Name.HEADING1] = style;

            style = new RENVATRA.Style();
            style.Font          = new Font("Trebuchet MS", 11F, FontStyle.Bold);
            style.color         = Color.Black;
            formatter[RENVATRA.Style.Name.HEADING2] = style;

            style = new RENVATRA.Style();
            style.Font          = new Font("Times New Roman", 10F, FontStyle.Italic);
            style.color         = Color.Black;
            formatter[RENVATRA.Style.Name.EMPHASIS] = style;

            style = new RENVATRA.Style();
            style.Font          = new Font("Times New Roman", 10F, FontStyle.Italic);
            style.color         = Color.Black;
            // RIGHTALIGNTAB uses the same 10 pt italic font as EMPHASIS and differs from it only
            // by rightAlignTab being true.
            style.rightAlignTab = true;
            formatter[RENVATRA.Style.Name.RIGHTALIGNTAB] = style;

            style = new RENVATRA.Style();
            style.Font          = new Font("Verdana", 6F);
            style.color         = Color.Black;
            style.paragraphIndent = 0.5F;
            formatter[RENVATRA.Style.Name.FOOTNOTE] = style;

            style = new RENVATRA.Style();
            style.Font          = new Font("Verdana", 5F);
            style.color         = Color.Black;
            style.paragraphIndent = 0.5F;
            formatter[RENVATRA.Style.Name.FOOTER] = style;

            return formatter;
        }

        /// <summary>
        /// Builds the "Large Print" set entirely in Arial. Body text is 22 pt, against 10.5 pt in
        /// the default set, and lineSpacing is 1.25 on all seven entries, so every kind of text
        /// gets the same extra line spacing.
        /// </summary>
        private RENVATRA.StyleCollection GetLargePrintStyles()
        {
            RENVATRA.Style style;
            RENVATRA.StyleCollection formatter = new RENVATRA.StyleCollection();

            style = new RENVATRA.Style();
            style.Font          = new Font("Arial", 22F);
            style.color         = Color.Black;
            // tableIndent is set only on STANDARD, and this set gives no entry a paragraphIndent.
            style.tableIndent   = 1.25F;
            style.lineSpacing = 1.25F;
            formatter[RENVATRA.Style.Name.STANDARD] = style;

            style = new RENVATRA.Style();
            style.Font          = new Font("Arial", 28F, FontStyle.Bold);
            // HEADING1 is both centered and upper-cased. HEADING2 below is also upper-cased but
            // keeps the default alignment, so the two levels differ in placement as well as
            // weight.
            style.align         = RENVATRA.Style.Align.CENTER;
            style.color         = Color.Black;
            style.toUpper       = true;
            style.lineSpacing = 1.25F;
            formatter[RENVATRA.Style.Name.HEADING1] = style;

            style = new RENVATRA.Style();
            style.Font          = new Font("Arial", 22F, FontStyle.Italic);
            style.color         = Color.Black;
            style.toUpper     = true;
            style.lineSpacing = 1.25F;
            formatter[RENVATRA.Style.Name.HEADING2] = style;

            style = new RENVATRA.Style();
            // FontStyle is a flags enum, so Bold | Italic asks for a face that is both bold and
            // italic.
            style.Font          = new Font("Arial", 22F, FontStyle.Bold | FontStyle.Italic);
            style.color         = Color.Black;
            style.lineSpacing = 1.25F;
            formatter[RENVATRA.Style.Name.EMPHASIS] = style;

            style = new RENVATRA.Style();
            style.Font          = new Font("Arial", 22F, FontStyle.Italic);
            style.color         = Color.Black;
            style.rightAlignTab = true;
            style.lineSpacing = 1.25F;
            formatter[RENVATRA.Style.Name.RIGHTALIGNTAB] = style;

            style = new RENVATRA.Style();
            // FOOTNOTE at 12 pt and FOOTER at 10 pt are the smallest sizes in this set, yet still
            // close to the default set's 10.5 pt body.
            style.Font          = new Font("Arial", 12F);
            style.color         = Color.Black;
            style.lineSpacing = 1.25F;
            formatter[RENVATRA.Style.Name.FOOTNOTE] = style;

            style = new RENVATRA.Style();
            style.Font          = new Font("Arial", 10F);
            style.color         = Color.Black;
            style.lineSpacing = 1.25F;
            formatter[RENVATRA.Style.Name.FOOTER] = style;

            return formatter;
        }

        /// <summary>
        /// Builds the "Times New Roman" set with six keys, all in Times New Roman at 12 pt except
        /// FOOTER at 8 pt italic. Headings are set apart by alignment, case, bold and the prefix
        /// and suffix strings rather than by size.
        /// </summary>
        private RENVATRA.StyleCollection GetTimesNewRomanStyles()
        {
            RENVATRA.Style style;
            RENVATRA.StyleCollection formatter = new RENVATRA.StyleCollection();

            style = new RENVATRA.Style();
            style.Font = new System.Drawing.Font("Times New Roman", 12F);
            style.color = System.Drawing.Color.Black;
            style.paragraphIndent = 0.5F;
            formatter[RENVATRA.Style.Name.STANDARD] = style;

            style = new RENVATRA.Style();
            style.Font = new System.Drawing.Font("Times New Roman", 12F);
            style.color = System.Drawing.Color.Black;
            // HEADING1 combines centering, upper-casing and the prefix/suffix pair. With the same
            // 12 pt regular font as STANDARD, these settings are what distinguish it from body
            // text.
            style.align = RENVATRA.Style.Align.CENTER;
            style.toUpper = true;
            // The prefix ends with a space and the suffix starts with one, so the plus signs stay
            // separated from the heading text on both sides.
            style.prefix = "+ ";
            style.suffix = " +";
            formatter[RENVATRA.Style.Name.HEADING1] = style;

            style = new RENVATRA.Style();
            style.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Bold);
            style.color = System.Drawing.Color.Black;
            formatter[RENVATRA.Style.Name.HEADING2] = style;

            style = new RENVATRA.Style();
            style.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Italic);
            style.color = System.Drawing.Color.Black;
            formatter[RENVATRA.Style.Name.EMPHASIS] = style;

            style = new RENVATRA.Style();
            style.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Italic);
            style.color = System.Drawing.Color.Black;
            style.rightAlignTab = true;
            formatter[RENVATRA.Style.Name.RIGHTALIGNTAB] = style;

            style = new RENVATRA.Style();
            style.Font = new System.Drawing.Font("Times New Roman", 8F, System.Drawing.FontStyle.Italic);
            style.color = System.Drawing.Color.Black;
            formatter[RENVATRA.Style.Name.FOOTER] = style;

            return formatter;
        }

        private RENVATRA.StyleCollection GetClassicStyles()
        {
            RENVATRA.Style style;
            RENVATRA.StyleCollection formatter = new RENVATRA.StyleCollection();

            style = new RENVATRA.Style();
            style.Font = new System.Drawing.Font("Book Antiqua", 10F);
            style.color = System.Drawing.Color.Black;
            style.paragraphIndent = 0.5F;
            formatter[RENVATRA.Style.Name.STANDARD] = style;

            style = new RENVATRA.Style();
            style.Font = new System.Drawing.Font("Book Antiqua", 20F);
            style.color = System.Drawing.Color.DarkRed;
            style.spaceBefore = 6F;
            style.spaceAfter = 6F;
            formatter[RENVATRA.Style.Name.HEADING1] = style;

            style = new RENVATRA.Style();
            style.Font = new System.Drawing.Font("Book Antiqua", 11F, System.Drawing.FontStyle.Bold);
            style.color = System.Drawing.Color.Black;
            formatter[RENVATRA.Style.Name.HEADING2] = style;

            style = new RENVATRA.Style();
            style.Font = new System.Drawing.Font("Book Antiqua", 10F, System.Drawing.FontStyle.Italic);
            style.color = System.Drawing.Color.Black;
            formatter[RENVATRA.Style.Name.EMPHASIS] = style;

            style = new RENVATRA.Style();
            style.Font = new System.Drawing.Font("Book Antiqua", 10F, System.Drawing.FontStyle.Italic);
            style.color = System.Drawing.Color.Black;
            style.rightAlignTab = true;
            formatter[RENVATRA.Style.Name.RIGHTALIGNTAB] = style;

            style = new RENVATRA.Style();
            style.Font = new System.Drawing.Font("Verdana", 7F, System.Drawing.FontStyle.Italic);
            style.color = System.Drawing.Color.Black;
            style.paragraphIndent = 0.5F;
            formatter[RENVATRA.Style.Name.FOOTER] = style;

            return formatter;
        }

        private RENVATRA.StyleCollection GetDecoStyles()
        {
            RENVATRA.Style style;
            RENVATRA.StyleCollection formatter = new RENVATRA.StyleCollection();

            style = new RENVATRA.Style();
            style.Font = new System.Drawing.Font("Verdana", 10F);
            style.color = System.Drawing.Color.Black;
            formatter[RENVATRA.Style.Name.STANDARD] = style;

            style = new RENVATRA.Style();
            style.Font = new System.Drawing.Font("Arial", 20F);
            style.color = System.Drawing.Color.Black;
            style.spaceBefore = 8F;
            style.spaceAfter = 8F;
            style.toLower = true;
            formatter[RENVATRA.Style.Name.HEADING1] = style;

            style = new RENVATRA.Style();
            style.Font = new System.Drawing.Font("Arial Black", 10F);
            style.color = System.Drawing.Color.YellowGreen;
            style.toLower = true;
            style.spaceAfter = 2F;
            formatter[RENVATRA.Style.Name.HEADING2] = style;

            style = new RENVATRA.Style();
            style.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Italic);
            style.color = System.Drawing.Color.Black;
            formatter[RENVATRA.Style.Name.EMPHASIS] = style;

            style = new RENVATRA.Style();
            style.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Italic);
            style.color = System.Drawing.Color.Black;
            style.spaceAfter = 2F;
            formatter[RENVATRA.Style.Name.RIGHTALIGNTAB] = style;

            style = new RENVATRA.Style();
            style.Font = new Font("Verdana", 7F, FontStyle.Italic);
            style.color = Color.Black;
            formatter[RENVATRA.Style.Name.FOOTER] = style;
            
            return formatter;
        }

        /// <summary>
        /// Returns a collection with no entries at all. It backs the "No Formatting" stylesheet.
        /// </summary>
        private RENVATRA.StyleCollection GetEmptyStyles()
        {
            return new RENVATRA.StyleCollection();
        }

        #endregion

        /// <summary>
        /// These column names are passed to the base recordset together with the "Stylesheets"
        /// name. "styles" holds the RENVATRA.StyleCollection built by the Get...Styles methods below.
        /// </summary>
        public Stylesheets(UserModule user) : base(user, 
            new string[] { 
                    "name",
                    "readonly",
                    "scriptureInColumns",
                    "hymnsInColumns",
                    "styles",
                    "columnGutter",
                    "linesAfterCaption",
                    "linesAfterContent"
            }, 
            "Stylesheets", "") { }

        /// <summary>
        /// Besides returning the rows, this call replaces the static Stylesheet.Default,
        /// LargePrint, TimesNewRoman and Empty fields with new objects. Code that read those fields
        /// before a later call keeps the older instances. Every stylesheet gets its id, name and
        /// styles set before AcceptChanges is called on it.
        /// </summary>
        protected override Stylesheet[] CreateDefaults()
        {
            Stylesheet.Default = new Stylesheet();
            // Guid(int, short, short, byte×8) takes the last argument as the final byte. The four
            // built-in ids differ only there: 0 for Default, 1 for LargePrint, 2 for TimesNewRoman
            // and 4 for Empty. For example, LargePrint's id prints as
            // 00000000-0000-0000-0000-000000000001.
            Stylesheet.Default.id = new Guid(0, (short)0, (short)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0);
            Stylesheet.Default.name = "Default";
            Stylesheet.Default.styles = this.GetDefaultStyles();
            // Default, LargePrint and TimesNewRoman are marked read-only. Empty's block below does
            // not set isReadOnly, so Empty keeps whatever a new Stylesheet starts with.
            Stylesheet.Default.isReadOnly = true;
            // AcceptChanges comes last in each block, after every field of that stylesheet has
            // been assigned.
            Stylesheet.Default.AcceptChanges();

            Stylesheet.LargePrint = new Stylesheet();
            Stylesheet.LargePrint.id = new Guid(0, (short)0, (short)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)1);
            Stylesheet.LargePrint.name = "Large Print";
            Stylesheet.LargePrint.styles = this.GetLargePrintStyles();
            Stylesheet.LargePrint.isReadOnly = true;
            // ForceText is set only on the Large Print stylesheet. The other three keep their
            // initial value.
            Stylesheet.LargePrint.ForceText = true;
            Stylesheet.LargePrint.AcceptChanges();

            Stylesheet.TimesNewRoman = new Stylesheet();
            Stylesheet.TimesNewRoman.id = new Guid(0, (short)0, (short)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)2);
            Stylesheet.TimesNewRoman.name = "Times New Roman";
            Stylesheet.TimesNewRoman.styles = this.GetTimesNewRomanStyles();
            Stylesheet.TimesNewRoman.isReadOnly = true;
            // linesAfterContent is set only here, to 1. The other built-ins keep a new
            // Stylesheet's value for it.
            Stylesheet.TimesNewRoman.linesAfterContent = 1;
            Stylesheet.TimesNewRoman.AcceptChanges();

            Stylesheet.Empty = new Stylesheet();
            Stylesheet.Empty.id = new Guid(0, (short)0, (short)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)4); // no formatting
            Stylesheet.Empty.name = "No Formatting";
            // The styles collection is empty, so any lookup of a Style.Name in this stylesheet
            // finds no entry.
            Stylesheet.Empty.styles = this.GetEmptyStyles();
            Stylesheet.Empty.AcceptChanges();

            // The array order differs from the creation order above. Empty comes first, followed
            // by Default, LargePrint and TimesNewRoman.
            return new Stylesheet[] { Stylesheet.Empty, Stylesheet.Default, Stylesheet.LargePrint, Stylesheet.TimesNewRoman };
        }
    }
}
