/*
 * Turns a restricted HTML string into an ordered list of IRange items for a slide: text blocks,
 * two-column table rows, bitmaps and slide breaks. The constructor scans the input one character
 * at a time and collects plain text in a StringBuilder. It turns that text into a body range
 * whenever a table, an image, a slide break or the end of the input is reached. Table cells are
 * saved as tag and content strings on "</TD>" and joined into a TableRange on "</TR>". The Add
 * overloads measure text with the supplied Graphics so that TotalHeight can add up the range
 * heights.
 */
using System;
using System.Text;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;

namespace LANROTOR {
	public sealed class IRangeCollection : CollectionBase, IDisposable {
        /// <summary>
        /// Points per inch, used to turn style.TagWidth inches into a width (0.5 in gives 36) and
        /// to convert CSS "pt" values.
        /// </summary>
        const int PixelsPerInch = 72;

        internal IRangeCollection() {
            
        }

        public IRangeCollection(string html, Recordsets.ISlideStyle style, Graphics graphics, RectangleF validBounds) {
			StringBuilder sb = new StringBuilder();
			string tmpTag;
			char c;
			int i;
			string tag = String.Empty;
			string tmp;
			bool inTable = false;
			// Truncated to int, so a TagWidth of 0.4 gives 28.8, which becomes 28.
			int tagWidth = (int)(style.TagWidth * PixelsPerInch);
			string tagHtml = String.Empty;
			string tempTagHtml = String.Empty;

			Cell currentCell = Cell.Other;
			Table currentTable = Table.Other;
			bool isBold = false;

			for (int cCrtr = 0; cCrtr < html.Length; cCrtr++) {
				c = html[cCrtr];

				switch (c) {
					case '\0':
						break;
					case '<':
						// tmp keeps the previous tag so the bold check below can look at it.
						tmp = tag;
						// The tag runs from '<' through the next '>'. cCrtr then moves onto the
						// '>' so the loop continues after it. Upper-casing makes every later match
						// case-insensitive.
						i = (html.IndexOf('>', cCrtr) - cCrtr);
						tag = html.Substring(cCrtr, i + 1);
						tag = tag.ToUpper();
						cCrtr += i;

						switch (tag) {
							case "<BR>":
								// Inside a table the "<BR>" text is also kept, and RemoveHtml
								// strips it when the row is built.
								sb.Append("\r\n");

							    if (inTable == false) {
							        break;
							    }

							    sb.Append(tag);
							    
							    break;
							case "<STRONG>":
							case "<B>":
								// Bold is set only when the tag just before was a "<TD" tag, as in
								// "<TD CLASS=CONTENT><B>".
								if (tmp.StartsWith("<TD") == false) {
								    break;
								}

							    isBold = true;

							    break;
							case "</TD>":
								// Text from cells whose class is not TAG or CONTENT is discarded
								// here along with the buffer.
								tmpTag = sb.ToString();

								if (currentCell == Cell.Tag) {
								    tagHtml = tmpTag;
								} else if (currentCell == Cell.Content) {
								    tempTagHtml = tmpTag;
								}

							    sb = new StringBuilder();
								break;
							case "</TR>":
								// tagHtml and tempTagHtml are never cleared, so a row that has no
								// tag cell reuses the previous row's tag text.
								Add(currentTable, tagWidth, tagHtml, tempTagHtml, graphics, style, validBounds, isBold);

							    isBold = false;
								break;
							case "<NEWSLIDE>":
								sb.Append("\r\n");

							    // Inside a table only a newline is added. Outside one, pending
							    // text is emitted first so the SlideBreakRange follows it.
							    if (inTable == true) {
							        break;
							    }

							    tmp = sb.ToString();

							    if (tmp.Trim().Length > 0) {
							        Add(tmp, graphics, style, validBounds, RangeStyle.Body);
							    }

							    sb = new StringBuilder();

							    Add(new SlideBreakRange());

							    break;
							case "</TABLE>":
								// currentTable keeps its value until the next "<TABLE" tag.
								inTable = false;
								break;
							default:
								// Class names are matched against the upper-cased tag without
								// quotes, so CLASS="STANZA" falls through to Table.Other. Text
								// pending before the table is emitted first so it comes ahead of
								// the rows.
								if (tag.StartsWith("<TABLE")) {
									inTable = true;

									if (tag.StartsWith("<TABLE CLASS=STANZA")) {
									    currentTable = Table.Stanza;
									} else if (tag.StartsWith("<TABLE CLASS=RESPONSORIAL")) {
									    currentTable = Table.Responsorial;
									} else {
									    currentTable = Table.Other;
									}

									tmp = sb.ToString();

							        if (tmp.Trim().Length > 0) {
							            Add(tmp, graphics, style, validBounds, RangeStyle.Body);
							        }

							        sb = new StringBuilder();
								}
								// Every other tag, including the "<TABLE" tag itself, ends up in
								// the buffer through the last else branch, and RemoveHtml drops it
								// later.
								if (tag.StartsWith("<TD")) {
									if (tag.StartsWith("<TD CLASS=TAG")) {
									    currentCell = Cell.Tag;
									} else if (tag.StartsWith("<TD CLASS=CONTENT")) {
									    currentCell = Cell.Content;
									} else {
									    currentCell = Cell.Other;
									}
								} else if (tag.StartsWith("<IMG")) {
									tmp = sb.ToString();
									if (tmp.Length > 0) Add(tmp, graphics, style, validBounds, RangeStyle.Body);
									sb = new StringBuilder();
									Bitmap img = null;
									string imgPath = RENVATRA.Utilities.GetPathFromIMGtag(tag, true);

									img = new Bitmap(imgPath);
									float width = validBounds.Width;
									// In a table the tag column is subtracted from the image
									// width: 720 wide with tagWidth 36 leaves 684.
									if (inTable == true) {
									    width -= tagWidth;
									}
									SizeF scaleToWidth = BitmapRange.ScaleBitmapW(img, width);
									// Like every range built here, the image is placed at the
									// top-left of validBounds. This class does not stack ranges
									// vertically.
									Add(new BitmapRange(ref img, imgPath, style.Color, new RectangleF(validBounds.Left, validBounds.Top, scaleToWidth.Width, scaleToWidth.Height)));
								} else {
									sb.Append(tag);
								}
							    break;
						}

						break;
					default:
						// Null characters are skipped and all other characters are buffered.
						sb.Append(c);
						break;
				}
			}

			// Text left after the last tag becomes a final body range.
			tmp = sb.ToString();
			if (tmp.Trim().Length > 0) Add(tmp, graphics, style, validBounds, RangeStyle.Body);
		}

