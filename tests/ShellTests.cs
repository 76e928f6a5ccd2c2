/*
 * Exercises the main program's windows on a throwaway data folder. Each test shows a form through
 * Drive, which runs its steps in turn on timer ticks. Doing and Answering catch the dialogs and
 * message boxes that a step opens and fill or confirm them from their own message loop. Prepare
 * must run before Start or StartTheApp, and the tests call StartTheApp only after AddLocation has
 * saved a location. Both starts first clear the static caches in Globals, Hymnal and Lectionary,
 * so each start reads the ini file and the modules from disk again and sees what the previous
 * start saved.
 */
extern alias lanrotor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LANROTOR;
using LANROTOR.Property_Pages;
using LANROTOR.Recordsets;
using LANROTOR.Tasks;
using LANROTOR.Tasks.ContentTask;
using lanrotor::System.Data.OleDb;
using Xunit;
using static Tests.UpdaterDataFolder;

namespace Tests
{
	// The main program's start, its wizards, preferences, Install Updates, Help and
	// Edit menus and its end, on a data folder as start.sh makes it, with a lectionary and the Bible's file.
	[Collection("Windows")]
	public class ShellTests
	{
		/// <summary>
		/// Adds what the program's start reads beyond the copied databases: an empty lectionary
		/// module, a Bible file and an ini file.
		/// </summary>
		static void Prepare(UpdaterDataFolder data)
		{
			// Named by its file.
			Lectionary.Create(data.Path + "Lectionaries/One-Year.mdb");
			// A minimal Bible file holding a single verse unit, enough for the program to find the
			// file.
			File.WriteAllText(data.Path + "esv.xml", "<Bible><verses><unit_id>43003016</unit_id></verses></Bible>");
			// No updater started by the start.
			File.WriteAllText(data.Path + "Lutheran Service Builder.ini", "[General]\nAutoUpdates=False\n");
		}

		// A start of the program's settings and databases (as TheApp.Initialize makes and opens them), in a new process:
		// the settings, hymnals and lectionaries the process kept are found anew.
		internal static Preferences Start()
		{
			// Without this the ini file and module lists cached by an earlier Start in the same
			// test would be reused, and the asserts after a restart would not see what was saved.
			Restart();
			Preferences preferences = new Preferences(null);
			preferences.InitDatabases();
			// The splash is only needed for the open call and is disposed as soon as it returns.
			using (Splash splash = new Splash(null))
				preferences.OpenDatabases(splash);
			return preferences;
		}

		static void Restart()
		{
			// The fields are found by their private names; if one is renamed, GetField returns
			// null and SetValue throws a NullReferenceException for every test.
			foreach (FieldInfo kept in new[] { typeof(Globals).GetField("ini", BindingFlags.NonPublic | BindingFlags.Static),
				typeof(Hymnal).GetField("hymnals", BindingFlags.NonPublic | BindingFlags.Static),
				typeof(Lectionary).GetField("lectionaries", BindingFlags.NonPublic | BindingFlags.Static) })
				kept.SetValue(null, null);
		}

		// Runs work while a timer does each dialog of type T (fill, then OK), on the dialog's own thread.
		internal static void Doing<T>(Action<T> fill, MethodInvoker work) where T : Form
		{
			// A dialog stays open until its OK is handled, so it is seen on several ticks; this
			// list makes sure each form is filled only once.
			ArrayList done = new ArrayList();
			using (Timer timer = new Timer())
			{
				timer.Interval = 100;
				timer.Tick += delegate
				{
					// A snapshot, so that forms opening or closing while the loop runs do not
					// change the collection being enumerated.
					foreach (Form form in new ArrayList(Application.OpenForms))
						if (form is T && form.Visible && !done.Contains(form))
						{
							done.Add(form);
							// Posting fill lets the tick return at once; fill then runs from the
							// dialog's own modal loop, where clicking OK ends that dialog's
							// ShowDialog.
							form.BeginInvoke(new MethodInvoker(delegate { fill((T)form); }));
						}
				};
				timer.Start();
				// Work runs on this thread, and the timer ticks only while work pumps messages,
				// for example inside a modal dialog it opens; once work returns, the timer is
				// disposed and later dialogs are left alone.
				work();
			}
		}

