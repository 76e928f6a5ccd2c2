// Owner: order-of-service
using System;
using System.Drawing;
using RENVATRA;
using RENVATRA.Recordsets;
using RENVATRA.Dialogs.Html;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// A service the user plans: its day and place, its order of elements and how its bulletin
	/// and slides are made. A new service takes its settings from its location.
	/// </summary>
	public sealed partial class Service : LiturgyRecordGeneric<ServiceElement, Service, Services, ServiceElementCollection, UserModule>
	{
		private static Record2FieldSchema[] _schema = new Record2FieldSchema[] {
			new Record2FieldSchema("id", typeof(Guid)),
			new Record2FieldSchema("created2", typeof(byte[]), 8),
			new Record2FieldSchema("createdBy", typeof(string), 50),
			new Record2FieldSchema("modified2", typeof(byte[]), 8),
			new Record2FieldSchema("modifiedBy", typeof(string), 50),
			new Record2FieldSchema("name", typeof(string), 150),
			new Record2FieldSchema("date", typeof(DateTime)),
			new Record2FieldSchema("uncheckedTimes", typeof(byte[])),
			new Record2FieldSchema("times", typeof(byte[])),
			new Record2FieldSchema("holidayID", typeof(Guid)),
			new Record2FieldSchema("locationID", typeof(Guid)),
			new Record2FieldSchema("reported", typeof(bool)),
			new Record2FieldSchema("liturgyHymnalName", typeof(string), 255),
			new Record2FieldSchema("liturgyID", typeof(Guid)),
			new Record2FieldSchema("elements", typeof(byte[])),
			new Record2FieldSchema("author", typeof(string), 150),
			new Record2FieldSchema("coverArt", typeof(byte[])),
			new Record2FieldSchema("textMusicHymns", typeof(int)),
			new Record2FieldSchema("textMusicLiturgy", typeof(int)),
			new Record2FieldSchema("stylesheetID", typeof(Guid)),
			new Record2FieldSchema("masterSlideTemplateID", typeof(Guid)),
			new Record2FieldSchema("paperWidth", typeof(double)),
			new Record2FieldSchema("paperHeight", typeof(double)),
			new Record2FieldSchema("folded", typeof(bool)),
			new Record2FieldSchema("marginLeft", typeof(double)),
			new Record2FieldSchema("marginTop", typeof(double)),
			new Record2FieldSchema("marginRight", typeof(double)),
			new Record2FieldSchema("marginBottom", typeof(double)),
			new Record2FieldSchema("bulletinMusicScale", typeof(double)),
			new Record2FieldSchema("bulletinDontAutoScale", typeof(bool))
		};

		protected override Record2FieldSchema[] schema { get { return _schema; } }

		public Service()
		{
		}

		/// <summary>
		/// A new service on the date, for the day (HolidayInstance.Empty for none), at the
		/// location (null for none), with the location's liturgy and settings.
		/// </summary>
		public Service(DateTime date, HolidayInstance holiday, Location location)
		{
			this.date = date;
			this.Location = location;
			this.HolidayInstance = holiday;
			if (holiday.holiday != null)
				this.name = holiday.name;
			Liturgy liturgy = holiday.holiday == null ? Liturgy.Empty : holiday.holiday.Liturgy;
			string[] times = new string[0];
			if (location != null)
			{
				// A midweek service of Advent or Lent on the location's day for them has its
				// times and liturgy; any other, the weekly ones. The day's own liturgy comes
				// first.
				Season season = this.GetSeason();
				bool advent = location.advent && date.DayOfWeek == location.adventDay && season == Season.Advent;
				bool lent = location.lent && date.DayOfWeek == location.lentDay && season == Season.Lent;
				times = advent ? location.adventTimes : lent ? location.lentTimes : location.weeklyTimes;
				if (liturgy == Liturgy.Empty)
					liturgy = advent ? location.AdventLiturgy : lent ? location.LentLiturgy : location.WeeklyLiturgy;
				this.textMusicHymns = location.textMusicHymns;
				this.textMusicLiturgy = location.textMusicLiturgy;
				this["stylesheetID"] = location.stylesheetID;
				this["masterSlideTemplateID"] = location.masterSlideTemplateID;
				this.paperWidth = location.paperWidth;
				this.paperHeight = location.paperHeight;
				this.folded = location.folded;
				this.marginLeft = location.marginLeft;
				this.marginTop = location.marginTop;
				this.marginRight = location.marginRight;
				this.marginBottom = location.marginBottom;
			}
			this.uncheckedTimes = times == null ? new string[0] : times;
			this.times = this.uncheckedTimes;
			this.Liturgy = liturgy;
			this.elements = new ServiceElementCollection(liturgy.elements);
		}

		#region Events

		public event EventHandler ElementsChanged;
		public event EventHandler HolidayChanged;
		public event EventHandler LiturgyChanged;
		public event ServiceElementEventHandler AfterElementContentChanged;
		public event ElementPackageCancelEventHandler BeforeElementPackageChanged;

		internal void OnBeforeElementPackageChanged(ElementPackageCancelEventArgs e)
		{
			if (this.BeforeElementPackageChanged != null)
				this.BeforeElementPackageChanged(this, e);
		}

		internal void OnAfterElementContentChanged(ServiceElementEventArgs e)
		{
			if (this.AfterElementContentChanged != null)
				this.AfterElementContentChanged(this, e);
		}

		protected override void OnElementsChanged(EventArgs e)
		{
			base.OnElementsChanged(e);
			if (this.ElementsChanged != null)
				this.ElementsChanged(this, e);
		}

		#endregion

		#region Database fields

		public DateTime date
		{
			get { object v = this["date"]; return v is DateTime ? (DateTime)v : DateTime.MinValue; }
			set { this["date"] = value; }
		}

		/// <summary>
		/// The times of the service that are held.
		/// </summary>
		public string[] times
		{
			get { string[] v = this["times"] as string[]; return v == null ? new string[0] : v; }
			set { this["times"] = value; }
		}

		/// <summary>
		/// All the times offered for the service, held or not.
		/// </summary>
		public string[] uncheckedTimes
		{
			get { string[] v = this["uncheckedTimes"] as string[]; return v == null ? new string[0] : v; }
			set { this["uncheckedTimes"] = value; }
		}

		private Guid holidayID
		{
			get { object v = this["holidayID"]; return v is Guid ? (Guid)v : Guid.Empty; }
			set { this["holidayID"] = value; }
		}

		private string liturgyHymnalName
		{
			get { object v = this["liturgyHymnalName"]; return v is string ? (string)v : ""; }
			set { if (value == null) value = ""; if (value.Length > 255) value = value.Substring(0, 255); this["liturgyHymnalName"] = value; }
		}

		private Guid liturgyID
		{
			get { object v = this["liturgyID"]; return v is Guid ? (Guid)v : Guid.Empty; }
			set { this["liturgyID"] = value; }
		}

		public Guid locationID
		{
			get { object v = this["locationID"]; return v is Guid ? (Guid)v : Guid.Empty; }
			set { this["locationID"] = value; }
		}

		public string author
		{
			get { object v = this["author"]; return v is string ? (string)v : ""; }
			set { this["author"] = value ?? ""; }
		}

		public Bitmap coverArt
		{
			get { return this["coverArt"] as Bitmap; }
			set { this["coverArt"] = value; }
		}

		public TextMusic textMusicHymns
		{
			get { object v = this["textMusicHymns"]; return v is int ? (TextMusic)(int)v : TextMusic.MelodyPreferred; }
			set { this["textMusicHymns"] = (int)value; }
		}

		public TextMusic textMusicLiturgy
		{
			get { object v = this["textMusicLiturgy"]; return v is int ? (TextMusic)(int)v : TextMusic.MelodyPreferred; }
			set { this["textMusicLiturgy"] = (int)value; }
		}

		public double paperWidth
		{
			get { object v = this["paperWidth"]; return v is double ? (double)v : 14.0d; }
			set { this["paperWidth"] = value; }
		}

		public double paperHeight
		{
			get { object v = this["paperHeight"]; return v is double ? (double)v : 8.5d; }
			set { this["paperHeight"] = value; }
		}

		public bool folded
		{
			get { object v = this["folded"]; return v is bool ? (bool)v : true; }
			set { this["folded"] = value; }
		}

		public double marginLeft
		{
			get { object v = this["marginLeft"]; return v is double ? (double)v : 0.5d; }
			set { this["marginLeft"] = value; }
		}

		public double marginTop
		{
			get { object v = this["marginTop"]; return v is double ? (double)v : 0.5d; }
			set { this["marginTop"] = value; }
		}

		public double marginRight
		{
			get { object v = this["marginRight"]; return v is double ? (double)v : 0.5d; }
			set { this["marginRight"] = value; }
		}

		public double marginBottom
		{
			get { object v = this["marginBottom"]; return v is double ? (double)v : 0.5d; }
			set { this["marginBottom"] = value; }
		}

		public float bulletinMusicScale
		{
			get { object v = this["bulletinMusicScale"]; return v is double ? (float)(double)v : 1f; }
			set { this["bulletinMusicScale"] = (double)value; }
		}

		public bool bulletinDontAutoScale
		{
			get { object v = this["bulletinDontAutoScale"]; return v is bool ? (bool)v : false; }
			set { this["bulletinDontAutoScale"] = value; }
		}

		#endregion

		#region Links

		/// <summary>
		/// Set while the service sets its own elements' owner (as it loads them), so the elements
		/// keep the settings they have.
		/// </summary>
		public bool InternalSet
		{
			get { return this.IsInternalSet; }
		}

		/// <summary>
		/// The location of the service (null for none).
		/// </summary>
		public Location Location
		{
			get { return Package.User.Locations.Find(locationID); }
			set { locationID = value == null ? Guid.Empty : value.id; }
		}

		/// <summary>
		/// The liturgy the service's order was taken from (Liturgy.Empty for none).
		/// </summary>
		public Liturgy Liturgy
		{
			get
			{
				string hymnal = liturgyHymnalName;
				return Package.Hymnals.FindLiturgy(liturgyID, ref hymnal);
			}
			set
			{
				if (value == null)
					value = Liturgy.Empty;
				Module module = value.Module;
				liturgyID = value.id;
				liturgyHymnalName = module == null ? "" : module.Name;
				if (this.LiturgyChanged != null)
					this.LiturgyChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The lectionary's day of the service (Holiday.Empty for none).
		/// </summary>
		public Holiday Holiday
		{
			get
			{
				// Looked for in the location's lectionary first, then in every one.
				Location location = this.Location;
				Lectionary lectionary = location == null ? null : location.Lectionary;
				string name = lectionary == null ? "" : lectionary.Name;
				return Package.Lectionaries.FindHoliday(holidayID, ref name);
			}
		}

		/// <summary>
		/// The day of the service in its lectionary's church year (HolidayInstance.Empty for none).
		/// </summary>
		public HolidayInstance HolidayInstance
		{
			get
			{
				// The day is dated in the church year of the service's date; of several dates,
				// the one nearest the service. An occasion has no date, as GetOccasions gives it.
				Holiday holiday = this.Holiday;
				if ((object)holiday == null || holiday == Holiday.Empty)
					return HolidayInstance.Empty;
				DateTime date = this.date;
				HolidayInstance nearest = new HolidayInstance(holiday, holiday.type == HolidayType.Occasion ? 0 : date.DayOfYear);
				int distance = int.MaxValue;
				foreach (HolidayInstance instance in holiday.Recordset.GetChurchYear(date.Year))
				{
					if (instance.holiday != holiday || Math.Abs(instance.dayOfYear - date.DayOfYear) >= distance)
						continue;
					nearest = instance;
					distance = Math.Abs(instance.dayOfYear - date.DayOfYear);
				}
				return nearest;
			}
			set
			{
				holidayID = value.holiday == null ? Guid.Empty : value.holiday.id;
				if (this.HolidayChanged != null)
					this.HolidayChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The bulletin's stylesheet (Stylesheet.Default when the service names none).
		/// </summary>
		public Stylesheet Stylesheet
		{
			get
			{
				Stylesheets stylesheets = Package.User.Stylesheets;
				object v = this["stylesheetID"];
				return stylesheets.Find(v is Guid ? (Guid)v : Stylesheet.Default.id);
			}
			set { this["stylesheetID"] = value.id; }
		}

		/// <summary>
		/// The slides' master template (SlideTemplate.Basic when the service names none).
		/// </summary>
		public SlideTemplate MasterSlideTemplate
		{
			get
			{
				SlideTemplates templates = Package.User.SlideTemplates;
				object v = this["masterSlideTemplateID"];
				return templates.Find(v is Guid ? (Guid)v : SlideTemplate.Basic.id);
			}
			set { this["masterSlideTemplateID"] = value.id; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// All the readings of the service's day, as one package.
		/// </summary>
		public Package GetLessons()
		{
			// The lessons of the day in the lectionary's year of the date: named by their
			// references, each under its reference.
			ReadingPackage lessons = new ReadingPackage();
			Holiday holiday = this.Holiday;
			if ((object)holiday == null || holiday == Holiday.Empty)
				return lessons;
			string separator = "";
			foreach (Proper proper in new PropersSet(holiday, holiday.Module.GetIndexForDate(date)).Propers)
			{
				if (!(proper is Lesson))
					continue;
				lessons.name += separator + proper.reference;
				lessons.html += "<P><B>" + HtmlParser.UnicodeToEscapeCode(proper.reference) + "</B></P>" + GetLessonHtml(proper);
				separator = "; ";
			}
			return lessons;
		}

		/// <summary>
		/// A lesson's text: its own, else its passage of the Bible.
		/// </summary>
		private static string GetLessonHtml(Proper lesson)
		{
			if (!HtmlFormatter.IsEmptyHtml(lesson.html))
				return lesson.html;
			return Package.Bible.GetTextOfPassage(new Pericope(lesson.reference));
		}

		/// <summary>
		/// The propers of the field (Introit, Gradual …) for the service's day, at most max.
		/// </summary>
		public PackageCollection GetPropers(string field, int max)
		{
			// The year of the date first, then the other years of the lectionary's series. A
			// lesson gives its reading, named by its reference; another proper its text, named
			// by the day and year.
			PackageCollection packages = new PackageCollection();
			Holiday holiday = this.Holiday;
			if ((object)holiday == null || holiday == Holiday.Empty)
				return packages;
			Lectionary lectionary = holiday.Module;
			int seriesLength = lectionary.SeriesLength, first = lectionary.GetIndexForDate(date);
			for (int i = 0; i < seriesLength; i++)
			{
				PropersSet set = new PropersSet(holiday, (first + i) % seriesLength);
				foreach (Proper proper in set.Propers)
				{
					if (proper.name != field || packages.Count >= max)
						continue;
					if (proper is Lesson)
						packages.Add(new ReadingPackage(proper.reference, GetLessonHtml(proper)));
					else
						packages.Add(new ProperPackage(set.ToString(), proper.reference, proper.html));
				}
			}
			return packages;
		}

		/// <summary>
		/// The season of the service's day (Season.None for none).
		/// </summary>
		public Season GetSeason()
		{
			Holiday holiday = this.Holiday;
			if ((object)holiday == null || holiday == Holiday.Empty)
				return Season.None;
			return holiday.season;
		}

		/// <summary>
		/// The width of a bulletin page's text in inches: half the paper when folded, less the
		/// margins (the right tab stops of the bulletin stand there).
		/// </summary>
		public double GetPageWidth()
		{
			return (folded ? paperWidth / 2 : paperWidth) - marginLeft - marginRight;
		}

		public override string ToString()
		{
			return this.name;
		}

		#endregion

		/// <summary>
		/// The times are stored a line each, the cover art as a PNG file.
		/// </summary>
		protected internal override object PreLoadField(string field, object value)
		{
			value = base.PreLoadField(field, value);
			switch (field)
			{
				case "times":
				case "uncheckedTimes":
					return PreLoadStrings(PreLoadString(value as byte[]));
				case "coverArt":
					return PreLoadImage(value);
				default:
					return value;
			}
		}

		protected internal override object PreSaveField(string field, object value)
		{
			value = base.PreSaveField(field, value);
			switch (field)
			{
				case "times":
				case "uncheckedTimes":
					return PreSaveString(PreSaveStrings(value as string[]));
				case "coverArt":
					return PreSaveImage(value as Bitmap);
				default:
					return value;
			}
		}
	}
}
