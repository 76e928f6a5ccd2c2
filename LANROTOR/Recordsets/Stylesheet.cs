/*
 * Holds a print stylesheet: layout flags, line counts and a set of text styles, all kept as record
 * fields. The styles field is stored as bytes of tag-and-attribute script. PreLoadField parses it
 * into a StyleCollection through PreLoadStyles, and PreSaveField writes it back through
 * PreSaveStyles, using the same attribute names. Typed getters fall back to a default when the
 * stored value is missing or of another type, and some settings are fixed in code rather than read
 * from the record.
 */
using System;
using System.Drawing;

using RENVATRA;
using RENVATRA.Dialogs;
using RENVATRA.Dialogs.Html;
using RENVATRA.Recordsets;

namespace LANROTOR.Recordsets
{
	public sealed class Stylesheet : ModuleRecord<Stylesheet,Stylesheets,UserModule>
	{
		/// <summary>
		/// These field names are the keys the typed properties read through the base indexer.
		/// </summary>
		private static Record2FieldSchema[] _schema = new Record2FieldSchema[] {
			new Record2FieldSchema("id",			            typeof(Guid)),
			new Record2FieldSchema("created2",							typeof(byte[]),	    8),
			new Record2FieldSchema("createdBy",						typeof(string),	   50),
			new Record2FieldSchema("modified2",							typeof(byte[]),	    8),
			new Record2FieldSchema("modifiedBy",						typeof(string),	   50),
			new Record2FieldSchema("name",	            typeof(string),	  150),
			new Record2FieldSchema("readonly",	        typeof(bool)),
			new Record2FieldSchema("scriptureInColumns",typeof(bool)),
			new Record2FieldSchema("hymnsInColumns",    typeof(bool)),
			new Record2FieldSchema("styles",	          typeof(byte[])),
			new Record2FieldSchema("columnGutter",      typeof(float)),
			new Record2FieldSchema("linesAfterCaption", typeof(int)),
			new Record2FieldSchema("linesAfterContent", typeof(int)),
			new Record2FieldSchema("noTables",          typeof(bool))
		};
		protected override Record2FieldSchema[] schema { get { return _schema; } }

    public static Stylesheet Default;
		public static Stylesheet LargePrint;
    public static Stylesheet TimesNewRoman;
		public static Stylesheet Empty;

		/// <summary>Is this stylesheet read-only?</summary>
		public bool     isReadOnly            { get { object read = base["readonly"];   return read  is bool && ((bool)read);  } set {} }
		/// <summary>
		/// Reads false when the stored value is missing or not a bool.
		/// </summary>
		public bool     scriptureInColumns    { get { object scriptureInColumns = base["scriptureInColumns"]; return scriptureInColumns  is bool && ((bool)scriptureInColumns);  } set { base["scriptureInColumns"] = value; } }
		public bool     hymnsInColumns        { get { object hymnsInColumns = base["hymnsInColumns"]; return hymnsInColumns  is bool && ((bool)hymnsInColumns);  } set { base["hymnsInColumns"] = value; } }
		/// <summary>
		/// Always 0.5 and ignores assignment; the columnGutter field in the schema is not read
		/// here.
		/// </summary>
		public float    columnGutter          { get { return 0.5f; } set {} }
		/// <summary>
		/// Defaults to 1 when the stored value is not an int, such as a missing field;
		/// linesAfterContent likewise defaults to 2.
		/// </summary>
		public int      linesAfterCaption     { get { object n = base["linesAfterCaption"]; if (n is int) return (int)n; return 1; } set { base["linesAfterCaption"] = value; } }
		public int      linesAfterContent     { get { object n = base["linesAfterContent"]; if (n is int) return (int)n; return 2; } set { base["linesAfterContent"] = value; } }
		public bool     noTables              { get { object noTables = base["noTables"]; return noTables  is bool && ((bool)noTables);  } set { base["noTables"] = value; } }
		/// <summary>
		/// Always true; there is no matching schema field.
		/// </summary>
		public bool    liturgyCopyrightsInAcknowledgments { get { return true; } }