		/// <summary>
		/// Returns true so a click can sit inside a step's &amp;&amp; chain without ending it.
		/// </summary>
		internal static bool Click(Form form, string name)
		{
			Find<Button>(form, name).PerformClick();
			return true;
		}

		internal static Location AddLocation(Preferences preferences)
		{
			Location location = preferences.Locations.Append();
			location.name = "St Paul";
			location.Lectionary = preferences.Lectionaries[0];
			location.attendanceBracket = 2;
			// Saving puts the location on disk, where the next Start or StartTheApp finds it.
			preferences.Save();
			return location;
		}

		[Fact]
		public void SetupWizardSavesTheLocationItsTimesAndFormatAndTheNextStartSkipsIt()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			{
				Prepare(data);
				Preferences preferences = Start();
				// A fresh data folder has no location, so setup is required.
				Assert.True(preferences.RequiresSetup);
				SetupWizard2 wizard = new SetupWizard2(preferences);
				// In the second step both sides of == are assignments of 1, so both combos are set
				// before the comparison (1 == 1) lets the click happen; the last step waits until
				// Next has turned into Finish.
				Drive(wizard,
					() => { Doing<NameMeDialog>(d => { Find<TextBox>(d, "textName").Text = "St Paul"; Click(d, "btnOK"); }, () => Click(wizard, "btnAddLocation")); return true; },
					() => (Find<ComboBox>(wizard, "comboLectionary").SelectedIndex = 1) == (Find<ComboBox>(wizard, "comboAttendance").SelectedIndex = 1) && Click(wizard, "btnNext"),
					() => { Doing<ServiceTimeDialog>(d => Click(d, "btnOK"), () => Click(wizard, "btnAddWeeklyTime")); return Click(wizard, "btnNext"); },
					() => (Find<RadioButton>(wizard, "groupHymns1").Checked = true) && Click(wizard, "btnNext"),
					() => (Find<RadioButton>(wizard, "radioActivateLater").Checked = true) && Click(wizard, "btnNext"),
					() => Find<Button>(wizard, "btnNext").Text == "Finish" && Click(wizard, "btnNext"));
				Assert.Equal(DialogResult.OK, wizard.DialogResult);

				// A second start re-reads everything from disk. Its asserts expect the name typed,
				// the lectionary named after its file, attendance 1 from combo index 1, the
				// service time dialog's value kept by a plain OK, and text-and-music hymns from
				// groupHymns1.
				preferences = Start();
				Assert.False(preferences.RequiresSetup);
				Location location = preferences.Locations.Single();
				Assert.Equal(new object[] { "St Paul", "One-Year", 1, "9:00 AM", TextMusic.Text },
					new object[] { location.name, location.Lectionary.Name, location.attendanceBracket, location.weeklyTimes.Single(), location.textMusicHymns });
				// Activate later leaves activation still required.
				Assert.True(preferences.RequiresActivation);
			}
		}

		// Next stays off until every location has a name, a lectionary and an attendance; a
		// cancelled wizard keeps nothing, so the next start asks again.
		[Fact]
		public void SetupWizardGoesOnOnlyWhenEachLocationHasItsLectionaryAndAttendance()
		{
			// Seen records Next five times: before the location exists; once it exists with no
			// choices; after attendance 1 only; after lectionary 1 as well, when Next turns on;
			// and after lectionary 0, when it turns off again.
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			{
				Prepare(data);
				SetupWizard2 wizard = new SetupWizard2(Start());
				List<bool> seen = new List<bool>();
				Func<bool> look = () => { seen.Add(Find<Button>(wizard, "btnNext").Enabled); return true; };
				// The assignment compared with its own value is always true; it only forces the
				// selection to happen before look reads Next.
				Func<string, int, bool> choose = (combo, index) => (Find<ComboBox>(wizard, combo).SelectedIndex = index) == index && look();
				Drive(wizard,
					() => { look(); Doing<NameMeDialog>(d => { Find<TextBox>(d, "textName").Text = "St Paul"; Click(d, "btnOK"); }, () => Click(wizard, "btnAddLocation")); return true; },
					() => look() && choose("comboAttendance", 1) && choose("comboLectionary", 1) && choose("comboLectionary", 0) && Click(wizard, "btnCancel"));
				Assert.Equal(new[] { false, false, false, true, false }, seen);
				Assert.True(Start().RequiresSetup);
			}
		}

