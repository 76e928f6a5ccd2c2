// Owner: calendar
using System;
using System.Collections.ObjectModel;

namespace LANROTOR
{
	/// <summary>
	/// The whole numbers from low to high (both included).
	/// </summary>
	public sealed class IntRange
	{
		public int low;
		public int high;

		public IntRange(int low, int high)
		{
			this.low = low;
			this.high = high;
		}

		/// <summary>
		/// How many numbers the range holds.
		/// </summary>
		public int Size
		{
			get { return this.high - this.low + 1; }
		}
	}

	/// <summary>
	/// Ranges of whole numbers, as "1-3, 5" gives them.
	/// </summary>
	public sealed class IntRangeCollection : Collection<IntRange>
	{
		/// <summary>
		/// The ranges written in the text ("1-3, 5"); what cannot be read is left out.
		/// </summary>
		public static IntRangeCollection Parse(string text)
		{
			throw new NotImplementedException("skeleton");
		}

		public bool Contains(int value)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// Orders the ranges by their low ends.
		/// </summary>
		public void Sort()
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// Merges the ranges that overlap or touch (after Sort).
		/// </summary>
		public void Join()
		{
			throw new NotImplementedException("skeleton");
		}
	}
}
