using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LANROTOR;
using LANROTOR.Dialogs;
using LANROTOR.Recordsets;
using RENVATRA.Dialogs.Html;
using Xunit;
using static Tests.SearchTests;
using static Tests.UpdaterDataFolder;

namespace Tests
{
	// The Editor task (Tools > Edit My Worship Resources), the user's own resources in user.mdb.
	[Collection("Windows")]
	public class EditorTests
	{
		static void New(RecordTreeEx tree)
		{
			// This is the protected handler the "New ..." link raises, invoked directly.
			typeof(RecordTreeEx).GetMethod("OnNewRecord", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tree, new object[] { EventArgs.Empty });
		}

		static void Next(Form wizard)
		{
			Field<Button>(wizard, "btnNext").PerformClick();
		}

		// The hymn wizard: a name, one stanza, no music, a text author, public domain.
		static void MakeHymn(HymnWizard2 wizard)
		{
			Find<TextBox>(wizard, "textName").Text = "Praise to the Lamb";
			Next(wizard);
			Field<Button>(wizard, "btnNewStanza").PerformClick();
			// "Zebulun" is the word searched for below, in lower case.
			Field<HtmlBox2>(wizard, "htmlStanzaText").Html = "<P>Worthy is the Lamb, the Lamb of Zebulun</P>";
			Next(wizard);
			// These pages, music among them, are passed with nothing entered.
			Next(wizard);
			Next(wizard);
			Find<Button>(Field<Control>(wizard, "authorsEditor"), "btnAdd").PerformClick();
			// The line of the author just added.
			Find<TextBox>(wizard, "textLine").Text = "Jane Doe";
			Next(wizard);
			Find<Button>(Field<Control>(wizard, "copyrightsEditor"), "btnAdd").PerformClick();
			Find<ComboBox>(wizard, "comboHolder").SelectedItem = CopyrightHolder.PublicDomain;
			Next(wizard);
		}

		[Fact]
		public void TheUsersHymnElementCollectAndTuneAreSavedListedAndTheHymnIsFoundBySearch()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			using (TheApp app = Start(data))
			{
				app.miEditMyResources.PerformClick();
				EditorTask editor = Task<EditorTask>(app.editorTaskSet);
				editor.EditHymns();
				// Doing fills in the wizard that New opens.
				ShellTests.Doing<HymnWizard2>(MakeHymn, () => New(Field<RecordTreeEx>(editor, "treeHymns")));
				foreach (string kind in new[] { "Elements", "Collects" })
				{
					// EditElements and EditCollects are public. New adds one record of each kind
					// under its default name.
					typeof(EditorTask).GetMethod("Edit" + kind).Invoke(editor, null);
					New(Field<RecordTreeEx>(editor, "tree" + kind));
				}
				// A tune through Edit My Tunes..., given the hymn's credits and a meter; OK saves it.
				Hymn made = app.Preferences.Hymnals.User.Hymns[0];
				ShellTests.Doing<TunesDialog>(d =>
				{
					Find<Button>(d, "btnAdd").PerformClick();
					Tune tune = (Tune)Field<RecordTree>(d, "recordTree").SelectedRecord;
					// The tune is given the hymn's credits; its meter is read back below.
					tune.authors = made.GetAuthors();
					tune.copyrights = made.GetCopyrights();
					Field<TuneEditor>(d, "tuneEditor").textMeter.Text = "8.7.8.7";
					Find<Button>(d, "btnOK").PerformClick();
				}, () => typeof(EditorTask).GetMethod("btnEditTunes_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new object[] { null, EventArgs.Empty }));
				Assert.True(editor.Save(true));
				Assert.Equal(new[] { "New Hymn...", "Praise to the Lamb" }, Results(Field<RecordTreeEx>(editor, "treeHymns").Nodes));
				Assert.Equal(new[] { "New Element...", "New Element" }, Results(Field<RecordTreeEx>(editor, "treeElements").Nodes));

				Hymnal user = app.Preferences.Hymnals.User;
				// Closed so that the records below are read again from user.mdb, not from memory.
				foreach (IRecordset records in new IRecordset[] { user.Hymns, user.Elements, user.Collects, user.Tunes })
					records.Close();
				Hymn hymn = user.Hymns.ToArray(false).Single();
				Assert.Equal(new object[] { "Praise to the Lamb", "Text: Jane Doe, st. 1", CopyrightHolder.PublicDomain.name },
					new object[] { hymn.name, hymn.GetAuthors()[0].ToString(), hymn.GetCopyrights()[0].CopyrightHolder.name });
				Assert.Equal(new[] { "New Element", "New Collect", "New Tune", "8.7.8.7" }, new[] { user.Elements[0].name, user.Collects[0].name, user.Tunes[0].name, user.Tunes[0].meter });

				app.miFindHymn.PerformClick();
				SearchTask search = Task<SearchTask>(app.searchTaskSet);
				Control controls = Field<Control>(search, "hymnSearch");
				Find<TextBox>(controls, "textText").Text = "zebulun";
				HymnResultTree results = Field<HymnResultTree>(search, "listResults");
				Searched(results, () => Find<Button>(controls, "btnSearch").PerformClick());
				// The user's hymns come under one node of their own.
				Assert.Equal(new[] { "My Worship Resources" }, results.Nodes.Cast<RENVATRA.INode>().Select(node => node.Text));
				Assert.Equal(new[] { "Praise to the Lamb" }, Results(results.Nodes));
				app.Close();
			}
		}

		// A hymn of the user's that a service uses is deleted on the user's yes; the service, read again,
		// keeps its hymn element, without a hymn; the hymn and its stanzas are gone from user.mdb.
		[Fact]
		public void AUserHymnThatAServiceUsesIsDeletedTheServiceKeepsItsElementWithoutAHymn()
		{
			using (UpdaterDataFolder data = new UpdaterDataFolder())
			using (TheApp app = Start(data))
			{
				app.miEditMyResources.PerformClick();
				EditorTask editor = Task<EditorTask>(app.editorTaskSet);
				editor.EditHymns();
				RecordTreeEx tree = Field<RecordTreeEx>(editor, "treeHymns");
				ShellTests.Doing<HymnWizard2>(MakeHymn, () => New(tree));
				Hymn hymn = app.Preferences.Hymnals.User.Hymns[0];
				ServiceElement element = ServiceElement.FromRole(Package.System.Roles.ToArray(false).First(role => role.name == "Hymn"));
				Assert.True(element.SetPackage(new HymnPackage(hymn)));
				Service service = new Service(new DateTime(2024, 3, 31), HolidayInstance.Empty, app.Preferences.Locations[0]);
				service.elements.Add(element);
				Package.User.Services.Add(service);
				// Saved before the delete, so the service in user.mdb holds the hymn.
				Package.User.Services.Save();

				// Answering gives back the question's text; the hymn goes only on Yes.
				Assert.Equal("Do you want to delete the Hymn \"Praise to the Lamb\"?\n", Answering(DialogResult.Yes, () => tree.DeleteNode(hymn.node, true)));
				Assert.True(editor.Save(true));
				// New recordsets read user.mdb itself.
				foreach (IRecordset records in new IRecordset[] { new Hymns(Package.User), new Stanzas(Package.User) })
					Assert.True(records.Open() && records.Count == 0, records.Name);
				Services services = new Services(Package.User);
				services.Open();
				ServiceElementCollection kept = services.Find(service.id).elements;
				Assert.Equal("Hymn", kept.Cast<ServiceElement>().Single().Role.name);
				// The element stays with its role; only its hymn is gone.
				Assert.Null(kept[0].Package);
				app.Close();
			}
		}
	}
}
