/*
 * Drives the content step of building a service: a ServiceOutline tree in the side panel lists the
 * open service's elements, and selecting one shows an editor tab in panelFill chosen by that
 * element's ContentSource. Each tab control is created lazily on first use and is then only shown
 * or hidden by ShowTab, which tracks the one visible tab in currentTab. The SelectedElement setter
 * moves event subscriptions from the old element to the new one, so package and text/music changes
 * refresh the outline node and the matching tab. A change of open service moves the service
 * handlers and sets a flag that makes the next Init reset the hymn tab and the selection. Save
 * validates title-only hymns depth-first before saving, and a service event lets the user cancel
 * assigning a hymn or tune already used in the service.
 */
using System;
using RENVATRA;
using RENVATRA.Dialogs;
using RENVATRA.Recordsets;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LANROTOR.Recordsets;
using LANROTOR.Tasks;

namespace LANROTOR
{
	/// <summary>
	/// Represents a class used to create and maintain the "Content" step of preparing a service.
	/// </summary>
	public sealed class ContentTask : PlanServiceTaskBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ContentTask"/> class.
		/// </summary>
		/// <param name="theApp">The app.</param>
		public ContentTask(TheApp theApp)
			: base(theApp)
		{
			// InitializeComponent must run first because it creates serviceOutline. It also leaves
			// drawing enabled, so this line switches drawing off until Init switches it back on.
			InitializeComponent();
			serviceOutline.DisableDrawing = true;
		}

		#endregion Constructors

		#region Public Methods

		/// <summary>
		/// Gets the task icon for this step.
		/// </summary>
		/// <returns>A TaskIcon object representing the task's icon.</returns>
		public override TaskIcon GetTaskIcon()
		{
			// Each call builds a new TaskIcon. The disabled, normal and hover images are loaded
			// from embedded resources of this assembly through Utilities.FromResource.
			TaskIcon ti = new TaskIcon(this);
			ti.width = 59;
			ti.viewerOffset = -2;
			ti.disabledImage = Utilities.FromResource(assembly, "LANROTOR.Artwork.[task_disabled] legos.tiff");
			ti.mouseOutImage = Utilities.FromResource(assembly, "LANROTOR.Artwork.[task_out] legos.tiff");
			ti.mouseOverImage = Utilities.FromResource(assembly, "LANROTOR.Artwork.[task_over] legos.tiff");
			ti.isMouseOver = false;
			ti.tooltip = "Select content.";
			return ti;
		}

		/// <summary>
		/// Called when this object has been selected.
		/// </summary>
		protected override bool Init()
		{
			// enable drawing when we actually need it - do not do it at creation to save time
			serviceOutline.DisableDrawing = false;
			// serviceChanged starts true and is set again by OnOpenServiceChanged, so this reset
			// runs on the first Init and after each switch of open service. The hymn tab is
			// updated only if it already exists, because the hymnTab getter calls SetService
			// itself when it creates the tab. The backing field is cleared rather than the
			// property, so no tab is hidden here and TheApp.SelectedServiceElement is left
			// unchanged.
			if (this.serviceChanged)
			{
				if (_hymnTab != null)
				{
					_hymnTab.SetService(OpenService);
				}
				selectedElement = null;
				this.serviceChanged = false;
				orderChanged = true;
			}
			LANROTOR.Recordsets.ServiceElementCollection elements = OpenService.elements;
			// SetNodes rebuilds the tree from the service's elements and is passed the app's last
			// selected element, which the SelectedElement setter records. If no node ends up
			// selected, the setter hides the current tab through ShowTab(null).
			serviceOutline.SetNodes(elements, TheApp.SelectedServiceElement);
			if (serviceOutline.SelectedNode == null)
			{
				SelectedElement = null;
			}
			orderChanged = false;
			return base.Init();
		}

		/// <summary>
		/// Saves changes to tabs.
		/// </summary>
		/// <param name="validate">If true, validate the service prior to closing. Otherwise, don't bother.</param>
		/// <returns>True if successful, false if cancelled.</returns>
		public override bool Save(bool validate)
		{
			// Hymnal user elements are saved before validation, so they persist even when
			// validation is cancelled.
			preferences.Hymnals.User.Elements.Save();
			LANROTOR.Recordsets.ServiceElementCollection elements = serviceOutline.ServiceElements;
			// Validation walks the outline's elements rather than OpenService.elements. Returning
			// false leaves the service unsaved and drawing enabled.
			if (validate && !ValidateRecursive(elements))
			{
				return false;
			}
			if (OpenService != null)
			{
				OpenService.Save();
			}
			// disable
			serviceOutline.DisableDrawing = true;
			return true;
		}

