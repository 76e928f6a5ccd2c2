using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LANROTOR;
using LANROTOR.Recordsets;
using LANROTOR.UsageServices;
using Xunit;

namespace Tests
{
	// Hymns, their stanzas and tunes in a hymnal made from the template, as the program keeps them;
	// the search of their texts through the stanza index.
	[Collection("Library")]
	public class HymnodyTests
	{
		readonly Library library;

		/// <summary>
		/// xUnit hands every test the one Library of the collection, so all the hymnals here live
		/// in its shared folder.
		/// </summary>
		public HymnodyTests(Library library)
		{
			this.library = library;
		}

		// A new hymnal in the hymnals of the tests' data folder (the hymnals are read once a run).
		Hymnal NewHymnal()
		{
			// A random name and a new id keep the hymnals made in one run apart in that folder.
			return library.hymnals.New(Path.GetRandomFileName(), Guid.NewGuid());
		}

		// Read again from the file.
		static void Reload(Hymnal hymnal)
		{
			hymnal.Tunes.Close();
			hymnal.Hymns.Close();
			hymnal.Stanzas.Close();
		}

		internal static Stanza Add(Hymn hymn, string number, string text)
		{
			Stanza stanza = hymn.Stanzas.Append();
			stanza.number = number;
			// GetHtml puts the text as it stands inside the content cell, so the paragraph tags
			// come back in the assertions.
			stanza.text = "<P>" + text + "</P>";
			return stanza;
		}

		static string[] Numbers(string html)
		{
			// Takes the text after each TAG cell up to the next tag, in the order rendered: "<TD
			// CLASS=TAG>Ref.</TD>" gives "Ref.".
			return Regex.Matches(html, "<TD CLASS=TAG>([^<]*)").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
		}

		[Fact]
		public void AHymnWithStanzasAndTuneIsSavedAndReadBackInStanzaOrder()
		{
			Hymnal hymnal = NewHymnal();
			Tune tune = hymnal.Tunes.Append();
			tune.name = "EIN FESTE BURG";
			tune.Save();
			Hymn hymn = hymnal.Hymns.Append();
			hymn.name = "A Mighty Fortress";
			hymn.number = "656";
			hymn.Tune = tune;
			hymn.key = KeySignature.D;
			hymn.topics = new[] { "Reformation", "Trust" };
			Stanza first = Add(hymn, "1", "A mighty fortress is our God");
			Add(hymn, "2", "No strength of ours can match his might");
			Add(hymn, "3", "Though hordes of devils fill the land");
			hymn.Save();
			// A stanza deleted, then one added: it comes after the others.
			hymn.Stanzas.Remove(first);
			// The removal is written by saving the removed stanza itself.
			first.Save();
			Add(hymn, "4", "God's Word forever shall abide");
			hymn.Save();
			Guid id = hymn.id;

			Reload(hymnal);
			hymn = hymnal.Hymns.Find(id);
			Assert.Equal(new object[] { "A Mighty Fortress", "656", KeySignature.D, "EIN FESTE BURG" }, new object[] { hymn.name, hymn.number, hymn.key, hymn.Tune.name });
			Assert.Equal(new[] { "Reformation", "Trust" }, hymn.topics);
			Assert.Equal(new[] { "2", "3", "4" }, hymn.Stanzas.Select(s => s.number));
			Assert.Equal(new[] { "2", "3", "4" }, Numbers(hymn.GetHtml(hymn.Stanzas.GetStandardCollection())));
			Assert.Contains("<TD CLASS=CONTENT><P>Though hordes of devils fill the land</P></TD>", hymn.GetHtml(null));
		}

		[Fact]
		public void TheStanzasAreFoundByTheWordsOfTheirTextsThroughTheIndex()
		{
			Hymnal hymnal = NewHymnal();
			Hymn hymn = hymnal.Hymns.Append();
			// The bold tags are not words: "Fortress" still finds this stanza, whatever its case.
			Stanza first = Add(hymn, "1", "A mighty <B>fortress</B> is our God");
			Stanza second = Add(hymn, "2", "And though this world, with devils filled");
			Hymn other = hymnal.Hymns.Append();
			Stanza third = Add(other, "1", "Mighty the flood that bears us on");
			// The index is made when it is first asked for (by the first stanza saved).
			hymn.Save();
			other.Save();
			// Changed after its first save: "devils" must leave the index and "fortress" must come
			// in.
			second.text = "<P>And though this world, with fortress walls</P>";
			second.Save();

			Reload(hymnal);
			StanzasIndex index = hymnal.Stanzas.Index;
			Func<string, IndexCombineMode, Guid[]> find = (words, mode) => index.GetGuids(Globals.GetIndexWords(words), mode).ToArray();
			Assert.Equal(new[] { first.id, second.id }, find("Fortress", IndexCombineMode.And));
			// Only whole words are found: "fort" finds nothing.
			Assert.Empty(find("fort", IndexCombineMode.And));
			Assert.Empty(find("devils", IndexCombineMode.Or));
			Assert.Equal(new[] { first.id }, find("mighty fortress", IndexCombineMode.And));
			// The words may be separated by a comma; Or gives each stanza that has either word.
			Assert.Equal(new[] { third.id, first.id }, find("flood, mighty", IndexCombineMode.Or));
			Assert.Empty(find("mighty zebra", IndexCombineMode.And));
		}

		[Fact]
		public void WhatIsUsedOfAHymnIsItsStanzasOfTheMaskWithTheirRefrainAndTheirCredits()
		{
			Hymnal hymnal = NewHymnal();
			Tune tune = hymnal.Tunes.Append();
			Author composer = new Author { Type = CreditType.Tune, Line = "Composer" };
			tune.authors = new AuthorCollection { composer };
			Hymn hymn = hymnal.Hymns.Append();
			hymn.Tune = tune;
			Stanza first = Add(hymn, "1", "Stanza one");
			Stanza refrain = Add(hymn, "Ref.", "Refrain");
			refrain.isRefrain = true;
			Stanza second = Add(hymn, "2", "Stanza two");
			Stanza third = Add(hymn, "3", "Stanza three");
			StanzaCollection mask = new StanzaCollection { third, refrain, first };
			// The mask's order is not used: stanzas come in the hymn's order, and stanza 2, which
			// is not in the mask, is left out.
			Assert.Equal(new[] { "1", "Ref.", "3" }, Numbers(hymn.GetHtml(mask)));
			// With true, the refrain also follows stanza 3.
			Assert.Equal(new[] { "1", "Ref.", "3", "Ref." }, Numbers(hymn.GetHtml(mask, true)));

			Author writer = new Author { Type = CreditType.Text, Line = "Writer" };
			Author translator = new Author { Type = CreditType.Text, Line = "Translator" };
			translator.Stanzas.Add(second);
			hymn.SetAuthors(new AuthorCollection { writer, translator });
			// The translator is credited only for stanza 2, which the mask leaves out; the
			// composer is a tune credit, so Text alone drops it.
			Assert.Equal(new[] { writer }, hymn.GetAuthors(mask, UsedTextMusic.Text, true).Cast<Author>());
			Assert.Equal(new[] { writer, composer }, hymn.GetAuthors(mask, UsedTextMusic.Melody, true).Cast<Author>());
			// A null mask takes every stanza, so the translator counts too.
			Assert.Equal(new[] { writer, translator, composer }, hymn.GetAuthors(null, UsedTextMusic.Setting, true).Cast<Author>());
		}
	}
}
