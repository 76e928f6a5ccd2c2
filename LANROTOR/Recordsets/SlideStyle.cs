// Owner: presentation
using System;
using System.Drawing;
using RENVATRA;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// The style of one kind of a slide's text (SlideStyleName): its font, colour, alignment and
	/// letter case.
	/// </summary>
	public sealed class SlideStyle : ISlideStyle
	{
		private string fontFamily = "Arial";
		private float fontSize = 32f;
		private FontStyle fontStyle = FontStyle.Regular;
		private Color color = Color.White;
		private ContentAlignment align = ContentAlignment.TopLeft;
		private LetterCase letterCase = LetterCase.Normal;
		private Font font;
		private float tagWidth;

		public string FontFamily
		{
			get { return this.fontFamily; }
			set { this.fontFamily = value; this.ClearCache(); }
		}

		public float FontSize
		{
			get { return this.fontSize; }
			set { this.fontSize = value; this.ClearCache(); }
		}

		public FontStyle FontStyle
		{
			get { return this.fontStyle; }
			set { this.fontStyle = value; this.ClearCache(); }
		}

		public Color Color
		{
			get { return this.color; }
			set { this.color = value; }
		}

		public ContentAlignment Align
		{
			get { return this.align; }
			set { this.align = value; }
		}

		public LetterCase LetterCase
		{
			get { return this.letterCase; }
			set { this.letterCase = value; }
		}

		/// <summary>
		/// The width of "000" in the style's font, in inches (as ServiceElementSlideStyle measures
		/// it).
		/// </summary>
		public float TagWidth
		{
			get
			{
				this.GetFont();
				return this.tagWidth;
			}
		}

		/// <summary>
		/// The style's font, made once and kept until the family, size or style changes.
		/// </summary>
		public Font GetFont()
		{
			if (this.font == null)
			{
				this.font = new Font(this.fontFamily, this.fontSize, this.fontStyle);
				this.tagWidth = (float)Utilities.MeasureText("000", this.font, GraphicsUnit.Inch).Width;
			}
			return this.font;
		}

		private void ClearCache()
		{
			if (this.font != null)
			{
				this.font.Dispose();
				this.font = null;
			}
		}

		public SlideStyle Clone()
		{
			SlideStyle style = new SlideStyle();
			style.fontFamily = this.fontFamily;
			style.fontSize = this.fontSize;
			style.fontStyle = this.fontStyle;
			style.color = this.color;
			style.align = this.align;
			style.letterCase = this.letterCase;
			return style;
		}
	}

	/// <summary>
	/// The styles of a slide template, one for each SlideStyleName.
	/// </summary>
	public sealed class SlideStyleCollection
	{
		/// <summary>
		/// How many styles a template has: one for each SlideStyleName value.
		/// </summary>
		public const int Count = 3;

		private readonly SlideStyle[] styles = new SlideStyle[Count];

		/// <summary>
		/// The template whose "styles" field this is: a style assigned here marks it changed.
		/// </summary>
		internal SlideTemplate owner;

		public SlideStyleCollection()
		{
			for (int i = 0; i < Count; i++)
				this.styles[i] = new SlideStyle();
		}

		public SlideStyle this[int index]
		{
			get { return this.styles[index]; }
			set
			{
				this.styles[index] = value;
				if (this.owner != null)
					this.owner.MarkChanged("styles");
			}
		}

		public SlideStyle this[SlideStyleName name]
		{
			get { return this[(int)name]; }
			set { this[(int)name] = value; }
		}
	}
}