    private StyleCollection _styles;
		/// <summary>
		/// The getter returns a clone, so changes to the result are kept only once it is assigned
		/// back through the setter. It returns null when nothing is stored as a collection.
		/// </summary>
		public StyleCollection styles
		{
      get { 
        StyleCollection c = base["styles"] as StyleCollection; 
        if (c != null) return c.Clone();
        return null;
      }
			set { base["styles"] = value; }
		}
		public bool ForceText;
		public override string ToString()
		{
			return this.name;
		}
		protected internal override object PreLoadField(string field, object value)
		{
			value = base.PreLoadField(field, value);
			switch(field)
			{
				case "styles": return PreLoadStyles(value as byte[]);
    	}
			return value;
		}
		protected internal override object PreSaveField(string field, object value)
		{
			value = base.PreSaveField(field, value);
			switch(field)
			{
				case "styles": return PreSaveStyles(value as StyleCollection);
    	}
			return value;
		}
		/// <summary>
		/// Builds one Style per tag, and boolean flags are set by the attribute's presence alone,
		/// whatever its value. Name and the numeric layout attributes use parsers that throw on bad
		/// text. fontSize, argb and align fall back instead: fontSize to 0, and argb and align to
		/// the style's existing values, with align logging the failure.
		/// </summary>
		private StyleCollection PreLoadStyles(byte[] bytes)
		{
			StyleCollection ss = new StyleCollection();
			string[] tags = Script.GetTags(bytes);
			foreach(string tag in tags)
			{
				Style style = new Style();
				string name = "";
				float fSize = 0;
				FontStyle fStyle		= FontStyle.Regular;
				HtmlAttributeCollection c = HtmlParser.GetTagAttributes(tag);
				foreach(HtmlAttribute attr in c)
				{
					switch(attr.Name)
					{
						case "Name": style.name = (Style.Name)Enum.Parse(typeof(Style.Name), attr.Value); break;
						case "fontName":     name = attr.Value; break;
						case "fontSize":     Single.TryParse(attr.Value, out fSize); break;
						case "isBold":       fStyle |= FontStyle.Bold; break;
						case "isItalic":     fStyle |= FontStyle.Italic; break;
						case "isUnderlined": fStyle |= FontStyle.Underline; break;
						case "argb":       Int32 rgb; if (Int32.TryParse(attr.Value, out rgb)) style.color = Color.FromArgb(rgb); break;
						case "isUpper":       style.toUpper = true; break;
						case "isLower":       style.toLower = true; break;
						case "align":        try { style.align = (Style.Align)Enum.Parse(typeof(Style.Align), attr.Value); } catch (Exception ex) { DebugLog.WriteLine("Stylesheets.styles_get: Unable to parse value for 'align': " + ex.Message); } break;
						case "isRightAlignTab":       style.rightAlignTab = true; break;
						case "paragraphIndent":        style.paragraphIndent = float.Parse(attr.Value); break;
						case "firstLineIndent":        style.firstLineIndent = float.Parse(attr.Value); break;
						case "spaceBefore":    style.spaceBefore    = float.Parse(attr.Value);	break;
						case "spaceAfter":     style.spaceAfter     = float.Parse(attr.Value);	break;
						case "lineSpacing":    style.lineSpacing    = float.Parse(attr.Value);	break;
						case "tableIndent":    style.tableIndent    = float.Parse(attr.Value);	break;
						case "prefix":         style.prefix         = attr.Value;					break;
						case "suffix":         style.suffix         = attr.Value;					break;
						case "lineBreaksAfter":style.lineBreaksAfter= int.Parse(attr.Value); break;
					}
				}
				// The font is built only after all attributes are read, because name, size and
				// style arrive as separate attributes; a missing size stays 0.
				style.Font = new Font(name, fSize, fStyle);
				// Stored under its parsed Name, so the Name attribute decides the slot.
				ss[style.name] = style;
			}
			return ss;
		}
		private byte[] PreSaveStyles(StyleCollection styles)
		{
			// Null yields an empty byte array.
			if (styles == null) return new byte[]{};
			Script script = new Script();
			foreach(Style style in styles)
			{
				script.BeginTag();
				script.AddAttribute(       "Name",      style.name);
				script.AddAttribute(   "fontName",      style.Font.FontFamily.Name);
				script.AddAttribute(   "fontSize",      style.Font.Size);
				// Flags are written as bare statements and only when true, which matches the
				// presence test in PreLoadStyles.
				script.AddStatementIf( "isBold",       (style.Font.Style & FontStyle.Bold)      ==FontStyle.Bold);
				script.AddStatementIf( "isItalic",     (style.Font.Style & FontStyle.Italic)    ==FontStyle.Italic);
        script.AddStatementIf( "isUnderlined", (style.Font.Style & FontStyle.Underline) ==FontStyle.Underline);
				// The colour is written as the int from ToArgb, and PreLoadStyles reads it back
				// with Int32.TryParse and Color.FromArgb.
				script.AddAttribute(        "argb",     style.color.ToArgb());
				script.AddStatementIf( "isLower",      style.toLower);
				script.AddStatementIf( "isUpper",      style.toUpper);
				script.AddAttribute(       "align",    style.align.ToString());
				script.AddStatementIf( "isRightAlignTab",      style.rightAlignTab);
				script.AddAttribute("paragraphIndent", style.paragraphIndent);
				script.AddAttribute("firstLineIndent", style.firstLineIndent);
				script.AddAttribute(   "spaceBefore",  style.spaceBefore);
				script.AddAttribute(   "spaceAfter",   style.spaceAfter);
				script.AddAttribute(   "lineSpacing",  style.lineSpacing);
				script.AddAttribute(   "tableIndent",  style.tableIndent);
				script.AddAttribute(   "prefix",       style.prefix);
				script.AddAttribute(   "suffix",       style.suffix);
				script.AddAttribute(   "lineBreaksAfter", style.lineBreaksAfter);
				script.EndTag();
			}
			return script.ToBytes();
		}
	}
}
