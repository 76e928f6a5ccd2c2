// Owner: calendar
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// A year with the days of a lectionary's church year dated in it, from December of the year
	/// before to January of the year after (the months of the Year's table, days of the year -30
	/// to Length + 31): enumerates them in date order.
	/// </summary>
	/// <remarks>
	/// A holiday's date rule is a date, then any bounds, apart by spaces. A date is
	/// [Weekday&gt;=]Base[+N|-N]: Base is Easter, Advent (its first Sunday) or M/D; N days are
	/// added, then the date moves on to the weekday (Sun, Mon, Tue, Wed, Thu, Fri, Sat) when one is
	/// given. A bound &lt;Date or &gt;Date keeps the day only in a year when it falls before or
	/// after that date. For example "12/25", "Easter-46" (Ash Wednesday), "Advent+7", "Sun&gt;=1/7"
	/// (the Sunday after the Epiphany), "Sun&gt;=1/7+42 &lt;Easter-49", "Thu&gt;=11/22". A rule is
	/// reckoned in the year before, the year and the year after; a day without a rule has no date.
	/// </remarks>
	public sealed class ChurchYear : Year, IEnumerable<HolidayInstance>
	{
		private static readonly Regex term = new Regex(@"^(?:(Sun|Mon|Tue|Wed|Thu|Fri|Sat)>=)?(Easter|Advent|(\d{1,2})/(\d{1,2}))([+-]\d+)?$", RegexOptions.IgnoreCase);
		private static readonly string[] weekdays = new string[] { "sun", "mon", "tue", "wed", "thu", "fri", "sat" };
		private readonly Holidays holidays;
		private readonly List<HolidayInstance> instances = new List<HolidayInstance>();

		public ChurchYear(int year, Holidays holidays)
			: base(year)
		{
			this.holidays = holidays;
			DateTime first = new DateTime(year - 1, 12, 1);
			DateTime last = new DateTime(year + 1, 1, 31);
			Year[] years = new Year[] { new Year(year - 1), this, new Year(year + 1) };
			foreach (Holiday holiday in holidays)
			{
				string[] rule = holiday.date.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (rule.Length == 0)
					continue;
				foreach (Year y in years)
				{
					DateTime date;
					if (GetDate(rule, y, out date) && date >= first && date <= last)
						this.instances.Add(new HolidayInstance(holiday, (date - new DateTime(year, 1, 1)).Days + 1));
				}
			}
			this.instances.Sort(delegate(HolidayInstance a, HolidayInstance b)
			{
				return a.dayOfYear != b.dayOfYear ? a.dayOfYear.CompareTo(b.dayOfYear) : a.holiday.order.CompareTo(b.holiday.order);
			});
		}

		/// <summary>
		/// The date of a rule in the year; false when the rule cannot be read or its bounds leave
		/// the day out that year.
		/// </summary>
		private static bool GetDate(string[] rule, Year year, out DateTime date)
		{
			if (!GetDate(rule[0], year, out date))
				return false;
			for (int i = 1; i < rule.Length; i++)
			{
				DateTime bound;
				bool before = rule[i][0] == '<';
				if ((!before && rule[i][0] != '>') || !GetDate(rule[i].Substring(1), year, out bound) || (before ? date >= bound : date <= bound))
					return false;
			}
			return true;
		}

		private static bool GetDate(string text, Year year, out DateTime date)
		{
			date = DateTime.MinValue;
			Match match = term.Match(text);
			if (!match.Success)
				return false;
			switch (match.Groups[2].Value.ToLower())
			{
				case "easter":
					date = year.Easter;
					break;
				case "advent":
					date = year.AdventOne;
					break;
				default:
					int month = int.Parse(match.Groups[3].Value);
					int day = int.Parse(match.Groups[4].Value);
					if (month < 1 || month > 12 || day < 1 || day > year.GetLengthOfMonth(month))
						return false;
					date = new DateTime(year.year, month, day);
					break;
			}
			if (match.Groups[5].Success)
				date = date.AddDays(int.Parse(match.Groups[5].Value));
			if (match.Groups[1].Success)
				date = date.AddDays((Array.IndexOf(weekdays, match.Groups[1].Value.ToLower()) - (int)date.DayOfWeek + 7) % 7);
			return true;
		}

		/// <summary>
		/// The days from the day of the year first to last, the secular ones too when secular.
		/// </summary>
		private HolidayInstanceCollection GetHolidays(int first, int last, bool secular)
		{
			HolidayInstanceCollection days = new HolidayInstanceCollection();
			foreach (HolidayInstance instance in this.instances)
			{
				if (instance.dayOfYear >= first && instance.dayOfYear <= last && (secular || instance.type != HolidayType.Secular))
					days.Add(instance);
			}
			return days;
		}

		/// <summary>
		/// The days in the month (1-12).
		/// </summary>
		public HolidayInstanceCollection GetHolidaysInMonth(int month)
		{
			return this.GetHolidays(this.FindDayOfYear(month, 1), this.FindDayOfYear(month, this.GetLengthOfMonth(month)), true);
		}

		/// <summary>
		/// The days of the church (not the secular ones) from the day of the year to range days
		/// later.
		/// </summary>
		public HolidayInstanceCollection GetHolidaysInRange(int dayOfYear, int range)
		{
			return this.GetHolidays(dayOfYear, dayOfYear + range, false);
		}

		/// <summary>
		/// The services the location holds in the month by its weekly, Advent and Lent times that
		/// are not planned yet (not among services): on Sundays, and on its Advent and Lent
		/// weekdays in those seasons. Each is for the first day of the church on its date, else
		/// for the Sunday before.
		/// </summary>
		public Collection<Service> GetDefaultServicesInMonth(int month, Location location, Services services)
		{
			Collection<Service> defaults = new Collection<Service>();
			Collection<Service> planned = services.Select(location, month, this.year);
			HolidayInstance lastSunday = HolidayInstance.Empty;
			int first = this.FindDayOfYear(month, 1);
			int last = this.FindDayOfYear(month, this.GetLengthOfMonth(month));
			// The week before the month finds the Sunday before its first days.
			for (int dayOfYear = first - 6; dayOfYear <= last; dayOfYear++)
			{
				DateTime date = this.FindDate(dayOfYear);
				HolidayInstanceCollection days = this.GetHolidays(dayOfYear, dayOfYear, false);
				HolidayInstance holiday = days.Count > 0 ? days[0] : lastSunday;
				string[] times = null;
				if (date.DayOfWeek == DayOfWeek.Sunday)
				{
					// A Sunday without a day of its own is a service of no day, as are the weekdays after it.
					if (days.Count == 0)
						holiday = lastSunday = HolidayInstance.Empty;
					foreach (HolidayInstance day in days)
					{
						if (day.type == HolidayType.Holiday)
						{
							lastSunday = day;
							break;
						}
					}
					times = location.weeklyTimes;
				}
				else if (location.advent && date.DayOfWeek == location.adventDay && this.IsDateInAdvent(dayOfYear))
					times = location.adventTimes;
				else if (location.lent && date.DayOfWeek == location.lentDay && this.IsDateInLent(dayOfYear) && dayOfYear < this.Easter.DayOfYear)
					times = location.lentTimes;
				if (dayOfYear < first || times == null || times.Length == 0 || IsPlanned(planned, date, holiday))
					continue;
				Service service = new Service(date, holiday, location);
				service.uncheckedTimes = times;
				service.times = times;
				defaults.Add(service);
			}
			return defaults;
		}

		private static bool IsPlanned(Collection<Service> planned, DateTime date, HolidayInstance holiday)
		{
			foreach (Service service in planned)
			{
				if (!service.IsDeleted && service.date == date && service.Holiday.id == holiday.HolidayID)
					return true;
			}
			return false;
		}

		public IEnumerator<HolidayInstance> GetEnumerator()
		{
			return this.instances.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
