/*
 * Lets the user build the order of service for the open service: pick a stored order from the
 * liturgy tree, copy a past service found by location and month, or insert roles and rites into
 * the outline, then set each element's caption, subcaption and service times. Every new set of
 * elements passes through SetServiceElements, which reloads lectionary data, resolves
 * named-content links, queries licenses, handles seasonal omissions, fills the outline and logs an
 * undo snapshot. Snapshots pair the selected liturgy with a cloned element collection in
 * UndoHistory, and SetState restores one. Three pieces of shared state keep programmatic changes
 * from acting as user edits: duringInit mutes the selection handlers, the suspendUndo counter
 * stops logging, and duringShowElement stops the times list writing back. The constructor leaves
 * undo suspended, Init loads the open service and resets the history, and Save writes the outline
 * back to the service.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;

using LANROTOR.UsageServices;
using RENVATRA;
using RENVATRA.Dialogs;
using LANROTOR.Recordsets;
using LANROTOR.Tasks;

namespace LANROTOR {
	/// <summary>
	/// The task page for outlining a service. Through ISupportsEdit, only undo and redo are offered
	/// to the application's edit commands, and every other Can property returns false.
	/// </summary>
	public sealed class StructureTask : PlanServiceTaskBase, ISupportsEdit {
		private Button btnDeleteElement;
		private LiturgyTree treeLiturgies;
		private ServiceOutline serviceOutline;
		private Button btnRenameElement;
		private RiteTree treeRites;
		private Button btnServiceSave;
		private Label label4;
		private ToolTip toolTip;
		private Button btnUndo;
		private ContextMenuStrip contextMenuService;
		private ToolStripMenuItem miLayoutUndo;
		private ToolStripMenuItem miLayoutRedo;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem miLayoutRename;
		private ToolStripMenuItem miLayoutDelete;
		private ToolStripMenuItem miLayoutInsertRole;
		private Button btnRedo;
		private ToggleLink linkAddRites;
		private ToggleLink linkAddElements;
		private ToggleLink linkCopyService;
		private ToggleLink linkChooseOrder;
		private RoleTree treeElements;
		private Panel panelCopyService;
		private ServiceList listServices;
		private Label label3;
		private ContextMenuStrip menuRoles;
		private Panel panelAddElements;
		private Panel panelAddRites;
		private Panel panelChooseOrder;
		private Label label6;
		private Label label5;
		private Label label8;
		private Label label7;
		private CustomGroupBox groupChooseMonth;
		private CustomComboBox comboMonth;
		private LinkLabel linkNextMonth;
		private LinkLabel linkPrevMonth;
		private CustomDateTimePicker dateTimeYear;
		private CustomGroupBox groupChooseLocation;
		private ContextMenuStrip menuRites;
		private ToolStripMenuItem miLayoutInsertRite;

		private Button btnNewElement;

		private CustomGroupBox groupSubcaption;
		private RadioButton radioTimesSubcaption;
		private RadioButton radioContentSubcaption;
		private RadioButton radioNoSubcaption;
		private CustomTextBox textCustomSubcaption;
		private RadioButton radioCustomSubcaption;
		private CustomCheckedListBox listServiceTimes;
		private CustomTextBox textContentSubcaption;
		private CustomLabel label1;

		private IContainer components;

		/// <summary>
		/// Holds the snapshots for this task. Init resets it to the loaded outline, so each visit
		/// starts with nothing to undo.
		/// </summary>
		private UndoHistory undoHistory = new UndoHistory();
		/// <summary>
		/// Set to true when the open service changes, or when its liturgy changes while the task is
		/// hidden. Init sets it back to false after loading.
		/// </summary>
		private bool serviceChanged = true;

		/// <summary>
		/// Mirrors the outline's selection and is kept by serviceOutline_SelectionChanged. The
		/// caption, subcaption and times handlers write to it, and they do nothing while it is
		/// null.
		/// </summary>
		private ServiceElement selectedElement;
		/// <summary>
		/// Seasonal elements found by the last ProcessServiceElements run. It is cleared before
		/// each run, so it never holds elements from an earlier load.
		/// </summary>
		private Collection<ServiceElement> omittedElements = new Collection<ServiceElement>();

		/// <summary>
		/// Note panel width limits in pixels at a scale of 1. The constructor rescales both, and
		/// OnSizeChanged uses them to choose where the panel goes.
		/// </summary>
		private int NotePanelMinWidth = 172;
		private int NotePanelMaxWidth = 284;

		/// <summary>
		/// True while the year and month are set together, so DateTimeValueChanged doesn't relist
		/// for each half of the change.
		/// </summary>
		private bool blockCalendarRefresh;
		private CustomTextBox textScriptureSubcaption;
		private RadioButton radioScriptureSubcaption;
		private HintPanel notePanel;
		private Panel panelLiturgyButtons;
		private Button btnRenameLiturgy;
		private Button btnDeleteLiturgy;
		private LocationsComboBox comboLocations;
		private CheckBox checkHideCaption;
		private Button btnServiceSaveAs;

		/// <summary>
		/// Set around every programmatic selection change. While it is true, the liturgy tree and
		/// service list handlers skip their loading, and SetServiceElements neither shows the
		/// replace warning nor logs an undo state.
		/// </summary>
		private bool duringInit;
		/// <summary>
		/// The last service whose copy the user accepted. If the user cancels the replace warning
		/// for a newer pick, the list goes back to this one.
		/// </summary>
		private Service lastSelectedService;
		/// <summary>
		/// Nesting count behind IsUndoSuspended. Any value above zero makes LogUndoState return
		/// without recording.
		/// </summary>
		private int suspendUndo;
		/// <summary>
		/// True while the subcaption controls are filled from an element, so
		/// listServiceTimes_ItemCheck doesn't rebuild that element's exclusions from half-updated
		/// checks.
		/// </summary>
		private bool duringShowElement;
		/// <summary>
		/// The location whose services are listed. While it is null, RelistServices does nothing
		/// and the month group and service list stay disabled.
		/// </summary>
		private Location location;

		public StructureTask(TheApp theApp) : base(theApp) {
			InitializeComponent();
			// Drawing stays off while the task is hidden. Init turns it on, and Save turns it off
			// again.
			serviceOutline.DisableDrawing = true;
			preferences.PreferenceChanged += new PreferenceChangedEventHandler(preferences_PreferenceChanged);
			// Keeps the liturgy tree current when user-saved orders are added, renamed or deleted.
			// See Liturgies_RecordsetUpdated.
			preferences.Hymnals.User.Liturgies.RecordsetUpdated += new EventHandler(Liturgies_RecordsetUpdated);
			Title = "Outline the order for your service.";

			// The widths are scaled to the display's autoscale factor. At a factor of 1.25, the
			// minimum becomes 215 and the maximum 355.
			NotePanelMinWidth = (int)(172f * Utilities.AutoScaleFactor.Width);
			NotePanelMaxWidth = (int)(284f * Utilities.AutoScaleFactor.Width);

			try {
				// Any selection event raised while the trees are filled meets duringInit and is
				// ignored by treeLiturgies_SelectionChanged. The finally block clears the flag
				// even if an assignment throws.
				this.duringInit = true;
				this.treeLiturgies.Hymnals = theApp.Preferences.Hymnals.ToArray();
				this.treeRites.Hymnals = theApp.Preferences.Hymnals.ToArray();
				this.treeElements.Roles = theApp.Preferences.Roles;
			}
			finally {
				this.duringInit = false;
			}

			ToolStripMenuItem mi;

			// Heading and Rubric always come first, then a separator, and then the roles from
			// preferences. Each item's Tag holds the Role that miInsertRole_Click inserts.
			mi = new ToolStripMenuItem();
			mi.Text = "Heading";
			mi.Tag = Role.Heading;
			mi.Click += new EventHandler(miInsertRole_Click);
			this.menuRoles.Items.Add(mi);

			mi = new ToolStripMenuItem();
			mi.Text = "Rubric";
			mi.Tag = Role.Rubric;
			mi.Click += new EventHandler(miInsertRole_Click);
			this.menuRoles.Items.Add(mi);

			this.menuRoles.Items.Add(new ToolStripSeparator());
			ToolStripItemCollection collection = this.menuRoles.Items;

			// items counts entries on the current menu level, and it starts at 2 for Heading and
			// Rubric. Once it passes 14, a "More..." submenu is opened and filling continues
			// there, starting again from 0. So the top level holds 13 roles, each deeper level
			// holds 15, and roles hidden from the user are not counted.
			int items = 2; // 2 because of the previous two items
			foreach(Role role in theApp.Preferences.Roles) {
				if (role.hideFromUser) {
					continue;
				}

				if (items > 14) {
					mi = new ToolStripMenuItem("More...");
					mi.DropDown = new ContextMenuStrip();
					((ContextMenuStrip)mi.DropDown).ShowImageMargin = false;
					mi.DropDown.DefaultDropDownDirection = ToolStripDropDownDirection.Right;
					// The More item is added at the end of the current level, and filling then
					// moves into its dropdown. So on any level that overflows, More is always the
					// last entry.
					collection.Add(mi);
					collection = mi.DropDown.Items;
					items = 0;
				}

				mi = new ToolStripMenuItem();
				mi.Text = role.name;
				mi.Tag = role;
				mi.Click += new EventHandler(miInsertRole_Click);
				collection.Add(mi);
				items++;
			}

			// Each hymnal becomes a submenu that lists its rites. The Tag holds the Rite that
			// miInsertRite_Click inserts.
			foreach (Hymnal hymnal in theApp.Preferences.Hymnals) {
				ToolStripMenuItem itmHymnal = new ToolStripMenuItem();
				itmHymnal.Text = hymnal.Name;

				foreach (Rite rite in hymnal.Rites) {
					mi = new ToolStripMenuItem();
					mi.Text = rite.name;
					mi.Tag = rite;
					mi.Click += new EventHandler(miInsertRite_Click);
					itmHymnal.DropDownItems.Add(mi);
				}

				// A hymnal with no rites gets no menu entry.
				if (itmHymnal.DropDownItems.Count > 0) { menuRites.Items.Add(itmHymnal); }
			}

			// The application's main menu shares these same dropdowns. Its items read the insert
			// point from contextMenuService.Tag, so they insert at the node last stored there by
			// the context menu or the New button.
			this.theApp.miStructureInsertRole.DropDown = this.menuRoles;
			this.theApp.miStructureInsertRite.DropDown = this.menuRites;
			// linkChooseOrder starts inactive, as set in InitializeComponent, so only the
			// choose-order panel gets height here.
			ResizeSideControls();

			DateTime now = DateTime.Today;
			// Both values are set before any relist. No location is chosen yet at this point, so
			// RelistServices would return early anyway.
			this.blockCalendarRefresh = true;
			this.dateTimeYear.Value = now;
			// SelectedIndex is zero-based. For a date in March, Month is 3 and the index is 2.
			this.comboMonth.SelectedIndex = now.Month - 1;
			this.blockCalendarRefresh = false;

			comboLocations.Init(preferences);
			

			// Leaves undo suspended until Init balances the counter, so setup and hidden-state
			// events log nothing.
			this.SuspendUndo(true);
		}
		/// <summary>
		/// Creates, lays out and wires every control. The event subscriptions here are what connect
		/// the trees, links, buttons and subcaption controls to the handlers below.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			LANROTOR.ServiceDateSorter serviceDateSorter1 = new LANROTOR.ServiceDateSorter();
			this.btnDeleteElement = new System.Windows.Forms.Button();
			this.btnRenameElement = new System.Windows.Forms.Button();
			this.serviceOutline = new LANROTOR.ServiceOutline();
			this.treeLiturgies = new LANROTOR.LiturgyTree();
			this.treeRites = new LANROTOR.RiteTree();
			this.btnUndo = new System.Windows.Forms.Button();
			this.btnServiceSave = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.btnRedo = new System.Windows.Forms.Button();
			this.btnNewElement = new System.Windows.Forms.Button();
			this.btnServiceSaveAs = new System.Windows.Forms.Button();
			this.contextMenuService = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.miLayoutUndo = new System.Windows.Forms.ToolStripMenuItem();
			this.miLayoutRedo = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.miLayoutRename = new System.Windows.Forms.ToolStripMenuItem();
			this.miLayoutDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.miLayoutInsertRole = new System.Windows.Forms.ToolStripMenuItem();
			this.menuRoles = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.miLayoutInsertRite = new System.Windows.Forms.ToolStripMenuItem();
			this.menuRites = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.linkChooseOrder = new LANROTOR.ToggleLink();
			this.linkCopyService = new LANROTOR.ToggleLink();
			this.linkAddElements = new LANROTOR.ToggleLink();
			this.linkAddRites = new LANROTOR.ToggleLink();
			this.treeElements = new LANROTOR.RoleTree();
			this.panelCopyService = new System.Windows.Forms.Panel();
			this.groupChooseMonth = new LANROTOR.CustomGroupBox();
			this.comboMonth = new LANROTOR.CustomComboBox();
			this.linkNextMonth = new System.Windows.Forms.LinkLabel();
			this.linkPrevMonth = new System.Windows.Forms.LinkLabel();
			this.dateTimeYear = new LANROTOR.CustomDateTimePicker();
			this.groupChooseLocation = new LANROTOR.CustomGroupBox();
			this.comboLocations = new LANROTOR.LocationsComboBox();
			this.listServices = new LANROTOR.ServiceList();
			this.label8 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.panelAddRites = new System.Windows.Forms.Panel();
			this.label5 = new System.Windows.Forms.Label();
			this.panelAddElements = new System.Windows.Forms.Panel();
			this.label6 = new System.Windows.Forms.Label();
			this.panelChooseOrder = new System.Windows.Forms.Panel();
			this.panelLiturgyButtons = new System.Windows.Forms.Panel();
			this.btnRenameLiturgy = new System.Windows.Forms.Button();
			this.btnDeleteLiturgy = new System.Windows.Forms.Button();
			this.label7 = new System.Windows.Forms.Label();
			this.groupSubcaption = new LANROTOR.CustomGroupBox();
			this.textScriptureSubcaption = new LANROTOR.CustomTextBox();
			this.label1 = new LANROTOR.CustomLabel();
			this.textContentSubcaption = new LANROTOR.CustomTextBox();
			this.textCustomSubcaption = new LANROTOR.CustomTextBox();
			this.listServiceTimes = new LANROTOR.CustomCheckedListBox();
			this.radioCustomSubcaption = new System.Windows.Forms.RadioButton();
			this.radioTimesSubcaption = new System.Windows.Forms.RadioButton();
			this.radioContentSubcaption = new System.Windows.Forms.RadioButton();
			this.radioNoSubcaption = new System.Windows.Forms.RadioButton();
			this.radioScriptureSubcaption = new System.Windows.Forms.RadioButton();
			this.notePanel = new LANROTOR.HintPanel();
			this.checkHideCaption = new System.Windows.Forms.CheckBox();
			this.panelSide.SuspendLayout();
			this.panelFill.SuspendLayout();
			this.contextMenuService.SuspendLayout();
			this.panelCopyService.SuspendLayout();
			this.groupChooseMonth.SuspendLayout();
			this.groupChooseLocation.SuspendLayout();
			this.panelAddRites.SuspendLayout();
			this.panelAddElements.SuspendLayout();
			this.panelChooseOrder.SuspendLayout();
			this.panelLiturgyButtons.SuspendLayout();
			this.groupSubcaption.SuspendLayout();
			this.SuspendLayout();
			// 
			// watermark
			// 
			this.watermark.Size = new System.Drawing.Size(222, 38);
			// 
			// panelSide
			// 
			this.panelSide.Controls.Add(this.panelAddRites);
			this.panelSide.Controls.Add(this.linkAddRites);
			this.panelSide.Controls.Add(this.panelAddElements);
			this.panelSide.Controls.Add(this.linkAddElements);
			this.panelSide.Controls.Add(this.panelCopyService);
			this.panelSide.Controls.Add(this.linkCopyService);
			this.panelSide.Controls.Add(this.panelChooseOrder);
			this.panelSide.Controls.Add(this.linkChooseOrder);
			this.panelSide.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold);
			this.panelSide.Padding = new System.Windows.Forms.Padding(16, 64, 16, 24);
			this.panelSide.Size = new System.Drawing.Size(254, 623);
			this.panelSide.Controls.SetChildIndex(this.linkChooseOrder, 0);
			this.panelSide.Controls.SetChildIndex(this.panelChooseOrder, 0);
			this.panelSide.Controls.SetChildIndex(this.watermark, 0);
			this.panelSide.Controls.SetChildIndex(this.linkCopyService, 0);
			this.panelSide.Controls.SetChildIndex(this.panelCopyService, 0);
			this.panelSide.Controls.SetChildIndex(this.linkAddElements, 0);
			this.panelSide.Controls.SetChildIndex(this.panelAddElements, 0);
			this.panelSide.Controls.SetChildIndex(this.linkAddRites, 0);
			this.panelSide.Controls.SetChildIndex(this.panelAddRites, 0);
			// 
			// panelFill
			// 
			this.panelFill.Controls.Add(this.checkHideCaption);
			this.panelFill.Controls.Add(this.groupSubcaption);
			this.panelFill.Controls.Add(this.btnNewElement);
			this.panelFill.Controls.Add(this.btnRedo);
			this.panelFill.Controls.Add(this.notePanel);
			this.panelFill.Controls.Add(this.serviceOutline);
			this.panelFill.Controls.Add(this.btnRenameElement);
			this.panelFill.Controls.Add(this.btnDeleteElement);
			this.panelFill.Controls.Add(this.btnUndo);
			this.panelFill.Controls.Add(this.btnServiceSaveAs);
			this.panelFill.Controls.Add(this.btnServiceSave);
			this.panelFill.Controls.Add(this.label4);
			this.panelFill.Location = new System.Drawing.Point(254, 0);
			this.panelFill.Size = new System.Drawing.Size(851, 623);
			this.panelFill.TabIndex = 2;
			this.panelFill.Controls.SetChildIndex(this.label4, 0);
			this.panelFill.Controls.SetChildIndex(this.btnServiceSave, 0);
			this.panelFill.Controls.SetChildIndex(this.btnServiceSaveAs, 0);
			this.panelFill.Controls.SetChildIndex(this.btnUndo, 0);
			this.panelFill.Controls.SetChildIndex(this.btnDeleteElement, 0);
			this.panelFill.Controls.SetChildIndex(this.btnRenameElement, 0);
			this.panelFill.Controls.SetChildIndex(this.serviceOutline, 0);
			this.panelFill.Controls.SetChildIndex(this.notePanel, 0);
			this.panelFill.Controls.SetChildIndex(this.btnRedo, 0);
			this.panelFill.Controls.SetChildIndex(this.btnNewElement, 0);
			this.panelFill.Controls.SetChildIndex(this.groupSubcaption, 0);
			this.panelFill.Controls.SetChildIndex(this.checkHideCaption, 0);
			// 
			// btnDeleteElement
			// 
			this.btnDeleteElement.Enabled = false;
			this.btnDeleteElement.Location = new System.Drawing.Point(315, 198);
			this.btnDeleteElement.Name = "btnDeleteElement";
			this.btnDeleteElement.Size = new System.Drawing.Size(74, 23);
			this.btnDeleteElement.TabIndex = 2;
			this.btnDeleteElement.Text = "Delete";
			this.btnDeleteElement.UseVisualStyleBackColor = true;
			this.btnDeleteElement.Click += new System.EventHandler(this.btnDeleteElement_Click);
			// 
			// btnRenameElement
			// 
			this.btnRenameElement.Enabled = false;
			this.btnRenameElement.Location = new System.Drawing.Point(315, 174);
			this.btnRenameElement.Name = "btnRenameElement";
			this.btnRenameElement.Size = new System.Drawing.Size(74, 23);
			this.btnRenameElement.TabIndex = 1;
			this.btnRenameElement.Text = "Rename";
			this.btnRenameElement.UseVisualStyleBackColor = true;
			this.btnRenameElement.Click += new System.EventHandler(this.btnRenameElement_Click);
			// 
			// serviceOutline
			// 
			this.serviceOutline.AllowDrop = true;
			this.serviceOutline.AllowReorder = true;
			this.serviceOutline.AllowSelectionOfInvisibleNodes = false;
			this.serviceOutline.AutoScroll = true;
			this.serviceOutline.BackColor = System.Drawing.Color.White;
			this.serviceOutline.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.serviceOutline.CanNodesHaveChildren = true;
			this.serviceOutline.Cursor = System.Windows.Forms.Cursors.Default;
			this.serviceOutline.DisableDrawing = false;
			this.serviceOutline.Drawing = RENVATRA.Dialogs.CustomDrawing.Custom;
			this.serviceOutline.EntireNodeChecks = false;
			this.serviceOutline.EntireNodeDrags = false;
			this.serviceOutline.ForeColor = System.Drawing.Color.Black;
			this.serviceOutline.HandlesAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Center;
			this.serviceOutline.ItemHeight = 18;
			this.serviceOutline.ItemIndent = 10;
			this.serviceOutline.Location = new System.Drawing.Point(16, 72);
			this.serviceOutline.Margin = new System.Windows.Forms.Padding(0);
			this.serviceOutline.Mode = LANROTOR.ServiceOutlineMode.Layout;
			this.serviceOutline.Name = "serviceOutline";
			this.serviceOutline.OwnerDraw = false;
			this.serviceOutline.ScrollOnSelection = false;
			this.serviceOutline.ShowButtons = true;
			this.serviceOutline.ShowHandles = RENVATRA.Dialogs.YesNoAuto.Auto;
			this.serviceOutline.ShowHorizontalScrollbar = false;
			this.serviceOutline.Size = new System.Drawing.Size(296, 527);
			this.serviceOutline.TabIndex = 0;
			this.serviceOutline.TextAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Top;
			this.serviceOutline.Toggle = RENVATRA.Dialogs.NodeToggleAgent.PlusMinus;
			this.serviceOutline.NodeCollectionChanged += new System.EventHandler(this.serviceOutline_Changed);
			this.serviceOutline.AfterSelect += new System.EventHandler(this.serviceOutline_SelectionChanged);
			this.serviceOutline.AfterHighlight += new RENVATRA.Dialogs.CustomTreeViewEventHandler(this.serviceOutline_AfterHighlight);
			this.serviceOutline.ContextMenu += new RENVATRA.Dialogs.CustomTreeViewEventHandler(this.serviceOutline_ContextMenu);
			this.serviceOutline.BeforeDeleteElement += new LANROTOR.ServiceOutlineCancelEventHandler(this.serviceOutline_BeforeDeleteElement);
			this.serviceOutline.NodeChecked += new RENVATRA.Dialogs.CustomTreeViewEventHandler(this.serviceOutline_NodeChecked);
			// 
			// treeLiturgies
			// 
			this.treeLiturgies.AllowReorder = false;
			this.treeLiturgies.AllowSelectionOfInvisibleNodes = false;
			this.treeLiturgies.AutoScroll = true;
			this.treeLiturgies.BackColor = System.Drawing.Color.White;
			this.treeLiturgies.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.treeLiturgies.CanNodesHaveChildren = true;
			this.treeLiturgies.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeLiturgies.Drawing = RENVATRA.Dialogs.CustomDrawing.Custom;
			this.treeLiturgies.Enabled = false;
			this.treeLiturgies.EnableDrag = false;
			this.treeLiturgies.EntireNodeChecks = false;
			this.treeLiturgies.EntireNodeDrags = false;
			this.treeLiturgies.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.treeLiturgies.ForeColor = System.Drawing.Color.Black;
			this.treeLiturgies.HandlesAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Center;
			this.treeLiturgies.ItemHeight = 16;
			this.treeLiturgies.ItemIndent = 5;
			this.treeLiturgies.LabelEdit = true;
			this.treeLiturgies.Location = new System.Drawing.Point(0, 32);
			this.treeLiturgies.Margin = new System.Windows.Forms.Padding(0);
			this.treeLiturgies.Name = "treeLiturgies";
			this.treeLiturgies.OwnerDraw = false;
			this.treeLiturgies.ScrollOnSelection = true;
			this.treeLiturgies.ShowButtons = true;
			this.treeLiturgies.ShowHandles = RENVATRA.Dialogs.YesNoAuto.Auto;
			this.treeLiturgies.ShowHorizontalScrollbar = true;
			this.treeLiturgies.Size = new System.Drawing.Size(222, 8);
			this.treeLiturgies.TabIndex = 0;
			this.treeLiturgies.TextAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Top;
			this.treeLiturgies.Toggle = RENVATRA.Dialogs.NodeToggleAgent.None;
			this.treeLiturgies.AfterSelect += new System.EventHandler(this.treeLiturgies_SelectionChanged);
			// 
			// treeRites
			// 
			this.treeRites.AllowDrop = true;
			this.treeRites.AllowReorder = false;
			this.treeRites.AllowSelectionOfInvisibleNodes = false;
			this.treeRites.AutoScroll = true;
			this.treeRites.BackColor = System.Drawing.Color.White;
			this.treeRites.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.treeRites.CanNodesHaveChildren = true;
			this.treeRites.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeRites.Drawing = RENVATRA.Dialogs.CustomDrawing.Custom;
			this.treeRites.EnableDrag = true;
			this.treeRites.EntireNodeChecks = false;
			this.treeRites.EntireNodeDrags = false;
			this.treeRites.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.treeRites.ForeColor = System.Drawing.Color.Black;
			this.treeRites.HandlesAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Center;
			this.treeRites.ItemHeight = 16;
			this.treeRites.ItemIndent = 8;
			this.treeRites.LabelEdit = false;
			this.treeRites.Location = new System.Drawing.Point(0, 32);
			this.treeRites.Margin = new System.Windows.Forms.Padding(0);
			this.treeRites.Name = "treeRites";
			this.treeRites.OwnerDraw = false;
			this.treeRites.ScrollOnSelection = false;
			this.treeRites.ShowButtons = true;
			this.treeRites.ShowHandles = RENVATRA.Dialogs.YesNoAuto.Auto;
			this.treeRites.ShowHorizontalScrollbar = false;
			this.treeRites.Size = new System.Drawing.Size(222, 34);
			this.treeRites.TabIndex = 0;
			this.treeRites.TextAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Top;
			this.treeRites.Toggle = RENVATRA.Dialogs.NodeToggleAgent.None;
			// 
			// btnUndo
			// 
			this.btnUndo.Enabled = false;
			this.btnUndo.Location = new System.Drawing.Point(315, 72);
			this.btnUndo.Name = "btnUndo";
			this.btnUndo.Size = new System.Drawing.Size(74, 23);
			this.btnUndo.TabIndex = 3;
			this.btnUndo.Text = "Undo";
			this.toolTip.SetToolTip(this.btnUndo, "Undo all changes made to this service since its last save.");
			this.btnUndo.UseVisualStyleBackColor = true;
			this.btnUndo.Click += new System.EventHandler(this.btnUndo_Click);
			// 
			// btnServiceSave
			// 
			this.btnServiceSave.Enabled = false;
			this.btnServiceSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.btnServiceSave.Location = new System.Drawing.Point(315, 120);
			this.btnServiceSave.Name = "btnServiceSave";
			this.btnServiceSave.Size = new System.Drawing.Size(74, 23);
			this.btnServiceSave.TabIndex = 5;
			this.btnServiceSave.Text = "Save";
			this.toolTip.SetToolTip(this.btnServiceSave, "Save changes to the custom order of service.");
			this.btnServiceSave.UseVisualStyleBackColor = true;
			this.btnServiceSave.Click += new System.EventHandler(this.btnServiceSave_Click);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold);
			this.label4.Location = new System.Drawing.Point(16, 57);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(101, 12);
			this.label4.TabIndex = 23;
			this.label4.Text = "Order of service:";
			// 
			// toolTip
			// 
			this.toolTip.AutomaticDelay = 350;
			// 
			// btnRedo
			// 
			this.btnRedo.Enabled = false;
			this.btnRedo.Location = new System.Drawing.Point(315, 96);
			this.btnRedo.Name = "btnRedo";
			this.btnRedo.Size = new System.Drawing.Size(74, 23);
			this.btnRedo.TabIndex = 4;
			this.btnRedo.Text = "Redo";
			this.toolTip.SetToolTip(this.btnRedo, "Undo all changes made to this service since its last save.");
			this.btnRedo.UseVisualStyleBackColor = true;
			this.btnRedo.Click += new System.EventHandler(this.btnRedo_Click);
			// 
			// btnNewElement
			// 
			this.btnNewElement.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.btnNewElement.Image = global::LANROTOR.Properties.Resources.dropdown4;
			this.btnNewElement.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnNewElement.Location = new System.Drawing.Point(315, 222);
			this.btnNewElement.Name = "btnNewElement";
			this.btnNewElement.Size = new System.Drawing.Size(74, 23);
			this.btnNewElement.TabIndex = 6;
			this.btnNewElement.Text = "New";
			this.btnNewElement.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnNewElement.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.toolTip.SetToolTip(this.btnNewElement, "Inser a new element into the service.");
			this.btnNewElement.UseVisualStyleBackColor = true;
			this.btnNewElement.Click += new System.EventHandler(this.btnNewElement_Click);
			// 
			// btnServiceSaveAs
			// 
			this.btnServiceSaveAs.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.btnServiceSaveAs.Location = new System.Drawing.Point(315, 144);
			this.btnServiceSaveAs.Name = "btnServiceSaveAs";
			this.btnServiceSaveAs.Size = new System.Drawing.Size(74, 23);
			this.btnServiceSaveAs.TabIndex = 5;
			this.btnServiceSaveAs.Text = "Save As...";
			this.toolTip.SetToolTip(this.btnServiceSaveAs, "Save the current order of service as a new custom order of service.");
			this.btnServiceSaveAs.UseVisualStyleBackColor = true;
			this.btnServiceSaveAs.Click += new System.EventHandler(this.btnServiceSaveAs_Click);
			// 
			// contextMenuService
			// 
			this.contextMenuService.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miLayoutUndo,
            this.miLayoutRedo,
            this.toolStripSeparator1,
            this.miLayoutRename,
            this.miLayoutDelete,
            this.miLayoutInsertRole,
            this.miLayoutInsertRite});
			this.contextMenuService.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
			this.contextMenuService.Name = "contextMenu";
			this.contextMenuService.ShowImageMargin = false;
			this.contextMenuService.Size = new System.Drawing.Size(152, 142);
			// 
			// miLayoutUndo
			// 
			this.miLayoutUndo.Name = "miLayoutUndo";
			this.miLayoutUndo.Size = new System.Drawing.Size(151, 22);
			this.miLayoutUndo.Text = "&Undo";
			this.miLayoutUndo.Click += new System.EventHandler(this.miLayoutUndo_Click);
			// 
			// miLayoutRedo
			// 
			this.miLayoutRedo.Name = "miLayoutRedo";
			this.miLayoutRedo.Size = new System.Drawing.Size(151, 22);
			this.miLayoutRedo.Text = "&Redo";
			this.miLayoutRedo.Click += new System.EventHandler(this.miLayoutRedo_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(148, 6);
			// 
			// miLayoutRename
			// 
			this.miLayoutRename.Name = "miLayoutRename";
			this.miLayoutRename.Size = new System.Drawing.Size(151, 22);
			this.miLayoutRename.Text = "Re&name";
			this.miLayoutRename.Click += new System.EventHandler(this.miLayoutRename_Click);
			// 
			// miLayoutDelete
			// 
			this.miLayoutDelete.Name = "miLayoutDelete";
			this.miLayoutDelete.Size = new System.Drawing.Size(151, 22);
			this.miLayoutDelete.Text = "&Delete";
			this.miLayoutDelete.Click += new System.EventHandler(this.miLayoutDelete_Click);
			// 
			// miLayoutInsertRole
			// 
			this.miLayoutInsertRole.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.miLayoutInsertRole.DropDown = this.menuRoles;
			this.miLayoutInsertRole.Name = "miLayoutInsertRole";
			this.miLayoutInsertRole.Size = new System.Drawing.Size(151, 22);
			this.miLayoutInsertRole.Text = "Insert New &Element";
			// 
			// menuRoles
			// 
			this.menuRoles.Name = "menuInsertElement";
			this.menuRoles.OwnerItem = this.miLayoutInsertRole;
			this.menuRoles.ShowImageMargin = false;
			this.menuRoles.Size = new System.Drawing.Size(36, 4);
			// 
			// miLayoutInsertRite
			// 
			this.miLayoutInsertRite.DropDown = this.menuRites;
			this.miLayoutInsertRite.Name = "miLayoutInsertRite";
			this.miLayoutInsertRite.Size = new System.Drawing.Size(151, 22);
			this.miLayoutInsertRite.Text = "Insert &Rite";
			// 
			// menuRites
			// 
			this.menuRites.Name = "menuInsertElement";
			this.menuRites.OwnerItem = this.miLayoutInsertRite;
			this.menuRites.ShowImageMargin = false;
			this.menuRites.Size = new System.Drawing.Size(36, 4);
			// 
			// linkChooseOrder
			// 
			this.linkChooseOrder.Active = false;
			this.linkChooseOrder.ActiveText = "Choose an order of service.";
			this.linkChooseOrder.Dock = System.Windows.Forms.DockStyle.Top;
			this.linkChooseOrder.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold);
			this.linkChooseOrder.InactiveText = "Choose an order of service:";
			this.linkChooseOrder.Location = new System.Drawing.Point(16, 64);
			this.linkChooseOrder.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this.linkChooseOrder.Name = "linkChooseOrder";
			this.linkChooseOrder.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
			this.linkChooseOrder.Size = new System.Drawing.Size(222, 16);
			this.linkChooseOrder.TabIndex = 0;
			this.linkChooseOrder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkChooseOrder_LinkClicked);
			// 
			// linkCopyService
			// 
			this.linkCopyService.Active = true;
			this.linkCopyService.ActiveText = "Copy an existing service.";
			this.linkCopyService.Dock = System.Windows.Forms.DockStyle.Top;
			this.linkCopyService.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular);
			this.linkCopyService.InactiveText = "Copy an existing service:";
			this.linkCopyService.Location = new System.Drawing.Point(16, 146);
			this.linkCopyService.Name = "linkCopyService";
			this.linkCopyService.Padding = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.linkCopyService.Size = new System.Drawing.Size(222, 22);
			this.linkCopyService.TabIndex = 2;
			this.linkCopyService.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkCopyService_LinkClicked);
			// 
			// linkAddElements
			// 
			this.linkAddElements.Active = true;
			this.linkAddElements.ActiveText = "Add service elements.";
			this.linkAddElements.Dock = System.Windows.Forms.DockStyle.Top;
			this.linkAddElements.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular);
			this.linkAddElements.InactiveText = "Add service elements:";
			this.linkAddElements.Location = new System.Drawing.Point(16, 417);
			this.linkAddElements.Name = "linkAddElements";
			this.linkAddElements.Padding = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.linkAddElements.Size = new System.Drawing.Size(222, 22);
			this.linkAddElements.TabIndex = 4;
			this.linkAddElements.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkAddElements_LinkClicked);
			// 
			// linkAddRites
			// 
			this.linkAddRites.Active = true;
			this.linkAddRites.ActiveText = "Add rites.";
			this.linkAddRites.Dock = System.Windows.Forms.DockStyle.Top;
			this.linkAddRites.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular);
			this.linkAddRites.InactiveText = "Add rites:";
			this.linkAddRites.Location = new System.Drawing.Point(16, 505);
			this.linkAddRites.Name = "linkAddRites";
			this.linkAddRites.Padding = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.linkAddRites.Size = new System.Drawing.Size(222, 22);
			this.linkAddRites.TabIndex = 7;
			this.linkAddRites.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkAddRites_LinkClicked);
			// 
			// treeElements
			// 
			this.treeElements.AllowDrop = true;
			this.treeElements.AllowReorder = false;
			this.treeElements.AllowSelectionOfInvisibleNodes = false;
			this.treeElements.AutoScroll = true;
			this.treeElements.BackColor = System.Drawing.Color.White;
			this.treeElements.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.treeElements.CanNodesHaveChildren = true;
			this.treeElements.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeElements.Drawing = RENVATRA.Dialogs.CustomDrawing.Custom;
			this.treeElements.Enabled = false;
			this.treeElements.EnableDrag = true;
			this.treeElements.EntireNodeChecks = false;
			this.treeElements.EntireNodeDrags = false;
			this.treeElements.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.treeElements.ForeColor = System.Drawing.Color.Black;
			this.treeElements.HandlesAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Center;
			this.treeElements.ItemHeight = 16;
			this.treeElements.ItemIndent = 8;
			this.treeElements.LabelEdit = false;
			this.treeElements.Location = new System.Drawing.Point(0, 32);
			this.treeElements.Margin = new System.Windows.Forms.Padding(0);
			this.treeElements.Name = "treeElements";
			this.treeElements.OwnerDraw = false;
			this.treeElements.ScrollOnSelection = false;
			this.treeElements.ShowButtons = true;
			this.treeElements.ShowHandles = RENVATRA.Dialogs.YesNoAuto.Auto;
			this.treeElements.ShowHorizontalScrollbar = false;
			this.treeElements.Size = new System.Drawing.Size(222, 34);
			this.treeElements.TabIndex = 1;
			this.treeElements.TextAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Top;
			this.treeElements.Toggle = RENVATRA.Dialogs.NodeToggleAgent.PlusMinus;
			// 
			// panelCopyService
			// 
			this.panelCopyService.Controls.Add(this.groupChooseMonth);
			this.panelCopyService.Controls.Add(this.groupChooseLocation);
			this.panelCopyService.Controls.Add(this.listServices);
			this.panelCopyService.Controls.Add(this.label8);
			this.panelCopyService.Controls.Add(this.label3);
			this.panelCopyService.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelCopyService.Location = new System.Drawing.Point(16, 168);
			this.panelCopyService.Name = "panelCopyService";
			this.panelCopyService.Padding = new System.Windows.Forms.Padding(0, 194, 0, 0);
			this.panelCopyService.Size = new System.Drawing.Size(222, 249);
			this.panelCopyService.TabIndex = 3;
			// 
			// groupChooseMonth
			// 
			this.groupChooseMonth.AutoSizeLabel = true;
			this.groupChooseMonth.BorderColor = System.Drawing.Color.Black;
			this.groupChooseMonth.BorderOpacity = 60;
			this.groupChooseMonth.BorderRadius = 6;
			this.groupChooseMonth.BorderSmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			this.groupChooseMonth.BorderWeight = 1F;
			this.groupChooseMonth.Controls.Add(this.comboMonth);
			this.groupChooseMonth.Controls.Add(this.linkNextMonth);
			this.groupChooseMonth.Controls.Add(this.linkPrevMonth);
			this.groupChooseMonth.Controls.Add(this.dateTimeYear);
			this.groupChooseMonth.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold);
			this.groupChooseMonth.Location = new System.Drawing.Point(0, 102);
			this.groupChooseMonth.Name = "groupChooseMonth";
			this.groupChooseMonth.Padding = new System.Windows.Forms.Padding(6);
			this.groupChooseMonth.Size = new System.Drawing.Size(222, 65);
			this.groupChooseMonth.TabIndex = 1;
			this.groupChooseMonth.TabStop = false;
			this.groupChooseMonth.Text = "Select a month:";
			this.groupChooseMonth.UseCustomDrawing = true;
			// 
			// comboMonth
			// 
			this.comboMonth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboMonth.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.comboMonth.FormattingEnabled = true;
			this.comboMonth.Items.AddRange(new object[] {
            "January",
            "February",
            "March",
            "April",
            "May",
            "June",
            "July",
            "August",
            "September",
            "October",
            "November",
            "December"});
			this.comboMonth.Location = new System.Drawing.Point(13, 23);
			this.comboMonth.Name = "comboMonth";
			this.comboMonth.Size = new System.Drawing.Size(132, 21);
			this.comboMonth.TabIndex = 0;
			this.comboMonth.UseBlackBorder = true;
			this.comboMonth.SelectedIndexChanged += new System.EventHandler(this.DateTimeValueChanged);
			// 
			// linkNextMonth
			// 
			this.linkNextMonth.AutoSize = true;
			this.linkNextMonth.Font = new System.Drawing.Font("Verdana", 7.5F);
			this.linkNextMonth.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkNextMonth.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(79)))), ((int)(((byte)(145)))));
			this.linkNextMonth.Location = new System.Drawing.Point(67, 45);
			this.linkNextMonth.Name = "linkNextMonth";
			this.linkNextMonth.Size = new System.Drawing.Size(30, 12);
			this.linkNextMonth.TabIndex = 3;
			this.linkNextMonth.TabStop = true;
			this.linkNextMonth.Text = "Next";
			this.linkNextMonth.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkNextMonth_LinkClicked);
			// 
			// linkPrevMonth
			// 
			this.linkPrevMonth.AutoSize = true;
			this.linkPrevMonth.Font = new System.Drawing.Font("Verdana", 7.5F);
			this.linkPrevMonth.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkPrevMonth.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(79)))), ((int)(((byte)(145)))));
			this.linkPrevMonth.Location = new System.Drawing.Point(11, 45);
			this.linkPrevMonth.Name = "linkPrevMonth";
			this.linkPrevMonth.Size = new System.Drawing.Size(52, 12);
			this.linkPrevMonth.TabIndex = 2;
			this.linkPrevMonth.TabStop = true;
			this.linkPrevMonth.Text = "Previous";
			this.linkPrevMonth.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkPrevMonth_LinkClicked);
			// 
			// dateTimeYear
			// 
			this.dateTimeYear.CalendarFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.dateTimeYear.CustomFormat = "yyyy";
			this.dateTimeYear.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.dateTimeYear.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimeYear.Location = new System.Drawing.Point(150, 23);
			this.dateTimeYear.Name = "dateTimeYear";
			this.dateTimeYear.ShowUpDown = true;
			this.dateTimeYear.Size = new System.Drawing.Size(62, 20);
			this.dateTimeYear.TabIndex = 1;
			this.dateTimeYear.UseBlackBorder = true;
			this.dateTimeYear.ValueChanged += new System.EventHandler(this.DateTimeValueChanged);
			// 
			// groupChooseLocation
			// 
			this.groupChooseLocation.AutoSizeLabel = true;
			this.groupChooseLocation.BorderColor = System.Drawing.Color.Black;
			this.groupChooseLocation.BorderOpacity = 60;
			this.groupChooseLocation.BorderRadius = 6;
			this.groupChooseLocation.BorderSmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			this.groupChooseLocation.BorderWeight = 1F;
			this.groupChooseLocation.Controls.Add(this.comboLocations);
			this.groupChooseLocation.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold);
			this.groupChooseLocation.Location = new System.Drawing.Point(0, 35);
			this.groupChooseLocation.Name = "groupChooseLocation";
			this.groupChooseLocation.Padding = new System.Windows.Forms.Padding(6, 19, 6, 6);
			this.groupChooseLocation.Size = new System.Drawing.Size(222, 54);
			this.groupChooseLocation.TabIndex = 0;
			this.groupChooseLocation.TabStop = false;
			this.groupChooseLocation.Text = "Choose a location:";
			this.groupChooseLocation.UseCustomDrawing = true;
			// 
			// comboLocations
			// 
			this.comboLocations.Location = new System.Drawing.Point(13, 23);
			this.comboLocations.Name = "comboLocations";
			this.comboLocations.SelectedLocation = null;
			this.comboLocations.Size = new System.Drawing.Size(199, 21);
			this.comboLocations.TabIndex = 0;
			this.comboLocations.SelectedLocationChanged += new System.EventHandler(this.comboLocations_SelectedLocationChanged);
			// 
			// listServices
			// 
			this.listServices.AllowDrop = true;
			this.listServices.AllowReorder = false;
			this.listServices.AllowSelectionOfInvisibleNodes = false;
			this.listServices.AutoScroll = true;
			this.listServices.BackColor = System.Drawing.Color.White;
			this.listServices.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listServices.CanNodesHaveChildren = true;
			this.listServices.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listServices.Drawing = RENVATRA.Dialogs.CustomDrawing.Custom;
			this.listServices.EnableDrag = false;
			this.listServices.EntireNodeChecks = false;
			this.listServices.EntireNodeDrags = false;
			this.listServices.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.listServices.HandlesAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Center;
			this.listServices.ItemHeight = 16;
			this.listServices.ItemIndent = 8;
			this.listServices.LabelEdit = false;
			this.listServices.Location = new System.Drawing.Point(0, 194);
			this.listServices.Margin = new System.Windows.Forms.Padding(0);
			this.listServices.Name = "listServices";
			this.listServices.OwnerDraw = false;
			this.listServices.ScrollOnSelection = false;
			this.listServices.ShowButtons = false;
			this.listServices.ShowHandles = RENVATRA.Dialogs.YesNoAuto.Auto;
			this.listServices.ShowHorizontalScrollbar = true;
			this.listServices.Size = new System.Drawing.Size(222, 55);
			serviceDateSorter1.Order = System.Windows.Forms.SortOrder.Ascending;
			this.listServices.Sorter = serviceDateSorter1;
			this.listServices.SortOrder = System.Windows.Forms.SortOrder.Ascending;
			this.listServices.TabIndex = 3;
			this.listServices.TextAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Top;
			this.listServices.Toggle = RENVATRA.Dialogs.NodeToggleAgent.None;
			this.listServices.AfterSelect += new System.EventHandler(this.listServices_AfterSelect);
			// 
			// label8
			// 
			this.label8.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Italic);
			this.label8.Location = new System.Drawing.Point(0, 0);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(189, 36);
			this.label8.TabIndex = 37;
			this.label8.Text = "Find a previously planned service and select it to make a copy of it.";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold);
			this.label3.Location = new System.Drawing.Point(0, 180);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(110, 12);
			this.label3.TabIndex = 2;
			this.label3.Text = "Services in month:";
			// 
			// panelAddRites
			// 
			this.panelAddRites.Controls.Add(this.treeRites);
			this.panelAddRites.Controls.Add(this.label5);
			this.panelAddRites.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelAddRites.Location = new System.Drawing.Point(16, 527);
			this.panelAddRites.Name = "panelAddRites";
			this.panelAddRites.Padding = new System.Windows.Forms.Padding(0, 32, 0, 0);
			this.panelAddRites.Size = new System.Drawing.Size(222, 66);
			this.panelAddRites.TabIndex = 8;
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Italic);
			this.label5.Location = new System.Drawing.Point(0, 0);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(189, 36);
			this.label5.TabIndex = 36;
			this.label5.Text = "Drag one of the following rites onto the order of service to include it.";
			// 
			// panelAddElements
			// 
			this.panelAddElements.Controls.Add(this.treeElements);
			this.panelAddElements.Controls.Add(this.label6);
			this.panelAddElements.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelAddElements.Location = new System.Drawing.Point(16, 439);
			this.panelAddElements.Name = "panelAddElements";
			this.panelAddElements.Padding = new System.Windows.Forms.Padding(0, 32, 0, 0);
			this.panelAddElements.Size = new System.Drawing.Size(222, 66);
			this.panelAddElements.TabIndex = 6;
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Italic);
			this.label6.Location = new System.Drawing.Point(0, 0);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(177, 36);
			this.label6.TabIndex = 0;
			this.label6.Text = "Drag a new service element onto the order of service to create it.";
			// 
			// panelChooseOrder
			// 
			this.panelChooseOrder.Controls.Add(this.treeLiturgies);
			this.panelChooseOrder.Controls.Add(this.panelLiturgyButtons);
			this.panelChooseOrder.Controls.Add(this.label7);
			this.panelChooseOrder.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelChooseOrder.Location = new System.Drawing.Point(16, 80);
			this.panelChooseOrder.Name = "panelChooseOrder";
			this.panelChooseOrder.Padding = new System.Windows.Forms.Padding(0, 32, 0, 0);
			this.panelChooseOrder.Size = new System.Drawing.Size(222, 66);
			this.panelChooseOrder.TabIndex = 1;
			// 
			// panelLiturgyButtons
			// 
			this.panelLiturgyButtons.Controls.Add(this.btnRenameLiturgy);
			this.panelLiturgyButtons.Controls.Add(this.btnDeleteLiturgy);
			this.panelLiturgyButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelLiturgyButtons.Location = new System.Drawing.Point(0, 40);
			this.panelLiturgyButtons.Name = "panelLiturgyButtons";
			this.panelLiturgyButtons.Size = new System.Drawing.Size(222, 26);
			this.panelLiturgyButtons.TabIndex = 38;
			this.panelLiturgyButtons.Visible = false;
			// 
			// btnRenameLiturgy
			// 
			this.btnRenameLiturgy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.btnRenameLiturgy.Location = new System.Drawing.Point(81, 3);
			this.btnRenameLiturgy.Name = "btnRenameLiturgy";
			this.btnRenameLiturgy.Size = new System.Drawing.Size(75, 23);
			this.btnRenameLiturgy.TabIndex = 1;
			this.btnRenameLiturgy.Text = "Rename";
			this.btnRenameLiturgy.UseVisualStyleBackColor = true;
			this.btnRenameLiturgy.Click += new System.EventHandler(this.btnRenameLiturgy_Click);
			// 
			// btnDeleteLiturgy
			// 
			this.btnDeleteLiturgy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.btnDeleteLiturgy.Location = new System.Drawing.Point(0, 3);
			this.btnDeleteLiturgy.Name = "btnDeleteLiturgy";
			this.btnDeleteLiturgy.Size = new System.Drawing.Size(75, 23);
			this.btnDeleteLiturgy.TabIndex = 0;
			this.btnDeleteLiturgy.Text = "Delete";
			this.btnDeleteLiturgy.UseVisualStyleBackColor = true;
			this.btnDeleteLiturgy.Click += new System.EventHandler(this.btnDeleteLiturgy_Click);
			// 
			// label7
			// 
			this.label7.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Italic);
			this.label7.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label7.Location = new System.Drawing.Point(0, 0);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(189, 36);
			this.label7.TabIndex = 37;
			this.label7.Text = "Select one of the following orders of service to apply to this service.";
			// 
			// groupSubcaption
			// 
			this.groupSubcaption.AutoSizeLabel = true;
			this.groupSubcaption.BorderColor = System.Drawing.Color.Black;
			this.groupSubcaption.BorderOpacity = 60;
			this.groupSubcaption.BorderRadius = 6;
			this.groupSubcaption.BorderSmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			this.groupSubcaption.BorderWeight = 1F;
			this.groupSubcaption.Controls.Add(this.textScriptureSubcaption);
			this.groupSubcaption.Controls.Add(this.label1);
			this.groupSubcaption.Controls.Add(this.textContentSubcaption);
			this.groupSubcaption.Controls.Add(this.textCustomSubcaption);
			this.groupSubcaption.Controls.Add(this.listServiceTimes);
			this.groupSubcaption.Controls.Add(this.radioCustomSubcaption);
			this.groupSubcaption.Controls.Add(this.radioTimesSubcaption);
			this.groupSubcaption.Controls.Add(this.radioContentSubcaption);
			this.groupSubcaption.Controls.Add(this.radioNoSubcaption);
			this.groupSubcaption.Controls.Add(this.radioScriptureSubcaption);
			this.groupSubcaption.Enabled = false;
			this.groupSubcaption.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold);
			this.groupSubcaption.Location = new System.Drawing.Point(328, 282);
			this.groupSubcaption.Name = "groupSubcaption";
			this.groupSubcaption.Padding = new System.Windows.Forms.Padding(6);
			this.groupSubcaption.Size = new System.Drawing.Size(210, 334);
			this.groupSubcaption.TabIndex = 7;
			this.groupSubcaption.TabStop = false;
			this.groupSubcaption.Text = "Optional Subcaption";
			this.groupSubcaption.UseCustomDrawing = true;
			// 
			// textScriptureSubcaption
			// 
			this.textScriptureSubcaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.textScriptureSubcaption.Location = new System.Drawing.Point(34, 153);
			this.textScriptureSubcaption.Name = "textScriptureSubcaption";
			this.textScriptureSubcaption.ReadOnly = true;
			this.textScriptureSubcaption.Size = new System.Drawing.Size(156, 20);
			this.textScriptureSubcaption.TabIndex = 5;
			this.textScriptureSubcaption.UseBlackBorder = true;
			this.textScriptureSubcaption.Enter += new System.EventHandler(this.textScriptureSubcaption_Enter);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Italic);
			this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label1.Location = new System.Drawing.Point(14, 26);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(184, 36);
			this.label1.TabIndex = 0;
			this.label1.Text = "Would you like a subcaption to be displayed with this element in bulletins or pres" +
    "entations?";
			// 
			// textContentSubcaption
			// 
			this.textContentSubcaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.textContentSubcaption.Location = new System.Drawing.Point(34, 110);
			this.textContentSubcaption.Name = "textContentSubcaption";
			this.textContentSubcaption.ReadOnly = true;
			this.textContentSubcaption.Size = new System.Drawing.Size(156, 20);
			this.textContentSubcaption.TabIndex = 3;
			this.textContentSubcaption.UseBlackBorder = true;
			this.textContentSubcaption.Enter += new System.EventHandler(this.textContentSubcaption_Enter);
			// 
			// textCustomSubcaption
			// 
			this.textCustomSubcaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.textCustomSubcaption.Location = new System.Drawing.Point(34, 296);
			this.textCustomSubcaption.Name = "textCustomSubcaption";
			this.textCustomSubcaption.Size = new System.Drawing.Size(156, 20);
			this.textCustomSubcaption.TabIndex = 9;
			this.textCustomSubcaption.UseBlackBorder = true;
			this.textCustomSubcaption.TextChanged += new System.EventHandler(this.textCustomSubcaption_TextChanged);
			this.textCustomSubcaption.Enter += new System.EventHandler(this.textCustomSubcaption_Enter);
			// 
			// listServiceTimes
			// 
			this.listServiceTimes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listServiceTimes.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.listServiceTimes.FormattingEnabled = true;
			this.listServiceTimes.Location = new System.Drawing.Point(34, 196);
			this.listServiceTimes.Name = "listServiceTimes";
			this.listServiceTimes.Size = new System.Drawing.Size(156, 77);
			this.listServiceTimes.TabIndex = 7;
			this.listServiceTimes.UseBlackBorder = true;
			this.listServiceTimes.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listServiceTimes_ItemCheck);
			this.listServiceTimes.Enter += new System.EventHandler(this.listServiceTimes_Enter);
			// 
			// radioCustomSubcaption
			// 
			this.radioCustomSubcaption.AutoSize = true;
			this.radioCustomSubcaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.radioCustomSubcaption.Location = new System.Drawing.Point(16, 279);
			this.radioCustomSubcaption.Name = "radioCustomSubcaption";
			this.radioCustomSubcaption.Size = new System.Drawing.Size(119, 17);
			this.radioCustomSubcaption.TabIndex = 8;
			this.radioCustomSubcaption.Text = "Display custom text.";
			this.radioCustomSubcaption.UseVisualStyleBackColor = true;
			this.radioCustomSubcaption.CheckedChanged += new System.EventHandler(this.RadioSubcaptionChange);
			// 
			// radioTimesSubcaption
			// 
			this.radioTimesSubcaption.AutoSize = true;
			this.radioTimesSubcaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.radioTimesSubcaption.Location = new System.Drawing.Point(16, 179);
			this.radioTimesSubcaption.Name = "radioTimesSubcaption";
			this.radioTimesSubcaption.Size = new System.Drawing.Size(126, 17);
			this.radioTimesSubcaption.TabIndex = 6;
			this.radioTimesSubcaption.Text = "Display service times.";
			this.radioTimesSubcaption.UseVisualStyleBackColor = true;
			this.radioTimesSubcaption.CheckedChanged += new System.EventHandler(this.RadioSubcaptionChange);
			// 
			// radioContentSubcaption
			// 
			this.radioContentSubcaption.AutoSize = true;
			this.radioContentSubcaption.Checked = true;
			this.radioContentSubcaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.radioContentSubcaption.Location = new System.Drawing.Point(16, 93);
			this.radioContentSubcaption.Name = "radioContentSubcaption";
			this.radioContentSubcaption.Size = new System.Drawing.Size(144, 17);
			this.radioContentSubcaption.TabIndex = 2;
			this.radioContentSubcaption.TabStop = true;
			this.radioContentSubcaption.Text = "Display selected content.";
			this.radioContentSubcaption.UseVisualStyleBackColor = true;
			this.radioContentSubcaption.CheckedChanged += new System.EventHandler(this.RadioSubcaptionChange);
			// 
			// radioNoSubcaption
			// 
			this.radioNoSubcaption.AutoSize = true;
			this.radioNoSubcaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.radioNoSubcaption.Location = new System.Drawing.Point(16, 71);
			this.radioNoSubcaption.Name = "radioNoSubcaption";
			this.radioNoSubcaption.Size = new System.Drawing.Size(152, 17);
			this.radioNoSubcaption.TabIndex = 1;
			this.radioNoSubcaption.Text = "Don't display a subcaption.";
			this.radioNoSubcaption.UseVisualStyleBackColor = true;
			this.radioNoSubcaption.CheckedChanged += new System.EventHandler(this.RadioSubcaptionChange);
			// 
			// radioScriptureSubcaption
			// 
			this.radioScriptureSubcaption.AutoSize = true;
			this.radioScriptureSubcaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.radioScriptureSubcaption.Location = new System.Drawing.Point(16, 136);
			this.radioScriptureSubcaption.Name = "radioScriptureSubcaption";
			this.radioScriptureSubcaption.Size = new System.Drawing.Size(102, 17);
			this.radioScriptureSubcaption.TabIndex = 4;
			this.radioScriptureSubcaption.Text = "Display scripture";
			this.radioScriptureSubcaption.UseVisualStyleBackColor = true;
			this.radioScriptureSubcaption.CheckedChanged += new System.EventHandler(this.RadioSubcaptionChange);
			// 
			// notePanel
			// 
			this.notePanel.AutoScroll = true;
			this.notePanel.Location = new System.Drawing.Point(396, 72);
			this.notePanel.Name = "notePanel";
			this.notePanel.Size = new System.Drawing.Size(172, 173);
			this.notePanel.TabIndex = 34;
			// 
			// checkHideCaption
			// 
			this.checkHideCaption.AutoSize = true;
			this.checkHideCaption.Enabled = false;
			this.checkHideCaption.Location = new System.Drawing.Point(328, 257);
			this.checkHideCaption.Name = "checkHideCaption";
			this.checkHideCaption.Size = new System.Drawing.Size(155, 17);
			this.checkHideCaption.TabIndex = 35;
			this.checkHideCaption.Text = "Hide this element\'s caption.";
			this.checkHideCaption.UseVisualStyleBackColor = true;
			this.checkHideCaption.CheckedChanged += new System.EventHandler(this.checkHideCaption_CheckedChanged);
			// 
			// StructureTask
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
			this.Name = "StructureTask";
			this.Size = new System.Drawing.Size(1105, 623);
			this.Controls.SetChildIndex(this.panelSide, 0);
			this.Controls.SetChildIndex(this.panelFill, 0);
			this.panelSide.ResumeLayout(false);
			this.panelFill.ResumeLayout(false);
			this.panelFill.PerformLayout();
			this.contextMenuService.ResumeLayout(false);
			this.panelCopyService.ResumeLayout(false);
			this.panelCopyService.PerformLayout();
			this.groupChooseMonth.ResumeLayout(false);
			this.groupChooseMonth.PerformLayout();
			this.groupChooseLocation.ResumeLayout(false);
			this.panelAddRites.ResumeLayout(false);
			this.panelAddElements.ResumeLayout(false);
			this.panelChooseOrder.ResumeLayout(false);
			this.panelLiturgyButtons.ResumeLayout(false);
			this.groupSubcaption.ResumeLayout(false);
			this.groupSubcaption.PerformLayout();
			this.ResumeLayout(false);

		}
		protected override void Dispose(bool disposing) {
			// The container owns the tooltip and the context menus created with it.
			if (disposing && (components != null)) { components.Dispose(); }
			base.Dispose(disposing);
		}

		public override TaskIcon GetTaskIcon() {
			// Builds the icon shown for this task, with separate disabled, normal and mouse-over
			// images loaded from embedded resources by name.
			TaskIcon icon = new TaskIcon(this);

			icon.width = 63;
			icon.viewerOffset = 0;
			icon.disabledImage = Utilities.FromResource(assembly, "LANROTOR.Artwork.[task_disabled] blueprint.tiff");
			icon.mouseOutImage = Utilities.FromResource(assembly, "LANROTOR.Artwork.[task_out] blueprint.tiff");
			icon.mouseOverImage = Utilities.FromResource(assembly, "LANROTOR.Artwork.[task_over] blueprint.tiff");
			icon.isMouseOver = false;
			icon.tooltip = "Outline the order for your service.";

			return icon;
		}
		/// <summary>
		/// Loads the open service into the screen each time the task is shown. duringInit keeps the
		/// selection handlers from treating these assignments as user choices. The undo history is
		/// reset to the loaded state at the end, so the user can't undo past it.
		/// </summary>
		protected override bool Init() {
			this.duringInit = true;
			// Balances the SuspendUndo(true) left by the constructor or by Save, which brings the
			// counter back to zero so that user edits log again.
			this.SuspendUndo(false);
			serviceOutline.DisableDrawing = false;

			// The month picker opens on the open service's month, so copy candidates are near it
			// in time.
			DateTime date = OpenService == null ? DateTime.Today : OpenService.date;
			this.blockCalendarRefresh = true;
			this.dateTimeYear.Value = date;
			this.comboMonth.SelectedIndex = date.Month - 1;
			this.blockCalendarRefresh = false;
			// Does nothing until a location has been chosen in comboLocations.
			this.RelistServices();

			// OpenService is used here without a null check, unlike the date line above.
			Liturgy liturgy = OpenService.Liturgy;
			// duringInit is set, so selecting the service's liturgy here only moves the tree and
			// doesn't reload its elements.
			this.treeLiturgies.SelectedLiturgy = liturgy;

			this.lastSelectedService = null;
			// The list selection is cleared, so no past service shows as the copy source on entry.
			this.listServices.SelectedService = null;

			// duringInit is set and undo is no longer suspended, so this call skips the replace
			// warning and logging but still runs the seasonal and permission checks. The element
			// last selected anywhere in the application is preselected.
			this.SetServiceElements(OpenService.elements, TheApp.SelectedServiceElement);

			// Each visit opens the choose-order section and collapses the others.
			this.linkChooseOrder.Active = false;
			this.linkCopyService.Active = true;
			this.linkAddElements.Active = true;
			this.linkAddRites.Active = true;

			this.ResizeSideControls();
			this.serviceChanged = false;

			string[] times = OpenService.times;
			// Guards listServiceTimes_ItemCheck while the list is rebuilt from the service's
			// times.
			this.duringShowElement = true;
			listServiceTimes.Items.Clear();
			// Every service time starts out checked, except those the selected element excludes.
			for (int i = 0; i < times.Length; i++) {
				listServiceTimes.Items.Add(times[i]);
				listServiceTimes.SetItemChecked(i, this.selectedElement == null || !this.selectedElement.IsTimeExcluded(times[i]));
			}
			this.duringShowElement = false;

			// The baseline is taken after SetServiceElements, so any seasonal removals are part of
			// the state that can't be undone.
			undoHistory.Reset(this.GetState());
			this.EnableUndoRedo();

			this.duringInit = false;
			// The base Init runs last, after this task's own state is in place.
			return base.Init();
		}

		/// <summary>
		/// Called when leaving the task. Undo is suspended again and drawing is turned off before
		/// the validity check. A validation failure resumes undo and returns false after the other
		/// steps have already run.
		/// </summary>
		public override bool Save(bool validate) {
			this.SuspendUndo(true);
			serviceOutline.DisableDrawing = true;
			theApp.miStructureInsert.Visible = false;

			// Returns with undo still suspended. The next Init balances the counter.
			if (!Created || OpenService == null) { return true; }

			// The live outline collection, not a copy, becomes the service's elements below.
			ServiceElementCollection collection = serviceOutline.ServiceElements;

			// An empty outline is treated the same as no liturgy. Without validate, the save still
			// goes ahead.
			if (OpenService.Liturgy == null || (collection != null && collection.Count == 0)) {
				if (validate) {
					System.Windows.Forms.MessageBox.Show(
						"You must choose a liturgy to continue.",
						"Lutheran Service Builder",
						System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Exclamation);
					this.SuspendUndo(false);
					return false;
				}
			}

			// Reached when the outline is valid, or when validate is false. In that case an empty
			// or liturgy-less outline is stored as it is.
			OpenService.elements = collection;
			OpenService.Save();

			return true;
		}
		/// <summary>
		/// While the task is shown, the live outline is checked. Once it is hidden, the elements
		/// stored on the service are checked instead, since the outline isn't saved into the
		/// service until Save runs.
		/// </summary>
		public override bool IsValid {
			get {
				if (this.OpenService == null) { return false; }
				if (OpenService.Liturgy == null) { return false; }

				if (this.Visible) {
					if (this.serviceOutline.IsEmpty) { return false; }
				}
				else {
					if (OpenService.elements.Count == 0) { return false; }
				}

				return true;
			}
		}

		/// <summary>
		/// The four links act as a single-open group. The clicked link goes inactive to mark its
		/// section as open, the other three go active, and ResizeSideControls gives height only to
		/// the open panel.
		/// </summary>
		private void linkChooseOrder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			linkChooseOrder.Active = false;
			linkCopyService.Active = true;
			linkAddElements.Active = true;
			linkAddRites.Active = true;
			ResizeSideControls();
		}
		private void linkCopyService_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			linkChooseOrder.Active = true;
			linkCopyService.Active = false;
			linkAddElements.Active = true;
			linkAddRites.Active = true;
			ResizeSideControls();
		}
		private void linkAddElements_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			linkChooseOrder.Active = true;
			linkCopyService.Active = true;
			linkAddElements.Active = false;
			linkAddRites.Active = true;
			ResizeSideControls();
		}
		private void linkAddRites_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			linkChooseOrder.Active = true;
			linkCopyService.Active = true;
			linkAddElements.Active = true;
			linkAddRites.Active = false;
			ResizeSideControls();
		}
		/// <summary>
		/// An inactive link marks the open section. Only that section's panel gets height, and the
		/// rest collapse to 0. The height follows the outline, less a scaled 74 px for the section
		/// headers. For example, an outline 527 px tall at scale 1 gives 453 px.
		/// </summary>
		private void ResizeSideControls() {
			// The outline's own height is set in OnSizeChanged, which calls this method
			// afterwards, so the panels follow window resizes.
			int height = serviceOutline.Height - ((int)(74f * Utilities.AutoScaleFactor.Height));

			// Suspending layout lets the four docked panels reflow once, not after each height
			// change.
			this.panelSide.SuspendLayout();
			this.panelChooseOrder.Height = linkChooseOrder.Active ? 0 : height;
			this.panelCopyService.Height = linkCopyService.Active ? 0 : height;
			this.panelAddElements.Height = linkAddElements.Active ? 0 : height;
			this.panelAddRites.Height = linkAddRites.Active ? 0 : height;
			this.panelSide.ResumeLayout(true);
		}

		/// <summary>
		/// Rename and Delete, and saving over the order, are offered only for orders stored in the
		/// user's own module.
		/// </summary>
		private void treeLiturgies_SelectionChanged(object sender, EventArgs e) {
			Liturgy liturgy = treeLiturgies.SelectedLiturgy;
			// Orders from built-in modules can be applied but not renamed, deleted or saved over.
			bool yes = liturgy != null && liturgy.Module != null && liturgy.Module.IsUser;
			this.panelLiturgyButtons.Visible = yes;
			this.btnServiceSave.Enabled = yes;

			
			// The buttons above are updated even during programmatic selection. Only the element
			// loading below is skipped.
			if (this.duringInit) { return; }
			ServiceElementCollection collection = null;

			if (liturgy != null) {
				// The outline gets a new collection built from the order's elements, so edits in
				// the outline don't change the stored order.
				collection = new ServiceElementCollection(liturgy.elements);
				this.OpenService.elements = collection;
				// If the user cancels the replace warning, the previous liturgy is selected again
				// with handlers muted, so the tree matches the outline.
				if (!SetServiceElements(collection, null)) {
					this.duringInit = true;
					treeLiturgies.SelectedLiturgy = OpenService.Liturgy;
					this.duringInit = false;
					return;
				}
			}

			// Choosing an order clears any copied-service selection, so only one source shows as
			// selected.
			this.duringInit = true;
			this.listServices.SelectedService = null;
			this.duringInit = false;

			// A null selection leaves the outline as it is but clears the service's liturgy, which
			// makes IsValid false.
			if (this.OpenService != null) { OpenService.Liturgy = liturgy; }

			watermark.Reset();
			// Recomputes validity now that the liturgy or the elements may have changed.
			UpdateValidity();
		}
		/// <summary>
		/// A copied service's elements are cloned, so edits here never touch the past service. If
		/// the user cancels, the list selection goes back to the last accepted service.
		/// </summary>
		private void listServices_AfterSelect(object sender, EventArgs e) {
			if (this.duringInit) { return; }

			Service service = listServices.SelectedService;
			// Deselecting in the list leaves the outline untouched.
			if (service == null) { return; }

			// The clone is passed on, so seasonal removals and edits here never change the listed
			// service.
			ServiceElementCollection collection = service.elements.Clone();
			if (!SetServiceElements(collection, null)) {
				this.duringInit = true;
				this.listServices.SelectedService = this.lastSelectedService;
				this.duringInit = false;
				return;
			}

			this.lastSelectedService = service;
			this.duringInit = true;
			// The liturgy tree selection is cleared, because the outline now comes from a service
			// rather than a stored order.
			this.treeLiturgies.SelectedNode = null;
			this.duringInit = false;
			// The copied service's liturgy becomes the open service's liturgy, so the liturgy
			// check in Save and IsValid passes.
			this.OpenService.Liturgy = service.Liturgy;
			watermark.Reset();
		}

		/// <summary>
		/// The order of steps here matters. Named-content links are replaced first, so the
		/// permission and season checks see the final elements.
		/// </summary>
		private void ProcessServiceElements(ServiceElementCollection collection) {
			// Handle 'LinkToNamedContent' roles
			ServiceElement[] elements = collection.FindRole(Role.LinkToNamedContent);
			// Each link element opens its own dialog. A cancel, or an OK with no replacement,
			// leaves the link element in place.
			foreach (ServiceElement element in elements) {
				using (LinkNamedContentDialog dialog = new LinkNamedContentDialog(element, this.preferences.Hymnals)) {
					if (dialog.ShowDialog() == DialogResult.OK) {
						if (dialog.Replacement != null) {
							// The replacement goes into the same slot of the element's parent, so
							// its position in the order is kept.
							int index = element.Index;
							ServiceElement newElement = ServiceElement.FromLiturgyElement(dialog.Replacement);
							element.Family[index] = newElement;
						}
					}
				}
			}

			// Check for cointaminated music and text
			this.ProcessPermissionsRecursive(collection);

			// Delete certain elements that don't belong to the
			// current season
			this.omittedElements.Clear();
			// AutoRemoveElements decides whether seasonal elements are removed at once or only
			// collected for the hints below.
			this.GetOmittedElementsRecursive(collection,
				OpenService.GetSeason(), 
				preferences.AutoRemoveElements,
				ref omittedElements);

			// Notes are rebuilt on every load, so hints from an earlier outline don't remain.
			this.notePanel.Clear();

			if (this.omittedElements.Count > 0) {
				string season = this.OpenService.GetSeason().name;

				if (preferences.AutoRemoveElements) {
					// With automatic removal, the elements are already gone, so a single note
					// lists them all, one name per line.
					StringBuilder text = new StringBuilder();
					text.AppendFormat("The following elements were removed from the service during {0}:\r\n", season);
					
					foreach (ServiceElement element in this.omittedElements) {
						text.AppendFormat("{0}\r\n", element.Name);
					}

					notePanel.Add("Removed in " + season, text.ToString(), HintPriority.DontCare, HintButtons.Close);
				}
				else {
					foreach (ServiceElement element in this.omittedElements) {
						// Silent elements were already removed by GetOmittedElementsRecursive, so
						// they get no question.
						if (element.SilentRemoval) { continue; }
						Hint hint = this.notePanel.Add("Removed in " + season, 
							string.Format("The {0} is typically omitted during {1}.  Would you like to remove it now?", element.Name, season), 
							HintPriority.Top, 
							HintButtons.YesNo,
							new EventHandler(this.hintRemoveElement_Ok));
						// The Tag carries the element to hintRemoveElement_Ok when the user
						// answers Yes.
						hint.Tag = element;
					}
				}
			}
		}
		/// <summary>
		/// Walks every level of the tree. For each element with a package, it asks about licenses
		/// for each text or music permission not yet obtained, since Both covers the two kinds.
		/// </summary>
		private void ProcessPermissionsRecursive(ServiceElementCollection collection) {
			foreach (ServiceElement element in collection) {
				if (element.Package != null) {
					UsedTextMusic used = UsedTextMusic.Both;
					PermissionCollection permissions = element.Package.GetPermissions(used);
					foreach (Permission permission in permissions) {
						if (!permission.IsObtained) {
							preferences.QueryLicensesForPermission(element.Package, permission);
						}
					}
				}
				this.ProcessPermissionsRecursive(element.Elements);
			}
		}
		/// <summary>
		/// Walks the tree and collects every element hidden in the given season. When omit is set,
		/// or the element removes silently, it is also taken out of the collection. The index is
		/// not advanced after a RemoveAt, because the next element has moved into slot e. A removed
		/// element's children are not visited.
		/// </summary>
		private void GetOmittedElementsRecursive(ServiceElementCollection collection, Season season, bool omit, ref Collection<ServiceElement> elements) {
			int e = 0;
			// For example, with [A, B, C] where only B is hidden in the season and omit is set: A
			// is kept and its children are walked, so e becomes 1. B is added and removed, C moves
			// into slot 1 and is checked next, and the list ends as [A, C].
			while (e < collection.Count) {
				bool omitted = false;
				foreach (Season s in collection[e].SeasonsToHide) {
					if (s == season) {
						omitted = true;
						break;
					}
				}

				if (omitted) {
					elements.Add(collection[e]);
					if (omit || collection[e].SilentRemoval) {
						collection.RemoveAt(e);
						continue; 
					}
				}

				GetOmittedElementsRecursive(collection[e].Elements, season, omit, ref elements);
				e++;
			}
		}
		private void hintRemoveElement_Ok(object sender, EventArgs e) {
			// Raised by the Yes button of a hint added in ProcessServiceElements. The element
			// comes from the hint's Tag.
			Hint hint = (Hint)sender;
			ServiceElement element = (ServiceElement)hint.Tag;
			element.Remove();
		}

		/// <summary>
		/// Replaces the outline with the given collection and returns false only when the user
		/// cancels the replace warning. Callers use false to put their own selection back. The
		/// warning is skipped during programmatic changes (duringInit), while undo is suspended
		/// (undo/redo restores) and when the outline is empty, so only a user-driven replacement of
		/// real work asks first.
		/// </summary>
		private bool SetServiceElements(ServiceElementCollection collection, ServiceElement selection) {
			// The warning appears only when all four hold: a user action, undo not suspended, a
			// non-empty outline, and the preference still on.
			if ((!duringInit && !IsUndoSuspended) && (serviceOutline.ServiceElements != null && serviceOutline.ServiceElements.Count > 0) && preferences.WarnBeforeReplacingLiturgy) {
				string text = "Selecting a new liturgy for this service will\r\nreplace any changes you have made to this service.";
				System.Drawing.Icon question = SystemIcons.Question;
				string[] args = new string[] {
					"Don\'t warn me of this again."
				};
				using (MessageBoxWithCheckBox dialog = new MessageBoxWithCheckBox(text, question, args)) {
					DialogResult result = dialog.ShowDialog();
					if (result == DialogResult.Cancel) {
						return false;
					}
					// Reached only when the dialog was not cancelled. The preference is saved at
					// once, so the choice holds in later sessions.
					if (dialog.CheckBoxChecked) {
						this.preferences.WarnBeforeReplacingLiturgy = false;
						this.preferences.Save();
					}
				}
			}
			// The order matters here. Lectionary data is reloaded and the seasonal and permission
			// checks run before the nodes are shown, so the outline never shows elements that are
			// about to be removed.
			collection.ReloadLectionaryData();
			this.ProcessServiceElements(collection);
			this.serviceOutline.SetNodes(collection, selection);
			// The handler is added to each new collection, so property edits on elements (caption,
			// subcaption, times) feed the undo history.
			collection.ElementPropertyChanged += new NodePropertyChangedEventHandler(this.collection_ElementPropertyChanged);
			// Undo restores and initial loads must not log a new undo entry, or they would cut off
			// the redo branch.
			if (!this.duringInit && !this.IsUndoSuspended) {
				this.LogUndoState();
			}
			base.UpdateValidity();
			return true;
		}

		private void comboLocations_SelectedLocationChanged(object sender, EventArgs e) {
			// Acts only on a real change, so selecting the same location again doesn't relist.
			Location loc = comboLocations.SelectedLocation;
			if (this.location != loc) {
				this.location = loc;
				if (this.location == null) {
					// Without a location there is nothing to list, so the month controls and the
					// list are disabled along with it.
					groupChooseMonth.Enabled = false;
					listServices.Enabled = false;
				}
				else {
					groupChooseMonth.Enabled = true;
					listServices.Enabled = true;
				}
				this.RelistServices();
			}
		}
		private void DateTimeValueChanged(object sender, EventArgs e) {
			// Shared by the month combo and the year picker. Code that sets both values together
			// raises blockCalendarRefresh so this returns.
			if (this.blockCalendarRefresh) { return; }
			this.RelistServices();
		}

		/// <summary>
		/// Going back from January moves the year to the previous year and selects December.
		/// Setting the year relists once with January of that year, and setting the month then
		/// relists again.
		/// </summary>
		private void linkPrevMonth_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			int index = this.comboMonth.SelectedIndex;
			index--;

			if (index < 0) {
				index = 11;
				// The year picker is set to January 1 of the previous year, and the month combo
				// then picks December.
				this.dateTimeYear.Value = new DateTime(this.dateTimeYear.Value.Year - 1, 1, 1);
			}

			this.comboMonth.SelectedIndex = index;
		}
		/// <summary>
		/// Going forward from December moves to January of the next year. This also relists twice.
		/// </summary>
		private void linkNextMonth_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			int index = this.comboMonth.SelectedIndex;
			index++;

			if (index > 11) {
				index = 0;
				// The year picker moves to January 1 of the next year, and the month combo then
				// picks January.
				this.dateTimeYear.Value = new DateTime(this.dateTimeYear.Value.Year + 1, 1, 1);
			}

			this.comboMonth.SelectedIndex = index;
		}

		/// <summary>
		/// Nothing is listed until a location is chosen. A month index of -1, meaning none
		/// selected, gives month 0 and is skipped.
		/// </summary>
		private void RelistServices() {
			if (this.location == null) { return; }
			int year = this.dateTimeYear.Value.Year;
			int month = this.comboMonth.SelectedIndex + 1;
			if (month == 0) { return; }

			// Services for that location in that month and year replace the list contents. The
			// list sorts them by date as configured in InitializeComponent.
			Collection<Service> services = preferences.Services.Select(location, month, year);
			this.listServices.PlannedServices = services;
		}

		private void btnUndo_Click(object sender, EventArgs e) {
			this.Undo();
		}
		private void btnRedo_Click(object sender, EventArgs e) {
			this.Redo();
		}

		private void btnServiceSave_Click(object sender, EventArgs e) {
			// Exceptions are only written to the debug log. A failed save leaves the tree and
			// outline as they were and shows nothing to the user.
			try {
				Liturgy liturgy = OpenService.Liturgy;
				// Only orders in the user's own module can be overwritten. Built-in orders go
				// through Save As.
				if (!liturgy.Module.IsUser) { return; }

				ServiceElementCollection collection = serviceOutline.ServiceElements;
				// The order's elements are replaced by a conversion of the current outline.
				liturgy.elements = new LiturgyElementCollection(collection);
				liturgy.Save();

				// Reselecting with duringInit set keeps treeLiturgies_SelectionChanged from
				// reloading the order over the outline.
				this.duringInit = true;
				treeLiturgies.SelectedLiturgy = liturgy;
				treeLiturgies.ScrollToNode(treeLiturgies.SelectedNode);
				this.duringInit = false;
			}
			catch (Exception ex) {
				DebugLog.WriteLine("StructureTask.btnServiceSave: " + ex.Message);
				DebugLog.WriteLine(ex.StackTrace);
			}
		}
		/// <summary>
		/// The suggested name is "&lt;order&gt;, modified", then "&lt;order&gt;, modified 2",
		/// "&lt;order&gt;, modified 3", and so on, until no user liturgy has that name. The name
		/// match is exact and case-sensitive.
		/// </summary>
		private void btnServiceSaveAs_Click(object sender, EventArgs e) {
			Liturgy duplicate = OpenService.Liturgy;

			// Start with an ideal name and alter if needed.  Lastly show name
			// on dialog window for user to change if needed.
			string name = duplicate == Liturgy.Empty ? "Custom liturgy" : duplicate.name + ", modified";
			Liturgy conflict;
			string idealName;
			int i = 1;
			// i starts at 1 and no number is added on the first pass, so the second candidate
			// carries the number 2.
			do {
				idealName = name;
				if (i > 1) { idealName = idealName + " " + i.ToString(); }
				i++;
			} while (this.TryFindingUserLiturgyWithName(idealName, out conflict));
			
			using (NameMeDialog dialog = new NameMeDialog("Liturgy", idealName)) {
				// Loop until user enters a name for which there is no conflict already
				// in existence, or the user chooses to cancel
				DialogResult result;
				// This loop ends on a free name, or on Yes to replace an existing one. No shows
				// the name dialog again, and Cancel or closing the name dialog leaves without
				// saving.
				do {
					if (dialog.ShowDialog() != DialogResult.OK) {
						return;
					}

					// If a liturgy of the same name exists, ask if the user
					// wants to overwrite it.  If not, re-show the dialog
					if (!this.TryFindingUserLiturgyWithName(dialog.Value, out conflict)) {
						break;
					}
					result = MessageBox.Show(string.Format("A custom liturgy named \"{0}\" already exists. Would you like to replace it?", dialog.Value),
						"Lutheran Service Builder",
						MessageBoxButtons.YesNoCancel,
						MessageBoxIcon.Question);
					if (result == DialogResult.Cancel) {
						return;
					}
				} while (result != DialogResult.Yes);

				// Okay--valid name supplied.  Remove the liturgy being replaced and
				// append a new record in the User hymnal holding the current elements
				if (conflict != null) {
					// The liturgy being replaced is deleted before the new record is added, so the
					// user hymnal never holds two liturgies with this name.
					conflict.Delete();
				}

				// A new record is appended to the user hymnal. The Save As always creates a new
				// order, and never saves over the selected one.
				duplicate = preferences.Hymnals.User.Liturgies.Append();
				duplicate.name = dialog.Value;
			}

			ServiceElementCollection collection = serviceOutline.ServiceElements;
			// The new order takes a copy of the outline's current elements, converted to liturgy
			// elements.
			duplicate.elements = new LiturgyElementCollection(collection);
			duplicate.Save();

			// The new liturgy is selected with handlers muted, so its elements aren't reloaded
			// over the outline being edited.
			this.duringInit = true;
			treeLiturgies.SelectedLiturgy = duplicate;
			treeLiturgies.ScrollToNode(treeLiturgies.SelectedNode);
			this.OpenService.Liturgy = duplicate;
			this.duringInit = false;
		}
		private bool TryFindingUserLiturgyWithName(string name, out Liturgy duplicate) {
			// Returns the first user liturgy whose name matches exactly, using case-sensitive
			// string.Equals. duplicate is null when none matches.
			duplicate = null;
			foreach (Liturgy liturgy in preferences.Hymnals.User.Liturgies) {
				if (liturgy.name.Equals(name)) {
					duplicate = liturgy;
					return true;
				}
			}
			return false;
		}

		private void btnRenameElement_Click(object sender, EventArgs e) {
			INode node = serviceOutline.SelectedNode;
			// The button is enabled only while the outline has a selection, as set in
			// serviceOutline_SelectionChanged.
			node.BeginEdit();
		}
		private void btnDeleteElement_Click(object sender, EventArgs e) {
			INode node = serviceOutline.SelectedNode;
			serviceOutline.DeleteNode(node, false);
		}
		/// <summary>
		/// The menu item handlers read their insert point from contextMenuService.Tag, so the
		/// selected element is stored there before the role menu is opened under the button.
		/// </summary>
		private void btnNewElement_Click(object sender, EventArgs e) {
			// Makes the shared role menu open below and to the right of the button, rather than in
			// the direction it uses as a submenu.
			this.menuRoles.DefaultDropDownDirection = ToolStripDropDownDirection.BelowRight;
			this.contextMenuService.Tag = this.serviceOutline.SelectedElement;
			menuRoles.Show(this.panelFill.PointToScreen(new Point(this.btnNewElement.Left, this.btnNewElement.Bottom)));
		}

		private void btnDeleteLiturgy_Click(object sender, EventArgs e) {
			// Shown only for orders in the user's module, as set by
			// treeLiturgies_SelectionChanged.
			this.treeLiturgies.DeleteNode(this.treeLiturgies.SelectedNode, true);
		}
		private void btnRenameLiturgy_Click(object sender, EventArgs e) {
			INode node = this.treeLiturgies.SelectedNode;
			if (node != null) { node.BeginEdit(); }
		}

		private void serviceOutline_SelectionChanged(object sender, EventArgs e) {
			this.selectedElement = this.serviceOutline.SelectedElement;
			// Shared with the application, so the next Init can preselect the same element.
			TheApp.SelectedServiceElement = this.selectedElement;

			bool enabled = this.selectedElement != null;
			this.btnDeleteElement.Enabled = enabled;
			this.btnRenameElement.Enabled = enabled;
			// The main menu's insert entry is shown only while an element is selected, because the
			// insert handlers need a node to insert at.
			this.theApp.miStructureInsert.Visible = enabled;
			this.btnNewElement.Enabled = enabled;
			this.checkHideCaption.Enabled = enabled;

			// Undo is suspended and duringShowElement is set while the controls are filled from
			// the element. Checking radios and setting text fire the change handlers, which write
			// back to the element. Without this, every selection would log an undo step.
			this.SuspendUndo(true);
			this.duringShowElement = true;
			if (enabled) {  // show selected element attributes
				this.groupSubcaption.Enabled = true;
				this.checkHideCaption.Checked = this.selectedElement.HideCaption;
				// Any other type, as well as Content, checks the content radio.
				switch(this.selectedElement.SubcaptionType) {
					case SubcaptionType.None:
						this.radioNoSubcaption.Checked = true;
						break;
					case SubcaptionType.Scripture:
						this.radioScriptureSubcaption.Checked = true;
						break;
					case SubcaptionType.ServiceTime:
						this.radioTimesSubcaption.Checked = true;
						break;
					case SubcaptionType.Custom:
						this.radioCustomSubcaption.Checked = true;
						break;
					case SubcaptionType.Content:      
					default:
						this.radioContentSubcaption.Checked = true;
						break;
				}
				textContentSubcaption.Text = this.selectedElement.ContentSubcaption;
				textScriptureSubcaption.Text = this.selectedElement.Scripture;
				textCustomSubcaption.Text = this.selectedElement.CustomSubcaption;
				// Each time is checked unless the element excludes it. The list itself keeps the
				// open service's times.
				for (int t = 0; t < listServiceTimes.Items.Count; t++) {
					listServiceTimes.SetItemChecked(t, !this.selectedElement.IsTimeExcluded(listServiceTimes.Items[t].ToString()));
				}

			}
			else {
				this.groupSubcaption.Enabled = false;
				this.textContentSubcaption.Text = "";
				this.textScriptureSubcaption.Text = "";
				this.textCustomSubcaption.Text = "";
				// Unchecking always uses the first checked index, because CheckedIndices shrinks
				// after each change.
				while (this.listServiceTimes.CheckedIndices.Count > 0) {
					this.listServiceTimes.SetItemChecked(this.listServiceTimes.CheckedIndices[0], false);
				}
			}
			this.duringShowElement = false;
			// Balances the SuspendUndo(true) above.
			this.SuspendUndo(false);
		}
		/// <summary>
		/// When no node is under the mouse, the hint falls back to the selected element.
		/// </summary>
		private void serviceOutline_AfterHighlight(object sender, CustomTreeViewEventArgs e) {
			ServiceElement element;
			// A non-null node is cast directly, so the outline's nodes are expected to be
			// ServiceElements.
			if (e.Node == null) { element = this.selectedElement; }
			else { element = (ServiceElement)e.Node; }

			if (element == null) {
				notePanel.ClearMouseOverHint();
				return;
			}

			// The mouse over hint is the name of the role.
			notePanel.SetMouseOverHint(element.Role.name, "");
		}
		private void serviceOutline_BeforeDeleteElement(object sender, ServiceOutlineCancelEventArgs e) {
			// With confirmation turned off, the delete goes ahead without a question.
			if (!this.preferences.ConfirmDeleteElements) { return; }
			StringBuilder message = new StringBuilder();
			message.Append("Do you want to delete the ");
			message.Append(e.ServiceElement.Role.name);
			message.Append(" \"");
			message.Append(e.ServiceElement.Name);
			message.Append("\"?");

			// Deleting a node also deletes everything beneath it, so that is added to the warning.
			if (e.Node.Nodes.Count > 0) {
				message.Append("\n\nWARNING: If you delete \"");
				message.Append(e.ServiceElement.Name);
				message.Append("\", all service elements beneath it will also be deleted.");
			}

			using (MessageBoxWithCheckBox dlg = new MessageBoxWithCheckBox(message.ToString(), System.Drawing.SystemIcons.Question, 
				new string[] { "Don't ask me in the future." })) {
				// Any result other than OK, including closing the dialog, cancels the delete.
				e.Cancel = dlg.ShowDialog() != DialogResult.OK;
				// The "don't ask" choice is stored even if the user cancels this delete.
				if (dlg.CheckBoxChecked) { this.preferences.ConfirmDeleteElements = false; }
			}
		}

		/// <summary>
		/// True while any caller holds a suspension: the constructor, Save, selection syncing or
		/// SetState.
		/// </summary>
		private bool IsUndoSuspended {
			get { return this.suspendUndo > 0; }
		}
		/// <summary>
		/// This is a nesting counter, not a flag, so every true call needs a matching false. The
		/// constructor leaves it at 1 so nothing is logged while the task is hidden. Init takes it
		/// back to 0, and Save raises it again when the task is left.
		/// </summary>
		private void SuspendUndo(bool value) {
			if (value) { this.suspendUndo++; }
			else { this.suspendUndo--; }
		}

		/// <summary>
		/// The Tag carries the clicked node to the Rename, Delete and Insert handlers. Undo and
		/// Redo take their enabled state from the buttons.
		/// </summary>
		private void serviceOutline_ContextMenu(object sender, CustomTreeViewEventArgs e) {
			// The Tag is set on each open, so the Rename, Delete and Insert items act on the node
			// that was right-clicked.
			this.contextMenuService.Tag = e.Node;
			this.miLayoutUndo.Enabled = this.btnUndo.Enabled;
			this.miLayoutRedo.Enabled = this.btnRedo.Enabled;
			this.contextMenuService.Show(Control.MousePosition);
		}
		private void miLayoutUndo_Click(object sender, EventArgs e) {
			this.Undo();
		}
		private void miLayoutRedo_Click(object sender, EventArgs e) {
			this.Redo();
		}
		private void miLayoutRename_Click(object sender, EventArgs e) {
			// A missing or non-node Tag is logged and the click is ignored.
			INode node = this.contextMenuService.Tag as INode;
			if (node == null) {
				DebugLog.WriteLine("StructureTask.miLayoutRename_Click: contextMenuService.Tag is null");
				return;
			}
			node.BeginEdit();
		}
		private void miLayoutDelete_Click(object sender, EventArgs e) {
			INode node = this.contextMenuService.Tag as INode;
			if (node == null) {
				DebugLog.WriteLine("StructureTask.miLayoutDelete_Click: contextMenuService.Tag is null");
				return;
			}
			this.serviceOutline.DeleteNode(node, false);
		}
		private void miInsertRole_Click(object sender, EventArgs e) {
			if (!(sender is ToolStripMenuItem)) { return; }
			ToolStripMenuItem item = (ToolStripMenuItem)sender;
			// The Tag was set in the constructor to the Role that the item stands for, including
			// Heading and Rubric.
			Role role = (Role)item.Tag;

			// The parent is the right-clicked node, or the selection stored by
			// btnNewElement_Click. The same menu is used by the main menu.
			INode parent = this.contextMenuService.Tag as INode;
			if (parent == null) {
				DebugLog.WriteLine("StructureTask.miInsertRole_Click: contextMenuService.Tag is null");
				return;
			}
			this.serviceOutline.InsertRole(role, parent);
		}
		private void miInsertRite_Click(object sender, EventArgs e) {
			if (!(sender is ToolStripMenuItem)) { return; }
			ToolStripMenuItem item = (ToolStripMenuItem)sender;
			// The Tag was set in the constructor to the Rite listed under its hymnal.
			Rite rite = (Rite)item.Tag;

			INode parent = this.contextMenuService.Tag as INode;
			if (parent == null) {
				DebugLog.WriteLine("StructureTask.miInsertRite_Click: contextMenuService.Tag is null");
				return;
			}
			this.serviceOutline.InsertRite(rite, parent);
		}

		private void miUndo_Click(object sender, EventArgs e) {
			this.Undo();
		}
		private void miRedo_Click(object sender, EventArgs e) {
			this.Redo();
		}

		private void serviceOutline_Changed(object sender, EventArgs e) {
			// Any structural change to the outline, such as an insert, a move, a delete or a drop,
			// logs a snapshot unless undo is suspended.
			this.LogUndoState();
		}
		private void collection_ElementPropertyChanged(object sender, NodePropertyChangedEventArgs e) {
			// Wired to each collection in SetServiceElements, so element property edits are logged
			// the same way as structural ones.
			this.LogUndoState();
		}
		/// <summary>
		/// Only the checking of an option is logged as an undo step, and only while the task is
		/// shown. Unchecking updates the element without adding an entry.
		/// </summary>
		private void serviceOutline_NodeChecked(object sender, CustomTreeViewEventArgs e) {
			if (this.Visible) {
				ServiceElement se = (ServiceElement)e.Node;
				// The node's check state is copied onto the element's option flag in both
				// directions, but only checking logs an entry.
				se.IsOptionSelected = se.IsChecked;
				if (e.Node.IsChecked) {
					this.LogUndoState();
				}
			}
		}

		private void LogUndoState() {
			// Suspended callers include SetState and selection syncing, so restores and control
			// filling never add entries.
			if (IsUndoSuspended) { return; }

			// The snapshot is taken after the change. Do clones the elements and drops any redo
			// states.
			undoHistory.Do(this.GetState());
			this.EnableUndoRedo();
		}
		private void Undo() {
			// Checked here so a menu or button click with nothing to undo does nothing, rather
			// than reaching the exception in UndoHistory.Undo.
			if (this.undoHistory.CanUndo) {
				SetState(undoHistory.Undo());
				EnableUndoRedo();
			}
		}
		private void Redo() {
			if (this.undoHistory.CanRedo) {
				SetState(undoHistory.Redo());
				EnableUndoRedo();
			}
		}

		private State GetState() {
			State state = new State();
			state.liturgy = this.treeLiturgies.SelectedLiturgy;
			// This is the live outline collection. UndoHistory clones it when the state is stored.
			state.elements = this.serviceOutline.ServiceElements;
			return state;
		}
		/// <summary>
		/// Restores an undo snapshot. Undo is suspended for the whole restore, so events raised
		/// while the outline is rebuilt don't log new states. The snapshot is cloned, so later
		/// edits can't change the stored history entry.
		/// </summary>
		private void SetState(State state) {
			this.SuspendUndo(true);
			// Cloned so later edits in the outline can't change the stored history entry.
			ServiceElementCollection collection = state.elements.Clone();
			ServiceElement selection = null;

			ServiceElementCollection current = this.serviceOutline.ServiceElements;
			// The selection is carried across by position. Both trees are walked in visible order
			// in step, and the element at the same place in the restored copy is selected. This is
			// only tried when the liturgy is unchanged, and it is kept only if the role still
			// matches. If the trees differ in length, the walk just ends and nothing is selected.
			if (this.selectedElement != null &&
				current.Count > 0 &&
				collection.Count > 0 &&
				this.OpenService.Liturgy == state.liturgy) {
				ServiceElement element1 = current[0];
				ServiceElement element2 = collection[0];
				while (element1 != null && element2 != null) {
					// Compared by reference. For example, if the selection is the third visible
					// element of the current outline, the third visible element of the restored
					// copy is selected.
					if (element1 == this.selectedElement) {
						if (element1.Role == this.selectedElement.Role) {
							selection = element2;
						}
						break;
					}

					element1 = element1.NextVisible;
					element2 = element2.NextVisible;
				}
			}

			// Setting the tree selection fires treeLiturgies_SelectionChanged. duringInit stops
			// that handler from reloading the liturgy's elements over the snapshot.
			this.duringInit = true;
			this.treeLiturgies.SelectedLiturgy = state.liturgy;
			this.OpenService.Liturgy = state.liturgy;
			this.duringInit = false;
			// Undo is still suspended here, so this skips the replace warning and doesn't log a
			// new entry.
			this.SetServiceElements(collection, selection);
			
			this.SuspendUndo(false);
		}

		private void EnableUndoRedo() {
			// The context menu copies these states when it opens, so the buttons are the single
			// source for both.
			this.btnUndo.Enabled = this.undoHistory.CanUndo;
			this.btnRedo.Enabled = this.undoHistory.CanRedo;
		}

		private void checkHideCaption_CheckedChanged(object sender, EventArgs e) {
			if (this.selectedElement != null) {
				// During selection syncing this same write runs with undo suspended, so it stores
				// the value the element already had.
				this.selectedElement.HideCaption = this.checkHideCaption.Checked;
			}
		}

		public void RadioSubcaptionChange(object sender, EventArgs e) {
			// The radios are read rather than the sender, so the element takes the type of
			// whichever radio is checked now. When none is checked, it falls back to Content.
			if (this.selectedElement != null) {
				if (this.radioNoSubcaption.Checked) { this.selectedElement.SubcaptionType = SubcaptionType.None; }
				else if (this.radioTimesSubcaption.Checked) { this.selectedElement.SubcaptionType = SubcaptionType.ServiceTime; }
				else if (this.radioScriptureSubcaption.Checked) { this.selectedElement.SubcaptionType = SubcaptionType.Scripture; }
				else if (this.radioCustomSubcaption.Checked) { this.selectedElement.SubcaptionType = SubcaptionType.Custom; }
				else { this.selectedElement.SubcaptionType = SubcaptionType.Content; }
			}
		}
		private void textCustomSubcaption_TextChanged(object sender, EventArgs e) {
			if (this.selectedElement != null) {
				// Each keystroke writes to the selected element. With no selection, clearing the
				// box changes nothing.
				this.selectedElement.CustomSubcaption = this.textCustomSubcaption.Text;
			}
		}
		/// <summary>
		/// ItemCheck fires before the checked state changes. So the item being toggled is judged by
		/// e.NewValue, and the others by their current state. Unchecked times become the element's
		/// exclusion list, and if all times are checked the list is empty.
		/// </summary>
		private void listServiceTimes_ItemCheck(object sender, ItemCheckEventArgs e) {
			// Skipped while the list is being synced to a newly selected element, so the sync
			// doesn't overwrite that element's exclusions.
			if (this.duringShowElement) { return; }
			if (this.selectedElement != null) {
				StringCollection exclusion = new StringCollection();
				// For example, with times 8:00, 10:30 and 18:00 where 10:30 is already unchecked,
				// unchecking 8:00 gives the exclusion list [8:00, 10:30].
				for (int t = 0; t < this.listServiceTimes.Items.Count; t++) {
					if (t == e.Index) {
						if (e.NewValue == CheckState.Checked) { continue; }
					}
					else if (this.listServiceTimes.GetItemChecked(t)) { continue; }
					exclusion.Add(this.listServiceTimes.Items[t].ToString());
				}
				string[] times = new string[exclusion.Count];
				exclusion.CopyTo(times, 0);
				this.selectedElement.ExcludedTimes = times;
			}
		}

		/// <summary>
		/// The note panel sits to the right of the subcaption group when there is room, with at
		/// least NotePanelMinWidth. Otherwise it moves up beside the buttons at a scaled 184 px
		/// tall. The width is capped at NotePanelMaxWidth. For example, with panelFill 851 wide and
		/// the group ending at 538, left = 554 and width = 277, so it stays to the right.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);

			if (this.Created) {
				// The outline fills the height less a scaled 96 px. ResizeSideControls, called at
				// the end, sizes the side panels from this height.
				this.serviceOutline.Height = this.Height - ((int)(96f * Utilities.AutoScaleFactor.Height));

				int left = this.groupSubcaption.Right + 16;
				int width = (this.panelFill.Width - left) - 20;
				int height = this.serviceOutline.Height;
				// Too narrow beside the group, so the panel moves next to the element buttons and
				// takes a fixed scaled height instead of the outline's height.
				if (width < this.NotePanelMinWidth) {
					left = this.btnDeleteElement.Right + 16;
					width = (this.panelFill.Width - left) - 20;
					height = (int)(184f * Utilities.AutoScaleFactor.Height);
				}
				width = width < this.NotePanelMaxWidth ? width : this.NotePanelMaxWidth;

				this.notePanel.Left = left;
				this.notePanel.Size = new Size(width, height);

				this.ResizeSideControls();
			}
		}

		private void preferences_PreferenceChanged(object sender, PreferenceChangedEventArgs e) {
		}

		/// <summary>
		/// The LiturgyChanged handler is moved from the old service to the new one, so a service
		/// that is no longer open never reaches this task.
		/// </summary>
		protected override void OnOpenServiceChanged(ServiceChangedEventArgs e) {
			if (e.OldService != null) {
				e.OldService.LiturgyChanged -= new EventHandler(this.OpenService_LiturgyChanged);
			}
			if (e.NewService != null) {
				e.NewService.LiturgyChanged += new EventHandler(this.OpenService_LiturgyChanged);
			}
			base.OnOpenServiceChanged(e);
			// The new service has not been loaded yet. Init reloads everything when the task is
			// next shown.
			this.serviceChanged = true;
		}
		/// <summary>
		/// A liturgy change while hidden marks the outline as out of date.
		/// </summary>
		private void OpenService_LiturgyChanged(object sender, EventArgs e) {
			if (!this.Visible) { this.serviceChanged = true; }
		}
		private void Liturgies_RecordsetUpdated(object sender, EventArgs e) {
			// Relisting sets the tree's selection anew: no choice of the user's, so the open
			// service keeps its order (as in the undo above).
			this.duringInit = true;
			this.treeLiturgies.Relist();
			this.duringInit = false;
		}
		/// <summary>
		/// Clicking into an option's field selects its radio button, so the subcaption type follows
		/// where the user is working.
		/// </summary>
		private void textCustomSubcaption_Enter(object sender, EventArgs e) {
			this.radioCustomSubcaption.Checked = true;
		}
		private void listServiceTimes_Enter(object sender, EventArgs e) {
			this.radioTimesSubcaption.Checked = true;
		}
		private void textScriptureSubcaption_Enter(object sender, EventArgs e) {
			this.radioScriptureSubcaption.Checked = true;
		}
		private void textContentSubcaption_Enter(object sender, EventArgs e) {
			this.radioContentSubcaption.Checked = true;
		}

		#region ISupportsEdit Members

		/// <summary>
		/// Only undo and redo are offered to the application's edit commands. Properties and Find
		/// report that they are not shown.
		/// </summary>
		bool ISupportsEdit.UndoRedoVisible {
			get { return true; }
		}
		bool ISupportsEdit.PropertiesVisible {
			get { return false; }
		}
		bool ISupportsEdit.ShowFindDialogVisible {
			get { return false; }
		}

		bool ISupportsEdit.CanUndo {
			// Mirrors UndoHistory, so the application's edit menu agrees with the Undo button.
			get { return this.undoHistory.CanUndo; }
		}
		/// <summary>
		/// Always returns true, even when there was nothing to undo.
		/// </summary>
		bool ISupportsEdit.Undo() {
			this.Undo();
			return true;
		}
		bool ISupportsEdit.CanRedo {
			get { return this.undoHistory.CanRedo; }
		}
		bool ISupportsEdit.Redo() {
			// Always returns true, even when there was nothing to redo.
			this.Redo();
			return true;
		}

		bool ISupportsEdit.CanCut {
			get { return false; }
		}
		bool ISupportsEdit.Cut() {
			throw new Exception("The method or operation is not implemented.");
		}
		bool ISupportsEdit.CanCopy {
			get { return false; }
		}
		bool ISupportsEdit.Copy() {
			throw new Exception("The method or operation is not implemented.");
		}
		bool ISupportsEdit.CanPaste {
			get { return false; }
		}
		bool ISupportsEdit.Paste() {
			throw new Exception("The method or operation is not implemented.");
		}
		bool ISupportsEdit.CanSelectAll {
			get { return false; }
		}
		bool ISupportsEdit.SelectAll() {
			throw new Exception("The method or operation is not implemented.");
		}
		bool ISupportsEdit.CanDelete {
			get { return false; }
		}
		bool ISupportsEdit.Delete() {
			throw new Exception("The method or operation is not implemented.");
		}

		bool ISupportsEdit.CanShowProperties {
			get { return false; }
		}
		bool ISupportsEdit.ShowProperties() {
			throw new Exception("The method or operation is not implemented.");
		}
		bool ISupportsEdit.CanShowFindDialog {
			get { return false; }
		}
		bool ISupportsEdit.ShowFindDialog() {
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion

		/// <summary>
		/// One undo entry: the selected liturgy and the element collection. Only these two are
		/// filled in by GetState.
		/// </summary>
		private struct State {
			public Liturgy liturgy;
			public ServiceElementCollection elements;
			public ServiceElement selection;
			public int scroll;
		}
		/// <summary>
		/// A linear undo list. index points at the current state and is -1 until the first Reset or
		/// Do. CanUndo needs index &gt; 0, because entry 0 is the baseline. For example, after
		/// Reset plus two Do calls, Count = 3 and index = 2. Undo moves index to 1, and then both
		/// undo and redo are possible.
		/// </summary>
		private class UndoHistory : IEnumerable {
			private Collection<State> history = new Collection<State>();
			private int index = -1;

			public UndoHistory() {
			}

			public State CurrentState {
				get {
					// Any read before the first Reset or Do throws.
					if (this.index < 0) { throw new Exception(); }
					return this.history[this.index];
				}
			}
			public bool CanUndo {
				get { return this.index > 0; }
			}
			public bool CanRedo {
				// Redo needs a state after the current one. For example, with Count = 3 and index
				// = 1, index 2 is available.
				get { return this.index >= 0 && this.index < this.history.Count - 1; }
			}
			/// <summary>
			/// Each state is cloned, so it stays fixed while the live outline changes.
			/// </summary>
			public void Reset(State initialState) {
				this.history.Clear();
				this.index = 0;
				// The struct parameter is a copy, so cloning here changes only the stored entry.
				initialState.elements = initialState.elements.Clone();
				this.history.Add(initialState);
			}

			public ServiceElement SelectedElement {
				get {
					if (this.index < 0) { return null; }
					return this.CurrentState.selection;
				}
				set {
					if (this.index < 0) { return; }
					// State is a struct, so the list hands back a copy. The change is written into
					// that copy and then stored back in the list.
					State state = this.history[this.index];
					state.selection = value;
					this.history[this.index] = state;
				}
			}

			/// <summary>
			/// A new action after one or more undos throws away every state past the current one,
			/// so redo is no longer possible. With Count = 3 and index = 0, Do removes entries 1
			/// and 2 and appends the new one, leaving Count = 2 and index = 1.
			/// </summary>
			public void Do(State state) {
				if (this.index == -1) {
					// The first Do on an empty history becomes the baseline, and there is nothing
					// to undo yet.
					this.Reset(state);
					return;
				}

				// Moves to the new slot and deletes everything from there onwards, which is the
				// redo branch.
				this.index++;
				while (this.index < this.history.Count) {
					this.history.RemoveAt(this.index);
				}
				state.elements = state.elements.Clone();
				this.history.Add(state);
			}
			public State Undo() {
				// Callers check CanUndo first. Calling this at the baseline throws.
				if (!this.CanUndo) { throw new Exception("Undo not permitted."); }
				this.index--;
				return this.CurrentState;
			}
			public State Redo() {
				// Callers check CanRedo first. Calling this on the newest entry throws.
				if (!this.CanRedo) { throw new Exception("Redo not permitted."); }
				this.index++;
				return this.CurrentState;
			}
			public System.Collections.IEnumerator GetEnumerator() {
				// Yields the states from oldest to newest, including any redo states past index.
				return this.history.GetEnumerator();
			}
		}
	}
}
