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
			get { return this.holiday == null ? "" : this.holiday.name; }
		}

		/// <summary>
		/// The name as a list shows it: the full name, or the name when the full name is empty or
		/// starts with '{' (as PropersSet shows a day).
		/// </summary>
		public string displayName
		{
			get
			{
				if (this.holiday == null)
					return "";
				string fullName = this.holiday.fullName;
				return fullName.Length == 0 || fullName[0] == '{' ? this.holiday.name : fullName;
			}
		}

		public HolidayType type
		{
			get { return this.holiday == null ? HolidayType.Seasonal : this.holiday.type; }
		}

		/// <summary>
		/// The day's own colour, else its season's; Color.Empty for none.
		/// </summary>
		public Color color
		{
			get
			{
				if (this.holiday == null)
					return Color.Empty;
				Color color = this.holiday.color;
				return color == Color.Empty ? this.holiday.season.color.color : color;
			}
		}

		/// <summary>
		/// The holiday's id; Guid.Empty for none.
		/// </summary>
		internal Guid HolidayID
		{
			get { return this.holiday == null ? Guid.Empty : this.holiday.id; }
		}

		public override bool Equals(object obj)
		{
			if (!(obj is HolidayInstance))
				return false;
			HolidayInstance other = (HolidayInstance)obj;
			return this.HolidayID == other.HolidayID && this.dayOfYear == other.dayOfYear;
		}

		public override int GetHashCode()
		{
			return this.HolidayID.GetHashCode() ^ this.dayOfYear;
		}

		public override string ToString()
		{
			return this.displayName;
		}
	}

	public sealed class HolidayInstanceCollection : Collection<HolidayInstance>
	{
	}
}
