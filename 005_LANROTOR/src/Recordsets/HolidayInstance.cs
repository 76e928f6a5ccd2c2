// Owner: calendar
using System;
using System.Collections.ObjectModel;
using System.Drawing;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// A day of the church year on its date in one year: the holiday and its day of the year. A
	/// value (the calendar writes a changed one back into its collection): two are equal when they
	/// are the same holiday on the same day.
	/// </summary>
	public struct HolidayInstance
	{
		/// <summary>
		/// No day.
		/// </summary>
		public static readonly HolidayInstance Empty = new HolidayInstance(null, 0);

		public readonly Holiday holiday;
		public readonly int dayOfYear;
		/// <summary>
		/// Whether the day is one observed near another (the calendar marks the festivals it
		/// shows beside a day).
		/// </summary>
		public bool observed;

		public HolidayInstance(Holiday holiday, int dayOfYear)
		{
			this.holiday = holiday;
			this.dayOfYear = dayOfYear;
			this.observed = false;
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
