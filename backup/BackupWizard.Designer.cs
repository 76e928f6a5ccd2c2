namespace backup
{
    partial class BackupWizard
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.tabWelcome = new System.Windows.Forms.TabPage();
            this.groupOptions = new System.Windows.Forms.GroupBox();
            this.radioRestore = new System.Windows.Forms.RadioButton();
            this.radioBackup = new System.Windows.Forms.RadioButton();
            this.tabRestore = new System.Windows.Forms.TabPage();
            this.listBackups = new System.Windows.Forms.ListBox();
            this.labelChoose = new System.Windows.Forms.Label();
            this.tabProgress = new System.Windows.Forms.TabPage();
            this.labelProgress = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.tabFinished = new System.Windows.Forms.TabPage();
            this.bwBackupRestore = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.pictureSpacer)).BeginInit();
            this.tabWizard.SuspendLayout();
            this.panelSpacer.SuspendLayout();
            this.panelWizardStepTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureWizard)).BeginInit();
            this.tabWelcome.SuspendLayout();
            this.groupOptions.SuspendLayout();
            this.tabRestore.SuspendLayout();
            this.tabProgress.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(444, 285);
            this.btnCancel.Click += new System.EventHandler(this.ExitApplication);
            // 
            // btnPrev
            // 
            this.btnPrev.Location = new System.Drawing.Point(282, 285);
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(363, 285);
            // 
            // pictureSpacer
            // 
            this.pictureSpacer.Size = new System.Drawing.Size(501, 4);
            // 
            // tabWizard
            // 
            this.tabWizard.Controls.Add(this.tabWelcome);
            this.tabWizard.Controls.Add(this.tabRestore);
            this.tabWizard.Controls.Add(this.tabProgress);
            this.tabWizard.Controls.Add(this.tabFinished);
            this.tabWizard.Size = new System.Drawing.Size(365, 230);
            this.tabWizard.SelectedIndexChanged += new System.EventHandler(this.tabWizard_SelectedIndexChanged);
            // 
            // panelSpacer
            // 
            this.panelSpacer.Location = new System.Drawing.Point(16, 268);
            this.panelSpacer.Size = new System.Drawing.Size(501, 16);
            // 
            // panelWizardStepTitle
            // 
            this.panelWizardStepTitle.Size = new System.Drawing.Size(365, 18);
            // 
            // labelTitle
            // 
            this.labelTitle.Size = new System.Drawing.Size(349, 20);
            // 
            // pictureWizard
            // 
            this.pictureWizard.Size = new System.Drawing.Size(136, 248);
            // 
            // tabWelcome
            // 
            this.tabWelcome.Controls.Add(this.groupOptions);
            this.tabWelcome.Location = new System.Drawing.Point(4, 22);
            this.tabWelcome.Name = "tabWelcome";
            this.tabWelcome.Padding = new System.Windows.Forms.Padding(3);
            this.tabWelcome.Size = new System.Drawing.Size(357, 204);
            this.tabWelcome.TabIndex = 0;
            this.tabWelcome.Text = "Welcome";
            // 
            // groupOptions
            // 
            this.groupOptions.Controls.Add(this.radioRestore);
            this.groupOptions.Controls.Add(this.radioBackup);
            this.groupOptions.Location = new System.Drawing.Point(8, 14);
            this.groupOptions.Name = "groupOptions";
            this.groupOptions.Size = new System.Drawing.Size(338, 91);
            this.groupOptions.TabIndex = 0;
            this.groupOptions.TabStop = false;
            this.groupOptions.Text = "What do you want to do?";
            // 
            // radioRestore
            // 
            this.radioRestore.AutoSize = true;
            this.radioRestore.Location = new System.Drawing.Point(16, 55);
            this.radioRestore.Name = "radioRestore";
            this.radioRestore.Size = new System.Drawing.Size(135, 17);
            this.radioRestore.TabIndex = 2;
            this.radioRestore.Text = "Restore user database.";
            this.radioRestore.UseVisualStyleBackColor = true;
            // 
            // radioBackup
            // 
            this.radioBackup.AutoSize = true;
            this.radioBackup.Checked = true;
            this.radioBackup.Location = new System.Drawing.Point(16, 28);
            this.radioBackup.Name = "radioBackup";
            this.radioBackup.Size = new System.Drawing.Size(138, 17);
            this.radioBackup.TabIndex = 1;
            this.radioBackup.TabStop = true;
            this.radioBackup.Text = "Back up user database.";
            this.radioBackup.UseVisualStyleBackColor = true;
            // 
            // tabRestore
            // 
            this.tabRestore.Controls.Add(this.listBackups);
            this.tabRestore.Controls.Add(this.labelChoose);
            this.tabRestore.Location = new System.Drawing.Point(4, 22);
            this.tabRestore.Name = "tabRestore";
            this.tabRestore.Padding = new System.Windows.Forms.Padding(3);
            this.tabRestore.Size = new System.Drawing.Size(510, 329);
            this.tabRestore.TabIndex = 1;
            this.tabRestore.Text = "Restore";
            // 
            // listBackups
            // 
            this.listBackups.FormattingEnabled = true;
            this.listBackups.Location = new System.Drawing.Point(11, 30);
            this.listBackups.Name = "listBackups";
            this.listBackups.Size = new System.Drawing.Size(279, 134);
            this.listBackups.TabIndex = 1;
            this.listBackups.SelectedIndexChanged += new System.EventHandler(this.listBackups_SelectedIndexChanged);
            // 
            // labelChoose
            // 
            this.labelChoose.AutoSize = true;
            this.labelChoose.Location = new System.Drawing.Point(8, 14);
            this.labelChoose.Name = "labelChoose";
            this.labelChoose.Size = new System.Drawing.Size(204, 13);
            this.labelChoose.TabIndex = 0;
            this.labelChoose.Text = "Choose the date of the backup to restore:";
            // 
            // tabProgress
            // 
            this.tabProgress.Controls.Add(this.labelProgress);
            this.tabProgress.Controls.Add(this.progressBar);
            this.tabProgress.Location = new System.Drawing.Point(4, 22);
            this.tabProgress.Name = "tabProgress";
            this.tabProgress.Padding = new System.Windows.Forms.Padding(3);
            this.tabProgress.Size = new System.Drawing.Size(510, 329);
            this.tabProgress.TabIndex = 2;
            this.tabProgress.Text = "Progress";
            // 
            // labelProgress
            // 
            this.labelProgress.AutoSize = true;
            this.labelProgress.Location = new System.Drawing.Point(8, 14);
            this.labelProgress.Name = "labelProgress";
            this.labelProgress.Size = new System.Drawing.Size(51, 13);
            this.labelProgress.TabIndex = 1;
            this.labelProgress.Text = "Progress:";
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(8, 30);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(338, 16);
            this.progressBar.TabIndex = 0;
            // 
            // tabFinished
            // 
            this.tabFinished.Location = new System.Drawing.Point(4, 22);
            this.tabFinished.Name = "tabFinished";
            this.tabFinished.Padding = new System.Windows.Forms.Padding(3);
            this.tabFinished.Size = new System.Drawing.Size(510, 329);
            this.tabFinished.TabIndex = 3;
            this.tabFinished.Text = "Finished";
            // 
            // bwBackupRestore
            // 
            this.bwBackupRestore.WorkerReportsProgress = true;
            this.bwBackupRestore.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwBackupRestore_DoWork);
            this.bwBackupRestore.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bwBackupRestore_RunWorkerCompleted);
            this.bwBackupRestore.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bwBackupRestore_ProgressChanged);
            // 
            // BackupWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(529, 320);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "BackupWizard";
            this.Text = "Lutheran Service Builder - Backup/Restore";
            ((System.ComponentModel.ISupportInitialize)(this.pictureSpacer)).EndInit();
            this.tabWizard.ResumeLayout(false);
            this.panelSpacer.ResumeLayout(false);
            this.panelWizardStepTitle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureWizard)).EndInit();
            this.tabWelcome.ResumeLayout(false);
            this.groupOptions.ResumeLayout(false);
            this.groupOptions.PerformLayout();
            this.tabRestore.ResumeLayout(false);
            this.tabRestore.PerformLayout();
            this.tabProgress.ResumeLayout(false);
            this.tabProgress.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.TabPage tabWelcome;
        private System.Windows.Forms.TabPage tabRestore;
        private System.Windows.Forms.TabPage tabProgress;
        private System.Windows.Forms.GroupBox groupOptions;
        private System.Windows.Forms.RadioButton radioRestore;
        private System.Windows.Forms.RadioButton radioBackup;
        private System.Windows.Forms.TabPage tabFinished;
        private System.Windows.Forms.Label labelProgress;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label labelChoose;
        private System.ComponentModel.BackgroundWorker bwBackupRestore;
        private System.Windows.Forms.ListBox listBackups;
    }
}