		/// <summary>
		/// Validates a group of elements.
		/// </summary>
		/// <param name="elements">The elements to validate.</param>
		/// <returns>True if all elements are valid, false if the user rejects one of the elements.</returns>
		private bool ValidateRecursive(LANROTOR.Recordsets.ServiceElementCollection elements)
		{
			// Each element is validated before its children, and the first rejection stops the
			// whole walk. An empty collection returns true.
			for (int i = 0; i < elements.Count; ++i)
			{
				LANROTOR.Recordsets.ServiceElement element = elements[i];
				if (!Validate(element))
				{
					return false;
				}
				if (!ValidateRecursive(element.Elements))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Prior to sending the service to the HTML generator, validate that LANROTOR can show electronic only hymns.
		/// </summary>
		/// <returns>Return false if the software was unable to show electronic only hymns, true otherwise.</returns>
		private bool Validate(LANROTOR.Recordsets.ServiceElement element)
		{
			// Only elements printed as title only with a hymn package are checked; every other
			// element passes.
			if (element.TextMusic == TextMusic.Title && element.Package is HymnPackage)
			{
				HymnPackage hp = element.Package as HymnPackage;
				LANROTOR.Recordsets.Hymn hymn = hp.Hymn;

				// check if the hymn is electronic only

				bool isElectronicOnly = true;
				// A hymn counts as electronic-only when its module is not a user module and its
				// number parses as an integer from 331 to 966 inclusive. For example, "500" is
				// electronic-only, while "120" and "12a" are not.
				if (hymn.Module.IsUser)
				{
					isElectronicOnly = false;
				}
				else
				{
					int index;
					if (!int.TryParse(hymn.number, out index))
					{
						isElectronicOnly = false;
					}
					else if (index < 331 || index > 966)
					{
						isElectronicOnly = false;
					}
				}

				// if electronic	only hymn, ask not to show				
				if (isElectronicOnly && preferences.CheckForElectronicOnlyHymns)
				{
					// Ticking the checkbox turns the preference off even when the user cancels.
					// Only Cancel rejects the element; any other result lets validation go on. The
					// finally block disposes the dialog even if ShowDialog throws.
					MessageBoxWithCheckBox mbcb = null;
					try
					{
						mbcb = new MessageBoxWithCheckBox("You have selected to print only the title of the hymn \"" + hymn.name + "\"" + "\r\nThis hymn is only distributed electronically and does not\r\nappear in the printed edition of " + hymn.Module.Name + ".", SystemIcons.Information ,"Don't show me this warning in the future.");
						mbcb.Text = "Lutheran Service Builder - Electronic Only";
						DialogResult dr = mbcb.ShowDialog();
						if (mbcb.CheckBoxChecked)
						{
							preferences.CheckForElectronicOnlyHymns = false;
						}
						if (dr == DialogResult.Cancel)
						{
							return false;
						}
					}
					finally
					{
						if (mbcb != null)
						{
							mbcb.Dispose();
						}
					}
				}
			}
			return true;
		}

		#endregion Public Methods

		private ServiceOutline serviceOutline;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Label label2;
		private ContextMenuStrip contextMenuService;
		private ToolStripMenuItem miTitle;
		private ToolStripMenuItem miText;
		private ToolStripMenuItem miMelody;
		private Button btnDebugViewScript;
		private ToolStripMenuItem miSetting;
		private System.ComponentModel.IContainer components;

		#region Protected Methods

		/// <summary>
		/// Called when the opened service changes.
		/// </summary>
		/// <param name="e">The arguments.</param>
		protected override void OnOpenServiceChanged(ServiceChangedEventArgs e)
		{
			// Handlers are removed from the old service and added to the new one, so only the open
			// service's holiday and package-change events reach this task. The flag defers the
			// hymn tab and selection reset to the next Init.
			base.OnOpenServiceChanged(e);
			if (e.OldService != null)
			{
				e.OldService.HolidayChanged -= OpenService_HolidayChanged;
				e.OldService.BeforeElementPackageChanged -= OpenService_BeforeElementPackageChanged;
			}
			if (e.NewService != null)
			{
				e.NewService.HolidayChanged += OpenService_HolidayChanged;
				e.NewService.BeforeElementPackageChanged += OpenService_BeforeElementPackageChanged;
			}
			serviceChanged = true;
		}

		#endregion Protected Methods

		#region Events

		private void serviceOutline_SelectionChanged(object sender, System.EventArgs e)
		{
			// Handles AfterSelect and goes through the SelectedElement setter, so the element
			// subscriptions and the visible tab follow the outline's selection.
			SelectedElement = serviceOutline.SelectedElement;
		}

		#endregion Events

		#region Properties

		/// <summary>
		/// Backing field of SelectedElement. Init clears it directly, without going through the
		/// setter.
		/// </summary>
		private LANROTOR.Recordsets.ServiceElement selectedElement;

		/// <summary>
		/// Lazy loading of static tab
		/// </summary>
		private LANROTOR.Tasks.ContentTask.StaticTab staticTab
		{
			get
			{
				// Every lazy tab getter follows the same pattern. It shows a wait cursor while the
				// tab is built and restores it in finally, even if the constructor throws. The new
				// tab is hidden, docked to fill and added to panelFill, so ShowTab only has to
				// toggle its visibility. The static tab also routes its write-my-own and
				// substitute-hymn links to this task.
				if (_staticTab == null)
				{
					try
					{
						Cursor.Current = Cursors.WaitCursor;
						_staticTab = new LANROTOR.Tasks.ContentTask.StaticTab(theApp);
						_staticTab.WriteMyOwn += new LinkLabelLinkClickedEventHandler(linkWriteMyOwn_LinkClicked);
						_staticTab.SubstituteHymn += linkSubstituteHymn_LinkClicked;
						_staticTab.Location = new System.Drawing.Point(16, 16);
						_staticTab.Visible = false;
						_staticTab.Dock = DockStyle.Fill;
						panelFill.Controls.Add(_staticTab);
					}
					finally
					{
						Cursor.Current = Cursors.Default;
					}
				}
				return _staticTab;
			}
		}

		private LANROTOR.Tasks.ContentTask.StaticTab _staticTab;

		/// <summary>
		/// Lazy loading of reading tab
		/// </summary>
		private LANROTOR.Tasks.ContentTask.ReadingTab readingTab
		{
			get
			{
				// The reading tab raises no events to this task, so nothing is wired here beyond
				// placement in panelFill.
				if (_readingTab == null)
				{
					try
					{
						Cursor.Current = Cursors.WaitCursor;
						_readingTab = new LANROTOR.Tasks.ContentTask.ReadingTab(theApp);
						_readingTab.Location = new System.Drawing.Point(16, 16);
						_readingTab.Visible = false;
						_readingTab.Dock = DockStyle.Fill;
						panelFill.Controls.Add(_readingTab);
					}
					finally
					{
						Cursor.Current = Cursors.Default;
					}
				}
				return _readingTab;
			}
		}

		private LANROTOR.Tasks.ContentTask.ReadingTab _readingTab;

		/// <summary>
		/// Lazy loading of collect tab
		/// </summary>
		private LANROTOR.Tasks.ContentTask.CollectTab collectTab
		{
			get
			{
				// The collect tab's write-my-own link shares its handler with the static tab.
				if (_collectTab == null)
				{
					try
					{
						Cursor.Current = Cursors.WaitCursor;
						_collectTab = new LANROTOR.Tasks.ContentTask.CollectTab(theApp);
						_collectTab.WriteMyOwn += linkWriteMyOwn_LinkClicked;
						_collectTab.Location = new System.Drawing.Point(16, 16);
						_collectTab.Visible = false;
						_collectTab.Dock = DockStyle.Fill;
						panelFill.Controls.Add(_collectTab);
					}
					finally
					{
						Cursor.Current = Cursors.Default;
					}
				}
				return _collectTab;
			}
		}

		private LANROTOR.Tasks.ContentTask.CollectTab _collectTab;

		/// <summary>
		/// Lazy loading of hymn tab
		/// </summary>
		private LANROTOR.Tasks.ContentTask.HymnTab hymnTab
		{
			get
			{
				// The hymn tab gets the outline and the current open service when it is created.
				// Later service switches reach it only through Init. Its Revert event is wired so
				// this task can pick the tab again after reverting.
				if (_hymnTab == null)
				{
					try
					{
						Cursor.Current = Cursors.WaitCursor;
						_hymnTab = new LANROTOR.Tasks.ContentTask.HymnTab(theApp, serviceOutline);
						_hymnTab.SetService(OpenService);
						_hymnTab.Location = new System.Drawing.Point(16, 16);
						_hymnTab.Visible = false;
						_hymnTab.Dock = DockStyle.Fill;
						_hymnTab.Revert += _hymnTab_Revert;
						panelFill.Controls.Add(_hymnTab);
					}
					finally
					{
						Cursor.Current = Cursors.Default;
					}
				}
				return _hymnTab;
			}
		}

		private LANROTOR.Tasks.ContentTask.HymnTab _hymnTab;

		private LANROTOR.Tasks.ContentTask.UserWrittenTab userWrittenTab
		{
			get
			{
				// The user-written tab's Revert event is wired here so the element can be reverted
				// and the matching tab shown.
				if (_userWrittenTab == null)
				{
					try
					{
						Cursor.Current = Cursors.WaitCursor;
						_userWrittenTab = new LANROTOR.Tasks.ContentTask.UserWrittenTab(theApp);
						_userWrittenTab.Location = new System.Drawing.Point(16, 16);
						_userWrittenTab.Visible = false;
						_userWrittenTab.Dock = DockStyle.Fill;
						_userWrittenTab.Revert += _userWrittenTab_Revert;
						panelFill.Controls.Add(_userWrittenTab);
					}
					finally
					{
						Cursor.Current = Cursors.Default;
					}
				}
				return _userWrittenTab;
			}
		}

		private LANROTOR.Tasks.ContentTask.UserWrittenTab _userWrittenTab;

		/// <summary>
		/// Holds the tab now visible in panelFill, or null when none is shown. ShowTab compares
		/// against it to skip redundant switches.
		/// </summary>
		private Control currentTab;
		private bool orderChanged = true;
		private bool serviceChanged = true;

		/// <summary>
		/// Gets or sets the selected element.
		/// </summary>
		private LANROTOR.Recordsets.ServiceElement SelectedElement
		{
			get
			{
				return selectedElement;
			}

			set
			{
				// The old element is unsubscribed before it is replaced, so it no longer drives
				// refreshes. Assigning the same element again unsubscribes and then resubscribes
				// it, which leaves exactly one subscription.
				if (selectedElement != null)
				{
					selectedElement.AfterPackageChanged -= selectedElement_PackageChanged;
					selectedElement.TextMusicChanged -= selectedElement_TextMusicChanged;
				}
				selectedElement = value;
				// Save the selected element as the last selected element for the app
				TheApp.SelectedServiceElement = value;
				if (selectedElement == null)
				{
					ShowTab(null);
				}
				else
				{
					selectedElement.AfterPackageChanged += selectedElement_PackageChanged;
					selectedElement.TextMusicChanged += selectedElement_TextMusicChanged;
					ShowSelectedElement();
				}
			}
		}

		/// <summary>
		/// Shows the selected element.
		/// </summary>
		private void ShowSelectedElement()
		{
			// The tab is chosen by ContentSource. Readings splits on IsReading: readings get the
			// reading tab and other elements get the static tab. None and unknown values hide
			// every tab. Each tab is loaded with the element before it is shown, and calling its
			// getter creates the tab on first access.
			switch (selectedElement.ContentSource)
			{
				case ContentSource.None:
					{
						ShowTab(null);
						break;
					}
				case ContentSource.Static:
					{
						staticTab.ShowStaticTab(selectedElement);
						ShowTab(staticTab);
						break;
					}
				case ContentSource.UserWritten:
					{
						userWrittenTab.ShowUserWrittenTab(selectedElement);
						ShowTab(userWrittenTab);
						break;
					}
				case ContentSource.UserSupplied:
					{
						hymnTab.ShowUserSuppliedTab(selectedElement);
						ShowTab(hymnTab);
						break;
					}
				case ContentSource.Collect:
					{
						collectTab.ShowCollectTab(selectedElement);
						ShowTab(collectTab);
						break;
					}
				case ContentSource.Readings:
					{
						if (this.selectedElement.IsReading)
						{
							readingTab.ShowReadingTab(selectedElement);
							ShowTab(readingTab);
						}
						else
						{
							staticTab.ShowStaticTab(selectedElement);
							ShowTab(staticTab);
						}
						break;
					}
				default:
					{
						ShowTab(null);
						break;
					}
			}
		}

		/// <summary>
		/// Shows the tab.
		/// </summary>
		/// <param name="tab">The tab to show.</param>
		private void ShowTab(Control tab)
		{
			// The new tab is shown and brought to the front before the old one is hidden, so
			// panelFill is not left empty in between. Select then gives it focus. Passing the
			// current tab does nothing; passing null hides the current tab and leaves none shown.
			if (currentTab != tab)
			{
				if (tab != null)
				{
					tab.Visible = true;
					tab.BringToFront();
				}
				if (currentTab != null)
				{
					currentTab.Visible = false;
				}
				if (tab != null)
				{
					tab.Select();
				}
				currentTab = tab;
			}
		}

		#endregion Properties

		#region LinkLabels

		private void linkWriteMyOwn_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The element is switched to user-written content first. The tab is then loaded with
			// it and put into writing mode, and only then shown.
			selectedElement.WriteMyOwn();
			userWrittenTab.ShowUserWrittenTab(selectedElement);
			userWrittenTab.WriteMyOwn();
			ShowTab(userWrittenTab);
		}

		private void linkSubstituteHymn_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The element is changed first, so the hymn tab loads the substituted state.
			selectedElement.SubstituteHymn();
			hymnTab.ShowUserSuppliedTab(selectedElement);
			ShowTab(hymnTab);
		}

