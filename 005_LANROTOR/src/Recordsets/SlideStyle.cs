// Owner: presentation
using System;
using System.Drawing;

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

		public string FontFamily
		{
			get { return this.fontFamily; }
			set { this.fontFamily = value; }
		}

		public float FontSize
		{
			get { return this.fontSize; }
			set { this.fontSize = value; }
		}

		public FontStyle FontStyle
		{
			get { return this.fontStyle; }
			set { this.fontStyle = value; }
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

		public float TagWidth
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		public Font GetFont()
		{
			throw new NotImplementedException("skeleton");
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

		public SlideStyleCollection()
		{
			for (int i = 0; i < Count; i++)
				this.styles[i] = new SlideStyle();
		}

		public SlideStyle this[int index]
		{
			get { return this.styles[index]; }
			set { this.styles[index] = value; }
		}

		public SlideStyle this[SlideStyleName name]
		{
			get { return this.styles[(int)name]; }
			set { this.styles[(int)name] = value; }
		}
	}
}
