// Stands in for PowerPoint's window (see Application.cs): a plain window that lists the slides of the
// open presentations and draws the one chosen (its background, then the master's shapes and its own:
// pictures, text, tables), scaled to the window.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace PowerPoint
{
	internal sealed class Window : Form
	{
		private readonly Presentations presentations;
		private readonly ListBox list = new ListBox();
		private readonly PictureBox view = new PictureBox();

		private sealed class Entry
		{
			public Presentation presentation;
			public Slide slide;

			public override string ToString()
			{
				return this.slide.Name;
			}
		}

		internal Window(Presentations presentations)
		{
			this.presentations = presentations;
			this.Text = "Presentations";
			this.ClientSize = new Size(960, 560);
			this.list.Dock = DockStyle.Left;
			this.list.Width = 240;
			this.list.SelectedIndexChanged += delegate { this.view.Invalidate(); };
			this.view.Dock = DockStyle.Fill;
			this.view.BackColor = Color.DimGray;
			this.view.Paint += new PaintEventHandler(this.view_Paint);
			this.Controls.Add(this.view);
			this.Controls.Add(this.list);
		}

		/// <summary>
		/// Lists the slides as they are now and shows the window.
		/// </summary>
		internal void ShowPresentations()
		{
			this.list.Items.Clear();
			foreach (Presentation presentation in this.presentations.list)
			{
				foreach (Slide slide in presentation.Slides.list)
				{
					Entry entry = new Entry();
					entry.presentation = presentation;
					entry.slide = slide;
					this.list.Items.Add(entry);
				}
			}
			if (this.list.Items.Count > 0)
				this.list.SelectedIndex = 0;
			this.Show();
		}

		private void view_Paint(object sender, PaintEventArgs e)
		{
			Entry entry = this.list.SelectedItem as Entry;
			if (entry == null)
				return;
			PageSetup page = entry.presentation.PageSetup;
			// Pixels a point, the slide as large as the view allows.
			float scale = Math.Min(this.view.Width / page.SlideWidth, this.view.Height / page.SlideHeight);
			bool master = Convert.ToInt32(entry.slide.FollowMasterBackground) != 0;
			PaintFill(e.Graphics, (master ? entry.slide.Master.Background : entry.slide.Background).Fill, new RectangleF(0, 0, page.SlideWidth * scale, page.SlideHeight * scale));
			foreach (Shape shape in entry.slide.Master.Shapes.list)
				PaintShape(e.Graphics, shape, scale);
			foreach (Shape shape in entry.slide.Shapes.list)
				PaintShape(e.Graphics, shape, scale);
		}

		private static void PaintFill(Graphics graphics, FillFormat fill, RectangleF bounds)
		{
			switch ((int)fill.Type)
			{
				case 1:
					using (Brush brush = new SolidBrush(fill.ForeColor.ToColor()))
						graphics.FillRectangle(brush, bounds);
					break;
				case 3:
					// Only style 1, horizontal, runs top to bottom; every other gradient style is
					// drawn left to right, unlike PowerPoint.
					using (Brush brush = new LinearGradientBrush(bounds, fill.ForeColor.ToColor(), fill.BackColor.ToColor(), fill.GradientStyle == 1 ? 90f : 0f))
						graphics.FillRectangle(brush, bounds);
					break;
				case 4:
				case 6:
					using (Image image = Image.FromStream(new MemoryStream(fill.Image)))
					{
						if ((int)fill.Type == 6)
							graphics.DrawImage(image, bounds);
						else
							using (Brush brush = new TextureBrush(image))
								graphics.FillRectangle(brush, bounds);
					}
					break;
				// Pattern and background fills come out plain white here, unlike PowerPoint.
				default:
					graphics.FillRectangle(Brushes.White, bounds);
					break;
			}
		}

		private static void PaintShape(Graphics graphics, Shape shape, float scale)
		{
			RectangleF bounds = new RectangleF(shape.Left * scale, shape.Top * scale, shape.Width * scale, shape.Height * scale);
			if (shape.Kind == ShapeKind.Picture && shape.Picture != null)
			{
				using (Image image = Image.FromStream(new MemoryStream(shape.Picture)))
					graphics.DrawImage(image, bounds);
			}
			else if (shape.Kind == ShapeKind.Table)
			{
				float top = bounds.Top;
				for (int r = 1; r <= shape.Table.Rows.Count; r++)
				{
					float left = bounds.Left;
					float height = shape.Table.Rows.Item(r).Height * scale;
					for (int c = 1; c <= shape.Table.Columns.Count; c++)
					{
						float width = shape.Table.Columns.Item(c).Width * scale;
						// Cell borders are not drawn here, unlike PowerPoint, which draws each
						// visible one.
						PaintText(graphics, shape.Table.Cell(r, c).Shape.TextFrame, new RectangleF(left, top, width, height), scale);
						left += width;
					}
					top += height;
				}
			}
			else if (shape.TextFrame != null)
				PaintText(graphics, shape.TextFrame, bounds, scale);
			foreach (Shape item in shape.GroupItems)
				PaintShape(graphics, item, scale);
		}

		/// <summary>
		/// The frame's text in its font (the host's alignments: 1 left, 2 centre, 3 right; anchors:
		/// 1 top, 3 middle, 4 bottom).
		/// </summary>
		private static void PaintText(Graphics graphics, TextFrame frame, RectangleF bounds, float scale)
		{
			StringAlignment[] alignments = { StringAlignment.Near, StringAlignment.Near, StringAlignment.Center, StringAlignment.Far, StringAlignment.Far };
			FontStyle style = (frame.font.Bold ? FontStyle.Bold : FontStyle.Regular) | (frame.font.Italic ? FontStyle.Italic : FontStyle.Regular);
			using (System.Drawing.Font font = new System.Drawing.Font(frame.font.Name, Math.Max(1f, frame.font.Size * scale), style, GraphicsUnit.Pixel))
			using (Brush brush = new SolidBrush(frame.font.Color.ToColor()))
			using (StringFormat format = new StringFormat())
			{
				int anchor = Math.Min(4, (int)frame.VerticalAnchor);
				format.Alignment = alignments[Math.Min(4, (int)frame.paragraphFormat.Alignment)];
				format.LineAlignment = alignments[anchor == 3 ? 2 : anchor];
				graphics.DrawString(frame.text, font, brush, bounds, format);
			}
		}
	}
}
