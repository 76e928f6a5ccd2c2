/*
 * Drives backup.exe's wizard and the repair of damaged modules on a throwaway data folder. The
 * backup and restore run through Drive and Answering, and the repair dialogs are answered by a
 * timer of this file's own. A backup lands in Globals.BackupPath as a .bak file named by a tick
 * count divided by 10,000,000, which the restore list turns back into a date. The clone test
 * copies a module file and adds the copy to its collection.
 */
extern alias lanrotor;
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using LANROTOR;
using lanrotor::System.Data.OleDb;
using Xunit;
using static Tests.UpdaterDataFolder;

namespace Tests
{
	// backup.exe's wizard, and the repair of a user database that will not open.
	[Collection("Windows")]
	public class UpdaterBackupTests
	{
		[Fact]
		public void BackupThenRestoreGivesBackTheEarlierUserDatabase()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			{
				backup.BackupWizard wizard = new backup.BackupWizard();
				// Next from the first page, then wait until tab 3 shows before the last Next
				// finishes the backup.
				Drive(wizard, () => Next(wizard), () => Find<TabControl>(wizard, "tabWizard").SelectedIndex == 3 && Next(wizard));
				string saved = Assert.Single(Directory.GetFiles(Globals.BackupPath, "*.bak"));
				// A service planned after the backup.
				using (OleDbConnection connection = UpdateUserDatabaseTests.Open(data.Path + "user.mdb"))
					new OleDbCommand("INSERT INTO [Services] ([id], [name]) VALUES ({guid {0f8fad5b-d9cb-469f-a165-70867728950e}}, 'Easter Day')", connection).ExecuteNonQuery();

				// An empty file named notes.bak; the assert below expects a single list entry, so
				// only the real backup is listed.
				File.WriteAllText(Globals.BackupPath + "notes.bak", "");
				wizard = new backup.BackupWizard();
				ListBox backups = Find<ListBox>(wizard, "listBackups");
				// The first step is a plain assignment, always true. Choosing the first backup
				// brings up the overwrite warning, which is answered OK and collected.
				string warned = Answering(DialogResult.OK, () => Drive(wizard, () => Find<RadioButton>(wizard, "radioRestore").Checked = true,
					() => Next(wizard), () => (backups.SelectedIndex = 0) == 0 && Next(wizard),
					() => Find<TabControl>(wizard, "tabWizard").SelectedIndex == 3 && Next(wizard)));
				Assert.Contains("overwrite your current user database", warned);
				// The name times 10,000,000 gives the DateTime's ticks, shown in the long "F"
				// format.
				Assert.Equal(new DateTime(long.Parse(Path.GetFileNameWithoutExtension(saved)) * 10000000).ToString("F"), Assert.Single(backups.Items));
				Assert.Equal(File.ReadAllBytes(saved), File.ReadAllBytes(data.Path + "user.mdb"));
				using (OleDbConnection connection = UpdateUserDatabaseTests.Open(data.Path + "user.mdb"))
					Assert.Equal(0L, Convert.ToInt64(new OleDbCommand("SELECT Count(*) FROM [Services]", connection).ExecuteScalar()));
			}
		}

		// A damaged user.mdb is backed up, compacted, then given to JETCOMP (Restore); a damaged library module
		// is put back from the installed copy (Reinstall).
		[Fact]
		public void DamagedDatabasesAreRepairedAsTheCodeSays()
		{
			string tmpdir = Environment.GetEnvironmentVariable("TMPDIR");
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			{
				// 4096 characters of 'x' do not form a database, so both modules fail to open.
				File.WriteAllText(data.Path + "user.mdb", new string('x', 4096));
				File.WriteAllText(data.Path + "Hymnals/Sample.mdb", new string('x', 4096));
				// The installed copy, in the install folder's templates (here the tests' folder).
				Directory.CreateDirectory(Globals.InstallPath + "Templates/Hymnals");
				File.Copy(Template("Hymnals/Sample.mdb"), Globals.InstallPath + "Templates/Hymnals/Sample.mdb");
				LectionaryCollection lectionaries = Lectionary.GetLectionaries(data.Path, "", new SystemModule(data.Path, "", ModuleOpenMode.Builder), ModuleOpenMode.Builder);
				UserModule user = new UserModule(data.Path, "", null, lectionaries);
				// The repair dialog: Restore (JETCOMP) the first time, Cancel the second, Reinstall the third.
				int asked = 0;
				Timer timer = new Timer();
				timer.Interval = 100;
				timer.Tick += delegate
				{
					// The DialogResult check skips a dialog already answered but still closing, so
					// no dialog counts twice.
					foreach (Form form in new ArrayList(Application.OpenForms))
						if (form is RepairDataDialog && form.DialogResult == DialogResult.None)
							Find<Button>(form, ++asked == 2 ? "btnCancel" : "btnRepair").PerformClick();
				};
				timer.Start();
				Environment.SetEnvironmentVariable("TMPDIR", data.Path);
				try
				{
					// The user module asks twice, Restore and then Cancel, and stays closed; the
					// hymnal asks a third time, is reinstalled from the template and opens.
					Assert.False(user.OpenConnection());
					Assert.True(lectionaries.Hymnals[0].OpenConnection());
				}
				finally
				{
					// Restores TMPDIR and removes the template folder even if an open throws.
					Environment.SetEnvironmentVariable("TMPDIR", tmpdir);
					timer.Dispose();
					Directory.Delete(Globals.InstallPath + "Templates", true);
				}
				Assert.Equal(3, asked);
				Assert.Equal(new string('x', 4096), File.ReadAllText(Assert.Single(Directory.GetFiles(Globals.BackupPath, "*.bak"))));
				Assert.Contains("JETCOMP.exe: could not compact " + data.Path + "user.mdb: ", File.ReadAllText(data.Path + "JETCOMP.log"));
				Assert.Equal(File.ReadAllBytes(Template("Hymnals/Sample.mdb")), File.ReadAllBytes(data.Path + "Hymnals/Sample.mdb"));
				// Closes the hymnal's connection before the data folder is deleted.
				lectionaries.Hymnals[0].Close();
			}
		}

		// A clone is a copy of the module's file under a new name, added to its collection.
		[Fact]
		public void ALectionaryIsClonedUnderANewName()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			{
				File.Copy(Template("Lectionaries/One-Year.mdb"), data.Path + "Lectionaries/One-Year.mdb");
				LectionaryCollection lectionaries = Lectionary.GetLectionaries(data.Path, "", new SystemModule(data.Path, "", ModuleOpenMode.Builder), ModuleOpenMode.Builder);
				Lectionary original = lectionaries[0];
				// The clone goes after the original, at index 1, as a "Copy of" file beside it.
				Lectionary clone = lectionaries.Clone(original);
				Assert.Equal(new[] { original, clone }, new[] { lectionaries[0], lectionaries[1] });
				Assert.True(File.Exists(data.Path + "Lectionaries/Copy of " + original.Name + ".mdb"));
			}
		}

		/// <summary>
		/// Returns true so it can be chained in Drive steps.
		/// </summary>
		static bool Next(Form wizard)
		{
			Find<Button>(wizard, "btnNext").PerformClick();
			return true;
		}
	}
}
