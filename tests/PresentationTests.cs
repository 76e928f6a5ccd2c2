using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using LANROTOR;
using LANROTOR.Recordsets;
using LANROTOR.UsageServices;
using Xunit;

namespace Tests
{
	// Slides, slide templates, the usage report queue, PowerPoint and bulletins, on a user module made
	// from the template user.mdb.
	public class PresentationTests
	{
		// A data folder with the template user.mdb, and the user module over it (its hymnal and
		// lectionary collections made as the program makes them, without their process-wide caches).
		internal static UserModule NewUserModule(string data)
		{
			// Only the first call for a folder copies the template; later calls reopen the same
			// user.mdb, which is how the tests read back what a closed module saved.
			if (!File.Exists(data + "user.mdb"))
			{
				Directory.CreateDirectory(data + "Hymnals");
				Directory.CreateDirectory(data + "Lectionaries");
				File.Copy(Path.Combine(UpdateUserDatabaseTests.Repo, "bin", "Templates", "user.mdb"), data + "user.mdb");
			}
			// The HymnalCollection and LectionaryCollection constructors are non-public instance
			// ones, so they are reached by reflection with these flags.
			BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
			SystemModule system = new SystemModule(data, "tester", ModuleOpenMode.Normal);
			object hymnals = Activator.CreateInstance(typeof(HymnalCollection), flags, null, new object[] { data, "tester", ".mdb", system, ModuleOpenMode.Normal }, null);
			// The lectionary collection takes the hymnal collection, so the hymnals must be made
			// first.
			object lectionaries = Activator.CreateInstance(typeof(LectionaryCollection), flags, null, new object[] { data, "tester", ".mdb", hymnals, ModuleOpenMode.Normal }, null);
			// The user module needs the lectionaries, and the hymnals get the user only afterwards
			// through AddUser.
			UserModule user = new UserModule(data, "tester", null, (LectionaryCollection)lectionaries);
			((HymnalCollection)hymnals).AddUser(user);
			return user;
		}

		internal static string NewDataFolder()
		{
			// The trailing separator lets callers append file names by plain concatenation, as in
			// data + "user.mdb".
			return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
		}

		[Fact]
		public void SlideTemplatesKeepTheirLookAndStyles()
		{
			string data = NewDataFolder();
			try
			{
				UserModule user = NewUserModule(data);
				// The program's templates come first; an id not found (an element without a
				// template) gives Empty.
				SlideTemplate[] templates = user.SlideTemplates.ToArray(true);
				Assert.Equal(new[] { SlideTemplate.Empty, SlideTemplate.Basic, SlideTemplate.Iron }, templates);
				Assert.Same(SlideTemplate.Empty, user.SlideTemplates.Find(Guid.NewGuid()));

				SlideTemplate template = new SlideTemplate();
				template.name = "Mine";
				template.backgroundColor = Color.FromArgb(255, 10, 20, 30);
				template.backgroundOrigin = new Point(5, 7);
				user.SlideTemplates.Add(template);
				SlideStyle body = template.styles[SlideStyleName.Body];
				body.FontFamily = "Serif";
				body.FontSize = 24.5f;
				body.LetterCase = LetterCase.Upper;
				body.Align = ContentAlignment.MiddleRight;
				// The changed style is put back into styles before Save, so the saved template
				// carries it whether SlideStyle is a value or a reference.
				template.styles[SlideStyleName.Body] = body;
				user.SlideTemplates.Save();
				user.Close();

				// A second module on the same folder reads the template from user.mdb, not from
				// the first module's memory.
				user = NewUserModule(data);
				SlideTemplate saved = user.SlideTemplates.Find(template.id);
				Assert.Equal(new object[] { "Mine", Color.FromArgb(255, 10, 20, 30), new Point(5, 7) }, new object[] { saved.name, saved.backgroundColor, saved.backgroundOrigin });
				body = saved.styles[SlideStyleName.Body];
				Assert.Equal(new object[] { "Serif", 24.5f, LetterCase.Upper, ContentAlignment.MiddleRight }, new object[] { body.FontFamily, body.FontSize, body.LetterCase, body.Align });
				user.Close();
			}
			finally
			{
				Directory.Delete(data, true);
			}
		}

