/*
 * Record for one location, holding its schedule, liturgy choices, print layout and slide size.
 * Typed properties read and write columns through the base indexer, and each getter has a fallback
 * for when the stored value is missing or of another type. Lookup helpers turn stored ids and
 * names into objects through Package. The three times columns are kept as bytes in storage and
 * turned into string arrays by PreLoadField and PreSaveField. Delete first removes the module's
 * services that point at this location.
 */
using System;
using System.Data.OleDb;
using RENVATRA;
using RENVATRA.Recordsets;
using LANROTOR;

namespace LANROTOR.Recordsets {
	public sealed class Location : ModuleRecord<Location,Locations,UserModule> {
		/// <summary>
		/// Column names, CLR types and, where given, maximum lengths; these names are the same keys
		/// the properties below pass to the indexer.
		/// </summary>
		private static Record2FieldSchema[] _schema = new Record2FieldSchema[] {
			new Record2FieldSchema("id", typeof(Guid)),
			new Record2FieldSchema("created2", typeof(byte[]), 8),
			new Record2FieldSchema("createdBy", typeof(string), 50),
			new Record2FieldSchema("modified2", typeof(byte[]), 8),
			new Record2FieldSchema("modifiedBy", typeof(string), 50),
			new Record2FieldSchema("name", typeof(string), 150),
			new Record2FieldSchema("lectionaryName", typeof(string), 255),
			new Record2FieldSchema("attendanceBracket", typeof(int)),
			new Record2FieldSchema("weeklyTimes", typeof(byte[])),
			new Record2FieldSchema("weeklyLiturgyHymnalName", typeof(string), 255),
			new Record2FieldSchema("weeklyLiturgyID", typeof(Guid)),
			new Record2FieldSchema("advent", typeof(bool)),
			new Record2FieldSchema("adventDay", typeof(int)),
			new Record2FieldSchema("adventTimes", typeof(byte[])),
			new Record2FieldSchema("adventLiturgyHymnalName", typeof(string), 255),
			new Record2FieldSchema("adventLiturgyID", typeof(Guid)),
			new Record2FieldSchema("lent", typeof(bool)),
			new Record2FieldSchema("lentDay", typeof(int)),
			new Record2FieldSchema("lentTimes", typeof(byte[])),
			new Record2FieldSchema("lentLiturgyHymnalName", typeof(string), 255),
			new Record2FieldSchema("lentLiturgyID", typeof(Guid)),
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
			new Record2FieldSchema("slideWidth", typeof(double)),
			new Record2FieldSchema("slideHeight", typeof(double))
		};
		/// <summary>
		/// Returns the single static array, so every instance shares one schema.
		/// </summary>
		protected override Record2FieldSchema[] schema { get { return _schema; } }
		public override void InitializeNew() {
			// The base runs first, then the defaults below overwrite it. Fields not set here
			// (name, the two days, stylesheet, slide template, slide size) are read through their
			// getters' fallbacks unless the base stored a value.
			base.InitializeNew();
			lectionaryName = "";
			attendanceBracket = 0;
			// Times start as empty arrays rather than null, so callers of a new record can
			// enumerate them at once.
			weeklyTimes = new string[0];
			weeklyLiturgyHymnalName = "";
			weeklyLiturgyID = Guid.Empty;
			advent = false;
			adventTimes = new string[0];
			adventLiturgyHymnalName = "";
			adventLiturgyID = Guid.Empty;
			lent = false;
			lentTimes = new string[0];
			lentLiturgyHymnalName = "";
			lentLiturgyID = Guid.Empty;
			textMusicHymns = TextMusic.MelodyPreferred;
			textMusicLiturgy = TextMusic.MelodyPreferred;
			// Paper and margin defaults match the getters' fallbacks, so a new record and one with
			// null columns read the same.
			paperWidth = 14.0d;
			paperHeight = 8.5d;
			folded = true;
			marginLeft = 0.5d;
			marginTop = 0.5d;
			marginRight = 0.5d;
			marginBottom = 0.5d;
		}
		public override void Delete() {
			Services services = Module.Services;
			// i advances only on a non-match, because deleting is expected to take services[i] out
			// of the list and move the next service into slot i. With matches at 0 and 1, both are
			// deleted while i stays 0.
			for(int i = 0; i < services.Count; ) {
				if(services[i].locationID.Equals(id))
					services[i].Delete();
				else
					++i;
			}
			// Dependent services go first, then this record itself.
			base.Delete();
		}

		public override string ToString() {
			return this.name;
		}

		#region Database fields

