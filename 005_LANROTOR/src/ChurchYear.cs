// Owner: calendar
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// A year with the days of a lectionary's church year dated in it: enumerates them in date
	/// order.
	/// </summary>
	public sealed class ChurchYear : Year, IEnumerable<HolidayInstance>
	{
		private readonly Holidays holidays;

		public ChurchYear(int year, Holidays holidays)
			: base(year)
		{
			this.holidays = holidays;
		}

		/// <summary>
		/// The days in the month (1-12).
		/// </summary>
		public HolidayInstanceCollection GetHolidaysInMonth(int month)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// The days from the day of the year to range days later.
		/// </summary>
		public HolidayInstanceCollection GetHolidaysInRange(int dayOfYear, int range)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// The services the location holds in the month by its weekly, Advent and Lent times that
		/// are not planned yet (not among services).
		/// </summary>
		public Collection<Service> GetDefaultServicesInMonth(int month, Location location, Services services)
		{
			throw new NotImplementedException("skeleton");
		}

		public IEnumerator<HolidayInstance> GetEnumerator()
		{
			throw new NotImplementedException("skeleton");
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
