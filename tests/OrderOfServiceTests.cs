using System;
using System.IO;
using System.Reflection;
using LANROTOR;
using LANROTOR.Recordsets;
using Xunit;

namespace Tests
{
	// The modules of a data folder made from the templates, as Preferences.InitDatabases joins them.
	// The hymnals and lectionaries are kept once per process (Hymnal.GetHymnals), so the tests that
	// need modules share this folder (collection "Library").
	public sealed class Library : IDisposable
	{
		/// <summary>
		/// Ends in a separator, because the paths below are joined to it by concatenation.
		/// </summary>
		public readonly string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
		public readonly SystemModule system;
		public readonly HymnalCollection hymnals;
		public readonly UserModule user;

		public Library()
		{
			string templates = Path.Combine(UpdateUserDatabaseTests.Repo, "bin", "Templates");
			Directory.CreateDirectory(data + "Hymnals");
			Directory.CreateDirectory(data + "Lectionaries");
			File.Copy(Path.Combine(templates, "system.mdb"), data + "system.mdb");
			File.Copy(Path.Combine(templates, "user.mdb"), data + "user.mdb");
			// Named Test, so FindName("Test") finds it.
			File.Copy(Path.Combine(templates, "hymnal.mdb"), data + "Hymnals/Test.mdb");
			// The order matters: each module is made from the ones before it, and the user module
			// comes last.
			system = new SystemModule(data, "tester", ModuleOpenMode.Normal);
			hymnals = Hymnal.GetHymnals(data, "tester", system, ModuleOpenMode.Normal);
			LectionaryCollection lectionaries = Lectionary.GetLectionaries(data, "tester", hymnals, ModuleOpenMode.Normal);
			user = new UserModule(data, "tester", null, lectionaries);
			// The static Package gives the program's other code these same modules.
			Package.Hymnals = hymnals;
			Package.Lectionaries = lectionaries;
			Package.User = user;
			Package.System = system;
			hymnals.AddUser(user);
		}