		// The PowerPoint job: each part of the service laid out in slides (caption, body split where
		// it runs over), in order, the part left out left out, made in PowerPoint and read back
		// from the stand-in.
		[Fact]
		public void PowerPointGetsEachPartsSlidesAsLaidOut()
		{
			string data = NewDataFolder();
			try
			{
				UserModule user = NewUserModule(data);
				// Package.User is process-wide. It is reset in finally so a later test never sees
				// this closed module.
				LANROTOR.Package.User = user;
				string body = "";
				// Thirty lines, each long enough to wrap, make the psalm run over one slide, hence
				// psalm.Count > 2 below.
				for (int i = 1; i <= 30; i++)
					body += "<P>Line " + i + " of the psalm, long enough to need a second line.</P>";
				ServiceElement[] parts = { NewPart("Kyrie", null), NewPart("Psalm", new HtmlPackage("Psalm 1", body)), NewPart("Left out", null) };
				// The third part is hidden, so the expected slide count is the Kyrie's plus the
				// psalm's only.
				new ServiceElementSlideStyles(parts[2]).HideSlide = true;
				PowerPointApp app = PowerPointTask.Export(parts, new RENVATRA.ProgressedMethodArgs(null));

				PowerPoint.Application host = new PowerPoint.Application();
				// The presentation made by the export is taken as the last one opened in
				// PowerPoint.
				PowerPoint.Presentation presentation = host.Presentations.Item(host.Presentations.Count);
				SlideCollection kyrie = ((ServiceElementSlideStyles)parts[0].Tag).Slides, psalm = ((ServiceElementSlideStyles)parts[1].Tag).Slides;
				Assert.Equal(1, kyrie.Count);
				Assert.True(psalm.Count > 2);
				Assert.Equal(kyrie.Count + psalm.Count, presentation.Slides.Count);
				string text = "";
				for (int i = 1; i <= presentation.Slides.Count; i++)
				{
					PowerPoint.Slide slide = presentation.Slides.Item(i);
					Assert.Equal(0, (int)slide.FollowMasterBackground);
					// RGB packs red + green * 256 + blue * 65536, here 67 + 17920 + 4915200 =
					// 4933187.
					Assert.Equal(67 + 70 * 256 + 75 * 65536, slide.Background.Fill.ForeColor.RGB);
					// Slide names start with their position and the part's name. Slide 1 is the
					// Kyrie and every later one the psalm.
					Assert.StartsWith(i + ". " + (i == 1 ? "Kyrie" : "Psalm"), slide.Name);
					Assert.NotEqual(0, slide.Shapes.Count);
					for (int j = 1; j <= slide.Shapes.Count; j++)
						text += slide.Shapes.Item(j).TextFrame.TextRange.Text + "\n";
				}
				Assert.StartsWith("Kyrie\nPsalm\nLine 1 of the psalm", text);
				Assert.Contains("Line 30 of the psalm, long enough to need a second line.", text);
				Assert.DoesNotContain("Left out", text);
				ServiceElement unclosed = NewPart("Note", new HtmlPackage("Note", "<P>Some words first</P><HEADING>Unclosed"));
				// An unclosed HEADING must not hang RefreshSlides. It runs on a worker with a
				// 10-second wait, so a loop fails the test instead of stalling it.
				Assert.True(System.Threading.Tasks.Task.Run(() => new ServiceElementSlideStyles(unclosed).RefreshSlides()).Wait(10000));
				app.Quit();
				user.Close();
			}
			finally
			{
				LANROTOR.Package.User = null;
				Directory.Delete(data, true);
			}
		}

		static ServiceElement NewPart(string name, Package package)
		{
			ServiceElement element = new ServiceElement();
			element.Name = name;
			element.Role = new Role();
			element.Package = package;
			return element;
		}

		[Fact]
		public void HymnUsesWaitInTheQueueUntilReported()
		{
			string data = NewDataFolder();
			try
			{
				UserModule user = NewUserModule(data);
				Hymn hymn = new Hymn();
				user.ReportQueue.Add(hymn, UsedTextMusic.Text, UsedFormat.Print);
				// Zero ticks mean no report has ever been made.
				Assert.Equal(0, user.ReportQueue.LastReport.Ticks);
				user.Close();

				// The use is in user.mdb, waiting, until the report marks it sent.
				UserModule again = NewUserModule(data);
				ReportItem item = Assert.Single(again.ReportQueue.Unreported);
				Assert.Equal(new object[] { hymn.id, DateTime.Today, UsedTextMusic.Text, UsedFormat.Print, false },
					new object[] { item["hymnID"], item.dateUsed, item.textMusic, item.format, item.UsedSpanishStanzas });
				// Reported marks the item sent in user.mdb, which the reopened module below reads.
				item.Reported();
				again.Close();
				again = NewUserModule(data);
				Assert.Empty(again.ReportQueue.Unreported);
				// A reported item stays in the queue; it only leaves the unreported list.
				Assert.Equal(1, again.ReportQueue.Count);
				// LastReport is set when the item is marked reported, so it falls within the last
				// minute.
				Assert.InRange(DateTime.Now - again.ReportQueue.LastReport, TimeSpan.Zero, TimeSpan.FromMinutes(1));
				again.Close();
			}
			finally
			{
				Directory.Delete(data, true);
			}
		}
	}
}
