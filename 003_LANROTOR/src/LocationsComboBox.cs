// Owner: ui-shell
using System;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Chooses one of the user's locations.
	/// </summary>
	public class LocationsComboBox : ComboBox
	{
		private Preferences preferences;

		/// <summary>
		/// The selected location has changed.
		/// </summary>
		public event EventHandler SelectedLocationChanged;

		/// <summary>
		/// Lists the preferences' locations (and follows their changes).
		/// </summary>
		public void Init(Preferences preferences)
		{
			throw new NotImplementedException("skeleton");
		}

		public LANROTOR.Recordsets.Location SelectedLocation
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}
	}
}