		#endregion LinkLabels

		#region Events

		private void selectedElement_PackageChanged(object sender, System.EventArgs e)
		{
			// Redraws the selected node so the outline reflects the element's new package.
			serviceOutline.RefreshNode(serviceOutline.SelectedNode);
		}

		private void selectedElement_TextMusicChanged(object sender, System.EventArgs e)
		{
			// Changes are ignored when nothing is selected or the element has no package. The new
			// TextMusic goes to the tab matching ContentSource, using the same Readings split as
			// ShowSelectedElement; None and Collect sources are not forwarded. Calling a tab
			// getter here builds that tab if it does not exist yet.
			if ((selectedElement == null) || (selectedElement.Package == null))
			{
				return;
			}
			switch (selectedElement.ContentSource)
			{
				case ContentSource.Static:
					{
						staticTab.TextMusic = selectedElement.TextMusic;
						break;
					}
				case ContentSource.Readings:
					{
						if (this.selectedElement.IsReading)
						{
							readingTab.TextMusic = selectedElement.TextMusic;
						}
						else
						{
							staticTab.TextMusic = selectedElement.TextMusic;
						}
						break;
					}
				case ContentSource.UserSupplied:
					{
						hymnTab.TextMusic = selectedElement.TextMusic;
						break;
					}
				case ContentSource.UserWritten:
					{
						userWrittenTab.TextMusic = selectedElement.TextMusic;
						break;
					}
			}
			this.ProcessPermissions(this.selectedElement);
		}

