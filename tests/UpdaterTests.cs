using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LANROTOR;
using LANROTOR.UpdateServices;
using TheApp = LutheranServiceBuilder.Update.TheApp;
using Microsoft.Win32;
using Xunit;
using static Tests.UpdaterDataFolder;

// The tests that name a data folder in the registry (as the programs find it) or open a program's modules
// must not run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	// A data folder as start.sh makes it (user.mdb, system.mdb, Hymnals/, Lectionaries/), the DataPath of Mono's
	// registry while it lives. A program finds its hymnals and lectionaries once, in its data folder: while it
	// lives, they are this folder's.
	public sealed class UpdaterDataFolder : IDisposable
	{
		const string MachineKey = @"Software\Ixnenor Publishing House\Lutheran Service Builder 1.0";
		static readonly FieldInfo[] found = { typeof(Hymnal).GetField("hymnals", BindingFlags.NonPublic | BindingFlags.Static),
			typeof(Lectionary).GetField("lectionaries", BindingFlags.NonPublic | BindingFlags.Static) };
		public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName()) + "/";
		private readonly object dataPath;
		private readonly object[] before = new object[found.Length];

		public UpdaterDataFolder()
		{
			Directory.CreateDirectory(Path + "Hymnals");
			Directory.CreateDirectory(Path + "Lectionaries");
			File.Copy(Template("user.mdb"), Path + "user.mdb");
			File.Copy(Template("system.mdb"), Path + "system.mdb");
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(MachineKey))
			{
				dataPath = key.GetValue("DataPath");
				key.SetValue("DataPath", Path);
			}
			for (int i = 0; i < found.Length; i++)
			{
				before[i] = found[i].GetValue(null);
				found[i].SetValue(null, null);
			}
		}

		public static string Template(string name)
		{
			return System.IO.Path.Combine(UpdateUserDatabaseTests.Repo, "bin", "Templates", name);
		}

		public void Dispose()
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(MachineKey))
				if (dataPath == null) key.DeleteValue("DataPath"); else key.SetValue("DataPath", dataPath);
			for (int i = 0; i < found.Length; i++)
				found[i].SetValue(null, before[i]);
			Directory.Delete(Path, true);
		}

		// Runs work while a timer answers each message box with answer; gives back their texts.
		public static string Answering(DialogResult answer, MethodInvoker work)
		{
			string texts = "";
			using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
			{
				timer.Interval = 100;
				timer.Tick += delegate
				{
					foreach (Form form in new System.Collections.ArrayList(Application.OpenForms))
						if (form.GetType().Name == "MessageBoxForm" && form.DialogResult == DialogResult.None)
						{
							// Mono's message box draws its text, kept in msgbox_text.
							texts += form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form) + "\n";
							form.DialogResult = answer;
						}
				};
				timer.Start();
				work();
			}
			return texts;
		}

		// Shows form; a timer runs the steps in turn, each on ticks until it answers true (for a minute at most),
		// then closes the form.
		public static void Drive(Form form, params Func<bool>[] steps)
		{
			int next = 0;
			DateTime end = DateTime.Now.AddMinutes(1);
			using (form)
			using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
			{
				timer.Interval = 100;
				timer.Tick += delegate
				{
					timer.Stop();
					if (steps[next]()) next++;
					if (next < steps.Length && DateTime.Now < end) timer.Start(); else if (!form.IsDisposed) form.Close();
				};
				form.Shown += delegate { timer.Start(); };
				form.ShowDialog();
			}
			Assert.True(next == steps.Length, "step " + next + " of " + form.Name + " never came");
		}

		public static T Find<T>(Form form, string name) where T : Control
		{
			return (T)form.Controls.Find(name, true)[0];
		}
	}

	// update.exe's window (TheApp) against the stand-in server, whose updates folder the test fills.
	[Collection("Windows")]
	public class UpdaterTests : IClassFixture<ServicesServer>
	{
		private readonly ServicesServer server;

		public UpdaterTests(ServicesServer server)
		{
			this.server = server;
		}

		[Fact]
		public void NothingNewerGivesNoUpdates()
		{
			using (new UpdaterDataFolder())
			{
				TheApp app = new TheApp();
				Drive(app, () => Find<Label>(app, "labelNone").Visible && !Find<Button>(app, "btnNext").Visible);
			}
		}

		[Fact]
		public void NewerPatchIsOfferedDownloadedAndGivenToTheInstallerOnExit()
		{
			string patches = Path.Combine(server.Root, "updates", "Patches");
			Directory.CreateDirectory(patches);
			File.WriteAllText(Path.Combine(patches, "setup.1.0.1.msp"), "patch 1.0.1");
			File.WriteAllText(Path.Combine(patches, "setup.1.0.1.txt"), "Fixes the calendar.\nAdds hymns.");
			foreach (string channel in new[] { "ChaplainPatches", "Betas" })
			{
				Directory.CreateDirectory(Path.Combine(server.Root, "updates", channel));
				File.WriteAllText(Path.Combine(server.Root, "updates", channel, "setup.1.0.2.msp"), channel);
			}
			string local = Globals.InstallPath + "Patches/setup.1.0.1.msp", temp = Path.Combine(server.Root, "temp");
			Directory.CreateDirectory(temp);
			string path = Environment.GetEnvironmentVariable("PATH"), tmpdir = Environment.GetEnvironmentVariable("TMPDIR");
			try
			{
				string offer = null, details = null;
				using (new UpdaterDataFolder())
				{
					TheApp app = new TheApp();
					string asked = Answering(DialogResult.Yes, () => Drive(app, () =>
					{
						offer = Find<Label>(app, "labelPatch").Text;
						details = Find<RENVATRA.Dialogs.Html.HtmlBox2>(app, "htmlBox1").Html;
						Find<Button>(app, "btnNext").PerformClick();
						return true;
					}));
					Assert.Contains("must be closed to execute the patch", asked);
				}
				Assert.StartsWith("A patch for Lutheran Service Builder is available for download.", offer);
				Assert.Contains("Fixes the calendar.\r\nAdds hymns.", details);
				Assert.Equal("patch 1.0.1", File.ReadAllText(local));
				Assert.Equal(local, TheApp.Patch);
				// The other channels' newer patches are for other editions and settings: asked behind that check.
				using (UpdatePackage package = new UpdatePackage())
					foreach (UpdatePath channel in new[] { UpdatePath.ChaplainPatches, UpdatePath.Betas })
						Assert.EndsWith(channel + "/setup.1.0.2.msp", package.Server.GetURLOfUpdate("0.0.0.0", channel).url);

				// After the window, Program.Main gives the patch to Windows Installer (here its stand-in).
				Environment.SetEnvironmentVariable("PATH", Path.Combine(UpdateUserDatabaseTests.Repo, "stubs", "Msiexec") + ":" + path);
				Environment.SetEnvironmentVariable("TMPDIR", temp);
				Assert.Equal(true, typeof(TheApp).Assembly.GetType("LutheranServiceBuilder.Update.Program")
					.GetMethod("ExecutePatch", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { TheApp.Patch }));
				string log = Path.Combine(temp, "msiexec.log");
				for (int i = 0; i < 100 && !File.Exists(log); i++)
					Thread.Sleep(100);
				Assert.EndsWith(" msiexec \"/p\" \"" + TheApp.Patch + "\" \"/qb\" \"REINSTALL=ALL\" \"REINSTALLMODE=omus\"\n", File.ReadAllText(log));
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
				Environment.SetEnvironmentVariable("TMPDIR", tmpdir);
				TheApp.Patch = null;
				Directory.Delete(Globals.InstallPath + "Patches", true);
				Directory.Delete(Path.Combine(server.Root, "updates"), true);
				Directory.CreateDirectory(Path.Combine(server.Root, "updates"));
			}
		}

		[Fact]
		public void TableChangesForTheSeededHymnalChangeAHymnsText()
		{
			// The Sample Hymnal's id (data/Hymnals/Sample.sql) and the first stanza of its first hymn.
			string changes = Path.Combine(server.Root, "updates", "Tables", "RENVATRA_LANROTOR_HYMNAL_c6717afa189057bf8213a3b57ed7f84f", "Stanzas");
			Directory.CreateDirectory(changes);
			File.WriteAllText(Path.Combine(changes, "20240301000000.sql"),
				"UPDATE [{0}] SET [text]='<P>O come, O come, Emmanuel!</P>' WHERE [id]={{guid {{d0b55047-9b93-5063-9d27-166a8dbade2f}}}};");
			try
			{
				using (UpdaterDataFolder data = new UpdaterDataFolder())
				{
					File.Copy(Template("Hymnals/Sample.mdb"), data.Path + "Hymnals/Sample.mdb");
					TheApp app = new TheApp();
					string offer = null, told = Answering(DialogResult.OK, () => Drive(app, () =>
					{
						offer = Find<Label>(app, "labelData").Text;
						Find<Button>(app, "btnNext").PerformClick();
						return true;
					}, () => Find<Label>(app, "labelNone").Visible));
					Assert.StartsWith("There is 1 updated record available for download.", offer);
					Assert.Contains("successfully updated", told);
					// The program's next start reads the new text.
					typeof(Hymnal).GetField("hymnals", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
					Hymnal hymnal = Hymnal.GetHymnals(data.Path, "", new SystemModule(data.Path, "", ModuleOpenMode.Normal), ModuleOpenMode.Normal).FindName("Sample Hymnal");
					hymnal.OpenConnection();
					Assert.Equal("<P>O come, O come, Emmanuel!</P>", hymnal.Hymns[0].Stanzas[0].text);
					hymnal.Close();
				}
			}
			finally
			{
				Directory.Delete(Path.Combine(server.Root, "updates", "Tables"), true);
			}
		}
	}
}
