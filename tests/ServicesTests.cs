/*
 * ServicesServer is an xUnit class fixture shared by every test of ServicesTests: it runs
 * services.exe under mono on a free port, waits for its first line of output, and repoints this
 * process's app settings at it, so proxies made later call it. Dispose kills the program and
 * deletes its root. The tests cover internet activation being refused, the usage report wizard
 * filing its queue into the store, the names of UsedTextMusic choices, and how the update service
 * derives patches and table changes from files placed in the updates folder.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using LANROTOR;
using LANROTOR.Recordsets;
using LANROTOR.UpdateServices;
using LANROTOR.UsageServices;
using Xunit;
using static Tests.UpdaterDataFolder;

namespace Tests
{
	// The stand-in for the maker's web services (stubs/Services), started as a program on a free port of
	// the configured address, with an updates folder and a store under a temporary root.
	public sealed class ServicesServer : IDisposable
	{
		public readonly string Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), Url;
		private readonly Process process;

		public ServicesServer()
		{
			XmlDocument config = new XmlDocument();
			config.Load(Path.Combine(UpdateUserDatabaseTests.Repo, "bin", "lanrotor.exe.config"));
			// The host must be an IP literal, since IPAddress.Parse below takes it as one.
			Uri configured = new Uri(config.SelectSingleNode("//add[@key='LANROTOR.UnlockServices.UnlockServices']/@value").Value);
			// Port 0 lets the system pick a free port; the listener is stopped again so
			// services.exe can bind that port, and Url becomes scheme, host and that port with a
			// "/" path.
			TcpListener free = new TcpListener(IPAddress.Parse(configured.Host), 0);
			free.Start();
			Url = new UriBuilder(configured.Scheme, configured.Host, ((IPEndPoint)free.LocalEndpoint).Port, "/").ToString();
			free.Stop();
			Directory.CreateDirectory(Path.Combine(Root, "updates"));
			ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("\"{0}\" --url {1} --updates \"{2}\" --store \"{3}\"",
				Path.Combine(UpdateUserDatabaseTests.Repo, "bin", "services.exe"), Url, Path.Combine(Root, "updates"), Path.Combine(Root, "store")));
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			process = Process.Start(start);
			// This blocks until the program writes its first line, so the tests don't start before
			// it has written anything.
			process.StandardOutput.ReadLine();
			// The programs read the services' addresses from their .config: here the test process's settings (the
			// runner's), which System.Web keeps once a proxy has read them, get this server's.
			new UpdateServices().Dispose();
			NameValueCollection settings = ConfigurationManager.AppSettings;
			// AppSettings is read-only; clearing the non-public IsReadOnly flag lets Set replace
			// each key, e.g. LANROTOR.UpdateServices.UpdateServices becomes Url +
			// "UpdateServices".
			typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, false);
			foreach (string service in new[] { "UnlockServices", "UsageServices", "UpdateServices" })
				settings.Set("LANROTOR." + service + "." + service, Url + service);
		}

		public void Dispose()
		{
			// Waiting for the exit before deleting Root keeps the folder from being removed under
			// a running program.
			process.Kill();
			process.WaitForExit();
			Directory.Delete(Root, true);
		}
	}

	// The main program's online jobs against the stand-in, and the update service's answers.
	public class ServicesTests : IClassFixture<ServicesServer>
	{
		private readonly ServicesServer server;

		public ServicesTests(ServicesServer server)
		{
			this.server = server;
		}

		// The settings of a new start in the data folder (the process keeps them once).
		static Preferences Start()
		{
			// Clearing the static ini field makes the new Preferences read its settings again
			// instead of the ones kept from an earlier test.
			typeof(Globals).GetField("ini", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			return new Preferences(null);
		}

		// Activation over the internet, as the activation wizards ask for it: the service answers and refuses.
		[Fact]
		public void InternetActivationIsRefusedAndLeavesActivationRequired()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			{
				// Set to true first, so the false asserted below can only come from
				// ActivateInternet's result.
				bool activated = true;
				Assert.Equal("", Answering(DialogResult.OK, () => activated = Start().ActivateInternet(false, true)));
				Assert.False(activated);
				Assert.True(Start().RequiresActivation);
			}
		}

		// The report of hymn uses, behind the hymn licence's gate: the wizard sends the queue, the service keeps
		// each use, the queue is marked reported.
		[Fact]
		public void UsageReportWizardFilesTheQueueAndMarksItReported()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			{
				// The sample hymnal is copied into the data folder so InitDatabases can open it.
				File.Copy(Template("Hymnals/Sample.mdb"), data.Path + "Hymnals/Sample.mdb");
				Preferences preferences = Start();
				preferences.InitDatabases();
				Hymn hymn = preferences.Hymnals.FindName("Sample Hymnal").Hymns[3];
				preferences.ReportQueue.Add(hymn, UsedTextMusic.Text, UsedFormat.Print);
				preferences.ReportQueue.Add(hymn, UsedTextMusic.Melody, UsedFormat.Copy);
				UsageReportWizard wizard = new UsageReportWizard(preferences);
				Assert.Equal("", Answering(DialogResult.OK, () => Drive(wizard,
					() => { Find<Button>(wizard, "btnNext").PerformClick(); return true; })));
				Assert.Empty(preferences.ReportQueue.Unreported);
				preferences.Dispose();
				// The store gets two lines; the second carries this hymn's id and number.
				string[] reports = File.ReadAllLines(Path.Combine(server.Root, "store", "reports.xml"));
				Assert.Equal(2, reports.Length);
				Assert.Contains("<elementID>" + hymn.id + "</elementID><hymnNumber>" + hymn.number + "</hymnNumber>", reports[1]);
			}
		}

		// Messages name a choice with ToString(): the plain name whichever of its names the code used.
		[Fact]
		public void UsedTextMusicNamesEachChoicePlainly()
		{
			// Enum ToString prints one name per value, so each listed member shares its value with
			// the name expected, e.g. Information prints "Unknown".
			Assert.Equal(new[] { "Unknown", "TitleOnly", "Text", "Melody", "Setting" }, Array.ConvertAll(new[] { UsedTextMusic.Information,
				UsedTextMusic.Book, UsedTextMusic.displayMusic, UsedTextMusic.UseMelody, UsedTextMusic.Both }, utm => utm.ToString()));
		}

		[Fact]
		public void UpdatesAreComputedFromTheUpdatesFolder()
		{
			string patches = Path.Combine(server.Root, "updates", "Patches");
			Directory.CreateDirectory(patches);
			File.WriteAllText(Path.Combine(patches, "setup.1.0.1.msp"), "patch 1.0.1");
			File.WriteAllText(Path.Combine(patches, "setup.1.0.2.msp"), "patch 1.0.2");
			File.WriteAllText(Path.Combine(patches, "setup.1.0.2.txt"), "Fixes\nthings");
			Guid hymnal = Guid.NewGuid();
			// The hymnal's folder name joins a fixed prefix and its id as 32 hex digits without
			// hyphens ("N" format).
			string prefix = "RENVATRA_LANROTOR_HYMNAL_" + hymnal.ToString("N");
			string tunes = Path.Combine(server.Root, "updates", "Tables", prefix, "Tunes");
			Directory.CreateDirectory(tunes);
			// Files are named by time; this January file is older than the february mark below, so
			// it is not counted.
			File.WriteAllText(Path.Combine(tunes, "20240101000000.sql"), "INSERT INTO [{0}] ([name]) VALUES ('Old');");
			string march = "UPDATE [{0}] SET [name]='A;B';\r\nDELETE FROM [{0}] WHERE [name]='C';";
			File.WriteAllText(Path.Combine(tunes, "20240301000000.sql"), march);
			// lastModified values travel as DateTime.ToBinary of a UTC time.
			long february = new DateTime(2024, 2, 1, 0, 0, 0, DateTimeKind.Utc).ToBinary();
			WebClient web = new WebClient();

			using (UpdateServices updates = new UpdateServices())
			{
				updates.Url = server.Url + "UpdateServices";
				LANROTORPatch patch = updates.GetURLOfUpdate("1.0.0.0", UpdatePath.Patches);
				Assert.Equal(server.Url + "updates/Patches/setup.1.0.2.msp", patch.url);
				Assert.Equal("patch 1.0.2", web.DownloadString(patch.url));
				Assert.Equal(new object[] { 11L, false, "Fixes\nthings" }, new object[] { patch.sizeInBytes, patch.isUpgrade, patch.details });
				// Nothing is newer than 1.0.2, and the Betas folder has no files, so both answers
				// carry an empty url.
				Assert.Equal("", updates.GetURLOfUpdate("1.0.2.0", UpdatePath.Patches).url);
				Assert.Equal("", updates.GetURLOfUpdate("1.0.0.0", UpdatePath.Betas).url);

				QueryChangesResult result = updates.QueryChanges3(new[] {
					new ModuleChangesRequest { type = "SYSTEM", guid = new byte[0], tables = new[] { new TableChangesRequest { tableName = "Roles" } } },
					new ModuleChangesRequest { type = "HYMNAL", guid = hymnal.ToByteArray(), tables = new[] { new TableChangesRequest { tableName = "Tunes", lastModified = february } } } },
					UpdatePath.Patches);
				TableChanges roles = result.tableChanges[0], tunesChanges = result.tableChanges[1];
				// Roles has no files, so its counts and size sum to 0; Tunes counts only the March
				// file: 0 inserts, 1 update, 1 delete, and its size is march.Length.
				Assert.Equal(new[] { 0, 0, 1, 1, march.Length }, new[] { roles.inserts + roles.updates + roles.deletes + roles.sizeOfUpdate,
					tunesChanges.inserts, tunesChanges.updates, tunesChanges.deletes, tunesChanges.sizeOfUpdate });
				Assert.Empty(result.newModules);

				GetChangesResult2 changes = updates.BeginGetTableChanges4(prefix, "Tunes", february, UpdatePath.Patches);
				Assert.Equal(march, web.DownloadString(changes.path));
				// lastUpdated is the time in the newest file's name, 20240301000000, as March 1,
				// 2024 UTC.
				Assert.Equal(new DateTime(2024, 3, 1, 0, 0, 0, DateTimeKind.Utc), DateTime.FromBinary(changes.lastUpdated));
				updates.EndGetTableChanges(changes.path);
				// After EndGetTableChanges the same path no longer downloads.
				Assert.Throws<WebException>(() => web.DownloadString(changes.path));
				// Asking again from lastUpdated finds no newer file, so the path is empty.
				Assert.Equal("", updates.BeginGetTableChanges4(prefix, "Tunes", changes.lastUpdated, UpdatePath.Patches).path);
			}
		}
	}
}
