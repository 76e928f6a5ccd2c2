/*
 * Asks whether to download pending updates, with Yes/No buttons and a hidden Details list. The
 * constructor builds the prompt from updates.totalRecordChanges and sizes the form around the
 * label. It then adds one list item for each recordset that has changes, grouped by its group
 * string. A keyboard hook lets Y and N close the dialog as OK or Cancel; the hook is installed in
 * the constructor and disposed with the form. Details reveals the list and enlarges the form, and
 * OnSizeChanged stretches the list to fit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RENVATRA;
using RENVATRA.Dialogs;
using LANROTOR.Properties;
using System.Resources;

namespace LANROTOR {
	public sealed partial class UpdatesChooser : DialogBase {

		/// <summary>
		/// Installed in the constructor and released in Dispose; it delivers key-up events to
		/// keyboardHook_KeyUp.
		/// </summary>
		private KeyboardHook keyboardHook;
		public UpdatesChooser(UpdatePackage updates) {
			InitializeComponent();

            keyboardHook = new KeyboardHook();
            keyboardHook.KeyUp += new KeyboardHookEventHandler(keyboardHook_KeyUp);
            keyboardHook.Install();

            Bitmap icon = SystemIcons.Question.ToBitmap();
            pictureIcon.Size = icon.Size;
            pictureIcon.Image = icon;

            labelText.Left = pictureIcon.Right + 16;
            // For example, a count of 1 gives "There is 1 updated record available", and 3 gives
            // "There are 3 updated records available".
            labelText.Text = string.Format("There {0} {1} updated {2} available for download.\r\n\r\nWould you like to download updates now?",
                updates.totalRecordChanges == 1 ? "is" : "are",
                updates.totalRecordChanges,
                updates.totalRecordChanges == 1 ? "record" : "records");

            listView1.Top = labelText.Bottom + 8;
            listView1.Width = labelText.Width;
            // The column stays 8 pixels narrower than the list; OnSizeChanged keeps the same
            // margin later on.
            listView1.Columns[0].Width = listView1.Width - 8;

            Size = new Size(
                labelText.Right + 16,
                labelText.Bottom + 78);

            RepositionButtons();

            foreach(RecordsetChanges c in updates.changes) {
                // Recordsets with no changes get no item.
                if (c.total == 0) { continue; }
                ListViewItem item = listView1.Items.Add(string.Format("{0} {1} to {2} ({3})", c.total, c.total == 1 ? "change" : "changes", c.recordset.Name,
                    Utilities.SizeInBytesToString((long)c.sizeOfUpdate, Utilities.GetSizeInBytesUnits((long)c.sizeOfUpdate), DisplayUnits.Abbreviated)));

                // find or create the group this recordset is part of
                bool found = false;
                // An item joins the existing group whose Name equals c.group. Otherwise a group is
                // created with that string as both its key and its header, so recordsets sharing a
                // group string end up together.
                foreach (ListViewGroup lvg in listView1.Groups) {
                    if (lvg.Name == c.group) {
                        lvg.Items.Add(item);
                        found = true;
                        break;
                    }
                }
                if (!found) {
                    ListViewGroup lvg = listView1.Groups.Add(c.group, c.group);
                    lvg.Items.Add(item);
                }
            }
		}

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (keyboardHook != null) {
                    keyboardHook.Dispose();
                }
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            if (this.Created)
            {
                // Runs only once the window exists. The list is kept 86 pixels narrower than the
                // form and 40 pixels above the client bottom.
                listView1.Size = new System.Drawing.Size(this.Width - 86, this.ClientSize.Height - (listView1.Top + 40));
                listView1.Columns[0].Width = listView1.Width - 8;
            }

            base.OnSizeChanged(e);
        }

        private void btnOK_LocationChanged(object sender, EventArgs e) {
            RepositionButtons();
        }

        private void RepositionButtons()
        {
            // Places Details to the left of Yes, using the same gap as between Yes and No. With
            // Yes at 189 and No at 270, d = 81, so Details goes to 108.
            int d = btnCancel.Left - btnOK.Left;
            btnAdvanced.Location = new Point(btnOK.Left - d, btnOK.Top);
        }

        private void btnAdvanced_Click(object sender, EventArgs e) {
            btnAdvanced.Visible = false;
            // Adds 120 scaled by the display factor, making room for the list that is shown next.
            Height += (int)(Utilities.AutoScaleFactor.Height * 120);
            listView1.Visible = true;
        }

        private void keyboardHook_KeyUp(KeyboardHookEventArgs e) {
            if (e.Key == Keys.Y) {
                // Setting DialogResult closes the modal dialog; keys other than Y and N are
                // ignored.
                DialogResult = DialogResult.OK;
            } else if (e.Key == Keys.N) {
                DialogResult = DialogResult.Cancel;
            }
        }
    }
}