		// The activation wizard's pages follow the option (the phone page only for the phone,
		// held there until its numbers are given), and Back passes over the pages that were skipped.
		[Fact]
		public void ActivationWizardPagesFollowTheOptionBackSkipsWhatWasSkipped()
		{
			// Each press records the tab index and Next. Phone goes to tab 1 with Next off until
			// its numbers are given, and Back returns to tab 0. Activate later jumps to tab 3, and
			// Back from there returns to tab 0.
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			{
				Prepare(data);
				ActivationWizard2 wizard = new ActivationWizard2(Start(), false);
				List<string> seen = new List<string>();
				Func<string, bool> press = button =>
				{
					Click(wizard, button);
					seen.Add(Find<TabControl>(wizard, "tabWizard").SelectedIndex + " " + Find<Button>(wizard, "btnNext").Enabled);
					return true;
				};
				Drive(wizard, () => (Find<RadioButton>(wizard, "radioActivatePhone").Checked = true) && press("btnNext") && press("btnPrev"),
					() => (Find<RadioButton>(wizard, "radioActivateLater").Checked = true) && press("btnNext") && press("btnPrev") && Click(wizard, "btnCancel"));
				Assert.Equal(new[] { "1 False", "0 True", "3 True", "0 True" }, seen);
			}
		}