		/// <summary>
		/// Says which variable a finished cell's text goes into on "&lt;/TD&gt;".
		/// </summary>
		protected enum Cell {
			Tag, Content, Other
		}


		/// <summary>
		/// Responsorial switches the tag column to the LANROTORSymbol font.
		/// </summary>
		public enum Table {
			Stanza, Responsorial, Other
		}

		#region IDisposable
			
		/// <summary>
		/// Disposes each range but leaves them in the list.
		/// </summary>
		public void Dispose() {
			foreach (IRange current in this) {
				current.Dispose();
			}
		}

		#endregion IDisposable

		#region Collection implementation

		public IRange this[int index] {
			get {return (IRange)List[index];}
			set {List[index]=value;}
		}

		public int Add(IRange value) {
			return List.Add(value);
		}

		public void Add(IRange[] value) {
			foreach (IRange current in value) {
				Add(current);
			}
		}

		public int IndexOf(IRange value) {
			return List.IndexOf(value);
		}
		
		public void Insert(int index, IRange value) {
			List.Insert(index, value);
		}
		
		public void Remove(IRange value) {
			List.Remove(value);
		}

		public bool Contains(IRange value) {
			return List.Contains(value);
		}

		/// <summary>
		/// Letter case is applied first, then tags are stripped and the text trimmed. Height comes
		/// from measuring the text wrapped at bounds.Width truncated to int, while the range keeps
		/// the full width and top.
		/// </summary>
		public void Add(string text, Graphics graphics, Recordsets.ISlideStyle style, RectangleF bounds, RangeStyle rangeStyle) {
			if (style.LetterCase == Recordsets.LetterCase.Upper) {
				text = text.ToUpper();
			} else if (style.LetterCase == Recordsets.LetterCase.Lower) {
				text = text.ToLower();
			}

			StringFormat format = new StringFormat();
			Globals.StringFormatFromAlignment(ref format, style.Align);
			format.FormatFlags = StringFormatFlags.LineLimit;
			format.Trimming = StringTrimming.Word;

			text = RemoveHtml(text);
			Font f = style.GetFont();

			SizeF size = graphics.MeasureString(text, f, (int)bounds.Width, format);
			Add(new TextRange(text, f, format, style.Color, new RectangleF(bounds.Left, bounds.Top, bounds.Width, size.Height), rangeStyle));
		}

