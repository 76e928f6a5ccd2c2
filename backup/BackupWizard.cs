using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using LANROTOR;
using System.IO;
using LANROTOR.Recordsets;

namespace backup
{
    public sealed partial class BackupWizard : LANROTOR.Dialogs.LANROTORWizardBase
    {
	    #region Construction/Destruction
        public BackupWizard()
            : base()
        {
            InitializeComponent();

            string[] args = Environment.GetCommandLineArgs();
            // Starting with the "\restore" argument opens straight on the Restore tab.
            if (args.Length > 1 && args[1].Trim() == @"\restore")
            {
                radioRestore.Checked = true;
                tabWizard.SelectedIndex = 1; // Restore
                InitializeTab(1);
            }
            else
                InitializeTab(0);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
	    #endregion

	    #region Private Methods
        private void InitializeTab(int index)
        {
            switch (index)
            {
                default:
                    return;

                case 0: // Welcome
                    labelTitle.Text = "Backup/Restore Wizard";

                    // disallow backups without a user.mdb
                    radioBackup.Enabled = File.Exists(Globals.DataPath + "user.mdb");
                    // With no user.mdb, only a restore is possible.
                    if (!radioBackup.Enabled)
                        radioRestore.Checked = true;

                    btnPrev.Enabled = false;
                    btnNext.Enabled = true;
                    FinishOnNext = false;
                    break;

                case 1: // Restore
                    labelTitle.Text = "Choose file to restore";
                    RelistBackups();

                    btnPrev.Enabled = true;
                    // Next stays off until a backup is picked, since the list was just rebuilt.
                    btnNext.Enabled = (listBackups.SelectedIndex >= 0);
                    FinishOnNext = false;
                    break;

                case 2: // Progress
                    labelTitle.Text = radioBackup.Checked ? "Backing up user.mdb" : "Restoring user.mdb";
                    progressBar.Value = 0;
                    btnPrev.Enabled = false;
                    btnNext.Enabled = false;
                    FinishOnNext = false;

                    // For a restore the worker gets the selected date text; for a backup the
                    // argument is unused.
                    bwBackupRestore.RunWorkerAsync(listBackups.SelectedItem);
                    break;

                case 3: // Finished
                    labelTitle.Text = "Finished!";
                    btnPrev.Enabled = true;
                    btnNext.Enabled = true;
                    FinishOnNext = true;
                    break;
            }
        }

        bool CanOpenUserExclusively
        {
            get
            {
                try
                {
                    string path = Globals.DataPath + "user.mdb";
                    if (!File.Exists(path))
                        return true; // if it doesn't exist, we don't need to open it :)
                    
                    // Renaming away and back fails while another process holds the file open, so
                    // success means it is free. The Guid name keeps the temporary name from
                    // clashing.
                    string path2 = Globals.DataPath + Guid.NewGuid().ToString("N") + ".mdb";
                    File.Move(path, path2);
                    File.Move(path2, path);

                    return true;
                }
                catch (Exception)
                {
                    // Any failure, including a missing folder or denied access, counts as "in
                    // use".
                    return false;
                }
            }
        }

        private void RelistBackups()
        {
            listBackups.Items.Clear();
            foreach (string path in Directory.GetFiles(Globals.BackupPath, "*.bak"))
            {
                string sPath = Path.GetFileNameWithoutExtension(path);
                // Backup file names hold whole seconds, and 10,000,000 ticks make one second, so
                // "63500000000.bak" gives 635000000000000000 ticks. A name that isn't a whole
                // number makes long.Parse throw.
                DateTime dateFromPath;
                try
                {
                    long binToWrite = long.Parse(sPath) * 10000000;

                    dateFromPath = new DateTime(binToWrite);
                }
                catch (Exception)
                {
                    continue;
                }
                // The "F" text is the only thing kept per entry; DoRestore parses it back with
                // DateTime.TryParse, so this format must round-trip under the same culture.
                listBackups.Items.Add(dateFromPath.ToString("F"));
            }
        }
	    #endregion

        #region Event Handlers
        private void tabWizard_SelectedIndexChanged(object sender, EventArgs e)
        {
            InitializeTab(tabWizard.SelectedIndex);
        }

        private void bwBackupRestore_DoWork(object sender, DoWorkEventArgs e)
        {
            if (radioBackup.Checked)
                DoBackup();
            else
                DoRestore(e.Argument);
        }

        private void bwBackupRestore_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar.Value = e.ProgressPercentage;
        }

