using System.Drawing;
using System.Windows.Forms;
using RENVATRA.Dialogs;

namespace RENVATRA.Dialogs
{
	/// <summary>
	/// Represents the appearance of a custom border form.
	/// </summary>
	public sealed class Skin
	{
		/// <summary>
		/// Only the two sizing values start non-zero. Neither factory skin sets them, so both
		/// factory skins use a 3-pixel sizing border and a 16-pixel corner offset.
		/// </summary>
		private int _sizingBorderWidth = 3;
		private int _sizingCornerOffset = 16;
		private Bitmap _borderLeft;
		private Bitmap _borderRight;
		private Bitmap _borderTop;
		private Bitmap _borderBottom;
		private Bitmap _borderTopLeft;
		private Bitmap _borderTopRight;
		private Bitmap _borderBottomLeft;
		private Bitmap _borderBottomRight;
		private Bitmap _menu;
		private SizingType _borderTopSizing;
		private SizingType _borderBottomSizing;
		private SizingType _borderLeftSizing;
		private SizingType _borderRightSizing;
		/// <summary>
		/// The button appearances are created here and exposed without setters, so callers change
		/// them in place and they are never null.
		/// </summary>
		private CustomBorderButtonAppearance _minimizeButton = new CustomBorderButtonAppearance();
		private CustomBorderButtonAppearance _maximizeButton = new CustomBorderButtonAppearance();
		private CustomBorderButtonAppearance _closeButton = new CustomBorderButtonAppearance();
		private CustomBorderButtonAppearance _restoreButton = new CustomBorderButtonAppearance();
		private CustomBorderButtonAppearance _helpButton = new CustomBorderButtonAppearance();
		private Bitmap _titleDecal;
		private Font _titleFont;
		private Color _titleColor;
		private int _titleBarSize;
		private Padding _borderSize;
		private Size _buttonSize;
		private int _buttonSpacing;

		/// <summary>
		/// Gets or sets the width of the borders on each side of the client area.
		/// </summary>
		public Padding BorderSize
		{
			get { return _borderSize; }
			set { _borderSize = value; }
		}

		/// <summary>
		/// Gets or sets the height of the title bar.
		/// </summary>
		public int TitleBarSize
		{
			get { return _titleBarSize; }
			set { _titleBarSize = value; }
		}

		/// <summary>
		/// Gets or sets the border bitmap of the left side of the form.
		/// </summary>
		public Bitmap BorderLeft
		{
			get { return _borderLeft; }
			set { _borderLeft = value; }
		}

		/// <summary>
		/// Gets or sets the border bitmap of the right side of the form.
		/// </summary>
		public Bitmap BorderRight
		{
			get { return _borderRight; }
			set { _borderRight = value; }
		}

		/// <summary>
		/// Gets or sets the border bitmap of the top side of the form.
		/// </summary>
		public Bitmap BorderTop
		{
			get { return _borderTop; }
			set { _borderTop = value; }
		}

		/// <summary>
		/// Gets or sets the border bitmap of the bottom side of the form.
		/// </summary>
		public Bitmap BorderBottom
		{
			get { return _borderBottom; }
			set { _borderBottom = value; }
		}

		/// <summary>
		/// Gets or sets the border bitmap of the top left corner of the form.
		/// </summary>
		public Bitmap BorderTopLeft
		{
			get { return _borderTopLeft; }
			set { _borderTopLeft = value; }
		}

		/// <summary>
		/// Gets or sets the border bitmap of the top right corner of the form.
		/// </summary>
		public Bitmap BorderTopRight
		{
			get { return _borderTopRight; }
			set { _borderTopRight = value; }
		}

		/// <summary>
		/// Gets or sets the border bitmap of the bottom left corner of the form.
		/// </summary>
		public Bitmap BorderBottomLeft
		{
			get { return _borderBottomLeft; }
			set { _borderBottomLeft = value; }
		}

		/// <summary>
		/// Gets or sets the border bitmap of the bottom right corner of the form.
		/// </summary>
		public Bitmap BorderBottomRight
		{
			get { return _borderBottomRight; }
			set { _borderBottomRight = value; }
		}

		/// <summary>
		/// Gets or sets the bitmap of the title bar menu.
		/// </summary>
		public Bitmap Menu
		{
			get { return _menu; }
			set { _menu = value; }
		}

		/// <summary>
		/// Gets or sets the decal bitmap that gets drawn on the title bar, next to the caption text.
		/// </summary>
		public Bitmap TitleDecal
		{
			get { return _titleDecal; }
			set { _titleDecal = value; }
		}

