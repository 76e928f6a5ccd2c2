extern alias lanrotor;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using LANROTOR;
using LANROTOR.Recordsets;
using lanrotor::System.Data.OleDb;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
	// Start-up on a data folder made by the start command's install step: the system module, the
	// sample hymnal and lectionary and the Bible open and hold the seed; the user database is empty, so the
	// setup wizard comes next; a second start keeps the user's rows.
	public class SeedTests
	{
		const string MachineKey = @"Software\Ixnenor Publishing House\Lutheran Service Builder 1.0";

		[Fact]
		public void StartUpOpensTheDataFolderThatTheInstallStepMakes()
		{
			string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			string data = Path.Combine(root, "data") + Path.DirectorySeparatorChar;
			// start.sh writes DataPath to the registry this process reads (as GlobalsTests sets it up).
			if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null && !GlobalsTests.IsWritable("/etc/mono/registry"))
				Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "lanrotor-tests-registry"));
			object dataPath;
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(MachineKey))
				dataPath = key.GetValue("DataPath");
			try
			{
				Assert.Contains("Acquired path from registry", Start(data));
				Assert.Equal(data, Globals.DataPath);

				Preferences preferences = new Preferences(null);
				try
				{
					Forget();
					preferences.InitDatabases();
					using (Splash splash = new Splash(null))
						Assert.True(preferences.OpenDatabases(splash));
					Hymnal hymnal = preferences.Hymnals.FindName("Sample Hymnal");
					Assert.Equal(new[] { "O Come, O Come, Emmanuel", "Holy, Holy, Holy", "Now Thank We All Our God", "We Gather at Your Word" },
						hymnal.Hymns.ToArray(false).Select(h => h.name));
					Assert.Equal(4, hymnal.Hymns[0].Stanzas.Count);
					Assert.Equal("Meadowlark Hymn Press", hymnal.Hymns[3].GetCopyrights()[0].CopyrightHolder.name);
					Liturgy liturgy = hymnal.Liturgies[0];
					Assert.Equal(15, liturgy.elements.Count);
					Assert.Equal("Hymn", liturgy.elements[0].Role.name);
					Assert.Equal("Invocation", liturgy.elements[1].Package.Name);
					Assert.Equal(2, hymnal.Rites[0].rootElement.Elements.Count);

					Holiday christmas = preferences.Lectionaries.FindName("One-Year").Holidays.ToArray(false).Single(h => h.name == "Christmas Day");
					Assert.Equal("Luke 2:10-14", christmas.propersForYear[0]["Gospel"].reference);
					Assert.Contains("Glory to God in the highest", preferences.Bible.GetTextOfPassage(new Pericope("Luke 2:10-14")));
					Assert.True(preferences.RequiresSetup);
					foreach (LANROTOR.Module module in preferences.Hymnals.Cast<LANROTOR.Module>().Concat(preferences.Lectionaries.Cast<LANROTOR.Module>()))
						module.Close();
					Package.System.Close();
				}
				finally
				{
					Forget();
				}

				using (OleDbConnection connection = UpdateUserDatabaseTests.Open(data + "user.mdb"))
					new OleDbCommand("INSERT INTO [Locations] ([id], [name]) VALUES ({guid {0f8fad5b-d9cb-469f-a165-70867728950e}}, 'Our Church')", connection).ExecuteNonQuery();
				Assert.Contains("Update completed!", Start(data));
				using (OleDbConnection connection = UpdateUserDatabaseTests.Open(data + "user.mdb"))
					Assert.Equal("Our Church", new OleDbCommand("SELECT [name] FROM [Locations]", connection).ExecuteScalar());
			}
			finally
			{
				using (RegistryKey key = Registry.LocalMachine.CreateSubKey(MachineKey))
					if (dataPath == null) key.DeleteValue("DataPath"); else key.SetValue("DataPath", dataPath);
				Directory.Delete(root, true);
			}
		}

		// The collections are made once a process: forgotten, so that this start-up (and a later one) makes its own.
		static void Forget()
		{
			typeof(Hymnal).GetField("hymnals", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			typeof(Lectionary).GetField("lectionaries", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		// bash start.sh UpdateUserDatabase, which reads user.mdb's folder from DataPath, with the data folder given.
		static string Start(string data)
		{
			ProcessStartInfo start = new ProcessStartInfo("bash", "start.sh UpdateUserDatabase");
			start.WorkingDirectory = UpdateUserDatabaseTests.Repo;
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.EnvironmentVariables["LANROTOR_DATA"] = data;
			using (Process process = Process.Start(start))
			{
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output;
			}
		}
	}
}
