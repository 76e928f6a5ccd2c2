using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LANROTOR;
using LANROTOR.Recordsets;
using LANROTOR.UsageServices;
using RENVATRA;
using RENVATRA.Dialogs;
using RENVATRA.Dialogs.Html;
using Xunit;
using static Tests.UpdaterDataFolder;

namespace Tests
{
	// The Search task (Tools > Find ...) on the seeded hymnal, lectionary and Bible, unactivated.
	[Collection("Windows")]
	public class SearchTests
	{
		// The program started on a data folder as start.sh makes it, with a location.
		internal static TheApp Start(UpdaterDataFolder data)
		{
			// The hymnal, lectionary and Bible are in the data folder before the program starts.
			foreach (string file in new[] { "Hymnals/Sample.mdb", "Lectionaries/One-Year.mdb", "esv.xml" })
				File.Copy(Template(file), data.Path + file);
			File.WriteAllText(data.Path + "Lutheran Service Builder.ini", "[General]\nAutoUpdates=False\n");
			// ShellTests.Start runs first so a location exists before TheApp itself starts.
			ShellTests.AddLocation(ShellTests.Start());
			return ShellTests.StartTheApp();
		}

		internal static T Task<T>(LANROTOR.Tasks.TaskSet tasks)
		{
			// Single throws when the task set holds none, or more than one, of T.
			return tasks.Cast<LANROTOR.Tasks.Task>().OfType<T>().Single();
		}

		internal static T Find<T>(Control parent, string name) where T : Control
		{
			// All descendants are searched; [0] throws when no control has the name.
			return (T)parent.Controls.Find(name, true)[0];
		}

		internal static T Field<T>(object owner, string name)
		{
			// GetField with these flags finds private fields declared on the runtime type itself,
			// not on its base classes; a missing field gives a NullReferenceException.
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		// Runs start and waits for the tree's nodes (made by a worker) to change.
		internal static void Searched(ResultTree tree, MethodInvoker start)
		{
			// The worker's result replaces the Nodes collection, so a change of reference marks
			// the search done. DoEvents lets it reach the UI thread, for up to about 5 seconds.
			INodeCollection before = tree.Nodes;
			start();
			for (int i = 0; i < 1000 && tree.Nodes == before; i++) { Application.DoEvents(); Thread.Sleep(5); }
			Assert.NotSame(before, tree.Nodes);
		}

		// The texts of the results (the nodes without children).
		internal static string[] Results(INodeCollection nodes)
		{
			List<string> texts = new List<string>();
			// Nodes is null before any search and is then read as empty.
			foreach (INode node in nodes ?? new CustomNodeCollection())
				if (node.Nodes.Count == 0) texts.Add(node.Text); else texts.AddRange(Results(node.Nodes));
			return texts.ToArray();
		}

		internal static void Click(LinkLabel link)
		{
			// LinkLabel has no PerformClick, so OnLinkClicked is invoked directly with the first
			// link, as a user's click would.
			typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
		}

		internal static INode Node(INodeCollection nodes, string text)
		{
			foreach (INode node in nodes)
				if (node.Text == text) return node;
				else if (Node(node.Nodes, text) != null) return Node(node.Nodes, text);
			return null;
		}

		[Fact]
		public void HymnsAreFoundByTheirWordsTitleNumberTopicTuneAndAuthorSortedAndShown()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			using (TheApp app = Start(data))
			{
				app.miFindHymn.PerformClick();
				SearchTask task = Task<SearchTask>(app.searchTaskSet);
				HymnSearchControls search = Field<HymnSearchControls>(task, "hymnSearch");
				HymnResultTree results = Field<HymnResultTree>(task, "listResults");
				Func<string, string, int, string[]> find = (field, text, type) =>
				{
					ComboBox combo = Find<Control>(search, field) as ComboBox;
					// A drop-down list takes only its own items, so it is set by exact text; other
					// fields get the text typed.
					if (combo != null && combo.DropDownStyle == ComboBoxStyle.DropDownList) combo.SelectedIndex = combo.FindStringExact(text);
					else Find<Control>(search, field).Text = text;
					Field<ComboBox>(search, "comboTextType").SelectedIndex = type;
					Searched(results, () => Find<Button>(search, "btnSearch").PerformClick());
					// The field is cleared after each search so the next call searches on its own
					// criterion only.
					if (combo != null && combo.DropDownStyle == ComboBoxStyle.DropDownList) combo.SelectedIndex = 0; else Find<Control>(search, field).Text = "";
					return Results(results.Nodes);
				};
				Assert.Equal(new[] { "O Come, O Come, Emmanuel", "We Gather at Your Word" }, find("textText", "ransom, gather", 0));
				Assert.Equal(new[] { "Holy, Holy, Holy", "We Gather at Your Word" }, find("textText", "morning", 0));
				Assert.Equal(new[] { "We Gather at Your Word" }, find("textText", "As morning gathers", 1));
				Assert.Empty(find("textText", "zebra", 0));
				Assert.True(Find<Control>(results, "labelNoResults").Visible);
				Assert.Equal(new[] { "We Gather at Your Word" }, find("textText", "word", 2));
				Assert.Equal(new[] { "We Gather at Your Word" }, find("textText", "gather and word", 2));
				Assert.Equal(new[] { "Holy, Holy, Holy", "Now Thank We All Our God" }, find("textNumber", "2-3", 0));
				Assert.Equal(new[] { "Holy, Holy, Holy" }, find("comboTopics", "Trinity", 0));
				Assert.Equal(new[] { "Now Thank We All Our God" }, find("comboTune", "NUN DANKET", 0));
				Assert.Equal(new[] { "Holy, Holy, Holy" }, find("textAuthor", "Heber", 0));
				// No criterion: every hymn.
				Assert.Equal(new[] { "Holy, Holy, Holy", "Now Thank We All Our God", "O Come, O Come, Emmanuel", "We Gather at Your Word" }, find("textText", "", 0));
				// Changing the sort mode reruns the search, so it is awaited like one.
				Searched(results, () => Field<SortOptions>(task, "hymnSortOptions").SortMode = SortMode.Numerical);
				Assert.Equal(new[] { "O Come, O Come, Emmanuel", "Holy, Holy, Holy", "Now Thank We All Our God", "We Gather at Your Word" }, Results(results.Nodes));

				results.SelectedNode = Node(results.Nodes, "Holy, Holy, Holy");
				Assert.Contains("merciful and mighty", Find<HtmlDocumentView>(task, "htmlBox").Html);
				app.Close();
			}
		}

