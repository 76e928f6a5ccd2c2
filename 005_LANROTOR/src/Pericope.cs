// Owner: calendar
using System;
using System.Collections.ObjectModel;

namespace LANROTOR
{
	/// <summary>
	/// A passage of the Bible: a book and the verses of it (as ranges of the Bible's unit ids),
	/// read from a reference ("John 3:16-18") or from one unit id.
	/// </summary>
	public sealed class Pericope
	{
		public Pericope(string reference)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// The passage of one unit (verse) of the Bible.
		/// </summary>
		public Pericope(int unitId)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// Whether the reference could be read.
		/// </summary>
		public bool IsValid
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// The number of the book (Genesis 1 … Revelation 66).
		/// </summary>
		public int Book
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// The reference written in its standard form.
		/// </summary>
		public string WellFormatedPassage
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// The unit ids of the passage, as ranges.
		/// </summary>
		public IntRangeCollection RangeList
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		public bool Equals(Pericope pericope)
		{
			throw new NotImplementedException("skeleton");
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as Pericope);
		}

		public override int GetHashCode()
		{
			throw new NotImplementedException("skeleton");
		}

		public override string ToString()
		{
			return this.WellFormatedPassage;
		}
	}

	public sealed class PericopeCollection : Collection<Pericope>
	{
		public PericopeCollection()
		{
		}

		/// <summary>
		/// The passages of the references (those that can be read).
		/// </summary>
		public PericopeCollection(string[] references)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// Finds a passage of this collection that overlaps one of the other; found is null when
		/// none does.
		/// </summary>
		public void CompareAgainst(PericopeCollection other, out Pericope found)
		{
			throw new NotImplementedException("skeleton");
		}
	}
}
