using System;

namespace LANROTOR
{
	/// <summary>
	/// Year provides objects that wrap the various details of each year.
	/// </summary>
	/// <remarks>
	/// Things that can be determined using the Year class include the following:
	/// (1) date of Easter, 
	/// (2) date of the First Sunday of Advent, 
	/// (3) date of Ash Wednesday, 
	/// (4) the first Sunday in Lent, 
	/// (5) determine if a date if within a liturgical season (e.g. (Pentecost), 
	/// (6) find the day of year of any given numerical date, 
	/// (7) determine the order of occurrence for two dates within a year, and
	/// (8) determine the day of week for a given numerical date.
	/// 
	/// Note that all of these dates are calculated with the Gregorian calendar.
	/// </remarks>
	/// <seealso cref="LANROTOR.Recordsets.Season"/>
	public class Year
	{
		/// <summary>The year number of the particular instance of the Year class.
		/// </summary>
		public readonly int year;
		/// <summary>The day of the year that corresponds to the first day of each month
		/// of the particular instance of the Year class.
		/// </summary>
		public readonly int[] BaseDayOfYearOfMonths;
		private DateTime easter, ashWednesday, adventOne, lentOne;
		private int length;
		private static readonly char[] numerals = new char[] {'1','2','3','4','5','6','7','8','9','0'};

