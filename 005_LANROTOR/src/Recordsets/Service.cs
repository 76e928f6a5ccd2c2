// Owner: order-of-service
using System;
using System.Drawing;
using RENVATRA;
using RENVATRA.Recordsets;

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
			new Record2FieldSchema("bulletinMusicScale", typeof(float)),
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
			throw new NotImplementedException("skeleton");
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

		#endregion

		#region Database fields

		public DateTime date
		{
			get { object v = this["date"]; return v is DateTime ? (DateTime)v : DateTime.MinValue; }
			set { this["date"] = value; }
		}

		public string[] times
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public string[] uncheckedTimes
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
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
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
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
			get { object v = this["bulletinMusicScale"]; return v is float ? (float)v : 1f; }
			set { this["bulletinMusicScale"] = value; }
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
			get { throw new NotImplementedException("skeleton"); }
		}

		public Location Location
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public Liturgy Liturgy
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// The lectionary's day of the service (Holiday.Empty for none).
		/// </summary>
		public Holiday Holiday
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// The day of the service in its lectionary's church year (HolidayInstance.Empty for none).
		/// </summary>
		public HolidayInstance HolidayInstance
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public Stylesheet Stylesheet
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public SlideTemplate MasterSlideTemplate
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// All the readings of the service's day, as one package.
		/// </summary>
		public Package GetLessons()
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// The propers of the field (Introit, Gradual …) for the service's day, at most max.
		/// </summary>
		public PackageCollection GetPropers(string field, int max)
		{
			throw new NotImplementedException("skeleton");
		}

		public Season GetSeason()
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// The width of a bulletin page in inches: half the paper when folded.
		/// </summary>
		public double GetPageWidth()
		{
			throw new NotImplementedException("skeleton");
		}

		public override string ToString()
		{
			return this.name;
		}

		#endregion
	}
}