		#endregion Events

		#region Context Menu

		private void serviceOutline_ContextMenu(object sender, CustomTreeViewEventArgs e)
		{
			// Only ServiceElement nodes open the menu. The element is stored in the menu's Tag, so
			// the item handlers change the element that was right-clicked, which may not be the
			// selected one. Melody and Music both tick "Text and Melody", and both setting
			// variants tick "Text and Setting".
			if (e.Node is ServiceElement)
			{
				ServiceElement element = (ServiceElement)e.Node;
				contextMenuService.Tag = element;
				switch (element.TextMusic)
				{
					case TextMusic.Title:
						miTitle.Checked = true;
						miText.Checked = false;
						miMelody.Checked = false;
						miSetting.Checked = false;
						break;
					case TextMusic.Text:
						miTitle.Checked = false;
						miText.Checked = true;
						miMelody.Checked = false;
						miSetting.Checked = false;
						break;
					case TextMusic.Melody:
					case TextMusic.Music:
						miTitle.Checked = false;
						miText.Checked = false;
						miMelody.Checked = true;
						miSetting.Checked = false;
						break;
					case TextMusic.SettingTextOnly:
					case TextMusic.SettingPlusMusic:
						miTitle.Checked = false;
						miText.Checked = false;
						miMelody.Checked = false;
						miSetting.Checked = true;
						break;
					default:
						// An unhandled value is logged, and the menu is still shown.
						DebugLog.WriteLine("Unhandled TextMusic value: " + element.TextMusic);
						miTitle.Checked = false;
						miText.Checked = false;
						miMelody.Checked = false;
						break;
				}
				contextMenuService.Show(Control.MousePosition);
			}
		}

