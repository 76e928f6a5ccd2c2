/*
 * Exercises Globals and Utilities helpers against real files. A user database copied from the
 * repository's template is backed up, changed and restored, or filled and compacted. Text, key
 * names and licence lists are run through their converters and read back. The backup test points
 * the machine's DataPath registry value at a temporary folder and puts the earlier value back
 * afterwards; every test deletes what it creates in a finally block.
 */
extern alias lanrotor;
using System;
using System.IO;
using System.Linq;
using LANROTOR;
using LANROTOR.Recordsets;
using lanrotor::System.Data.OleDb;
using Microsoft.Win32;
using RENVATRA;
using Xunit;

namespace Tests
{
	// LANROTOR.Globals: the user database's backups, compacting, the words of the stanza index, and
	// the keys and licences as the settings keep them.
	public class GlobalsTests
	{
		/// <summary>
		/// Registry key under LocalMachine where the program reads DataPath, the folder holding
		/// user.mdb and its backups.
		/// </summary>
		const string MachineKey = @"Software\Ixnenor Publishing House\Lutheran Service Builder 1.0";

		[Fact]
		public void BackupThenRestoreGivesBackTheEarlierUserDatabase()
		{
			// The folder ends in a separator because file names are appended to it by plain
			// concatenation, as they are to DataPath.
			string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
			Directory.CreateDirectory(data);
			File.Copy(Path.Combine(UpdateUserDatabaseTests.Repo, "bin", "Templates", "user.mdb"), data + "user.mdb");
			// DataPath in Mono's registry, as start.sh writes it (where it can't be written, in a store of the tests').
			if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null && !IsWritable("/etc/mono/registry"))
				Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "lanrotor-tests-registry"));
			RegistryKey key = Registry.LocalMachine.CreateSubKey(MachineKey);
			// The earlier value, or null when there was none, is kept so the finally block can put
			// the registry back as it was.
			object dataPath = key.GetValue("DataPath");
			key.SetValue("DataPath", data);
			try
			{
				byte[] before = File.ReadAllBytes(data + "user.mdb");
				Assert.True(Globals.BackupUser(null));
				string backup = Assert.Single(Directory.GetFiles(Globals.BackupPath, "*.bak"));
				// A row added after the backup makes the live file differ from the saved bytes, so
				// the restore is seen to replace it.
				using (OleDbConnection connection = UpdateUserDatabaseTests.Open(data + "user.mdb"))
					new OleDbCommand("INSERT INTO [Comments] ([id]) VALUES ({guid {0f8fad5b-d9cb-469f-a165-70867728950e}})", connection).ExecuteNonQuery();

				// The backup wizard lists a backup by its time and restores the one chosen.
				DateTime when = DateTime.Parse(new DateTime(long.Parse(Path.GetFileNameWithoutExtension(backup)) * 10000000).ToString("F"));
				ProgressedMethodArgs progress = new ProgressedMethodArgs(null);
				// The backup's name is a count of seconds; times 10,000,000 it gives ticks.
				// Formatting with the full pattern and parsing back keeps second precision, which
				// is enough for RestoreUser to find that backup.
				Assert.True(Globals.RestoreUser(when, progress));
				Assert.Equal(progress.Maximum, progress.Value);
				Assert.Equal(before, File.ReadAllBytes(data + "user.mdb"));
				// An empty file copies too.
				Utilities.CopyStream(new MemoryStream(), Stream.Null, progress);
				// No backup exists one second earlier, so the restore throws FileNotFoundException
				// instead of returning false.
				Assert.Throws<FileNotFoundException>(() => Globals.RestoreUser(when.AddSeconds(-1), null));
			}
			finally
			{
				if (dataPath == null) key.DeleteValue("DataPath"); else key.SetValue("DataPath", dataPath);
				key.Close();
				Directory.Delete(data, true);
			}
		}

		/// <summary>
		/// Reports whether a file can be written and deleted in the folder; any exception, such as
		/// a missing folder or denied access, gives false.
		/// </summary>
		internal static bool IsWritable(string folder)
		{
			try
			{
				// File.Delete does nothing for a missing file but throws for a missing folder, so
				// an absent folder fails here.
				File.Delete(Path.Combine(folder, Path.GetRandomFileName()));
				File.WriteAllText(Path.Combine(folder, ".lanrotor-tests"), "");
				File.Delete(Path.Combine(folder, ".lanrotor-tests"));
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		[Fact]
		public void CompactingKeepsTheRows()
		{
			string path = RecordsetTests.Copy("user.mdb");
			try
			{
				using (OleDbConnection connection = UpdateUserDatabaseTests.Open(path))
				{
					for (int i = 0; i < 100; i++)
					{
						OleDbCommand insert = new OleDbCommand("INSERT INTO [Comments] ([id], [text]) VALUES (?, ?)", connection);
						insert.Parameters.AddWithValue("@id", Guid.NewGuid());
						// 100 rows of 4 KB each add about 400 KB to the file.
						insert.Parameters.AddWithValue("@text", new byte[4096]);
						insert.ExecuteNonQuery();
					}
					// Only 10 rows survive, so compacting should bring the file under half its
					// size.
					new OleDbCommand("DELETE FROM [Comments] WHERE [rowid] > 10", connection).ExecuteNonQuery();
				}
				long size = new FileInfo(path).Length;
				Assert.True(Globals.CompactDatabase(path));
				Assert.True(new FileInfo(path).Length < size / 2);
				using (OleDbConnection connection = UpdateUserDatabaseTests.Open(path))
				{
					Assert.Equal(10, new OleDbCommand("SELECT Count(*) FROM [Comments]", connection).ExecuteScalar());
					Assert.Equal(1, new OleDbCommand("SELECT Count(*) FROM [Properties] WHERE [name]='Version'", connection).ExecuteScalar());
				}
				Assert.False(Globals.CompactDatabase(path + ".none"));
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void IndexWordsAreTheTextsPlainLowerCaseWordsEachOnce()
		{
			string longWord = new string('x', 60);
			// Tags and &nbsp; separate words. Text is lower-cased and loses accents, so Wört
			// becomes wort. Commas, semicolons and the apostrophe go, while * and ? stay.
			// ever-lasting splits in two, God is listed once, and the 60-letter word is cut to 50.
			Assert.Equal(new[] { "a", "mighty", "fortress", "is", "our", "god", "gods", "ever", "lasting", "wort", "e*", "lob?", new string('x', 50) },
				Globals.GetIndexWords("<P>A mighty <B>fortress</B> is our&nbsp;God,<BR>\r\nGod\u2019s ever-lasting W\u00f6rt; \u00e9* Lob?</P> " + longWord).Cast<string>());
			Assert.Empty(Globals.GetIndexWords(null));
			Assert.Empty(Globals.GetIndexWords("<P>&nbsp;</P>"));
		}

		[Fact]
		public void KeysAndLicencesReadBackAsWritten()
		{
			foreach (KeySignature key in Enum.GetValues(typeof(KeySignature)))
				Assert.Equal(key, Globals.StringToKeySignature(Globals.KeySignatureToString(key)));
			Assert.Equal("", Globals.KeySignatureToString(KeySignature.Unknown));
			Assert.Equal(new[] { "F#", "Bb", "C#m", "Ebm" }, Array.ConvertAll(new[] { KeySignature.FSharp, KeySignature.BFlat, KeySignature.CSharpMinor, KeySignature.EFlatMinor }, Globals.KeySignatureToString));
			// Reading trims spaces and ignores letter case, so " f#M " is F-sharp minor.
			Assert.Equal(KeySignature.FSharpMinor, Globals.StringToKeySignature(" f#M "));
			Assert.Equal(KeySignature.Unknown, Globals.StringToKeySignature("H"));
			Assert.Equal(KeySignature.Unknown, Globals.StringToKeySignature(null));

			// As Preferences keeps them in the settings file.
			string path = Path.GetTempFileName();
			try
			{
				MusicLicense first = new MusicLicense();
				first.name = "Hymn Licence";
				first.number = "12 345";
				MusicLicense second = new MusicLicense();
				second.name = "Other";
				IniFile ini = new IniFile(path);
				ini.SetMultiString("General", "MusicLicenses", Globals.CompressLicenses(new[] { first, second }));
				ini.Save();
				MusicLicense[] licenses = Globals.ExplodeLicenses(new IniFile(path).GetMultiString("General", "MusicLicenses", new string[0]));
				Assert.Equal(new[] { "Hymn Licence/12 345", "Other/" }, Array.ConvertAll(licenses, l => l.name + "/" + l.number));

				ini.SetMultiString("General", "MusicLicenses", Globals.CompressLicenses(new MusicLicense[0]));
				ini.Save();
				Assert.Empty(Globals.ExplodeLicenses(new IniFile(path).GetMultiString("General", "MusicLicenses", new string[0])));
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void TheNewestPatchAboveTheRunningVersionIsPickedWhereverItsFolderIs()
		{
			string folder = Path.Combine("/tmp/tmp.D8Cnds67mV/inst.2/bin", "Patches");
			string[] patches = Array.ConvertAll(new[] { "setup.1.0.0.msp", "setup.1.0.3.exe", "setup.1.0.2.msp", "setup.0.9.9.msp", "setup.1.0.3.txt" }, name => Path.Combine(folder, name));
			// Running 1.0.0, the 1.0.3 file wins over 1.0.2, over 1.0.0 (not above the running
			// version) and over 0.9.9.
			Assert.Equal(patches[1], Utilities.GetMostRecentFile(patches, new[] { 1, 0, 0 }));
			// Running 1.0.3, no file is newer, and the result is an empty string rather than null.
			Assert.Equal("", Utilities.GetMostRecentFile(patches, new[] { 1, 0, 3 }));
		}
	}
}
