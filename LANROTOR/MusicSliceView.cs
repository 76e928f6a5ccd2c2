// Owner: ui-content
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// Shows a picture of music on which the user marks where it is cut into slices (systems): a
	/// click adds a cut there, or takes away the cut it is on; a right click marks the slice it is
	/// in as fixed (not a line of text of a stanza, as a title or an introduction) or unmarks it.
	/// The view takes the size of the picture at its zoom, for a scrolling panel to hold it.
	/// </summary>
	public class MusicSliceView : UserControl
	{
		// How near (on screen) a click must be to a cut to take it away.
		private const int Grip = 4;

		private Bitmap music;
		private int zoom = 100;
		// The cuts, as rows of the picture, in order; and the tops of the slices marked fixed.
		private List<int> cuts = new List<int>();
		private List<int> fixedTops = new List<int>();
		// The slices of the marks, kept until the marks change (the stanzas later given to the
		// slices are given to these).
		private MusicSliceCollection slices;
		private Brush brushFixed = new SolidBrush(Color.FromArgb(70, Color.Gray));

		public MusicSliceView()
		{
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			this.BackColor = Color.White;
		}

		/// <summary>
		/// The picture sliced; setting it takes away the marks.
		/// </summary>
		public Bitmap Music
		{
			get { return this.music; }
			set
			{
				this.music = value;
				this.cuts.Clear();
				this.fixedTops.Clear();
				this.slices = null;
				this.Enabled = value != null;
				this.SizeToMusic();
			}
		}

		/// <summary>
		/// The slices the marks give, from top to bottom.
		/// </summary>
		public MusicSliceCollection MusicSliceCollection
		{
			get
			{
				if (this.slices == null) {
					this.slices = new MusicSliceCollection();
					if (this.music != null) {
						List<int> edges = new List<int>(this.cuts);
						edges.Insert(0, 0);
						edges.Add(this.music.Height);
						for (int i = 0; i + 1 < edges.Count; i++) {
							if (edges[i + 1] <= edges[i])
								continue;
							MusicSlice slice = new MusicSlice();
							slice.bitmap = this.music.Clone(new Rectangle(0, edges[i], this.music.Width, edges[i + 1] - edges[i]), this.music.PixelFormat);
							slice.isFixed = this.fixedTops.Contains(edges[i]);
							this.slices.Add(slice);
						}
					}
				}
				return this.slices;
			}
		}

		/// <summary>
		/// The zoom in percent.
		/// </summary>
		public int Zoom
		{
			get { return this.zoom; }
			set
			{
				if (value > 0) {
					this.zoom = value;
					this.SizeToMusic();
				}
			}
		}

		private void SizeToMusic()
		{
			if (this.music != null)
				this.Size = new Size(this.ToScreen(this.music.Width), this.ToScreen(this.music.Height));
			this.Invalidate();
		}

		private int ToScreen(int row)
		{
			return row * this.zoom / 100;
		}

		/// <summary>
		/// The top of the slice a row of the picture is in.
		/// </summary>
		private int TopOf(int row)
		{
			int top = 0;
			foreach (int cut in this.cuts)
				if (cut <= row)
					top = cut;
			return top;
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (this.music == null)
				return;
			int row = Math.Max(0, Math.Min(this.music.Height - 1, e.Y * 100 / this.zoom));
			if (e.Button == MouseButtons.Left) {
				int near = this.cuts.FindIndex(delegate(int cut) { return Math.Abs(this.ToScreen(cut) - e.Y) <= Grip; });
				if (near >= 0) {
					this.fixedTops.Remove(this.cuts[near]);
					this.cuts.RemoveAt(near);
				}
				else if (row > 0 && !this.cuts.Contains(row)) {
					this.cuts.Add(row);
					this.cuts.Sort();
					// The lower part of a fixed slice cut in two is not fixed.
				}
			}
			else if (e.Button == MouseButtons.Right) {
				int top = this.TopOf(row);
				if (!this.fixedTops.Remove(top))
					this.fixedTops.Add(top);
			}
			else
				return;
			this.slices = null;
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(this.BackColor);
			if (this.music == null)
				return;
			e.Graphics.DrawImage(this.music, new Rectangle(0, 0, this.Width, this.Height));
			foreach (int top in this.fixedTops) {
				int next = this.music.Height;
				foreach (int cut in this.cuts)
					if (cut > top) {
						next = cut;
						break;
					}
				e.Graphics.FillRectangle(this.brushFixed, 0, this.ToScreen(top), this.Width, this.ToScreen(next) - this.ToScreen(top));
			}
			foreach (int cut in this.cuts)
				e.Graphics.DrawLine(Pens.Red, 0, this.ToScreen(cut), this.Width, this.ToScreen(cut));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				this.brushFixed.Dispose();
			base.Dispose(disposing);
		}
	}
}
