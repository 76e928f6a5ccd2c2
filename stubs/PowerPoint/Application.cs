// Stands in for PowerPoint, the host program that LANROTOR.PowerPoint.cs and PowerPoint.cs drive
// late-bound through the ProgID "PowerPoint.Application" (found by stubs/Com/ComRegistry.cs). A plain
// stand-in: it keeps the presentations it is given in memory (slides, shapes, text, pictures, tables,
// backgrounds), answers the members those wrappers invoke with the types they unbox (float, int, bool,
// string; the host's enums as their int values; -1 for true where the host answers a tri-state), and
// shows the presentations in a plain window (Window.cs) when it is made visible. As the host does, it
// runs once however often it is created: every Application object is the one running program.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PowerPoint
{
	[ProgId("PowerPoint.Application")]
	public sealed class Application
	{
		private static readonly Presentations presentations = new Presentations();
		private static Window window;

		public Presentations Presentations
		{
			get { return presentations; }
		}

		public object Visible
		{
			get { return window != null && !window.IsDisposed && window.Visible ? -1 : 0; }
			set
			{
				if (Convert.ToBoolean(value))
					GetWindow().ShowPresentations();
				else if (window != null && !window.IsDisposed)
					window.Hide();
			}
		}

		public void Activate()
		{
			GetWindow().ShowPresentations();
			window.Activate();
		}

		/// <summary>
		/// Ends the program: its presentations close and its window goes.
		/// </summary>
		public void Quit()
		{
			presentations.list.Clear();
			if (window != null && !window.IsDisposed)
				window.Dispose();
			window = null;
		}

		public int HWND
		{
			get { return GetWindow().Handle.ToInt32(); }
		}

		/// <summary>
		/// The stand-in's own version (that of the program it is built into).
		/// </summary>
		public string Version
		{
			get { return typeof(Application).Assembly.GetName().Version.ToString(2); }
		}

		private static Window GetWindow()
		{
			if (window == null || window.IsDisposed)
				window = new Window(presentations);
			return window;
		}
	}

	public sealed class Presentations
	{
		internal readonly List<Presentation> list = new List<Presentation>();

		/// <summary>
		/// A new, empty presentation (withWindow: whether it shows when the program is visible;
		/// this stand-in shows every presentation).
		/// </summary>
		public Presentation Add(bool withWindow)
		{
			Presentation presentation = new Presentation(this);
			this.list.Add(presentation);
			return presentation;
		}

		public int Count
		{
			get { return this.list.Count; }
		}

		public Presentation Item(int index)
		{
			return Items.Get(this.list, index);
		}
	}

	public sealed class Presentation
	{
		private readonly Presentations owner;
		private readonly Slides slides;
		private readonly PageSetup pageSetup = new PageSetup();
		private readonly Master slideMaster;

		internal Presentation(Presentations owner)
		{
			this.owner = owner;
			this.slides = new Slides(this);
			this.slideMaster = new Master(this);
		}

		public Slides Slides
		{
			get { return this.slides; }
		}

		public PageSetup PageSetup
		{
			get { return this.pageSetup; }
		}

		public Master SlideMaster
		{
			get { return this.slideMaster; }
		}

		/// <summary>
		/// Closes the presentation without saving it.
		/// </summary>
		public void Close()
		{
			this.owner.list.Remove(this);
		}
	}

	/// <summary>
	/// The slides' size in points (the host's default, 10 by 7.5 inches).
	/// </summary>
	public sealed class PageSetup
	{
		private float slideWidth = 720f;
		private float slideHeight = 540f;

		public float SlideWidth
		{
			get { return this.slideWidth; }
			set { this.slideWidth = value; }
		}

		public float SlideHeight
		{
			get { return this.slideHeight; }
			set { this.slideHeight = value; }
		}
	}

	/// <summary>
	/// What every slide shows under its own shapes: the master's shapes and background (a white
	/// one to begin with).
	/// </summary>
	public sealed class Master
	{
		private readonly Presentation presentation;
		private readonly Shapes shapes;
		private readonly ShapeRange background;

		internal Master(Presentation presentation)
		{
			this.presentation = presentation;
			this.shapes = new Shapes(presentation);
			this.background = new ShapeRange(presentation, new List<Shape>(), new FillFormat());
			this.background.Fill.Solid();
			this.background.Fill.ForeColor.RGB = 0xFFFFFF;
		}

		public Shapes Shapes
		{
			get { return this.shapes; }
		}

		public ShapeRange Background
		{
			get { return this.background; }
		}

		public float Width
		{
			get { return this.presentation.PageSetup.SlideWidth; }
		}

		public float Height
		{
			get { return this.presentation.PageSetup.SlideHeight; }
		}
	}

	public sealed class Slides
	{
		private readonly Presentation presentation;
		internal readonly List<Slide> list = new List<Slide>();
		private int made;

		internal Slides(Presentation presentation)
		{
			this.presentation = presentation;
		}

		/// <summary>
		/// A new slide at index (1 for the first), with the layout given (the host's number).
		/// </summary>
		public Slide Add(int index, object layout)
		{
			if (index < 1 || index > this.list.Count + 1)
				throw new ArgumentOutOfRangeException("index");
			Slide slide = new Slide(this, this.presentation, Convert.ToInt32(layout), "Slide" + (++this.made));
			this.list.Insert(index - 1, slide);
			return slide;
		}

		public int Count
		{
			get { return this.list.Count; }
		}

		public Slide Item(int index)
		{
			return Items.Get(this.list, index);
		}
	}

	public sealed class Slide
	{
		private readonly Slides slides;
		private readonly Presentation presentation;
		private readonly Shapes shapes;
		private readonly ShapeRange background;
		private readonly int layout;
		private string name;
		private bool followMasterBackground = true;

		internal Slide(Slides slides, Presentation presentation, int layout, string name)
		{
			this.slides = slides;
			this.presentation = presentation;
			this.layout = layout;
			this.name = name;
			this.shapes = new Shapes(presentation);
			this.background = new ShapeRange(presentation, new List<Shape>(), presentation.SlideMaster.Background.Fill.Copy());
		}

		public Shapes Shapes
		{
			get { return this.shapes; }
		}

		/// <summary>
		/// The slide's own background, drawn while it does not follow the master's.
		/// </summary>
		public ShapeRange Background
		{
			get { return this.background; }
		}

		public Master Master
		{
			get { return this.presentation.SlideMaster; }
		}

		public int Layout
		{
			get { return this.layout; }
		}

		/// <summary>
		/// A name another slide of the presentation has is refused, as the host refuses it.
		/// </summary>
		public string Name
		{
			get { return this.name; }
			set
			{
				foreach (Slide slide in this.slides.list)
					if (slide != this && slide.name == value)
						throw new ArgumentException("A slide named \"" + value + "\" already exists.");
				this.name = value;
			}
		}

		public object FollowMasterBackground
		{
			get { return this.followMasterBackground ? -1 : 0; }
			set { this.followMasterBackground = Convert.ToInt32(value) != 0; }
		}
	}

	/// <summary>
	/// The items of the host's collections are numbered from 1.
	/// </summary>
	internal static class Items
	{
		public static T Get<T>(List<T> list, int index)
		{
			if (index < 1 || index > list.Count)
				throw new ArgumentOutOfRangeException("index", "The index must be from 1 to " + list.Count + ".");
			return list[index - 1];
		}
	}
}
