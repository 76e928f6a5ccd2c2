// Owner: ui-content
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RENVATRA;
using RENVATRA.Dialogs.Html;
using LANROTOR.Recordsets;
using LANROTOR.UsageServices;

namespace LANROTOR
{
	/// <summary>
	/// Shows a hymn's melody or setting: its music slices (images of the systems, each with the
	/// text of its stanza) for the chosen stanzas, one under the other, at a zoom. It takes the
	/// size of the music, for a scrolling panel to hold it.
	/// </summary>
	public class MusicView : UserControl
	{
		private const int padding = 6;

		private Hymn hymn;
		private UsedTextMusic utm;
		private StanzaCollection stanzaMask;
		private MusicSliceCollection slices = new MusicSliceCollection();
		private Rectangle[] bounds = new Rectangle[0];
		private List<int> selected = new List<int>();
		private bool allowSelection;
		private bool isContentCopyrighted;
		private int zoom = 100;
		private KeyboardHook keyboardHook;
		private Brush brushSelected = new SolidBrush(Color.FromArgb(60, Color.DodgerBlue));

		public MusicView()
		{
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			this.BackColor = Color.White;
			this.keyboardHook = new KeyboardHook();
			this.keyboardHook.KeyDown += new KeyboardHookEventHandler(this.keyboardHook_KeyDown);
			this.keyboardHook.KeyUp += new KeyboardHookEventHandler(this.keyboardHook_KeyUp);
		}

		/// <summary>
		/// Shows the music of all the hymn's stanzas (none when hymn is null).
		/// </summary>
		public void DisplayHymn(Hymn hymn, UsedTextMusic utm)
		{
			this.DisplayHymn(hymn, utm, null);
		}

		/// <summary>
		/// Shows the music of the stanzas of the mask (all of them when the mask is null).
		/// </summary>
		public void DisplayHymn(Hymn hymn, UsedTextMusic utm, StanzaCollection stanzaMask)
		{
			this.hymn = hymn;
			this.utm = utm;
			this.stanzaMask = stanzaMask;
			this.ReloadHymn();
		}

		/// <summary>
		/// Shows the hymn again (after its music has changed).
		/// </summary>
		public void ReloadHymn()
		{
			MusicSliceCollection all = null;
			if (this.hymn != null) {
				if (this.utm == UsedTextMusic.Melody)
					all = this.hymn.MelodySliceCollection;
				else if (this.utm == UsedTextMusic.Setting)
					all = this.hymn.SettingSliceCollection;
			}
			this.slices = SelectSlices(all, this.stanzaMask);
			this.selected.Clear();
			this.LayoutSlices();
		}

		/// <summary>
		/// The slices of the stanzas of the mask, in order. A fixed slice (one of no stanza, as an
		/// introduction) is kept when a kept stanza slice follows it before the next fixed one, as
		/// MusicSliceCollection.ByStanza keeps them for one stanza.
		/// </summary>
		private static MusicSliceCollection SelectSlices(MusicSliceCollection all, StanzaCollection stanzaMask)
		{
			MusicSliceCollection result = new MusicSliceCollection();
			if (all == null)
				return result;
			if (stanzaMask == null)
				return all.Clone();
			for (int i = all.Count - 1; i >= 0; i--) {
				if (all[i].isFixed) {
					if (result.Count > 0 && !result[0].isFixed)
						result.Insert(0, all[i]);
				}
				else if (stanzaMask.Contains(all[i].stanzaID))
					result.Insert(0, all[i]);
			}
			return result;
		}

		private void LayoutSlices()
		{
			this.bounds = new Rectangle[this.slices.Count];
			int y = padding;
			int width = 0;
			for (int i = 0; i < this.slices.Count; i++) {
				Bitmap bitmap = this.slices[i].screenBitmap;
				Size size = bitmap == null ? Size.Empty : new Size(bitmap.Width * this.zoom / 100, bitmap.Height * this.zoom / 100);
				this.bounds[i] = new Rectangle(padding, y, size.Width, size.Height);
				y += size.Height;
				width = Math.Max(width, size.Width);
			}
			this.Size = new Size(width + 2 * padding, y + padding);
			this.Invalidate();
		}

