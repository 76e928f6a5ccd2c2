// Owner: calendar
using System;
using System.Collections.ObjectModel;
using System.Drawing;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// A day of the church year on its date in one year: the holiday and its day of the year.
	/// Two are equal when they are the same holiday on the same day.
	/// </summary>
	public sealed class HolidayInstance
	{
		/// <summary>
		/// No day.
		/// </summary>
		public static readonly HolidayInstance Empty = new HolidayInstance(null, 0);

		public readonly Holiday holiday;
		public readonly int dayOfYear;
		/// <summary>
		/// Whether the day is kept on its date (set by the calendar when two days meet).
		/// </summary>
		public bool observed = true;

		public HolidayInstance(Holiday holiday, int dayOfYear)
		{
			this.holiday = holiday;
			this.dayOfYear = dayOfYear;
		}

		public string name
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// The name as a list shows it.
		/// </summary>
		public string displayName
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		public HolidayType type
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		public Color color
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		public override bool Equals(object obj)
		{
			throw new NotImplementedException("skeleton");
		}

		public override int GetHashCode()
		{
			throw new NotImplementedException("skeleton");
		}

		public override string ToString()
		{
			throw new NotImplementedException("skeleton");
		}
	}

	public sealed class HolidayInstanceCollection : Collection<HolidayInstance>
	{
	}
}
