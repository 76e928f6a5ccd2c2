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
	// J23: backup.exe's wizard; J26: the repair of a user database that will not open.
	[Collection("Windows")]
	public class UpdaterBackupTests
	{
		[Fact]
		public void BackupThenRestoreGivesBackTheEarlierUserDatabase()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			{
				backup.BackupWizard wizard = new backup.BackupWizard();
				Drive(wizard, () => Next(wizard), () => Find<TabControl>(wizard, "tabWizard").SelectedIndex == 3 && Next(wizard));
				string saved = Assert.Single(Directory.GetFiles(Globals.BackupPath, "*.bak"));
				// A service planned after the backup.
				using (OleDbConnection connection = UpdateUserDatabaseTests.Open(data.Path + "user.mdb"))
					new OleDbCommand("INSERT INTO [Services] ([id], [name]) VALUES ({guid {0f8fad5b-d9cb-469f-a165-70867728950e}}, 'Easter Day')", connection).ExecuteNonQuery();

				wizard = new backup.BackupWizard();
				ListBox backups = Find<ListBox>(wizard, "listBackups");
				string warned = Answering(DialogResult.OK, () => Drive(wizard, () => Find<RadioButton>(wizard, "radioRestore").Checked = true,
					() => Next(wizard), () => (backups.SelectedIndex = 0) == 0 && Next(wizard),
					() => Find<TabControl>(wizard, "tabWizard").SelectedIndex == 3 && Next(wizard)));
				Assert.Contains("overwrite your current user database", warned);
				Assert.Equal(new DateTime(long.Parse(Path.GetFileNameWithoutExtension(saved)) * 10000000).ToString("F"), Assert.Single(backups.Items));
				Assert.Equal(File.ReadAllBytes(saved), File.ReadAllBytes(data.Path + "user.mdb"));
				using (OleDbConnection connection = UpdateUserDatabaseTests.Open(data.Path + "user.mdb"))
					Assert.Equal(0L, Convert.ToInt64(new OleDbCommand("SELECT Count(*) FROM [Services]", connection).ExecuteScalar()));
			}
		}

		[Fact]
		public void DamagedUserDatabaseIsBackedUpCompactedThenGivenToJetcomp()
		{
			string tmpdir = Environment.GetEnvironmentVariable("TMPDIR");
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			{
				File.WriteAllText(data.Path + "user.mdb", new string('x', 4096));
				UserModule user = new UserModule(data.Path, "", null, Lectionary.GetLectionaries(data.Path, "",
					new SystemModule(data.Path, "", ModuleOpenMode.Builder), ModuleOpenMode.Builder));
				// The repair dialog: Restore (JETCOMP) the first time, Cancel the second.
				int asked = 0;
				Timer timer = new Timer();
				timer.Interval = 100;
				timer.Tick += delegate
				{
					foreach (Form form in new ArrayList(Application.OpenForms))
						if (form is RepairDataDialog && form.DialogResult == DialogResult.None)
							Find<Button>(form, ++asked == 1 ? "btnRepair" : "btnCancel").PerformClick();
				};
				timer.Start();
				Environment.SetEnvironmentVariable("TMPDIR", data.Path);
				try
				{
					Assert.False(user.OpenConnection());
				}
				finally
				{
					Environment.SetEnvironmentVariable("TMPDIR", tmpdir);
					timer.Dispose();
				}
				Assert.Equal(2, asked);
				Assert.Equal(new string('x', 4096), File.ReadAllText(Assert.Single(Directory.GetFiles(Globals.BackupPath, "*.bak"))));
				Assert.Contains("JETCOMP.exe: could not compact " + data.Path + "user.mdb: ", File.ReadAllText(data.Path + "JETCOMP.log"));
			}
		}

		static bool Next(Form wizard)
		{
			Find<Button>(wizard, "btnNext").PerformClick();
			return true;
		}
	}
}
