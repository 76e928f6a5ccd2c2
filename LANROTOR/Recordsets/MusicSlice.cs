/*
 * Holds music images tied to a stanza or marked fixed, and picks out the slices belonging to one
 * stanza.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Drawing;
using RENVATRA;

namespace LANROTOR.Recordsets {
	public sealed class MusicSlice {
		public Bitmap bitmap;
		private Bitmap _screenBitmap;
		/// <summary>
		/// Built on first read and cached; not rebuilt if bitmap is replaced later.
		/// </summary>
		public Bitmap screenBitmap {
			get {
				if (this._screenBitmap == null && this.bitmap != null) {
					Size size = Globals.GetSizeOfBitmapForScreen(this.bitmap);
					this._screenBitmap = Globals.Resize(this.bitmap, size);
				}
				return this._screenBitmap;
			}
		}
		public bool isFixed;
		public Guid stanzaID;
	}

	public sealed class MusicSliceCollection : Collection<MusicSlice> {
		public MusicSliceCollection Clone() {
			MusicSliceCollection result = new MusicSliceCollection();
			foreach (MusicSlice ele in this)
				result.Add(ele);
			return result;
		}
		public MusicSliceCollection ByStanza(Stanza stanza) {
			return this.ByStanza(stanza, true);
		}
		public MusicSliceCollection ByStanza(Stanza stanza, bool includeFixed) {
			MusicSliceCollection clone = new MusicSliceCollection();
			// Walking backward makes clone[0] the next kept slice, so a fixed slice stays only
			// directly before a stanza match: [F1, A, F2, B] for stanza A gives [F1, A].
			for (int i = this.Count - 1; i >= 0; i--) {
				if (this[i].isFixed) {
					if (includeFixed && clone.Count > 0 && !clone[0].isFixed)
						clone.Insert(0, this[i]);
				}
				else if (this[i].stanzaID == stanza.id)
					clone.Insert(0, this[i]);
			}
			return clone;
		}
	}
}
