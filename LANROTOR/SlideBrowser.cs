using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// UserControl for displaying slides
	/// </summary>
	public sealed class SlideBrowser : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel panelSlideView;
		private SlideView slideView;
		private System.ComponentModel.Container components;

		private SlideCollection slides;
		private int iCurrentSlide;
		private Recordsets.ServiceElement element;
		private Recordsets.SlideTemplate template;

		/// <summary>
		/// Constructs a new instance of a SlideBrowser
		/// </summary>
		public SlideBrowser()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			panelSlideView = new System.Windows.Forms.Panel();
			slideView = new SlideView();
			panelSlideView.SuspendLayout();
			SuspendLayout();
			// 
			// panelSlideView
			// 
			panelSlideView.Controls.Add(slideView);
			panelSlideView.Dock = System.Windows.Forms.DockStyle.Fill;
			panelSlideView.Location = new System.Drawing.Point(0, 0);
			panelSlideView.Name = "panelSlideView";
			panelSlideView.Size = new System.Drawing.Size(378, 254);
			panelSlideView.TabIndex = 13;
			// 
			// slideView
			// 
			slideView.BackColor = System.Drawing.Color.White;
			slideView.Dock = System.Windows.Forms.DockStyle.Fill;
			slideView.Location = new System.Drawing.Point(0, 0);
			slideView.Name = "slideView";
			slideView.Size = new System.Drawing.Size(378, 254);
			slideView.Slide = null;
			slideView.TabIndex = 0;
			// 
			// SlideBrowser
			// 
			BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			Controls.Add(panelSlideView);
			Name = "SlideBrowser";
			Size = new System.Drawing.Size(378, 254);
			panelSlideView.ResumeLayout(false);
			ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Overriden so that we can make sure any slides get cleaned up properly
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Event fired when the current slide has changed
		/// </summary>
		[field:NonSerializedAttribute]
		public event EventHandler SlideIndexChanged;

		/// <summary>Handles the SlideIndexChanged event</summary>
		/// <param name="e">Event arguments for the event</param>
		protected void OnSlideIndexChanged(EventArgs e)
		{
			if (SlideIndexChanged != null)
				SlideIndexChanged(this, e);
		}

		/// <summary>
		/// Represents the collection of Slides to display in this SlideBrowser
		/// </summary>
		[Browsable(false), ReadOnly(true)]
		public SlideCollection Slides
		{
			get { return slides; }
			set 
			{
				if (slides != value)
				{
					if (slides != null)
						slides.Disposed -= new EventHandler(slides_Disposed);

					slides = value;

					if (slides != null)
						slides.Disposed += new EventHandler(slides_Disposed);

					iCurrentSlide = (-1);
					// Resetting to -1 first makes the SlideIndex setter see a change even when the
					// new index equals the old one. ShowLast applies to a single assignment only
					// and is then cleared. An empty or null collection selects nothing and clears
					// the view.
					SlideIndex = (showLast && slides != null) ? slides.Count - 1 : 0;
					showLast = false;
				}
			}
		}

		/// <summary>
		/// Returns the number of slides we are displaying
		/// </summary>
		[Browsable(false), ReadOnly(true)]
		public int Count
		{
			get
			{
				if (slides == null)
					return 0;
				return slides.Count;
			}
		}

		/// <summary>
		/// Represents the current slide displayed
		/// </summary>
		[Browsable(false), ReadOnly(true)]
		public int SlideIndex
		{
			get { return iCurrentSlide; }
			set 
			{
				if (iCurrentSlide != value)
				{
					// An index outside 0..Count-1 clears the view but keeps the old index and
					// raises no event.
					if (value >= 0 && value < Count)
					{
						iCurrentSlide = value;
						slideView.Slide = slides[iCurrentSlide];

						OnSlideIndexChanged(EventArgs.Empty );
					}
					else
					{
						slideView.Slide = null;
					}
				}
			}
		}

		private bool showLast = false;
		internal bool ShowLast
		{
			get { return showLast; }
			set { showLast = value; }
		}
		
		/// <summary>
		/// When the collection is disposed, it is detached through the Slides setter, which unhooks
		/// this handler and clears the view.
		/// </summary>
		private void slides_Disposed(object sender, System.EventArgs e)
		{
			Slides = null;
		}
	}
}
