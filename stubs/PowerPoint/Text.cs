// Stands in for PowerPoint's text (see Application.cs): a shape's text frame, ranges of its text, its
// lines as they wrap at the shape's width (measured in points with the frame's font), the font and
// the paragraphs' alignment.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PowerPoint
{
	public sealed class TextFrame
	{
		private readonly Shape shape;
		internal string text = "";
		internal readonly Font font = new Font();
		internal readonly ParagraphFormat paragraphFormat = new ParagraphFormat();
		private int horizontalAnchor = 1;
		private int verticalAnchor = 1;
		private bool autoSize;

		internal TextFrame(Shape shape)
		{
			this.shape = shape;
		}

		/// <summary>
		/// All the frame's text.
		/// </summary>
		public TextRange TextRange
		{
			get { return new TextRange(this, 0, -1); }
		}

		public object HasText
		{
			get { return this.text.Length > 0 ? -1 : 0; }
		}

		public Shape Parent
		{
			get { return this.shape; }
		}

		/// <summary>
		/// The host's numbers: 1 none, 2 centre across; 1 top, 3 middle, 4 bottom down.
		/// </summary>
		public object HorizontalAnchor
		{
			get { return this.horizontalAnchor; }
			set { this.horizontalAnchor = Convert.ToInt32(value); }
		}

		public object VerticalAnchor
		{
			get { return this.verticalAnchor; }
			set { this.verticalAnchor = Convert.ToInt32(value); }
		}

		/// <summary>
		/// Whether the shape is as high as its text.
		/// </summary>
		public bool AutoSize
		{
			get { return this.autoSize; }
			set { this.autoSize = value; }
		}
	}

	/// <summary>
	/// Part of a frame's text: from start, length characters (-1: to the end, however long).
	/// </summary>
	public sealed class TextRange
	{
		private readonly TextFrame frame;
		private readonly int start;
		private int length;

		internal TextRange(TextFrame frame, int start, int length)
		{
			this.frame = frame;
			this.start = start;
			this.length = length;
		}

		private int Length
		{
			get { return this.length < 0 ? this.frame.text.Length - this.start : this.length; }
		}

		/// <summary>
		/// The frame's font and paragraphs: the stand-in keeps one of each for all its text.
		/// </summary>
		public Font Font
		{
			get { return this.frame.font; }
		}

		public ParagraphFormat ParagraphFormat
		{
			get { return this.frame.paragraphFormat; }
		}

		public string Text
		{
			get { return this.frame.text.Substring(this.start, this.Length); }
			set
			{
				string text = this.frame.text;
				this.frame.text = text.Substring(0, this.start) + value + text.Substring(this.start + this.Length);
				if (this.length >= 0)
					this.length = value.Length;
			}
		}

		/// <summary>
		/// Puts text after the range's and gives the range of the text put.
		/// </summary>
		public TextRange InsertAfter(string newText)
		{
			int end = this.start + this.Length;
			this.frame.text = this.frame.text.Insert(end, newText);
			return new TextRange(this.frame, end, newText.Length);
		}

		public TextFrame Parent
		{
			get { return this.frame; }
		}

		/// <summary>
		/// The size of the range's text as it wraps in its shape; setting it sizes the shape.
		/// </summary>
		public float BoundWidth
		{
			get { return this.Measure(this.frame.Parent.Width).Width; }
			set { this.frame.Parent.Width = value; }
		}

		public float BoundHeight
		{
			get { return this.Measure(this.frame.Parent.Width).Height; }
			set { this.frame.Parent.Height = value; }
		}

		/// <summary>
		/// The lines of the range.
		/// </summary>
		public int Count
		{
			get { return this.GetLines().Count; }
		}

		/// <summary>
		/// From the line start (1 for the first), length lines of the range; all of them when
		/// neither is given.
		/// </summary>
		public TextRange Lines([Optional] object start, [Optional] object length)
		{
			List<int[]> lines = this.GetLines();
			int first = start == null || start is Missing ? 1 : Convert.ToInt32(start);
			int count = length == null || length is Missing ? lines.Count - first + 1 : Convert.ToInt32(length);
			if (first < 1 || first > lines.Count || count < 1)
				return new TextRange(this.frame, this.start + this.Length, 0);
			int last = Math.Min(lines.Count, first + count - 1);
			int from = lines[first - 1][0];
			return new TextRange(this.frame, from, lines[last - 1][0] + lines[last - 1][1] - from);
		}

		/// <summary>
		/// Where each line of the range starts in the frame's text, and how long it is: a paragraph
		/// (ended by a line break) wraps at the shape's width.
		/// </summary>
		private List<int[]> GetLines()
		{
			List<int[]> lines = new List<int[]>();
			string text = this.Text;
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (System.Drawing.Font font = this.frame.font.ToFont())
			using (StringFormat format = new StringFormat(StringFormatFlags.LineLimit))
			{
				graphics.PageUnit = GraphicsUnit.Point;
				SizeF oneLine = new SizeF(Math.Max(1f, this.frame.Parent.Width), font.GetHeight(graphics) * 1.5f);
				int position = 0;
				while (position <= text.Length)
				{
					int end = text.IndexOfAny(new char[] { '\r', '\n' }, position);
					if (end < 0)
						end = text.Length;
					do
					{
						int chars = end - position, filled;
						if (chars > 0)
							graphics.MeasureString(text.Substring(position, chars), font, oneLine, format, out chars, out filled);
						chars = Math.Max(chars, Math.Min(1, end - position));
						lines.Add(new int[] { this.start + position, chars });
						position += chars;
					}
					while (position < end);
					if (end == text.Length)
						break;
					position = end + (text[end] == '\r' && end + 1 < text.Length && text[end + 1] == '\n' ? 2 : 1);
				}
			}
			return lines;
		}

		/// <summary>
		/// The size in points of the range's text wrapped at width.
		/// </summary>
		internal SizeF Measure(float width)
		{
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (System.Drawing.Font font = this.frame.font.ToFont())
			{
				graphics.PageUnit = GraphicsUnit.Point;
				return graphics.MeasureString(this.Text, font, new SizeF(width, float.MaxValue));
			}
		}
	}

	/// <summary>
	/// Text's font (the host's default for a text box to begin with).
	/// </summary>
	public sealed class Font
	{
		private string name = "Arial";
		private readonly ColorFormat color = new ColorFormat();
		private float size = 18f;
		private bool bold;
		private bool italic;

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public ColorFormat Color
		{
			get { return this.color; }
		}

		public float Size
		{
			get { return this.size; }
			set { this.size = value; }
		}

		public bool Bold
		{
			get { return this.bold; }
			set { this.bold = value; }
		}

		public bool Italic
		{
			get { return this.italic; }
			set { this.italic = value; }
		}

		internal System.Drawing.Font ToFont()
		{
			FontStyle style = (this.bold ? FontStyle.Bold : FontStyle.Regular) | (this.italic ? FontStyle.Italic : FontStyle.Regular);
			return new System.Drawing.Font(this.name, this.size, style, GraphicsUnit.Point);
		}
	}

	/// <summary>
	/// Alignment: the host's number (1 left, 2 centre, 3 right).
	/// </summary>
	public sealed class ParagraphFormat
	{
		private int alignment = 1;

		public object Alignment
		{
			get { return this.alignment; }
			set { this.alignment = Convert.ToInt32(value); }
		}
	}
}
