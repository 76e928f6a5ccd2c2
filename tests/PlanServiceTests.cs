/*
 * Drives the main window through the plan task set on a fresh data folder, one test per task.
 * Start copies the seed's hymnal, lectionary and Bible, turns off automatic updates, adds a
 * location and starts the app; PlanAdvent1 then makes the service each test works on. Moving the
 * taskbar to another index leaves the current task, which saves the service. Saved reads it back
 * through a new recordset, so the assertions see what was written. Non-public handlers are raised
 * through Call by reflection, and Until pumps the message loop while searches finish on a worker.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LANROTOR;
using LANROTOR.Recordsets;
using RENVATRA.Dialogs;
using RENVATRA.Dialogs.Html;
using Xunit;
using static Tests.UpdaterDataFolder;

namespace Tests
{
	// A service planned from the main window through the tasks of the plan task set (calendar,
	// order of service, content, copyrights, export), on a data folder with the seed's hymnal,
	// lectionary and Bible and one location.
	[Collection("Windows")]
	public class PlanServiceTests
	{
		/// <summary>
		/// Each test needs its own UpdaterDataFolder; the ini written here sets AutoUpdates to
		/// False, so no update check runs while the window is driven.
		/// </summary>
		static TheApp Start(UpdaterDataFolder data)
		{
			foreach (string file in new[] { "Hymnals/Sample.mdb", "Lectionaries/One-Year.mdb", "esv.xml" })
				File.Copy(Template(file), data.Path + file);
			File.WriteAllText(data.Path + "Lutheran Service Builder.ini", "[General]\nAutoUpdates=False\n");
			// A location is added by a first start of the shell, before the app under test is
			// started.
			ShellTests.AddLocation(ShellTests.Start());
			return ShellTests.StartTheApp();
		}

		// The service as saved, read by a new recordset of the user's database.
		static Service Saved(TheApp app, Service service)
		{
			// A separate recordset on the same module reads the rows anew instead of the objects
			// the window holds; Find gives null once the service is deleted.
			Services services = new Services(app.Preferences.Services.Module);
			services.Open();
			return services.Find(service.id);
		}

		static T Get<T>(Control parent, string name) where T : Control
		{
			// Searches all descendants by name and takes the first of type T; First throws when
			// there is none, failing the test.
			return parent.Controls.Find(name, true).OfType<T>().First();
		}

		static void Link(Control parent, string name)
		{
			LinkLabel link = Get<LinkLabel>(parent, name);
			// Raises the click of the label's first link as a mouse click would.
			Call(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0]));
		}

		// Waits for a search, which runs on a worker.
		static void Until(Func<bool> done)
		{
			// At most 500 rounds of 10 ms, about five seconds, each letting queued messages run.
			for (int i = 0; i < 500 && !done(); i++)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			// The check is repeated after the loop so that a timeout fails here.
			Assert.True(done());
		}

		static object Call(object target, string method, params object[] args)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				// DeclaredOnly, together with the walk up BaseType, also finds private handlers of
				// base classes, which GetMethod on the derived type alone would miss; the most
				// derived declaration is the one invoked.
				MethodInfo info = type.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (info != null)
					return info.Invoke(target, args);
			}
			throw new MissingMethodException(method);
		}

		// Advent 1 of the seed's church year (2024), made a service by a double click on its day.
		static Service PlanAdvent1(TheApp app)
		{
			app.miNewService.PerformClick();
			CalendarTask calendar = (CalendarTask)app.taskbar.CurrentTask;
			calendar.SetDate(new DateTime(2024, 12, 1));
			LANROTORCalendar days = calendar.lanrotorCalendar;
			// Of the calendar's 42 cells, the first drawn one whose day is 1 is taken.
			Rectangle bounds = days.GetBounds(Enumerable.Range(0, 42).First(i => days.GetDay(i).isDrawn && days.GetDay(i).Date == 1));
			// A double click 4 pixels inside that cell makes the service, which becomes
			// app.OpenService.
			Call(days, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, bounds.X + 4, bounds.Y + 4, 0));
			return app.OpenService;
		}

		[Fact]
		public void CalendarPlansAServiceOnAFeastSavesItOnLeavingAndDeletesIt()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			using (TheApp app = Start(data))
			{
				// The location's weekly time is 8:00 AM. Accepting the time dialog later adds 9:00
				// AM, and both are saved.
				app.Preferences.Locations[0].weeklyTimes = new[] { "8:00 AM" };
				Service service = PlanAdvent1(app);
				CalendarTask calendar = (CalendarTask)app.taskbar.CurrentTask;
				Assert.Equal(new object[] { new DateTime(2024, 12, 1), "Advent 1", "Service of the Word", 15 },
					new object[] { service.date, service.HolidayInstance.name, service.Liturgy.name, service.elements.Count });
				// The Sundays after it, which the lectionary has no day for, are offered as services of no day.
				Assert.Equal(new[] { 8, 15, 22, 29 }, Get<ServiceList>(calendar, "listServices").DefaultServices.Where(s => s.Holiday == Holiday.Empty).Select(s => s.date.Day));

				// Another feast offers its order of service: No keeps the outline, Yes replaces it.
				service.elements.RemoveAt(0);
				// Advent 1's entry in the holiday list, kept so the service can be switched back
				// to it.
				object advent1 = calendar.comboHolidays.Items[1].Tag;
				HolidayInstance harvest = service.Location.Lectionary.Holidays.GetOccasions().Single();
				// The question names the service's current liturgy. Answering No changes only the
				// day.
				Assert.Contains("\"Service of the Word\"", Answering(DialogResult.No, () => calendar.comboHolidays.SelectedObject = harvest));
				// The outline is kept: 15 elements less the one removed gives 14.
				Assert.Equal(new object[] { "Harvest Thanksgiving", 14 }, new object[] { service.HolidayInstance.name, service.elements.Count });
				// The occasion is shown again when the service is selected again after another one.
				ServiceList list = Get<ServiceList>(calendar, "listServices");
				// Selecting another Sunday and then this service again must reload its occasion
				// into the combo box.
				list.SelectedService = list.DefaultServices.First(s => s.date.Day == 8);
				list.SelectedService = service;
				Assert.Equal(new object[] { service, harvest }, new[] { app.OpenService, calendar.comboHolidays.SelectedObject });
				// Yes replaces the outline with Advent 1's order, so the removed element comes
				// back and the count is 15 again.
				Answering(DialogResult.Yes, () => calendar.comboHolidays.SelectedObject = advent1);
				Assert.Equal(new object[] { "Advent 1", 15 }, new object[] { service.HolidayInstance.name, service.elements.Count });

				calendar.textName.Text = "Advent Sunday";
				ShellTests.Doing<ServiceTimeDialog>(d => ShellTests.Click(d, "btnOK"), () => Get<Button>(calendar, "btnAddTime").PerformClick());
				// Leaving the calendar for the structure task saves the name, day and times.
				app.taskbar.SetTargetIndex(2);
				Assert.IsType<StructureTask>(app.taskbar.CurrentTask);
				Service saved = Saved(app, service);
				Assert.Equal(new object[] { "Advent Sunday", "Advent 1", "8:00 AM,9:00 AM", 15 }, new object[] { saved.name, saved.HolidayInstance.name, string.Join(",", saved.times), saved.elements.Count });

				app.taskbar.SetTargetIndex(1);
				// Deleting asks with the service's name. After Yes, no service is open and the
				// saved row is gone.
				Assert.Contains("\"Advent Sunday\"", Answering(DialogResult.Yes, () => Get<Button>(calendar, "btnDeleteService").PerformClick()));
				Assert.Null(app.OpenService);
				Assert.Null(Saved(app, service));
				app.Close();
			}
		}

		[Fact]
		public void StructureReordersTheServiceUndoesAndRedoesSavesAsALiturgyAndOnLeaving()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			using (TheApp app = Start(data))
			{
				Service service = PlanAdvent1(app);
				app.taskbar.SetTargetIndex(2);
				StructureTask structure = (StructureTask)app.taskbar.CurrentTask;
				ServiceOutline outline = Get<ServiceOutline>(structure, "serviceOutline");
				Func<string> order = () => string.Join(",", outline.ServiceElements.Cast<ServiceElement>().Select(e => e.Name));
				Liturgy evening = app.Preferences.Hymnals.FindName("Sample Hymnal").Liturgies.ToArray(false).Single(l => l.name == "Evening Prayer");
				// Choosing Evening Prayer asks for confirmation and replaces the outline with its
				// 8 elements.
				ShellTests.Doing<MessageBoxWithCheckBox>(d => ShellTests.Click(d, "btnOK"), () => Get<LiturgyTree>(structure, "treeLiturgies").SelectedLiturgy = evening);
				Assert.Equal(8, outline.ServiceElements.Count);

				// A prayer inserted after the first element and named, the next one deleted: undone one step at a time, and redone.
				string[] parts = order().Split(',');
				// Builds the expected order: the first element, the prayer under its name, then
				// the original elements from index skip on. With elements P0 to P7, with("Litany",
				// 2) is P0,Litany,P2,...,P7.
				Func<string, int, string> with = (prayer, skip) => parts[0] + "," + prayer + "," + string.Join(",", parts.Skip(skip));
				// The Prayer role element goes in after the first element, at index 1.
				ServiceElement litany = (ServiceElement)outline.InsertRole(app.Preferences.Roles.ToArray(false).Single(r => r.name == "Prayer"), outline.ServiceElements[0]);
				litany.Name = "Litany";
				// Index 2 now holds the original second element, which the delete removes.
				outline.SelectedElement = outline.ServiceElements[2];
				ShellTests.Doing<MessageBoxWithCheckBox>(d => ShellTests.Click(d, "btnOK"), () => Get<Button>(structure, "btnDeleteElement").PerformClick());
				string edited = order();
				Assert.Equal(with("Litany", 2), edited);
				// The first undo brings back the deleted element and the second undoes the
				// renaming; the insertion itself stays.
				Get<Button>(structure, "btnUndo").PerformClick();
				Assert.Equal(with("Litany", 1), order());
				Get<Button>(structure, "btnUndo").PerformClick();
				Assert.Equal(with("Prayer", 1), order());
				Get<Button>(structure, "btnRedo").PerformClick();
				Get<Button>(structure, "btnRedo").PerformClick();
				Assert.Equal(edited, order());

				outline.SelectedElement = outline.ServiceElements[0];
				Get<RadioButton>(structure, "radioCustomSubcaption").Checked = true;
				Get<TextBox>(structure, "textCustomSubcaption").Text = "For the church";
				// Save As asks for a name in NameMeDialog, and Vespers becomes a liturgy of the
				// user hymnal.
				ShellTests.Doing<NameMeDialog>(d => { Get<TextBox>(d, "textName").Text = "Vespers"; ShellTests.Click(d, "btnOK"); }, () => Get<Button>(structure, "btnServiceSaveAs").PerformClick());
				app.taskbar.SetTargetIndex(3);
				Service saved = Saved(app, service);
				Assert.Equal(new object[] { "Vespers", edited, SubcaptionType.Custom, "For the church" },
					new object[] { saved.Liturgy.name, string.Join(",", saved.elements.Cast<ServiceElement>().Select(e => e.Name)), saved.elements[0].SubcaptionType, saved.elements[0].CustomSubcaption });
				// The user hymnal holds just this liturgy, in the edited order.
				Assert.Equal(edited, string.Join(",", app.Preferences.Hymnals.User.Liturgies.ToArray(false).Single().elements.Cast<LiturgyElement>().Select(e => e.Name)));
				app.Close();
			}
		}

		[Fact]
		public void ContentFillsAReadingACollectAndOwnTextAndPlaysTheTune()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			using (TheApp app = Start(data))
			{
				Service service = PlanAdvent1(app);
				ServiceElement invocation = service.elements[1], collect = service.elements[4], gospel = service.elements[8];
				string tune = data.Path + "tune.mid";
				// A small file is written for the tune, and the invocation's element points at it.
				File.WriteAllBytes(tune, new byte[] { 0x4d, 0x54, 0x68, 0x64 });
				((ElementPackage)invocation.Package).Element.Midi = tune;
				app.taskbar.SetTargetIndex(3);
				ContentTask content = (ContentTask)app.taskbar.CurrentTask;
				ServiceOutline outline = Get<ServiceOutline>(content, "serviceOutline");

				// The static text, and its tune through the sound device (which ends it at once).
				outline.SelectedElement = invocation;
				Assert.Contains("In the name of the Father", Get<HtmlPreview>(content, "htmlPreviewStatic").HtmlText);
				MIDIPlayer player = Get<MIDIPlayer>(content, "midiPlayer");
				// Play is raised by reflection. The button reads Stop while playing and Play again
				// once the tune ends.
				Call(Get<Control>(player, "btnPlay"), "OnClick", EventArgs.Empty);
				Assert.Equal("Stop", Get<Control>(player, "btnPlay").Text);
				Until(() => Get<Control>(player, "btnPlay").Text == "Play");

				// The lectionary's reading from the Bible's text, then another pericope without verse numbers.
				outline.SelectedElement = gospel;
				HtmlPreview reading = Get<HtmlPreview>(content, "htmlPreviewReading");
				// The reading comes from the Bible file, with verse numbers as superscripts.
				Assert.Contains("<SUP>9</SUP>And the multitudes", reading.HtmlText);
				// A new reference renames the package and refetches the text; unchecking verse
				// numbers then drops the superscripts.
				Get<TextBox>(content, "textReference").Text = "Luke 2:10-11";
				Get<CheckBox>(content, "checkScriptureVerseNumbers").Checked = false;
				Assert.Equal("Luke 2:10-11", gospel.Package.Name);
				Assert.Contains("Fear not", reading.HtmlText);
				Assert.DoesNotContain("<SUP>", reading.HtmlText);

				// The suggested collect, then one searched for.
				outline.SelectedElement = collect;
				Assert.Equal("First Sunday in Advent", Get<CollectResultTree>(content, "treeCollectResults").Nodes[0].Text);
				Link(content, "linkCollectsAlternate");
				Get<TextBox>(content, "textText").Text = "peace";
				Get<Button>(content, "btnSearch").PerformClick();
				CollectResultTree collects = Get<CollectResultTree>(content, "treeCollectResults");
				Until(() => collects.Nodes.Count > 0);
				// Results may come in groups: a group's first collect is chosen, or the node
				// itself where it has none.
				collects.SelectedNode = collects.Nodes[0].Nodes.Count > 0 ? collects.Nodes[0].Nodes[0] : collects.Nodes[0];
				Link(content, "linkLabelSelectCollect");
				Assert.Equal("For Peace", collect.Package.Name);
				// With no element, the tab is turned off.
				LANROTOR.Tasks.ContentTask.CollectTab tab = Get<LANROTOR.Tasks.ContentTask.CollectTab>(content, "CollectTab");
				tab.ShowCollectTab(null);
				Assert.False(tab.Enabled);

				// Own words for the invocation, written in the element editor.
				outline.SelectedElement = invocation;
				// Writing one's own text opens the HTML editor, whose document is used only once
				// it reports complete and has a body.
				Link(content, "linkWriteMyOwn");
				HtmlEditor editor = Get<HtmlDocumentView>(Get<HtmlContentEditor>(content, "htmlEditor"), "htmlBox").Editor;
				Until(() => editor.ReadyState == "complete" && editor.body != null);
				editor.body.createTextRange().pasteHTML("<P>We begin in the name of the Lord.</P>");
				// Leaving for the export task saves the service with the pasted text.
				app.taskbar.SetTargetIndex(4);

				Service saved = Saved(app, service);
				Assert.Equal(new[] { "Luke 2:10-11", "For Peace" }, new[] { saved.elements[8].Package.Name, saved.elements[4].Package.Name });
				Assert.False(saved.elements[8].ShowVerseNumbers);
				Element mine = ((ElementPackage)saved.elements[1].Package).Element;
				// The own text is saved as an element of the user's module.
				Assert.Equal(new object[] { true, "<P>We begin in the name of the Lord.</P>" }, new object[] { mine.Module.IsUser, mine.GetText() });
				app.Close();
			}
		}

		// The seeded orders of service offer their fixed texts as suggestions: one chosen, or the element of another liturgy taken.
		[Fact]
		public void StaticTabOffersTheSeededTextsAndTheElementOfAnotherLiturgy()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			using (TheApp app = Start(data))
			{
				Service service = PlanAdvent1(app);
				ServiceElement invocation = service.elements[1], benediction = service.elements[13];
				app.taskbar.SetTargetIndex(3);
				ContentTask content = (ContentTask)app.taskbar.CurrentTask;
				ServiceOutline outline = Get<ServiceOutline>(content, "serviceOutline");
				outline.SelectedElement = benediction;
				HtmlPreview preview = Get<HtmlPreview>(content, "htmlPreviewStatic");
				RadioButton[] texts = Get<Control>(content, "groupStaticOptions").Controls.OfType<RadioButton>().ToArray();
				// The seeded liturgies offer two benediction texts as radio buttons, and checking
				// the second shows its text.
				Assert.Equal(new[] { "Benediction", "Apostolic Benediction" }, texts.Select(r => r.Text));
				texts[1].Checked = true;
				Assert.Contains("The grace of the Lord Jesus Christ", preview.HtmlText);

				outline.SelectedElement = invocation;
				ShellTests.Doing<ReplaceStaticElementDialog>(d =>
				{
					// The results are walked by their Next links to Evening Prayer's dismissal,
					// which is selected before OK.
					RENVATRA.INode node = Get<CustomTreeView2>(d, "treeResults").Nodes[0];
					while (node.Text != "Evening Prayer (Dismissal)")
						node = node.Next;
					node.TreeView.SelectedNode = node;
					ShellTests.Click(d, "btnOK");
				}, () => Link(content, "linkOtherLiturgies"));
				Assert.Contains("Go in peace and serve the Lord.", preview.HtmlText);
				app.taskbar.SetTargetIndex(4);
				Service saved = Saved(app, service);
				Assert.Equal(new[] { "Dismissal", "Apostolic Benediction" }, new[] { saved.elements[1].Package.Name, saved.elements[13].Package.Name });
				app.Close();
			}
		}

		[Fact]
		public void HymnTabOffersTheDaysHymnsSearchesAndWarnsOfADuplicateHymnOrTune()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			using (TheApp app = Start(data))
			{
				Service service = PlanAdvent1(app);
				ServiceElement opening = service.elements[0], ofTheDay = service.elements[9], closing = service.elements[14];
				app.taskbar.SetTargetIndex(3);
				ContentTask content = (ContentTask)app.taskbar.CurrentTask;
				ServiceOutline outline = Get<ServiceOutline>(content, "serviceOutline");
				HymnResultTree results = null;
				// Selects the element and waits until the results have a group holding a hymn. It
				// then picks that first hymn, clicks the given link, and returns the hymn the
				// element holds afterwards, or null.
				Func<ServiceElement, string, Hymn> choose = (element, link) =>
				{
					outline.SelectedElement = element;
					results = Get<HymnResultTree>(content, "listResults");
					Until(() => results.Nodes.Count > 0 && results.Nodes[0].Nodes.Count > 0);
					results.SelectedNode = results.Nodes[0].Nodes[0];
					Link(content, link);
					return element.Package is HymnPackage ? ((HymnPackage)element.Package).Hymn : null;
				};
				Assert.Equal("O Come, O Come, Emmanuel", choose(opening, "linkSelectHymn").name);
				// The day's own hymns come first, under Hymn of the Day.
				Assert.Equal("Hymn of the Day", results.Nodes[0].Text);

				// The same hymn again: refused on Cancel, kept on OK.
				string asked = null;
				// The same hymn for another element asks first, and Cancel leaves that element
				// empty.
				ShellTests.Doing<MessageBoxWithCheckBox>(d => { asked = Get<Label>(d, "labelText").Text; ShellTests.Click(d, "btnCancel"); }, () => choose(ofTheDay, "linkSelectHymn"));
				Assert.Equal("This hymn \"O Come, O Come, Emmanuel\" has already been used in this service.", asked);
				Assert.Null(ofTheDay.Package);
				ShellTests.Doing<MessageBoxWithCheckBox>(d => ShellTests.Click(d, "btnOK"), () => choose(ofTheDay, "linkSelectHymn"));
				Assert.Same(opening.Package.GetType(), ofTheDay.Package.GetType());

				// A search; a hymn set to the tune of one used asks too.
				bool found = false;
				// The handler sets found each time a search ends. Selecting the closing hymn
				// starts the day's suggestions, which are waited for before the text search.
				results.SearchFinished += delegate { found = true; };
				outline.SelectedElement = closing;
				Until(() => found);
				Link(content, "linkHymnsAlternate");
				Get<TextBox>(content, "textText").Text = "thank";
				found = false;
				Get<Button>(content, "btnSearch").PerformClick();
				Until(() => found);
				Hymn thanks = ((Result)results.Nodes[0].Nodes[0]).HymnPackage.Hymn;
				Assert.Equal("Now Thank We All Our God", thanks.name);
				// Giving this hymn the opening hymn's tune makes the tune warning appear.
				thanks.tuneID = ((HymnPackage)opening.Package).Hymn.tuneID;
				results.SelectedNode = results.Nodes[0].Nodes[0];
				ShellTests.Doing<MessageBoxWithCheckBox>(d => { asked = Get<Label>(d, "labelText").Text; ShellTests.Click(d, "btnOK"); }, () => Link(content, "linkSelectHymn"));
				Assert.StartsWith("The tune \"VENI EMMANUEL\" has already been used", asked);
				Assert.Same(thanks, ((HymnPackage)closing.Package).Hymn);

				// Its stanzas and what of it is shown.
				HymnDetailView view = Get<HymnDetailView>(content, "hymnView");
				// Unchecking index 1, the second stanza, leaves stanzas 1 and 3, which the
				// subcaption shows as sts. 1, 3.
				ShellTests.Doing<SelectStanzasDialog>(d => { Get<CheckedListBox>(d, "listStanzas").SetItemChecked(1, false); ShellTests.Click(d, "btnOK"); },
					() => Call(Get<Control>(view, "btnStanzas"), "OnClick", EventArgs.Empty));
				Call(Get<RadioButton>(view, "radioText"), "OnClick", EventArgs.Empty);
				app.taskbar.SetTargetIndex(4);
				ServiceElement saved = Saved(app, service).elements[14];
				Assert.Equal(new object[] { "Now Thank We All Our God", TextMusic.TextOnly, "SH 3 sts. 1, 3" },
					new object[] { saved.Package.Name, saved.TextMusic, saved.ContentSubcaption });
				app.Close();
			}
		}

		// The Copyrights task is behind the licence gate: it is made here as the program makes it
		// for a licensed user, and appended to the plan task set.
		[Fact]
		public void CopyrightsAskForTheChosenOptionsPermissionsAndThenEnableTheExport()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			using (TheApp app = Start(data))
			{
				Service service = PlanAdvent1(app);
				Hymn[] hymns = app.Preferences.Hymnals.FindName("Sample Hymnal").Hymns.ToArray(false);
				Role role = app.Preferences.Roles.ToArray(false).Single(r => r.name == "Hymn");
				// The Word { Options { O Come, O Come, Emmanuel; We Gather at Your Word (under copyright, chosen) } }
				ServiceElement heading = ServiceElement.FromRole(Role.Heading), options = ServiceElement.FromRole(Role.Options);
				heading.Elements.Add(options);
				options.Elements.Add(ServiceElement.FromRole(role), ServiceElement.FromRole(role));
				options.Elements[0].Package = new HymnPackage(hymns[0]);
				ServiceElement gather = options.Elements[1];
				gather.Package = new HymnPackage(hymns[3]);
				gather.IsOptionSelected = true;
				service.elements.Add(heading);

				CopyrightsTask copyrights = new CopyrightsTask(app);
				// Append returns the task's index, which is then made the target.
				app.taskbar.SetTargetIndex(app.taskbar.Append(copyrights));
				Assert.Same(copyrights, app.taskbar.CurrentTask);
				// Both the task's own validity and the export menu item must agree.
				Func<bool> valid = () => copyrights.IsValid && app.miExport.DropDownItems["miExportService"].Enabled;
				// The chosen hymn needs a permission, so the task starts invalid.
				Assert.False(valid());
				Get<ServiceOutline>(copyrights, "serviceOutline").SelectedElement = gather;
				CopyrightHolderPermissionView holder = Get<CopyrightHolderPermissionView>(copyrights, "CopyrightHolderPermissionView");
				Assert.Equal("Meadowlark Hymn Press", Get<GroupBox>(holder, "groupCopyrightHolder").Text);
				// An individual permission and a licence each make the task valid; no permission
				// does not.
				Get<RadioButton>(holder, "radioPermissionIndividual").Checked = true;
				Assert.True(valid());
				Get<RadioButton>(holder, "radioPermissionLicense").Checked = true;
				Assert.True(valid());
				Get<RadioButton>(holder, "radioPermissionNone").Checked = true;
				Assert.False(valid());
				// Only the chosen option of a group counts.
				options.Elements[0].IsOptionSelected = true;
				gather.IsOptionSelected = false;
				// The flags were set on the elements rather than through the view, so validity is
				// recomputed by a direct call; the chosen hymn now needs no permission.
				Call(copyrights, "UpdateValidity");
				Assert.True(valid());
				app.Close();
			}
		}

		[Fact]
		public void ExportHubSavesToAFileAndLeadsOnToTheBulletinAndPowerPointBehindTheirGate()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			using (TheApp app = Start(data))
			{
				PlanAdvent1(app);
				app.taskbar.SetTargetIndex(4);
				ExportTask export = (ExportTask)app.taskbar.CurrentTask;
				// Not activated: only the file.
				OfficeButton file = Get<Control>(export, "panelFill").Controls.OfType<OfficeButton>().Single();
				Assert.Equal("Export the service to a file", file.Text);
				string asked = null;
				// Each form other than the main window that opens is recorded by its title and
				// cancelled; the file button must open one.
				ShellTests.Doing<Form>(d => { if (d != app) { asked = d.Text; d.DialogResult = DialogResult.Cancel; } }, () => Call(file, "OnClick", EventArgs.Empty));
				Assert.NotNull(asked);

				// Each export handler moves the taskbar to its own task, so the hub is made
				// current again between them.
				Call(export, "ExportToBulletin", null, EventArgs.Empty);
				Assert.IsType<BulletinTask>(app.taskbar.CurrentTask);
				app.taskbar.SetTargetIndex(4);
				Call(export, "ExportToPowerPoint", null, EventArgs.Empty);
				Assert.IsType<PowerPointTask>(app.taskbar.CurrentTask);
				Assert.Equal(6, app.planServiceTaskSet.Count);
				app.Close();
			}
		}
	}
}
