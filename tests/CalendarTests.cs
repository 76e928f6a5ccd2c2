using System;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using LANROTOR;
using LANROTOR.Recordsets;
using Xunit;

namespace Tests
{
	// The church year of a lectionary's days and their date rules, the calendar's month of them, and
	// the Bible's passages that readings and searches rest on.
	public class CalendarTests
	{
		// A lectionary in a new data folder, as the program finds it (Lectionary.GetLectionaries keeps
		// the collection it makes: the tests' own is let go).
		static Lectionary OpenLectionary(string data, params string[] days)
		{
			Directory.CreateDirectory(data + "Lectionaries");
			File.Copy(Path.Combine(UpdateUserDatabaseTests.Repo, "bin", "Templates", "lectionary.mdb"), data + "Lectionaries/Test.mdb");
			FieldInfo cache = typeof(Lectionary).GetField("lectionaries", BindingFlags.NonPublic | BindingFlags.Static);
			// Cleared first so GetLectionaries reads this folder instead of handing back what an
			// earlier test left; cleared again so no later test gets this folder, which is deleted
			// when the test ends.
			cache.SetValue(null, null);
			Lectionary lectionary = Lectionary.GetLectionaries(data, "tester", (HymnalCollection)null, ModuleOpenMode.Normal)[0];
			cache.SetValue(null, null);
			// Each day is "name|rule|type"; they are saved and read back.
			foreach (string day in days)
			{
				string[] parts = day.Split('|');
				Holiday holiday = new Holiday();
				holiday.name = parts[0];
				holiday.date = parts[1];
				holiday.type = (HolidayType)Enum.Parse(typeof(HolidayType), parts[2]);
				Assert.True(lectionary.Holidays.Add(holiday));
			}
			lectionary.Holidays.Save();
			lectionary.Close();
			return lectionary;
		}

		static string NewDataFolder()
		{
			// Ends in a separator, because callers append folder and file names to it directly.
			return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
		}

