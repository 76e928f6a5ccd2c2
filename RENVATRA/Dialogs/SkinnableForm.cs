using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RENVATRA.Dialogs
{
	/// <summary>
	/// A window that keeps its place (PersistantWindowForm) and can wear a Skin. A skinned window
	/// draws its own frame: the skin's border bitmaps around it, and in the title bar the skin's
	/// menu, decal, the caption and the caption buttons. The frame is the window's Padding, so the
	/// controls stay inside it. With the mouse the frame does what a window frame does: the title
	/// bar moves the window, the border sizes it, and the buttons minimize, maximize or restore,
	/// close and ask for help; the menu opens the window's menu.
	/// </summary>
	public class SkinnableForm : PersistantWindowForm
	{
		// The parts of a window frame, as non-client hit tests name them.
		protected const int HTNOWHERE = 0;
		protected const int HTCLIENT = 1;
		protected const int HTCAPTION = 2;
		protected const int HTSYSMENU = 3;
		protected const int HTMINBUTTON = 8;
		protected const int HTMAXBUTTON = 9;
		protected const int HTLEFT = 10;
		protected const int HTRIGHT = 11;
		protected const int HTTOP = 12;
		protected const int HTTOPLEFT = 13;
		protected const int HTTOPRIGHT = 14;
		protected const int HTBOTTOM = 15;
		protected const int HTBOTTOMLEFT = 16;
		protected const int HTBOTTOMRIGHT = 17;
		protected const int HTBORDER = 18;
		protected const int HTCLOSE = 20;
		protected const int HTHELP = 21;

		private Skin skin;
		private bool skinned;
		private bool sizable;
		private FormBorderStyle unskinnedBorderStyle;
		private Padding unskinnedPadding;
		private int hitDown = HTNOWHERE;
		private int hitOver = HTNOWHERE;
		private Point downPoint;
		private Rectangle downBounds;
		private ContextMenuStrip windowMenu;

		public SkinnableForm()
		{
		}

		/// <param name="keyPath">The registry key the window keeps its place under.</param>
		public SkinnableForm(string keyPath)
			: base(keyPath)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && windowMenu != null)
				windowMenu.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// The skin the window wears, or null.
		/// </summary>
		public Skin Skin
		{
			get { return skin; }
		}

		/// <summary>
		/// Dresses the window in the skin, or in the system's frame again when the skin is null.
		/// </summary>
		public void ApplySkin(Skin skin)
		{
			this.skin = skin;
			if (skin != null)
			{
				if (!skinned)
				{
					unskinnedBorderStyle = FormBorderStyle;
					unskinnedPadding = Padding;
					skinned = true;
				}
				sizable = unskinnedBorderStyle == FormBorderStyle.Sizable || unskinnedBorderStyle == FormBorderStyle.SizableToolWindow;
				FormBorderStyle = FormBorderStyle.None;
				Padding = new Padding(unskinnedPadding.Left + skin.BorderSize.Left,
					unskinnedPadding.Top + skin.BorderSize.Top + skin.TitleBarSize,
					unskinnedPadding.Right + skin.BorderSize.Right,
					unskinnedPadding.Bottom + skin.BorderSize.Bottom);
				SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
			}
			else if (skinned)
			{
				FormBorderStyle = unskinnedBorderStyle;
				Padding = unskinnedPadding;
				skinned = false;
			}
			hitDown = HTNOWHERE;
			hitOver = HTNOWHERE;
			Invalidate();
		}

		#region Frame geometry

		private Rectangle TitleBar
		{
			get
			{
				return new Rectangle(skin.BorderSize.Left, skin.BorderSize.Top,
					Width - skin.BorderSize.Horizontal, skin.TitleBarSize);
			}
		}

		private Rectangle MenuBounds
		{
			get
			{
				if (skin.Menu == null)
					return Rectangle.Empty;
				Rectangle title = TitleBar;
				return new Rectangle(title.Left + 2, title.Top + (title.Height - skin.Menu.Height) / 2, skin.Menu.Width, skin.Menu.Height);
			}
		}

		/// <summary>
		/// The place of a caption button, from the right of the title bar: close, maximize or
		/// restore, minimize, help. Empty for a button the window does not have.
		/// </summary>
		private Rectangle ButtonBounds(int hit)
		{
			Rectangle title = TitleBar;
			Size size = skin.ButtonSize;
			int right = title.Right - 2;
			int top = title.Top + (title.Height - size.Height) / 2;
			int[] order = { HTCLOSE, HTMAXBUTTON, HTMINBUTTON, HTHELP };
			foreach (int button in order)
			{
				if (!HasButton(button))
					continue;
				if (button == hit)
					return new Rectangle(right - size.Width, top, size.Width, size.Height);
				right -= size.Width + skin.ButtonSpacing;
			}
			return Rectangle.Empty;
		}

		private bool HasButton(int hit)
		{
			if (!ControlBox)
				return false;
			switch (hit)
			{
				case HTCLOSE: return true;
				case HTMAXBUTTON: return MaximizeBox;
				case HTMINBUTTON: return MinimizeBox;
				case HTHELP: return HelpButton && !MaximizeBox && !MinimizeBox;
			}
			return false;
		}

		private CustomBorderButtonAppearance ButtonAppearance(int hit)
		{
			switch (hit)
			{
				case HTCLOSE: return skin.CloseButton;
				case HTMAXBUTTON: return WindowState == FormWindowState.Maximized ? skin.RestoreButton : skin.MaximizeButton;
				case HTMINBUTTON: return skin.MinimizeButton;
				default: return skin.HelpButton;
			}
		}

		/// <summary>
		/// The part of the skinned window at the point, in the window's coordinates.
		/// </summary>
		protected int HitTest(Point point)
		{
			if (!ClientRectangle.Contains(point))
				return HTNOWHERE;
			foreach (int button in new int[] { HTCLOSE, HTMAXBUTTON, HTMINBUTTON, HTHELP })
			{
				if (ButtonBounds(button).Contains(point))
					return button;
			}
			if (MenuBounds.Contains(point))
				return HTSYSMENU;
			if (sizable && WindowState == FormWindowState.Normal)
			{
				int edge = skin.SizingBorderWidth;
				int corner = skin.SizingCornerOffset;
				bool left = point.X < edge, right = point.X >= Width - edge;
				bool top = point.Y < edge, bottom = point.Y >= Height - edge;
				bool nearLeft = point.X < corner, nearRight = point.X >= Width - corner;
				bool nearTop = point.Y < corner, nearBottom = point.Y >= Height - corner;
				if ((top && nearLeft) || (left && nearTop)) return HTTOPLEFT;
				if ((top && nearRight) || (right && nearTop)) return HTTOPRIGHT;
				if ((bottom && nearLeft) || (left && nearBottom)) return HTBOTTOMLEFT;
				if ((bottom && nearRight) || (right && nearBottom)) return HTBOTTOMRIGHT;
				if (left) return HTLEFT;
				if (right) return HTRIGHT;
				if (top) return HTTOP;
				if (bottom) return HTBOTTOM;
			}
			if (point.Y < TitleBar.Bottom)
				return HTCAPTION;
			Rectangle client = new Rectangle(skin.BorderSize.Left, TitleBar.Bottom,
				Width - skin.BorderSize.Horizontal, Height - TitleBar.Bottom - skin.BorderSize.Bottom);
			return client.Contains(point) ? HTCLIENT : HTBORDER;
		}

		#endregion

		#region Painting

		protected override void OnPaint(PaintEventArgs e)
		{
			if (skin != null)
			{
				using (Region clip = new Region(e.ClipRectangle))
					OnNonClientPaint(new NonClientPaintEventArgs(e.Graphics, new Rectangle(Point.Empty, Size), clip, Form.ActiveForm == this));
			}
			base.OnPaint(e);
		}

		/// <summary>
		/// Paints the skin's frame: corners at their size, edges after their sizing types, then the
		/// title bar.
		/// </summary>
		protected virtual void OnNonClientPaint(NonClientPaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle bounds = e.Bounds;
			Size topLeft = SizeOf(skin.BorderTopLeft), topRight = SizeOf(skin.BorderTopRight);
			Size bottomLeft = SizeOf(skin.BorderBottomLeft), bottomRight = SizeOf(skin.BorderBottomRight);
			DrawPart(g, skin.BorderTopSizing, skin.BorderTop, new Rectangle(topLeft.Width, 0,
				bounds.Width - topLeft.Width - topRight.Width, SizeOf(skin.BorderTop).Height));
			DrawPart(g, skin.BorderBottomSizing, skin.BorderBottom, new Rectangle(bottomLeft.Width, bounds.Height - SizeOf(skin.BorderBottom).Height,
				bounds.Width - bottomLeft.Width - bottomRight.Width, SizeOf(skin.BorderBottom).Height));
			DrawPart(g, skin.BorderLeftSizing, skin.BorderLeft, new Rectangle(0, topLeft.Height,
				SizeOf(skin.BorderLeft).Width, bounds.Height - topLeft.Height - bottomLeft.Height));
			DrawPart(g, skin.BorderRightSizing, skin.BorderRight, new Rectangle(bounds.Width - SizeOf(skin.BorderRight).Width, topRight.Height,
				SizeOf(skin.BorderRight).Width, bounds.Height - topRight.Height - bottomRight.Height));
			DrawPart(g, SizingType.FixedSize, skin.BorderTopLeft, new Rectangle(Point.Empty, topLeft));
			DrawPart(g, SizingType.FixedSize, skin.BorderTopRight, new Rectangle(new Point(bounds.Width - topRight.Width, 0), topRight));
			DrawPart(g, SizingType.FixedSize, skin.BorderBottomLeft, new Rectangle(new Point(0, bounds.Height - bottomLeft.Height), bottomLeft));
			DrawPart(g, SizingType.FixedSize, skin.BorderBottomRight, new Rectangle(new Point(bounds.Width - bottomRight.Width, bounds.Height - bottomRight.Height), bottomRight));

			Rectangle title = TitleBar;
			int left = title.Left + 4;
			if (skin.Menu != null)
			{
				DrawUtil.DrawImageUnscaled(g, skin.Menu, MenuBounds.X, MenuBounds.Y);
				left = MenuBounds.Right + 4;
			}
			if (skin.TitleDecal != null)
			{
				DrawUtil.DrawImageUnscaled(g, skin.TitleDecal, left, title.Top + (title.Height - skin.TitleDecal.Height) / 2);
				left += skin.TitleDecal.Width + 4;
			}
			int right = title.Right;
			foreach (int button in new int[] { HTCLOSE, HTMAXBUTTON, HTMINBUTTON, HTHELP })
			{
				Rectangle place = ButtonBounds(button);
				if (place.IsEmpty)
					continue;
				right = Math.Min(right, place.Left);
				CustomBorderButtonAppearance appearance = ButtonAppearance(button);
				Bitmap image = appearance.ImageNormal;
				if (!Enabled)
					image = appearance.ImageDisabled;
				else if (hitDown == button && hitOver == button)
					image = appearance.ImageActive;
				else if (hitOver == button)
					image = appearance.ImageHover;
				if (image != null)
					g.DrawImage(image, place);
			}
			if (skin.TitleFont != null)
			{
				Rectangle caption = Rectangle.FromLTRB(left, title.Top, right - 4, title.Bottom);
				TextRenderer.DrawText(g, Text, skin.TitleFont, caption, skin.TitleColor,
					TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
			}
		}

		private static Size SizeOf(Bitmap bitmap)
		{
			return bitmap == null ? Size.Empty : bitmap.Size;
		}

		private static void DrawPart(Graphics graphics, SizingType sizing, Bitmap bitmap, Rectangle bounds)
		{
			if (bitmap != null && bounds.Width > 0 && bounds.Height > 0)
				DrawUtil.DrawImage(graphics, sizing, bitmap, bounds);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (skin != null) Invalidate();
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			if (skin != null) Invalidate();
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			if (skin != null) Invalidate();
		}

		#endregion

		#region Mouse

		protected override void OnMouseDown(MouseEventArgs e)
		{
			int hit = skin == null ? HTCLIENT : HitTest(e.Location);
			if (hit == HTCLIENT)
			{
				base.OnMouseDown(e);
				return;
			}
			NonClientMouseEventArgs args = new NonClientMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta, hit);
			OnNonClientMouseDown(args);
			if (!args.Handled)
				base.OnMouseDown(e);
		}

		/// <summary>
		/// A press of the left button on the frame: a double click on the title bar maximizes or
		/// restores, the menu opens the window's menu, and the title bar, the border and the buttons
		/// follow the mouse until it is released.
		/// </summary>
		protected virtual void OnNonClientMouseDown(NonClientMouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;
			e.Handled = true;
			if (e.HitTest == HTCAPTION && e.Clicks > 1)
			{
				if (MaximizeBox)
					WindowState = WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
				return;
			}
			if (e.HitTest == HTSYSMENU)
			{
				ShowWindowMenu(new Point(MenuBounds.Left, MenuBounds.Bottom));
				return;
			}
			hitDown = e.HitTest;
			downPoint = PointToScreen(e.Location);
			downBounds = Bounds;
			Invalidate(TitleBar);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (skin == null)
			{
				base.OnMouseMove(e);
				return;
			}
			if (hitDown != HTNOWHERE)
			{
				Track(PointToScreen(e.Location));
				int over = HitTest(e.Location);
				if (over != hitOver)
				{
					hitOver = over;
					Invalidate(TitleBar);
				}
				return;
			}
			int hit = HitTest(e.Location);
			if (hit != hitOver)
			{
				hitOver = hit;
				Cursor = CursorFor(hit);
				Invalidate(TitleBar);
			}
			base.OnMouseMove(e);
		}

		/// <summary>
		/// Moves or sizes the window after the mouse, from where it was pressed.
		/// </summary>
		private void Track(Point screen)
		{
			int dx = screen.X - downPoint.X, dy = screen.Y - downPoint.Y;
			if (hitDown == HTCAPTION)
			{
				if (WindowState == FormWindowState.Normal)
					Location = new Point(downBounds.X + dx, downBounds.Y + dy);
				return;
			}
			Rectangle r = downBounds;
			int left = r.Left, top = r.Top, right = r.Right, bottom = r.Bottom;
			if (hitDown == HTLEFT || hitDown == HTTOPLEFT || hitDown == HTBOTTOMLEFT) left += dx;
			if (hitDown == HTRIGHT || hitDown == HTTOPRIGHT || hitDown == HTBOTTOMRIGHT) right += dx;
			if (hitDown == HTTOP || hitDown == HTTOPLEFT || hitDown == HTTOPRIGHT) top += dy;
			if (hitDown == HTBOTTOM || hitDown == HTBOTTOMLEFT || hitDown == HTBOTTOMRIGHT) bottom += dy;
			if (left == r.Left && top == r.Top && right == r.Right && bottom == r.Bottom)
				return;
			Size minimum = new Size(Math.Max(MinimumSize.Width, skin.BorderSize.Horizontal + 2 * skin.SizingCornerOffset),
				Math.Max(MinimumSize.Height, skin.BorderSize.Vertical + skin.TitleBarSize));
			if (right - left < minimum.Width)
			{
				if (left != r.Left) left = right - minimum.Width;
				else right = left + minimum.Width;
			}
			if (bottom - top < minimum.Height)
			{
				if (top != r.Top) top = bottom - minimum.Height;
				else bottom = top + minimum.Height;
			}
			Bounds = Rectangle.FromLTRB(left, top, right, bottom);
		}

		private static Cursor CursorFor(int hit)
		{
			switch (hit)
			{
				case HTLEFT:
				case HTRIGHT: return Cursors.SizeWE;
				case HTTOP:
				case HTBOTTOM: return Cursors.SizeNS;
				case HTTOPLEFT:
				case HTBOTTOMRIGHT: return Cursors.SizeNWSE;
				case HTTOPRIGHT:
				case HTBOTTOMLEFT: return Cursors.SizeNESW;
			}
			return Cursors.Default;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			int hit = skin == null ? HTCLIENT : HitTest(e.Location);
			if (hitDown == HTNOWHERE && hit == HTCLIENT)
			{
				base.OnMouseUp(e);
				return;
			}
			NonClientMouseEventArgs args = new NonClientMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta, hit);
			OnNonClientMouseUp(args);
			if (!args.Handled)
				base.OnMouseUp(e);
		}

		/// <summary>
		/// The release of the left button: a caption button pressed and released on it acts.
		/// </summary>
		protected virtual void OnNonClientMouseUp(NonClientMouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left || hitDown == HTNOWHERE)
				return;
			e.Handled = true;
			int pressed = hitDown;
			hitDown = HTNOWHERE;
			Invalidate(TitleBar);
			if (pressed != e.HitTest)
				return;
			switch (pressed)
			{
				case HTCLOSE:
					Close();
					break;
				case HTMAXBUTTON:
					WindowState = WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
					break;
				case HTMINBUTTON:
					WindowState = FormWindowState.Minimized;
					break;
				case HTHELP:
					OnHelpButtonClicked(new CancelEventArgs());
					break;
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			if (skin != null && hitOver != HTNOWHERE && hitDown == HTNOWHERE)
			{
				hitOver = HTNOWHERE;
				Cursor = Cursors.Default;
				Invalidate(TitleBar);
			}
			base.OnMouseLeave(e);
		}

		#endregion

		/// <summary>
		/// The window's menu: restore, minimize, maximize and close, as far as the window has them.
		/// </summary>
		private void ShowWindowMenu(Point location)
		{
			if (windowMenu == null)
				windowMenu = new ContextMenuStrip();
			windowMenu.Items.Clear();
			ToolStripItem restore = windowMenu.Items.Add("&Restore", null, delegate { WindowState = FormWindowState.Normal; });
			restore.Enabled = WindowState != FormWindowState.Normal;
			windowMenu.Items.Add("Mi&nimize", null, delegate { WindowState = FormWindowState.Minimized; }).Enabled = MinimizeBox;
			windowMenu.Items.Add("Ma&ximize", null, delegate { WindowState = FormWindowState.Maximized; }).Enabled =
				MaximizeBox && WindowState != FormWindowState.Maximized;
			windowMenu.Items.Add(new ToolStripSeparator());
			windowMenu.Items.Add("&Close", null, delegate { Close(); });
			windowMenu.Show(this, location);
		}
	}
}