		/// <summary>
		/// Gets or sets the font that gets used to draw the title.
		/// </summary>
		public Font TitleFont
		{
			get { return _titleFont; }
			set { _titleFont = value; }
		}

		/// <summary>
		/// Gets or sets the color of the text that gets drawn on the title bar.
		/// </summary>
		public Color TitleColor
		{
			get { return _titleColor; }
			set { _titleColor = value; }
		}

		/// <summary>
		/// Gets or sets the size of the system caption buttons.
		/// </summary>
		public Size ButtonSize
		{
			get { return _buttonSize; }
			set { _buttonSize = value; }
		}

		/// <summary>
		/// Gets or sets the spacing between system caption buttons.
		/// </summary>
		public int ButtonSpacing
		{
			get { return _buttonSpacing; }
			set { _buttonSpacing = value; }
		}

		/// <summary>
		/// Gets or sets the method for resizing the top border.
		/// </summary>
		public SizingType BorderTopSizing
		{
			get { return _borderTopSizing; }
			set { _borderTopSizing = value; }
		}

		/// <summary>
		/// Gets or sets the method for resizing the bottom border.
		/// </summary>
		public SizingType BorderBottomSizing
		{
			get { return _borderBottomSizing; }
			set { _borderBottomSizing = value; }
		}

		/// <summary>
		/// Gets or sets the method for resizing the left border.
		/// </summary>
		public SizingType BorderLeftSizing
		{
			get { return _borderLeftSizing; }
			set { _borderLeftSizing = value; }
		}

		/// <summary>
		/// Gets or sets the method for resizing the right border.
		/// </summary>
		public SizingType BorderRightSizing
		{
			get { return _borderRightSizing; }
			set { _borderRightSizing = value; }
		}

		/// <summary>
		/// Gets a reference to the apperance of the minimize button.
		/// </summary>
		public CustomBorderButtonAppearance MinimizeButton
		{
			get { return _minimizeButton; }
		}

		/// <summary>
		/// Gets a reference to the appearance of the maximize button.
		/// </summary>
		public CustomBorderButtonAppearance MaximizeButton
		{
			get { return _maximizeButton; }
		}

		/// <summary>
		/// Gets a reference to the appearance of the close button.
		/// </summary>
		public CustomBorderButtonAppearance CloseButton
		{
			get { return _closeButton; }
		}

		/// <summary>
		/// Gets a reference to the appearance of the restore button.
		/// </summary>
		public CustomBorderButtonAppearance RestoreButton
		{
			get { return _restoreButton; }
		}

		/// <summary>
		/// Gets a reference to the appearance of the help button.
		/// </summary>
		public CustomBorderButtonAppearance HelpButton
		{
			get { return _helpButton; }
		}

		/// <summary>
		/// Gets or sets the width of the resizing border on each side.
		/// </summary>
		public int SizingBorderWidth
		{
			get { return _sizingBorderWidth; }
			set { _sizingBorderWidth = value; }
		}

		/// <summary>
		/// Gets or sets the resizing corner offset.
		/// </summary>
		public int SizingCornerOffset
		{
			get { return _sizingCornerOffset; }
			set { _sizingCornerOffset = value; }
		}

