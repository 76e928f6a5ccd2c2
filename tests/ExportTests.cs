using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LANROTOR;
using LANROTOR.Recordsets;
using LANROTOR.UsageServices;
using Xunit;
using static Tests.ShellTests;
using static Tests.UpdaterDataFolder;

namespace Tests
{
	// A service planned on the seed's Advent 1 exported and imported, the user's own data exported and
	// imported, its bulletin and its slides, through the program's window (TheApp) as the start command starts it.
	[Collection("Windows")]
	public class ExportTests
	{
		// A data folder as start.sh makes it (the seed hymnal, lectionary and Bible), no updater, the locations named.
		static void Seed(UpdaterDataFolder data, params string[] locations)
		{
			foreach (string file in new[] { "Hymnals/Sample.mdb", "Lectionaries/One-Year.mdb", "esv.xml" })
				File.Copy(Template(file), data.Path + file);
			File.WriteAllText(data.Path + "Lutheran Service Builder.ini", "[General]\nAutoUpdates=False\n");
			Preferences preferences = Start();
			foreach (string name in locations)
			{
				Location location = preferences.Locations.Append();
				location.name = name;
				location.Lectionary = preferences.Lectionaries[0];
				location.attendanceBracket = 2;
				location.weeklyTimes = new[] { "9:00 AM" };
			}
			preferences.Save();
		}

		// Advent 1 planned as the Calendar and Content tasks plan it: the seed's Service of the Word (with the day's
		// collect and readings), the opening hymn and the hymn of the day (under copyright) chosen; opened.
		static Service Plan(TheApp app)
		{
			Preferences preferences = app.Preferences;
			Hymnal sample = preferences.Hymnals.FindName("Sample Hymnal");
			preferences.Locations[0].WeeklyLiturgy = sample.Liturgies.ToArray().Single(l => l.name == "Service of the Word");
			Holiday advent = preferences.Lectionaries.FindName("One-Year").Holidays.ToArray().Single(h => h.name == "Advent 1");
			DateTime date = new DateTime(2026, 11, 29);
			Service service = new Service(date, new HolidayInstance(advent, date.DayOfYear), preferences.Locations[0]);
			Hymn[] hymns = sample.Hymns.ToArray();
			service.elements.Cast<ServiceElement>().Single(e => e.Name == "Opening Hymn").Package = new HymnPackage(hymns[0]);
			service.elements.Cast<ServiceElement>().Single(e => e.Name == "Hymn of the Day").Package = new HymnPackage(hymns.Single(h => h.name == "We Gather at Your Word"));
			preferences.Services.Add(service);
			service.Save();
			app.taskbar.SetTaskSet(app.planServiceTaskSet, 1);
			app.OpenService = service;
			return service;
		}

		// Runs work while a timer answers each file dialog (Mono's) with the path.
		static void Choosing(string path, MethodInvoker work)
		{
			ArrayList done = new ArrayList();
			using (Timer timer = new Timer())
			{
				timer.Interval = 100;
				timer.Tick += delegate
				{
					foreach (Form form in new ArrayList(Application.OpenForms))
						if (form.GetType().Name == "DialogForm" && form.Visible && !done.Contains(form))
						{
							done.Add(form);
							form.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
							form.BeginInvoke(new MethodInvoker(form.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick));
						}
				};
				timer.Start();
				work();
			}
		}

		[DllImport("libX11")]
		static extern int XSetInputFocus(IntPtr display, IntPtr window, int revertTo, IntPtr time);

		// The X input focus given to the form, as a window manager gives it on a click: Mono's Form.ActiveForm is
		// the form that has it (here there is no window manager).
		static void Focus(Form form)
		{
			Assembly forms = typeof(Form).Assembly;
			object hwnd = forms.GetType("System.Windows.Forms.Hwnd").GetMethod("ObjectFromHandle").Invoke(null, new object[] { form.Handle });
			XSetInputFocus((IntPtr)forms.GetType("System.Windows.Forms.XplatUIX11").GetField("DisplayHandle", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null),
				(IntPtr)hwnd.GetType().GetProperty("WholeWindow").GetValue(hwnd, null), 1, IntPtr.Zero);
			Pump(() => Form.ActiveForm == form);
		}

		// The program's messages handled for a second at most, until done.
		static void Pump(Func<bool> done)
		{
			for (int i = 0; i < 50 && !done(); i++)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
		}