		/// <summary>
		/// The tag is measured without wrapping, and the content gets the remaining width. With
		/// bounds.Width 720 and a tag 40 wide, content starts at Left+40 and is 680 wide. The
		/// TextRanges for tag and content share one StringFormat.
		/// </summary>
		public void Add(Table whichTable, float TagWidth, string tagHtml, string contentHtml, Graphics graphics, Recordsets.ISlideStyle style, RectangleF bounds, bool isBold) {
			string tag = RemoveHtml(tagHtml);
			string content = RemoveHtml(contentHtml);
			Font f = whichTable == Table.Responsorial ? GetCompatibleSymbol(style.GetFont()) : style.GetFont();

			if (style.LetterCase == Recordsets.LetterCase.Upper) {
				tag = tag.ToUpper();
				content = content.ToUpper();
			} else if (style.LetterCase == Recordsets.LetterCase.Lower) {
				tag = tag.ToLower();
				content = content.ToLower();
			}

			SizeF size = graphics.MeasureString(tag, f);
			RectangleF tagRect = new RectangleF(bounds.Left, bounds.Top, size.Width, size.Height);
			RectangleF remainingRect = new RectangleF(bounds.Left + size.Width, bounds.Top, bounds.Width - size.Width, bounds.Height);

			StringFormat format = new StringFormat();
			Globals.StringFormatFromAlignment(ref format, style.Align);
			format.FormatFlags = StringFormatFlags.LineLimit;
			format.Trimming = StringTrimming.Word;
			// These overwrite whatever StringFormatFromAlignment set, so table rows always align
			// near.
			format.LineAlignment = StringAlignment.Near;
			format.Alignment = StringAlignment.Near;
			Font ff2 = style.GetFont();
			if (isBold) {
			    // isBold affects only the content font, never the tag.
			    ff2 = new Font(ff2, FontStyle.Bold);
			}
			size = graphics.MeasureString(content, ff2, (int)remainingRect.Width, format);
			Add(new TableRange(
			    new TextRange(tag, f, format, style.Color, tagRect, RangeStyle.Body),
			    new TextRange(content, ff2, format, style.Color, new RectangleF(remainingRect.Left, remainingRect.Top, remainingRect.Width, size.Height), RangeStyle.Body)
			    ));
		}

		/// <summary>
		/// Keeps the size only; the style of the original font is not carried over.
		/// </summary>
		private Font GetCompatibleSymbol(Font font) {
			return new Font("LANROTORSymbol", font.Size);
		}

		public float TotalHeight {
			get {
				return Slide.ConvertToPPTHeight(this.InternalTotalHeight);
			}
		}

