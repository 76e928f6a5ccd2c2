// Owner: calendar
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Text.RegularExpressions;

namespace LANROTOR
{
	/// <summary>
	/// A passage of the Bible: a book and the verses of it (as ranges of the Bible's unit ids),
	/// read from a reference ("John 3:16-18") or from one unit id. A unit id is book * 1000000 +
	/// chapter * 1000 + verse; a whole chapter is its verses 0 to 999.
	/// </summary>
	/// <remarks>
	/// A reference is a book (its name or the start of it: "1 Cor."), then parts apart by commas,
	/// semicolons or brackets: a chapter ("23"), chapters ("1-2"), verses ("3:16", "3:16-21",
	/// "1:1-2:3"), or after verses more verses of the same chapter ("9-14"). Letters after a verse
	/// ("16a") are left out; after a semicolon a number is a chapter again. A book of one chapter
	/// takes verses only ("Jude 3-4").
	/// </remarks>
	public sealed class Pericope
	{
		private static readonly string[] books = new string[] {
			"Genesis", "Exodus", "Leviticus", "Numbers", "Deuteronomy", "Joshua", "Judges", "Ruth", "1 Samuel",
			"2 Samuel", "1 Kings", "2 Kings", "1 Chronicles", "2 Chronicles", "Ezra", "Nehemiah", "Esther", "Job",
			"Psalm", "Proverbs", "Ecclesiastes", "Song of Solomon", "Isaiah", "Jeremiah", "Lamentations", "Ezekiel",
			"Daniel", "Hosea", "Joel", "Amos", "Obadiah", "Jonah", "Micah", "Nahum", "Habakkuk", "Zephaniah",
			"Haggai", "Zechariah", "Malachi", "Matthew", "Mark", "Luke", "John", "Acts", "Romans", "1 Corinthians",
			"2 Corinthians", "Galatians", "Ephesians", "Philippians", "Colossians", "1 Thessalonians",
			"2 Thessalonians", "1 Timothy", "2 Timothy", "Titus", "Philemon", "Hebrews", "James", "1 Peter",
			"2 Peter", "1 John", "2 John", "3 John", "Jude", "Revelation" };
		/// <summary>
		/// The books of one chapter: Obadiah, Philemon, 2 John, 3 John, Jude.
		/// </summary>
		private static readonly int[] oneChapter = new int[] { 31, 57, 63, 64, 65 };
		private static readonly Regex reference = new Regex(@"^\s*((?:[1-3]\s*)?[a-z][a-z .]*?)\.?\s*(\d[\d\s:,;()a-e\-\u2013\u2014]*)$", RegexOptions.IgnoreCase);
		private static readonly Regex part = new Regex(@"^(\d+)(?::(\d+))?(?:-(\d+)(?::(\d+))?)?$");

		private readonly int book;
		private readonly IntRangeCollection ranges = new IntRangeCollection();
		private readonly string passage = "";

		public Pericope(string reference)
		{
			Match match = Pericope.reference.Match(reference ?? "");
			if (!match.Success)
				return;
			string name = match.Groups[1].Value.Replace(" ", "").Replace(".", "").ToLower();
			for (int i = 0; i < books.Length && this.book == 0; i++)
			{
				string book = books[i].Replace(" ", "").ToLower();
				if (book.StartsWith(name) || name.StartsWith(book))
					this.book = i + 1;
			}
			if (this.book == 0)
				return;
			bool single = Array.IndexOf(oneChapter, this.book) >= 0;
			// The chapter of the verses read last; 0 while none are.
			int chapter = single ? 1 : 0;
			string text = Regex.Replace(match.Groups[2].Value, @"(\d)[a-e]", "$1").Replace('\u2013', '-').Replace('\u2014', '-').Replace(" ", "");
			foreach (string item in text.Replace(";", ",;").Split(new char[] { ',', '(', ')' }, StringSplitOptions.RemoveEmptyEntries))
			{
				// After a semicolon a number is a chapter again.
				if (item[0] == ';' && !single)
					chapter = 0;
				Match m = part.Match(item.TrimStart(';'));
				if (!m.Success)
				{
					this.ranges.Clear();
					return;
				}
				int a = int.Parse(m.Groups[1].Value);
				int b = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : -1;
				int c = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : -1;
				int d = m.Groups[4].Success ? int.Parse(m.Groups[4].Value) : -1;
				int low, high;
				if (b >= 0)
				{
					// chapter:verse, to a verse of it or to chapter:verse
					low = this.Unit(a, b);
					high = d >= 0 ? this.Unit(c, d) : this.Unit(a, c >= 0 ? c : b);
					chapter = d >= 0 ? c : a;
				}
				else if (chapter > 0)
				{
					// verses of the chapter read last, or to chapter:verse
					low = this.Unit(chapter, a);
					high = d >= 0 ? this.Unit(c, d) : this.Unit(chapter, c >= 0 ? c : a);
					chapter = d >= 0 ? c : chapter;
				}
				else
				{
					// whole chapters, or a chapter to chapter:verse
					low = this.Unit(a, 0);
					high = d >= 0 ? this.Unit(c, d) : this.Unit(c >= 0 ? c : a, 999);
					chapter = d >= 0 ? c : 0;
				}
				if (low > high || a == 0 || a > 999 || b > 999 || c > 999 || d > 999)
				{
					this.ranges.Clear();
					return;
				}
				this.ranges.Add(new IntRange(low, high));
			}
			this.passage = this.Format();
		}

