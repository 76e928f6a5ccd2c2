/*
 * Two property pages edit the locations held in Preferences. PageLocations lists each location as
 * a tree node whose Tag is the Location, and lets the user add, rename and delete locations. Its
 * controls write the lectionary, attendance bracket, paper size, stylesheet and master slide
 * straight into the selected Location, and most edits raise OnDataValidated so the host can
 * re-check IsValid. LocationPropertyPage is a base page whose location combo passes the chosen
 * locations to the overridable SetContext. Both pages share the static
 * LocationPropertyPage.selectedItem, so the current location carries over between pages.
 * Initialize must run before any handler that reads preferences.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RENVATRA;
using RENVATRA.Dialogs;

using LANROTOR.Recordsets;
using static LANROTOR.Globals;

namespace LANROTOR
{
	#region PageLocations

	public sealed class PageLocations : RENVATRA.Dialogs.PropertyPage
	{
		private System.Windows.Forms.ComboBox comboLectionary;
		private System.Windows.Forms.GroupBox groupLectionary;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button btnDeleteLocation;
		private System.Windows.Forms.Label label1;
		private RENVATRA.Dialogs.CustomTreeView2 treeLocations;
		private System.Windows.Forms.Button btnAddLocation;
		private System.Windows.Forms.GroupBox groupAttendance;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox comboAttendance;
		private System.Windows.Forms.GroupBox groupAdvanced;
		private System.Windows.Forms.LinkLabel linkBulletinSize;
		private System.Windows.Forms.LinkLabel linkStylesheets;
		private System.Windows.Forms.LinkLabel linkMasterSlide;
		private System.Windows.Forms.Button btnRenameLocation;
		private System.Windows.Forms.Panel panelLocationProperties;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Set by the first Initialize call only; later calls keep this instance even if they pass
		/// a different one.
		/// </summary>
		private Preferences preferences;

		public PageLocations()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// This overrides the designer's ShowButtons = true; nodes are only ever added at the
			// top level here.
			treeLocations.ShowButtons = false;
			treeLocations.ShowHandles = YesNoAuto.Yes;

			// Index 0 is the "Choose average attendance" placeholder. It is selected before the
			// handler is attached, so this first selection writes nothing into a location and
			// raises no validation.
			comboAttendance.SelectedIndex = 0;
			comboAttendance.SelectedIndexChanged += new EventHandler(comboAttendance_SelectedIndexChanged);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.groupLectionary = new System.Windows.Forms.GroupBox();
            this.comboLectionary = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnDeleteLocation = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.treeLocations = new RENVATRA.Dialogs.CustomTreeView2();
            this.btnAddLocation = new System.Windows.Forms.Button();
            this.groupAttendance = new System.Windows.Forms.GroupBox();
            this.comboAttendance = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupAdvanced = new System.Windows.Forms.GroupBox();
            this.linkMasterSlide = new System.Windows.Forms.LinkLabel();
            this.linkStylesheets = new System.Windows.Forms.LinkLabel();
            this.linkBulletinSize = new System.Windows.Forms.LinkLabel();
            this.btnRenameLocation = new System.Windows.Forms.Button();
            this.panelLocationProperties = new System.Windows.Forms.Panel();
            this.groupLectionary.SuspendLayout();
            this.groupAttendance.SuspendLayout();
            this.groupAdvanced.SuspendLayout();
            this.panelLocationProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupLectionary
            // 
            this.groupLectionary.Controls.Add(this.comboLectionary);
            this.groupLectionary.Controls.Add(this.label3);
            this.groupLectionary.Location = new System.Drawing.Point(0, 0);
            this.groupLectionary.Name = "groupLectionary";
            this.groupLectionary.Size = new System.Drawing.Size(240, 72);
            this.groupLectionary.TabIndex = 9;
            this.groupLectionary.TabStop = false;
            this.groupLectionary.Text = "Lectionary";
            // 
            // comboLectionary
            // 
            this.comboLectionary.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLectionary.FormattingEnabled = true;
            this.comboLectionary.Location = new System.Drawing.Point(16, 37);
            this.comboLectionary.Name = "comboLectionary";
            this.comboLectionary.Size = new System.Drawing.Size(208, 24);
            this.comboLectionary.TabIndex = 8;
            this.comboLectionary.SelectedIndexChanged += new System.EventHandler(this.comboLectionary_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(16, 22);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(208, 16);
            this.label3.TabIndex = 4;
            this.label3.Text = "Which Lectionary will you be using?";
            // 
            // btnDeleteLocation
            // 
            this.btnDeleteLocation.Enabled = false;
            this.btnDeleteLocation.Location = new System.Drawing.Point(243, 57);
            this.btnDeleteLocation.Name = "btnDeleteLocation";
            this.btnDeleteLocation.Size = new System.Drawing.Size(75, 23);
            this.btnDeleteLocation.TabIndex = 4;
            this.btnDeleteLocation.Text = "Delete";
            this.btnDeleteLocation.Click += new System.EventHandler(this.btnDeleteLocation_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(184, 32);
            this.label1.TabIndex = 5;
            this.label1.Text = "For what parishes or other locations will you be preparing services?";
            // 
            // treeLocations
            // 
            this.treeLocations.AllowReorder = false;
            this.treeLocations.AllowSelectionOfInvisibleNodes = false;
            this.treeLocations.AutoScroll = true;
            this.treeLocations.BackColor = System.Drawing.SystemColors.Window;
            this.treeLocations.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.treeLocations.CanNodesHaveChildren = true;
            this.treeLocations.CausesValidation = false;
            this.treeLocations.Drawing = RENVATRA.Dialogs.CustomDrawing.Gdi;
            this.treeLocations.EnableDrag = true;
            this.treeLocations.EntireNodeChecks = false;
            this.treeLocations.EntireNodeDrags = false;
            this.treeLocations.HandlesAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Center;
            this.treeLocations.ItemHeight = 16;
            this.treeLocations.ItemIndent = 8;
            this.treeLocations.LabelEdit = true;
            this.treeLocations.Location = new System.Drawing.Point(0, 32);
            this.treeLocations.Margin = new System.Windows.Forms.Padding(0);
            this.treeLocations.Name = "treeLocations";
            this.treeLocations.OwnerDraw = false;
            this.treeLocations.ScrollOnSelection = false;
            this.treeLocations.ShowButtons = true;
            this.treeLocations.ShowHandles = RENVATRA.Dialogs.YesNoAuto.Yes;
            this.treeLocations.ShowHorizontalScrollbar = true;
            this.treeLocations.Size = new System.Drawing.Size(240, 80);
            this.treeLocations.TabIndex = 0;
            this.treeLocations.TextAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Top;
            this.treeLocations.Toggle = RENVATRA.Dialogs.NodeToggleAgent.ToggleClick;
            this.treeLocations.AfterLabelEdit += new RENVATRA.Dialogs.AfterNodeLabelEditEventHandler(this.treeLocations_AfterLabelEdit);
            this.treeLocations.AfterSelect += new System.EventHandler(this.treeLocations_SelectionChanged);
            this.treeLocations.BeforeDelete += new RENVATRA.Dialogs.CustomTreeViewCancelEventHandler(this.treeLocations_BeforeDelete);
            // 
            // btnAddLocation
            // 
            this.btnAddLocation.Location = new System.Drawing.Point(243, 32);
            this.btnAddLocation.Name = "btnAddLocation";
            this.btnAddLocation.Size = new System.Drawing.Size(75, 23);
            this.btnAddLocation.TabIndex = 2;
            this.btnAddLocation.Text = "Add";
            this.btnAddLocation.Click += new System.EventHandler(this.btnAddLocation_Click);
            // 
            // groupAttendance
            // 
            this.groupAttendance.Controls.Add(this.comboAttendance);
            this.groupAttendance.Controls.Add(this.label2);
            this.groupAttendance.Location = new System.Drawing.Point(0, 81);
            this.groupAttendance.Name = "groupAttendance";
            this.groupAttendance.Size = new System.Drawing.Size(240, 97);
            this.groupAttendance.TabIndex = 10;
            this.groupAttendance.TabStop = false;
            this.groupAttendance.Text = "Average Attendance";
            // 
            // comboAttendance
            // 
            this.comboAttendance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboAttendance.FormattingEnabled = true;
            this.comboAttendance.Items.AddRange(new object[] {
            "Choose average attendance",
            "under 100",
            "100 - 199",
            "200 - 399",
            "400 - 599",
            "600 - 799",
            "800 - 999",
            "1000 or more"});
            this.comboAttendance.Location = new System.Drawing.Point(16, 63);
            this.comboAttendance.Name = "comboAttendance";
            this.comboAttendance.Size = new System.Drawing.Size(208, 24);
            this.comboAttendance.TabIndex = 10;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 22);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(208, 48);
            this.label2.TabIndex = 51;
            this.label2.Text = "It is necessary to report approximate attendance when requesting permission to re" +
                "produce copyrighted material.";
            // 
            // groupAdvanced
            // 
            this.groupAdvanced.Controls.Add(this.linkMasterSlide);
            this.groupAdvanced.Controls.Add(this.linkStylesheets);
            this.groupAdvanced.Controls.Add(this.linkBulletinSize);
            this.groupAdvanced.Location = new System.Drawing.Point(254, 0);
            this.groupAdvanced.Name = "groupAdvanced";
            this.groupAdvanced.Size = new System.Drawing.Size(149, 148);
            this.groupAdvanced.TabIndex = 12;
            this.groupAdvanced.TabStop = false;
            this.groupAdvanced.Text = "Advanced";
            // 
            // linkMasterSlide
            // 
            this.linkMasterSlide.Location = new System.Drawing.Point(15, 103);
            this.linkMasterSlide.Name = "linkMasterSlide";
            this.linkMasterSlide.Size = new System.Drawing.Size(122, 36);
            this.linkMasterSlide.TabIndex = 16;
            this.linkMasterSlide.TabStop = true;
            this.linkMasterSlide.Text = "Change the master slide for presentations";
            this.linkMasterSlide.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkMasterSlide_LinkClicked);
            // 
            // linkStylesheets
            // 
            this.linkStylesheets.Location = new System.Drawing.Point(15, 63);
            this.linkStylesheets.Name = "linkStylesheets";
            this.linkStylesheets.Size = new System.Drawing.Size(122, 37);
            this.linkStylesheets.TabIndex = 14;
            this.linkStylesheets.TabStop = true;
            this.linkStylesheets.Text = "Change the stylesheet for bulletins";
            this.linkStylesheets.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkStylesheets_LinkClicked);
            // 
            // linkBulletinSize
            // 
            this.linkBulletinSize.Location = new System.Drawing.Point(15, 24);
            this.linkBulletinSize.Name = "linkBulletinSize";
            this.linkBulletinSize.Size = new System.Drawing.Size(113, 37);
            this.linkBulletinSize.TabIndex = 12;
            this.linkBulletinSize.TabStop = true;
            this.linkBulletinSize.Text = "Change the paper-\r\nsize of bulletins";
            this.linkBulletinSize.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkBulletinSize_LinkClicked);
            // 
            // btnRenameLocation
            // 
            this.btnRenameLocation.Enabled = false;
            this.btnRenameLocation.Location = new System.Drawing.Point(243, 82);
            this.btnRenameLocation.Name = "btnRenameLocation";
            this.btnRenameLocation.Size = new System.Drawing.Size(75, 23);
            this.btnRenameLocation.TabIndex = 6;
            this.btnRenameLocation.Text = "Rename";
            this.btnRenameLocation.Click += new System.EventHandler(this.btnRenameLocation_Click);
            // 
            // panelLocationProperties
            // 
            this.panelLocationProperties.Controls.Add(this.groupAdvanced);
            this.panelLocationProperties.Controls.Add(this.groupAttendance);
            this.panelLocationProperties.Controls.Add(this.groupLectionary);
            this.panelLocationProperties.Enabled = false;
            this.panelLocationProperties.Location = new System.Drawing.Point(0, 120);
            this.panelLocationProperties.Name = "panelLocationProperties";
            this.panelLocationProperties.Size = new System.Drawing.Size(426, 192);
            this.panelLocationProperties.TabIndex = 14;
            // 
            // PageLocations
            // 
            this.Controls.Add(this.panelLocationProperties);
            this.Controls.Add(this.btnRenameLocation);
            this.Controls.Add(this.btnDeleteLocation);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.treeLocations);
            this.Controls.Add(this.btnAddLocation);
            this.Name = "PageLocations";
            this.Size = new System.Drawing.Size(453, 332);
            this.groupLectionary.ResumeLayout(false);
            this.groupAttendance.ResumeLayout(false);
            this.groupAdvanced.ResumeLayout(false);
            this.panelLocationProperties.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		
		}

		/// <summary>
		/// The first call fills the tree and the lectionary combo; every call then reselects the
		/// shared location.
		/// </summary>
		public void Initialize(Preferences preferences)
		{
			if (this.preferences == null)
			{
				this.preferences = preferences;

				treeLocations.BeginUpdate();
				treeLocations.Nodes.Clear();
				foreach (Location location in this.preferences.Locations)
				{
					RENVATRA.INode newNode = new RENVATRA.Dialogs.CustomNode(location);
					treeLocations.Nodes.Add(newNode);
				}
				treeLocations.EndUpdate();

				comboLectionary.Items.Clear();
				// The placeholder shifts the real lectionaries to index 1 and up, and selecting it
				// maps to a null Lectionary in comboLectionary_SelectedIndexChanged.
				comboLectionary.Items.Add("Select a Lectionary");
				foreach (Lectionary lectionary in this.preferences.Lectionaries)
					comboLectionary.Items.Add(lectionary);
				comboLectionary.SelectedIndex = 0;
			}
			// This is the part to be executed when the pageLocations is called
			// from the property page.  It selects the current location in the
			// treeLocations ("Settings for:") list.

			foreach (INode node in treeLocations.Nodes)
			{
				// Setting SelectedNode fires treeLocations_SelectionChanged, which loads this
				// location's values into the controls.
				if ((Location)node.Tag == (Location)LocationPropertyPage.selectedItem)
				{
					treeLocations.SelectedNode = node;
				}
			}
		}

		/// <summary>
		/// Adds a location named through a dialog, unless a node with empty text already exists;
		/// that node is put into label editing instead, so a second unnamed location is not
		/// created.
		/// </summary>
		public void NewLocation()
		{
			foreach (INode node in treeLocations.Nodes)
			{
				if (node.Text.Length == 0)
				{
					node.BeginEdit();
					return;
				}
			}

			Location location = new Location();

			using (NameMeDialog dialog = new NameMeDialog("Location"))
			{
				// Cancelling the name dialog leaves both Preferences and the tree unchanged.
				if (dialog.ShowDialog() == DialogResult.Cancel)
					return;

				location.name = dialog.Value;
			}

			// The location goes into Preferences before its node is created, so the selection
			// change below already finds it there.
			preferences.Locations.Add(location);

			RENVATRA.Dialogs.CustomNode node2 = new RENVATRA.Dialogs.CustomNode(location);
			treeLocations.Nodes.Add(node2);
			treeLocations.SelectedNode = node2;

			OnDataValidated(EventArgs.Empty);
		}

		/// <summary>
		/// An empty location list is invalid, as is any location with an empty name, attendance
		/// bracket 0 (the placeholder) or no lectionary.
		/// </summary>
		public bool IsValid
		{
			get
			{
				if (preferences.Locations.Count == 0)
					return false;

				foreach (Location location in preferences.Locations)
				{
					if (location.name.Length == 0)
						return false;

					if (location.attendanceBracket == 0)
						return false;

					if (location.Lectionary == null)
						return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Returns the message for the first failing check, or "" when all pass. Lectionary is
		/// checked before attendance here, so a location missing both reports the lectionary
		/// message.
		/// </summary>
		public string GetErrorMessage()
		{
			if (preferences.Locations.Count == 0)
				return "You must create at least one location.";

			foreach (Location location in preferences.Locations)
			{
				if (location.name.Length == 0)
					return "You must give each location a valid Name.";

				if (location.Lectionary == null)
					return "You must specify the lectionary to be used at each location.";

				if (location.attendanceBracket == 0)
					return "You must specify an attendance bracket for each location.";
			}
			return "";
		}

		private void btnAddLocation_Click(object sender, System.EventArgs e)
		{
			NewLocation();
		}

		private void btnDeleteLocation_Click(object sender, System.EventArgs e)
		{
			INode node = treeLocations.SelectedNode;
			if (node != null)
			{
				// Deletion goes through treeLocations_BeforeDelete, which asks for confirmation
				// and can cancel it.
				treeLocations.DeleteNode(node, true);
			}
		}

		private void btnRenameLocation_Click(object sender, System.EventArgs e)
		{
			INode node = treeLocations.SelectedNode;
			if (node != null)
			{
				node.BeginEdit();
			}
		}

		private void treeLocations_SelectionChanged(object sender, EventArgs e)
		{
			INode node = treeLocations.SelectedNode;
			// A node without a Tag counts as no selection: the buttons and the properties panel
			// are disabled.
			if (node != null && node.Tag != null)
			{
				btnDeleteLocation.Enabled = true;
				btnRenameLocation.Enabled = true;
				panelLocationProperties.Enabled = true;
				Location location = (Location)node.Tag;
				LocationPropertyPage.selectedItem = location;
				// If the location's lectionary is null or not among the combo items, SelectedItem
				// stays null and the placeholder is chosen. That change fires the combo handler,
				// which writes null back to the location.
				comboLectionary.SelectedItem = location.Lectionary;
				if (comboLectionary.SelectedItem == null)
					comboLectionary.SelectedIndex = 0;
				// attendanceBracket is used directly as the combo index, so it must lie between 0
				// and 7.
				comboAttendance.SelectedIndex = location.attendanceBracket;
			}
			else
			{
				btnDeleteLocation.Enabled = false;
				btnRenameLocation.Enabled = false;
				panelLocationProperties.Enabled = false;
			}
			OnDataValidated(EventArgs.Empty);
		}

		private void treeLocations_AfterLabelEdit(object sender, AfterNodeLabelEditEventArgs e)
		{
			// Empty names are rejected by cancelling the edit, so the node keeps its previous
			// text.
			if (e.Label == null || e.Label.Length == 0)
			{
				e.Cancel = true;
			}
			else
			{
				if (e.Node != null && !e.Cancel)
				{
					Location location = (Location)e.Node.Tag;
					location.name = e.Label;
					treeLocations.SelectedNode = e.Node;
				}
			}
			OnDataValidated(EventArgs.Empty);
		}

		private void treeLocations_BeforeDelete(object sender, CustomTreeViewCancelEventArgs e)
		{
			if (e.Node != null)
			{
				// A node without a Tag gives a null location, and string concatenation then shows
				// empty quotes in the message.
				Location location = (e.Node.Tag != null) ? (Location)e.Node.Tag : null;
				using (ConfirmDeleteLocationDialog dialog = new ConfirmDeleteLocationDialog(
					"You are about to delete the Location, \"" + location + "\"\r\n" +
					"WARNING: This will delete ALL Services at that Location!"))
				{
					// Any result other than OK cancels the delete, so neither the node nor the
					// location is removed.
					if (dialog.ShowDialog() != DialogResult.OK)
					{
						e.Cancel = true;
						return;
					}
				}
				// The location is deleted only after confirmation. The node removal itself goes
				// ahead because Cancel stays false.
				if (location != null)
					location.Delete();
				OnDataValidated(EventArgs.Empty);
			}
		}

		private void comboLectionary_SelectedIndexChanged(object sender, EventArgs e)
		{
			object item = comboLectionary.SelectedItem;
			// The placeholder string is not a Lectionary, so choosing it clears the location's
			// lectionary and makes IsValid false.
			bool isValid = (item != null && item is Lectionary);
			Lectionary lectionary = isValid ? (Lectionary)item : null;
			INode node = treeLocations.SelectedNode;
			if (node != null && node.Tag != null)
			{
				((Location)node.Tag).Lectionary = lectionary;
			}
			OnDataValidated(EventArgs.Empty);
		}

		private void comboAttendance_SelectedIndexChanged(object sender, EventArgs e)
		{
			INode node = treeLocations.SelectedNode;
			if (node != null && node.Tag != null)
			{
				((Location)node.Tag).attendanceBracket = comboAttendance.SelectedIndex;
			}
			OnDataValidated(EventArgs.Empty);
		}

		private void linkBulletinSize_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			INode node = treeLocations.SelectedNode;
			if (node != null && node.Tag != null)
			{
				Location location = (Location)node.Tag;
				using (BulletinSizeDialog dialog = new BulletinSizeDialog())
				{
					dialog.PaperWidth   = location.paperWidth;
					dialog.PaperHeight  = location.paperHeight;
					dialog.Folded       = location.folded;
					dialog.MarginTop    = location.marginTop;
					dialog.MarginLeft   = location.marginLeft;
					dialog.MarginBottom = location.marginBottom;
					dialog.MarginRight  = location.marginRight;
					// The values are copied back only on OK, so cancelling leaves the location as
					// it was.
					if (dialog.ShowDialog() == DialogResult.OK)
					{
						location.paperWidth   = dialog.PaperWidth;
						location.paperHeight  = dialog.PaperHeight;
						location.folded       = dialog.Folded;
						location.marginTop    = dialog.MarginTop;
						location.marginLeft   = dialog.MarginLeft;
						location.marginBottom = dialog.MarginBottom;
						location.marginRight  = dialog.MarginRight;
					}
				}
			}
		}

		private void linkStylesheets_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			INode node = treeLocations.SelectedNode;
			if (node != null && node.Tag != null)
			{
				Location location = (Location)node.Tag;
				using (LANROTOR.BulletinStyleDialog dialog = new LANROTOR.BulletinStyleDialog(preferences.Stylesheets))
				{
					dialog.Stylesheet = location.Stylesheet;
					// The dialog result is ignored: the dialog's Stylesheet is copied back however
					// the dialog closes.
					dialog.ShowDialog();
					location.Stylesheet = dialog.Stylesheet;
				}
			}
		}

		private void linkMasterSlide_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			INode node = treeLocations.SelectedNode;
			if (node != null && node.Tag != null)
			{
				Location location = (Location)node.Tag;
				using (LANROTOR.PowerPointStyleDialog dialog = new LANROTOR.PowerPointStyleDialog(preferences.SlideTemplates))
				{
					dialog.SlideTemplate = location.MasterSlideTemplate;
					// As with stylesheets, the template is copied back whatever the dialog result.
					dialog.ShowDialog();
					location.MasterSlideTemplate = dialog.SlideTemplate;
				}
			}
		}
	}
	#endregion

	#region LocationPropertyPage

	/// <summary>
	/// Base page for settings per location. Subclasses fill panelSettings and override SetContext
	/// to receive the locations chosen in the combo.
	/// </summary>
	public class LocationPropertyPage : RENVATRA.Dialogs.PropertyPage
	{
		protected System.Windows.Forms.Panel panelSettings;
		private System.Windows.Forms.ComboBox comboLocations;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.PictureBox pictureBox1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		// We keep a static copy of the last selected location item from ANY location
		// property page.  That way, when we switch to another page (e.g., from the
		// Locations to the Columns page) we retain the current selection.
		internal static object selectedItem = null;

		protected Preferences preferences;
		/// <summary>
		/// Snapshot of Preferences.Locations taken by Initialize; locations added later do not
		/// appear until Initialize runs again.
		/// </summary>
		private LANROTOR.Recordsets.Location[] localLocationArray =  new LANROTOR.Recordsets.Location[0];

		public LocationPropertyPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelSettings = new System.Windows.Forms.Panel();
			this.comboLocations = new System.Windows.Forms.ComboBox();
			this.label10 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// panelSettings
			// 
			this.panelSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelSettings.Enabled = false;
			this.panelSettings.Location = new System.Drawing.Point(0, 42);
			this.panelSettings.Name = "panelSettings";
			this.panelSettings.Size = new System.Drawing.Size(488, 341);
			this.panelSettings.TabIndex = 2;
			// 
			// comboLocations
			// 
			this.comboLocations.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboLocations.FormattingEnabled = true;
			this.comboLocations.Location = new System.Drawing.Point(59, 0);
			this.comboLocations.Name = "comboLocations";
			this.comboLocations.Size = new System.Drawing.Size(176, 21);
			this.comboLocations.TabIndex = 0;
			this.comboLocations.SelectedIndexChanged += new System.EventHandler(this.comboLocations_SelectedIndexChanged);
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(-1, -1);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(56, 21);
			this.label10.TabIndex = 25;
			this.label10.Text = "Location:";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.pictureBox1.Location = new System.Drawing.Point(0, 30);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(488, 2);
			this.pictureBox1.TabIndex = 28;
			this.pictureBox1.TabStop = false;
			// 
			// LocationPropertyPage
			// 
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.panelSettings);
			this.Controls.Add(this.comboLocations);
			this.Controls.Add(this.label10);
			this.Name = "LocationPropertyPage";
			this.Padding = new System.Windows.Forms.Padding(0, 42, 0, 0);
			this.Size = new System.Drawing.Size(488, 383);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Rebuilds the combo from a fresh snapshot and restores the shared selection, falling back
		/// to the first item when nothing is selected or the stored item is not in the list.
		/// </summary>
		public virtual void Initialize(Preferences preferences)
		{
			this.preferences = preferences;
			this.localLocationArray = this.preferences.Locations.ToArray();

			comboLocations.Items.Clear();
			comboLocations.Items.AddRange(this.localLocationArray);

			// Setting the selection fires comboLocations_SelectedIndexChanged, which updates
			// selectedItem and calls SetContext.
			if (selectedItem == null && comboLocations.Items.Count > 0)
				comboLocations.SelectedIndex = 0;
			else comboLocations.SelectedItem = selectedItem;

			if (comboLocations.SelectedItem == null && comboLocations.Items.Count > 0)
			{
				comboLocations.SelectedIndex = 0;
			}

			// With one location there is nothing to choose, so the combo is disabled; with none,
			// the settings panel is disabled too.
			comboLocations.Enabled = comboLocations.Items.Count > 1;
			panelSettings.Enabled = comboLocations.Items.Count > 0;
		}

		/// <summary>
		/// Default does nothing; overrides receive the locations their settings should apply to.
		/// </summary>
		protected virtual void SetContext(LANROTOR.Recordsets.Location[] locations)
		{
		}

		private void comboLocations_SelectedIndexChanged(object sender, EventArgs e)
		{
			selectedItem = comboLocations.SelectedItem;
			panelSettings.Enabled = selectedItem != null;
			// No selection passes an empty array, a Location passes a one-element array, and any
			// other item passes the whole snapshot.
			if (selectedItem == null)
				SetContext(new LANROTOR.Recordsets.Location[0]);
			else if (selectedItem is LANROTOR.Recordsets.Location)
				SetContext(new LANROTOR.Recordsets.Location[]{(LANROTOR.Recordsets.Location)selectedItem});
			else SetContext(this.localLocationArray);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Keeps the separator line as wide as the page.
			pictureBox1.Width = this.ClientSize.Width;
		}
	}
	#endregion
}
