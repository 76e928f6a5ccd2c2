/*
 * Holds a block of text with its own font, format, colour and rectangle. It draws the text with
 * GDI+ at a given top and exports it as a slide text box with matching alignment, anchor and font.
 * For paging, CanSplit checks whether a cut at a target height leaves enough lines on both sides.
 * Split then cuts the text, preferring a nearby paragraph break, keeps the first part here and
 * returns the rest as a new range. After Dispose, drawing and export do nothing.
 */
using System;
using System.Drawing;
using RENVATRA;

namespace LANROTOR
{
	public sealed class TextRange : IRange
	{
		internal string text;
		private readonly Font font;
		private readonly StringFormat format;
		private readonly Color fontColor;
		private readonly Brush fontBrush;
		private RectangleF internalBounds;
		private bool isDisposed=false;
		private RangeStyle rangeStyle=RangeStyle.Body;

		protected internal TextRange(string text, Font font, StringFormat format, Color fontColor, RectangleF bounds, RangeStyle rangeStyle)
		{
			// Drops a standalone T between spaces, so "a T b" becomes "a b".
			text=text.Replace(" T ", " ");
			this.text=text;
			// The font and format are copied, so this range owns and disposes its own copies, and
			// Split can hand them to a new range, which copies them again.
			this.font=new Font(font, font.Style);
			this.format=new StringFormat(format);
			this.fontColor=fontColor;
			this.fontBrush=new SolidBrush(fontColor);
			this.internalBounds=bounds;
			this.rangeStyle=rangeStyle;
		}
		public void Dispose()
		{
			this.isDisposed=true;
			if(this.fontBrush!=null) this.fontBrush.Dispose();
			if(this.font!=null) this.font.Dispose();
			if(this.format!=null) this.format.Dispose();
		}
		public float InternalHeight
		{
			get
			{
				return this.internalBounds.Height;
			}
		}
		public void Draw(Graphics graphics, float top)
		{
			if(isDisposed) return;
			try
			{
				// This sets the shared format to top alignment, so a later Export anchors the text
				// box at the top.
				format.LineAlignment=StringAlignment.Near;
				// The layout rectangle runs 100 units below the stored height, so lines that reach
				// past it are still drawn instead of being dropped.
				graphics.DrawString(this.text, this.font, this.fontBrush,
					new RectangleF(this.internalBounds.X, top, this.internalBounds.Width,
					this.internalBounds.Height+100), format);
			}
			catch(Exception e)
			{
				DebugLog.WriteLine("TextRange.Draw: "+e.Message);
			}
		}
		public void Export(ProgressedMethodArgs e, ppSlide ppSlide, float top)
		{
			if(isDisposed) return;
			ppShape ppShape=ppSlide.Shapes.AddTextbox(TextOrientation.Horizontal,
				Slide.ConvertToPPTWidth(this.internalBounds.X), top,
				Slide.ConvertToPPTWidth(this.internalBounds.Width), Slide.ConvertToPPTHeight(this.internalBounds.Height));
			switch(this.format.Alignment)
			{
				case StringAlignment.Near:
					ppShape.TextFrame.TextRange.ParagraphFormat.Alignment=Alignment.Left;
					break;
				case StringAlignment.Center:
					ppShape.TextFrame.TextRange.ParagraphFormat.Alignment=Alignment.Center;
					break;
				case StringAlignment.Far:
					ppShape.TextFrame.TextRange.ParagraphFormat.Alignment=Alignment.Right;
					break;
			}
			switch(this.format.LineAlignment)
			{
				case StringAlignment.Near:
					ppShape.TextFrame.VerticalAnchor=VerticalAnchor.Top;
					break;
				case StringAlignment.Center:
					ppShape.TextFrame.VerticalAnchor=VerticalAnchor.Middle;
					break;
				case StringAlignment.Far:
					ppShape.TextFrame.VerticalAnchor=VerticalAnchor.Bottom;
					break;
			}
			ppShape.TextFrame.TextRange.Text=this.text;
			ppShape.TextFrame.TextRange.Font.Name=this.font.FontFamily.Name;
			// Packs the colour with red in the low byte: pure red gives 255, and pure blue gives
			// 255*65536 = 16711680.
			ppShape.TextFrame.TextRange.Font.Color.RGB=this.fontColor.R+this.fontColor.G*256+this.fontColor.B*65536;
			ppShape.TextFrame.TextRange.Font.Size=this.font.Size;
			ppShape.TextFrame.TextRange.Font.Bold=this.font.Bold;
			ppShape.TextFrame.TextRange.Font.Italic=this.font.Italic;
		}
		public bool CanSplit(Graphics graphics, float targetHeight, float maxHeight)
		{
			if(targetHeight<0) return false;
			int charsFitted, linesFitted;
			// Measures how many characters and lines fit in the range's width at targetHeight. If
			// no whole line fits, nothing would stay on this side.
			graphics.MeasureString(this.text, this.font,
				new SizeF(this.internalBounds.Width, targetHeight), this.format,
				out charsFitted, out linesFitted);
			if(linesFitted==0) return false;

			SizeF sz1;
			int lenFit;
			// Measures the remainder at its natural size, so that lenFit counts its lines.
			string s=this.text.Substring(charsFitted).Trim();
			sz1=graphics.MeasureString(s, this.font, (int)this.internalBounds.Width, format);
			graphics.MeasureString(s, this.font, sz1, format,
				out charsFitted, out lenFit);
			// A range that would fit within maxHeight is split only when at least two lines stay
			// on each side; a taller range may split anywhere.
			if(this.InternalHeight<maxHeight)
			{
				if(lenFit<2) return false;
				if(linesFitted<2) return false;
			}

			return true;
		}
		public IRange Split(Graphics graphics, float targetHeight, float maxHeight)
		{
			int charsFitted, linesFitted;
			// This is the same fit measurement as in CanSplit. Its height is the fallback when no
			// paragraph break is used.
			SizeF sz=graphics.MeasureString(this.text, this.font,
				new SizeF(this.internalBounds.Width, targetHeight), this.format,
				out charsFitted, out linesFitted);
			float newTargetHeight=sz.Height;

			#region Get lines without paragraphs
			// Searches forward from the fitting point for the first non-whitespace character that
			// follows two or more newlines, the start of the next paragraph. A non-whitespace
			// character after fewer newlines resets the count, but other whitespace does not. A
			// value of 0 means not found, which is a safe marker because any match has two
			// newlines before it.
			int skipped=0;
			int breakPosLater=0;
			for(int i=charsFitted; i<this.text.Length; i++)
			{
				if(this.text[i]=='\n')
				{
					skipped++;
				}
				else if(!Char.IsWhiteSpace(text[i]))
				{
					if(skipped>=2)
					{
						breakPosLater=i;
						break;
					}
					else
					{
						skipped=0;
					}
				}
			}

			int breakPosEarlier=0;
			skipped=0;
			// Mirrors the search backwards and keeps the index just past the previous paragraph's
			// last character. For example, with text A\n\nB and charsFitted 3, the newlines at 2
			// and 1 are counted, then A at 0 gives breakPosEarlier 1. This range then keeps A and
			// the new range gets B.
			for(int i=charsFitted-1; i>=0; i--)
			{
				if(this.text[i]=='\n')
				{
					skipped++;
				}
				else if(!Char.IsWhiteSpace(text[i]))
				{
					if(skipped>=2)
					{
						breakPosEarlier=i+1;
						break;
					}
					else
					{
						skipped=0;
					}
				}
			}

			// A break is allowed only if its height differs from targetHeight by no more than the
			// room left up to maxHeight.
			float maxOverHang=maxHeight-targetHeight;
			#endregion

			#region Apply different modes
			string origText, earlierText="", laterText="";
			origText=this.text;
			float earlierHeight=float.NaN, laterHeight=float.NaN;
			float earlierOverHang=float.PositiveInfinity, laterOverHang=float.PositiveInfinity;
			if(breakPosEarlier!=0)
			{
				earlierText=this.text.Substring(0, breakPosEarlier);
				SizeF earlyMeasured=graphics.MeasureString(earlierText, this.font,
					(int)this.internalBounds.Width, this.format);
				earlierHeight=earlyMeasured.Height;
				earlierOverHang=Math.Abs(earlierHeight-targetHeight);
				if(earlierOverHang>maxOverHang)
				{
					breakPosEarlier=0;
				}
			}
			if(breakPosLater!=0)
			{
				laterText=this.text.Substring(0, breakPosLater);
				SizeF laterMeasured=graphics.MeasureString(laterText, this.font,
					(int)this.internalBounds.Width, this.format);
				laterHeight=laterMeasured.Height;
				laterOverHang=Math.Abs(laterHeight-targetHeight);
				if(laterOverHang>maxOverHang)
				{
					breakPosLater=0;
				}
			}
			// When both breaks are allowed, the smaller deviation wins, with the later break taken
			// on a tie. When neither is allowed, the cut falls at the plain fitting point.
			if(breakPosEarlier!=0 && breakPosLater!=0)
			{
				if(earlierOverHang<laterOverHang)
				{
					charsFitted=breakPosEarlier;
					origText=earlierText;
					newTargetHeight=earlierHeight;
				}
				else
				{
					charsFitted=breakPosLater;
					origText=laterText;
					newTargetHeight=laterHeight;
				}
			}
			else if(breakPosEarlier!=0)
			{
				charsFitted=breakPosEarlier;
				origText=earlierText;
				newTargetHeight=earlierHeight;
			}
			else if(breakPosLater!=0)
			{
				charsFitted=breakPosLater;
				origText=laterText;
				newTargetHeight=laterHeight;
			}
			else
			{
				origText=this.text.Substring(0, charsFitted);
			}
			#endregion

			// Leading and trailing whitespace, including the blank lines, is trimmed from the
			// remainder before it is measured.
			string newText=this.text.Substring(charsFitted).Trim();
			SizeF newSize=graphics.MeasureString(newText, this.font, (int)this.internalBounds.Width, format);
			// This range now holds only the first part, and its height shrinks to match. The
			// returned range starts with this range's left, top and width.
			this.text=origText;
			this.internalBounds.Height=newTargetHeight;
			// The remainder always gets the Body style, whatever this range's own style is.
			return new TextRange(newText, this.font, this.format, this.fontColor,
				new RectangleF(this.internalBounds.Left, this.internalBounds.Top, this.internalBounds.Width, newSize.Height),
				RangeStyle.Body);
		}
		public bool CanScale(Graphics graphics, float targetHeight, float maxHeight)
		{
			return false;
		}
		public void Scale(Graphics graphics, float targetHeight, float maxHeight)
		{
			throw new NotSupportedException();
		}

		public RangeStyle RangeStyle
		{
			get
			{
				return rangeStyle;
			}
		}
		public bool IsDisposed
		{
			get
			{
				return isDisposed;
			}
		}
	}
}