		[Fact]
		public void ActivationWithoutAKeyFinishesUnactivatedCancelEnds()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			{
				Prepare(data);
				Preferences preferences = Start();
				// Each call builds a new wizard on the same preferences; any message box on the
				// way is answered OK, and the final page's text is read before Finish or Cancel.
				Func<string, bool, string> activate = (option, cancel) =>
				{
					ActivationWizard2 wizard = new ActivationWizard2(preferences, false);
					string message = null;
					Answering(DialogResult.OK, () => Drive(wizard, () => (Find<RadioButton>(wizard, option).Checked = true) && Click(wizard, "btnNext"),
						() => (message = Find<Label>(wizard, "labelMessageComplete").Text) != null && Click(wizard, cancel ? "btnCancel" : "btnNext")));
					Assert.Equal(cancel ? DialogResult.Cancel : DialogResult.OK, wizard.DialogResult);
					return message;
				};
				Assert.StartsWith("You have finished setting up", activate("radioDontActivate", false));
				Assert.StartsWith("You have chosen not to activate", activate("radioActivateLater", false));
				// The stand-in refuses (or nothing answers): the code's failure text.
				Assert.StartsWith("Lutheran Service Builder could not be activated", activate("radioActivateInternet", true));
				// None of the three runs wrote an edition to the ini file, so the next start still
				// asks for activation.
				Assert.True(Start().RequiresActivation);
				Assert.False(new RENVATRA.IniFile(data.Path + "Lutheran Service Builder.ini").Contains("Activation", "Edition"));
			}
		}

		// A made-up unlock code on the phone page is refused there: the wizard stays on the page and no edition is kept.
		[Fact]
		public void PhoneActivationWithAWrongCodeStaysOnThePageAndKeepsNoEdition()
		{
			// Answering adds "\n" after each message box text, so an expected "Invalid key.\n"
			// means exactly one box was shown.
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			{
				Prepare(data);
				ActivationWizard2 wizard = new ActivationWizard2(Start(), false);
				string message = null;
				int page = -1;
				// The second step only polls: its text assignments are always non-null, and it
				// succeeds once Next has enabled for the three filled numbers.
				Drive(wizard, () => (Find<RadioButton>(wizard, "radioActivatePhone").Checked = true) && Click(wizard, "btnNext"),
					() => (Find<TextBox>(wizard, "textCustomerNumber").Text = "12345678") != null && (Find<TextBox>(wizard, "textLitLicNumber").Text = "123456789") != null
						&& (Find<TextBox>(wizard, "textLitLicCode").Text = "12345678") != null && Find<Button>(wizard, "btnNext").Enabled,
					() => (message = Answering(DialogResult.OK, () => Click(wizard, "btnNext"))) != null
						&& (page = Find<TabControl>(wizard, "tabWizard").SelectedIndex) >= 0 && Click(wizard, "btnCancel"));
				Assert.Equal("Invalid key.\n", message);
				// Tab 1 is the phone page, where the refusal leaves the wizard.
				Assert.Equal(1, page);
				Assert.False(new RENVATRA.IniFile(data.Path + "Lutheran Service Builder.ini").Contains("Activation", "Edition"));
				Assert.True(Start().RequiresActivation);
			}
		}

		[Fact]
		public void PreferencesDialogSavesChangedServiceTimesAndFormatForTheNextStart()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			{
				Prepare(data);
				Preferences preferences = Start();
				AddLocation(preferences);
				PreferencesDialog dialog = new PreferencesDialog(preferences);
				TabControl tabs = Find<TabControl>(dialog, "tabPropertySheets");
				// Tab 2 holds the service times and tab 3 the formats; the asserts expect
				// groupLiturgy0 to store TextMusic.Title.
				Drive(dialog, () => (tabs.SelectedIndex = 2) == 2,
					() => { Doing<ServiceTimeDialog>(d => Click(d, "btnOK"), () => Click(dialog, "btnAddWeeklyTime")); return true; },
					() => (tabs.SelectedIndex = 3) == 3 && (Find<RadioButton>(dialog, "groupLiturgy0").Checked = true),
					() => Click(dialog, "btnOK"));
				Location location = Start().Locations.Single();
				Assert.Equal(new object[] { "9:00 AM", TextMusic.Title }, new object[] { location.weeklyTimes.Single(), location.textMusicLiturgy });
			}
		}

		// TheApp as the start command starts it, the activation wizard answered "activate later", shown.
		internal static TheApp StartTheApp()
		{
			TheApp app = null;
			Restart();
			// The TheApp constructor opens the activation wizard modally, so Doing catches it
			// there; the first Next leaves the option page and the second finishes.
			Doing<ActivationWizard2>(wizard =>
			{
				Find<RadioButton>(wizard, "radioActivateLater").Checked = true;
				Click(wizard, "btnNext");
				Click(wizard, "btnNext");
			}, () => app = new TheApp());
			app.Show();
			// Processes the messages queued by Show before the test reads the window.
			Application.DoEvents();
			return app;
		}

		[Fact]
		public void UnactivatedStartLeavesTheCopyrightsTaskOutAndOffersActivate()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			{
				Prepare(data);
				AddLocation(Start());
				using (TheApp app = StartTheApp())
				{
					Assert.Equal(5, app.planServiceTaskSet.Count);
					Assert.DoesNotContain(app.planServiceTaskSet.Cast<LANROTOR.Tasks.Task>(), task => task is CopyrightsTask);
					Assert.True(app.menuTools.Items["miActivate"].Available);
					app.Close();
				}
			}
		}

		// A task of the bar whose validity the test sets.
		sealed class Step : Task
		{
			/// <summary>
			/// Set to false until the test calls Set, so every new step starts invalid.
			/// </summary>
			bool valid;
			public override bool IsValid { get { return valid; } }
			/// <summary>
			/// UpdateValidity lets the bar re-read IsValid; the true result lets Set be passed
			/// straight to look.
			/// </summary>
			public bool Set(bool valid) { this.valid = valid; UpdateValidity(); return true; }
		}

		// The bar's Next is on while the shown task is valid; a task can be chosen while those
		// before it are valid.
		[Fact]
		public void TheTaskBarEnablesTheNextTaskOnlyWhileTheTasksBeforeItAreValid()
		{
			Step[] steps = { new Step(), new Step(), new Step() };
			using (Taskbar bar = new Taskbar())
			{
				TaskSet set = new TaskSet(steps);
				bar.SetTaskSet(set, 0);
				// Next is taken to be the rightmost movie clip on the bar.
				Control next = bar.Controls.OfType<LANROTORMovieClip>().OrderBy(c => c.Left).Last();
				List<string> seen = new List<string>();
				Func<bool, bool> look = done => { seen.Add(bar.CurrentIndex + " " + next.Enabled + " " + set.IsTaskEnabled(1) + " " + set.IsTaskEnabled(2)); return done; };
				// Each Set runs before its look. With only step 1 valid: 0 False False False. With
				// step 0 valid too: 0 True True True, since tasks 1 and 2 each follow valid tasks.
				// With step 1 invalid again: 0 True True False.
				Assert.True(look(steps[1].Set(true)) && look(steps[0].Set(true)) && look(steps[1].Set(false)));
				// Task 1 is chosen while invalid, so Next goes off (1 False True False), then on
				// once it is set valid (1 True True True).
				bar.SetTargetIndex(1);
				look(true);
				look(steps[1].Set(true));
				Assert.Equal(new[] { "0 False False False", "0 True True True", "0 True True False", "1 False True False", "1 True True True" }, seen);
				// A dialog's task appended and shown, then taken back: the last task left is shown.
				bar.SetTargetIndex(bar.Append(new Step()));
				bar.TaskSetRevert();
				Assert.Equal(2, bar.CurrentIndex);
				bar.SetTargetIndex(0);
				Assert.Equal(0, bar.CurrentIndex);
			}
		}

		// The hymn tab lists the hymns that the lectionary suggests for the service's day, and those
		// of the new day when the day changes.
		[Fact]
		public void HymnTabListsTheHymnsSuggestedForTheServicesDay()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			{
				Prepare(data);
				// Overwrites Prepare's empty lectionary with the filled templates, so there are
				// days and hymns to suggest.
				foreach (string module in new[] { "Hymnals/Sample.mdb", "Lectionaries/One-Year.mdb" })
					File.Copy(Template(module), data.Path + module, true);
				AddLocation(Start());
				using (TheApp app = StartTheApp())
				using (Form form = new Form())
				{
					ChurchYear year = app.Preferences.Lectionaries[0].Holidays.GetChurchYear(2025);
					Func<string, HolidayInstance> day = name => year.First(d => d.name == name);
					// The service falls on the date of Advent 1 in the church year asked for
					// above, at the first location.
					Service service = new Service(year.FindDate(day("Advent 1").dayOfYear), day("Advent 1"), app.Preferences.Locations[0]);
					HymnTab tab = new HymnTab(app, new ServiceOutline());
					// The tab is hosted in a plain form, which Drive shows, so its controls have a
					// window and a message loop.
					form.Controls.Add(tab);
					RENVATRA.INodeCollection results = null;
					// Flattens the result tree into "group: hymn, hymn" entries separated by "; ".
					Func<string> shown = () => string.Join("; ", results.Cast<RENVATRA.INode>().Select(n => n.Text + ": " + string.Join(", ", n.Nodes.Cast<RENVATRA.INode>().Select(h => h.Text))));
					string[] seen = new string[2];
					// The result steps poll until the list is filled; the last one also waits
					// until it differs from the first list, so it reads the new day's hymns and
					// not the old.
					Drive(form, () => { tab.SetService(service); tab.ShowUserSuppliedTab(service.elements[0]); return true; },
						() => (results = ((HymnResultTree)tab.Controls.Find("listResults", true)[0]).Nodes) != null && results.Count > 0 && (seen[0] = shown()) != null,
						() => { service.HolidayInstance = day("All Saints' Day"); tab.HolidayChanged(); return true; },
						() => (results = ((HymnResultTree)tab.Controls.Find("listResults", true)[0]).Nodes) != null && shown() != seen[0] && (seen[1] = shown()) != null);
					Assert.Equal(new[] { "Hymn of the Day: O Come, O Come, Emmanuel", "Other Suggested Hymns: Now Thank We All Our God" }, seen);
					app.Close();
				}
			}
		}

		[Fact]
		public void HelpMenuShowsTheVersionsAndHandsTheHelpFileAndTheForumToTheLauncher()
		{
			string log = Path.GetTempFileName(), path = Environment.GetEnvironmentVariable("PATH");
			// The stub browser directory goes ahead of the rest of PATH, joined with the Unix
			// separator ':', so the launched program is found there first.
			Environment.SetEnvironmentVariable("PATH", Path.Combine(UpdateUserDatabaseTests.Repo, "stubs", "browser") + ":" + path);
			Environment.SetEnvironmentVariable("LANROTOR_BROWSER_LOG", log);
			Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", "xdg-open");
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			{
				Prepare(data);
				AddLocation(Start());
				using (TheApp app = StartTheApp())
				{
					string[] shown = null;
					Doing<VersionDialog>(d => { shown = Find<ListView>(d, "listModules").Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text).ToArray(); Click(d, "btnOK"); },
						() => app.menuHelp.Items["miVersion"].PerformClick());
					// Each row is the module's name and the text of its second column.
					Assert.Equal(new[] { "system 1.7", "My Worship Resources 1.7", "One-Year Lectionary 1.7" }, shown);
					Doing<AboutBox>(d => { shown = d.Controls.Cast<Control>().Select(c => c.Text).ToArray(); Click(d, "btnOK"); }, () => app.miAbout.PerformClick());
					Assert.Contains("Version " + RENVATRA.Utilities.GetVersionString(), shown);
					Assert.Contains("Edition: not activated", shown);
					app.menuHelp.Items["miHelp"].PerformClick();
					app.menuHelp.Items["miBuilderForum"].PerformClick();
					// The launcher runs in other processes, so the test waits up to 50 × 100 ms,
					// five seconds, for both lines of the log.
					for (int i = 0; i < 50 && File.ReadAllLines(log).Length < 2; i++) System.Threading.Thread.Sleep(100);
					// Sorted, so the order in which the two launches wrote their lines does not
					// matter.
					Assert.Equal(new[] { "file://" + Globals.InstallPath + "lanrotor.chm", "http://forum.example/builder" }, File.ReadAllLines(log).OrderBy(l => l));
					app.Close();
				}
			}
			Environment.SetEnvironmentVariable("PATH", path);
			Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", null);
			File.Delete(log);
		}

		// A patch that update.exe downloaded (named as it names it, newer than the running program: here the test
		// runner) is offered under Tools > Install Updates..., which ends the program and leaves the patch for
		// Windows Installer after its loop (TheApp.Main).
		[Fact]
		public void InstallUpdatesOffersTheDownloadedPatchAndLeavesItForTheInstallerOnExit()
		{
			int[] running = RENVATRA.Utilities.GetVersionNumber();
			// The patch is one build newer than the runner; for example, a running version 2.5.0
			// gives setup.2.5.1.msp.
			string patch = Globals.InstallPath + "Patches/setup." + running[0] + "." + running[1] + "." + (running[2] + 1) + ".msp";
			Directory.CreateDirectory(Globals.InstallPath + "Patches");
			// Only the file's name is read here; its content is a placeholder.
			File.WriteAllText(patch, "patch");
			try
			{
				using (UpdaterDataFolder data = new UpdaterDataFolder())
				{
					Prepare(data);
					AddLocation(Start());
					using (TheApp app = StartTheApp())
					{
						ToolStripItem install = app.menuTools.Items["miInstallUpdate"];
						Assert.True(install.Available);
						// Clicked in a message loop, as the menu is: the program's exit ends it.
						Drive(new Form(), () => { install.PerformClick(); return true; });
						// The click records the patch for after the loop and hides the window.
						Assert.Equal(new object[] { patch, false }, new object[] { Preferences.PatchOnExit, app.Visible });
					}
				}
			}
			finally
			{
				// Removes the patch even when an assert fails, so it cannot be offered to a later
				// test.
				Directory.Delete(Globals.InstallPath + "Patches", true);
			}
		}

		[Fact]
		public void EditMenuCutsCopiesPastesAndUndoesInTheFocusedTextBox()
		{
			using (Form form = new Form())
			using (RENVATRA.EditMenuManager edit = new RENVATRA.EditMenuManager())
			{
				MenuStrip menu = new MenuStrip();
				ToolStripMenuItem miEdit = new ToolStripMenuItem("Edit");
				menu.Items.Add(miEdit);
				TextBox text = new TextBox();
				form.Controls.Add(text);
				form.Controls.Add(menu);
				edit.ConnectMenus(miEdit);
				// The menu opened on the focused box, then its item clicked.
				MethodInfo clicked = typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance);
				Func<ToolStripMenuItem, bool> choose = item =>
				{
					// Opening the menu while the box has focus lets the item show its state, which
					// is read before closing; focus is set again before the click because the
					// drop-down may have taken it.
					text.Focus();
					miEdit.ShowDropDown();
					bool enabled = item.Enabled;
					miEdit.HideDropDown();
					text.Focus();
					clicked.Invoke(edit.menuEdit, new object[] { new ToolStripItemClickedEventArgs(item) });
					return enabled;
				};
				string[] seen = new string[4];
				// A step advances only when its item was enabled; a disabled item stalls the steps
				// until Drive's minute runs out and its assert fails.
				Drive(form, () => text.Focus() && (text.Text = "Amen, amen") != null,
					() => { text.Select(0, 5); return choose(edit.miCut) && (seen[0] = text.Text) != null; },
					() => { text.Select(text.TextLength, 0); return choose(edit.miPaste) && (seen[1] = text.Text) != null; },
					() => { text.SelectAll(); return choose(edit.miCopy) && (seen[2] = Clipboard.GetText()) != null; },
					() => choose(edit.miUndo) && (seen[3] = text.Text) != null);
				// Traced: cutting "Amen," leaves " amen"; pasting it at the end gives "
				// amenAmen,"; copying everything puts that text on the clipboard; undo takes back
				// the paste.
				Assert.Equal(new[] { " amen", " amenAmen,", " amenAmen,", " amen" }, seen);
			}
		}

		[Fact]
		public void ClosingDisposesTheDatabasesAndCompactsUserMdbAnUnhandledExceptionShowsTheReport()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			{
				Prepare(data);
				AddLocation(Start());
				// Free pages in user.mdb for the compaction to drop.
				using (OleDbConnection connection = UpdateUserDatabaseTests.Open(data.Path + "user.mdb"))
				{
					// A 100000-byte value written and then dropped leaves free pages behind, so
					// the size taken next is larger than a compacted file.
					new OleDbCommand("CREATE TABLE [Scrap] ([data] IMAGE)", connection).ExecuteNonQuery();
					OleDbCommand insert = new OleDbCommand("INSERT INTO [Scrap] ([data]) VALUES (?)", connection);
					insert.Parameters.AddWithValue("@data", new byte[100000]);
					insert.ExecuteNonQuery();
					new OleDbCommand("DROP TABLE [Scrap]", connection).ExecuteNonQuery();
				}
				long size = new FileInfo(data.Path + "user.mdb").Length;
				TheApp app = StartTheApp();
				app.Close();
				// Closing releases the hymnals and compacts user.mdb smaller than before.
				Assert.Null(app.Preferences.Hymnals);
				Assert.True(new FileInfo(data.Path + "user.mdb").Length < size);
				// The app is not in a using block here, so it is disposed by hand.
				app.Dispose();
			}
			// The private handler is invoked by reflection with a null sender. It shows the
			// exception dialog modally, so Doing reads the report text boxes and clicks Quit.
			LANROTORApplication application = new LANROTORApplication();
			var e = new Microsoft.VisualBasic.ApplicationServices.UnhandledExceptionEventArgs(false, new Exception("A fault"));
			string report = null;
			Doing<RENVATRA.Dialogs.ExceptionDialog>(d => { report = string.Join("\n", d.Controls.Find("textReport", true).Select(c => c.Text)); Click(d, "btnQuit"); },
				() => typeof(LANROTORApplication).GetMethod("LANROTORApplication_UnhandledException", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(application, new object[] { null, e }));
			Assert.Contains("A fault", report);
			// Quit in the dialog sets the event to end the program.
			Assert.True(e.ExitApplication);
		}
	}
}
