using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.IO.Compression;
using System.Xml.Serialization;
using System.Reflection;
using System.Drawing.Drawing2D;

namespace RENVATRA
{
	/// <summary>
	/// Summary description for Utilities.
	/// </summary>
	public static class Utilities
	{
		public const int TwipsPerPoint = 20;
		public const int TwipsPerInch = 1440;
		public const int PointsPerInch = 72;
		/// <summary>
		/// One tick is 100 nanoseconds, the same unit as DateTime and TimeSpan ticks.
		/// </summary>
		public const long TicksPerSecond = 10000000L;

		/// <summary>
		/// Returns hi-word from a long (32-bit) integer
		/// </summary>
		/// <param name="number"></param>
		/// <returns></returns>
		public static int HiWord(int number)
		{ 
		    // When the sign bit is set, the arithmetic shift keeps the sign, so 0xFFFF0000 gives
		    // -1 rather than 65535; otherwise the result is masked to 0..65535.
		    if ((number & 0x80000000) == 0x80000000)
				return (number >> 16);
			else
				return ((number >> 16) & 0xffff); 
		}

		/// <summary>
		/// Returns low-word from a long (32-bit) integer
		/// </summary>
		/// <param name="number"></param>
		/// <returns></returns>
		public static int LoWord(int number)
		{
			// Always 0..65535; the sign of the input is dropped.
			return (number & 0xffff); 
		}

		/// <summary>
		/// Given a size in bytes, return the appropriate units to display it in.
		/// </summary>
		/// <param name="size">The size in bytes</param>
		/// <returns>The appropriate units to display it in.</returns>
		public static SizeInBytesUnits GetSizeInBytesUnits(long size)
		{
			// The comparisons are strictly greater, so exactly 1024 bytes stays in Bytes and 1025
			// moves to Kilobytes.
			SizeInBytesUnits suitableUnit = SizeInBytesUnits.Bytes;
			if (size > KilobyteSize)	suitableUnit = SizeInBytesUnits.Kilobytes;
			if (size > MegabyteSize)	suitableUnit = SizeInBytesUnits.Megabytes;
			if (size > GigabyteSize)	suitableUnit = SizeInBytesUnits.Gigabytes;
			return suitableUnit;
		}

		/// <summary>
		/// Binary multiples: 1 KB = 1024, 1 MB = 1,048,576, 1 GB = 1,073,741,824, which still fits
		/// in an int.
		/// </summary>
		private const int KilobyteSize = 1024;
		private const int MegabyteSize = KilobyteSize * KilobyteSize;
		private const int GigabyteSize = MegabyteSize * KilobyteSize;

		/// <summary>
		/// Converts a size in bytes to a string based on the indicated Size and Display units.
		/// </summary>
		/// <param name="size">The size in bytes.</param>
		/// <param name="units">The units to display in.</param>
		/// <param name="display">Whether the units short or long.</param>
		/// <returns></returns>
		public static string SizeInBytesToString(long size, SizeInBytesUnits units, DisplayUnits display)
		{
			double convertedSize = size;
			string suffix = "";
			switch (units)
			{
				case SizeInBytesUnits.Bytes:
					if (display == DisplayUnits.Word)
						suffix = " bytes";
					else if (display == DisplayUnits.Abbreviation)
						suffix = "B";
					break;
				case SizeInBytesUnits.Kilobytes:
					// For example, 1536 bytes in Kilobytes with Abbreviation gives "1.5KB".
					convertedSize = convertedSize / KilobyteSize;
					if (display == DisplayUnits.Word)
						suffix = " kilobytes";
					else if (display == DisplayUnits.Abbreviation) 
						suffix = "KB";
					break;
				case SizeInBytesUnits.Megabytes:
					convertedSize = convertedSize / MegabyteSize;
					if (display == DisplayUnits.Word)
						suffix = " megabytes";
					else if (display == DisplayUnits.Abbreviation) 
						suffix = "MB";
					break;
				case SizeInBytesUnits.Gigabytes:
					convertedSize = convertedSize / GigabyteSize;
					if (display == DisplayUnits.Word)
						suffix = " gigabytes";
					else if (display == DisplayUnits.Abbreviation) 
						suffix = "GB";
					break;
			}
			// The all-'#' format prints no digit for zero, so a size of 0 in Bytes gives only the
			// suffix.
			if (units == SizeInBytesUnits.Bytes) return convertedSize.ToString("###########") + suffix;
			// Non-byte units always show one decimal place and at least one leading digit, so 512
			// bytes in Kilobytes gives "0.5".
			return convertedSize.ToString("##########0.0") + suffix;
		}

