using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace RENVATRA.Dialogs
{
    /// <summary>
    /// Provides helper functions that assist the custom border form in drawing skins.
    /// </summary>
    public static class DrawUtil
    {
        /// <summary>
        /// Draws an image unscaled at a specified location.
        /// </summary>
        /// <param name="g">The System.Drawing.Graphics object that is drawing.</param>
        /// <param name="image">The System.Drawing.Image to draw.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the destination rectangle.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the destination rectangle.</param>
        public static void DrawImageUnscaled(Graphics g, Image image, int x, int y)
        {
            // Explicit pixel source and destination rectangles draw one image pixel per device
            // pixel. The DrawImage(image, x, y) overload would instead scale by the image's
            // resolution.
            g.DrawImage(image, new Rectangle(x, y, image.Width, image.Height), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Tiles an image in a specified rectangle.
        /// </summary>
        /// <param name="g">The System.Drawing.Graphics object that is drawing.</param>
        /// <param name="image">The System.Drawing.Image to draw.</param>
        /// <param name="destRect">The rectangle that specifies the location of the image to draw.</param>
        public static void DrawImageTiled(Graphics g, Image image, Rectangle destRect)
        {
            using (var ia = new ImageAttributes())
            {
                ia.SetWrapMode(WrapMode.Tile);
                using (var tb = new TextureBrush(image, new Rectangle(0, 0, image.Width, image.Height), ia))
                {
					// A texture brush tiles from the Graphics origin. Shifting it to the
					// rectangle's corner makes the first tile start exactly at destRect. Without
					// the shift, a rectangle at x = 10 with a 4-pixel tile would begin 2 pixels
					// into a tile.
					tb.TranslateTransform(destRect.Left, destRect.Top);
					g.FillRectangle(tb, destRect);
                }
            }
        }

        /// <summary>
        /// Draws an image based on a specified SizingType.
        /// </summary>
        /// <param name="graphics">The System.Drawing.Graphics object that is drawing.</param>
        /// <param name="sizingType">An enumeration value that determines the sizing method of the image.</param>
        /// <param name="bitmap">The image to draw.</param>
        /// <param name="rectangle">The rectangle that specifies the location of the image to draw.</param>
        public static void DrawImage(Graphics graphics, SizingType sizingType, Image bitmap, Rectangle rectangle)
        {
            // A SizingType outside these three cases draws nothing.
            switch (sizingType)
            {
                case SizingType.FixedSize:
                    DrawImageUnscaled(graphics, bitmap, rectangle.X, rectangle.Y);
                    break;
                case SizingType.Stretch:
                    graphics.DrawImage(bitmap, rectangle);
                    break;
                case SizingType.Tile:
                    DrawImageTiled(graphics, bitmap, rectangle);
                    break;
            }
        }

		/// <summary>
		/// Renders the icon scaled to the requested size into a new bitmap that the caller owns.
		/// Clearing to transparent keeps any pixels the icon does not cover see-through.
		/// </summary>
		public static Bitmap IconToBitmap(Icon icon, Size size)
		{
			var bitmap = new Bitmap(size.Width, size.Height);
			using (var g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.Transparent);
				g.DrawIcon(icon, new Rectangle(0, 0, size.Width, size.Height));
			}
			return bitmap;
		}
    }
}