		[Fact]
		public void AChurchYearDatesTheFeastsAndSeasonsOfTwoYears()
		{
			string data = NewDataFolder();
			try
			{
				// An offset counts days from Easter (31 March 2024 - 46 = 14 February). "Sun>=" is
				// the first Sunday on or after a date. A day with no rule is an occasion and is
				// left out of every church year.
				Lectionary lectionary = OpenLectionary(data, "Ash Wednesday|Easter-46|Holiday", "Easter|Easter|Holiday", "Pentecost|Easter+49|Holiday",
					"Advent 1|Advent|Holiday", "Christmas|12/25|Festival", "Baptism|Sun>=1/7|Holiday", "Epiphany 7|Sun>=1/7+42 <Easter-49|Holiday", "Wedding||Occasion");
				Func<int, string[]> dates = year =>
				{
					ChurchYear churchYear = lectionary.Holidays.GetChurchYear(year);
					return churchYear.Select(day => churchYear.FindDate(day.dayOfYear).ToString("yyyy-MM-dd ") + day.name).ToArray();
				};
				// Each year runs from the December before to the January after; Epiphany 7 only where
				// it falls before the Sunday before Ash Wednesday.
				Assert.Equal(new[] { "2023-12-03 Advent 1", "2023-12-25 Christmas", "2024-01-07 Baptism", "2024-02-14 Ash Wednesday", "2024-03-31 Easter",
					"2024-05-19 Pentecost", "2024-12-01 Advent 1", "2024-12-25 Christmas", "2025-01-12 Baptism" }, dates(2024));
				// Epiphany 7 is the Baptism Sunday plus 42 days, kept only before Easter-49. In
				// 2025, 12 January + 42 = 23 February, which is before 2 March. In 2024, 7 January
				// + 42 = 18 February, which is not before 11 February, so that year has none.
				Assert.Equal(new[] { "2024-12-01 Advent 1", "2024-12-25 Christmas", "2025-01-12 Baptism", "2025-02-23 Epiphany 7", "2025-03-05 Ash Wednesday",
					"2025-04-20 Easter", "2025-06-08 Pentecost", "2025-11-30 Advent 1", "2025-12-25 Christmas", "2026-01-11 Baptism" }, dates(2025));
				Assert.Equal("Wedding", Assert.Single(lectionary.Holidays.GetOccasions()).name);
				// An unknown id gives the shared Holiday.Empty, not null.
				Assert.Same(Holiday.Empty, lectionary.Holidays.Find(Guid.NewGuid()));
				lectionary.Close();
			}
			finally
			{
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void TheCalendarShowsAMonthsDaysWithTheirSundays()
		{
			string data = NewDataFolder();
			try
			{
				// In January 2025 "Sun>=1/2 <1/6" falls on Sunday 5 January, which is before the
				// 6th, so Christmas 2 is kept.
				Lectionary lectionary = OpenLectionary(data, "Christmas 1|Sun>=12/26|Holiday", "New Year's Day|1/1|Secular", "Christmas 2|Sun>=1/2 <1/6|Holiday",
					"Epiphany|1/6|Festival", "Baptism of Our Lord|Sun>=1/7|Holiday", "Epiphany 2|Sun>=1/7+7|Holiday");
				using (LANROTORCalendar calendar = new LANROTORCalendar())
				{
					calendar.Initialize(lectionary, null);
					calendar.SetMonth(2025, 1, new Collection<Service>());
					// The month grid has 42 cells, six weeks. A day is looked up by its number
					// among the drawn cells.
					Func<int, LANROTORCalendarDay> day = date => Enumerable.Range(0, 42).Select(calendar.GetDay).First(d => d.isDrawn && d.Date == date);
					Func<HolidayInstanceCollection, string[]> names = days => days.Select(d => d.name).ToArray();

					// New Year's Day is secular; the Sunday before the month (29 December) is its last Sunday.
					Assert.Equal(new[] { "New Year's Day" }, names(day(1).SecularHolidays));
					Assert.Empty(day(1).HolidayInstances);
					// 1 January 2025 is a Wednesday, between Sunday 29 December and Sunday 5
					// January.
					Assert.Equal(new[] { "Christmas 1", "Christmas 2" }, new[] { day(1).lastSunday.name, day(1).nextSunday.name });
					Assert.Equal(new[] { "Epiphany" }, names(day(6).HolidayInstances));
					Assert.Equal(new[] { "Christmas 2", "Baptism of Our Lord" }, new[] { day(6).lastSunday.name, day(6).nextSunday.name });
					Assert.Equal(new[] { "Baptism of Our Lord" }, names(day(12).HolidayInstances));
					// The month's list holds its secular day too, in date order. Christmas 1,
					// which falls in December, is not in it.
					Assert.Equal(new[] { "New Year's Day", "Christmas 2", "Epiphany", "Baptism of Our Lord", "Epiphany 2" }, names(calendar.ChurchYear.GetHolidaysInMonth(1)));

					// The days of the church in the week after a day are offered to be observed on it.
					HolidayInstanceCollection festivals = calendar.GetFestivalsInRange(day(1), 6);
					// Over the six days from 1 January come Christmas 2 on the 5th and Epiphany on
					// the 6th. New Year's Day, being secular, is not offered.
					Assert.Equal(new[] { "Christmas 2", "Epiphany" }, names(festivals));
					Assert.True(festivals.All(f => f.observed));
				}
				lectionary.Close();
			}
			finally
			{
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void ReferencesReadAsVersesOfTheBible()
		{
			Assert.Equal("1 Corinthians 13:1-3, 13", new Pericope("1 Cor. 13:1-3, 13").WellFormatedPassage);
			Assert.Equal("Genesis 1:1-2:3; 3", new Pericope("gen 1:1-2:3; 3").WellFormatedPassage);
			Assert.Equal("Jude 3-4", new Pericope("Jude 3-4").WellFormatedPassage);
			Pericope psalm = new Pericope("Psalms 23");
			// A range is book × 1,000,000 + chapter × 1,000 + verse, as in the verse ids below
			// (43003016 is John 3:16). A whole chapter runs from verse 0 to 999.
			Assert.Equal(new[] { "Psalm 23", "19", "19023000-19023999" }, new[] { psalm.WellFormatedPassage, psalm.Book.ToString(), psalm.RangeList[0].low + "-" + psalm.RangeList[0].high });
			Assert.False(new Pericope("so loved the world").IsValid);
			IntRangeCollection numbers = IntRangeCollection.Parse("7, 1-3, x, 4");
			numbers.Sort();
			numbers.Join();
			// The "x", not a number, is skipped. 1-3 and 4 join, and a single 7 becomes 7-7.
			Assert.Equal(new[] { "1-4", "7-7" }, numbers.Select(r => r.low + "-" + r.high));
			Assert.False(numbers.Contains(5));

			string data = NewDataFolder();
			Directory.CreateDirectory(data);
			try
			{
				DataTable verses = new DataTable("verse");
				verses.Columns.Add("unit_id", typeof(int));
				verses.Columns.Add("modified_content", typeof(string));
				// The verses on either side of the reading (3:15 and 4:1) must stay out of its
				// text.
				verses.Rows.Add(43003015, "<SUP>15</SUP>That whosoever believeth in him should not perish,");
				verses.Rows.Add(43003016, "<SUP>16</SUP>For God so loved the world,");
				verses.Rows.Add(43003017, "<SUP>17</SUP>For God sent not his Son into the world to condemn the world;");
				verses.Rows.Add(43004001, "<SUP>1</SUP>When therefore the Lord knew");
				DataSet bible = new DataSet("bible");
				bible.Tables.Add(verses);
				bible.WriteXml(data + "esv.xml", XmlWriteMode.WriteSchema);

				Bible esv = new Bible(data);
				Pericope reading = new Pericope("John 3:16b-17");
				string text = esv.GetTextOfPassage(reading);
				// "16b" still takes all of verse 16. Each verse is led by a space, and the passage
				// ends with an empty paragraph.
				Assert.Equal(" <SUP>16</SUP>For God so loved the world, <SUP>17</SUP>For God sent not his Son into the world to condemn the world;<P>&nbsp;</P>", text);
				Bible.ShowVerseNumbers = false;
				Assert.Equal(" For God so loved the world, For God sent not his Son into the world to condemn the world;<P>&nbsp;</P>", Bible.ApplyPreferences(text));
				Assert.Equal("Fish & chips", Bible.ApplyPreferences("Fish & chips"));
				// This runs on a task with a five-second wait, so a hang fails the test instead of
				// stalling it. Lower-case tags are removed too.
				System.Threading.Tasks.Task<string> lowerCase = System.Threading.Tasks.Task.Run(() => Bible.ApplyPreferences("Amen <sup>2</sup>Amen"));
				Assert.True(lowerCase.Wait(5000));
				Assert.Equal("Amen Amen", lowerCase.Result);
				Bible.ShowVerseNumbers = true;

				// A search finds verses; the propers and hymns whose references hold one of them match.
				PericopeCollection found = esv.SearchForReferencesWithText("loved", true, null);
				Assert.Equal("John 3:16", Assert.Single(found).WellFormatedPassage);
				Pericope match;
				// The reference that doesn't parse is passed over. John 3:1-21 holds 3:16, so the
				// match is the found verse itself.
				found.CompareAgainst(new PericopeCollection(new[] { "Psalm 23", "nonsense", "John 3:1-21" }), out match);
				Assert.Same(found[0], match);
				found.CompareAgainst(new PericopeCollection(new[] { "John 4" }), out match);
				// John 4 holds none of the found verses.
				Assert.Null(match);
			}
			finally
			{
				Directory.Delete(data, true);
			}
		}
	}
}