		/// <summary>
		/// Parses an enumeration from a string, returning the default value if the string doesn't match any of the enum constants.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="value"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public static T SafeEnumParse<T>(string value, T defaultValue)
		{
			// Any failure, including a null value or a name that differs in case, returns
			// defaultValue instead of throwing.
			try
			{
				return (T) Enum.Parse(typeof(T), value);
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}
		
		/// <summary>
		/// Calculates the size of a string, given the font and output units.
		/// </summary>
		/// <param name="text">The text to measure.</param>
		/// <param name="font">The font to measure it in.</param>
		/// <param name="units">The units that the main Graphics object uses.</param>
		/// <returns>The size of the measured string.</returns>
		public static SizeF MeasureText(string text, Font font, System.Drawing.GraphicsUnit units)
		{
			SizeF output = SizeF.Empty;

			// A memory DC compatible with the screen gives a Graphics with no window behind it.
			IntPtr hdc = NativeMethods.CreateCompatibleDC(IntPtr.Zero);
			using (Graphics graphics = Graphics.FromHdc(hdc))
			{
				graphics.PageUnit = units;
				output =  graphics.MeasureString(text, font);
			}
			// The DC is deleted only after the Graphics built on it has been disposed.
			NativeMethods.DeleteDC(hdc);

			return output;
		}
		

		/// <summary>
		/// The number of centimeters there are per inch.
		/// </summary>
		public static readonly decimal CentimetersPerInch = 2.54m;
		/// <summary>
		/// The number of millimeters there are per inch.
		/// </summary>
		public static readonly decimal MillimetersPerInch = 25.4m;

		public static SizeF AutoScaleFactor = new SizeF(1f, 1f);

		/// <summary>
		/// Determines whether the two specified values are equal.
		/// </summary>
		/// <param name="value1">The first value to compare</param>
		/// <param name="value2">The second value to comare</param>
		/// <returns>Returns true if the two specified values are equal; otherwise false.</returns>
		public static bool ValuesEqual(object value1, object value2)
		{
			// see if the objects are the same
			if (Object.ReferenceEquals(value1, value2))
				return true;
			// check for null
			if (value1 == null || value2 == null) return false;
			Type type = value1.GetType();
			if (type.IsArray)
			{
				// Byte arrays are matched by type name so they take the direct byte loop instead
				// of boxing each element.
				if (type.Name.Equals("Byte[]"))
					return ArraysEqual(value1 as byte[], value2 as byte[]);
				
				// If value2 is a different array type, the 'as' cast gives null and the
				// ArraysEqual overload returns false.
				if (value1 as object[] != null)
					return ArraysEqual(value1 as object[], value2 as object[]);
				else
					return ArraysEqual(value1 as Array, value2 as Array);
			}
			// otherwise compare using equals
			return Object.Equals(value1, value2);
		}

		/// <summary>
		/// Determines whether the two specified arrays are equal using loop item comparison.
		/// </summary>
		/// <param name="value1">The first array of objects to compare.</param>
		/// <param name="value2">The second array of objects to compare.</param>
		/// <returns>Returns true if the two specified arrays are equal; otherwise false.</returns>
		public static bool ArraysEqual(object[] value1, object[] value2)
		{
			// check for nulls
			if (value1 == null || value2 == null)
				return false;
			// check for difference in sizes
			if (value1.Length != value2.Length)
				return false;
			// check for empty array
			if (value1.Length > 0)
			{
				// loop through all of the items in the array
				for (int index = 0; index < value1.Length; index++)
				{
					// if any of the items in the arrays are different return false
					if (!Object.Equals(value1[index], value2[index]))
						return false;
				}
			}
			// its the same
			return true;
		}

		/// <summary>
		/// Determines whether the two specified arrays are equal using loop byte comparison.
		/// </summary>
		/// <param name="value1">The first array of bytes to compare.</param>
		/// <param name="value2">The second array of bytes to compare.</param>
		/// <returns>Returns true if the two specified arrays are equal; otherwise false.</returns>
		public static bool ArraysEqual(byte[] value1, byte[] value2)
		{
			// check for nulls
			if (value1 == null || value2 == null)
				return false;
			// check for difference in sizes
			if (value1.Length != value2.Length)
				return false;
			// check for empty array
			if (value1.Length > 0)
			{
				// loop to the length of the array
				for (int index = 0; index < value1.Length; index++)
				{
					// if any of the items in the arrays are different return false
					if (value1[index] != value2[index])
						return false;
				}
			}
			// its the same
			return true;
		}

		/// <summary>
		/// Determines whether the two specified arrays are equal using loop item comparison.
		/// </summary>
		/// <param name="value1">The first array to compare.</param>
		/// <param name="value2">The second array to compare.</param>
		/// <returns>Returns true if the two specified arrays are equal; otherwise false.</returns>
		public static bool ArraysEqual(Array value1, Array value2)
		{
			// check for nulls
			if (value1 == null || value2 == null)
				return false;
			// check for difference in sizes
			if (value1.Length != value2.Length)
				return false;
			// check for empty array
			if (value1.Length > 0)
			{
				// loop through all of the items in the array
				for (int index = 0; index < value1.Length; index++)
				{
					// if any of the items in the arrays are different return false
					if (!value1.GetValue(index).Equals(value2.GetValue(index)))
						return false;
				}
			}
			// its the same
			return true;
		}

		/// <summary>
		/// Determines if two collections contain the same items, even if in different order.
		/// </summary>
		/// <param name="collection1"></param>
		/// <param name="collection2"></param>
		/// <returns>True if the two collections contain the same items. Otherwise false.</returns>
		public static bool CompareCollections(IList collection1, IList collection2)
		{
			// Each item of collection1 only has to appear somewhere in collection2; order does not
			// matter.
			if (collection1.Count != collection2.Count)
				return false;

			bool match = true;
			foreach (object obj1 in collection1)
			{
				match = false;
				for (int i2 = 0; i2 < collection2.Count; i2++)
				{
					if (object.Equals(obj1, collection2[i2]))
					{
						match = true;
						break;
					}
				}
				if (!match) 
					return false;
			}
			return true;
		}

		/// <summary>
		/// Determines if a string represents a number.
		/// </summary>
		/// <param name="value">The string to test.</param>
		/// <returns>True if the string represents a number; otherwise false.</returns>
		public static bool IsNumber(string value)
		{
			// Null and empty strings are not numbers.
			if (value == null || value.Length == 0) return false;
			for (int i = 0; i < value.Length; i++)
			{
				// Every character must be numeric, so signs and decimal points make the result
				// false; "-1" and "1.5" both fail.
				if (!char.IsNumber(value, i))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Draws a flat border for the given control while processing the NCPAINT message.
		/// </summary>
		/// <param name="control">The control to draw the border on.</param>
		/// <param name="msg">A message instance.</param>
		/// <param name="color">The color of the border to draw.</param>
		public static void DrawFlatNCBorder(Control control, ref Message msg, System.Drawing.Color color)
		{
			IntPtr hRgn = msg.WParam;
			// WParam carries the region being repainted; the DC is requested for the whole window
			// so the border can be drawn outside the client area.
			IntPtr dc = NativeMethods.GetDCEx(msg.HWnd, hRgn, 0x21);

			if (dc != IntPtr.Zero) 
			{
				using (Graphics g = Graphics.FromHdc(dc))
				{
					// Coordinates start at 0,0 because the DC covers the window, not the client
					// area.
					Rectangle rect = new Rectangle(0, 0, control.Width, control.Height);
					ControlPaint.DrawBorder(g, rect, color, ButtonBorderStyle.Solid);
				}
				// Released only after the Graphics on it has been disposed.
				NativeMethods.ReleaseDC(msg.HWnd, dc);
			}
		}

		public static DialogResult SafeShowDialog(Form form)
		{
			DialogResult output;
			// An AccessViolationException reopens the dialog and repeats for as long as it keeps
			// occurring; any other exception goes to the caller.
			while (true)
			{
				try
				{
					output = form.ShowDialog();
				}
				catch (AccessViolationException)
				{
					DebugLog.WriteLine("AccessViolationException caught on '" + form.Name + "'; Restarting.");
					continue;
				}
				break;
			}
			return output;
		}

		/// <summary>
		/// The radius should be no more than half the width and height, or the corner arcs overlap.
		/// </summary>
		public static GraphicsPath CreateRoundRectangle(float radius, RectangleF r)
		{
			float diameter = radius * 2.0F;
			GraphicsPath path = new GraphicsPath();
			// Drawn clockwise from the top edge; each arc joins the ends of the adjacent straight
			// edges. The caller owns and disposes the returned path.
			path.AddLine(r.Left + radius, r.Top,	 r.Right - radius, r.Top);
			path.AddArc( r.Right - diameter, r.Top,  diameter, diameter, 270, 90 );
			path.AddLine(r.Right,	   r.Top + radius,  r.Right,		  r.Bottom - radius );
			path.AddArc( r.Right - diameter, r.Bottom - diameter, diameter, diameter, 0, 90 );
			path.AddLine(r.Right - radius, r.Bottom, r.Left + radius, r.Bottom );
			path.AddArc( r.Left,	 r.Bottom - diameter, diameter, diameter, 90, 90 );
			path.AddLine(r.Left,	r.Bottom - radius,	r.Left,		r.Top + radius );
			path.AddArc( r.Left,	 r.Top,  diameter,	diameter,  180, 90 );
			return path;
		}

		public static string GetAppTitle()
		{
			Assembly myAssembly;
			Object []attributes;
			myAssembly = Assembly.GetEntryAssembly();
			attributes = myAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);  
			// Falls back to a fixed title when the entry assembly has no AssemblyTitleAttribute.
			if (attributes.Length == 0)  
			{
				return "Unknown Application";
			}  
			else  
			{
				return ((AssemblyTitleAttribute)attributes[0]).Title; 
			}			
		}

		/// <summary>
		/// Returns a tokenized version of a given string.
		/// </summary>
		/// <param name="original">The string to tokenize.</param>
		/// <param name="removeExtended">Remove or replace extended Latin characters</param>
		/// <param name="removePunctuation">Remove or replace punctuation</param>
		/// <param name="toLower">Convert the output to lower-case</param>
		/// <returns></returns>
		public static string ProcessString(string original, bool removeExtended, bool removePunctuation, bool toLower)
		{
			// Same as the full overload with line breaks kept and no punctuation allowed through.
			return ProcessString(original, removeExtended, removePunctuation, toLower, false, String.Empty);
		}

		public static string ProcessString(string original, bool removeExtended, bool removePunctuation, bool toLower, bool removeLineBreaks, string allowedPunctuation)
		{
			bool match;
			string search;
			StringBuilder output = new StringBuilder();
		
			for (int i = 0; i < original.Length; i++)
			{
				// Punctuation listed in allowedPunctuation passes through unchanged to the later
				// steps.
				if (removePunctuation && Char.IsPunctuation(original[i]))
				{
					match = false;
					for (int j = 0; j < allowedPunctuation.Length; j++)
					{
						if (allowedPunctuation[j] == original[i])
						{
							match = true;
							break;
						}
					}
					if (!match)
					{
						// Hyphen, en dash and em dash become a space so joined words stay apart;
						// other punctuation is dropped. For example, "Well-known, yes!" gives
						// "Well known yes".
						if (original[i] != '-' && original[i] != '–' && original[i] != '—')
							continue;

						output.Append(" ");
						continue;
					}
				}
				if (removeLineBreaks)
				{
					// Each '\r' and '\n' becomes one space, so "\r\n" becomes two spaces.
					if (original[i] == '\r' || original[i] == '\n')
					{
						output.Append(" ");
						continue;
					}
				}
				if (removeExtended)
				{
					// Replacement can produce two characters, for example 'Æ' gives "AE".
					search = ReplaceExtendedCharacter(original[i]);
				}
				else
				{
					search = new string(original[i], 1);
				}
				if (toLower)
				{
					// Lower-casing runs after replacement, so 'Æ' with toLower gives "ae".
					search = search.ToLower();
				}
				output.Append(search);
			}
			return output.ToString();
		}

		/// <summary>
		/// Returns a suitable replacement for a Latin-1 Supplemental or Latin Extended-A character.
		/// </summary>
		/// <param name="c">The character to fix</param>
		/// <returns>The best representation of the character with only Basic Latin characters</returns>
		public static string ReplaceExtendedCharacter(char c)
		{
			switch (c)
			{
				// Latin-1 Supplemental
				case '¡': return "!";
				case '¿': return "?";
				case 'À':
				case 'Á':
				case 'Â':
				case 'Ã':
				case 'Ä':
				case 'Å': return "A";
				case 'Æ': return "AE";
				case 'Ç': return "C";
				case 'È':
				case 'É':
				case 'Ê':
				case 'Ë': return "E";
				case 'Ì':
				case 'Í':
				case 'Î':
				case 'Ï': return "I";
				case 'Ñ': return "N";
				case 'Ò':
				case 'Ó':
				case 'Ô':
				case 'Õ':
				case 'Ö':
				case 'Ø': return "O";
				case 'Ù':
				case 'Ú':
				case 'Û':
				case 'Ü': return "U";
				case 'Ý': return "Y";
				// 'ß' maps to the two-letter "sz".
				case 'ß': return "sz";
				case 'à':
				case 'á':
				case 'â':
				case 'ã':
				case 'ä':
				case 'å': return "a";
				case 'æ': return "ae";
				case 'ç': return "c";
				case 'è':
				case 'é':
				case 'ê':
				case 'ë': return "e";
				case 'ì':
				case 'í':
				case 'î':
				case 'ï': return "i";
				case 'ñ': return "n";
				case 'ò':
				case 'ó':
				case 'ô':
				case 'õ':
				case 'ö':
				case 'ø': return "o";
				case 'ù':
				case 'ú':
				case 'û':
				case 'ü': return "u";
				case 'ý':
				case 'ÿ': return "y";
				// Characters with no mapping are returned unchanged.
				default: return new string(c, 1);
			}
		}

		/// <summary>
		/// Converts a file: URL to a Windows path.
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public static string URLToPath(string url)
		{
			// The whole URL is lower-cased first, so the returned path is lower-case and the
			// escape codes below only need lower-case cases.
			url = url.ToLower();
			url = url.Replace(@"file:", "");
			url = url.Replace(@"/", @"\");
			url = url.TrimStart(new Char[] { '\\' });
			StringBuilder path = new StringBuilder("", url.Length);
			string s = "";
			for (int i = 0; i < url.Length; i++)
			{
				if (url[i] != '%')
				{
					path.Append(url[i]);
					continue;
				}
				// Each '%' consumes the next two characters as a hex code; codes with no case
				// below add nothing to the path.
				s = url.Substring(i + 1, 2);
				i += 2;
				switch (s)
				{
					case "20":
						path.Append(" ");
						break;
					case "3b":
						path.Append(";");
						break;
					case "2f":
						// Runs after '/' was replaced by '\', so an escaped slash stays a forward
						// slash.
						path.Append("/");
						break;
					case "3f":
						path.Append("?");
						break;
					case "3a":
						path.Append(":");
						break;
					case "40":
						path.Append("@");
						break;
					case "3d":
						path.Append("=");
						break;
					case "26":
						path.Append("&");
						break;
					case "3c":
						path.Append("<");
						break;
					case "3e":
						path.Append(">");
						break;
					case "22":
						path.Append("\"");
						break;
					case "23":
						path.Append("#");
						break;
					case "25":
						// An escaped percent sign adds nothing to the path.
						path.Append("");
						break;
					case "7b":
						path.Append("{");
						break;
					case "7d":
						path.Append("}");
						break;
					case "7c":
						path.Append("|");
						break;
					case "5c":
						path.Append(@"\");
						break;
					case "5e":
						path.Append("^");
						break;
					case "7e":
						path.Append("~");
						break;
					case "5b":
						path.Append("[");
						break;
					case "5d":
						path.Append("]");
						break;
					case "60":
						path.Append("`");
						break;
				}
			}
					
			return path.ToString();
		}

		/// <summary>
		/// Converts a Windows path to a URL.
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static string PathToURL(string path)
		{
			StringBuilder url = new StringBuilder(@"file:///");
			for (int i = 0; i < path.Length; i++)
			{
				switch (path[i])
				{
					case '\\':
						url.Append(@"/");
						break;
					case ' ':
						url.Append("%20");
						break;
					case ';':
						url.Append("%3b");
						break;
					case '?':
						url.Append("%3f");
						break;
					case '@':
						url.Append("%40");
						break;
					case '=':
						url.Append("%3d");
						break;
					case '&':
						url.Append("%26");
						break;
					case '<':
						url.Append("%3c");
						break;
					case '>':
						url.Append("%3e");
						break;
					case '"':
						url.Append("%22");
						break;
					case '#':
						url.Append("%23");
						break;
					case '{':
						url.Append("%7b");
						break;
					case '}':
						url.Append("%7d");
						break;
					case '|':
						url.Append("%7c");
						break;
					case '^':
						url.Append("%5e");
						break;
					case '~':
						url.Append("%7e");
						break;
					case '[':
						// The hex here is upper-case; URLToPath lower-cases the URL before
						// decoding, so it still reads back.
						url.Append("%5B");
						break;
					case ']':
						url.Append("%5D");
						break;
					case '`':
						url.Append("%60");
						break;
					// Characters not listed, including '%' and ':', are copied unchanged.
					default:
						url.Append(path[i]);
						break;
				}
			}
			return url.ToString();
		}

		/// <summary>
		/// Loads an image resource from a particular assembly.
		/// </summary>
		/// <param name="assembly">The assembly with the resource.</param>
		/// <param name="resource">The name of the resource.</param>
		/// <returns></returns>
		public static Image FromResource(Assembly assembly, string resource)
		{
			Image output = null;
			// Returns null when the assembly holds no resource with that name.
			Stream s = assembly.GetManifestResourceStream(resource);
			if (s != null)
			{
				output = Image.FromStream(s);
				s.Close();
			}
			return output;
		}

		/// <summary>
		/// Copies the contents of one stream to another.
		/// </summary>
		/// <param name="readStream"></param>
		/// <param name="writeStream"></param>
		public static void CopyStream(Stream readStream, Stream writeStream)
		{
			int blockSize = KilobyteSize;
			byte[] bytes = new byte[blockSize];
			while (true)
			{
				// Copies in 1024-byte blocks until Read returns 0.
				int readBytes = readStream.Read(bytes, 0, blockSize);
				if (readBytes == 0) return;
				writeStream.Write(bytes, 0, readBytes);
			}
		}

		/// <summary>
		/// Copies the contents of one stream to another while updating the progress.
		/// </summary>
		/// <param name="readStream">The stream being copied from.</param>
		/// <param name="writeStream">The stream being copied to.</param>
		/// <param name="progress">The progress to update.</param>
		public static void CopyStream(Stream readStream, Stream writeStream, IProgress progress)
		{
			int blockSize = KilobyteSize;
			byte[] bytes = new byte[blockSize];
			int readBytes = 0;
			long position = 0;
			// readStream must support Length, so it has to be seekable.
			long length = readStream.Length;
			if (progress != null) {
				progress.Minimum = 0;
				progress.Maximum = 100;
			}
			while (true)
			{
				// The percentage is set before each read, so the final value reflects the last
				// block copied before Read returned 0.
				if (progress != null && length > 0) progress.Value = (int)(position * 100 / length);
				readBytes = readStream.Read(bytes, 0, blockSize);
				position += readBytes;
				if (readBytes == 0) return;
				writeStream.Write(bytes, 0, readBytes);
			}
		}

		/// <summary>
		/// Copies the contents of one stream to another while updating the progress.
		/// </summary>
		/// <param name="readZipStream">The stream being copied from.</param>
		/// <param name="writeStream">The stream being copied to.</param>
		/// <param name="progress">The progress to update.</param>
		public static void CopyStream(GZipStream readZipStream, Stream writeStream, IProgress progress)
		{
			int blockSize = KilobyteSize;
			byte[] bytes = new byte[blockSize];
			int readBytes;
			long position;
			// Progress is measured on the compressed base stream, since the decompressed length is
			// not known ahead of time.
			long length = readZipStream.BaseStream.Length;
			if (progress != null) {
				progress.Minimum = 0;
				progress.Maximum = 100;
			}
			while (true)
			{
				// The base position moves by the compressed bytes consumed, which do not match the
				// decompressed bytes written.
				position = readZipStream.BaseStream.Position;
				if (progress != null && length > 0) progress.Value = (int)(position * 100 / length);
				readBytes = readZipStream.Read(bytes, 0, blockSize);
				if (readBytes == 0) return;
				writeStream.Write(bytes, 0, readBytes);
			}
		}

		public static int[] GetVersionNumber()
		{
			// Uses the ProductVersion of the running application.
			return GetVersionNumber(Application.ProductVersion);
		}

		public static int[] GetVersionNumber(string versionString)
		{
			// initialize the output number
			int[] output = new int[3];
			// get each component of the version number seperated by a period
			string[] versionComponents = versionString.Split(new Char[] { '.' });
			// loop through the three components
			for (int i = 0; i < 3; i++)
			{
				// try to parse the component as an int
				if (!int.TryParse(versionComponents[i], out output[i]))
				{
					// if the parsing failed set this version component to 0
					output[i] = 0;
				}
			}
			return output;
		}

		public static string GetVersionString()
		{
			return GetVersionString(GetVersionNumber());
		}

		public static string GetVersionString(string versionString)
		{
			return GetVersionString(GetVersionNumber(versionString));
		}

		public static string GetVersionString(int[] versionNumber)
		{
			// The minor number is padded to two digits: {2, 5, 17} gives "2.05 build 17".
			return String.Format("{0}.{1} build {2}", versionNumber[0].ToString("#0"), versionNumber[1].ToString("00"), versionNumber[2].ToString());
		}

		public static string GetMostRecentFile(string[] files, int[] currentVersion)
		{
			// The search starts from 0.0.0, so a file has to be newer than both currentVersion and
			// the best file found so far.
			int[] version = new int[3];
			int[] lastVersion = version;
			string output = "";

			foreach (string filename in files)
			{
				string fileExtension = Path.GetExtension(filename);
				// Only .msp and .exe files are considered; the comparison is case-sensitive.
				if (fileExtension.Equals(".msp") || fileExtension.Equals(".exe"))
				{
					version = GetVersionFromFilename(filename);
					// The comparisons are strictly greater, so of two files with equal versions
					// the first one in the array is kept.
					if (CompareVersions(version, currentVersion) == 1 && CompareVersions(version, lastVersion) == 1)
					{
						lastVersion = version;
						output = filename;
					}
				}
			}
			// Empty when no file is newer than currentVersion.
			return output;
		}

		/// <summary>
		/// Compares major, then minor, then build; returns -1, 0 or 1.
		/// </summary>
		public static int CompareVersions(int[] version1, int[] version2)
		{
			if (version1[0] != version2[0])
			{
				if (version1[0] <= version2[0])
					return -1;
				return 1;
			}
			if (version1[1] != version2[1])
			{
				if (version1[1] <= version2[1])
					return -1;
				return 1;
			}
			if (version1[2] != version2[2])
			{
				if (version1[2] <= version2[2])
					return -1;
				return 1;
			}
			
			return 0;
		}

		/// <summary>
		/// The name must split into exactly five parts on '.', for example "setup.2.5.17.msp" gives
		/// {2, 5, 17}; otherwise the result is 0.0.0. Only the file's name is read, not its folders.
		/// </summary>
		public static int[] GetVersionFromFilename(string filename)
		{
			int[] output = new int[3];
			string[] versionComponents = Path.GetFileName(filename).Split(new Char[] { '.' });
			if (versionComponents.Length != 5)
				return output;
			for (int i = 1; i < 4; i++)
				if (!int.TryParse(versionComponents[i], out output[i - 1]))
					output[i - 1] = 0;
			return output;
		}

		public static bool IsVersionString(string versionString)
		{
			// An empty string returns true.
			foreach (char c in versionString)
			{
				if (!char.IsDigit(c) && c != '.')
					return false;
			}
			return true;
		}

		public static string GetPathOfPrintTemplate()
		{
			// GetTempPath already ends in a backslash, and Windows accepts the doubled separator.
			string output = Path.GetTempPath() + "\\printtemplate.htm";
			// Deleted first because OpenOrCreate does not truncate, so a longer old file would
			// otherwise leave trailing bytes.
			if (File.Exists(output))
				File.Delete(output);
			Stream assemblyStream = null;
			FileStream writeStream = null;
			try
			{
				Assembly assem = Assembly.GetAssembly(typeof(Utilities));
				// The resource name is the default namespace plus the folder path of the embedded
				// file.
				assemblyStream = assem.GetManifestResourceStream("RENVATRA.Resources.print_template.htm");
				writeStream = new FileStream(output, FileMode.OpenOrCreate, FileAccess.Write);
				int byteCount = (int)assemblyStream.Length;
				byte[] byteArray = new byte[byteCount];
				assemblyStream.Read(byteArray, 0, byteCount);
				writeStream.Write(byteArray, 0, byteCount);
			}
			finally
			{
				if (assemblyStream != null) assemblyStream.Close();
				if (writeStream != null) writeStream.Close();
			}

			return output;
		}

		public static string GetPathFromIMGtag(string tag, bool notPreview)
		{
			// The match is case-sensitive: only upper-case SRC with a double quote is found.
			int start = tag.IndexOf("SRC=\"");
			if (start == -1)
			{
				if (!tag.StartsWith("<IMG"))
					throw new ArgumentException("'tag' is not an <IMG> tag");
				else
					throw new ArgumentException("Could not find SRC attribute in <IMG> tag");
			}
			// Skips the five characters of SRC=" to reach the start of the value.
			start += 5;
			int count = tag.IndexOf("\"", start) - start;
			string path = tag.Substring(start, count);
			// The path is returned lower-case; with notPreview the "_preview" marker is removed so
			// the full-size image is referenced.
			path = Utilities.URLToPath(path).ToLower();
			if (notPreview)
				path = path.Replace("_preview", "");

			return path;
		}
	}

	public static class ScreenResolution
	{
		/// <summary>
		/// The DPI is read once from a screen-compatible memory DC and cached; SizeF.Empty marks
		/// the value as not yet read.
		/// </summary>
		private static SizeF size
		{
			get
			{
				if (_size == SizeF.Empty)
				{
					IntPtr hdc = NativeMethods.CreateCompatibleDC(IntPtr.Zero);
					using (Graphics graphics = Graphics.FromHdc(hdc))
					{
						_size = new SizeF(graphics.DpiX, graphics.DpiY);
					}
					NativeMethods.DeleteDC(hdc);
				}
				return _size;
			}
		}

		public static float Horizontal
		{
			get { return size.Width; }
		}

		public static float Vertical
		{
			get { return size.Height; }
		}

		static SizeF _size = SizeF.Empty;
	}



	/// <summary>
	/// Defines custom colors for LANROTOR components.
	/// </summary>
	public static class CustomColors
	{
		/// <summary>
		/// The color to use for background to highlight selected text
		/// </summary>
		public static readonly Color Selection;
		/// <summary>
		/// The color to use to highlight background
		/// </summary>
		public static readonly Color Highlight;
		/// <summary>
		/// The color to use to highlight against a white background
		/// </summary>
		public static readonly Color HighlightOnWhite;
		/// <summary>
		/// The color to use to highlight with the Selection color background
		/// </summary>
		public static readonly Color HighlightOnSelection;
		/// <summary>
		/// The color used to accent backgrounds
		/// </summary>
		public static readonly Color Accent;

		static CustomColors()
		{
			// Every field starts as Empty, so each check below always applies its fixed default.
			Selection = System.Drawing.Color.Empty;
			Highlight = System.Drawing.Color.Empty;
			HighlightOnWhite = System.Drawing.Color.Empty;
			HighlightOnSelection = System.Drawing.Color.Empty;
			Accent = System.Drawing.Color.Empty;

			if (Selection == System.Drawing.Color.Empty)
			{
				Selection = System.Drawing.Color.FromArgb(115, 131, 170);
			}
			if (Highlight == System.Drawing.Color.Empty)
			{
				// The first argument is alpha, so Highlight is partly transparent (178 of 255).
				Highlight = System.Drawing.Color.FromArgb(178, 160, 254, 093);
			}
			if (HighlightOnWhite == System.Drawing.Color.Empty)
			{
				HighlightOnWhite = System.Drawing.Color.FromArgb(188, 254, 141);
			}
			if (HighlightOnSelection == System.Drawing.Color.Empty)
			{
				HighlightOnSelection = System.Drawing.Color.FromArgb(147, 217, 116);
			}
			if (Accent == System.Drawing.Color.Empty)
			{
				// A mostly transparent dark grey: alpha 40 of 255.
				Accent = System.Drawing.Color.FromArgb(40, 40, 40, 40);
			}
		}
	}

	public static class CustomBrushes
	{
		/// <summary>
		/// The brush to use for background to highlight selected text
		/// </summary>
		public static readonly Brush Selection;
		/// <summary>
		/// The brush to use to highlight background
		/// </summary>
		public static readonly Brush Highlight;
		/// <summary>
		/// The brush to use to highlight against a white background
		/// </summary>
		public static readonly Brush HighlightOnWhite;
		/// <summary>
		/// The brush to use to highlight with the Selection color background
		/// </summary>
		public static readonly Brush HighlightOnSelection;
		/// <summary>
		/// The brush used to accent backgrounds
		/// </summary>
		public static readonly Brush Accent;

		/// <summary>
		/// The brushes are built from CustomColors, which is initialised on first use. They are
		/// shared for the life of the process and must not be disposed by callers.
		/// </summary>
		static CustomBrushes()
		{
			if (Selection == null)
			{
				Selection = new SolidBrush(CustomColors.Selection);
			}
			if (Highlight == null)
			{
				Highlight = new SolidBrush(CustomColors.Highlight);
			}
			if (HighlightOnWhite == null)
			{
				HighlightOnWhite = new SolidBrush(CustomColors.HighlightOnWhite);
			}
			if (HighlightOnSelection == null)
			{
				HighlightOnSelection = new SolidBrush(CustomColors.HighlightOnSelection);
			}
			if (Accent == null)
			{
				Accent = new SolidBrush(CustomColors.Accent);
			}
		}
	}
}
