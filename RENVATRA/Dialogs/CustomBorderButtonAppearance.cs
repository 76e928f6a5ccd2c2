using System.Drawing;

namespace RENVATRA.Dialogs
{
	/// <summary>
	/// How a skin's bitmap fills its place: at its own size, stretched, or repeated.
	/// </summary>
	public enum SizingType
	{
		FixedSize,
		Stretch,
		Tile
	}

	/// <summary>
	/// The bitmaps of a caption button of a skinned form: as it is, under the mouse, pressed, and
	/// disabled.
	/// </summary>
	public sealed class CustomBorderButtonAppearance
	{
		private Bitmap _imageNormal;
		private Bitmap _imageHover;
		private Bitmap _imageActive;
		private Bitmap _imageDisabled;

		public Bitmap ImageNormal
		{
			get { return _imageNormal; }
			set { _imageNormal = value; }
		}

		public Bitmap ImageHover
		{
			get { return _imageHover; }
			set { _imageHover = value; }
		}

		public Bitmap ImageActive
		{
			get { return _imageActive; }
			set { _imageActive = value; }
		}

		public Bitmap ImageDisabled
		{
			get { return _imageDisabled; }
			set { _imageDisabled = value; }
		}
	}
}
