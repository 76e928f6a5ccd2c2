// Owner: ui-content
using System;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// A button that plays (and stops) a MIDI file; enabled when it has a file.
	/// </summary>
	public class MIDIPlayer : UserControl
	{
		private string path;

		/// <summary>
		/// The MIDI file played (null or "" for none).
		/// </summary>
		public string Path
		{
			get { return this.path; }
			set { throw new NotImplementedException("skeleton"); }
		}
	}
}
