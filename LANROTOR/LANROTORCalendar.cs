/*
 * Draws one month of a church year as a 6-by-7 grid of day cells, with Sunday in the first column,
 * and marks holidays, services, today, the hovered cell and the selected cell. Initialize supplies
 * the holidays and the services source, and SetMonth must run with the holidays already set
 * whenever the year changes. SetMonth fills each cell with its date, services, holidays and the
 * surrounding Sunday holidays, then resizes the control to add a sixth row when it is needed.
 * Mouse input is mapped to a cell index, and only the affected cells are repainted before
 * HoverChanged, SelectionChanged or DoubleClick is raised. The selected date is kept by year,
 * month and day, so it is restored when its month is shown again.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using RENVATRA;
using RENVATRA.Recordsets;

using LANROTOR.Recordsets;

using EventHandler = System.EventHandler;

namespace LANROTOR
{
	public sealed class LANROTORCalendar : UserControl
	{
		#region Child Control Declarations
		private System.ComponentModel.IContainer components;

		#endregion Child Control Declarations

		#region Other Declarations
		public event CalendarEventHandler HoverChanged;
		public event CalendarEventHandler SelectionChanged;
		public event CalendarEventHandler DoubleClick;

		Holidays holidays;
		Services services;
		/// <summary>
		/// Loaded on demand from holidays for the shown year. Initialize sets it to null, so the
		/// next read reloads the year from the new holidays.
		/// </summary>
		ChurchYear churchYear
		{
			get {
				if (_year == null && holidays != null && year > 0)
					_year = holidays.GetChurchYear(year);
				return _year;
			}
			set { _year = value; }
		}
		ChurchYear _year;

		int year = -1;
		int month = -1;

		int selectedYear = -1;
		int selectedMonth = -1;
		int selectedDate = -1;

		bool disableHolidaylessDays = false;

		/// <summary>
		/// Cell i sits in row i / 7 and column i % 7, so cells 35 to 41 form the sixth row that is
		/// shown only when a month needs it.
		/// </summary>
		LANROTORCalendarDay[] days = new LANROTORCalendarDay[42];
		string[] labels = new string[] {
			"S", "M", "T", "W", "Th", "F", "S"
		};

		GraphicsPath cornerPath;
		Rectangle dayBounds;

		/// <summary>
		/// A value of -1 means no cell is hovered or selected.
		/// </summary>
		int iHover = -1;
		int iSelected = -1;

		Collection<Service> servicesThisMonth;

		#endregion Other Declarations

		#region Constructor, Dispose
		public LANROTORCalendar()
		{
			InitializeComponent();
			// This is the height without a sixth row. With the designer size of 174, DayHeight is
			// (174 - 20) / 6 = 25.
			standardHeight = Height;

			// With Opaque and UserPaint set, OnPaint fills the whole background itself before it
			// draws the cells.
			SetStyle(
				ControlStyles.OptimizedDoubleBuffer |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.UserPaint |
				ControlStyles.Opaque, true);

			cornerPath = new GraphicsPath();
			cornerPath.AddLine(0, 0, 7, 0);
			cornerPath.AddLine(7, 0, 0, 7);
			cornerPath.AddLine(0, 7, 0, 0);

			for (int i = 0; i < 42; i++)
				days[i] = new LANROTORCalendarDay();

			LayoutDays();
		}

		public void Initialize(Lectionary lectionary,
			Services services)
		{
			if (lectionary == null)
				throw new ArgumentNullException("lectionary");

			holidays = lectionary.Holidays;
			churchYear = null;

			// The RecordDeleted handler is moved only when a different Services object is passed,
			// so passing the same one again does not subscribe twice.
			if (this.services != services) {
				if (this.services != null)
					this.services.RecordDeleted -= new Record2EventHandler(services_RecordDeleted);
				this.services = services;
				if (this.services != null)
					this.services.RecordDeleted += new Record2EventHandler(services_RecordDeleted);
			}

			// This redraws only if SetMonth has already supplied a year, a month and services.
			RefreshCalendar();
		}

		void InitializeComponent()
		{
			SuspendLayout();
			BackColor = System.Drawing.SystemColors.Control;
			BorderStyle = BorderStyle.FixedSingle;
			Name = "LANROTORCalendar";
			Size = new System.Drawing.Size(260, 174);
			ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion Constructor, Dispose

		#region Methods & Properties
		public void RefreshCalendar()
		{
			if (year > 0 && month >= 1 &&
				servicesThisMonth != null)
				SetMonth(year, month, servicesThisMonth);
		}

		[Browsable(false)]
		public int CurrentYear
		{
			get {
				if (churchYear != null)
					return churchYear.year;
				return 0;
			}
		}

		[Browsable(false)]
		public int CurrentMonth
		{
			get { return month; }
		}

		[Browsable(false)]
		public DateTime SelectedDate
		{
			get {
				// With no selection, a DateTime of zero ticks is returned.
				if (selectedYear == -1 || selectedMonth == -1 || selectedDate == -1)
					return new DateTime(0);
				return new DateTime(selectedYear, selectedMonth, selectedDate);
			}
		}

		[Browsable(false)]
		public LANROTORCalendarDay SelectedDay
		{
			get {
				if (iSelected < 0 || iSelected >= 42)
					return null;
				return days[iSelected];
			}
		}

		public bool DisableHolidaylessDays
		{
			get { return disableHolidaylessDays; }
			set
			{
				if (disableHolidaylessDays != value) {
					disableHolidaylessDays = value;
					BackColor = ((value || !Enabled) ?
						SystemColors.Control : Color.White);
				}
			}
		}

		void OnHover(CalendarEventArgs e)
		{
			if (HoverChanged != null)
				HoverChanged(this, e);
		}

		void OnSelect(CalendarEventArgs e)
		{
			if (SelectionChanged != null)
				SelectionChanged(this, e);
		}

		void OnDoubleClick(CalendarEventArgs e)
		{
			if (DoubleClick != null)
				DoubleClick(this, e);
		}
		#endregion Methods & Properties

		#region Calendar Setup
		public void SetMonth(int year, int month,
			Collection<Service> servicesThisMonth)
		{
			if (month < 1 || month > 12)
				throw new ArgumentException("month");

			if (servicesThisMonth == null)
				throw new ArgumentNullException("servicesThisMonth");

			if (this.year != year)
				churchYear = holidays.GetChurchYear(year);

			this.year = year;
			this.month = month;

			this.servicesThisMonth = servicesThisMonth;

			iSelected = -1;
			// The days go into cells so that day d lands in cell d + font_offset. For example, if
			// FindDayOfWeek returns 3, the offset is 3 and day 1 lands in cell 4.
			int days_in_month = churchYear.GetLengthOfMonth(month);

			// find how many day cells to leave before day 1
			int font_offset = 6 - churchYear.FindDayOfWeek(month, 1);
			// A result of 0 would give an offset of 6 and push day 1 into cell 7. Mapping it to -1
			// puts day 1 into cell 0 instead.
			if (font_offset == 6)
				font_offset = -1;

			// find the first day of the month's day of year - 1
			int first_day_of_year = churchYear.FindDayOfYear(month, 0);

			// cells
			int font_day;
			int i;

			HolidayInstance lastSunday = HolidayInstance.Empty;
			HolidayInstance nextSunday = HolidayInstance.Empty;

			// This works out to the day of year of cell 0. For example, with first_day_of_year 59
			// and offset 3, the result is -4 + 60 = 56. When day 1 itself is in cell 0 (offset
			// -1), the Sunday a week earlier is used instead, because the loop handles cell 0.
			int first_sunday_of_year = -1 - font_offset;
			if (first_sunday_of_year == 0)
				first_sunday_of_year = -7;
			first_sunday_of_year += first_day_of_year + 1;
			// Seeds lastSunday and nextSunday from the holidays of the Sundays around the first
			// row, so the weekdays before the first Sunday of the month still get them.
			foreach (HolidayInstance hi in churchYear) {
				if (hi.type == HolidayType.Holiday) {
					if (hi.dayOfYear == first_sunday_of_year)
						lastSunday = hi;
					if (hi.dayOfYear == first_sunday_of_year + 7)
						nextSunday = hi;
				}
			}

			HolidayInstanceCollection hisInMonth = churchYear.GetHolidaysInMonth(month);
			for (i = 0; i < 42; i++) {
				font_day = i - font_offset;
				// Cells outside the month are only marked as not drawn, and their other fields
				// keep old values.
				if (font_day < 1 || font_day > days_in_month) {
					days[i].isDrawn = false;
					continue;
				}

				days[i].isDrawn = true;
				days[i].dayOfYear = font_day + first_day_of_year;
				days[i].Date = font_day;
				days[i].IsToday = (churchYear.year == DateTime.Today.Year && month == DateTime.Today.Month && font_day == DateTime.Today.Day);

				// iSelected was reset above, and here the stored selected date is found again in
				// the new month.
				if (churchYear.year == selectedYear && month == selectedMonth && font_day == selectedDate)
					iSelected = i;

				days[i].services.Clear();
				foreach (Service service in servicesThisMonth) {
					// The match uses full DateTime equality, so the time of day has to match as
					// well.
					if (service.date == new DateTime(churchYear.year, month, font_day))
						days[i].services.Add(service);
				}

				days[i].isSunday = (i % 7 == 0);

				days[i].SecularHolidays.Clear();
				days[i].HolidayInstances.Clear();
				foreach (HolidayInstance hi in hisInMonth) {
					if (days[i].dayOfYear == hi.dayOfYear) {
						if (hi.type == HolidayType.Secular)
							days[i].SecularHolidays.Add(hi);
						else
							days[i].HolidayInstances.Add(hi);

						// A Sunday holiday becomes lastSunday, and the church-year holiday seven
						// days later becomes nextSunday. Both carry forward to the following
						// weekdays.
						if (days[i].isSunday && hi.type == HolidayType.Holiday) {
							lastSunday = hi;
							foreach (HolidayInstance hi2 in churchYear) {
								if (hi2.dayOfYear == (days[i].dayOfYear + 7) &&
									hi2.type == HolidayType.Holiday) {
									nextSunday = hi2;
									break;
								}
							}
						}
					}
				}
				// Sunday cells carry their own holidays, so their neighbouring Sunday fields are
				// cleared.
				if (!days[i].isSunday) {
					days[i].lastSunday = lastSunday;
					days[i].nextSunday = nextSunday;
				}
				else {
					days[i].lastSunday = HolidayInstance.Empty;
					days[i].nextSunday = HolidayInstance.Empty;
				}
			}

			// The layout runs after the cells are filled, because the height depends on whether
			// cell 35 is drawn.
			LayoutDays();
			Refresh();
		}
		#endregion Calendar Setup

		#region Other
		public LANROTORCalendarDay SelectDayOfService(Service service)
		{
			int day = GetDayFromService(service);
			if (day < 0 || day >= 42)
				return null;
			Select(day);
			return days[day];
		}

		public int GetDayFromService(Service service)
		{
			if (service == null)
				return -1;

			// This is the same offset as in SetMonth, inverted: the cell is the day of month plus
			// the offset, counted against the month currently shown.
			int font_offset = 6 - churchYear.FindDayOfWeek(month, 1);
			if (font_offset == 6)
				font_offset = -1;

			return (service.date.Day + font_offset);
		}

		public LANROTORCalendarDay GetDay(int i)
		{
			if (i < 0 || i >= 42)
				return null;
			return days[i];
		}

		public HolidayInstanceCollection GetFestivalsInRange(LANROTORCalendarDay day, int range)
		{
			// Holidays on the day itself are removed, and the index advances only when nothing was
			// removed. Every remaining holiday is read, marked observed and written back into K.
			HolidayInstanceCollection K = churchYear.GetHolidaysInRange(day.dayOfYear, range);
			for (int i = 0; i < K.Count;) {
				if (K[i].dayOfYear == day.dayOfYear)
					K.RemoveAt(i);
				else {
					HolidayInstance hi = K[i];
					hi.observed = true;
					K[i] = hi;
					i++;
				}
			}
			return K;
		}
		#endregion Other

		#region Rendering
		protected override void OnPaint(PaintEventArgs e)
		{
			using (SolidBrush b = new SolidBrush(BackColor)) {
				e.Graphics.FillRectangle(b, e.ClipRectangle);
			}

			// A disabled control paints only its background.
			if (!Enabled)
				return;

			// The weekday labels sit one row above dayBounds, and each is right-aligned to the
			// right edge of its column.
			int OffHeight = dayBounds.Top - DayHeight;
			int OffWidth = DayWidth;

			using (Font boldFont = new Font("Verdana", 7.5F, FontStyle.Bold)) {
				for (int i = 0; i < 7; i++) {
					SizeF d = e.Graphics.MeasureString(
						labels[i], boldFont);
					e.Graphics.DrawString(labels[i], boldFont, Brushes.Black,
						(i + 1) * OffWidth - d.Width, OffHeight);
				}
			}

			for (int i = 0; i < 42; i++)
				DrawDay(e, i);
		}

		bool IsDayDisabled(int i)
		{
			if (i < 0 || i >= 42) return false;
			// Only HolidayInstances count here, so a day with secular holidays alone is still
			// disabled.
			return DisableHolidaylessDays && days[i].HolidayInstances.Count == 0;
		}

		void DrawDay(PaintEventArgs e, int i)
		{
			if (i < 0 || i >= 42 || !days[i].isDrawn)
				return;

			Rectangle rectangle = GetBounds(i);

			// The layers are drawn in this order: base fill (selection, then disabled overriding
			// it), service accent, holiday corner in the first holiday's colour, hover highlight,
			// border for the selected day or today, and finally the date right-aligned 3 pixels
			// in.
			Brush fillBrush = Brushes.White;
			if (days[i].isDrawn && i == iSelected)
				fillBrush = CustomBrushes.Selection;
			if (IsDayDisabled(i))
				fillBrush = SystemBrushes.Control;
			e.Graphics.FillRectangle(fillBrush, rectangle);

			if (days[i].HasServices)
				e.Graphics.FillRectangle(CustomBrushes.Accent, rectangle);

			if (days[i].IsHoliday) {
				using (GraphicsPath gp = new GraphicsPath()) {
					gp.AddLine(rectangle.X, rectangle.Y, rectangle.X + 7, rectangle.Y);
					gp.AddLine(rectangle.X + 7, rectangle.Y, rectangle.X, rectangle.Y + 7);
					gp.AddLine(rectangle.X, rectangle.Y + 7, rectangle.X, rectangle.Y);
					using (Brush brush = new SolidBrush(days[i].holidayInstances[0].color))
						e.Graphics.FillPath(brush, gp);
					e.Graphics.DrawPath(Pens.Black, gp);
				}
			}

			if (i == iHover)
				e.Graphics.FillRectangle(CustomBrushes.Highlight, rectangle);

			if (i == iSelected || days[i].isToday)
				e.Graphics.DrawRectangle(Pens.Black, rectangle.X, rectangle.Y, rectangle.Width - 1, rectangle.Height - 1);

			Font font = Font;
			if (days[i].isToday)
				font = new Font(font, FontStyle.Bold);
			SizeF s = e.Graphics.MeasureString(days[i].date, font);
			e.Graphics.DrawString(days[i].date, font, Brushes.Black,
				rectangle.Left + (rectangle.Width - s.Width - 3),
				rectangle.Top + 3);
		}
		#endregion Rendering

		#region Event Handling
		protected override void OnMouseMove(MouseEventArgs e)
		{
			Hover(GetDayAt(e.Location));
			base.OnMouseMove(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			Hover(-1);
			base.OnMouseLeave(e);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			Select(GetDayAt(e.Location));
			base.OnMouseClick(e);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			OnDoubleClick(new CalendarEventArgs(GetDay(GetDayAt(e.Location))));
			base.OnMouseDoubleClick(e);
		}

		bool CanHoverDay(int i)
		{
			return CanSelectDay(i);
		}

		bool CanSelectDay(int i)
		{
			if (i < 0 || i >= 42)
				return false;
			return days[i].isDrawn && !IsDayDisabled(i);
		}

		void Hover(int i)
		{
			// Moving onto a cell that cannot be hovered clears the hover, so the old cell is
			// repainted and the event reports a null day.
			if (!CanHoverDay(i))
				i = -1;

			if (iHover != i) {
				int iOld = iHover;
				iHover = i;
				RefreshDays(iOld, iHover);
				Cursor = iHover < 0 ? Cursors.Default : Cursors.Hand;
				OnHover(new CalendarEventArgs(GetDay(iHover)));
			}
		}

		void Select(int i)
		{
			// A click on an invalid or disabled cell keeps the current selection.
			if (!CanSelectDay(i))
				return;

			if (iSelected != i) {
				int iOld = iSelected;
				iSelected = i;
				RefreshDays(iOld, iSelected);

				// The month and year are stored so that SetMonth can find this selection again
				// after navigation.
				selectedMonth = CurrentMonth;
				selectedYear = CurrentYear;
				selectedDate = days[i].Date;
				OnSelect(new CalendarEventArgs(GetDay(iSelected)));
			}
		}

		public void RefreshDays(params int[] iDays)
		{
			foreach (int i in iDays)
				Invalidate(GetBounds(i));
			// Update paints the invalidated cells at once instead of waiting for the message loop.
			Update();
		}

		public void RefreshDays(params LANROTORCalendarDay[] days)
		{
			int[] i = new int[days.Length];
			for (int j = 0; j < days.Length; j++)
				i[j] = GetIndex(days[j]);
			RefreshDays(i);
		}

		int GetIndex(LANROTORCalendarDay day)
		{
			for (int i = 0; i < 42; i++) {
				if (days[i] == day) return i;
			}
			return -1;
		}
		#endregion Event Handling

		#region Event Handling (Layout)
		public Rectangle GetBounds(int i)
		{
			if (i < 0 || i >= 42)
				return Rectangle.Empty;
			int width = DayWidth;
			int height = DayHeight;
			// For example, with a width of 260, DayWidth is 34, so cell 9 (row 1, column 2) starts
			// at x = 10 + 68 and y = dayBounds.Top + 25.
			return new Rectangle(dayBounds.Left + (i % 7) * width,
				dayBounds.Top + (i / 7) * height, width, height);
		}

		public int GetDayAt(Point p)
		{
			return GetDayAt(p.X, p.Y);
		}

		public int GetDayAt(int x, int y)
		{
			if (!dayBounds.Contains(x, y))
				return -1;

			int xOff = x - dayBounds.Left;
			int yOff = y - dayBounds.Top;

			int width = DayWidth;
			int height = DayHeight;

			int easyX = xOff / width;
			// Integer division comes before the multiplication by 7. Continuing the example, the
			// point (78, Top + 25) gives 68 / 34 = 2 and 25 / 25 * 7 = 7, which is cell 9.
			int easyY = yOff / height * 7;
			return (easyX + easyY);
		}
		#endregion Event Handling (Layout)

		#region Child Control EventHandling
		protected override void OnEnabledChanged(EventArgs e)
		{
			// While holiday-less days are disabled, the background stays at SystemColors.Control
			// whatever Enabled is.
			if (!DisableHolidaylessDays)
				BackColor = Enabled ? Color.White : SystemColors.Control;

			base.OnEnabledChanged(e);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// This recovers the height without the sixth row, so DayHeight stays the same whether
			// or not that row is shown.
			if (days[35] != null && days[35].isDrawn) {
				standardHeight = Height - DayHeight;
			}
			else
				standardHeight = Height;

			LayoutDays();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
		}

		void services_RecordDeleted(object sender, Record2EventArgs e)
		{
			// Services flagged IsDeleted are removed from every cell's list.
			foreach (LANROTORCalendarDay day in days) {
				for (int i = 0; i < day.services.Count;) {
					if (day.services[i].IsDeleted)
						day.services.RemoveAt(i);
					else
						i++;
				}
			}
		}
		#endregion Child Control EventHandling

		#region Dimension Code
		int standardHeight = 0;

		int DayWidth
		{
			// There is a 10-pixel margin on each side.
			get { return (Width - 20) / 7; }
		}

		int DayHeight
		{
			// The six slots are the label row plus five week rows. A sixth week row is added on
			// top by LayoutDays.
			get { return (standardHeight - 20) / 6; }
		}

		void LayoutDays()
		{
			// Setting Height raises OnSizeChanged, which recomputes standardHeight and calls back
			// here. The second pass sets the same height, so no further resize follows.
			Height = (days[35] != null && days[35].isDrawn ? standardHeight + DayHeight : standardHeight);

			int width = DayWidth;
			int height = DayHeight;
			// With a standard height of 174, the grid starts at y = 35 and is 129 pixels high,
			// which leaves room for five rows of 25.
			dayBounds = new Rectangle(10, 10 + height, (width * 7), (this.Height - (20 + height)));

			Refresh();
		}
		#endregion Dimension Code

		#region Keyboard
		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
		}
		#endregion Keyboard

		#region ChurchYear
		public ChurchYear ChurchYear
		{
			get { return churchYear; }
		}
		#endregion ChurchYear
	}

	#region LANROTORCalendarEventArgs
	public delegate void CalendarEventHandler(object sender, CalendarEventArgs e);
	public sealed class CalendarEventArgs : EventArgs
	{
		/// <summary>
		/// This is null when the event concerns no valid cell, such as when the hover is cleared or
		/// a double-click lands outside the grid.
		/// </summary>
		public readonly LANROTORCalendarDay CalendarDay;
		public CalendarEventArgs(LANROTORCalendarDay day) { CalendarDay = day; }
	}
	#endregion LANROTORCalendarEventArgs
}