		// Closed once the task bar has come to rest on its task (its movement reads the tasks, whose records the
		// close puts away).
		static void Close(TheApp app)
		{
			Pump(() => false);
			app.Close();
		}

		// My resources (a hymn with its tune, holder and stanzas, an element under copyright, a
		// collect, a liturgy) exported as data, the service using them, its order nested, exported as a service;
		// both imported into a fresh data folder with two locations: the service goes where the user says, opens.
		[Fact]
		public void MyDataAndAServiceExportedImportIntoAFreshDataFolderEqual()
		{
			string files = Path.GetTempPath() + Path.GetRandomFileName().Replace(".", "") + "/";
			Directory.CreateDirectory(files);
			Service service;
			string script, order;
			try
			{
				using (UpdaterDataFolder data = new UpdaterDataFolder())
				{
					Seed(data, "Trinity");
					using (TheApp app = StartTheApp())
					{
						service = Plan(app);
						Hymnal user = app.Preferences.Hymnals.User;
						CopyrightHolder holder = user.CopyrightHolders.Append();
						holder.name = "Cedar Lane Music";
						holder.Save();
						Tune tune = user.Tunes.Append();
						tune.name = "CEDAR LANE";
						tune.Save();
						Hymn hymn = user.Hymns.Append();
						hymn.name = "Light of the Morning";
						hymn.Tune = tune;
						hymn.SetCopyrights(new CopyrightCollection { new Copyright { Type = CreditType.Text, CopyrightHolder = holder, Origin = "2025" } });
						HymnodyTests.Add(hymn, "1", "Light of the morning, shine");
						HymnodyTests.Add(hymn, "2", "Word of the Father, speak");
						hymn.Save();
						Element element = user.Elements.Append();
						element.name = "Offering Prayer";
						element.SetText("<P>Receive these gifts, O Lord.</P>");
						element.copyrights = new CopyrightCollection { new Copyright { Type = CreditType.Text, CopyrightHolder = holder, Origin = "2025" } };
						element.Save();
						Collect collect = user.Collects.Append();
						collect.name = "For the Harvest";
						collect.textLong = "<P>Lord of the harvest, bless our work.</P>";
						collect.Save();
						ServiceElement offering = ServiceElement.FromRole(Role.Heading);
						offering.Name = "Offering";
						offering.Elements.Add(ServiceElement.FromRole(service.elements[1].Role), ServiceElement.FromRole(service.elements[0].Role));
						offering.Elements[0].Package = new ElementPackage(element);
						offering.Elements[1].Package = new HymnPackage(hymn);
						service.elements.Add(offering);
						Liturgy liturgy = user.Liturgies.Append();
						liturgy.name = "Trinity Advent";
						liturgy.elements = new LiturgyElementCollection(service.elements);
						liturgy.Save();
						service.Liturgy = liturgy;
						service.Save();
						script = service.WriteToScript(service.elements);
						order = liturgy.WriteToScript(liturgy.elements);

						Doing<ExportDataDialog>(d => Click(d, "btnOK"), () => Choosing(files + "mine", app.ExportData));
						Choosing(files + "advent", app.ExportService);
						Close(app);
					}
				}
				using (UpdaterDataFolder data = new UpdaterDataFolder())
				{
					Seed(data, "St Paul", "St John");
					using (TheApp app = StartTheApp())
					{
						bool imported = false;
						app.DataImported += delegate { imported = true; };
						Choosing(files + "mine.lsbd", () => app.ImportData(false));
						Assert.True(imported);
						Doing<ChooseLocationDialog>(d => { Find<ComboBox>(d, "comboLocations").SelectedIndex = 2; Click(d, "btnOK"); },
							() => Choosing(files + "advent.lanrotor", app.ImportService));
						// Imported again, with the service open: the records are read over theirs, the service keeps its order.
						Choosing(files + "mine.lsbd", () => app.ImportData(false));

						Hymnal user = app.Preferences.Hymnals.User;
						Hymn hymn = user.Hymns.ToArray().Single();
						Assert.Equal(new object[] { "Light of the Morning", "CEDAR LANE", "Text: © 2025 Cedar Lane Music" },
							new object[] { hymn.name, hymn.Tune.name, hymn.GetCopyrights()[0].ToString() });
						Assert.Equal(new[] { "1 <P>Light of the morning, shine</P>", "2 <P>Word of the Father, speak</P>" }, hymn.Stanzas.Select(s => s.number + " " + s.text));
						Element element = user.Elements.ToArray().Single();
						Assert.Equal(new object[] { "Offering Prayer", "<P>Receive these gifts, O Lord.</P>", "Text: © 2025 Cedar Lane Music" },
							new object[] { element.name, element.GetText(), element.GetCopyrights()[0].ToString() });
						Assert.Equal("<P>Lord of the harvest, bless our work.</P>", user.Collects.ToArray().Single(c => c.name == "For the Harvest").textLong);

						Service opened = app.OpenService;
						Assert.Equal(new object[] { service.id, "Advent 1", new DateTime(2026, 11, 29), "St John", "Trinity Advent", typeof(CalendarTask) },
							new object[] { opened.id, opened.name, opened.date, opened.Location.name, opened.Liturgy.name, app.taskbar.CurrentTask.GetType() });
						Assert.Equal(script, opened.WriteToScript(opened.elements));
						Assert.Equal(order, opened.Liturgy.WriteToScript(opened.Liturgy.elements));
						Assert.Contains("Light of the morning, shine", ((HymnPackage)opened.elements.Cast<ServiceElement>().Last().Elements[1].Package).Hymn.GetHtml(null));
						Close(app);
					}
				}
			}
			finally
			{
				Directory.Delete(files, true);
			}
		}

