/*
 * Pairs a tag text range with a content text range, drawing and exporting both at the same top so
 * the tag sits beside the start of the content. Only the content sets the height and can be split.
 * The returned remainder carries no tag, which stays with this range. Scaling is not supported.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RENVATRA;

namespace LANROTOR
{
	public sealed class TableRange : IRange
	{
		private TextRange tagRange;
		private TextRange contentRange;

		protected internal TableRange(TextRange tagRange, TextRange contentRange)
		{
			this.tagRange=tagRange;
			this.contentRange=contentRange;
		}
		public void Dispose()
		{
			if(this.tagRange!=null) this.tagRange.Dispose();
			if(this.contentRange!=null) this.contentRange.Dispose();
		}
		public float InternalHeight
		{
			get
			{
				return this.contentRange.InternalHeight;
			}
		}
		public void Draw(Graphics graphics, float top)
		{
			this.tagRange.Draw(graphics, top);
			this.contentRange.Draw(graphics, top);
		}
		public void Export(ProgressedMethodArgs e, ppSlide ppSlide, float top)
		{
			this.tagRange.Export(e, ppSlide, top);
			this.contentRange.Export(e, ppSlide, top);
		}
		public bool CanSplit(Graphics graphics, float targetHeight, float maxHeight)
		{
			return this.contentRange.CanSplit(graphics, targetHeight, maxHeight);
		}
		public IRange Split(Graphics graphics, float targetHeight, float maxHeight)
		{
			// The content's Split shortens the content held here in place and returns only its
			// remainder as a plain text range.
			return this.contentRange.Split(graphics, targetHeight, maxHeight);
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
				return RangeStyle.Body;
			}
		}
	}
}
