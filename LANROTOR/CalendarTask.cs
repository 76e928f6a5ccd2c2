/*
 * Lets the user pick a location, browse a month on a calendar, and create, open or delete a
 * service on a day, then edit that service's occasion, title and times. Choosing a location goes
 * through the location property, which enables the month controls, loads the lectionary into the
 * calendar and the occasions menu, and redraws through DisplayMonth. Year and month changes also
 * go to DisplayMonth unless blockCalendarRefresh is set. Opening a service, whether from the list,
 * a calendar double-click or the New Service button, sets OpenService and then runs
 * OnOpenServiceChanged. That method saves the previous service's times, moves the calendar to the
 * new service's month and refills the settings controls. The flags blockCalendarRefresh,
 * blockServiceSelect and bHolidayChangedByUser stop handlers from acting while the code itself
 * sets controls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using RENVATRA.Dialogs;
using RENVATRA.Recordsets;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// OpenService, preferences, watermark, panelSide, panelFill and HighlightControl are not
	/// declared here; they come from the base class chain.
	/// </summary>
	public sealed class CalendarTask : PlanServiceTaskBase
	{
		#region Controls
		public LANROTORCalendar lanrotorCalendar;
		public CustomTextBox textName;
		private CustomLabel label2;
		public MenuComboBox2 comboHolidays;
		private CustomLabel label1;
		private Label labelServices;
		private ServiceList listServices;
		private Label label5;
		private CustomDateTimePicker dateTimeYear;
		private CustomGroupBox groupSettings;
		private CustomLabel label4;
		private Button btnAddTime;
		private LinkLabel linkPlanDefault;
		private CustomGroupBox groupChooseMonth;
		private CustomGroupBox groupChooseLocation;
		private CustomComboBox comboMonth;
		private LinkLabel linkNextMonth;
		private LinkLabel linkPrevMonth;
		private CustomCheckedListBox listTimes;
		private Button btnDeleteService;
		private Button btnNewService;
		private CustomMenuItem menuItemOccasions;
		private ToolStripItem menuItemSeparator;
		private LocationsComboBox comboLocations;
		/// <summary>
		/// When true, DateTimeValueChanged skips DisplayMonth, so the year and month can both be
		/// set with no redraw in between.
		/// </summary>
		private bool blockCalendarRefresh;
		private Label labelMonth;
		#endregion

		#region Declarations
		private LANROTOR.Recordsets.HolidayInstance[] occasions = new LANROTOR.Recordsets.HolidayInstance[0];
		/// <summary>
		/// Backing field for location; assign through the property so the AfterFieldChanged
		/// subscription follows the current location.
		/// </summary>
		private Location _location;
		private Lectionary _lectionary;
		/// <summary>
		/// False while code fills comboHolidays or the occasions menu, so
		/// comboHolidays_SelectedItemChanged does not write to the service, overwrite the title or
		/// ask about the liturgy.
		/// </summary>
		bool bHolidayChangedByUser = true;
		/// <summary>
		/// Placeholder first entry of comboHolidays; because it is not a HolidayInstance, Save
		/// refuses it and the change handler treats it as HolidayInstance.Empty.
		/// </summary>
		readonly object select = "(Select a feast, festival, or occasion.)";
		bool blockLocationRefresh;
		/// <summary>
		/// True while code sets listServices.SelectedService, so listServices_AfterSelect does not
		/// assign OpenService and re-enter OnOpenServiceChanged.
		/// </summary>
		bool blockServiceSelect;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="CalendarTask"/> class.
		/// </summary>
		public CalendarTask(TheApp theApp): base(theApp)
		{
			InitializeComponent();
			Title = "Choose a date and place for your service.";
			menuItemOccasions = new CustomMenuItem("Other Occasions and Services");
			menuItemSeparator = new ToolStripSeparator();
			// No location is chosen yet, so a redraw here would only clear the month label;
			// blocking skips it.
			blockCalendarRefresh = true;
			dateTimeYear.Value = DateTime.Today;
			comboMonth.SelectedIndex = DateTime.Today.Month - 1;
			blockCalendarRefresh = false;
			// Both controls read the services and locations from the preferences supplied by the
			// base class.
			listServices.Init(this.preferences);
			comboLocations.Init(this.preferences);
		}

		#region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ServiceDateSorter serviceDateSorter1 = new ServiceDateSorter();
			lanrotorCalendar = new LANROTORCalendar();
			textName = new CustomTextBox();
			label2 = new CustomLabel();
			comboHolidays = new MenuComboBox2();
			label1 = new CustomLabel();
			labelServices = new Label();
			listServices = new ServiceList();
			dateTimeYear = new CustomDateTimePicker();
			label5 = new Label();
			groupSettings = new CustomGroupBox();
			listTimes = new CustomCheckedListBox();
			btnAddTime = new Button();
			label4 = new CustomLabel();
			linkPlanDefault = new LinkLabel();
			groupChooseMonth = new CustomGroupBox();
			comboMonth = new CustomComboBox();
			linkNextMonth = new LinkLabel();
			linkPrevMonth = new LinkLabel();
			groupChooseLocation = new CustomGroupBox();
			comboLocations = new LocationsComboBox();
			btnNewService = new Button();
			btnDeleteService = new Button();
			labelMonth = new Label();
			panelSide.SuspendLayout();
			panelFill.SuspendLayout();
			groupSettings.SuspendLayout();
			groupChooseMonth.SuspendLayout();
			groupChooseLocation.SuspendLayout();
			SuspendLayout();
			// 
			// watermark
			// 
			this.watermark.Size = new System.Drawing.Size(222, 72);
			// 
			// panelSide
			// 
			this.panelSide.Controls.Add(groupChooseLocation);
			this.panelSide.Controls.Add(groupChooseMonth);
			this.panelSide.Controls.Add(linkPlanDefault);
			this.panelSide.Size = new System.Drawing.Size(254, 518);
			this.panelSide.TabIndex = 0;
			this.panelSide.Controls.SetChildIndex(this.watermark, 0);
			this.panelSide.Controls.SetChildIndex(linkPlanDefault, 0);
			this.panelSide.Controls.SetChildIndex(groupChooseMonth, 0);
			this.panelSide.Controls.SetChildIndex(groupChooseLocation, 0);
			// 
			// panelFill
			// 
			this.panelFill.Controls.Add(labelMonth);
			this.panelFill.Controls.Add(btnDeleteService);
			this.panelFill.Controls.Add(btnNewService);
			this.panelFill.Controls.Add(groupSettings);
			this.panelFill.Controls.Add(label5);
			this.panelFill.Controls.Add(labelServices);
			this.panelFill.Controls.Add(listServices);
			this.panelFill.Controls.Add(lanrotorCalendar);
			this.panelFill.Location = new System.Drawing.Point(254, 0);
			this.panelFill.Size = new System.Drawing.Size(741, 518);
			this.panelFill.TabIndex = 1;
			this.panelFill.Controls.SetChildIndex(this.lanrotorCalendar, 0);
			this.panelFill.Controls.SetChildIndex(this.listServices, 0);
			this.panelFill.Controls.SetChildIndex(this.labelServices, 0);
			this.panelFill.Controls.SetChildIndex(this.label5, 0);
			this.panelFill.Controls.SetChildIndex(this.groupSettings, 0);
			this.panelFill.Controls.SetChildIndex(this.btnNewService, 0);
			this.panelFill.Controls.SetChildIndex(this.btnDeleteService, 0);
			this.panelFill.Controls.SetChildIndex(this.labelMonth, 0);
			// 
			// lanrotorCalendar
			// 
			lanrotorCalendar.BackColor = System.Drawing.Color.White;
			lanrotorCalendar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			lanrotorCalendar.DisableHolidaylessDays = false;
			lanrotorCalendar.Enabled = false;
			lanrotorCalendar.Location = new System.Drawing.Point(16, 79);
			lanrotorCalendar.Name = "lanrotorCalendar";
			lanrotorCalendar.Size = new System.Drawing.Size(243, 171);
			lanrotorCalendar.TabIndex = 1;
			this.lanrotorCalendar.DoubleClick += new LANROTOR.CalendarEventHandler(this.lanrotorCalendar_DoubleClick);
			this.lanrotorCalendar.SelectionChanged += new LANROTOR.CalendarEventHandler(this.lanrotorCalendar_SelectionChanged);
			this.lanrotorCalendar.HoverChanged += new LANROTOR.CalendarEventHandler(this.lanrotorCalendar_Hover);
			this.lanrotorCalendar.SizeChanged += new System.EventHandler(this.lanrotorCalendar_SizeChanged);
			// 
			// textName
			// 
			this.textName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.textName.Location = new System.Drawing.Point(13, 79);
			this.textName.Name = "textName";
			this.textName.Size = new System.Drawing.Size(210, 20);
			this.textName.TabIndex = 3;
			this.textName.UseBlackBorder = true;
			this.textName.TextChanged += new System.EventHandler(this.textName_TextChanged);
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(12, 65);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(210, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "Title of this service:";
			// 
			// comboHolidays
			// 
			this.comboHolidays.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.comboHolidays.Location = new System.Drawing.Point(13, 38);
			this.comboHolidays.Name = "comboHolidays";
			this.comboHolidays.Size = new System.Drawing.Size(210, 21);
			this.comboHolidays.TabIndex = 1;
			this.comboHolidays.UseBlackBorder = true;
			this.comboHolidays.SelectedItemChanged += new System.EventHandler(this.comboHolidays_SelectedItemChanged);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(12, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(210, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Feast, festival, or other occasion:";
			// 
			// labelServices
			// 
			this.labelServices.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelServices.Location = new System.Drawing.Point(344, 64);
			this.labelServices.Name = "labelServices";
			this.labelServices.Size = new System.Drawing.Size(193, 15);
			this.labelServices.TabIndex = 4;
			this.labelServices.Text = "Open an existing service:";
			// 
			// listServices
			// 
			this.listServices.AllowReorder = false;
			this.listServices.AllowSelectionOfInvisibleNodes = false;
			this.listServices.AutoScroll = true;
			this.listServices.BackColor = System.Drawing.SystemColors.Window;
			this.listServices.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listServices.CanNodesHaveChildren = true;
			this.listServices.Drawing = RENVATRA.Dialogs.CustomDrawing.Enabled;
			this.listServices.EnableDrag = false;
			this.listServices.EntireNodeChecks = false;
			this.listServices.EntireNodeDrags = false;
			this.listServices.HandlesAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Top;
			this.listServices.ItemHeight = 16;
			this.listServices.ItemIndent = 8;
			this.listServices.LabelEdit = false;
			this.listServices.Location = new System.Drawing.Point(347, 79);
			this.listServices.Margin = new Padding(0);
			this.listServices.Name = "listServices";
			this.listServices.OwnerDraw = false;
			this.listServices.ScrollOnSelection = false;
			this.listServices.ShowButtons = false;
			this.listServices.ShowHandles = RENVATRA.Dialogs.YesNoAuto.Auto;
			this.listServices.ShowHorizontalScrollbar = true;
			this.listServices.Size = new System.Drawing.Size(371, 171);
			serviceDateSorter1.Order = System.Windows.Forms.SortOrder.Ascending;
			this.listServices.Sorter = serviceDateSorter1;
			this.listServices.SortOrder = System.Windows.Forms.SortOrder.Ascending;
			this.listServices.TabIndex = 5;
			this.listServices.TextAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Middle;
			this.listServices.Toggle = RENVATRA.Dialogs.NodeToggleAgent.Auto;
			this.listServices.AfterSelect += new System.EventHandler(this.listServices_AfterSelect);
			this.listServices.AfterHighlight += new RENVATRA.Dialogs.CustomTreeViewEventHandler(this.listServices_AfterHighlight);
			// 
			// dateTimeYear
			// 
			this.dateTimeYear.CalendarFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.dateTimeYear.CustomFormat = "yyyy";
			this.dateTimeYear.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.dateTimeYear.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimeYear.Location = new System.Drawing.Point(150, 23);
			this.dateTimeYear.Name = "dateTimeYear";
			this.dateTimeYear.ShowUpDown = true;
			this.dateTimeYear.Size = new System.Drawing.Size(62, 20);
			this.dateTimeYear.TabIndex = 1;
			this.dateTimeYear.UseBlackBorder = true;
			this.dateTimeYear.ValueChanged += new System.EventHandler(this.DateTimeValueChanged);
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label5.Location = new System.Drawing.Point(15, 64);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(244, 15);
			this.label5.TabIndex = 0;
			this.label5.Text = "Create a service by clicking its date:";
			// 
			// groupSettings
			// 
			this.groupSettings.AutoSizeLabel = true;
			this.groupSettings.BorderColor = System.Drawing.Color.Black;
			this.groupSettings.BorderOpacity = ((byte)(60));
			this.groupSettings.BorderRadius = 6;
			this.groupSettings.BorderSmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			this.groupSettings.BorderWeight = 1F;
			this.groupSettings.Controls.Add(listTimes);
			this.groupSettings.Controls.Add(comboHolidays);
			this.groupSettings.Controls.Add(btnAddTime);
			this.groupSettings.Controls.Add(label1);
			this.groupSettings.Controls.Add(textName);
			this.groupSettings.Controls.Add(label2);
			this.groupSettings.Controls.Add(label4);
			this.groupSettings.Enabled = false;
			this.groupSettings.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupSettings.Location = new System.Drawing.Point(16, 267);
			this.groupSettings.Name = "groupSettings";
			this.groupSettings.Padding = new System.Windows.Forms.Padding(6, 19, 6, 6);
			this.groupSettings.Size = new System.Drawing.Size(448, 110);
			this.groupSettings.TabIndex = 6;
			this.groupSettings.TabStop = false;
			this.groupSettings.Text = "Service settings:";
			this.groupSettings.UseCustomDrawing = true;
			// 
			// listTimes
			// 
			this.listTimes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listTimes.CheckOnClick = true;
			this.listTimes.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.listTimes.FormattingEnabled = true;
			this.listTimes.IntegralHeight = false;
			this.listTimes.Location = new System.Drawing.Point(231, 38);
			this.listTimes.Name = "listTimes";
			this.listTimes.Size = new System.Drawing.Size(136, 61);
			this.listTimes.TabIndex = 5;
			this.listTimes.UseBlackBorder = true;
			// 
			// btnAddTime
			// 
			this.btnAddTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnAddTime.Location = new System.Drawing.Point(368, 38);
			this.btnAddTime.Name = "btnAddTime";
			this.btnAddTime.Size = new System.Drawing.Size(68, 23);
			this.btnAddTime.TabIndex = 6;
			this.btnAddTime.Text = "Other...";
			this.btnAddTime.UseVisualStyleBackColor = true;
			this.btnAddTime.Click += new System.EventHandler(this.btnAddTime_Click);
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label4.Location = new System.Drawing.Point(230, 24);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(153, 16);
			this.label4.TabIndex = 4;
			this.label4.Text = "Times for this service:";
			// 
			// linkPlanDefault
			// 
			this.linkPlanDefault.AutoSize = true;
			this.linkPlanDefault.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.linkPlanDefault.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkPlanDefault.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(79)))), ((int)(((byte)(145)))));
			this.linkPlanDefault.Location = new System.Drawing.Point(16, 212);
			this.linkPlanDefault.Name = "linkPlanDefault";
			this.linkPlanDefault.Size = new System.Drawing.Size(220, 12);
			this.linkPlanDefault.TabIndex = 3;
			this.linkPlanDefault.TabStop = true;
			this.linkPlanDefault.Text = "Create default services for this month.";
			this.linkPlanDefault.Visible = false;
			// 
			// groupChooseMonth
			// 
			this.groupChooseMonth.AutoSizeLabel = true;
			this.groupChooseMonth.BorderColor = System.Drawing.Color.Black;
			this.groupChooseMonth.BorderOpacity = ((byte)(60));
			this.groupChooseMonth.BorderRadius = 6;
			this.groupChooseMonth.BorderSmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			this.groupChooseMonth.BorderWeight = 1F;
			this.groupChooseMonth.Controls.Add(comboMonth);
			this.groupChooseMonth.Controls.Add(linkNextMonth);
			this.groupChooseMonth.Controls.Add(linkPrevMonth);
			this.groupChooseMonth.Controls.Add(dateTimeYear);
			this.groupChooseMonth.Enabled = false;
			this.groupChooseMonth.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupChooseMonth.Location = new System.Drawing.Point(16, 131);
			this.groupChooseMonth.Name = "groupChooseMonth";
			this.groupChooseMonth.Padding = new System.Windows.Forms.Padding(6);
			this.groupChooseMonth.Size = new System.Drawing.Size(222, 65);
			this.groupChooseMonth.TabIndex = 2;
			this.groupChooseMonth.TabStop = false;
			this.groupChooseMonth.Text = "Select a month:";
			this.groupChooseMonth.UseCustomDrawing = true;
			// 
			// comboMonth
			// 
			this.comboMonth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboMonth.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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
			this.linkNextMonth.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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
			this.linkPrevMonth.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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
			// groupChooseLocation
			// 
			this.groupChooseLocation.AutoSizeLabel = true;
			this.groupChooseLocation.BorderColor = System.Drawing.Color.Black;
			this.groupChooseLocation.BorderOpacity = ((byte)(60));
			this.groupChooseLocation.BorderRadius = 6;
			this.groupChooseLocation.BorderSmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			this.groupChooseLocation.BorderWeight = 1F;
			this.groupChooseLocation.Controls.Add(comboLocations);
			this.groupChooseLocation.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupChooseLocation.Location = new System.Drawing.Point(16, 64);
			this.groupChooseLocation.Name = "groupChooseLocation";
			this.groupChooseLocation.Padding = new System.Windows.Forms.Padding(6, 19, 6, 6);
			this.groupChooseLocation.Size = new System.Drawing.Size(222, 54);
			this.groupChooseLocation.TabIndex = 1;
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
			// btnNewService
			// 
			this.btnNewService.Enabled = false;
			this.btnNewService.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnNewService.Location = new System.Drawing.Point(262, 79);
			this.btnNewService.Name = "btnNewService";
			this.btnNewService.Size = new System.Drawing.Size(81, 23);
			this.btnNewService.TabIndex = 2;
			this.btnNewService.Text = "New Service";
			this.btnNewService.UseVisualStyleBackColor = true;
			this.btnNewService.Click += new System.EventHandler(this.btnNewService_Click);
			// 
			// btnDeleteService
			// 
			this.btnDeleteService.Enabled = false;
			this.btnDeleteService.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnDeleteService.Location = new System.Drawing.Point(262, 104);
			this.btnDeleteService.Name = "btnDeleteService";
			this.btnDeleteService.Size = new System.Drawing.Size(81, 23);
			this.btnDeleteService.TabIndex = 3;
			this.btnDeleteService.Text = "Delete";
			this.btnDeleteService.UseVisualStyleBackColor = true;
			this.btnDeleteService.Click += new System.EventHandler(this.btnDeleteService_Click);
			// 
			// labelMonth
			// 
			this.labelMonth.AutoSize = true;
			this.labelMonth.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelMonth.Location = new System.Drawing.Point(14, 34);
			this.labelMonth.Name = "labelMonth";
			this.labelMonth.Size = new System.Drawing.Size(0, 16);
			this.labelMonth.TabIndex = 7;
			// 
			// CalendarTask
			// 
			this.Name = "CalendarTask";
			this.Size = new System.Drawing.Size(995, 518);
			this.panelSide.ResumeLayout(false);
			this.panelSide.PerformLayout();
			this.panelFill.ResumeLayout(false);
			this.panelFill.PerformLayout();
			this.groupSettings.ResumeLayout(false);
			this.groupSettings.PerformLayout();
			this.groupChooseMonth.ResumeLayout(false);
			this.groupChooseMonth.PerformLayout();
			this.groupChooseLocation.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		/// <summary>
		/// Returns the task's icon for the toolbox.
		/// </summary>
		public override LANROTOR.Tasks.TaskIcon GetTaskIcon()
		{
			// Builds the toolbox icon from three images embedded in the assembly, one each for the
			// disabled, mouse-out and mouse-over states.
			LANROTOR.Tasks.TaskIcon icon = new LANROTOR.Tasks.TaskIcon(this);
			icon.width = 64;
			icon.viewerOffset = -1;
			icon.disabledImage = RENVATRA.Utilities.FromResource(assembly, "LANROTOR.Artwork.[task_disabled] calendar.tiff");
			icon.mouseOutImage = RENVATRA.Utilities.FromResource(assembly, "LANROTOR.Artwork.[task_out] calendar.tiff");
			icon.mouseOverImage = RENVATRA.Utilities.FromResource(assembly, "LANROTOR.Artwork.[task_over] calendar.tiff");
			icon.isMouseOver = false;
			icon.tooltip = "Choose a date and place for your service.";
			return icon;
		}

		/// <summary>
		/// Checks the location, the open service, a real holiday and a non-empty title, in that
		/// order, and stops at the first failure. With validate false it returns false silently;
		/// with true it warns and highlights the control at fault.
		/// </summary>
		public override bool Save(bool validate)
		{
			if (comboLocations.SelectedLocation == null)
			{
				if (validate)
				{
					MessageBox.Show("You must choose a location to plan services for", "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					HighlightControl(comboLocations);
					comboLocations.Focus();
				}
				return false;
			}
			if (this.OpenService == null)
			{
				if (validate)
				{
					MessageBox.Show("You must create or open a service to continue.\nCreate a service by clicking a day on the calendar.\nOpen a service by selecting it from the list of services to the right of the calendar.", "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					HighlightControl(lanrotorCalendar);
				}
				return false;
			}
			if (!(comboHolidays.SelectedObject is HolidayInstance))
			{
				if (validate)
				{
					MessageBox.Show("You have not chosen a Holiday for this service to celebrate.", "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					HighlightControl(comboHolidays);
					comboHolidays.Focus();
				}
				return false;
			}
			if (this.textName.Text.Length == 0)
			{
				if (validate)
				{
					MessageBox.Show("You have not given a Name to this service.", "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					HighlightControl(this.textName);
					this.textName.Focus();
				}
				return false;
			}

			// Only a detached service is added, so a service already in the collection is not
			// added a second time when it is saved again.
			if (this.OpenService.IsDetached)
			{
				this.preferences.Services.Add(this.OpenService);
			}
			// Copies the times from listTimes into the service before the collection is written.
			SaveTimesToService(this.OpenService);
			this.preferences.Services.Save();
			return true;
		}

		public override bool IsValid
		{
			get
			{
				// Reads the service's own fields rather than the controls, so it reflects what the
				// handlers have already written back; the service times are not checked.
				bool valid = this.OpenService != null && !this.OpenService.IsDeleted &&
					this.OpenService.Location != null &&
					this.OpenService.Holiday != Holiday.Empty &&
					this.OpenService.name.Length > 0;
				return valid;
			}
		}

		public void SelectLocation(Location location)
		{
			comboLocations.SelectedLocation = location;
		}

		/// <summary>
		/// Shows the month of the given date.
		/// </summary>
		public void SetDate(DateTime date)
		{
			// The year is set first; without the block, moving from March 2023 to a date in
			// December 2024 would draw March 2024 and then December 2024.
			blockCalendarRefresh = true;
			dateTimeYear.Value = date;
			comboMonth.SelectedIndex = date.Month - 1;
			blockCalendarRefresh = false;
			DisplayMonth();
		}

		#region Government
		void comboLocations_SelectedLocationChanged(object sender, EventArgs e)
		{
			// Goes through the location property so the checks and the redraw in its setter run.
			location = comboLocations.SelectedLocation;
		}

		/// <summary>
		/// Assigning the current location again does nothing. Otherwise a deleted location, or one
		/// without a lectionary, is treated as null.
		/// </summary>
		Location location
		{
			get
			{
				return _location;
			}
			set
			{
				if (_location != value)
				{
					if (value != null && value.IsDeleted)
					{
						value = null;
					}
					if (value != null && value.Lectionary == null)
					{
						value = null;
					}
					// Compares against the normalized value, so even a deleted location closes a
					// service that belongs to it.
					if (OpenService != null && OpenService.Location != value)
					{
						this.OpenService = null;
					}
					if (_location != null)
					{
						_location.AfterFieldChanged -= location_AfterFieldChanged;
					}
					_location = value;
					if (_location == null)
					{
						groupChooseMonth.Enabled = false;
						lanrotorCalendar.Enabled = false;
						listServices.Enabled = false;
						lectionary = null;
					}
					else
					{
						_location.AfterFieldChanged += location_AfterFieldChanged;
						groupChooseMonth.Enabled = true;
						lanrotorCalendar.Enabled = true;
						listServices.Enabled = true;
						lectionary = _location.Lectionary;
					}
					DisplayMonth();
				}
			}
		}
		/// <summary>
		/// A change to a non-null lectionary rebuilds the Other Occasions submenu and reinitializes
		/// the calendar; setting null leaves both as they were.
		/// </summary>
		Lectionary lectionary
		{
			get
			{
				return _lectionary;
			}
			set
			{
				if (_lectionary != value)
				{
					_lectionary = value;
					if (_lectionary != null)
					{
						bHolidayChangedByUser = false;
						menuItemOccasions.DropDown.Items.Clear();
						HolidayInstance[] occasions = _lectionary.Holidays.GetOccasions();
						for (int i = 0; i < occasions.Length; ++i)
						{
							menuItemOccasions.DropDown.Items.Add(new CustomMenuItem(occasions[i]));
						}
						bHolidayChangedByUser = true;
						lanrotorCalendar.Initialize(_lectionary, this.preferences.Services);
					}
				}
			}
		}
		/// <summary>
		/// Any field change of the current location rereads its lectionary and recomputes the
		/// default services for the shown month. A SelectedIndex of -1 gives month 0, which returns
		/// early.
		/// </summary>
		void location_AfterFieldChanged(object sender, Record2FieldChangedEventArgs e)
		{
			int selectedMonth = this.comboMonth.SelectedIndex + 1;
			if (selectedMonth == 0)
			{
				return;
			}
			this.lectionary = _location.Lectionary;
			this.listServices.DefaultServices = this.lanrotorCalendar.ChurchYear.GetDefaultServicesInMonth(selectedMonth, this.location, this.preferences.Services);
		}
		#endregion

		#region Clicks
		/// <summary>
		/// Shared by the year picker and the month combo.
		/// </summary>
		void DateTimeValueChanged(object sender, EventArgs e)
		{
			if (!this.blockCalendarRefresh)
			{
				this.DisplayMonth();
			}
		}

		/// <summary>
		/// Going back from January (index 0) gives -1, which wraps to December (11) one year
		/// earlier. The year is set first and nothing blocks refresh, so from January 2024 the view
		/// shows January 2023 and then December 2023.
		/// </summary>
		void linkPrevMonth_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			int newMonth = this.comboMonth.SelectedIndex;
			--newMonth;
			if (newMonth < 0)
			{
				newMonth = 11;
				this.dateTimeYear.Value = new DateTime(this.dateTimeYear.Value.Year - 1, 1, 1);
			}
			this.comboMonth.SelectedIndex = newMonth;
		}

		/// <summary>
		/// Going forward from December gives 12, which wraps to January (0) of the next year; the
		/// year change redraws before the month change, the same way as for the previous month.
		/// </summary>
		void linkNextMonth_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			int newMonth = this.comboMonth.SelectedIndex;
			++newMonth;
			if (newMonth > 11)
			{
				newMonth = 0;
				this.dateTimeYear.Value = new DateTime(this.dateTimeYear.Value.Year + 1, 1, 1);
			}
			this.comboMonth.SelectedIndex = newMonth;
		}
		#endregion

		#region Displays
		/// <summary>
		/// Displays the services for the given month into the calendar and services list.
		/// </summary>
		public void DisplayMonth()
		{
			// Without a location, only the label is cleared; the calendar and list keep their
			// contents.
			if (this.location == null)
			{
				this.labelMonth.Text = "";
				return;
			}
			int month = this.comboMonth.SelectedIndex + 1;
			int year = this.dateTimeYear.Value.Year;
			// SelectedIndex -1 gives month 0, which returns before the label is written.
			if (month == 0)
			{
				return;
			}
			this.labelMonth.Text = this.comboMonth.Text + " " + year;

			Collection<Service> services = this.preferences.Services.Select(this.location, month, year);
			this.lanrotorCalendar.SetMonth(year, month, services);
			this.listServices.BeginUpdate();
			// Stays set through the list rebuild and the reselection of OpenService, so an
			// AfterSelect fired by either leaves OpenService unchanged. An open service from
			// another month simply shows no selection.
			blockServiceSelect = true;
			this.listServices.DefaultServices = this.lanrotorCalendar.ChurchYear.GetDefaultServicesInMonth(month, this.location, this.preferences.Services);
			this.listServices.PlannedServices = services;
			this.listServices.Sort();
			this.listServices.EndUpdate();
			this.listServices.SelectedService = this.OpenService;
			blockServiceSelect = false;
		}

		protected override void OnOpenServiceChanged(ServiceChangedEventArgs e)
		{
			// The old service gets the times from listTimes before the controls are refilled,
			// unless it was deleted or is the same service.
			if (e.OldService != null && !e.OldService.IsDeleted &&
				e.NewService != e.OldService)
			{
				SaveTimesToService(e.OldService);
			}
			blockServiceSelect = true;
			this.listServices.SelectedService = e.NewService;
			blockServiceSelect = false;
			bool enabled = e.NewService != null;
			groupSettings.Enabled = enabled;
			btnDeleteService.Enabled = listServices.SelectedService != null;
			// With no service, the settings are cleared and the calendar selection is removed.
			if (!enabled)
			{
				btnDeleteService.Enabled = false;
				this.lanrotorCalendar.SelectDayOfService(null);
				this.comboHolidays.SelectedItem = null;
				this.textName.Text = "";
				this.listTimes.Items.Clear();
				return;
			}
			blockLocationRefresh = true;
				// Showing the service's location in the combo can run the location setter, which
				// redraws that location's month.
				this.comboLocations.SelectedLocation = e.NewService.Location;
			blockLocationRefresh = false;
			// A service in another month moves the calendar to that month with a single redraw.
			// SelectDayOfService runs next and works on the calendar's current month.
			if (e.NewService.date.Year != lanrotorCalendar.CurrentYear ||
				e.NewService.date.Month != lanrotorCalendar.CurrentMonth)
			{
				blockCalendarRefresh = true;
				this.dateTimeYear.Value = e.NewService.date;
				this.comboMonth.SelectedIndex = e.NewService.date.Month - 1;
				blockCalendarRefresh = false;
				DisplayMonth();
			}
			// Any month change above has already happened, so the day is looked up in the right
			// month.
			LANROTORCalendarDay day = this.lanrotorCalendar.SelectDayOfService(e.NewService);
			// Refilling the combo must not write a holiday back or trigger the liturgy prompt.
			bHolidayChangedByUser = false;
			comboHolidays.Items.Clear();
			this.comboHolidays.Items.Add(new CustomMenuItem(select));

			// The holidays for the selected day go first.
			foreach (HolidayInstance holidayInstance in day.GetAllHolidays(false))
			{
				this.comboHolidays.Items.Add(new CustomMenuItem(holidayInstance));
			}
			// Then print festivals for the following week.
			foreach (HolidayInstance festival in this.lanrotorCalendar.GetFestivalsInRange(day, 6))
			{
				// The festivals might have been in the regular list already, but that's okay.
				this.comboHolidays.Items.Add(new CustomMenuItem(festival));
			}

			// Then print out the general list of secular and commemorative festivals.
			this.comboHolidays.Items.Add(menuItemSeparator);
			this.comboHolidays.Items.Add(menuItemOccasions);
			// If the stored holiday is not among the listed items, SelectedObject stays null. It
			// is then inserted at the top and selected, so the service keeps a holiday from
			// outside this day and week.
			HolidayInstance target = e.NewService.HolidayInstance;
			if (!target.Equals(HolidayInstance.Empty))
			{
				this.comboHolidays.SelectedObject = target;
				if (this.comboHolidays.SelectedObject == null)
				{
					CustomMenuItem newItem = new CustomMenuItem(target);
					this.comboHolidays.Items.Insert(0, newItem);
					this.comboHolidays.SelectedItem = newItem;
				}
			}
			else
			{
				this.comboHolidays.SelectedObject = select;
			}
			bHolidayChangedByUser = true;
			// Writing the title here also passes it back to the service through
			// textName_TextChanged, unchanged.
			this.textName.Text = e.NewService.name;

			this.listTimes.Items.Clear();
			// All times are listed first, then each time in service.times that appears in the list
			// is checked. A time in times but missing from uncheckedTimes is not shown.
			this.listTimes.Items.AddRange(e.NewService.uncheckedTimes);
			foreach (string time in e.NewService.times)
			{
				int o = this.listTimes.Items.IndexOf(time);
				if (o >= 0)
				{
					this.listTimes.SetItemChecked(o, true);
				}
			}
			UpdateValidity();
		}
		#endregion
		#region Preview events
		void listServices_AfterHighlight(object sender, CustomTreeViewEventArgs e)
		{
			// The preview shows the highlighted service, or falls back to the open service when no
			// service node is highlighted.
			Service service = e.Node == null ? null : e.Node.Tag as Service;
			watermark.Reset(service == null ? OpenService : service);
		}

		private void listServices_AfterSelect(object sender, EventArgs e)
		{
			Service service = listServices.SelectedService;
			// The delete button follows the list selection even while blockServiceSelect is set.
			btnDeleteService.Enabled = service != null;

			if (!blockServiceSelect)
			{
				this.OpenService = service;
			}
		}

		private void lanrotorCalendar_Hover(object sender, CalendarEventArgs e)
		{
			// Leaving the calendar restores the open service's preview and clears the list's date
			// highlight with DateTime(0).
			if (e.CalendarDay==null)
			{
				watermark.Reset(this.OpenService);
				watermark.SecularHolidays = new HolidayInstanceCollection();
				listServices.SelectedDate = new DateTime(0);
				return;
			}
			// Builds the date from the calendar's shown month and the day number, and previews the
			// day's first holiday or Empty.
			DateTime date = new DateTime(this.lanrotorCalendar.CurrentYear, this.lanrotorCalendar.CurrentMonth, e.CalendarDay.Date);
			watermark.Hover(
				date,
				e.CalendarDay.IsHoliday ? e.CalendarDay.HolidayInstances[0] : HolidayInstance.Empty,
				this.comboLocations.SelectedLocation.WeeklyLiturgy);
			watermark.SecularHolidays = e.CalendarDay.SecularHolidays;
			listServices.SelectedDate = date;
		}

		private void lanrotorCalendar_SelectionChanged(object sender, CalendarEventArgs e)
		{
			// New Service needs a selected day.
			this.btnNewService.Enabled = e.CalendarDay != null;
		}
		private void lanrotorCalendar_DoubleClick(object sender, CalendarEventArgs e)
		{
			NewService(e.CalendarDay);
		}
		#endregion

		#region Services
		private void btnNewService_Click(object sender, EventArgs e)
		{
			NewService(lanrotorCalendar.SelectedDay);
		}

		private void btnDeleteService_Click(object sender, EventArgs e)
		{
			// The day number is read before the list deletes the service, and that day is redrawn
			// afterwards.
			int day = lanrotorCalendar.GetDayFromService(OpenService);
			listServices.DeleteService();
			lanrotorCalendar.RefreshDays(day);
		}

		/// <summary>
		/// When CreateService returns null, nothing changes. OpenService is set after DisplayMonth,
		/// so the list already holds the new service when OnOpenServiceChanged selects it.
		/// </summary>
		void NewService(LANROTORCalendarDay day)
		{
			Service service = CreateService(day);
			if (service == null)
			{
				return;
			}
			this.preferences.Services.Add(service);
			day.services.Add(service);
			this.lanrotorCalendar.RefreshDays(day);
			DisplayMonth();
			OpenService = service;
			this.watermark.Reset(OpenService);
		}

		/// <summary>
		/// Uses the calendar's shown month with the day number, and the day's first holiday or, if
		/// the day has none, its lastSunday. Any exception is logged with its stack trace and gives
		/// null.
		/// </summary>
		Service CreateService(LANROTORCalendarDay day)
		{
			if (day == null)
			{
				return null;
			}
			try
			{
				return new Service(
				new DateTime(this.lanrotorCalendar.CurrentYear, this.lanrotorCalendar.CurrentMonth, day.Date),
				day.IsHoliday ? day.HolidayInstances[0] : day.lastSunday,
				this.comboLocations.SelectedLocation);
			}
			catch (Exception ex)
			{
				RENVATRA.DebugLog.WriteLine("CalendarTask.CreateService: " + ex.Message);
				RENVATRA.DebugLog.WriteLine(ex.StackTrace);
				return null;
			}
		}
		#endregion

		/// <summary>
		/// Anything that is not a HolidayInstance, such as the placeholder or null, maps to Empty.
		/// A user choice sets the service holiday and the title. A non-empty liturgy replaces the
		/// order of service without asking when the service has no elements, and otherwise only
		/// after Yes.
		/// </summary>
		private void comboHolidays_SelectedItemChanged(object sender, EventArgs e)
		{
			object o = this.comboHolidays.SelectedObject;
			HolidayInstance selectedInstance = o is HolidayInstance ? (HolidayInstance)o : HolidayInstance.Empty;

			if (bHolidayChangedByUser)
			{
				if (OpenService != null)
				{
					this.OpenService.HolidayInstance = selectedInstance;
				}
				if (selectedInstance.Equals(HolidayInstance.Empty))
				{
					this.textName.Text = "";
				}
				else
				{
					this.textName.Text = selectedInstance.name;
					Liturgy liturgy = selectedInstance.holiday != null ? selectedInstance.holiday.Liturgy : Liturgy.Empty;
					if (liturgy != Liturgy.Empty && (
						this.OpenService.elements.Count == 0 || (bHolidayChangedByUser && MessageBox.Show(
							String.Format(
"The Lectionary for \"{0}\" suggests a default service.\r\nWould you like to replace your current order of service with \"{1}\"?",
							selectedInstance.displayName, liturgy.name)
, "Lutheran Service Builder", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)))
					{
						this.OpenService.Liturgy = liturgy;
						this.OpenService.elements =  new ServiceElementCollection(liturgy.elements);
					}
				}
			}
			// Preview and validity refresh even when the change came from code.
			this.watermark.Reset();
			this.UpdateValidity();
		}

		private void textName_TextChanged(object sender, EventArgs e)
		{
			// The title goes straight to the service, which IsValid reads.
			if (this.OpenService != null)
			{
				this.OpenService.name = this.textName.Text;
				this.watermark.Reset();
			}
		}

		private void btnAddTime_Click(object sender, EventArgs e)
		{
			using (ServiceTimeDialog dialog = new ServiceTimeDialog())
			{
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					// A new time is added already checked; it reaches the service only through
					// SaveTimesToService.
					this.listTimes.Items.Add(dialog.Value, true);
				}
			}
		}

		/// <summary>
		/// uncheckedTimes receives every listed time, checked or not, and times receives only the
		/// checked subset.
		/// </summary>
		void SaveTimesToService(Service service)
		{
			if (service != null)
			{
				string[] all = new string[this.listTimes.Items.Count];
				this.listTimes.Items.CopyTo(all, 0);
				service.uncheckedTimes = all;
				string[] checkedOnes = new string[this.listTimes.CheckedItems.Count];
				this.listTimes.CheckedItems.CopyTo(checkedOnes, 0);
				service.times = checkedOnes;
			}
		}

		private void lanrotorCalendar_SizeChanged(object sender, EventArgs e)
		{
			if (this.groupSettings != null)
			{
				// Keeps the settings group 16 pixels below the calendar and the service list as
				// tall as the calendar.
				this.groupSettings.Top = this.lanrotorCalendar.Bottom + 16;
			}
			if (this.listServices != null)
			{
				this.listServices.Height = this.lanrotorCalendar.Height;
			}
		}

		protected override void OnSizeChanged(System.EventArgs e)
		{
			base.OnSizeChanged(e);
			if (this.listServices != null && this.panelFill != null)
			{
				// Leaves a 24-pixel right margin: with panelFill 741 wide and the list at left
				// 347, the width is 741 - 371 = 370.
				this.listServices.Width = this.panelFill.Width - (this.listServices.Left + 24);
			}
		}
	}
}