		/// <summary>
		/// Gets a skin with a menu.
		/// </summary>
		public static Skin SkinWithMenu
		{
			// Each access builds a new Skin and a new Font, so changes made to one returned skin
			// never affect another.
			get
			{
				var skin = new Skin();
				// The top edge, top corners and Menu are the only settings that differ from
				// SkinWithoutMenu. There, Menu stays null.
				skin.BorderTop = Properties.Skin.TopMenu;
				skin.BorderTopLeft = Properties.Skin.TopLeftMenu;
				skin.BorderTopRight = Properties.Skin.TopRightMenu;
				skin.BorderRight = Properties.Skin.Right;
				skin.BorderLeft = Properties.Skin.Left;
				skin.BorderBottom = Properties.Skin.Bottom;
				skin.BorderBottomLeft = Properties.Skin.BottomLeft;
				skin.BorderBottomRight = Properties.Skin.BottomRight;
				skin.Menu = Properties.Skin.Menu;
				// Tile repeats each edge bitmap along its edge instead of stretching it, so the
				// edge pattern keeps its pixel size on any form size.
				skin.BorderTopSizing = SizingType.Tile;
				skin.BorderBottomSizing = SizingType.Tile;
				skin.BorderLeftSizing = SizingType.Tile;
				skin.BorderRightSizing = SizingType.Tile;
				skin.CloseButton.ImageNormal = Properties.Skin.Close;
				// The disabled image reuses the normal image, so a disabled button looks like an
				// enabled one that is not hovered or pressed.
				skin.CloseButton.ImageDisabled = Properties.Skin.Close;
				skin.CloseButton.ImageActive = Properties.Skin.ClosePressed;
				skin.CloseButton.ImageHover = Properties.Skin.CloseHot;
				skin.MaximizeButton.ImageNormal = Properties.Skin.Maximize;
				skin.MaximizeButton.ImageDisabled = Properties.Skin.Maximize;
				skin.MaximizeButton.ImageActive = Properties.Skin.MaximizePressed;
				skin.MaximizeButton.ImageHover = Properties.Skin.MaximizeHot;
				skin.MinimizeButton.ImageNormal = Properties.Skin.Minimize;
				skin.MinimizeButton.ImageDisabled = Properties.Skin.Minimize;
				skin.MinimizeButton.ImageActive = Properties.Skin.MinimizePressed;
				skin.MinimizeButton.ImageHover = Properties.Skin.MinimizeHot;
				skin.RestoreButton.ImageNormal = Properties.Skin.Restore;
				skin.RestoreButton.ImageDisabled = Properties.Skin.Restore;
				skin.RestoreButton.ImageActive = Properties.Skin.RestorePressed;
				skin.RestoreButton.ImageHover = Properties.Skin.RestoreHot;
				// All caption buttons are sized from the Close bitmap, so the other button bitmaps
				// are expected to have the same dimensions.
				skin.ButtonSize = Properties.Skin.Close.Size;
				// Leaves 1 pixel between adjacent caption buttons.
				skin.ButtonSpacing = 1;
				// HelpButton gets no images in either factory skin.
				skin.TitleDecal = Properties.Skin.TitleDecal;
				skin.TitleColor = Color.White;
				skin.TitleFont = new Font("Tahoma", 8.25f, FontStyle.Bold);
				// Padding(4) gives a 4-pixel border on all four sides. The title bar height of 21
				// is separate from the top border value.
				skin.BorderSize = new Padding(4);
				skin.TitleBarSize = 21;
				return skin;
			}
		}

		/// <summary>
		/// Gets a default skin without a menu.
		/// </summary>
		public static Skin SkinWithoutMenu
		{
			get
			{
				var skin = new Skin();
				skin.BorderTop = Properties.Skin.Top;
				skin.BorderTopLeft = Properties.Skin.TopLeft;
				skin.BorderTopRight = Properties.Skin.TopRight;
				skin.BorderRight = Properties.Skin.Right;
				skin.BorderLeft = Properties.Skin.Left;
				skin.BorderBottom = Properties.Skin.Bottom;
				skin.BorderBottomLeft = Properties.Skin.BottomLeft;
				skin.BorderBottomRight = Properties.Skin.BottomRight;
				skin.BorderTopSizing = SizingType.Tile;
				skin.BorderBottomSizing = SizingType.Tile;
				skin.BorderLeftSizing = SizingType.Tile;
				skin.BorderRightSizing = SizingType.Tile;
				skin.CloseButton.ImageNormal = Properties.Skin.Close;
				skin.CloseButton.ImageDisabled = Properties.Skin.Close;
				skin.CloseButton.ImageActive = Properties.Skin.ClosePressed;
				skin.CloseButton.ImageHover = Properties.Skin.CloseHot;
				skin.MaximizeButton.ImageNormal = Properties.Skin.Maximize;
				skin.MaximizeButton.ImageDisabled = Properties.Skin.Maximize;
				skin.MaximizeButton.ImageActive = Properties.Skin.MaximizePressed;
				skin.MaximizeButton.ImageHover = Properties.Skin.MaximizeHot;
				skin.MinimizeButton.ImageNormal = Properties.Skin.Minimize;
				skin.MinimizeButton.ImageDisabled = Properties.Skin.Minimize;
				skin.MinimizeButton.ImageActive = Properties.Skin.MinimizePressed;
				skin.MinimizeButton.ImageHover = Properties.Skin.MinimizeHot;
				skin.RestoreButton.ImageNormal = Properties.Skin.Restore;
				skin.RestoreButton.ImageDisabled = Properties.Skin.Restore;
				skin.RestoreButton.ImageActive = Properties.Skin.RestorePressed;
				skin.RestoreButton.ImageHover = Properties.Skin.RestoreHot;
				skin.ButtonSize = Properties.Skin.Close.Size;
				skin.ButtonSpacing = 1;
				skin.TitleDecal = Properties.Skin.TitleDecal;
				skin.TitleColor = Color.White;
				skin.TitleFont = new Font("Tahoma", 8.25f, FontStyle.Bold);
				skin.BorderSize = new Padding(4);
				skin.TitleBarSize = 21;
				return skin;
			}
		}
	}
}
