// Owner: ui-shell
using System;
using System.Windows.Forms;
using LANROTOR.Recordsets;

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

		public LocationsComboBox()
		{
			this.DropDownStyle = ComboBoxStyle.DropDownList;
		}

		/// <summary>
		/// Lists the preferences' locations (and follows their changes).
		/// </summary>
		public void Init(Preferences preferences)
		{
			if(this.preferences != null)
				this.preferences.Locations.RecordsetUpdated -= new EventHandler(this.Locations_RecordsetUpdated);
			this.preferences = preferences;
			this.preferences.Locations.RecordsetUpdated += new EventHandler(this.Locations_RecordsetUpdated);
			this.FillList();
		}

		/// <summary>
		/// The location chosen; null when none is. A location that is not (or no longer) listed
		/// cannot be chosen.
		/// </summary>
		public Location SelectedLocation
		{
			get { return this.SelectedItem as Location; }
			set
			{
				if(value == null || !this.Items.Contains(value))
					this.SelectedIndex = -1;
				else
					this.SelectedItem = value;
			}
		}

		/// <summary>
		/// Lists the locations that are kept; the one chosen stays chosen while it is listed, else
		/// the first is chosen (as on the location pages of the preferences).
		/// </summary>
		private void FillList()
		{
			Location selected = this.SelectedLocation;
			this.BeginUpdate();
			this.Items.Clear();
			foreach(Location location in this.preferences.Locations)
			{
				if(!location.IsDeleted)
					this.Items.Add(location);
			}
			this.EndUpdate();
			if(selected == null && this.Items.Count > 0)
				selected = (Location)this.Items[0];
			this.SelectedLocation = selected;
			if(this.SelectedLocation != selected)
				this.OnSelectedLocationChanged(EventArgs.Empty);
		}

		private void Locations_RecordsetUpdated(object sender, EventArgs e)
		{
			this.FillList();
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			this.OnSelectedLocationChanged(e);
		}

		protected virtual void OnSelectedLocationChanged(EventArgs e)
		{
			if(this.SelectedLocationChanged != null)
				this.SelectedLocationChanged(this, e);
		}
	}
}
