/*
 * Draws a flat progress bar as a user control and also exposes it through the IProgress interface.
 * Minimum, Maximum, Value and ShowBorder each feed RecalculateProgress, which turns the value into
 * a pixel width and repaints only when that width changes. OnPaint fills the background, then the
 * optional one-pixel frame region and the filled part with a semi-transparent fore-colour brush.
 * The brush, the frame region and the background brush are rebuilt when opacity, size or colours
 * change, and they are released in Dispose. TreeState is a separate holder for a node collection,
 * a selected node and a scroll value.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;


namespace RENVATRA.Dialogs
{
    sealed public class CustomProgressBar : System.Windows.Forms.UserControl, IProgress
    {

		private System.ComponentModel.IContainer components;

		#region IProgress
		private int minimum;
		private int value;
		private int progressWidth;
		private Brush backgroundBrush;
		private Brush brush;
		private Region region;

		private bool border=true;
		private int maximum=100;
		private int opacity=35;

		#region ctor/dtor

        public CustomProgressBar() : base()
        {

            // OnPaint fills the whole client rectangle, so the control can be marked opaque and
            // double-buffered without leaving unpainted areas.
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// These are built after InitializeComponent because its ForeColor and Size assignments
			// already raise the change handlers.
			backgroundBrush=new SolidBrush (this.BackColor);
			CreateFrameRegion();
			CreateBrush();
		}

        private void InitializeComponent()
        {
			this.SuspendLayout();
			// 
			// CustomProgressBar
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ForeColor = System.Drawing.Color.Black;
			this.Name = "CustomProgressBar";
			this.Size = new System.Drawing.Size(277, 25);
			this.ResumeLayout(false);
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (backgroundBrush!=null)
					backgroundBrush.Dispose();
				if (brush!=null)
					brush.Dispose();
				if (region!=null)
					region.Dispose();
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		public bool ShowBorder
		{
			get
			{
				return border;
			}
			set
			{
				if (border!=value)
				{
					border=value;
					RecalculateProgress();
					Refresh();
				}
			}
		}


		public string Label
		{
			get
			{
				return ""; // not implemented
			}
			set
			{
			}
		}
		public int Minimum
		{
			get
			{
				return minimum;
			}
			set
			{
				if (minimum!=value)
				{
					minimum=value;
					RecalculateProgress();
				}
			}
		}

		public int Maximum
		{
			get
			{
				return maximum;
			}
			set
			{
				if (maximum!=value)
				{
					maximum=value;
					RecalculateProgress();
				}
			}
		}

		public int Value
		{
			get
			{
				return value;
			}
			set
			{
				if (this.value != value)
                {
					this.value=value;
					RecalculateProgress();
		        }
			}
		}

		public int Opacity
		{
			get
			{
				return opacity;
			}
			set
			{
				if (value != opacity)
                {
					opacity=value;
					CreateBrush();
					Refresh();
				}
			}
		}

		bool IProgress.UserCancelled
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Integer maths with the range clamped to at least 1, so Minimum equal to Maximum cannot
		/// divide by zero. Example: Width 277 with a border gives 271, and with 0..100 and value 50
		/// the result is 271*50/100 = 135 pixels.
		/// </summary>
		private void RecalculateProgress()
		{
			int myRange = maximum - minimum;
			if (myRange < 1)
				myRange = 1;

			int width = Width;
			// The six pixels match the 3-pixel inset on each side that OnPaint applies when the
			// border is shown.
			if (border)
				width-= 6;
			width = width * (value - minimum) / myRange;

			// Repaints only when the pixel width actually changes, so small value steps that round
			// to the same width cost nothing.
			if (progressWidth != width)
            {
				progressWidth=width;
				Refresh();
			}
		}

        protected override void OnPaint(PaintEventArgs e)
        {
			e.Graphics.FillRectangle(backgroundBrush, ClientRectangle);
			Rectangle rect = ClientRectangle;
			if (ShowBorder)
				rect.Inflate(-3, -3);
			rect.Width = progressWidth;
			if (ShowBorder)
				e.Graphics.FillRegion(brush, region);
			e.Graphics.FillRectangle(brush, rect);
		}

		private void CreateFrameRegion()
		{
			if (region != null)
				region.Dispose();

			region = new Region(ClientRectangle);
			Rectangle rect = ClientRectangle;
			rect.Inflate(-1, -1);
			region.Exclude(rect);
		}

		/// <summary>
		/// Opacity is a percentage scaled to an alpha byte: 35 gives (int)89.25 = 89. Values above
		/// 100 give an alpha above 255, which Color.FromArgb rejects.
		/// </summary>
		private void CreateBrush()
		{
			if (brush != null)
				brush.Dispose();

			brush = new SolidBrush(Color.FromArgb((int)(opacity * 2.55f), ForeColor.R, ForeColor.G, ForeColor.B));
		}

		/// <summary>
		/// The frame region is sized to the client rectangle, so it must be rebuilt before the
		/// width is recalculated.
		/// </summary>
		protected override void OnSizeChanged(System.EventArgs e)
		{
			base.OnSizeChanged (e);
			CreateFrameRegion();
			RecalculateProgress();
		}

		protected override void OnBackColorChanged(System.EventArgs e)
		{
			base.OnBackColorChanged (e);
			if (backgroundBrush != null)
				backgroundBrush.Dispose();

			backgroundBrush = new SolidBrush(BackColor);
		}

		protected override void OnForeColorChanged(System.EventArgs e)
		{
			base.OnForeColorChanged (e);
			CreateBrush();
			Refresh();
		}

		bool IProgress.Visible
		{
			get
			{
				return Visible;
			}
			set
			{
				Visible=value;
			}
		}
		#endregion
	}

	/// <summary>
	/// Plain data holder with public fields and no behaviour.
	/// </summary>
	sealed public class TreeState
	{
		public INodeCollection Nodes;
		public INode SelectedNode;
		public int	scroll;
		public TreeState(){}
	}
}