		/// <summary>
		/// String fields read as "" when the stored value is not a string. The setter maps null to
		/// "" and cuts anything longer than the 255-character schema length, so a 300-character
		/// name keeps its first 255.
		/// </summary>
		protected string lectionaryName
			{ get { object v = this["lectionaryName"]; return v is string ? (string)v : ""; }
			  set { if(value == null) value = ""; if(value.Length > 255) value = value.Substring(0, 255); this["lectionaryName"] = value; } }
		public int attendanceBracket
			{ get { object v = this["attendanceBracket"]; return v is int ? (int)v : 0; }
			  set { this["attendanceBracket"] = value; } }
		/// <summary>
		/// The as-cast gives null when the stored value is not a string array; PreLoadField builds
		/// that array from the stored bytes.
		/// </summary>
		public string[] weeklyTimes
			{ get { return this["weeklyTimes"] as string[]; }
			  set { this["weeklyTimes"] = value; } }
		protected string weeklyLiturgyHymnalName
			{ get { object v = this["weeklyLiturgyHymnalName"]; return v is string ? (string)v : ""; }
			  set { if(value == null) value = ""; if(value.Length > 255) value = value.Substring(0, 255); this["weeklyLiturgyHymnalName"] = value; } }
		/// <summary>
		/// Guid.Empty is the fallback and is also what the setters store for "no liturgy".
		/// </summary>
		public Guid weeklyLiturgyID
			{ get { object v = this["weeklyLiturgyID"]; return v is Guid ? (Guid)this["weeklyLiturgyID"] : Guid.Empty; }
			  set { this["weeklyLiturgyID"] = value; } }
		public bool advent
			{ get { object v = this["advent"]; return v is bool && (bool)v; }
			  set { this["advent"] = value; } }
		/// <summary>
		/// Stored as an int and cast to DayOfWeek, so 0 reads as Sunday; with no int stored it
		/// reads Wednesday.
		/// </summary>
		public DayOfWeek adventDay
			{ get { object v = this["adventDay"]; return v is int ? (DayOfWeek)v : DayOfWeek.Wednesday; }
			  set { this["adventDay"] = (int)value; } }
		public string[] adventTimes
			{ get { return this["adventTimes"] as string[]; }
			  set { this["adventTimes"] = value; } }
		protected string adventLiturgyHymnalName
			{ get { object v = this["adventLiturgyHymnalName"]; return v is string ? (string)v : ""; }
			  set { if(value == null) value = ""; if(value.Length > 255) value = value.Substring(0, 255); this["adventLiturgyHymnalName"] = value; } }
		public Guid adventLiturgyID
			{ get { object v = this["adventLiturgyID"]; return v is Guid ? (Guid)this["adventLiturgyID"] : Guid.Empty; }
			  set { this["adventLiturgyID"] = value; } }
		public bool lent
			{ get { object v = this["lent"]; return v is bool && (bool)v; }
			  set { this["lent"] = value; } }
		public DayOfWeek lentDay
			{ get { object v = this["lentDay"]; return v is int ? (DayOfWeek)v : DayOfWeek.Wednesday; }
			  set { this["lentDay"] = (int)value; } }
		public string[] lentTimes
			{ get { return this["lentTimes"] as string[]; }
			  set { this["lentTimes"] = value; } }
		protected string lentLiturgyHymnalName
			{ get { object v = this["lentLiturgyHymnalName"]; return v is string ? (string)v : ""; }
			  set { if(value == null) value = ""; if(value.Length > 255) value = value.Substring(0, 255); this["lentLiturgyHymnalName"] = value; } }
		public Guid lentLiturgyID
			{ get { object v = this["lentLiturgyID"]; return v is Guid ? (Guid)this["lentLiturgyID"] : Guid.Empty; }
			  set { this["lentLiturgyID"] = value; } }
		/// <summary>
		/// Enum kept as its int value; with nothing stored it reads MelodyPreferred.
		/// </summary>
		public TextMusic textMusicHymns
			{ get { object v = this["textMusicHymns"]; return v is int ? (TextMusic)(int)this["textMusicHymns"] : TextMusic.MelodyPreferred; }
			  set { this["textMusicHymns"] = (int)value; } }
		public TextMusic textMusicLiturgy
			{ get { object v = this["textMusicLiturgy"]; return v is int ? (TextMusic)(int)this["textMusicLiturgy"] : TextMusic.MelodyPreferred; }
			  set { this["textMusicLiturgy"] = (int)value; } }
		/// <summary>
		/// With no id stored, this reads the default stylesheet's id, so the Stylesheet helper
		/// still resolves to something.
		/// </summary>
		public Guid stylesheetID
			{ get { object v = this["stylesheetID"]; return v is Guid ? (Guid)v : LANROTOR.Recordsets.Stylesheet.Default.id; }
			  set { this["stylesheetID"] = value; } }
		public Guid masterSlideTemplateID
			{ get { object v = this["masterSlideTemplateID"]; return v is Guid ? (Guid)v : LANROTOR.Recordsets.SlideTemplate.Basic.id; }
			  set { this["masterSlideTemplateID"] = value; } }
		public double paperWidth
			{ get { object v = this["paperWidth"]; return v is double ? (double)this["paperWidth"] : 14.0d; }
			  set { this["paperWidth"] = value; } }
		public double paperHeight
			{ get { object v = this["paperHeight"]; return v is double ? (double)this["paperHeight"] : 8.5d; }
			  set { this["paperHeight"] = value; } }
		/// <summary>
		/// Folded reads true unless a bool is stored: a non-bool value makes the first test true
		/// and skips the cast.
		/// </summary>
		public bool folded
			{ get { object v = this["folded"]; return !(v is bool) || (bool)this["folded"]; }
			  set { this["folded"] = value; } }
		public double marginLeft
			{ get { object v = this["marginLeft"]; return v is double ? (double)this["marginLeft"] : 0.5d; }
			  set { this["marginLeft"] = value; } }
		public double marginTop
			{ get { object v = this["marginTop"]; return v is double ? (double)this["marginTop"] : 0.5d; }
			  set { this["marginTop"] = value; } }
		public double marginRight
			{ get { object v = this["marginRight"]; return v is double ? (double)this["marginRight"] : 0.5d; }
			  set { this["marginRight"] = value; } }
		public double marginBottom
			{ get { object v = this["marginBottom"]; return v is double ? (double)this["marginBottom"] : 0.5d; }
			  set { this["marginBottom"] = value; } }
		/// <summary>
		/// Slide size is stored as a double but exposed as a float; the fallback is 720 by 540, a
		/// 4:3 ratio.
		/// </summary>
		public float slideWidth
			{ get { object v = this["slideWidth"]; return v is double ? (float)(double)this["slideWidth"] : 720.0f; }
			  set { this["slideWidth"] = (double)value; } }
		public float slideHeight
			{ get { object v = this["slideHeight"]; return v is double ? (float)(double)this["slideHeight"] : 540.0f; }
			  set { this["slideHeight"] = (double)value; } }

