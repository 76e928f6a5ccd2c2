// Owner: ui-content
using System;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// Chooses one of a hymnal's tunes.
	/// </summary>
	public class TuneChooser : RENVATRA.Dialogs.DialogBase
	{
		private readonly Tunes tunes;

		public TuneChooser(Tunes tunes, Tune selected)
		{
			this.tunes = tunes;
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
		}

		/// <summary>
		/// The tune chosen.
		/// </summary>
		public Tune SelectedTune
		{
			get { throw new NotImplementedException("skeleton"); }
		}
	}
}