		/// <summary>
		/// The passage of one unit (verse) of the Bible.
		/// </summary>
		public Pericope(int unitId)
		{
			this.book = unitId / 1000000;
			if (this.book < 1 || this.book > books.Length)
				return;
			this.ranges.Add(new IntRange(unitId, unitId));
			this.passage = this.Format();
		}

		private int Unit(int chapter, int verse)
		{
			return this.book * 1000000 + chapter * 1000 + verse;
		}

		/// <summary>
		/// The passage as WellFormatedPassage gives it: "Book 1:1-5, 9-14; 2:1-2:3; 4-5".
		/// </summary>
		private string Format()
		{
			bool single = Array.IndexOf(oneChapter, this.book) >= 0;
			StringBuilder text = new StringBuilder(books[this.book - 1]);
			// The chapter whose verses were written last; 0 after whole chapters.
			int chapter = 0;
			for (int i = 0; i < this.ranges.Count; i++)
			{
				int c1 = this.ranges[i].low / 1000 % 1000, v1 = this.ranges[i].low % 1000;
				int c2 = this.ranges[i].high / 1000 % 1000, v2 = this.ranges[i].high % 1000;
				text.Append(i == 0 ? " " : c1 == chapter && v1 > 0 ? ", " : "; ");
				if (v1 == 0 && v2 == 999)
				{
					text.Append(c1);
					if (c2 != c1)
						text.Append("-").Append(c2);
					chapter = 0;
					continue;
				}
				if (c1 != chapter && !single)
					text.Append(c1).Append(":");
				text.Append(v1);
				if (c2 != c1)
					text.Append("-").Append(c2).Append(":").Append(v2);
				else if (v2 != v1)
					text.Append("-").Append(v2);
				chapter = c2;
			}
			return text.ToString();
		}

		/// <summary>
		/// Whether the reference could be read.
		/// </summary>
		public bool IsValid
		{
			get { return this.ranges.Count > 0; }
		}

		/// <summary>
		/// The number of the book (Genesis 1 … Revelation 66).
		/// </summary>
		public int Book
		{
			get { return this.book; }
		}

		/// <summary>
		/// The reference written in its standard form ("" when it could not be read).
		/// </summary>
		public string WellFormatedPassage
		{
			get { return this.passage; }
		}

		/// <summary>
		/// The unit ids of the passage, as ranges.
		/// </summary>
		public IntRangeCollection RangeList
		{
			get { return this.ranges; }
		}

		/// <summary>
		/// Whether any verse of the passage is one of the other's.
		/// </summary>
		public bool Overlaps(Pericope pericope)
		{
			foreach (IntRange a in this.ranges)
			{
				foreach (IntRange b in pericope.ranges)
				{
					if (a.low <= b.high && b.low <= a.high)
						return true;
				}
			}
			return false;
		}

		public bool Equals(Pericope pericope)
		{
			return pericope != null && this.passage == pericope.passage;
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as Pericope);
		}

		public override int GetHashCode()
		{
			return this.passage.GetHashCode();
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
			foreach (string reference in references)
			{
				Pericope pericope = new Pericope(reference);
				if (pericope.IsValid)
					this.Add(pericope);
			}
		}

		/// <summary>
		/// Finds a passage of this collection that overlaps one of the other; found is null when
		/// none does.
		/// </summary>
		public void CompareAgainst(PericopeCollection other, out Pericope found)
		{
			foreach (Pericope pericope in this)
			{
				foreach (Pericope passage in other)
				{
					if (pericope.Overlaps(passage))
					{
						found = pericope;
						return;
					}
				}
			}
			found = null;
		}
	}
}
