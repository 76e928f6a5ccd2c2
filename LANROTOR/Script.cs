/*
 * Builds a text script of angle-bracketed tags, one tag per line, and splits such text back into
 * its tag lines. A tag is written by BeginTag, then any number of AddStatement or AddAttribute
 * calls, then EndTag. The two binding fields carry the separators between these calls, so the
 * calls must come in that order for spaces and line breaks to come out right. OpenGroup and
 * CloseGroup put GROUP lines around tags. Static helpers escape and unescape attribute values, and
 * the script converts to and from UTF-8 bytes.
 */
using System;
using System.Text;

namespace LANROTOR
{
    public sealed class Script
    {
        //static fields
        private static readonly char[] br = new char[] {'\r'};
        private static readonly char[] lf = new char[] {'\n'};

        //instance fields
        private StringBuilder script;
        /// <summary>
        /// Empty until the first EndTag, OpenGroup or CloseGroup, then "\r\n", so the first tag has
        /// no leading line break and each later tag starts a new line.
        /// </summary>
        private string tagBinding;
        /// <summary>
        /// Empty right after BeginTag and a single space after any item, so the first item follows
        /// "&lt;" directly and later ones are space-separated.
        /// </summary>
        private string attributeBinding;

        //lifetime management
        public Script()
        {
            this.script = new StringBuilder("");
            this.tagBinding = "";
        }

        //static methods
        public static string[] GetTags(byte[] bytes)
        {
            // A null byte array gives an empty array rather than an exception.
            if(bytes == null) { return new string[] {}; }
            return GetTags(Encoding.UTF8.GetString(bytes));
        }
        public static string[] GetTags(string script)
        {
            script = script.Replace(new String(br), "");
            // Example: "<A>\r\n\r\n<B>" loses its "\r" characters, becomes "<A>\n\n<B>", and
            // splits to {"<A>", "<B>"}; the empty line is dropped.
            return script.Split(lf, StringSplitOptions.RemoveEmptyEntries);
        }

        //public methods
        public void BeginTag()
        {
            this.attributeBinding = "";
            this.script.Append(this.tagBinding);
            this.script.Append("<");
        }
        public void BeginTag(string name)
        {
            this.BeginTag();
            this.AddStatement(name);
        }
        public void AddStatement(string name)
        {
            this.script.Append(this.attributeBinding);
            this.script.Append(name);
            this.attributeBinding = " ";
        }
        public void AddStatementIf(string name, bool condition)
        {
            if(condition) { this.AddStatement(name); }
        }
        public void AddAttribute(string name, object value)
        {
            this.AddAttribute(name, value.ToString());
        }
        public void AddAttribute(string name, string[] values)
        {
            string joinedValue = "";
            string sep = "";
            foreach(string value in values)
            {
                // Values are joined with "|": {"a", "b", "c"} gives "a|b|c", and an empty array
                // gives "".
                joinedValue += sep + value;
                sep = "|";
            }
            this.AddAttribute(name, joinedValue);
        }
        public void AddAttribute(string name, string value)
        {
            this.script.Append(this.attributeBinding);
            this.script.Append(name);
            this.script.Append("=\"");
            // The value is appended exactly as given, between double quotes.
            this.script.Append(value);
            this.script.Append("\"");
            this.attributeBinding = " ";
        }
        public void AddAttributeIf(string name, object value, bool condition)
        {
            if(condition) { this.AddAttribute(name, value); }
        }
        public void AddAttributeIf(string name, string[] value, bool condition)
        {
            if(condition) { this.AddAttribute(name, value); }
        }
        public void AddAttributeIf(string name, string value, bool condition)
        {
            if(condition) { this.AddAttribute(name, value); }
        }
        /// <summary>
        /// Example: BeginTag("ITEM"), AddAttribute("id", 5), EndTag() appends &lt;ITEM id="5"&gt;,
        /// and the next BeginTag begins with "\r\n".
        /// </summary>
        public void EndTag()
        {
            this.script.Append(">");
            this.tagBinding = "" + '\r' + '\n';
        }
        public void OpenGroup()
        {
            // The line break is written even when nothing precedes it, so a script that starts
            // with OpenGroup begins with "\r\n"; GetTags drops the resulting empty entry.
            this.script.Append("" + '\r' + '\n');
            this.script.Append("<GROUP>");
            this.tagBinding = "" + '\r' + '\n';
        }
        public void CloseGroup()
        {
            this.script.Append("" + '\r' + '\n');
            this.script.Append("</GROUP>");
            this.tagBinding = "" + '\r' + '\n';
        }
        public static string PreSaveSpecialCharacters(string value)
        {
            // '&' must be escaped first. Otherwise the '&' in each entity added below would be
            // escaped again, for example &quot; would become &amp;quot;.
            value = value.Replace("&", "&amp;");
            value = value.Replace("\"", "&quot;");
            value = value.Replace("<", "&lt;");
            value = value.Replace(">", "&gt;");
            // Line breaks are stripped so a value cannot split its tag across lines, since GetTags
            // treats each line as one tag.
            value = value.Replace("\r", "");
            value = value.Replace("\n", "");
            return value;
        }
        public static string PreLoadSpecialCharacters(string value)
        {
            value = value.Replace("&quot;", "\"");
            value = value.Replace("&lt;", "<");
            value = value.Replace("&gt;", ">");
            // &amp; is decoded last. A saved literal "&lt;" is stored as "&amp;lt;" and must load
            // as "&lt;", not "<".
            value = value.Replace("&amp;", "&");
            return value;
        }

        //overrides
        public override string ToString()
        {
            return this.script.ToString();
        }
        public byte[] ToBytes()
        {
            // Uses the same UTF-8 encoding that GetTags(byte[]) decodes with.
            return Encoding.UTF8.GetBytes(this.ToString());
        }
    }
}