		public void Dispose()
		{
			// Closed before their folder is deleted, since they hold its files.
			system.Close();
			foreach (Hymnal hymnal in hymnals)
				hymnal.Close();
			// Forgotten with their folder: a later start finds its own.
			typeof(Hymnal).GetField("hymnals", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			typeof(Lectionary).GetField("lectionaries", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Directory.Delete(data, true);
		}
	}

	// Test classes run one after another: the programs keep their modules and windows once a process.
	[CollectionDefinition("Library")]
	public class LibraryCollection : ICollectionFixture<Library> { }

	// A service's order of elements is kept in its record, and a liturgy's order is copied into
	// a new service.
	[Collection("Library")]
	public class OrderOfServiceTests
	{
		readonly Library library;
		readonly Role hymn;
		readonly Location location;

		/// <summary>
		/// xUnit makes this class anew for each test, so each test appends its own role and
		/// location to the shared modules.
		/// </summary>
		public OrderOfServiceTests(Library library)
		{
			this.library = library;
			hymn = library.system.Roles.Append();
			hymn.name = "Hymn";
			hymn.contentSource = ContentSource.Hymn;
			hymn.canSubstituteHymn = true;
			// The hymn element of an order starts with this value, and it is still there after a
			// reload.
			hymn.standardValues.Add(new HtmlPackage("Amen", "<P>Amen, amen.</P>"));
			hymn.Save();
			location = library.user.Locations.Append();
			location.name = "Trinity";
			location.weeklyTimes = new[] { "8:00", "10:30" };
			// A hymn element of a service at this location takes this setting.
			location.textMusicHymns = TextMusic.SettingPreferred;
			location.stylesheetID = Guid.NewGuid();
			location.masterSlideTemplateID = Guid.NewGuid();
			location.Save();
		}

		// Heading { Hymn, Options { Rubric, Rubric (selected) } }, Rubric
		ServiceElementCollection Order()
		{
			ServiceElementCollection elements = new ServiceElementCollection();
			ServiceElement heading = ServiceElement.FromRole(Role.Heading);
			heading.Name = "The Word";
			elements.Add(heading);
			heading.Elements.Add(ServiceElement.FromRole(hymn));
			ServiceElement options = ServiceElement.FromRole(Role.Options);
			heading.Elements.Add(options);
			// Two rubrics; the second one is the chosen option.
			options.Elements.Add(ServiceElement.FromRole(Role.Rubric), ServiceElement.FromRole(Role.Rubric));
			options.Elements[1].Name = "Kneel";
			options.Elements[1].IsOptionSelected = true;
			ServiceElement rubric = ServiceElement.FromRole(Role.Rubric);
			rubric.Name = "Stand";
			elements.Add(rubric);
			return elements;
		}

		static Service Reload(UserModule user, Guid id)
		{
			Services services = new Services(user);
			services.Open();
			return services.Find(id);
		}

		[Fact]
		public void AServiceWithANestedOrderIsSavedAndLoadedBackEqual()
		{
			Service service = new Service(new DateTime(2024, 3, 3), HolidayInstance.Empty, location);
			service.name = "Lent 3";
			service.bulletinMusicScale = 1.5f;
			service.elements = Order();
			// Assigning the order set the hymn element to the location's setting.
			Assert.Equal(TextMusic.SettingPreferred, service.elements[0].Elements[0].TextMusic);
			library.user.Services.Add(service);
			library.user.Services.Save();

			Service loaded = Reload(library.user, service.id);
			Assert.NotSame(service, loaded);
			// Neither the times nor the paper width was set: both time lists come from the
			// location's weekly times, and 14.0 is the width a service has when it is not set.
			Assert.Equal(new object[] { "Lent 3", new DateTime(2024, 3, 3), new[] { "8:00", "10:30" }, new[] { "8:00", "10:30" }, location, Liturgy.Empty, 14.0d, 1.5f },
				new object[] { loaded.name, loaded.date, loaded.times, loaded.uncheckedTimes, loaded.Location, loaded.Liturgy, loaded.paperWidth, loaded.bulletinMusicScale });
			// The whole tree is compared through its script.
			Assert.Equal(service.WriteToScript(service.elements), loaded.WriteToScript(loaded.elements));
			ServiceElement heading = loaded.elements[0];
			Assert.Equal(Role.Heading, heading.Role);
			Assert.Equal(hymn, heading.Elements[0].Role);
			Assert.Equal(new HtmlPackage("Amen", "<P>Amen, amen.</P>"), heading.Elements[0].Package);
			Assert.True(heading.Elements[1].Elements[1].IsOptionSelected);
			Assert.False(loaded.HasChanges);
			Roles roles = new Roles(library.system);
			roles.Open();
			Assert.Equal(new HtmlPackage("Amen", "<P>Amen, amen.</P>"), roles.Find(hymn.id).standardValues[0]);
			// An unknown id gives Role.Empty, not null.
			Assert.Equal(Role.Empty, roles.Find(Guid.NewGuid()));

			// Moved in place, the rubric goes under the heading, and the recordset's save writes the change.
			ServiceElement rubric = loaded.elements[1];
			// Taken out of the top level before it goes in under the heading; the top level then
			// holds the heading alone, so the count is 1.
			rubric.Remove();
			heading.Elements.Insert(0, rubric);
			Assert.Same(loaded, rubric.Owner);
			// Saved through the service's own recordset, not through the user's Services.
			loaded.Recordset.Save();
			ServiceElementCollection moved = Reload(library.user, service.id).elements;
			Assert.Equal(new object[] { 1, "Stand", "Hymn", "Options" }, new object[] { moved.Count, moved[0].Elements[0].Name, moved[0].Elements[1].Name, moved[0].Elements[2].Name });
		}

		[Fact]
		public void ALiturgyIsCopiedIntoANewService()
		{
			Hymnal hymnal = library.hymnals.FindName("Test");
			Liturgy liturgy = hymnal.Liturgies.Append();
			liturgy.name = "Divine Service";
			// As the order of a service is saved as a liturgy.
			liturgy.elements = new LiturgyElementCollection(Order());
			liturgy.Save();
			Liturgies liturgies = new Liturgies(hymnal);
			liturgies.Open();
			Liturgy stored = liturgies.Find(liturgy.id);
			// In the same way, an unknown id gives Liturgy.Empty.
			Assert.Equal(Liturgy.Empty, liturgies.Find(Guid.NewGuid()));

			// Set before the service is made, because the new service takes the location's weekly
			// liturgy.
			location.WeeklyLiturgy = stored;
			Service service = new Service(new DateTime(2024, 3, 3), HolidayInstance.Empty, location);
			Assert.Equal(stored, service.Liturgy);
			Assert.Equal(stored.WriteToScript(stored.elements), stored.WriteToScript(new LiturgyElementCollection(service.elements)));
			ServiceElement copy = service.elements[0].Elements[0];
			Assert.Equal(new object[] { "Hymn", hymn, ContentSource.Hymn, TextMusic.SettingPreferred, "Amen" },
				new object[] { copy.Name, copy.Role, copy.ContentSource, copy.TextMusic, copy.Package.Name });
			// The service has its own copy.
			copy.Name = "Opening Hymn";
			// The stored liturgy keeps its name and has no changes.
			Assert.Equal("Hymn", stored.elements[0].Elements[0].Name);
			Assert.False(stored.HasChanges);
		}

		[Fact]
		public void ARiteIsKeptUnderItsRootAndInsertedWhole()
		{
			Hymnal hymnal = library.hymnals.FindName("Test");
			Rite rite = hymnal.Rites.Append();
			rite.name = "Confession";
			// The root's page number and the rite's name become those of the Rite element.
			rite.rootElement.PageNumber = 151;
			rite.rootElement.Elements.Add(new RiteElement(), new RiteElement());
			rite.rootElement.Elements[0].Role = Role.Rubric;
			rite.rootElement.Elements[0].Name = "Kneel";
			rite.rootElement.Elements[1].Role = hymn;
			rite.rootElement.Elements[1].Name = "Kyrie";
			rite.Save();
			Rites rites = new Rites(hymnal);
			rites.Open();

			ServiceElement element = ServiceElement.FromRiteElement(rites.Find(rite.id).rootElement);
			Assert.Equal(new object[] { "Confession", Role.Rite, 151, "Kneel", Role.Rubric, "Kyrie", hymn },
				new object[] { element.Name, element.Role, element.PageNumber, element.Elements[0].Name, element.Elements[0].Role, element.Elements[1].Name, element.Elements[1].Role });
		}
	}
}