		/// <summary>
		/// Plain sum of each range's InternalHeight, and 0 when the list is empty.
		/// </summary>
		public float InternalTotalHeight {
			get {
				float total=0;

				foreach (IRange current in this) {
					total+=current.InternalHeight;
				}

				return total;
			}
		}

		/// <summary>
		/// Type checks go by the interface's full name "LANROTOR.IRange".
		/// </summary>
		protected override void OnInsert(int index, Object value) {
			// Passes for any type that implements the interface, whatever its concrete class.
			if (value.GetType().GetInterface("LANROTOR.IRange")==null) {
				throw new ArgumentException("value must be of type IRange.", "value");
			}
		}

		protected override void OnRemove(int index, Object value) {
			if (value.GetType().GetInterface("LANROTOR.IRange")==null) {
				throw new ArgumentException("value must be of type IRange.", "value");
			}
		}

		protected override void OnSet(int index, Object oldValue, Object newValue) {
			if (newValue.GetType().GetInterface("LANROTOR.IRange")==null) {
				throw new ArgumentException("newValue must be of type IRange.", "newValue");
			}
		}

		protected override void OnValidate(Object value) {
			if (value.GetType().GetInterface("LANROTOR.IRange")==null) {
				throw new ArgumentException("value must be of type IRange.");
			}
		}

		#endregion Collection implementation

		#region scrap code

		/// <summary>
		/// Repeatedly removes the first '&lt;' through the '&gt;' after it, then trims, so
		/// "&lt;B&gt;Hi&lt;/B&gt; " becomes "Hi".
		/// </summary>
		private string RemoveHtml(string html) {
			while (true) {
				int index=html.IndexOf('<', 0);
				if (index==-1) break;
				int end=html.IndexOf('>', index)-index;
				html = html.Remove(index, end+1);
			}

			html = html.Trim();

			return html;
		}

		/// <summary>
		/// Reads the leading digits, '-' and '.' as a number and the rest as the unit, then
		/// converts at 96 per inch. "2.54cm" gives 96, "12pt" gives 16 and "10pc" gives 160. "%" is
		/// taken from Slide.Width, "px" is truncated, and "em" or an unknown unit gives 0.
		/// </summary>
		private int ConvertCSSUnitsToPixels(string measurement) {
			measurement = measurement.Trim();
			measurement = measurement.ToLower();

			StringBuilder number = new StringBuilder();
			string symbol = String.Empty;
			char crtChar;
			int index = 0;

			for (; index < measurement.Length; index++) {
				crtChar = measurement[index];

				if (crtChar >= '0' && crtChar <= '9' || crtChar == '-' || crtChar == '.') {
					number.Append(crtChar);
				} else {
					break;
				}
			}

			if (index < measurement.Length) {
				symbol = measurement.Substring(index);
			}

			// Input with no leading number makes Decimal.Parse throw a FormatException.
			decimal num = Decimal.Parse(number.ToString());
			int returnValue;

			switch (symbol) {
				case "cm":
					decimal temp = num / (decimal)2.54;
					returnValue = (int)Math.Round(temp * 96);

					break;
				case "mm":
					 temp = num / (decimal)25.4;
					returnValue = (int)Math.Round(temp * 96);

					break;
				case "in":
					 temp = num;
					returnValue = (int)Math.Round(temp * 96);

					break;
				case "pt":
					 temp = num / PixelsPerInch;
					returnValue = (int)Math.Round(temp * 96);

					break;
				case "pc":
					 temp = num / 6;
					returnValue = (int)Math.Round(temp * 96);

					break;
				case "%":
					returnValue = (int)Math.Round((decimal)Slide.Width * (num / 100));

					break;
				case "px":
					returnValue = (int)num;

					break;
				case "em":
					returnValue = 0;

					break;
				default:
					returnValue = 0;

					break;
			}

			return returnValue;
		}
		#endregion
	}
}
