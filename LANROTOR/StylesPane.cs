/*
 * Shows one sample string per style of a style collection and lets the user pick a style by
 * clicking it. Each sample is drawn with its style's font, colour, case, prefix and suffix,
 * alignment, indent and spacing. RecalcBounds measures the six samples, stacks their boxes into a
 * fixed layout and sizes the control to fit. OnPaint draws from those boxes, and the mouse
 * handlers hit-test them to track the hovered and selected index and raise SelectedStyleChanged.
 * Setting Styles, a style change in the collection, or setting either line-count property reruns
 * the layout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RENVATRA;

namespace LANROTOR
{
	public delegate void SelectedStyleChangedHandler();

	/// <summary>
	/// A <see cref="UserControl"/> that shows a preview of the styles in a <see cref="StyleCollection"/>.
	/// </summary>
	public sealed class StylesPane : UserControl
	{
		/// <summary>
		/// This is the number of samples. The collection must hold at least this many styles,
		/// because indices 0 to 5 are read directly.
		/// </summary>
		private const int nofStyles=6;
		private System.ComponentModel.Container components=null;
		private StyleCollection styles=null;
		private SelectedStyleChangedHandler selectedStyleChangedHandlers=null;
		/// <summary>
		/// These are the style indices of the hovered and selected boxes; -1 means none.
		/// </summary>
		private int mouseOver=-1, selected=-1;
		/// <summary>
		/// RecalcBounds fills both arrays: dimensions holds each measured sample size plus its
		/// spacing, and bounds holds each placed box used for painting and hit-testing.
		/// </summary>
		private SizeF[] dimensions=new SizeF[nofStyles];
		private RectangleF[] bounds=new RectangleF[nofStyles];
		/// <summary>
		/// The sample at index i is drawn in style i. Index 4 is placed beside index 2 rather than
		/// on its own line.
		/// </summary>
		private readonly string[] strings=new string[]
																				{"Lord, have mercy\nChrist, have mercy\nLord, have mercy",
																				"Service of the Word",
																				"Kyrie",
																				"The Congregation may be seated",
																				"Mark 10:47",
																				"\n(c) Sample Hymnal Press 2004"};
		private int linesAfterCaption=1, linesAfterContent=2;

		/// <summary>
		/// Initializes a new <see cref="StylesPane"/>.
		/// </summary>
		public StylesPane()
		{
			this.InitializeComponent();

			// Disable all resizing
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.FixedHeight, true);
			this.SetStyle(ControlStyles.FixedWidth, true);
			this.AutoScaleMode=AutoScaleMode.None;
		}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// StylesPane
			// 
			this.BackColor=Color.White;
			this.Name="StylesPane";
			this.Size=new System.Drawing.Size(336, 136);
			this.Click+=new EventHandler(this.StylesPane_Click);
			this.MouseMove+=new MouseEventHandler(this.StylesPane_MouseMove);
			this.MouseLeave += new EventHandler(StylesPane_MouseLeave);
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(this.styles != null)
				{
					// Unhooking stops the collection from calling back into this disposed control.
					// Removing a new delegate instance works because delegates compare equal by
					// target and method.
					this.styles.StyleChanged-=new StyleChangedHandler(this.styles_StyleChanged);
				}
				if(this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Event handler for when a <see cref="Style"/> in the <see cref="Styles"/> collection is selected.
		/// </summary>
		public event SelectedStyleChangedHandler SelectedStyleChanged
		{
			add
			{
				lock(this)
				{
					this.selectedStyleChangedHandlers+=value;
				}
			}
			remove
			{
				lock(this)
				{
					this.selectedStyleChangedHandlers-=value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="StyleCollection"/> to use.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public StyleCollection Styles
		{
			get
			{
				return this.styles;
			}
			set
			{
				// Only a different collection triggers the rehook and the layout, so assigning the
				// same collection twice adds no second handler.
				if(this.styles!=value)
				{
					if(this.styles!=null)
					{
						this.styles.StyleChanged-=new StyleChangedHandler(this.styles_StyleChanged);
					}

					this.styles=value;
					if(this.styles!=null)
					{
						this.styles.StyleChanged+=new StyleChangedHandler(this.styles_StyleChanged);
					}

					this.RecalcBounds();
				}
			}
		}
		/// <summary>
		/// Gets or sets the <see cref="Style"/> from the <see cref="Styles"/> collection which is currently selected.
		/// </summary>
		public int SelectedStyle
		{
			get
			{
				return this.selected;
			}
			set
			{
				if(this.selected!=value)
				{
					this.selected=value;
					// Repaints at once so the gray selection outline moves.
					this.Refresh();
				}
			}
		}
		/// <summary>
		/// Gets or sets the number of lines after each caption.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		[System.ComponentModel.Browsable(false)]
		public int LinesAfterCaption
		{
			get
			{
				return this.linesAfterCaption;
			}
			set
			{
				this.linesAfterCaption=value;
				this.RecalcBounds();
			}
		}
		/// <summary>
		/// Gets or sets the number of lines after each content.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.ReadOnly(true)]
		public int LinesAfterContent
		{
			get
			{
				return this.linesAfterContent;
			}
			set
			{
				this.linesAfterContent=value;
				this.RecalcBounds();
			}
		}

		private void styles_StyleChanged()
		{
			this.RecalcBounds();
		}
		/// <summary>
		/// Recalculates the bounding boxes of the styles.
		/// </summary>
		public void RecalcBounds()
		{
			// Without styles, the previous boxes stay as they are and OnPaint draws nothing.
			if(this.styles==null) return;

			PointF[] nullPoints=new PointF[nofStyles];
			Graphics graphics=this.CreateGraphics();
			try
			{
				for(int i=0; i<nofStyles; i++)
				{
					string s;
					// Lower case wins when both case flags are set. OnPaint repeats this same
					// transformation, so the drawn text matches what is measured here.
					if(this.Styles[i].toLower)
					{
						s=this.strings[i].ToLower();
					}
					else if(this.Styles[i].toUpper)
					{
						s=this.strings[i].ToUpper();
					}
					else
					{
						s=this.strings[i];
					}
					s=this.Styles[i].ApplyPrefixSuffix(s, TextDataFormat.UnicodeText);
					this.dimensions[i]=graphics.MeasureString(s, this.Styles[i].Font);
					switch(this.Styles[i].align)
					{
						case Style.Align.Center:
							// Alignment uses the control's width as it stands before this method
							// resizes it below, with 8 px as the side margin. The indent is
							// multiplied by DPI, so 0.5 at 96 DPI moves the text by 48 px.
							nullPoints[i]=new PointF((this.Width-this.dimensions[i].Width)/2, 0);
							nullPoints[i].X+=this.Styles[i].paragraphIndent*graphics.DpiX;
							break;
						case Style.Align.Right:
							nullPoints[i]=new PointF(this.Width-this.dimensions[i].Width-8, 0);
							nullPoints[i].X-=this.Styles[i].paragraphIndent*graphics.DpiX;
							break;
						default:
							nullPoints[i]=new PointF(8, 0);
							nullPoints[i].X+=this.Styles[i].paragraphIndent*graphics.DpiX;
							break;
					}
					// Converts points to pixels: 12 pt at 96 DPI is 12/72*96 = 16 px. Both
					// spacings are then added to the box height.
					float spaceBefore=this.Styles[i].spaceBefore/72*graphics.DpiY;
					float spaceAfter=this.Styles[i].spaceAfter/72*graphics.DpiY;
					this.dimensions[i].Height+=spaceBefore+spaceAfter;
				}

				// Boxes stack in a fixed order starting 8 px from the top: sample 3, then 1, 2, 0
				// and 5, each starting at the bottom of the previous box.
				nullPoints[3].Y=8;
				this.bounds[3]=new RectangleF(nullPoints[3], this.dimensions[3]);

				nullPoints[1].Y+=this.bounds[3].Bottom;
				this.bounds[1]=new RectangleF(nullPoints[1], this.dimensions[1]);

				nullPoints[2].Y+=this.bounds[1].Bottom;
				this.bounds[2]=new RectangleF(nullPoints[2], this.dimensions[2]);

				nullPoints[0].Y+=this.bounds[2].Bottom;
				this.bounds[0]=new RectangleF(nullPoints[0], this.dimensions[0]);

				nullPoints[5].Y+=this.bounds[0].Bottom;
				this.bounds[5]=new RectangleF(nullPoints[5], this.dimensions[5]);

				// Box 0 is extended over box 5 so its outline covers both. A point inside box 5
				// then lies in both boxes, and the hit test picks 5 as the later index.
				this.bounds[0].Height+=this.bounds[5].Height;

				float rightBound=this.bounds[3].Right;
				if(this.bounds[1].Right>rightBound)
				{
					rightBound=this.bounds[1].Right;
				}
				if(this.bounds[5].Right>rightBound)
				{
					rightBound=this.bounds[5].Right;
				}
				if(this.bounds[0].Right>rightBound)
				{
					rightBound=this.bounds[0].Right;
				}
				// Sample 4 sits 8 px to the right of box 2's right edge, so that extent counts
				// toward the needed width.
				if(this.bounds[2].Right+8+this.dimensions[4].Width>rightBound)
				{
					rightBound=this.bounds[2].Right+8+this.dimensions[4].Width;
				}
				int w=(int)rightBound+8;
				// The width is the widest right edge plus an 8 px margin, or the parent's client
				// width when that is larger. The height ends 8 px below box 5.
				this.Width=((this.Parent!=null && this.Parent.ClientSize.Width>w)?(this.Parent.ClientSize.Width):(w));
				this.Height=(int)this.bounds[5].Bottom+8;

				// Sample 4 is placed after the width is set because the right-aligned tab case
				// depends on it. Its bottom lines up with the bottom of box 2.
				nullPoints[4].Y=this.bounds[2].Bottom-this.dimensions[4].Height;
				if(styles[4].rightAlignTab)
				{
					nullPoints[4].X=this.Width-this.dimensions[4].Width-8;
				}
				else
				{
					nullPoints[4].X=this.bounds[2].Width+8;
				}
				this.bounds[4]=new RectangleF(nullPoints[4], this.dimensions[4]);
			}
			finally
			{
				graphics.Dispose();
			}
			this.Refresh();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if(this.styles==null) return;

			for(int i=0; i<nofStyles; i++)
			{
				string s;
				if(this.Styles[i].toLower)
				{
					s=this.strings[i].ToLower();
				}
				else if(this.Styles[i].toUpper)
				{
					s=this.strings[i].ToUpper();
				}
				else
				{
					s=this.strings[i];
				}
				s=this.Styles[i].ApplyPrefixSuffix(s, TextDataFormat.UnicodeText);
				// Text starts spaceBefore pixels into its box, matching the spacing added to the
				// height in RecalcBounds.
				e.Graphics.DrawString(s, this.Styles[i].Font, new SolidBrush(this.Styles[i].color), this.bounds[i].X, this.bounds[i].Y+this.Styles[i].spaceBefore/72*e.Graphics.DpiY);
				// Selection outranks hover, and the outline starts 3 px to the left of the text
				// box.
				if(this.selected==i)
				{
					e.Graphics.DrawRectangle(Pens.Gray, this.bounds[i].Left-3, this.bounds[i].Top, this.bounds[i].Width, this.bounds[i].Height);
				}
				else if(this.mouseOver==i)
				{
					e.Graphics.DrawRectangle(Pens.LightSteelBlue, this.bounds[i].Left-3, this.bounds[i].Top, this.bounds[i].Width, this.bounds[i].Height);
				}
			}
		}

		private void StylesPane_Click(object sender, EventArgs e)
		{
			// Clicking outside every box sets the selection to -1. Handlers run on every click,
			// even when the index is unchanged.
			this.selected=this.mouseOver;
			if(this.selectedStyleChangedHandlers!=null)
			{
				this.selectedStyleChangedHandlers();
			}
		}
		private void StylesPane_MouseMove(object sender, MouseEventArgs e)
		{
			int hover=-1;
			// The loop has no break, so when boxes overlap, the highest index containing the point
			// wins.
			for(int n=0; n<nofStyles; n++)
			{
				if(this.bounds[n].Contains(new PointF(e.X, e.Y)))
				{
					hover=n;
				}
			}
			// Repaints and swaps the cursor only when the hovered index changes, not on every
			// move.
			if(hover!=this.mouseOver)
			{
				this.mouseOver=hover;
				if(this.mouseOver==-1)
				{
					this.Cursor=Cursors.Default;
				}
				else
				{
					this.Cursor=Cursors.Hand;
				}
				this.Refresh();
			}
		}
		private void StylesPane_MouseLeave(object sender, EventArgs e)
		{
			// Clears the hover outline when the pointer leaves the control.
			this.mouseOver=-1;
			this.Refresh();
		}
	}
}