		private void miTitle_Click(object sender, System.EventArgs e)
		{
			// Each item handler reads the target element from the Tag stored when the menu opened
			// and ignores anything else.
			object presentation = contextMenuService.Tag;
			if (presentation is ServiceElement)
			{
				((ServiceElement)presentation).TextMusic = TextMusic.Title;
			}
		}

		private void miText_Click(object sender, System.EventArgs e)
		{
			object presentation = contextMenuService.Tag;
			if (presentation is ServiceElement)
			{
				((ServiceElement)presentation).TextMusic = TextMusic.Text;
			}
		}

		private void miMelody_Click(object sender, System.EventArgs e)
		{
			object presentation = contextMenuService.Tag;
			if (presentation is ServiceElement)
			{
				((ServiceElement)presentation).TextMusic = TextMusic.Melody;
			}
		}

		private void miSetting_Click(object sender, System.EventArgs e)
		{
			object presentation = contextMenuService.Tag;
			// This item always sets SettingTextOnly, even though the menu ticks it for
			// SettingPlusMusic as well.
			if (presentation is ServiceElement)
			{
				((ServiceElement)presentation).TextMusic = TextMusic.SettingTextOnly;
			}
		}

		#endregion Context Menu

		#region Events

		private void OpenService_HolidayChanged(object sender, System.EventArgs e)
		{
			// Holiday changes go to the hymn tab only if it exists and is visible. Reading the
			// field rather than the property avoids building the tab.
			if ((_hymnTab != null) && _hymnTab.Visible)
			{
				_hymnTab.HolidayChanged();
			}
		}

		#endregion Events

		#region ShowTab

		/// <summary>
		/// Shows the none tab.
		/// </summary>
		/// <param name="element">The element.</param>
		private void ShowNoneTab(LANROTOR.Recordsets.ServiceElement element)
		{
			ShowTab(null);
		}

		#endregion ShowTab

		#region Events

		private void _userWrittenTab_Revert(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The tab is cleared first and the element reverted. ShowSelectedElement then picks
			// the tab for the reverted ContentSource, which may differ from this one.
			userWrittenTab.ShowUserWrittenTab(null);
			this.selectedElement.Revert();
			this.ShowSelectedElement();
		}

		private void _hymnTab_Revert(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Same order as the user-written revert: clear the tab, revert the element, then let
			// ShowSelectedElement choose the tab anew.
			hymnTab.ShowUserSuppliedTab(null);
			this.selectedElement.Revert();
			this.ShowSelectedElement();
		}

		#endregion Events

