extern alias lanrotor;
using System.IO;
using lanrotor::System.Data.OleDb;
using Xunit;

namespace Tests
{
	// The Jet stand-in raises the NativeError numbers that the code's retry and create-on-demand branches read.
	public class DataTests
	{
		[Fact]
		public void MissingFileAndMissingTableRaiseJetsNativeErrors()
		{
			string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".mdb");
			OleDbException missingFile = Assert.Throws<OleDbException>(() => UpdateUserDatabaseTests.Open(path));
			Assert.Equal(-534578963, missingFile.Errors[0].NativeError);
			// The failed open doesn't create the file.
			Assert.False(File.Exists(path));

			File.Copy(Path.Combine(UpdateUserDatabaseTests.Repo, "bin", "Templates", "user.mdb"), path);
			try
			{
				using (OleDbConnection connection = UpdateUserDatabaseTests.Open(path))
				{
					OleDbCommand count = new OleDbCommand("SELECT Count([word]) FROM [StanzasIndex] WHERE ([word]=?);", connection);
					count.Parameters.AddWithValue("@word", "grace");
					// A missing table raises its own native error, distinct from the missing
					// file's.
					OleDbException missingTable = Assert.Throws<OleDbException>(() => count.ExecuteScalar());
					Assert.True(missingTable.Errors.Count > 0 && missingTable.Errors[0].NativeError == -524420377);
					// StanzasIndex then makes the table and tries again.
					new OleDbCommand("CREATE TABLE [StanzasIndex] ([id] UNIQUEIDENTIFIER PRIMARY KEY, [word] VARCHAR(50), [modified2] IMAGE, [stanzaIDs] IMAGE);", connection).ExecuteNonQuery();
					// The same command, once the table exists, counts 0 as an int.
					Assert.Equal(0, (int)count.ExecuteScalar());
				}
			}
			finally
			{
				File.Delete(path);
			}
		}
	}
}