		// Licence gate 7: no print or copy without the liturgy licence; behind the gate each copy asks for
		// the permissions a hymn needs (none for a public-domain text) and is queued for the usage report;
		// a copyrighted text refused its permission is not copied, and its view blocks copying.
		[Fact]
		public void AHymnIsCopiedOnlyBehindTheGateAndWithItsPermissions()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			using (TheApp app = Start(data))
			{
				app.miFindHymn.PerformClick();
				SearchTask task = Task<SearchTask>(app.searchTaskSet);
				HymnResultTree results = Field<HymnResultTree>(task, "listResults");
				HymnDetailView view = Field<HymnDetailView>(task, "hymnView");
				Searched(results, () => Find<Button>(Field<Control>(task, "hymnSearch"), "btnSearch").PerformClick());
				Func<string, string> copy = name =>
				{
					results.SelectedNode = Node(results.Nodes, name);
					// The clipboard is set first so an unchanged clipboard shows a refused copy.
					Clipboard.SetText("nothing");
					// The permission dialog is cancelled and any other message is answered OK, so
					// a hymn needing a permission is refused.
					ShellTests.Doing<GetSinglePermissionDialog>(d => Find<Button>(d, "btnCancel").PerformClick(), () =>
						Answering(DialogResult.OK, () => typeof(HymnDetailView).GetMethod("Copy", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { UsedTextMusic.Text })));
					return Clipboard.GetText();
				};
				Assert.False(Find<Panel>(view, "panelPrintText").Visible);
				Assert.Contains("merciful and mighty", copy("Holy, Holy, Holy"));
				ReportItem item = app.Preferences.ReportQueue.Unreported.Single();
				Assert.Equal(new object[] { "Holy, Holy, Holy", UsedFormat.Copy }, new object[] { item.Hymn.name, item.format });
				// A refused copy leaves both the clipboard and the queue as they were.
				Assert.Equal("nothing", copy("We Gather at Your Word"));
				Assert.Single(app.Preferences.ReportQueue.Unreported);
				Assert.True(Find<HtmlDocumentView>(view, "htmlBox").IsContentCopyrighted);
				// A hymn's notes outlast the view when its Notes tab was never opened.
				app.Preferences.Comments.SetHymnComments(item.Hymn, "<P>Ours</P>");
				results.SelectedNode = Node(results.Nodes, "Holy, Holy, Holy");
				// Disposing with the Notes tab never opened must not overwrite the comments set
				// just above.
				view.Dispose();
				Assert.Equal("<P>Ours</P>", app.Preferences.Comments.GetHymnComments(item.Hymn));
				app.Close();
			}
		}

