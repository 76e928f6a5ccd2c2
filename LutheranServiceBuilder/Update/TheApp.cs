/*
 * Checks a server for a program patch and for changed data records, then offers to download or
 * install what it finds. The constructor reads the command line, and a first argument of
 * "underCover" runs the check without a progress dialog and ends the process when there is an
 * error or nothing to show. CheckForUpdates opens the data modules, loads the proxy settings from
 * the ini file into the fields behind the IProxySettings properties, picks an update path and asks
 * the server for a patch and for record changes. NotifyOfUpdates shows one message for the
 * resulting updatePackage and hooks btnNext.Click to one of three handlers: download the patch,
 * install it, or download data. Running a patch leaves its path in the static Patch field, kills
 * matching running processes and exits the application.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

using RENVATRA;
using RENVATRA.Dialogs;
using LANROTOR;
using LANROTOR.Recordsets;
using LANROTOR.UpdateServices;

using Utilities = RENVATRA.Utilities;

namespace LutheranServiceBuilder.Update
{
	/// <summary>
	/// The proxy properties only wrap the fields that CheckForUpdates fills from the Proxy section
	/// of the ini file.
	/// </summary>
	public class TheApp : RENVATRA.Dialogs.WizardBase, RENVATRA.IProxySettings
	{
		#region Instance Members

		/// <summary>
		/// These values act as fallbacks. Each ini read in CheckForUpdates passes the current
		/// property value as its default.
		/// </summary>
		string proxyHost	= "";
		int proxyPort		= 21;
		string proxyUsername= "";
		string proxyPassword= "";

		private Label labelDetails;
		private TabPage tabPage1;
		private TabPage tabPage2;
		private RENVATRA.Dialogs.Html.HtmlBox2 htmlBox1;
		private ListView listView1;
		private ColumnHeader columnHeader1;
		private Label labelNone;
		private Label labelData;
		private Label labelModules;
		private Label labelPatch;
		private Label labelError;
		/// <summary>
		/// Read from General/GimmeBetas on each check; true selects a beta update path.
		/// </summary>
		private bool gimmeBetas			= false;

		private string userName;
		/// <summary>
		/// Opened read-only on each check. The system roles, the hymnals that are not user hymnals,
		/// and every lectionary each get a change request.
		/// </summary>
		private LANROTOR.SystemModule system	= null;
		private LANROTOR.HymnalCollection hymnals = null;
		private LANROTOR.LectionaryCollection lectionaries = null;
		/// <summary>
		/// Exists only while the modal check runs; it is disposed and cleared right after
		/// ShowDialog returns.
		/// </summary>
		private RENVATRA.ProgressDialog progressCheckUpdates;

		/// <summary>
		/// The result of the last check. It is null when the connection check failed, the user
		/// cancelled, or an exception was logged; NotifyOfUpdates and every button handler read it.
		/// </summary>
		private LANROTOR.UpdatePackage updatePackage;

		bool proxyUseProxy				= false;
		bool proxyLogin					= false;
		private Label labelInstall;

		#endregion Instance Members

		#region Constructor, Destructor

		public TheApp()
			: base()
		{
			InitializeComponent();

			string[] cmd = System.Environment.GetCommandLineArgs();
			// Index 0 of GetCommandLineArgs is the executable, so cmd[1] is the first real
			// argument. Only an exact, case-sensitive match turns on the silent mode.
			bool underCover = cmd.Length >= 2
				&& cmd[1].Equals("underCover");

			Reset(underCover);
		}
		#endregion Constructor, Destructor

		#region Methods
		private void InitializeComponent()
		{
			this.labelDetails = new System.Windows.Forms.Label();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.htmlBox1 = new RENVATRA.Dialogs.Html.HtmlBox2();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.labelNone = new System.Windows.Forms.Label();
			this.labelPatch = new System.Windows.Forms.Label();
			this.labelModules = new System.Windows.Forms.Label();
			this.labelData = new System.Windows.Forms.Label();
			this.labelError = new System.Windows.Forms.Label();
			this.labelInstall = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureSpacer)).BeginInit();
			this.tabWizard.SuspendLayout();
			this.panelSpacer.SuspendLayout();
			this.panelWizardStepTitle.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureWizard)).BeginInit();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(559, 426);
			this.btnCancel.Text = "Close";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnPrev
			// 
			this.btnPrev.Location = new System.Drawing.Point(397, 426);
			this.btnPrev.Visible = false;
			// 
			// btnNext
			// 
			this.btnNext.Enabled = true;
			this.btnNext.Location = new System.Drawing.Point(478, 426);
			this.btnNext.Text = "Download";
			// 
			// pictureSpacer
			// 
			this.pictureSpacer.Size = new System.Drawing.Size(616, 4);
			// 
			// tabWizard
			// 
			this.tabWizard.Controls.Add(this.tabPage1);
			this.tabWizard.Controls.Add(this.tabPage2);
			this.tabWizard.Location = new System.Drawing.Point(152, 226);
			this.tabWizard.Size = new System.Drawing.Size(480, 183);
			this.tabWizard.Visible = false;
			// 
			// panelSpacer
			// 
			this.panelSpacer.Location = new System.Drawing.Point(16, 409);
			this.panelSpacer.Size = new System.Drawing.Size(616, 16);
			// 
			// panelWizardStepTitle
			// 
			this.panelWizardStepTitle.AutoSize = true;
			this.panelWizardStepTitle.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelWizardStepTitle.Controls.Add(this.labelInstall);
			this.panelWizardStepTitle.Controls.Add(this.labelData);
			this.panelWizardStepTitle.Controls.Add(this.labelModules);
			this.panelWizardStepTitle.Controls.Add(this.labelPatch);
			this.panelWizardStepTitle.Controls.Add(this.labelNone);
			this.panelWizardStepTitle.Controls.Add(this.labelError);
			this.panelWizardStepTitle.Padding = new System.Windows.Forms.Padding(16, 0, 0, 24);
			this.panelWizardStepTitle.Size = new System.Drawing.Size(480, 206);
			this.panelWizardStepTitle.Controls.SetChildIndex(this.labelTitle, 0);
			this.panelWizardStepTitle.Controls.SetChildIndex(this.labelError, 0);
			this.panelWizardStepTitle.Controls.SetChildIndex(this.labelNone, 0);
			this.panelWizardStepTitle.Controls.SetChildIndex(this.labelPatch, 0);
			this.panelWizardStepTitle.Controls.SetChildIndex(this.labelModules, 0);
			this.panelWizardStepTitle.Controls.SetChildIndex(this.labelData, 0);
			this.panelWizardStepTitle.Controls.SetChildIndex(this.labelInstall, 0);
			// 
			// labelTitle
			// 
			this.labelTitle.AutoSize = true;
			this.labelTitle.Size = new System.Drawing.Size(71, 17);
			this.labelTitle.Text = "Updates";
			// 
			// pictureWizard
			// 
			this.pictureWizard.Image = global::LutheranServiceBuilder.Update.Properties.Resources.upgrade_image;
			this.pictureWizard.Size = new System.Drawing.Size(136, 389);
			// 
			// labelDetails
			// 
			this.labelDetails.AutoSize = true;
			this.labelDetails.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelDetails.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelDetails.Location = new System.Drawing.Point(152, 226);
			this.labelDetails.Name = "labelDetails";
			this.labelDetails.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
			this.labelDetails.Size = new System.Drawing.Size(74, 16);
			this.labelDetails.TabIndex = 0;
			this.labelDetails.Text = "Details";
			this.labelDetails.Visible = false;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.htmlBox1);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(14, 0, 0, 0);
			this.tabPage1.Size = new System.Drawing.Size(472, 157);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "tabPage1";
			// 
			// htmlBox1
			// 
			this.htmlBox1.AutoScroll = true;
			this.htmlBox1.BackColor = System.Drawing.Color.White;
			this.htmlBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.htmlBox1.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.htmlBox1.DisableTextSelection = false;
			this.htmlBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.htmlBox1.FormatPaste = true;
			this.htmlBox1.IsContentCopyrighted = false;
			this.htmlBox1.Location = new System.Drawing.Point(14, 0);
			this.htmlBox1.Name = "htmlBox1";
			this.htmlBox1.PageLayout = false;
			this.htmlBox1.PageWidth = 8F;
			this.htmlBox1.ReadOnly = true;
			this.htmlBox1.Size = new System.Drawing.Size(458, 157);
			this.htmlBox1.TabIndex = 6;
			this.htmlBox1.TextPadding = 6;
			this.htmlBox1.Zoom = 100;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.listView1);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(14, 0, 0, 0);
			this.tabPage2.Size = new System.Drawing.Size(510, 141);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "tabPage2";
			// 
			// listView1
			// 
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
			this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listView1.Location = new System.Drawing.Point(14, 0);
			this.listView1.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(496, 141);
			this.listView1.TabIndex = 3;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Text";
			this.columnHeader1.Width = 400;
			// 
			// labelNone
			// 
			this.labelNone.AutoSize = true;
			this.labelNone.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelNone.Location = new System.Drawing.Point(16, 38);
			this.labelNone.Name = "labelNone";
			this.labelNone.Padding = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.labelNone.Size = new System.Drawing.Size(165, 21);
			this.labelNone.TabIndex = 6;
			this.labelNone.Text = "There are no updates at this time.";
			this.labelNone.Visible = false;
			// 
			// labelPatch
			// 
			this.labelPatch.AutoSize = true;
			this.labelPatch.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelPatch.Location = new System.Drawing.Point(16, 59);
			this.labelPatch.Name = "labelPatch";
			this.labelPatch.Padding = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.labelPatch.Size = new System.Drawing.Size(300, 34);
			this.labelPatch.TabIndex = 7;
			this.labelPatch.Text = "A patch for Lutheran Service Builder is available for download.\r\nWould you like t" +
				"o download it now?";
			this.labelPatch.Visible = false;
			// 
			// labelModules
			// 
			this.labelModules.AutoSize = true;
			this.labelModules.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelModules.Location = new System.Drawing.Point(16, 93);
			this.labelModules.Name = "labelModules";
			this.labelModules.Padding = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.labelModules.Size = new System.Drawing.Size(81, 21);
			this.labelModules.TabIndex = 8;
			this.labelModules.Text = "New Modules...";
			this.labelModules.Visible = false;
			// 
			// labelData
			// 
			this.labelData.AutoSize = true;
			this.labelData.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelData.Location = new System.Drawing.Point(16, 114);
			this.labelData.Name = "labelData";
			this.labelData.Padding = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.labelData.Size = new System.Drawing.Size(266, 34);
			this.labelData.TabIndex = 9;
			this.labelData.Text = "There are 231 updated records available for download.\r\nWould you like to downloa" +
				"d updates now?";
			this.labelData.Visible = false;
			// 
			// labelError
			// 
			this.labelError.AutoSize = true;
			this.labelError.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelError.Location = new System.Drawing.Point(16, 17);
			this.labelError.Name = "labelError";
			this.labelError.Padding = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.labelError.Size = new System.Drawing.Size(337, 21);
			this.labelError.TabIndex = 10;
			this.labelError.Text = "Lutheran Service Builder was unable to check for updates at this time.";
			this.labelError.Visible = false;
			// 
			// labelInstall
			// 
			this.labelInstall.AutoSize = true;
			this.labelInstall.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelInstall.Location = new System.Drawing.Point(16, 148);
			this.labelInstall.Name = "labelInstall";
			this.labelInstall.Padding = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.labelInstall.Size = new System.Drawing.Size(288, 34);
			this.labelInstall.TabIndex = 11;
			this.labelInstall.Text = "A patch for Lutheran Service Builder is ready to be installed.\r\nWould you like to" +
				" install it now?";
			this.labelInstall.Visible = false;
			// 
			// TheApp
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(644, 461);
			this.Controls.Add(this.labelDetails);
			this.MinimizeBox = true;
			this.Name = "TheApp";
			this.Text = "Lutheran Service Builder - Updates";
			this.Controls.SetChildIndex(this.btnNext, 0);
			this.Controls.SetChildIndex(this.panelSpacer, 0);
			this.Controls.SetChildIndex(this.pictureWizard, 0);
			this.Controls.SetChildIndex(this.panelWizardStepTitle, 0);
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.Controls.SetChildIndex(this.btnPrev, 0);
			this.Controls.SetChildIndex(this.tabWizard, 0);
			this.Controls.SetChildIndex(this.labelDetails, 0);
			((System.ComponentModel.ISupportInitialize)(this.pictureSpacer)).EndInit();
			this.tabWizard.ResumeLayout(false);
			this.panelSpacer.ResumeLayout(false);
			this.panelWizardStepTitle.ResumeLayout(false);
			this.panelWizardStepTitle.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureWizard)).EndInit();
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Also called after a successful data download, so the counts are fetched from the server
		/// again.
		/// </summary>
		void Reset(bool underCover)
		{
			updatePackage = CheckForUpdates(underCover);
			NotifyOfUpdates(underCover);
		}


		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			this.WindowState = FormWindowState.Normal;
			this.Visible = true;
			this.BringToFront();
		}

		LANROTOR.UpdatePackage CheckForUpdates(bool underCover)
		{
			LANROTOR.UpdatePackage package = null;

			if (underCover)
			{
				package = CheckForUpdates((RENVATRA.ProgressedMethodArgs)null);
			}
			else
			{
				progressCheckUpdates = new RENVATRA.ProgressDialog(true);
				progressCheckUpdates.Text = "Lutheran Service Builder";
				progressCheckUpdates.DoWork += new RENVATRA.ProgressedMethod(this.progressCheckUpdates_DoWork);
				// ShowDialog blocks until DoWork has finished. The `as` cast turns a null result
				// from a failure or a cancel into a null package.
				progressCheckUpdates.ShowDialog();

				package = progressCheckUpdates.Result as LANROTOR.UpdatePackage;
				progressCheckUpdates.Dispose();
				progressCheckUpdates = null;
			}

			return package;
		}

		private void progressCheckUpdates_DoWork(object sender, RENVATRA.ProgressedMethodArgs e)
		{
			e.Result = CheckForUpdates(e);
		}

		LANROTOR.UpdatePackage CheckForUpdates(RENVATRA.ProgressedMethodArgs e)
		{
			// There are four steps (modules, connection, patches, data changes), and each step
			// advances Value by one. With null args, as in the silent mode, every progress and
			// cancel test is skipped.
			if (e != null)
				e.Maximum = 4;

			try
			{
				// Instantiate modules from files...
				if (e != null)
				{
					e.Value = 0;
					e.Label = "Instantiate modules...";
				}

				gimmeBetas = LANROTOR.Globals.Ini.GetBool("General", "GimmeBetas", false);
				userName = LANROTOR.Globals.Ini.GetString("Program", "UserName", "");
				system = new SystemModule(Globals.DataPath, userName, ModuleOpenMode.ReadData);
				hymnals = LANROTOR.Hymnal.GetHymnals(Globals.DataPath, userName, system, LANROTOR.ModuleOpenMode.ReadData);
				lectionaries = LANROTOR.Lectionary.GetLectionaries(Globals.DataPath, userName, hymnals, LANROTOR.ModuleOpenMode.ReadData);
				if (e != null) e.Value++;

				// Connect to server...
				if (e != null)
					e.Label = "Connecting to the server...";

				// A missing ini key keeps the value the field already had.
				proxyUseProxy	= LANROTOR.Globals.Ini.GetBool("Proxy", "UseProxy", this.ProxyUseProxy);
				proxyHost		= LANROTOR.Globals.Ini.GetString("Proxy", "Host", this.ProxyHost);
				proxyPort		= LANROTOR.Globals.Ini.GetInt("Proxy", "Port", this.ProxyPort);
				proxyLogin		= LANROTOR.Globals.Ini.GetBool("Proxy", "Login", this.ProxyLogin);
				proxyUsername	= LANROTOR.Globals.Ini.GetString("Proxy", "Username", this.ProxyUsername);
				proxyPassword	= LANROTOR.Globals.Ini.GetString("Proxy", "Password", this.ProxyPassword);

				// A failed connection check returns null, which NotifyOfUpdates shows as the error
				// label.
				bool success = AssertInternetConnection();
				if (!success)
					return null;

				LANROTOR.UpdatePackage package = new UpdatePackage();
				// Cancel is tested only between steps. A cancel returns null and is then shown
				// like a failure.
				if (e != null && e.UserCancelled)
					return null;
				if (e != null)
				{
					e.Value++;
					e.Label = "Checking for patches...";
				}

				// Check for updates on the server...
				string name = Globals.InstallPath + "lanrotor.exe";
				FileVersionInfo info = FileVersionInfo.GetVersionInfo(name);
				UpdatePath path;
				// Example: with Edition Chaplain and GimmeBetas true the path is ChaplainBetas;
				// with any other edition and GimmeBetas false it is Patches.
				if (LANROTOR.Globals.Ini.GetString("Activation", "Edition", "").Equals("Chaplain"))
				{
					if (gimmeBetas)
						path = UpdatePath.ChaplainBetas;
					else
						path = UpdatePath.ChaplainPatches;
				}
				else
				{
					if (gimmeBetas)
						path = UpdatePath.Betas;
					else
						path = UpdatePath.Patches;
				}
				// A CustomerNumber of exactly this value overrides both choices above with
				// UpdatePath.Updates.
				if (LANROTOR.Globals.Ini.GetString("Program", "CustomerNumber", "").Equals("70000001"))
					path = UpdatePath.Updates;
				LANROTORPatch patch = package.Server.GetURLOfUpdate(info.FileVersion, path);
				// A null or empty url means no patch, and the package's patch fields keep their
				// defaults. In the details, "\n" becomes "\r\n". Text that already used "\r\n"
				// first becomes "\r\r\n", and the second Replace turns that back into "\r\n".
				if (patch.url != null && patch.url.Length > 0)
				{
					package.patch				= new Uri(patch.url);
					package.patchIsUpgrade		= patch.isUpgrade;
					package.patchSize			= patch.sizeInBytes;
					package.patchDetails		= patch.details.Replace("\n","\r\n").Replace("\r\r","\r");
				}

				if (e != null && e.UserCancelled)
					return null;
				if (e != null)
				{
					e.Value++;
					e.Label = "Checking for data changes...";
				}

				// Check for updated records on the server...
				package.AddSystemChangesRequest(system.Roles);
				foreach (Hymnal hymnal in hymnals)
				{
					if (!hymnal.IsUser)
					{
						package.AddModuleChangesRequest(hymnal);
					}
				}
				foreach (Lectionary lectionary in lectionaries)
				{
					package.AddModuleChangesRequest(lectionary);
				}

				if (e != null && e.UserCancelled)
					return null;
				package.GetChanges(path);
				if (e != null) e.Value++;

				return package;
			}
			catch (Exception exp)
			{
				// Any exception from any step is logged here, and the method returns null.
				DebugLog.WriteLine("Preferences.GetUpdatePackage: " + exp.Message);
				DebugLog.WriteLine(exp.StackTrace);
			}

			return null;
		}

		void NotifyOfUpdates(bool underCover)
		{
			bool visibleContent = false;

			// Everything is hidden first, so a repeated call after Reset shows just one message.
			labelError.Visible = false;
			labelData.Visible = false;
			labelModules.Visible = false;
			labelPatch.Visible = false;
			labelNone.Visible = false;
			labelDetails.Visible = false;
			labelInstall.Visible = false;
			tabWizard.Visible = false;

			// A missing or failed package hides the Next button. In the silent mode it also ends
			// the process with exit code 0.
			if (updatePackage == null || !updatePackage.success)
			{
				// Content not available. There is a server or internet failure.
				labelError.Visible = true;
				btnNext.Visible = false;
				if (underCover)
					Environment.Exit(0);
				return;
			}

			// Updates are available...

			if (updatePackage.hasPatch)
			{
				string patch = GetLocalPatch();
				bool needsDownload = true;
				// A local file whose length matches the server's size counts as already
				// downloaded. Example: the server reports 5,000,000 bytes and the local file has
				// 4,200,000, so the file is deleted and the Download button is offered.
				if (File.Exists(patch))
				{
					needsDownload = false;
					FileInfo info = new FileInfo(patch);
					if (info.Length != updatePackage.patchSize)
					{
						File.Delete(patch);
						needsDownload = true;
					}
				}
				if (needsDownload)
				{
					labelPatch.Text = (updatePackage.patchIsUpgrade ? "An upgrade " : "A patch ")
						+ "for Lutheran Service Builder is available for download.\r\nWould you like to download it now?";
					labelPatch.Visible = true;
					btnNext.Click += new EventHandler(btnOK_Click_DownloadPatch);
					btnNext.Text = "Download";
				}
				else
				{	
					labelInstall.Text = (updatePackage.patchIsUpgrade ? "An upgrade " : "A patch ")
						+ "for Lutheran Service Builder is available to be installed.\r\nWould you like to install it now?";
					labelInstall.Visible = true;
					btnNext.Click += new EventHandler(btnOK_Click_InstallPatch);
					btnNext.Text = "Install";
				}
				this.htmlBox1.Html = updatePackage.patchDetails;
				tabWizard.SelectedIndex = 0;
				labelDetails.Visible = true;
				tabWizard.Visible = true;

				visibleContent = true;
			}
			else if (updatePackage.totalRecordChanges > 0)
			{
				// Notify of updated records...
				labelData.Text = string.Format(
					"There {0} {1} updated {2} available for download.\r\nWould you like to download updates now?",
					updatePackage.totalRecordChanges == 1 ? "is" : "are",
					updatePackage.totalRecordChanges, updatePackage.totalRecordChanges == 1 ? "record" : "records");
				labelData.Visible = true;

				// Only recordsets with changes get a row. Rows are gathered into ListView groups
				// named by rsChanges.group. newGroupCreated turns true when an existing group of
				// that name took the item, so a group is added only the first time its name is
				// met.
				foreach (RecordsetChanges rsChanges in updatePackage.changes)
				{
					if (rsChanges.total != 0)
					{
						ListViewItem item = listView1.Items.Add(string.Format("{0} {1} to {2} ({3})",
							rsChanges.total,
							rsChanges.total == 1 ? "change" : "changes",
							rsChanges.recordset.Name,
								Utilities.SizeInBytesToString(rsChanges.sizeOfUpdate,
								Utilities.GetSizeInBytesUnits(rsChanges.sizeOfUpdate),
								DisplayUnits.Caption)));
						bool newGroupCreated = false;
						foreach (ListViewGroup g in listView1.Groups)
						{
							if (g.Name == rsChanges.group)
							{
								g.Items.Add(item);
								newGroupCreated = true;
								break;
							}
						}
						if (!newGroupCreated)
						{
							ListViewGroup g = listView1.Groups.Add(rsChanges.group, rsChanges.group);
							g.Items.Add(item);
						}
					}
				}

				tabWizard.SelectedIndex = 1;
				labelDetails.Visible = true;
				tabWizard.Visible = true;
				btnNext.Click += new EventHandler(btnOK_Click_DownloadData);
				btnNext.Text = "Download";

				visibleContent = true;
			}

			// A patch takes precedence: record changes are not listed when a patch exists. The
			// silent mode exits only when there is nothing to show.
			labelNone.Visible = !visibleContent;
			btnNext.Visible = visibleContent;

			if (underCover && !visibleContent)
				Environment.Exit(0);
		}

		/// <summary>
		/// The size check is repeated because the file may have changed since NotifyOfUpdates ran.
		/// A download dialog that does not end with OK deletes the partial file, and the prompt to
		/// close and patch appears only if a file exists afterwards.
		/// </summary>
		void btnOK_Click_DownloadPatch(object sender, System.EventArgs e)
		{
			try
			{
				string patch = GetLocalPatch();
				if (File.Exists(patch))
				{
					FileInfo info = new FileInfo(patch);
					if (info.Length != updatePackage.patchSize)
						File.Delete(patch);
				}
				if (!File.Exists(patch))
				{
					using (RENVATRA.DownloadDialog dialog = new DownloadDialog(
							   updatePackage.patch, patch))
					{
						if (dialog.ShowDialog() != DialogResult.OK
							   && File.Exists(patch))
						{
							File.Delete(patch);
						}
					}
				}
				if (File.Exists(patch))
				{
					DialogResult result = MessageBox.Show(
						"Lutheran Service Builder must be closed to execute the patch.\r\n"
						+ "Would you like to close Lutheran Service Builder and update it now?",
						"Lutheran Service Builder", MessageBoxButtons.YesNo,
						MessageBoxIcon.Question);
					if (result == DialogResult.Yes)
					{
						this.ExecutePatch(patch);
					}
				}
			}
			catch (Exception exp)
			{
				DebugLog.WriteLine("Update.DownloadPatch: " + exp.Message);
				DebugLog.WriteLine(exp.StackTrace);
			}
		}

		string GetLocalPatch()
		{
			// The Patches folder under the install path is created on demand. The file name is the
			// last segment of updatePackage.patch, so that field must be set.
			string path = Globals.InstallPath + "Patches" + Path.DirectorySeparatorChar;
			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);
			string name = path + Path.GetFileName(
				updatePackage.patch.OriginalString);
			return name;
		}

		/// <summary>
		/// Patch is set before the processes are killed and the application exits, so the path
		/// remains in the static field once the forms close.
		/// </summary>
		void ExecutePatch(string patch)
		{
			TheApp.Patch = patch;
			CloseBuilder();
			Application.Exit();
		}

		void CloseBuilder()
		{
			// Matches process names case-insensitively against the three listed names. A process
			// is killed only when its first module's trimmed company name equals the listed
			// string. Reading Modules can throw for some processes; that is logged and the loop
			// goes on.
			Process[] processes = Process.GetProcesses();
			for (int i = 0; i < processes.Length; i++)
			{
				string name = processes[i].ProcessName;
				if (name.ToLower() == "lanrotor"    || 
					name.ToLower() == "backup" ||
					name.ToLower() == "editor")
				{
					try
					{
						if (processes[i].Modules.Count > 0
							&& (processes[i].Modules[0]
							.FileVersionInfo.CompanyName ?? "").Trim()
							== "Ixnenor Publishing House")
						{
							processes[i].Kill();
							DebugLog.WriteLine("Update: closing \""+ name + "\"");
						}
					}
					catch (Exception exp)
					{
						DebugLog.WriteLine("Update.CloseBuilder: " + exp.Message);
					}
				}
			}
		}

		/// <summary>
		/// Starts lanrotor.exe from this program's own folder through the shell. It returns true
		/// whenever Process.Start does not throw.
		/// </summary>
		bool ExecuteBuilder()
		{
			ProcessStartInfo procInfo = new ProcessStartInfo();
			procInfo.FileName = Path.GetDirectoryName(Application.ExecutablePath)
				+ "\\lanrotor.exe";
			procInfo.UseShellExecute = true;
			Process.Start(procInfo);

			return true;
		}

		void btnOK_Click_DownloadData(object sender, System.EventArgs e)
		{
			RENVATRA.ProgressDialog progress = new RENVATRA.ProgressDialog();
			progress.Text = "Lutheran Service Builder";
			progress.DoWork += new RENVATRA.ProgressedMethod(
				this.progress_DoDownloadUpdates);
			progress.Closed += new EventHandler(this.progress_Closed);
			// The call does not block. The package becomes e.Argument for
			// progress_DoDownloadUpdates, and the outcome is handled in progress_Closed.
			progress.Show(updatePackage);
		}

		void progress_DoDownloadUpdates(object sender, RENVATRA.ProgressedMethodArgs e)
		{
			e.Result = ((LANROTOR.UpdatePackage)e.Argument).DownloadUpdates(e);
		}

		void progress_Closed(object sender, System.EventArgs e)
		{
			RENVATRA.ProgressDialog progress = (RENVATRA.ProgressDialog)sender;
			// Any result that is not a DownloadSuccess counts as Error. A dialog that was
			// minimized when it closed suppresses the failure message.
			DownloadSuccess success = DownloadSuccess.Error;
			if (progress.Result is DownloadSuccess)
				success = (DownloadSuccess)progress.Result;
			bool minimized = progress.WindowState == FormWindowState.Minimized;
			progress.Dispose();
			this.DownloadUpdatesNotifySuccess(success, !minimized);
		}

		void DownloadUpdatesNotifySuccess(DownloadSuccess success, bool notifyFailure)
		{
			// OK reports success and rechecks with a progress dialog. Values other than OK and
			// Error show nothing.
			if (success == DownloadSuccess.OK)
			{
				// Success!
				MessageBox.Show("Lutheran Service Builder has been successfully updated!"
					 + "\r\nThe changes will not apply until the next time The Builder is run.",
					 "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Information);
				this.Reset(false);
			}
			else if (success == DownloadSuccess.Error)
			{
				// Failure
				if (notifyFailure)
				{
					MessageBox.Show("Lutheran Service Builder was unable to download or install\r\n"
									 + " updates at this time. For more information see \"error.log\".",
									 "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		bool AssertInternetConnection()
		{
			// asked is passed in as true; the value it holds afterwards is not used.
			bool asked = true;
			bool success = Internet.AssertInternetConnection(this, ref asked);
			return success;
		}

		/// <summary>
		/// Unlike the download handler, this one does not check the file size again before running
		/// the patch.
		/// </summary>
		void btnOK_Click_InstallPatch(object sender, System.EventArgs e)
		{
			// Execute the downloaded patch...
			DialogResult result = MessageBox.Show(
				"Lutheran Service Builder must be closed to execute the patch.\r\n"
				+	"Would you like to close Lutheran Service Builder and update it now?",
				"Lutheran Service Builder", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (result == DialogResult.Yes)
			{
				string patch = this.GetLocalPatch();
				this.ExecutePatch(patch);
			}
		}
		#endregion Methods

		#region Properties

		/// <summary>
		/// Null until ExecutePatch stores the local path of the patch.
		/// </summary>
		public static string Patch = null;

		public bool ProxyUseProxy { get { return proxyUseProxy; } set { proxyUseProxy = value; } }
		public string ProxyHost { get { return proxyHost; } set { proxyHost = value; } }
		public int ProxyPort { get { return proxyPort; } set { proxyPort = value; } }
		public bool ProxyLogin { get { return proxyLogin; } set { proxyLogin = value; } }
		public string ProxyUsername { get { return proxyUsername; } set { proxyUsername = value; } }
		public string ProxyPassword { get { return proxyPassword; } set { proxyPassword = value; } }
		/// <summary>
		/// The bypass list is always empty and its setter ignores the value. ProxySave writes
		/// nothing back to the ini file.
		/// </summary>
		public string[] ProxyBypassList { get { return new string[] {}; } set { } }
		public void ProxySave() { }

		#endregion Properties

		#region Event Handlers

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Close ends the whole process with exit code 0 rather than only closing the form, so
			// Patch is left unset.
			Environment.Exit(0);
		}
		#endregion Event Handlers
	}
}