		#endregion

		#region LookupTable helpers

		/// <summary>
		/// Cache for the Lectionary helper. It is filled on the first get by a name lookup; if that
		/// lookup finds nothing it stays null and the lookup runs again on the next get.
		/// </summary>
		private Lectionary lectionary = null;

		public Lectionary Lectionary
			{ get { if(lectionary == null) lectionary = Package.Lectionaries.FindName(lectionaryName);
			        return lectionary; }
			  // Setting replaces the cache and the stored name together, so the two agree; null
			  // clears both.
			  set { lectionary = value; lectionaryName = (value == null ? "" : value.Name); } }
		public Liturgy WeeklyLiturgy
			{ get { string hymnal = weeklyLiturgyHymnalName;
					return Package.Hymnals.FindLiturgy(weeklyLiturgyID, ref hymnal); }
			  // Stores the liturgy's id and its module's name, or "" when it has no module; null
			  // clears both.
			  set { if(value == null) { weeklyLiturgyID = Guid.Empty; weeklyLiturgyHymnalName = ""; } else {
			        weeklyLiturgyID = value.id; Module module = value.Module; weeklyLiturgyHymnalName = (module == null ? "" : module.Name); } } }
		public Liturgy AdventLiturgy
			{ get { string hymnal = adventLiturgyHymnalName;
					return Package.Hymnals.FindLiturgy(adventLiturgyID, ref hymnal); }
			  set { if(value == null) { adventLiturgyID = Guid.Empty; adventLiturgyHymnalName = ""; } else {
			        adventLiturgyID = value.id; Module module = value.Module; adventLiturgyHymnalName = (module == null ? "" : module.Name); } } }
		public Liturgy LentLiturgy
			{ get { string hymnal = lentLiturgyHymnalName;
					return Package.Hymnals.FindLiturgy(lentLiturgyID, ref hymnal); }
			  set { if(value == null) { lentLiturgyID = Guid.Empty; lentLiturgyHymnalName = ""; } else {
			        lentLiturgyID = value.id; Module module = value.Module; lentLiturgyHymnalName = (module == null ? "" : module.Name); } } }
		/// <summary>
		/// Lookup by the stored or fallback id among the user's stylesheets. Unlike the liturgy
		/// setters, this setter reads value.id directly, so a null value throws.
		/// </summary>
		public Stylesheet Stylesheet
			{ get { return Package.User.Stylesheets.Find(stylesheetID); }
			  set { stylesheetID = value.id; } }
		public SlideTemplate MasterSlideTemplate
			{ get { return Package.User.SlideTemplates.Find(masterSlideTemplateID); }
			  set { masterSlideTemplateID = value.id; } }
		
		#endregion

		/// <summary>
		/// Base conversion runs first. For the three times columns the stored bytes become a string
		/// and then a string array; every other column passes through as given.
		/// </summary>
		protected internal override object PreLoadField(string field, object value) {
			value = base.PreLoadField(field, value);
			switch(field) {
				case "weeklyTimes":
				case "adventTimes":
				case "lentTimes":
					return PreLoadStrings(PreLoadString(value as byte[]));
				default:
					return value;
			}
		}
		/// <summary>
		/// Reverse of PreLoadField: a string array becomes one string and then bytes, after the
		/// base conversion has run.
		/// </summary>
		protected internal override object PreSaveField(string field, object value) {
			value = base.PreSaveField(field, value);
			switch(field) {
				case "weeklyTimes":
				case "adventTimes":
				case "lentTimes":
					return PreSaveString(PreSaveStrings(value as string[]));
				default:
					return value;
			}
		}
	}
}
