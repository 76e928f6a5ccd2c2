/*
 * Places a bitmap as a single block among laid-out ranges. The constructor recolours the bitmap
 * and fixes its rectangle. Draw paints it stretched into that rectangle at a top chosen by the
 * caller, and Export saves it as a PNG and adds it to a slide as a picture. It never splits; when
 * it is taller than the allowed height, Scale shrinks it and keeps the aspect ratio.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using RENVATRA;

namespace LANROTOR
{
	public sealed class BitmapRange : IRange
	{
		private readonly Bitmap bitmap;
		private readonly string filename;
		private RectangleF internalBounds;
		private bool isDisposed=false;

		/// <summary>
		/// Converts the pixel width into inches through the horizontal DPI and keeps the
		/// height-to-width ratio. For example, a 960x480 bitmap at 96 DPI with maxWidth 100 gives
		/// 10/5*100 = 200 wide by 200*0.5 = 100 high.
		/// </summary>
		public static SizeF ScaleBitmapW(Bitmap bitmap, float maxWidth)
		{
			float imgProportion=(float)bitmap.Height/(float)bitmap.Width;
			float width=bitmap.Width/bitmap.HorizontalResolution;
			float scaleWidth=width/5*maxWidth;
			return new SizeF(scaleWidth, scaleWidth*imgProportion);
		}
		protected internal BitmapRange(ref Bitmap bitmap, string filename, Color foreColor, RectangleF bounds)
		{
			// The bitmap is passed by ref, so the remap may replace the caller's object. Whatever
			// it leaves is stored here, drawn, and disposed by this range.
			Globals.RemapBitmapColors(ref bitmap, foreColor, Color.Transparent, new Size((int)bounds.Width, (int)bounds.Height));

			this.bitmap=bitmap;
			// The export file sits beside the source file, so pic.jpg becomes pic_pp.png.
			this.filename=System.IO.Path.ChangeExtension(filename, null)+"_pp.png";
			this.internalBounds=bounds;
		}
		public void Dispose()
		{
			if(this.bitmap!=null) this.bitmap.Dispose();
			this.isDisposed=true;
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
			try
			{
				graphics.InterpolationMode=InterpolationMode.HighQualityBicubic;
				// The whole source bitmap is stretched into the bounds at the given top, with each
				// bound truncated to an integer. Errors are logged and not passed on.
				graphics.DrawImage(this.bitmap,
					new Rectangle((int)this.internalBounds.Left, (int)top, (int)this.internalBounds.Width, (int)this.internalBounds.Height),
					0, 0, this.bitmap.Width, this.bitmap.Height, GraphicsUnit.Pixel, null);
			}
			catch(Exception e)
			{
				DebugLog.WriteLine("BitmapRange.Draw: "+e.Message);
				DebugLog.WriteLine(new System.Diagnostics.StackTrace());
			}
		}
		public void Export(ProgressedMethodArgs e, ppSlide ppSlide, float top)
		{
			try
			{
				this.bitmap.Save(this.filename, System.Drawing.Imaging.ImageFormat.Png);
				// Top is passed through unconverted, while X, width and height go through the
				// Slide conversions.
				ppSlide.Shapes.AddPicture(this.filename,
					Slide.ConvertToPPTWidth(this.internalBounds.X), top,
					Slide.ConvertToPPTWidth(this.internalBounds.Width), Slide.ConvertToPPTHeight(this.internalBounds.Height));
			}
			catch(Exception ee)
			{
				DebugLog.WriteLine("BitmapRange.Export: "+ee.Message);
			}
		}
		public bool CanSplit(Graphics graphics, float targetHeight, float maxHeight)
		{
			return false;
		}
		public IRange Split(Graphics graphics, float targetHeight, float maxHeight)
		{
			throw new NotSupportedException();
		}
		public bool CanScale(Graphics graphics, float targetHeight, float maxHeight)
		{
			return this.InternalHeight > maxHeight;
		}
		/// <summary>
		/// Sets the height to maxHeight and derives the width from the pixel ratio, keeping the
		/// left edge. For example, a 400x200 bitmap with maxHeight 100 gets width 200.
		/// </summary>
		public void Scale(Graphics graphics, float targetHeight, float maxHeight)
		{
			float w=maxHeight*bitmap.Width/bitmap.Height;
			this.internalBounds.Size=new SizeF(w, maxHeight);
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