		// The service exported, renamed, then its file imported in the same data folder and the location
		// cancelled: the service stays in user.mdb (read anew) and in the program as it was, not as the file has it.
		[Fact]
		public void AServiceAlreadyHereStaysAsItWasWhenItsImportIsCancelled()
		{
			string files = Path.GetTempPath() + Path.GetRandomFileName().Replace(".", "") + "/";
			Directory.CreateDirectory(files);
			try
			{
				using (UpdaterDataFolder data = new UpdaterDataFolder())
				{
					Seed(data, "St Paul", "St John");
					using (TheApp app = StartTheApp())
					{
						Service service = Plan(app);
						Choosing(files + "advent", app.ExportService);
						service.name = "Advent 1, with the choir";
						service.Save();
						string script = service.WriteToScript(service.elements);
						Doing<ChooseLocationDialog>(d => Click(d, "btnCancel"), () => Choosing(files + "advent.lanrotor", app.ImportService));

						Services services = new Services(Package.User);
						services.Open();
						Service kept = services.ToArray().Single();
						Assert.Equal(new object[] { service.id, "Advent 1, with the choir", new DateTime(2026, 11, 29), "St Paul", script, "Advent 1, with the choir" },
							new object[] { kept.id, kept.name, kept.date, kept.Location.name, kept.WriteToScript(kept.elements), app.Preferences.Services.ToArray().Single().name });
						Close(app);
					}
				}
			}
			finally
			{
				Directory.Delete(files, true);
			}
		}

		// My hymn, its author credited with a stanza, exported as data and renamed; the file imported
		// again in the same data folder writes the hymn's row (read anew) as the file has it.
		[Fact]
		public void AHymnAlreadyHereIsWrittenAsTheImportedDataFileHasIt()
		{
			string file = Path.GetTempPath() + Path.GetRandomFileName().Replace(".", "");
			try
			{
				using (UpdaterDataFolder data = new UpdaterDataFolder())
				{
					Seed(data, "St Paul");
					using (TheApp app = StartTheApp())
					{
						Hymn hymn = app.Preferences.Hymnals.User.Hymns.Append();
						hymn.name = "Morning Light";
						Author writer = new Author { Type = CreditType.Text, Line = "Jane Doe" };
						writer.Stanzas.Add(HymnodyTests.Add(hymn, "1", "Morning light, arise"));
						hymn.SetAuthors(new AuthorCollection { writer });
						hymn.Save();
						Doing<ExportDataDialog>(d => Click(d, "btnOK"), () => Choosing(file, app.ExportData));
						hymn.name = "Evening Light";
						hymn.SetAuthors(new AuthorCollection());
						hymn.Save();
						Assert.Equal("", Answering(DialogResult.OK, () => Choosing(file + ".lsbd", () => app.ImportData(false))));

						Hymns hymns = new Hymns(Package.User);
						hymns.Open();
						Hymn kept = hymns.ToArray().Single();
						Assert.Equal(new object[] { "Morning Light", "Text: Jane Doe, st. 1" }, new object[] { kept.name, kept.GetAuthors()[0].ToString() });
						Close(app);
					}
				}
			}
			finally
			{
				File.Delete(file + ".lsbd");
			}
		}