		// The propers of one day (the search restricted to it), with the day's readings from the Bible;
		// copied to the clipboard.
		[Fact]
		public void ThePropersOfADayAreShownWithTheirReadingsAndCopied()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			using (TheApp app = Start(data))
			{
				app.miFindPropers.PerformClick();
				SearchTask task = Task<SearchTask>(app.searchTaskSet);
				HolidaySearchControls search = Field<HolidaySearchControls>(task, "holidaySearch");
				ResultTree results = Field<ResultTree>(task, "treePropers");
				Searched(results, () => Find<Button>(search, "btnSearch").PerformClick());
				// With no day chosen, every proper of the seeded lectionary is found.
				Assert.Equal(14, Results(results.Nodes).Length);
				ComboBox days = Find<ComboBox>(search, "comboDay");
				days.SelectedIndex = days.FindStringExact("Christmas Day");
				Searched(results, () => Find<Button>(search, "btnSearch").PerformClick());
				Assert.Equal(new[] { "The Nativity of Our Lord" }, Results(results.Nodes));
				results.SelectedNode = results.Nodes[0];
				string html = Field<HtmlBox2>(task, "htmlProper").Html;
				Assert.Contains("Collect of the Day", html);
				Assert.Contains("good tidings of great joy", html);
				// Answering returns the text of the message it answered.
				Assert.Contains("The text of \"The Nativity of Our Lord\" has been copied", Answering(DialogResult.OK, () => Field<Button>(task, "btnCopyText").PerformClick()));
				Assert.Contains("good tidings of great joy", Clipboard.GetText());
				app.Close();
			}
		}

		// Collects found by their words or topic, previewed with their title and printed (to the
		// cups-pdf printer, through the print preview's print button).
		[Fact]
		public void CollectsAreFoundByWordOrTopicAndPrinted()
		{
			// The cups-pdf printer writes its files to the PDF folder under the home folder.
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PDF");
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			using (TheApp app = Start(data))
			{
				app.miFindCollects.PerformClick();
				SearchTask task = Task<SearchTask>(app.searchTaskSet);
				CollectSearchControls search = Field<CollectSearchControls>(task, "collectSearch");
				ResultTree results = Field<ResultTree>(task, "treeCollectResults");
				Find<TextBox>(search, "textText").Text = "storms";
				Searched(results, () => Find<Button>(search, "btnSearch").PerformClick());
				Assert.Equal(new[] { "For Peace" }, Results(results.Nodes));
				Find<TextBox>(search, "textText").Text = "";
				Find<ComboBox>(search, "comboTopic").SelectedItem = "Advent";
				Searched(results, () => Find<Button>(search, "btnSearch").PerformClick());
				Assert.Equal(new[] { "For Advent" }, Results(results.Nodes));
				results.SelectedNode = results.Nodes[0];
				Assert.Contains("For Advent", Field<HtmlBox2>(task, "htmlPreviewCollect").Html);
				// One second back allows for coarse file times. Any PDF older than this print is
				// ignored.
				DateTime start = DateTime.Now.AddSeconds(-1);
				// The print button is the toolbar button tagged 0. ToolBar has no PerformClick, so
				// OnButtonClick is invoked.
				ShellTests.Doing<PrintPreviewDialog>(d => d.Controls.OfType<ToolBar>().Single().Buttons.Cast<ToolBarButton>().Where(b => 0.Equals(b.Tag)).ToList()
					.ForEach(b => typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(d.Controls.OfType<ToolBar>().Single(), new object[] { new ToolBarButtonClickEventArgs(b) })),
					() => Field<Button>(task, "btnPrintCollect").PerformClick());
				string printed = null;
				// The printer writes the file on its own, so it is polled for up to 300 × 100 ms =
				// 30 seconds.
				for (int i = 0; i < 300 && printed == null; i++, Thread.Sleep(100))
					printed = Directory.GetFiles(folder, "*.pdf").FirstOrDefault(file => File.GetLastWriteTime(file) >= start && HtmlEditorTests.PdfText(file).Contains("For Advent"));
				Assert.NotNull(printed);
				File.Delete(printed);
				app.Close();
			}
		}

		// The Bible searched for words (none for an empty field) or shown at a reference; a verse found
		// leads to the days whose propers read it; the task's section links.
		[Fact]
		public void TheBibleIsSearchedForWordsOrAReferenceAndLeadsToThePropers()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			using (TheApp app = Start(data))
			{
				app.miFindBible.PerformClick();
				SearchTask task = Task<SearchTask>(app.searchTaskSet);
				CustomTreeView2 verses = Field<CustomTreeView2>(task, "treeBibleVerses");
				HtmlBox2 text = Field<HtmlBox2>(task, "htmlBible");
				Action<string> search = words => { Field<TextBox>(task, "textSearchBible").Text = words; Field<Button>(task, "btnSearchBible").PerformClick(); };
				// An empty search finds nothing and sets the pericope count to "0".
				search("");
				Assert.Equal("0", Field<Label>(task, "labelPericopeCount").Text);
				// A reference shows the passage rather than searching for its words.
				search("Luke 2:10-14");
				Assert.Contains("Glory to God in the highest", text.Html);
				search("good tidings");
				Assert.Equal(new[] { "Luke 2:10" }, Results(verses.Nodes));
				verses.SelectedNode = verses.Nodes[0];
				Assert.Contains("Fear not", text.Html);
				ResultTree propers = Field<ResultTree>(task, "treePropers");
				Searched(propers, () => Click(Field<LinkLabel>(task, "linkBibleSearchPericope")));
				Assert.Equal(new[] { "The Nativity of Our Lord" }, Results(propers.Nodes));
				// The link of a section, clicked, becomes its heading; the focus leaves it.
				ToggleLink hymns = Field<ToggleLink>(task, "toggleLinkHymns");
				// The link takes the focus first, so the click is seen to move it away.
				Assert.True(hymns.Focus());
				Click(hymns);
				Assert.True(Find<TextBox>(Field<Control>(task, "hymnSearch"), "textText").Focus());
				Assert.False(hymns.Active);
				app.Close();
			}
		}
	}
}