		#region InitializeComponent

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.serviceOutline = new LANROTOR.ServiceOutline();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.label2 = new System.Windows.Forms.Label();
			this.contextMenuService = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.miTitle = new System.Windows.Forms.ToolStripMenuItem();
			this.miText = new System.Windows.Forms.ToolStripMenuItem();
			this.miMelody = new System.Windows.Forms.ToolStripMenuItem();
			this.miSetting = new System.Windows.Forms.ToolStripMenuItem();
			this.btnDebugViewScript = new System.Windows.Forms.Button();
			this.panelSide.SuspendLayout();
			this.contextMenuService.SuspendLayout();
			this.SuspendLayout();
			// 
			// watermark
			// 
			this.watermark.Size = new System.Drawing.Size(248, 38);
			// 
			// panelSide
			// 
			this.panelSide.Controls.Add(this.serviceOutline);
			this.panelSide.Controls.Add(this.btnDebugViewScript);
			this.panelSide.Controls.Add(this.label2);
			this.panelSide.Padding = new System.Windows.Forms.Padding(16, 64, 16, 24);
			this.panelSide.Size = new System.Drawing.Size(280, 623);
			this.panelSide.TabIndex = 0;
			this.panelSide.Controls.SetChildIndex(this.label2, 0);
			this.panelSide.Controls.SetChildIndex(this.btnDebugViewScript, 0);
			this.panelSide.Controls.SetChildIndex(this.watermark, 0);
			this.panelSide.Controls.SetChildIndex(this.serviceOutline, 0);
			// 
			// panelFill
			// 
			this.panelFill.Location = new System.Drawing.Point(280, 0);
			this.panelFill.Padding = new System.Windows.Forms.Padding(16);
			this.panelFill.Size = new System.Drawing.Size(825, 623);
			this.panelFill.TabIndex = 1;
			// 
			// serviceOutline
			// 
			this.serviceOutline.AllowDrop = true;
			this.serviceOutline.AllowReorder = false;
			this.serviceOutline.AllowSelectionOfInvisibleNodes = false;
			this.serviceOutline.AutoScroll = true;
			this.serviceOutline.BackColor = System.Drawing.Color.White;
			this.serviceOutline.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.serviceOutline.CanNodesHaveChildren = true;
			this.serviceOutline.DisableDrawing = false;
			this.serviceOutline.Dock = System.Windows.Forms.DockStyle.Fill;
			this.serviceOutline.Drawing = RENVATRA.Dialogs.CustomDrawing.UserCustomizedBlended;
			this.serviceOutline.EntireNodeChecks = false;
			this.serviceOutline.EntireNodeDrags = false;
			this.serviceOutline.ForeColor = System.Drawing.Color.Black;
			this.serviceOutline.HandlesAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Center;
			this.serviceOutline.ItemHeight = 18;
			this.serviceOutline.ItemIndent = 10;
			this.serviceOutline.Location = new System.Drawing.Point(16, 80);
			this.serviceOutline.Margin = new System.Windows.Forms.Padding(0);
			this.serviceOutline.Mode = LANROTOR.ServiceOutlineMode.Edit;
			this.serviceOutline.Name = "serviceOutline";
			this.serviceOutline.OwnerDraw = false;
			this.serviceOutline.ScrollOnSelection = false;
			this.serviceOutline.ShowButtons = false;
			this.serviceOutline.ShowHandles = RENVATRA.Dialogs.YesNoAuto.Automatic;
			this.serviceOutline.ShowHorizontalScrollbar = false;
			this.serviceOutline.Size = new System.Drawing.Size(248, 496);
			this.serviceOutline.TabIndex = 2;
			this.serviceOutline.TextAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Top;
			this.serviceOutline.Toggle = RENVATRA.Dialogs.NodeToggleAgent.CursorOverHandle;
			this.serviceOutline.AfterSelect += new System.EventHandler(this.serviceOutline_SelectionChanged);
			this.serviceOutline.ContextMenu += new RENVATRA.Dialogs.CustomTreeViewEventHandler(this.serviceOutline_ContextMenu);
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Dock = System.Windows.Forms.DockStyle.Top;
			this.label2.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(16, 64);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(248, 16);
			this.label2.TabIndex = 1;
			this.label2.Text = "Order of service:";
			// 
			// contextMenuService
			// 
			this.contextMenuService.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miTitle,
            this.miText,
            this.miMelody,
            this.miSetting});
			this.contextMenuService.Name = "contextMenu";
			this.contextMenuService.ShowCheckMargin = true;
			this.contextMenuService.ShowImageMargin = false;
			this.contextMenuService.Size = new System.Drawing.Size(163, 114);
			// 
			// miTitle
			// 
			this.miTitle.CheckOnClick = true;
			this.miTitle.Name = "miTitle";
			this.miTitle.Size = new System.Drawing.Size(162, 22);
			this.miTitle.Text = "Title Only";
			this.miTitle.Click += new System.EventHandler(this.miTitle_Click);
			// 
			// miText
			// 
			this.miText.CheckOnClick = true;
			this.miText.Name = "miText";
			this.miText.Size = new System.Drawing.Size(162, 22);
			this.miText.Text = "Text Only";
			this.miText.Click += new System.EventHandler(this.miText_Click);
			// 
			// miMelody
			// 
			this.miMelody.CheckOnClick = true;
			this.miMelody.Name = "miMelody";
			this.miMelody.Size = new System.Drawing.Size(162, 22);
			this.miMelody.Text = "Text and Melody";
			this.miMelody.Click += new System.EventHandler(this.miMelody_Click);
			// 
			// miSetting
			// 
			this.miSetting.Name = "miSetting";
			this.miSetting.Size = new System.Drawing.Size(162, 22);
			this.miSetting.Text = "Text and Setting";
			this.miSetting.Click += new System.EventHandler(this.miSetting_Click);
			// 
			// btnDebugViewScript
			// 
			this.btnDebugViewScript.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.btnDebugViewScript.Location = new System.Drawing.Point(16, 576);
			this.btnDebugViewScript.Name = "btnDebugViewScript";
			this.btnDebugViewScript.Size = new System.Drawing.Size(248, 23);
			this.btnDebugViewScript.TabIndex = 3;
			this.btnDebugViewScript.Text = "View Script";
			this.btnDebugViewScript.UseVisualStyleBackColor = true;
			this.btnDebugViewScript.Visible = false;
			this.btnDebugViewScript.Click += new System.EventHandler(this.btnDebugViewScript_Click);
			// 
			// ContentTask
			// 
			this.Name = "ContentTask";
			this.Size = new System.Drawing.Size(1105, 623);
			this.Controls.SetChildIndex(this.panelSide, 0);
			this.Controls.SetChildIndex(this.panelFill, 0);
			this.panelSide.ResumeLayout(false);
			this.contextMenuService.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion InitializeComponent

		#region References

		/// <summary>
		/// components owns the tooltip and context menu created in InitializeComponent, so
		/// disposing it disposes them too.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion References

		#region Code to handle duplicate hymns

		private void OpenService_BeforeElementPackageChanged(LANROTOR.Recordsets.Service sender, LANROTOR.Recordsets.ElementPackageCancelEventArgs e)
		{
			// if this task isn't visible, then the service hasn't been created yet, don't optimize anything
			if (!this.Visible)
			{
				return;
			}
			// Only hymn packages that carry a hymn are checked. The target element,
			// e.ServiceElement, is excluded from both searches, so reassigning an element's own
			// hymn is not reported. The hymn check runs before the tune check, and cancelling
			// either sets e.Cancel and skips what follows. Both searches walk the outline's
			// elements.
			if (e.NewPackage is HymnPackage)
			{
				HymnPackage newPackage = e.NewPackage as HymnPackage;
				if (newPackage.Hymn == null)
				{
					return;
				}

				// see if the hymn has been used before
				if (preferences.CheckForDuplicateHymns)
				{
					LANROTOR.Recordsets.ServiceElement oldElement = FindHymnRecursive(this.serviceOutline.ServiceElements, newPackage.Hymn, e.ServiceElement);
					if (oldElement != null)
					{
						MessageBoxWithCheckBox mbcb = null;
						try
						{
							mbcb = new MessageBoxWithCheckBox(String.Format("This hymn \"{0}\" has already been used in this service.", newPackage.Hymn.name), System.Drawing.SystemIcons.Question, "Don't notify me of duplicate hymns in the future.");
							mbcb.Text = "Lutheran Service Builder - Duplicate Hymn";
							DialogResult dr = mbcb.ShowDialog();
							// The checkbox turns off only duplicate-hymn checks, and it takes
							// effect even if the user then cancels.
							if (mbcb.CheckBoxChecked)
							{
								preferences.CheckForDuplicateHymns = false;
							}
							if (dr == DialogResult.Cancel)
							{
								e.Cancel = true;
								return;
							}
						}
						finally
						{
							if (mbcb != null)
							{
								mbcb.Dispose();
							}
						}
					}
				}

				// see if the tune has been used before
				if (preferences.CheckForDuplicateTunes)
				{
					LANROTOR.Recordsets.ServiceElement oldElement = FindTuneRecursive(this.serviceOutline.ServiceElements, newPackage.Hymn, e.ServiceElement);
					if (oldElement != null)
					{
						MessageBoxWithCheckBox mbcb = null;
						try
						{
							// FindTuneRecursive only returns elements whose package is a
							// HymnPackage with a non-null hymn, so this cast and the name lookup
							// hold.
							mbcb = new MessageBoxWithCheckBox(String.Format("The tune \"{0}\" has already been used in this service.\r\nThe hymn \"{1}\" has the same tune.", newPackage.Hymn.Tune.name, ((HymnPackage)oldElement.Package).Hymn.name), System.Drawing.SystemIcons.Question, "Don't notify me of duplicate hymns in the future.");
							mbcb.Text = "Lutheran Service Builder - Duplicate Tune";
							DialogResult dr = mbcb.ShowDialog();
							if (mbcb.CheckBoxChecked)
							{
								// Here the checkbox turns off only duplicate-tune checks.
								preferences.CheckForDuplicateTunes = false;
							}
							if (dr == DialogResult.Cancel)
							{
								e.Cancel = true;
								return;
							}
						}
						finally
						{
							if (mbcb != null)
							{
								mbcb.Dispose();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Finds all occurrences of the passed hymn in the nodes passed in.
		/// </summary>
		/// <param name="elements">The nodes to search.</param>
		/// <param name="hymn">The hymn to search for.</param>
		/// <param name="ignoreElement">An element (or null) to ignore.</param>
		/// <returns>An element (or null) that uses the hymn.</returns>
		protected LANROTOR.Recordsets.ServiceElement FindHymnRecursive(LANROTOR.Recordsets.ServiceElementCollection elements, LANROTOR.Recordsets.Hymn hymn, LANROTOR.Recordsets.ServiceElement ignoreElement)
		{
			// A depth-first pre-order search by reference equality that returns the first match.
			// Children of the ignored element are skipped too, because recursion happens only
			// inside the inequality check. A null hymn or an empty collection returns null.
			if (elements.Count == 0 || hymn == null)
			{
				return null;
			}
			foreach (LANROTOR.Recordsets.ServiceElement element in elements)
			{
				if (element != ignoreElement)
				{
					if (element.Package is HymnPackage)
					{
						HymnPackage hymnPackage = element.Package as HymnPackage;
						if (hymnPackage.Hymn == hymn)
						{
							return element;
						}
					}
					LANROTOR.Recordsets.ServiceElement res = FindHymnRecursive(element.Nodes, hymn, ignoreElement);
					if (res != null)
					{
						return res;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Finds all occurrences of the passed tune in the nodes passed in, excepting the same hymn.
		/// </summary>
		/// <remarks>
		/// This code works in the following way:
		/// It searches for hymn packages where (package.hymn != hymn) and (package.hymn.tune == hymn.tune).
		/// </remarks>
		/// <param name="elements">The nodes to search.</param>
		/// <param name="hymn">The hymn to search for - it's tune and uses need to be visible.</param>
		/// <param name="ignoreElement">An element (or null) to ignore.</param>
		/// <returns>An element (or null) that uses the tune.</returns>
		protected LANROTOR.Recordsets.ServiceElement FindTuneRecursive(LANROTOR.Recordsets.ServiceElementCollection elements, LANROTOR.Recordsets.Hymn hymn, LANROTOR.Recordsets.ServiceElement ignoreElement)
		{
			if (elements.Count == 0)
			{
				return null;
			}
			if (hymn == null)
			{
				return null;
			}
			// A hymn with no tune, or with Tune.Empty, never matches, so elements without a tune
			// are not reported as sharing one.
			if (hymn.Tune == null || hymn.Tune == LANROTOR.Recordsets.Tune.Empty)
			{
				return null;
			}
			foreach (LANROTOR.Recordsets.ServiceElement element in elements)
			{
				if (element != ignoreElement)
				{
					if (element.Package is HymnPackage)
					{
						HymnPackage hymnPackage = element.Package as HymnPackage;
						// The same hymn object is excluded, since repeats of a hymn are the
						// duplicate-hymn check's concern. For example, if hymns A and B share tune
						// T and A is in the service, assigning B returns A's element, while
						// assigning A again returns null here.
						if (hymnPackage.Hymn != null && hymnPackage.Hymn != hymn && hymnPackage.Hymn.Tune == hymn.Tune)
						{
							return element;
						}
					}
					LANROTOR.Recordsets.ServiceElement res = FindTuneRecursive(element.Nodes, hymn, ignoreElement);
					if (res != null)
					{
						return res;
					}
				}
			}
			return null;
		}

		#endregion Code to handle duplicate hymns

		#region ProcessPermissions

		private void ProcessPermissions(LANROTOR.Recordsets.ServiceElement element)
		{
		}

		#endregion ProcessPermissions

		private void btnDebugViewScript_Click(object sender, EventArgs e)
		{
			// Puts the text from OpenService.WriteToScript for the outline's elements into a text
			// editor dialog, which the using block disposes after it closes.
			using (TextEditorDialog ted = new TextEditorDialog())
			{
				ted.Label = OpenService.name;
				ted.TextContent = OpenService.WriteToScript(serviceOutline.ServiceElements);
				ted.ShowDialog();
			}
		}

		protected override void OnDataImported(EventArgs e)
		{
			base.OnDataImported(e);
			// The import is forwarded only to a user-written tab that already exists. Reading the
			// field rather than the property avoids building the tab.
			if (_userWrittenTab != null)
			{
				_userWrittenTab.OnDataImported();
			}
		}
	}
}
