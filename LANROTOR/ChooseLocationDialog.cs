/*
 * Lets the user pick which of the given locations a named service should be imported into. The
 * drop-down starts with a placeholder entry, and the OK button is enabled only while a real
 * Location is selected; callers then read the choice from Location.
 */
using System;
using System.Windows.Forms;

using RENVATRA.Dialogs;

using LANROTOR.Recordsets;

namespace LANROTOR {
    public sealed partial class ChooseLocationDialog : DialogBase {
        public ChooseLocationDialog(Locations locations, string serviceName) {
            this.InitializeComponent();

            this.labelTitle.Text = string.Format("To which location would you like to import the service, \"{0}\"?", serviceName);

            this.comboLocations.Items.Add("Select a Location");
            foreach (Location location in locations) {
                this.comboLocations.Items.Add(location);
            }
            // Moving the selection from none to the placeholder raises SelectedIndexChanged, so OK
            // starts disabled.
            this.comboLocations.SelectedIndex = 0;
        }

        public Location Location {
            // Read this only while a real location is selected, because the placeholder entry is a
            // string, not a Location.
            get { return (Location)this.comboLocations.SelectedItem; }
        }

        private void comboLocations_SelectedIndexChanged(object sender, EventArgs e) {
            object item = this.comboLocations.SelectedItem;
            this.btnOK.Enabled = item is Location;
        }
    }
}
