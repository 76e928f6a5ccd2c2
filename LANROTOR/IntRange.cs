// Owner: calendar
using System;
using System.Collections.Generic;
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
			IntRangeCollection ranges = new IntRangeCollection();
			foreach (string part in (text ?? "").Split(','))
			{
				string[] ends = part.Split('-', '\u2013');
				int low, high;
				if (ends.Length > 2 || !int.TryParse(ends[0].Trim(), out low))
					continue;
				if (ends.Length == 1)
					high = low;
				else if (!int.TryParse(ends[1].Trim(), out high))
					continue;
				ranges.Add(new IntRange(Math.Min(low, high), Math.Max(low, high)));
			}
			return ranges;
		}

		public bool Contains(int value)
		{
			foreach (IntRange range in this)
			{
				if (value >= range.low && value <= range.high)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Orders the ranges by their low ends.
		/// </summary>
		public void Sort()
		{
			((List<IntRange>)this.Items).Sort(delegate(IntRange a, IntRange b) { return a.low.CompareTo(b.low); });
		}

		/// <summary>
		/// Merges the ranges that overlap or touch (after Sort).
		/// </summary>
		public void Join()
		{
			for (int i = 1; i < this.Count; )
			{
				if (this[i].low <= this[i - 1].high + 1)
				{
					this[i - 1].high = Math.Max(this[i - 1].high, this[i].high);
					this.RemoveAt(i);
				}
				else
					i++;
			}
		}
	}
}
