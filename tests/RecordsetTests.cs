/*
 * Each test works on its own copy of a template database under the temp folder, deleted in a
 * finally block, and reaches it only through Items, whose constructor opens the table on the given
 * connection. The first test writes rows, then reopens the file on fresh connections to check what
 * was really stored, including what Revert and the stream copy leave behind. The second test
 * builds an older Items table by hand and checks that opening the recordset adds the missing
 * columns while keeping the row.
 */
extern alias lanrotor;
using System;
using System.Collections.Generic;
using System.IO;
using lanrotor::System.Data.OleDb;
using RENVATRA;
using RENVATRA.Recordsets;
using Xunit;

namespace Tests
{
	// Records go through Record2 and Recordset2 to a SQLite file by the OleDb stand-in: read, changed,
	// added, deleted, taken back, written to a stream and read from it.
	public class RecordsetTests
	{
		/// <summary>
		/// The field names in this schema are the keys the tests use with item["..."]; the third
		/// argument gives a size for strings and fixed byte fields, and data has none.
		/// </summary>
		public sealed class Item : Record2<Item, Items>
		{
			static readonly Record2FieldSchema[] fields = {
				new Record2FieldSchema("id", typeof(Guid)), new Record2FieldSchema("created2", typeof(byte[]), 8),
				new Record2FieldSchema("createdBy", typeof(string), 50), new Record2FieldSchema("modified2", typeof(byte[]), 8),
				new Record2FieldSchema("modifiedBy", typeof(string), 50), new Record2FieldSchema("order", typeof(int)),
				new Record2FieldSchema("name", typeof(string), 150), new Record2FieldSchema("parentID", typeof(Guid)),
				new Record2FieldSchema("isPublic", typeof(bool)), new Record2FieldSchema("data", typeof(byte[])) };
			protected override Record2FieldSchema[] schema { get { return fields; } }
		}

		public sealed class Items : Recordset2<Item, Items>
		{
			/// <summary>
			/// Each DataSchemaChanged event is kept as "Add name" or "Drop name", so a test can
			/// check which columns opening the table added.
			/// </summary>
			public readonly List<string> changes = new List<string>();
			/// <summary>
			/// The ORDER BY text sets the row order, which the name arrays asserted below depend
			/// on; "tester" is the user name later read back as createdBy.
			/// </summary>
			public Items(OleDbConnection connection) : base(new[] { "order", "name", "parentID" }, "Items", "tester", " ORDER BY [order] ASC", false)
			{
				// The handler is attached before Open, so events raised while the table is opened
				// and conformed land in changes.
				DataSchemaChanged += e => changes.Add((e.type == DataSchemaChangeType.Add ? "Add " : "Drop ") + e.columnName);
				Open(connection);
			}
		}

		/// <summary>
		/// Each record gets a fresh parentID, so comparing parentID after a reload shows it is the
		/// same row; Add must return true.
		/// </summary>
		static Item New(Items items, int order, string name, bool isPublic, byte[] data)
		{
			Item item = new Item();
			item["order"] = order;
			item["name"] = name;
			item["parentID"] = Guid.NewGuid();
			item["isPublic"] = isPublic;
			item["data"] = data;
			Assert.True(items.Add(item));
			return item;
		}

