// Stands in for PowerPoint's shapes (see Application.cs): text boxes, text effects, pictures (kept with
// the presentation, as when saved with the document), tables and groups, their places in points, the
// ranges of them, and fills.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PowerPoint
{
	public enum ShapeKind
	{
		TextBox,
		TextEffect,
		Picture,
		Table,
		Group
	}

	public sealed class Shapes
	{
		private readonly Presentation presentation;
		internal readonly List<Shape> list = new List<Shape>();

		internal Shapes(Presentation presentation)
		{
			this.presentation = presentation;
		}

		private Shape Add(Shape shape)
		{
			shape.owner = this;
			this.list.Add(shape);
			return shape;
		}

		/// <summary>
		/// An empty text box (orientation: the host's number for the text's direction).
		/// </summary>
		public Shape AddTextbox(object orientation, float left, float top, float width, float height)
		{
			Shape shape = new Shape(ShapeKind.TextBox, left, top, width, height);
			shape.textFrame = new TextFrame(shape);
			return this.Add(shape);
		}

		/// <summary>
		/// Text drawn as an effect (effect: the host's number of the preset), as big as the text.
		/// </summary>
		public Shape AddTextEffect(object effect, string text, string fontName, float fontSize, object fontBold, object fontItalic, float left, float top)
		{
			Shape shape = new Shape(ShapeKind.TextEffect, left, top, 0, 0);
			shape.effect = Convert.ToInt32(effect);
			shape.textFrame = new TextFrame(shape);
			Font font = shape.textFrame.TextRange.Font;
			font.Name = fontName;
			font.Size = fontSize;
			font.Bold = Convert.ToBoolean(fontBold);
			font.Italic = Convert.ToBoolean(fontItalic);
			shape.textFrame.TextRange.Text = text;
			SizeF size = shape.textFrame.TextRange.Measure(float.MaxValue);
			shape.Width = size.Width;
			shape.Height = size.Height;
			return this.Add(shape);
		}

		/// <summary>
		/// The picture of the file at path, kept with the presentation unless only linked.
		/// </summary>
		public Shape AddPicture(string fileName, object linkToFile, object saveWithDocument, float left, float top, float width, float height)
		{
			Shape shape = new Shape(ShapeKind.Picture, left, top, width, height);
			shape.PicturePath = fileName;
			shape.Picture = Convert.ToBoolean(saveWithDocument) ? File.ReadAllBytes(fileName) : null;
			return this.Add(shape);
		}

		public Shape AddTable(int numRows, int numColumns, float left, float top, float width, float height)
		{
			Shape shape = new Shape(ShapeKind.Table, left, top, width, height);
			shape.table = new Table(numRows, numColumns, width, height);
			return this.Add(shape);
		}

		public int Count
		{
			get { return this.list.Count; }
		}

		public Shape Item(int index)
		{
			return Items.Get(this.list, index);
		}

		/// <summary>
		/// The shapes at the indexes given (an index or an array of them), all of them when none is
		/// given.
		/// </summary>
		public ShapeRange Range([Optional] object index)
		{
			List<Shape> shapes = new List<Shape>();
			if (index == null || index is Missing)
				shapes.AddRange(this.list);
			else if (index is Array)
				foreach (object i in (Array)index)
					shapes.Add(this.Item(Convert.ToInt32(i)));
			else
				shapes.Add(this.Item(Convert.ToInt32(index)));
			return new ShapeRange(this.presentation, shapes, null);
		}

		internal float SlideWidth
		{
			get { return this.presentation.PageSetup.SlideWidth; }
		}

		internal float SlideHeight
		{
			get { return this.presentation.PageSetup.SlideHeight; }
		}
	}

	public sealed class Shape
	{
		private readonly ShapeKind kind;
		internal Shapes owner;
		internal TextFrame textFrame;
		internal Table table;
		internal int effect;
		private readonly FillFormat fill = new FillFormat();
		internal readonly List<Shape> groupItems = new List<Shape>();
		private float left, top, width, height;

		internal Shape(ShapeKind kind, float left, float top, float width, float height)
		{
			this.kind = kind;
			this.left = left;
			this.top = top;
			this.width = width;
			this.height = height;
		}

		public ShapeKind Kind
		{
			get { return this.kind; }
		}

		/// <summary>
		/// A picture's file, and its bytes when kept with the presentation.
		/// </summary>
		public string PicturePath;
		public byte[] Picture;

		public object HasTextFrame
		{
			get { return this.textFrame != null ? -1 : 0; }
		}

		public TextFrame TextFrame
		{
			get { return this.textFrame; }
		}

		public object HasTable
		{
			get { return this.table != null ? -1 : 0; }
		}

		public Table Table
		{
			get { return this.table; }
		}

		public FillFormat Fill
		{
			get { return this.fill; }
		}

		/// <summary>
		/// The shapes a group holds.
		/// </summary>
		public Shape[] GroupItems
		{
			get { return this.groupItems.ToArray(); }
		}

		/// <summary>
		/// Moving a group moves the shapes it holds.
		/// </summary>
		public float Left
		{
			get { return this.left; }
			set
			{
				foreach (Shape shape in this.groupItems)
					shape.Left += value - this.left;
				this.left = value;
			}
		}

		public float Top
		{
			get { return this.top; }
			set
			{
				foreach (Shape shape in this.groupItems)
					shape.Top += value - this.top;
				this.top = value;
			}
		}

		public float Width
		{
			get { return this.width; }
			set { this.width = value; }
		}

		/// <summary>
		/// A text box that sizes itself to its text is as high as its text.
		/// </summary>
		public float Height
		{
			get { return this.textFrame != null && this.textFrame.AutoSize ? this.textFrame.TextRange.BoundHeight : this.height; }
			set { this.height = value; }
		}
	}

	public sealed class ShapeRange
	{
		private readonly Presentation presentation;
		private readonly List<Shape> shapes;
		private readonly FillFormat fill;

		/// <summary>
		/// fill: the range's own fill (a slide's background), else that of its first shape.
		/// </summary>
		internal ShapeRange(Presentation presentation, List<Shape> shapes, FillFormat fill)
		{
			this.presentation = presentation;
			this.shapes = shapes;
			this.fill = fill;
		}

		/// <summary>
		/// Spreads the shapes evenly across (distribute 0) or down (1) the slide, or, when not
		/// relativeTo the slide, between the outermost of them.
		/// </summary>
		public void Distribute(object distribute, object relativeTo)
		{
			if (this.shapes.Count < 2)
				return;
			bool across = Convert.ToInt32(distribute) == 0;
			List<Shape> sorted = new List<Shape>(this.shapes);
			sorted.Sort(delegate(Shape a, Shape b) { return across ? a.Left.CompareTo(b.Left) : a.Top.CompareTo(b.Top); });
			float start = across ? sorted[0].Left : sorted[0].Top;
			Shape last = sorted[sorted.Count - 1];
			float end = across ? last.Left + last.Width : last.Top + last.Height;
			if (Convert.ToInt32(relativeTo) != 0)
			{
				start = 0;
				end = across ? this.presentation.PageSetup.SlideWidth : this.presentation.PageSetup.SlideHeight;
			}
			float sizes = 0;
			foreach (Shape shape in sorted)
				sizes += across ? shape.Width : shape.Height;
			float gap = (end - start - sizes) / (sorted.Count - 1);
			foreach (Shape shape in sorted)
			{
				if (across)
					shape.Left = start;
				else
					shape.Top = start;
				start += (across ? shape.Width : shape.Height) + gap;
			}
		}

		/// <summary>
		/// One shape, in their place among their slide's shapes, that holds the range's shapes.
		/// </summary>
		public Shape Group()
		{
			Shapes owner = this.shapes[0].owner;
			RectangleF bounds = this.Bounds;
			Shape group = new Shape(ShapeKind.Group, bounds.Left, bounds.Top, bounds.Width, bounds.Height);
			group.owner = owner;
			owner.list.Insert(owner.list.IndexOf(this.shapes[0]), group);
			foreach (Shape shape in this.shapes)
			{
				owner.list.Remove(shape);
				group.groupItems.Add(shape);
			}
			return group;
		}

		public FillFormat Fill
		{
			get { return this.fill != null ? this.fill : this.shapes[0].Fill; }
		}

		public int Count
		{
			get { return this.shapes.Count; }
		}

		public Shape Item(int index)
		{
			return Items.Get(this.shapes, index);
		}

		private RectangleF Bounds
		{
			get
			{
				RectangleF bounds = RectangleF.Empty;
				foreach (Shape shape in this.shapes)
				{
					RectangleF rectangle = new RectangleF(shape.Left, shape.Top, shape.Width, shape.Height);
					bounds = bounds.IsEmpty ? rectangle : RectangleF.Union(bounds, rectangle);
				}
				return bounds;
			}
		}

		/// <summary>
		/// The range's place is that of its shapes together: setting it moves (or stretches) them
		/// all.
		/// </summary>
		public float Left
		{
			get { return this.Bounds.Left; }
			set { this.Move(value - this.Left, 0, 1, 1); }
		}

		public float Top
		{
			get { return this.Bounds.Top; }
			set { this.Move(0, value - this.Top, 1, 1); }
		}

		public float Width
		{
			get { return this.Bounds.Width; }
			set { this.Move(0, 0, value / this.Width, 1); }
		}

		public float Height
		{
			get { return this.Bounds.Height; }
			set { this.Move(0, 0, 1, value / this.Height); }
		}

		private void Move(float dx, float dy, float scaleX, float scaleY)
		{
			RectangleF bounds = this.Bounds;
			foreach (Shape shape in this.shapes)
			{
				shape.Left = bounds.Left + (shape.Left - bounds.Left) * scaleX + dx;
				shape.Top = bounds.Top + (shape.Top - bounds.Top) * scaleY + dy;
				shape.Width *= scaleX;
				shape.Height *= scaleY;
			}
		}
	}

	/// <summary>
	/// How a shape or a background is filled: Type is the host's number (1 solid, 3 gradient, 4
	/// textured, 5 background, 6 picture); a texture or picture is kept as its file's bytes.
	/// </summary>
	public sealed class FillFormat
	{
		private int type = 5;
		private readonly ColorFormat foreColor = new ColorFormat();
		private readonly ColorFormat backColor = new ColorFormat();
		private float transparency;
		public byte[] Image;
		public int GradientStyle;
		public float GradientVariant;
		public float GradientDegree;

		internal FillFormat Copy()
		{
			FillFormat fill = new FillFormat();
			fill.type = this.type;
			fill.foreColor.RGB = this.foreColor.RGB;
			fill.backColor.RGB = this.backColor.RGB;
			fill.transparency = this.transparency;
			fill.Image = this.Image;
			return fill;
		}

		public object Type
		{
			get { return this.type; }
		}

		public ColorFormat ForeColor
		{
			get { return this.foreColor; }
		}

		public ColorFormat BackColor
		{
			get { return this.backColor; }
		}

		public void Solid()
		{
			this.type = 1;
		}

		public void UserPicture(string pictureFile)
		{
			this.Image = File.ReadAllBytes(pictureFile);
			this.type = 6;
		}

		public void UserTextured(string textureFile)
		{
			this.Image = File.ReadAllBytes(textureFile);
			this.type = 4;
		}

		public float Transparency
		{
			get { return this.transparency; }
			set { this.transparency = value; }
		}

		/// <summary>
		/// A gradient of the fore colour (style: the host's number of its direction).
		/// </summary>
		public void OneColorGradient(object style, float variant, float degree)
		{
			this.GradientStyle = Convert.ToInt32(style);
			this.GradientVariant = variant;
			this.GradientDegree = degree;
			this.type = 3;
		}
	}

	/// <summary>
	/// A colour as the host keeps it: red in the low byte, then green, then blue.
	/// </summary>
	public sealed class ColorFormat
	{
		private int rgb;

		public int RGB
		{
			get { return this.rgb; }
			set { this.rgb = value; }
		}

		internal Color ToColor()
		{
			return Color.FromArgb(this.rgb & 0xFF, (this.rgb >> 8) & 0xFF, (this.rgb >> 16) & 0xFF);
		}
	}
}
