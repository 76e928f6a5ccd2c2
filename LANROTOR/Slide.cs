using System;
using LANROTOR.Recordsets;
using RENVATRA;

namespace LANROTOR {
	public sealed class Slide : IDisposable {
		/// <summary>
		/// The slide owns this collection: Dispose releases it, and SlideCollection fills it
		/// through Ranges.
		/// </summary>
		private IRangeCollection ranges = new IRangeCollection();
		private ServiceElementSlideStyles sess;
		
		public Slide(ServiceElementSlideStyles sess) {
			if (sess == null) {
				// A null style object is rejected up front because Draw and Export read the
				// background, margins and position from it with no further checks.
				throw new NullReferenceException();
			}
			this.sess = sess;
		}
		
		public void Dispose() {
			ranges.Dispose();
		}
		
		public IRangeCollection Ranges {
			get {
				return ranges;
			}
		}
		
		/// <summary>
		/// Width and Height are in points. The adjusted fields below hold the same size in internal
		/// units and keep their start values until a setter recomputes them.
		/// </summary>
		private static float width = 1024;
		
		public static float Width {
			set {
				// Zero or negative values are logged and ignored, leaving both the point size and
				// the internal size unchanged.
				if (value <= 0) {
					RENVATRA.DebugLog.WriteLine("Slides.Slide.Width set to 0");
					return;
				}
				width = value;
				// With a horizontal resolution of 96, setting 720 points gives 720 * 96 / 72 = 960
				// internal units.
				adjustedWidth = ConvertToInternalWidth(width);
			}
			get {
				return width;
			}
		}
		
		private static float height = 768;
		
		public static float Height {
			set {
				if (value <= 0) {
					RENVATRA.DebugLog.WriteLine("Slides.Slide.Height set to 0");
					return;
				}
				height = value;
				adjustedHeight = ConvertToInternalHeight(value);
			}
			get {
				return height;
			}
		}
		
		private static float adjustedWidth = 1024;
		
		public static float InternalWidth {
			get {
				return adjustedWidth;
			}
		}
		
		private static float adjustedHeight = 768;
		
		public static float InternalHeight {
			get {
				return adjustedHeight;
			}
		}
		
		public float TotalHeight {
			get {
				return ConvertToPPTHeight(InternalTotalHeight);
			}
		}
		
		public float InternalTotalHeight {
			get {
				float h = 0;
				
				foreach (IRange r in ranges) {
					h += r.InternalHeight;
				}
				
				return h;
			}
		}

		/// <summary>
		/// Internal units are pixels at ScreenResolution, and these four helpers scale by 72 /
		/// resolution to points and back; for example, 96 pixels at a resolution of 96 is 72
		/// points.
		/// </summary>
		public static float ConvertToPPTWidth(float width) {
			return width * (72f / ScreenResolution.Horizontal);
		}
		
		public static float ConvertToPPTHeight(float height) {
			return height * (72f / ScreenResolution.Vertical);
		}
		
		public static float ConvertToInternalWidth(float width) {
			return width * (ScreenResolution.Horizontal / 72f);
		}
		
		public static float ConvertToInternalHeight(float height) {
			return height * (ScreenResolution.Vertical / 72f);
		}
		
		public void Draw(System.Drawing.Graphics graphics) {
			System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, (int)InternalWidth, (int)InternalHeight);
			
			// The whole slide is first filled with the background colour, so image modes that
			// leave parts uncovered still show a base.
			using (System.Drawing.Brush bkgndColorBrush = new System.Drawing.SolidBrush(sess.BackgroundColor)) {
				graphics.FillRectangle(bkgndColorBrush, rect);
			}
			
			System.Drawing.Bitmap bmp = sess.GetBackgroundImage();
			
			if (bmp != null) {
				// Tiled fills the rectangle with a texture brush; every other mode draws the
				// bitmap once at a computed origin and size.
				if (sess.BackgroundPosition == LANROTOR.Recordsets.SlidesBgPosition.Tiled) {
					using (System.Drawing.Brush bkgndImageBrush = new System.Drawing.TextureBrush(bmp)) {
						graphics.FillRectangle(bkgndImageBrush, rect);
					}
				} else {
					System.Drawing.Point bmpPt = new System.Drawing.Point(0, 0);
					System.Drawing.Size bmpSz = bmp.Size;
					
					switch (sess.BackgroundPosition) {
						case LANROTOR.Recordsets.SlidesBgPosition.Custom:
							bmpPt = sess.BackgroundOrigin;
							break;
						case LANROTOR.Recordsets.SlidesBgPosition.Centered:
							// The offsets go negative when the image is larger than the slide: a
							// 1200-wide image on a 1024-wide slide starts at x = -88, cropping
							// both sides evenly.
							bmpPt = new System.Drawing.Point(
								(rect.Width  - bmpSz.Width)  / 2,
								(rect.Height - bmpSz.Height) / 2);
							break;
						case LANROTOR.Recordsets.SlidesBgPosition.Stretched:
							bmpSz = rect.Size;
							break;
						// Any other position keeps the top-left origin and the bitmap's natural
						// size.
						default:
							break;
					}
						
					graphics.DrawImage(bmp,
						new System.Drawing.Rectangle(bmpPt, bmpSz),
						new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height),
						System.Drawing.GraphicsUnit.Pixel);
				}
			}
			
			IRange captionRange = null;
			IRange copyrightRange = null;
			int idx = 0;
			
			while (idx < ranges.Count) {
				if (ranges[idx].RangeStyle == RangeStyle.Caption) {
					captionRange = ranges[idx];
				}
				if (ranges[idx].RangeStyle == RangeStyle.Copyright) {
					copyrightRange = ranges[idx];
				}
				++idx;
			}
			
