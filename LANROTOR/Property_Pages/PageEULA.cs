/*
 * Shows license text read from a file, with accept and decline options. The page counts as valid
 * once either option is chosen, and each change raises data validation so the host can check
 * IsValid again.
 */
using System;
using System.IO;

namespace LANROTOR.Property_Pages {
    public sealed partial class PageEULA : RENVATRA.Dialogs.PropertyPage {
        public PageEULA() {
            this.InitializeComponent();
        }

        /// <summary>
        /// If no file exists at the path, the page shows empty text instead.
        /// </summary>
        public void Initialize(string path) {
            if (File.Exists(path)) {
                this.textEULA.Text = File.ReadAllText(path);
            }
            else {
                this.textEULA.Text = "";
            }
        }

        public bool IsValid {
            get { return this.radioAccept.Checked || this.radioDontAccept.Checked; }
        }

        /// <summary>
        /// This is false both when the user declines and when nothing is chosen yet, so check
        /// IsValid first.
        /// </summary>
        public bool Accept {
            get { return this.radioAccept.Checked; }
        }

        private void AcceptanceCheckChanged(object sender, EventArgs e) {
            this.OnDataValidated(EventArgs.Empty);
        }
    }
}