        private void bwBackupRestore_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs whether or not the work succeeded; both work methods catch their own
            // exceptions.
            tabWizard.SelectedTab = tabFinished;
        }

        private void listBackups_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnNext.Enabled = (listBackups.SelectedIndex >= 0);
        }
        #endregion 

        private void DoRestore(object item)
        {
            try
            {
                // Null means no backup was chosen; nothing is restored.
                if (item == null)
                    return;
                DateTime when;
                if (!DateTime.TryParse(item.ToString(), out when))
                {
                    RENVATRA.DebugLog.WriteLine("BackupWizard.RestoreUser: couldn't parse '" + item.ToString() + "'.");
                    return;
                }
                Globals.RestoreUser(when, new RENVATRA.BWProgress(bwBackupRestore));
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

	    private void DoBackup()
	    {
		    try
		    {
			    Globals.BackupUser(new RENVATRA.BWProgress(bwBackupRestore));
		    }
		    catch( Exception e )
            {
                MessageBox.Show(e.Message);
		    }
	    }

        private void ExitApplication(object sender, EventArgs e)
        {
            Application.Exit();
        }

        #region Wizard
        protected override void OnPrev()
        {
            // From Finished after a restore, 3 goes to 1 (Restore tab); after a backup, 3 goes to
            // 0 (Welcome), skipping both Progress and Restore.
            int index = tabWizard.SelectedIndex;

            if (index == 3) // if 'finished' tab, then back up two tabs.
                index--;

            if ((index == 2) && !radioRestore.Checked) // if 'progress' tab but we're not restoring, back up two tabs
                index--;

            index--;

            tabWizard.SelectedIndex = index;
        }

        protected override void OnNext()
        {
            int index = tabWizard.SelectedIndex;

            //
            // verify some stuff before continuing
            //
            if (index == 0) // welcome tab
            {
                if (!WaitForUserDatabase())
                    return;

                // if backing up, skip to the progrss page
                if (radioBackup.Checked)
                    index++;
            }

            if (index == 1) // restore tab
            {
                // A start on the Restore tab skipped Welcome's check.
                if (radioRestore.Checked && !WaitForUserDatabase())
                    return;
                // if restoring yes/no to make sure they want to erase the current database.
                if (radioRestore.Checked && MessageBox.Show(
                    "Warning: restoring your user database will overwrite your current user database. " +
                    "Any changes you've made since the backup you are restoring will be lost.",

                    "Lutheran Service Builder - Backup/Restore",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2)
                    == DialogResult.Cancel)
                    return;
            }

            // on to the progress screen
            index++;

            tabWizard.SelectedIndex = index;
        }

        /// <summary>
        /// Repeats until the file is free (true) or the user cancels (false), which leaves the
        /// wizard on its tab.
        /// </summary>
        private bool WaitForUserDatabase()
        {
            while( !CanOpenUserExclusively )
            {
                string message;
                // The process check only picks the wording of the message.
                if (Process.GetProcessesByName("LANROTOR").Length >= 1)
                    message = "You must close Lutheran Service Builder before backing up or resting the user database.";
                else
                    message = "The file \"user.mdb\" is in use. Please close any programs using it before backing up or restoring it.";

                if (MessageBox.Show(message,
                    "Lutheran Service Builder - Backup/Restore",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.Cancel)
                    return false;
            }
            return true;
        }

        protected override void OnFinish()
        {
            Application.Exit();
        }
        #endregion
    }
}
