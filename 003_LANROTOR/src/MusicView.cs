// Owner: ui-content
using System;
using System.Windows.Forms;
using LANROTOR.Recordsets;
using LANROTOR.UsageServices;

namespace LANROTOR
{
	/// <summary>
	/// Shows a hymn's melody or setting: its music slices with the text of the chosen stanzas.
	/// </summary>
	public class MusicView : UserControl
	{
		private Hymn hymn;
		private UsedTextMusic utm;
		private StanzaCollection stanzaMask;

		/// <summary>
		/// Shows the music of all the hymn's stanzas.
		/// </summary>
		public void DisplayHymn(Hymn hymn, UsedTextMusic utm)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// Shows the music of the stanzas of the mask.
		/// </summary>
		public void DisplayHymn(Hymn hymn, UsedTextMusic utm, StanzaCollection stanzaMask)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// Shows the hymn again (after its music has changed).
		/// </summary>
		public void ReloadHymn()
		{
			throw new NotImplementedException("skeleton");
		}

		public bool AllowSelection
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// Whether what is shown may not be copied (copy and Print Screen are refused).
		/// </summary>
		public bool IsContentCopyrighted
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// The zoom in percent.
		/// </summary>
		public int Zoom
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}
	}
}