		[Fact]
		public void RecordsRoundTripThroughTheirRecordset()
		{
			string path = Copy("user.mdb");
			try
			{
				Item first, second;
				// Three connections in turn: a value seen on the later ones was written to the
				// file, not only held in memory.
				using (OleDbConnection connection = UpdateUserDatabaseTests.Open(path))
				{
					// The table is missing: it is made from the record's schema.
					Items items = new Items(connection);
					Assert.Equal(0, items.Count);
					first = New(items, 1, "first", true, new byte[] { 1, 2, 3 });
					second = New(items, 2, "second", false, new byte[0]);
					Assert.True(items.HasChanges);
					items.Save();
					Assert.False(items.HasChanges);
					Assert.Equal("tester", first.createdBy);
					// On a first save the created and modified stamps are the same value.
					Assert.Equal(first.created, first.modified);
				}
				using (OleDbConnection connection = UpdateUserDatabaseTests.Open(path))
				{
					Items items = new Items(connection);
					Assert.Equal(new[] { "first", "second" }, Array.ConvertAll(items.ToArray(), i => (string)i["name"]));
					Item item = items.Find(first.id);
					Assert.Equal(first["parentID"], item["parentID"]);
					// isPublic and data are read when first asked for.
					Assert.Equal(true, item["isPublic"]);
					Assert.Equal(new byte[] { 1, 2, 3 }, item["data"]);
					// Find returns null for an id not in the table.
					Assert.Null(items.Find(Guid.NewGuid()));

					item["name"] = "changed";
					// This rename is saved at once, so the Revert below keeps it: the names after
					// Revert are "changed" and "second".
					item.Save();
					// A field's value compares by its items, a missing one among them too.
					Assert.True(Utilities.ValuesEqual(new[] { null, "9:00" }, new[] { null, "9:00" }));
					items.Find(second.id).Delete();
					Item third = New(items, 3, "third", true, null);
					item["data"] = new byte[] { 9 };
					Assert.True(items.HasChanges);
					// Revert undoes only what is unsaved here: the delete of second, the add of
					// third (left detached), and data set to { 9 }.
					items.Revert();
					Assert.False(items.HasChanges);
					Assert.True(third.IsDetached);
					Assert.Equal(new[] { "changed", "second" }, Array.ConvertAll(items.ToArray(), i => (string)i["name"]));
					Assert.Equal(new byte[] { 1, 2, 3 }, item["data"]);

					items.Find(second.id).Delete();
					// Now second is gone for good, so the last connection reads only "changed".
					items.Save();

					// A record written to a stream is read back as a new record of another table.
					MemoryStream stream = new MemoryStream();
					item.ToStream(new BinaryWriter(stream));
					stream.Position = 0;
					BinaryReader reader = new BinaryReader(stream);
					// ToStream writes the type name first; reading it here leaves the stream at
					// the record's own data for FromStream.
					Assert.Equal("Item", reader.ReadString());
					string copyPath = Copy("user.mdb");
					try
					{
						using (OleDbConnection copyConnection = UpdateUserDatabaseTests.Open(copyPath))
						{
							Item copy = new Items(copyConnection).FromStream(reader);
							Assert.Equal(item.id, copy.id);
							// A second Items on the same connection reads the table afresh, so a
							// count of 1 shows the copy was stored.
							Assert.Equal(1, new Items(copyConnection).Count);
						}
					}
					finally
					{
						File.Delete(copyPath);
					}
				}
				using (OleDbConnection connection = UpdateUserDatabaseTests.Open(path))
				{
					Items items = new Items(connection);
					Assert.Equal(new[] { "changed" }, Array.ConvertAll(items.ToArray(), i => (string)i["name"]));
					// The { 9 } that Revert dropped never reached the file.
					Assert.Equal(new byte[] { 1, 2, 3 }, items[0]["data"]);
				}
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void AnOlderTableIsBroughtToTheRecordSchemaKeepingItsRows()
		{
			string path = Copy("user.mdb");
			try
			{
				using (OleDbConnection connection = UpdateUserDatabaseTests.Open(path))
				{
					// The older table lacks most of the schema's columns and types isPublic as
					// text; the row below leaves isPublic empty.
					new OleDbCommand("CREATE TABLE [Items] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [order] INT, [name] VARCHAR(150), [isPublic] VARCHAR(5))", connection).ExecuteNonQuery();
					new OleDbCommand("INSERT INTO [Items] ([id], [order], [name]) VALUES ({guid {0f8fad5b-d9cb-469f-a165-70867728950e}}, 1, 'kept')", connection).ExecuteNonQuery();
					Items items = new Items(connection);
					Assert.Contains("Add data", items.changes);
					Assert.Contains("Add modified2", items.changes);
					Item item = items[0];
					Assert.Equal("kept", item["name"]);
					item["isPublic"] = true;
					item["data"] = new byte[] { 4 };
					item.Save();
					// Read back by a new recordset, the saved isPublic comes out as the bool true.
					Assert.Equal(true, new Items(connection)[0]["isPublic"]);
					// A column that can't be added leaves the table unlike the schema, and says so.
					Assert.False(Data.ConformTableToSchema(new System.Data.DataTable { Columns = { "x" } }, new System.Data.DataTable("None"), connection, false, true));
				}
			}
			finally
			{
				File.Delete(path);
			}
		}

		internal static string Copy(string template)
		{
			// A random name keeps runs and tests from sharing a file.
			string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".mdb");
			File.Copy(Path.Combine(UpdateUserDatabaseTests.Repo, "bin", "Templates", template), path);
			return path;
		}
	}
}