		// The task appended and shown, as the Export task's buttons do (behind the licence gate: made here).
		static void Show(TheApp app, LANROTOR.Tasks.Task task)
		{
			app.taskbar.SetTargetIndex(app.taskbar.Append(task));
		}

		// The bulletin of the service previewed, then saved as RTF and as HTML through the save dialog:
		// each holds the service's parts (the collect, the reading, the hymns' stanzas) and the copyright line of
		// the hymn under copyright; each save puts the service's hymns in the usage queue.
		[Fact]
		public void TheBulletinIsPreviewedAndSavedAsRtfAndHtml()
		{
			string files = Path.GetTempPath() + Path.GetRandomFileName().Replace(".", "") + "/";
			Directory.CreateDirectory(files);
			try
			{
				using (UpdaterDataFolder data = new UpdaterDataFolder())
				{
					Seed(data, "Trinity");
					using (TheApp app = StartTheApp())
					{
						Service service = Plan(app);
						BulletinTask bulletin = new BulletinTask(app);
						Show(app, bulletin);
						Func<string, Control> find = name => bulletin.Controls.Find(name, true)[0];
						string[] parts = { "Lord Jesus, you came once in humility", "Jeremiah 23:5-6", "Behold, the days come",
							"O come, O come, Emmanuel", "We gather at Your word, O Lord", "&copy; 2024 Meadowlark Hymn Press" };
						Assert.All(parts, part => Assert.Contains(part, ((HtmlContentEditor)find("htmlPreview")).Html));

						Focus(app);
						Choosing(files + "advent", ((Button)find("btnSaveRtf")).PerformClick);
						Choosing(files + "advent", ((Button)find("btnSaveHtml")).PerformClick);
						string rtf = File.ReadAllText(files + "advent.rtf"), html = File.ReadAllText(files + "advent.html");
						Assert.StartsWith("{\\rtf1", rtf);
						Assert.All(parts, part => Assert.Contains(part.Replace("&copy;", "\\'a9"), rtf));
						Assert.All(parts, part => Assert.Contains(part, html));
						Assert.Equal(4, Package.User.ReportQueue.Unreported.Count(item => item.format == UsedFormat.Bulletin && item.dateUsed == service.date));
						Close(app);
					}
				}
			}
			finally
			{
				Directory.Delete(files, true);
			}
		}

		// The slides of the service's parts, as the task lays them out, made in PowerPoint (the stand-in) by
		// the task's button: one slide after another, part after part, each named by its number and part.
		[Fact]
		public void ThePowerPointButtonMakesTheSlidesOfEachPartInPowerPoint()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			{
				Seed(data, "Trinity");
				using (TheApp app = StartTheApp())
				{
					Service service = Plan(app);
					PowerPointTask task = new PowerPointTask(app);
					Show(app, task);
					((Button)typeof(PowerPointTask).GetField("btnCreate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(task)).PerformClick();

					PowerPoint.Application host = new PowerPoint.Application();
					PowerPoint.Slides slides = host.Presentations.Item(host.Presentations.Count).Slides;
					int n = 0;
					foreach (ServiceElement part in PowerPointTask.GetParts(service))
					{
						ServiceElementSlideStyles styles = (ServiceElementSlideStyles)part.Tag;
						Assert.NotEqual(0, styles.Slides.Count);
						for (int i = 0; i < styles.Slides.Count; i++)
						{
							Assert.StartsWith(++n + ". " + System.Text.RegularExpressions.Regex.Replace(styles.GetCaption(), "<[^>]*>", "").Split(':')[0], slides.Item(n).Name);
							Assert.EndsWith(" " + i, slides.Item(n).Name);
						}
					}
					Assert.Equal(n, slides.Count);
					Assert.Contains("We gather at Your word, O Lord,", string.Join("\n", Enumerable.Range(1, n).SelectMany(i => Enumerable.Range(1, slides.Item(i).Shapes.Count)
						.Select(j => slides.Item(i).Shapes.Item(j).TextFrame.TextRange.Text))));
					host.Quit();
					Close(app);
				}
			}
		}
	}
}