		/// <summary>
		/// Whether the user may select slices (a click; Ctrl adds) and copy them (Ctrl+C).
		/// </summary>
		public bool AllowSelection
		{
			get { return this.allowSelection; }
			set
			{
				this.allowSelection = value;
				if (!value && this.selected.Count > 0) {
					this.selected.Clear();
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Whether what is shown may not be copied (copy and Print Screen are refused).
		/// </summary>
		public bool IsContentCopyrighted
		{
			get { return this.isContentCopyrighted; }
			set
			{
				if (this.isContentCopyrighted != value) {
					this.isContentCopyrighted = value;
					if (value)
						this.keyboardHook.Install();
					else
						this.keyboardHook.Uninstall();
				}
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
				if (value > 0 && this.zoom != value) {
					this.zoom = value;
					this.LayoutSlices();
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(this.BackColor);
			for (int i = 0; i < this.slices.Count; i++) {
				Bitmap bitmap = this.slices[i].screenBitmap;
				if (bitmap == null || !this.bounds[i].IntersectsWith(e.ClipRectangle))
					continue;
				e.Graphics.DrawImage(bitmap, this.bounds[i]);
				if (this.selected.Contains(i))
					e.Graphics.FillRectangle(this.brushSelected, this.bounds[i]);
			}
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (!this.allowSelection || e.Button != MouseButtons.Left)
				return;
			this.Focus();
			int index = Array.FindIndex(this.bounds, delegate(Rectangle r) { return r.Contains(e.Location); });
			if (ModifierKeys != Keys.Control)
				this.selected.Clear();
			if (index >= 0 && !this.selected.Remove(index))
				this.selected.Add(index);
			this.Invalidate();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (this.allowSelection && e.Control && (e.KeyCode == Keys.C || e.KeyCode == Keys.Insert))
				this.Copy();
		}

		/// <summary>
		/// Puts the selected slices (all of them when none is selected) on the clipboard as one
		/// picture, unless the music is copyrighted.
		/// </summary>
		private void Copy()
		{
			if (this.isContentCopyrighted) {
				MessageBox.Show(HtmlEditor.copyrightedMessage, HtmlEditor.copyrightedCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			List<Bitmap> bitmaps = new List<Bitmap>();
			for (int i = 0; i < this.slices.Count; i++)
				if ((this.selected.Count == 0 || this.selected.Contains(i)) && this.slices[i].bitmap != null)
					bitmaps.Add(this.slices[i].bitmap);
			if (bitmaps.Count == 0)
				return;
			int width = 0, height = 0;
			foreach (Bitmap bitmap in bitmaps) {
				width = Math.Max(width, bitmap.Width);
				height += bitmap.Height;
			}
			using (Bitmap picture = new Bitmap(width, height))
			using (Graphics g = Graphics.FromImage(picture)) {
				g.Clear(Color.White);
				int y = 0;
				foreach (Bitmap bitmap in bitmaps) {
					g.DrawImage(bitmap, 0, y, bitmap.Width, bitmap.Height);
					y += bitmap.Height;
				}
				Clipboard.SetImage(picture);
			}
		}

		private void keyboardHook_KeyDown(KeyboardHookEventArgs e)
		{
			if (this.isContentCopyrighted && this.Visible && e.Key == Keys.Snapshot)
				e.AllowKey = false;
		}

		private void keyboardHook_KeyUp(KeyboardHookEventArgs e)
		{
			if (this.isContentCopyrighted && this.Visible && e.Key == Keys.Snapshot && HtmlEditor.ShowPrintScreenBlockDialog)
				MessageBox.Show(HtmlEditor.copyrightedMessage, HtmlEditor.copyrightedCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				this.keyboardHook.Dispose();
				this.brushSelected.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