			float freeVerticalSpace =
				InternalHeight - sess.VerticalMargin * 2;
			float remainingVerticalSpace =
				ranges.InternalTotalHeight;
			
			float curHeight = sess.VerticalMargin;
			
			if (captionRange != null) {
				captionRange.Draw(graphics, curHeight);
				freeVerticalSpace -= captionRange.InternalHeight;
				remainingVerticalSpace -= captionRange.InternalHeight;
				curHeight += captionRange.InternalHeight;
			}
			
			if (copyrightRange != null) {
				copyrightRange.Draw(graphics, InternalHeight - (sess.VerticalMargin + copyrightRange.InternalHeight));
				freeVerticalSpace -= copyrightRange.InternalHeight;
				remainingVerticalSpace -= copyrightRange.InternalHeight;
			}
			
			curHeight += (freeVerticalSpace - remainingVerticalSpace) / 2;
			
			// Body ranges stack in collection order; ranges of other styles are not drawn in this
			// pass.
			foreach (IRange r in ranges) {
				if (r.RangeStyle == RangeStyle.Body) {
					r.Draw(graphics, curHeight);
					curHeight += r.InternalHeight;
				}
			}
		}

		public void Export(RENVATRA.ProgressedMethodArgs e, ppSlide ppSlide, bool overrideMaster) {	
			// Export works in points, so it uses Width and Height and converts every range height
			// from internal units before using it.
			System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, (int)Width, (int)Height);
			float height;
			
			System.Drawing.Color bkgndColor = sess.BackgroundColor;
			
			// The master background is switched off so that the solid fill set next is shown. The
			// colour is packed with red in the low byte, so pure red (255,0,0) becomes 255.
			ppSlide.FollowMasterBackground = false;
			ppSlide.Background.Fill.Solid();
			ppSlide.Background.Fill.ForeColor.RGB =
				bkgndColor.R +
				bkgndColor.G * 256 +
				bkgndColor.B * 65536;
			
			string bmpPath = sess.BackgroundPath;
			System.Drawing.Bitmap bmp = sess.GetBackgroundImage();
			
			// The image path, not the loaded bitmap, decides whether a background image is
			// exported. Tiled becomes a user texture fill, and the other modes add a picture
			// shape.
			if(bmpPath.Length > 0) {
				if (sess.BackgroundPosition == LANROTOR.Recordsets.SlidesBgPosition.Tiled) {
					ppSlide.Background.Fill.UserTextured(bmpPath);
				} else {
					System.Drawing.Point bmpPt = new System.Drawing.Point(0, 0);
					// Bitmap pixels are converted to points so that the picture keeps the size it
					// had on screen.
					System.Drawing.Size bmpSz = new System.Drawing.Size(
						(int)ConvertToPPTWidth(bmp.Width),
						(int)ConvertToPPTHeight(bmp.Height));
					
					switch (sess.BackgroundPosition) {
						case LANROTOR.Recordsets.SlidesBgPosition.Custom:
							// The custom origin is stored in internal units and converted the same
							// way.
							bmpPt = new System.Drawing.Point(
								(int)ConvertToPPTWidth(sess.BackgroundOrigin.X),
								(int)ConvertToPPTHeight(sess.BackgroundOrigin.Y));
							break;
						case LANROTOR.Recordsets.SlidesBgPosition.Centered:
							bmpPt = new System.Drawing.Point(
								(rect.Width  - bmpSz.Width)  / 2,
								(rect.Height - bmpSz.Height) / 2);
							break;
						case LANROTOR.Recordsets.SlidesBgPosition.Stretched:
							bmpSz = rect.Size;
							break;
						default:
							break;
					}
							
					ppSlide.Shapes.AddPicture(bmpPath, 
						bmpPt.X, bmpPt.Y,
						bmpSz.Width, bmpSz.Height);
				}
			}

			
			IRange captionRange   = null;
			IRange copyrightRange = null;
			int idx = 0;
			
			while (idx < ranges.Count) {
				if (ranges[idx].RangeStyle == RangeStyle.Caption) {
					captionRange = ranges[idx];
				}
				if (ranges[idx].RangeStyle == RangeStyle.Copyright) {
					copyrightRange = ranges[idx];
				}
				++idx;
			}
			
			float freeVerticalSpace =
				Height - sess.VerticalMargin * 2;
			// This total is in points, matching the converted heights subtracted from it below.
			float remainingVerticalSpace =
				ranges.TotalHeight;
			
			float curHeight = sess.VerticalMargin;
			
			if (captionRange != null) {
				height = ConvertToPPTHeight(captionRange.InternalHeight);
				captionRange.Export(e, ppSlide, curHeight);
				freeVerticalSpace -= height;
				remainingVerticalSpace -= height;
				curHeight += height;
			}
			
			if (copyrightRange != null) {
				height = ConvertToPPTHeight(copyrightRange.InternalHeight);
				copyrightRange.Export(e, ppSlide, Height - (sess.VerticalMargin + height));
				freeVerticalSpace -= height;
				remainingVerticalSpace -= height;
			}
			
			curHeight += (freeVerticalSpace - remainingVerticalSpace) / 2;
			
			foreach (IRange r in ranges) {
				if (r.RangeStyle == RangeStyle.Body) {
					r.Export(e, ppSlide, curHeight);
					// Advances by the range's height converted to points, keeping curHeight in the
					// same unit as the positions passed to Export.
					curHeight += ConvertToPPTHeight(r.InternalHeight);
				}
			}
		}
	}
}