		/// <summary>The default or only constructor for Year.
		/// </summary>
		/// <param name="year">Number of the year.</param>
		public Year(int year)
		{
			// Most other members read this field, so it is set first; FindAdventOne uses it in
			// place of its own parameter.
			this.year = year;
			length = GetLength(year);
			// The offset is 1 in a leap year and 0 otherwise, and it shifts every month from March
			// onward.
			int offset = length - 365; // one extra day in a leap year

			// build the month-day alternative set
			BaseDayOfYearOfMonths = new int[14];
			// Index 0 is December of the previous year, so a day of year of 0 or below maps back
			// into that month. For example, 31 December of the previous year is day 0.
			BaseDayOfYearOfMonths[0] = -31;
			BaseDayOfYearOfMonths[1] = 0;
			BaseDayOfYearOfMonths[2] = 31;
			BaseDayOfYearOfMonths[3] = 59+offset;
			BaseDayOfYearOfMonths[4] = 90+offset;
			BaseDayOfYearOfMonths[5] = 120+offset;
			BaseDayOfYearOfMonths[6] = 151+offset;
			BaseDayOfYearOfMonths[7] = 181+offset;
			BaseDayOfYearOfMonths[8] = 212+offset;
			BaseDayOfYearOfMonths[9] = 243+offset;
			BaseDayOfYearOfMonths[10] = 273+offset;
			BaseDayOfYearOfMonths[11] = 304+offset;
			BaseDayOfYearOfMonths[12] = 334+offset;
			// Index 13 is January of the next year and also marks the end of this year. In a leap
			// year it is 366, so day 367 is 1 January of the next year.
			BaseDayOfYearOfMonths[13] = 365+offset;
		  
			// initialize ephemeral days
			easter = FindEaster(year);
			// Ash Wednesday is always 46 days before Easter. For example, Easter on day 100 puts
			// Ash Wednesday on day 54.
			ashWednesday = FindDate(Easter.DayOfYear-46);
			// Lent One is the Sunday four days after Ash Wednesday. FindDate must run after the
			// month table is built.
			lentOne = FindDate(AshWednesday.DayOfYear+4);
			// This must run after the year field is set, because FindAdventOne reads this.year.
			adventOne = FindAdventOne(year);
		}
		/// <summary>Provides the day of year corresponding to the given month, day, and year.
		/// </summary>
		/// <param name="month">Month number of the year, with January equal to one.</param>
		/// <param name="day">Day of the month.</param>
		/// <param name="year">Number of the year.</param>
		/// <returns>The sequential day number of the year for the given month and date.</returns>
		public static int DayOfYear(int month, int day, int year)
		{
			// check for Leap year
			int offset = IsLeap(year) ? 1 : 0;
			// Any month outside 1 to 12 returns -1. The day itself is never range-checked.
			switch(month)
			{
				case 1: return 0 + day;
				case 2: return 31 + day;
				case 3: return 59 + offset + day;
				case 4: return 90 + offset + day;
				case 5: return 120 + offset + day;
				case 6: return 151 + offset + day;
				case 7: return 181 + offset + day;
				case 8: return 212 + offset + day;
				case 9: return 243 + offset + day;
				case 10: return 273 + offset + day;
				case 11: return 304 + offset + day;
				case 12: return 334 + offset + day;
				default:
					return -1;
			}
		}
		/// <summary>
		/// Provides the day of week as a number between 0 and 6.
		/// </summary>
		/// <param name="month">Month number of the year, with January equal to one.</param>
		/// <param name="day">Day of the month.</param>
		/// <param name="year">Number of the year.</param>
		/// <returns>Sunday = 0, Saturday = 1, Friday = 2, ..., Monday = 6</returns>
		/// <remarks>
		/// This is the original algorithm used to derive the numerical day of the week for a given month, day, and year.
		/// The algorithm works very well for the Gregorian calendar. For our purposes, which rarely exceed the 
		/// current and next 12 months, this algorithm is more than adequate. 9 March 1983 was 
		/// a Wednesday, and this algorithm results in Wednesday for 9 March 1983.
		/// </remarks>
		public static int FindDayOfWeekForDate(int month, int day, int year)
		{
			// January and February count as months 13 and 14 of the previous year, so the leap day
			// falls at the end of the counted year.
			if(month < 3) 
			{
				month += 12;
				year--;
			}
  
			month++;
  
			int result;
			// These steps apply the Gregorian century correction. The value yearC is 2 - century +
			// century/4.
			int yearA = year / 100;
			int yearB = yearA >> 2;
			int yearC = 2 - yearA + yearB;
			int yearD = year + 4716;
			int yearE = yearD * 1461;
			int yearF = yearE >> 2;
			// Using 306001/10000 in integer arithmetic gives the cumulative days before the
			// shifted month, counted from March.
			int monthA = month * 306001 / 10000;
			result = yearC + day + yearF + monthA - 1524;
			// The sum is a day number. The expression -(r % 7 - 6) turns its remainder into the
			// reversed order 0 = Sunday, 1 = Saturday, up to 6 = Monday. The post-increment has no
			// effect on the result.
			return -(result++ % 7 - 6); // 0=Sun, 1=Sat, ..., 6=Mon
		}
		static bool IsLeap(int year)
		{
			if(year % 100 == 0)
			{
				if(year % 400 == 0)
				{
					// Leap year
					return true;
				}
				// Non-Leap year
				return false;
			}
			else if(year % 4 == 0)
			{  
				// Leap year
				return true;
			}
			// Non-Leap year
			return false;
		}
		/// <summary>The date that corresponds the the Sunday of Easter for this year.
		/// </summary>
		public DateTime Easter{get{return easter;}}
		/// <summary>The date that corresponds the the First Sunday in Advent for this year.
		/// </summary>
		public DateTime AdventOne{get{return adventOne;}}
		/// <summary>The date that corresponds the the day of Ash Wednesday for this year.
		/// </summary>
		public DateTime AshWednesday{get{return ashWednesday;}}
		/// <summary>The date that corresponds the the First Sunday in Lent this year.
		/// </summary>
		public DateTime LentOne{get{return lentOne;}}
		/// <summary>The number of days in this year.
		/// </summary>
		public int Length
		{
			get{return length;}
		}
		/// <summary>Indicates if this year contains 366 days.
		/// </summary>
		public bool IsLeapYear
		{
			get{return length == 366;}
		}
		/// <summary>Provides the number of days of a particular month number of this year.
		/// </summary>
		/// <param name="month">Month number of the year, with January equal to one.</param>
		/// <returns>Number of days in the month of this year.</returns>
		public int GetLengthOfMonth(int month)
		{
			switch(month)
			{
				case 1: return 31;
				// February has 28 days, plus one when Length is 366.
				case 2: return 28+(Length-365);
				case 3: return 31;
				case 4: return 30;
				case 5: return 31;
				case 6: return 30;
				case 7: return 31;
				case 8: return 31;
				case 9: return 30;
				case 10: return 31;
				case 11: return 30;
				case 12: return 31;
				default:
					throw new ArgumentException("Invalid month");
			}
		}
		/// <summary>Provides the day of year (0-365 or 366) for a given numerical date within this year.
		/// </summary>
		/// <param name="month">Month number of the year, with January equal to one.</param>
		/// <param name="day">Day of the month.</param>
		/// <returns>Day of year (0-365 or 366) or –1 if the given month number is outside the range 0 to 13.</returns>
		public int FindDayOfYear(int month, int day)
		{
			// Months 0 and 13 are accepted, for December of the previous year and January of the
			// next year. The day is not checked against the month's length.
			if(month > -1 && month < 14)
				return BaseDayOfYearOfMonths[month] + day;
			return -1;
		}
		/// <summary>Provides the day of year (0-365 or 366) for a given phrase within this year, such as Easter, 
		/// Ash Wednesday, Lent 1, and Advent 1.
		/// </summary>
		/// <param name="phrase">String value representing the name of an ephemeral date to lookup</param>
		/// <returns>Always –1; phrases are not resolved.</returns>
		public int FindDayOfYear(string phrase)
		{
			return -1;
		}
		/// <summary>Provides the day of week as a number between 0 and 6.
		/// </summary>
		/// <param name="month">Month number of the year, with January equal to one.</param>
		/// <param name="day">Day of the month.</param>
		/// <returns>Sunday = 0, Saturday = 1, Friday = 2, ..., Monday = 6</returns>
		/// <seealso cref="FindDayOfWeekForDate"/>
		public int FindDayOfWeek(int month, int day)
		{
			int yr = year;
			// Months 0 and 13 are moved into the neighbouring year, matching the month table.
			if(month == 0)
			{
				month = 12;
				yr--;
			}
			if(month == 13)
			{
				month = 1;
				yr++;
			}
			return FindDayOfWeekForDate(month, day, yr);
		}
		/// <summary>Provides the numerical date for a given day of year within this year.
		/// </summary>
		/// <param name="dayOfYear">Day of the year (0-365 or 366).</param>
		/// <returns>The numerical date for the given day of year.  This numerical date may 
		/// exceed (exactly by one month) the bounds of the current year, such as
		/// day of year == 0 (31 December) or day of year == 366 (1 January) for a non-leap
		/// year.</returns>
		public DateTime FindDate(int dayOfYear)
		{
			int yr = year;
			int month;
			// This finds the first month whose base day reaches dayOfYear, then steps back one. A
			// day exactly equal to a month's base belongs to the previous month, as its last day.
			for(month = 1; month < 14; month++)
			{
				if(BaseDayOfYearOfMonths[month] >= dayOfYear) break;
			}
			month--;
			int day = dayOfYear - BaseDayOfYearOfMonths[month];
			// Day 0 or below lands in December of the previous year, and days past the end land in
			// January of the next year. Anything further out leaves an invalid day, and the
			// DateTime constructor throws.
			if(month == 0)
			{
				month = 12;
				yr--;
			}
			if(month == 13)
			{
				month = 1;
				yr++;
			}
			return new DateTime(yr, month, day);
		}
		/// <summary>Determines if a numerical date falls between First Sunday in Advent and December 24th.
		/// </summary>
		/// <param name="month">Month number of the year, with January equal to one.</param>
		/// <param name="day">Day of the month.</param>
		/// <returns><b>true</b> if the date is within the boundaries of the season Advent, otherwise <b>false</b>.</returns>
		public bool IsDateInAdvent(int month, int day)
		{
			return IsDateInAdvent(FindDayOfYear(month, day));
		}
		/// <summary>Determines if a day of year falls between First Sunday in Advent and December 24th.
		/// </summary>
		/// <param name="dayOfYear">Day of the year (0-365 or 366).</param>
		/// <returns><b>true</b> if the date is within the boundaries of the season Advent, otherwise <b>false</b>.</returns>
		public bool IsDateInAdvent(int dayOfYear)
		{
			// Both bounds are inclusive. Advent therefore ends on 24 December, and Christmas Eve
			// counts as Advent.
			return dayOfYear >= AdventOne.DayOfYear && 
				dayOfYear <= FindDayOfYear(12,24);
		}
		/// <summary>Determines if a numerical date falls between Lent and Easter.
		/// </summary>
		/// <param name="month">Month number of the year, with January equal to one.</param>
		/// <param name="day">Day of the month.</param>
		/// <returns><b>true</b> if the date is within the boundaries of the season Lent, otherwise <b>false</b>.</returns>
		public bool IsDateInLent(int month, int day)
		{
			return IsDateInLent(FindDayOfYear(month, day));
		}
		/// <summary>Determines if a day of year falls between Ash Wednesday and Easter.
		/// </summary>
		/// <param name="dayOfYear">Day of the year (0-365 or 366).</param>
		/// <returns><b>true</b> if the date is within the boundaries of the season Lent, otherwise <b>false</b>.</returns>
		public bool IsDateInLent(int dayOfYear)
		{
			int east = Easter.DayOfYear;
			// Both bounds are inclusive, so Easter Day itself counts as Lent here. GetSeasonOfDate
			// instead treats Easter Day as the start of the Easter season.
			return dayOfYear >= east - 46 && dayOfYear <= east;
		}
		DateTime FindEaster(int year)
		{ 
			int month, day;
			//first get the century, then year modulus 19
			int a = year / 100;
			// b is the year's position in the 19-year lunar cycle, and a is the century.
			int b = year % 19;
    
			//Use golden number and some modulus arithmetic and the solar and lunar corrections
			//at the same time
			int c = (a - 17) / 25;
			int d = a - (a >> 2) - (a - c) / 3 + 19 * b + 15;
			int e = d % 30;
			// This adjusts the days to the paschal full moon for two special cases: a value of 29,
			// and a value of 28 when b is greater than 10.
			int i = e - ((e / 28) * (1 - (e / 28) * (29 / (e + 1)) * ((21 - b) / 11)));
    
			//Now calculate the relationship of either Sunday or Saturday to Easter
			//Check for leap years and take extra step if needed
			int f = year + (year >> 2) + i + 2 - a + (a >> 2);
    
			//Now get the corrected number of days between the Full Moon date and the day on or
			//before Easter (Saturday)
			int g = i - f % 7;
    
			//Now use this formula to figure out the month and day based on the offset we've
			//calculated above
			month = 3 + ((g + 40) / 44);
			// Here g + 28 counts days from 0 March. When the month is 4 (April), subtracting 31
			// moves the count into April. For example, g = 4 gives 1 April.
			day = g + 28 - (31 * (month >> 2));
    
			return new DateTime(year, month, day);
		}
		DateTime FindAdventOne(int year)
		{
			//the 1st Sunday of Advent "falls on the Sunday nearest to the feast 
			//of St. Andrew" 30 November
			DateTime returnMe = new DateTime(this.year, 12, 25);
			// This backs up from Christmas to the Sunday before it. Because the day-of-week count
			// runs backwards, 7 - value gives days back to Sunday. If Christmas is a Sunday, the
			// offset is 7, so the date moves a full week back.
			int offset = 7-FindDayOfWeek(12,25);
			returnMe = returnMe.AddDays(-offset);
			//we need 3 weeks prior to Christmas
			returnMe = returnMe.AddDays(-3.0*7);
			// Four Sundays before Christmas always lands between 27 November and 3 December.
			return returnMe;
		}
		int GetLength(int year)
		{
			if(year % 100 == 0)
			{
				if(year % 400 == 0)
				{
					// Leap year
					return 366;
				}
				// Non-Leap year
				return 365;
			}
			else if(year % 4 == 0)
			{  
				// Leap year
				return 366;
			}
			// Non-Leap year
			return 365;
		}
		/// <summary>Provides the liturgical season for the given date.  Note that this date
		/// must exist within the domain of the invoking year.
		/// </summary>
		/// <param name="date">An object the represents a date and time value.</param>
		/// <returns>A <see cref="LANROTOR.Recordsets.Season"/> value representing enumeration of seasons.
		/// </returns>
		/// <exception cref="ArgumentException">Thrown if the given date does not exist within 
		/// the proscribed year.</exception>
		/// <seealso cref="LANROTOR.Recordsets.Season"/>
		public LANROTOR.Recordsets.Season GetSeasonOfDate(DateTime date)
		{
			// Day-of-year values only make sense within this year's table.
			if(year != date.Year) 
				throw new ArgumentException("This date does not occur during this year");

			int day = FindDayOfYear(date.Month, date.Day);
        
			// Christmastide
			int christmasLimit = 6;
			// Days 1 to 5 (1 to 5 January) are Christmas. Epiphany begins on day 6.
			if(day < christmasLimit)
			{
				return LANROTOR.Recordsets.Season.Christmas;
			}
        
			// Epiphanytide
			int easterOffsetDay = FindDayOfYear(Easter.Month, Easter.Day);
			// Epiphany runs up to the day before Ash Wednesday.
			int epiphanyLimit = easterOffsetDay - 46;
			if(day < epiphanyLimit)
			{
				return LANROTOR.Recordsets.Season.Epiphany;
			}
        
			// Lent
			int lentLimit = easterOffsetDay;
			if(day < lentLimit)
			{
				return LANROTOR.Recordsets.Season.Lent;
			}
        
			// Easter
			int easterLimit = lentLimit + 49;
			if(day < easterLimit)
			{
				return LANROTOR.Recordsets.Season.Easter;
			}
        
			// Pentecost
			int pentecostLimit = FindDayOfYear(AdventOne.Month, AdventOne.Day);
			if(day < pentecostLimit)
			{
				return LANROTOR.Recordsets.Season.Pentecost;
			}
        
			// Advent
			int adventLimit = FindDayOfYear(12, 25);
			if(day < adventLimit)
			{
				return LANROTOR.Recordsets.Season.Advent;
			}
			//at this point our date has to be between 25 Dec and the end of the year
			return LANROTOR.Recordsets.Season.Christmas;
		}
	}
}
