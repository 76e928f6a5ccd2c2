/*
 * Holds the program's preferences and licensing state: it loads them from the shared ini store
 * behind Globals.Ini, writes them back, and also owns the lifetime of the data modules. The
 * constructor loads settings with change events suppressed. Callers then run InitDatabases to
 * create and connect the system, hymnal, lectionary and user modules, OpenDatabases to load them
 * behind a splash screen, and finally Dispose, which closes them in reverse order. Most setters
 * raise PreferenceChanged only on a real change; edition, license numbers and keys are written to
 * the ini at once, while other settings wait for Save. License keys are validated, decoded into an
 * expiration date, fetched during activation and used by QueryLicensesForPermission.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;

/// <summary>
/// Encapsulates reading/writing data to Lutheran Service Builder.ini
/// </summary>

namespace LANROTOR
{
	public sealed partial class Preferences : LANROTOR.Recordsets.IDataSource, RENVATRA.IProxySettings
	{
		/// <summary>
		/// Ticks in one day (24 * 60 * 60 * 10,000,000). Dividing DateTime ticks by this gives a
		/// whole day number; for example, 8,640,000,000,000 ticks is day 10.
		/// </summary>
		public const long TicksPerDay = 864000000000;
		private LANROTOR.Recordsets.Bible bible;
		private HymnalCollection hymnals;
		private LectionaryCollection lectionaries;
		private SystemModule system;
		private UserModule user;
		private bool proxyUseProxy = false;
		private string proxyHost = "";
		private int proxyPort = 21;
		private bool proxyLogin = false;
		private string proxyUsername = "";
		private string proxyPassword = "";
		private bool autoReports = false;
		private bool autoUpdates = true;
		private bool autoDialModem = false;
		private bool gimmeBetas = false;
		private bool cleanupOnExit = true;
		private bool autoRemoveElements = false;
		private LANROTOR.UnlockServices.LANROTOREdition edition;
		/// <summary>
		/// Day number (Ticks / TicksPerDay) of the first run. Zero means no value was stored yet,
		/// and the constructor replaces it.
		/// </summary>
		private int firstRun = 0;
		/// <summary>
		/// Day number of the last renewal notice; zero means none was ever shown, so the elapsed
		/// time is counted from day zero.
		/// </summary>
		private int dayOfLastLiturgyNotification = 0;
		private int dayOfLastHymnNotification = 0;
		/// <summary>
		/// Boxed DateTime cache for the decoded expiration. Null means the key has not been decoded
		/// since it last changed.
		/// </summary>
		private object liturgyLicenseExpiration = null;
		private object hymnLicenseExpiration = null;
		private StatisticsRange statisticsRange = StatisticsRange.Forever;
		private int zoom = 100;
		private bool showHymnNumbersInResults = true;
		private bool showHeadingsInScripture = true;
		private bool showSummariesOfReadings = true;
		private bool useGloriaPatri = true;
		/// <summary>
		/// While true, OnPreferenceChanged drops events, so setters called from Load during
		/// construction stay silent.
		/// </summary>
		private bool suppressNotification = false;
		private MusicLicense[] musicLicenses = new MusicLicense[0];
		private bool warnBeforeReplacingLiturgy = true;
		private bool checkForDuplicateHymns = true;
		private bool checkForDuplicateTunes = true;
		private bool checkForElectronicOnlyHymns = true;
		private bool confirmDeleteElements = true;
		private string userName = "";
		private string congregation = "";
		private string customerNumber = "";
		private string liturgyLicenseNumber = "";
		private string hymnLicenseNumber = "";
		private string liturgyLicenseKey = "";
		private string hymnLicenseKey = "";
		/// <summary>
		/// Static so the values survive until exit, when they are read back through PatchOnExit and
		/// UpgradeOnExit.
		/// </summary>
		private static string patchOnExit = "";
		private static string upgradeOnExit = "";
		private TheApp app;
		/// <summary>
		/// Backing delegate for the PreferenceChanged event, with custom accessors below.
		/// </summary>
		private PreferenceChangedEventHandler ah;
		/// <summary>
		/// Print state shared with printDocument_PrintPage: the header text, one string per page,
		/// and the index of the next page to draw. These must be set, with ipage at 0, before
		/// printing starts.
		/// </summary>
		StringBuilder header;
		StringCollection pages;
		int ipage;
		
		public Preferences(TheApp app)
		{
			this.app = app;
			// Load assigns through the public setters, so suppression keeps them from raising
			// PreferenceChanged for every value read from the ini.
			this.suppressNotification = true;
			this.Load();
			this.suppressNotification = false;
			// A zero value after Load means FirstRun was missing, so today's day number is stored
			// and the ini is saved at once rather than waiting for Save, which does not write this
			// key.
			if(this.firstRun == 0)
			{
				this.firstRun = Convert.ToInt32(DateTime.Today.Ticks / Preferences.TicksPerDay);
				Globals.Ini.SetString("Program", "FirstRun", this.firstRun.ToString());
				Globals.Ini.Save();
			}
		}

		/// <summary>
		/// Creates the modules in dependency order: system first, because hymnals are built from
		/// it; hymnals before lectionaries, which take them; and the user module last. It then
		/// publishes them on Package and opens connections. This must run before OpenDatabases,
		/// which reads these fields.
		/// </summary>
		public void InitDatabases()
		{
			this.system = new SystemModule(Globals.DataPath, this.userName, ModuleOpenMode.Normal);
			this.hymnals = Hymnal.GetHymnals(Globals.DataPath, this.UserName, this.system, ModuleOpenMode.Normal);
			this.lectionaries = Lectionary.GetLectionaries(Globals.DataPath, this.UserName, this.hymnals, ModuleOpenMode.Normal);
			this.user = new UserModule(Globals.DataPath, this.UserName, this.Bible, this.Lectionaries);
			Package.Hymnals = this.hymnals;
			Package.Lectionaries = this.lectionaries;
			Package.User = this.user;
			Package.System = this.system;
			// The user module is added to the hymnal collection before any hymnal connection is
			// opened.
			this.hymnals.AddUser(this.user);
			this.system.OpenConnection();
			foreach(Hymnal hymnal in this.hymnals)
				hymnal.OpenConnection();
			foreach(Lectionary lectionary in this.lectionaries)
				lectionary.OpenConnection();
		}

		/// <summary>
		/// Loads every module in turn and returns false as soon as one reports a newer data version
		/// or fails to open. Modules opened before that point stay open.
		/// </summary>
		public bool OpenDatabases(Splash splash)
		{
			long start = DateTime.Now.Ticks;
			// Progress units are counted in hundreds. For example, system.Count 3, two hymnals of
			// Count 5 and one lectionary of Count 4 give (4 + 3 + 10 + 4) * 100 = 2100. The
			// explicit +100 and +300 steps below account for the fixed 4 * 100. Hymnal and
			// lectionary counts are taken from the first item only.
			splash.Maximum += (4 + this.system.Count +
				(hymnals.Count * (hymnals.Count > 0 ? hymnals[0].Count : 0) +
				 lectionaries.Count * (lectionaries.Count > 0 ? lectionaries[0].Count : 0)))
				* 100;
			// Data written by a newer schema than 1.7 stops the load before the module is opened,
			// and the user is offered the updater instead.
			if(Single.Parse(this.system.Properties.DataVersion) > Single.Parse("1.7"))
			{
				this.DataNewerThanExe();
				return false;
			}
			if(!this.system.Open(splash, 100))
				return false;
			splash.Value += 100;
			splash.Label = "Loading Bible...";
			this.bible = new LANROTOR.Recordsets.Bible(Globals.DataPath);
			Package.Bible = this.bible;
			splash.Value += 300;
			foreach(Hymnal hymnal in this.hymnals)
			{
				splash.Label = "Loading " + hymnal.ToString() + "...";
				if(Single.Parse(hymnal.Properties.DataVersion) > Single.Parse("1.7"))
				{
					this.DataNewerThanExe();
					return false;
				}
				if(!hymnal.Open(splash, 100))
					return false;
			}
			foreach(Lectionary lectionary in this.lectionaries)
			{
				splash.Label = "Loading " + lectionary.ToString() + " Lectionary...";
				if(Single.Parse(lectionary.Properties.DataVersion) > Single.Parse("1.7"))
				{
					this.DataNewerThanExe();
					return false;
				}
				if(!lectionary.Open(splash, 100))
					return false;
			}
			// The elapsed time is measured in ticks and written to the debug log as seconds with
			// two decimals.
			long diff = DateTime.Now.Ticks - start;
			String s = new TimeSpan(diff).TotalSeconds.ToString("#0.00s");
			RENVATRA.DebugLog.WriteLine("Data load time: " + s);
			return true;
		}

		/// <summary>
		/// Runs the shutdown work inside a modal progress dialog, which drives progress_DoDispose.
		/// </summary>
		public void Dispose()
		{
			using(RENVATRA.ProgressDialog progress = new RENVATRA.ProgressDialog(true))
			{
				progress.Text="Lutheran Service Builder";
				progress.DoWork += new RENVATRA.ProgressedMethod(this.progress_DoDispose);
				progress.ShowDialog();
			}
		}

		/// <summary>
		/// Closes modules in the reverse of their creation order (user, lectionaries, hymnals,
		/// system) and nulls each field, so a repeated call skips what is already closed.
		/// </summary>
		private void progress_DoDispose(object sender, RENVATRA.ProgressedMethodArgs e)
		{
			int i;

			e.Argument = false;
			// Audio is force-closed before the temporary files are cleaned up.
			if(CleanupOnExit)
			{
				RENVATRA.MCIAudio.ForceClose();
				Globals.DoCleanupTempFiles(sender, e);
			}
			e.Label = "Closing databases";
			e.Value = 0;
			// One step each for the user and system modules plus one per lectionary and hymnal;
			// two hymnals and one lectionary give Maximum 5.
			i = 2;
			if(this.hymnals != null)
				i += this.hymnals.Count;
			if(this.lectionaries != null)
				i += this.lectionaries.Count;
			e.Maximum = i;
			if(this.user != null)
			{
				this.user.Close();
				this.user = null;
			}
			e.Value++;
			if(this.lectionaries != null)
			{
				foreach(Lectionary lectionary in this.lectionaries)
				{
					if(lectionary != null)
						lectionary.Close();
					e.Value++;
				}
				this.lectionaries = null;
			}
			if(this.hymnals != null)
			{
				foreach(Hymnal item in this.hymnals)
				{
					if(item != null)
						item.Close();
					e.Value++;
				}
				this.hymnals = null;
			}
			if(this.system != null)
			{
				this.system.Close();
				this.system = null;
			}
			e.Value++;
			// user.mdb is compacted only after every module has been closed, and only when
			// CleanupOnExit is set.
			if(CleanupOnExit)
			{
				e.Label = "Compacting databases";
				e.Value = 0;
				e.Maximum = 1;
				Globals.CompactDatabase(Globals.DataPath + "user.mdb");
				e.Value++;
			}
        }

		/// <summary>
		/// Returns without action if the user cancels; otherwise starts the updater through
		/// CheckForUpdates.
		/// </summary>
		private void DataNewerThanExe()
		{
			if(MessageBox.Show("Your databases have been upgraded to a newer version." +
				"  You must upgrade Lutheran Service Builder.",
				"Lutheran Service Builder", MessageBoxButtons.OKCancel,
				MessageBoxIcon.Information) == DialogResult.Cancel)
				return;
			this.CheckForUpdates();

		}
		public event PreferenceChangedEventHandler PreferenceChanged
		{
			// Synchronized accessors lock on the instance, so adding and removing handlers from
			// different threads does not lose a delegate.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add	{ ah += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { ah -= value; }
		}

		/// <summary>
		/// Both a suppressed state and an empty handler list make this a no-op.
		/// </summary>
		public void OnPreferenceChanged(PreferenceChangedEventArgs e)
		{
			if(!this.suppressNotification && ah != null)
				ah(this, e);
		}

		public LectionaryCollection Lectionaries
		{
			get { return this.lectionaries; }
		}

		public HymnalCollection Hymnals
		{
			get { return this.hymnals; }
		}

		public LANROTOR.Recordsets.Roles Roles
		{
			get { return this.system.Roles; }
		}

		public LANROTOR.Recordsets.Bible Bible
		{
			get { return this.bible; }
		}

		public LANROTOR.Recordsets.Locations Locations
		{
			// Locations, Comments and ReportQueue return null before the user module exists or
			// after Dispose; Services, Stylesheets and SlideTemplates do not make this check.
			get { return this.user == null ? null : this.user.Locations; }
		}

		public LANROTOR.Recordsets.Services Services
		{
			get { return this.user.Services; }
		}

		public LANROTOR.Recordsets.Stylesheets Stylesheets
		{
			get { return this.user.Stylesheets; }
		}

		public LANROTOR.Recordsets.SlideTemplates SlideTemplates
		{
			get { return this.user.SlideTemplates; }
		}

		public LANROTOR.Recordsets.Comments Comments
		{
			get { return this.user == null ? null : this.user.Comments; }
		}

		public LANROTOR.Recordsets.ReportQueue ReportQueue
		{
			get { return this.user == null ? null : this.user.ReportQueue; }
		}

		public String InstallPath { get { return Globals.InstallPath; } }

		public String DataPath { get { return Globals.DataPath; } }

		public bool ProxyUseProxy
		{
			get { return this.proxyUseProxy; }
			set { this.proxyUseProxy = value; }
		}

		public String ProxyHost
		{
			get { return this.proxyHost; }
			set { this.proxyHost = value; }
		}

		public int ProxyPort
		{
			get { return this.proxyPort; }
			set { this.proxyPort = value; }
		}

		public bool ProxyLogin
		{
			get { return this.proxyLogin; }
			set { this.proxyLogin = value; }
		}

		public String ProxyUsername
		{
			get { return this.proxyUsername; }
			set { this.proxyUsername = value; }
		}

		public String ProxyPassword
		{
			get { return this.proxyPassword; }
			set { this.proxyPassword = value; }
		}

		/// <summary>
		/// The getter always returns a new empty array, and the setter discards its value.
		/// </summary>
		public String[] ProxyBypassList
		{
			get { return new String[0]; }
			set { }
		}

		/// <summary>
		/// Saves every preference, not just the proxy fields.
		/// </summary>
		public void ProxySave()
		{
			this.Save();
		}

		public bool AutoReports
		{
			get { return this.autoReports; }
			set
			{
				if(this.autoReports != value)
				{
					this.autoReports = value;
					this.OnPreferenceChanged(new PreferenceChangedEventArgs(PreferenceField.AutoReports));
				}
			}
		}

		public bool AutoUpdates
		{
			get { return this.autoUpdates; }
			set
			{
				if(this.autoUpdates != value)
				{
					this.autoUpdates = value;
					this.OnPreferenceChanged(new PreferenceChangedEventArgs(PreferenceField.AutoUpdates));
				}
			}
		}

		/// <summary>
		/// AutoDialModem, GimmeBetas, the duplicate checks and the user details change without
		/// raising PreferenceChanged; they reach the ini only on Save.
		/// </summary>
		public bool AutoDialModem
		{
			get { return this.autoDialModem; }
			set
			{
				if(this.autoDialModem != value)
				{
					this.autoDialModem = value;
				}
			}
		}

		/// <summary>
		/// Forwards to a static flag on Hymn, so the value is shared by the whole process rather
		/// than held by this instance.
		/// </summary>
		public bool ConcatenateImages
		{
			get { return LANROTOR.Recordsets.Hymn.ConcatenateImages; }
			set { LANROTOR.Recordsets.Hymn.ConcatenateImages = value; }
		}

		public bool GimmeBetas
		{
			get { return this.gimmeBetas; }
			set
			{
				if(this.gimmeBetas != value)
				{
					this.gimmeBetas = value;
				}
			}
		}

		public bool CleanupOnExit
		{
			get { return this.cleanupOnExit; }
			set
			{
				if(this.cleanupOnExit != value)
				{
					this.cleanupOnExit = value;
					this.OnPreferenceChanged(new PreferenceChangedEventArgs(PreferenceField.CleanupOnExit));
				}
			}
		}

		public bool AutoRemoveElements
		{
			get { return this.autoRemoveElements; }
			set
			{
				if(this.autoRemoveElements != value)
				{
					this.autoRemoveElements = value;
					this.OnPreferenceChanged(new PreferenceChangedEventArgs(PreferenceField.AutoRemoveElements));
				}
			}
		}

		public StatisticsRange StatisticsRange
		{
			get { return this.statisticsRange; }
			set
			{
				if(this.statisticsRange != value)
				{
					this.statisticsRange = value;
					this.OnPreferenceChanged(new PreferenceChangedEventArgs(PreferenceField.StatisticsRange));
				}
			}
		}

		public int Zoom
		{
			get { return this.zoom; }
			set
			{
				if(this.zoom != value)
				{
					this.zoom = value;
					this.OnPreferenceChanged(new PreferenceChangedEventArgs(PreferenceField.Zoom));
				}
			}
		}

		public bool ShowHymnNumbersInResults
		{
			get { return this.showHymnNumbersInResults; }
			set
			{
				if(this.showHymnNumbersInResults != value)
				{
					this.showHymnNumbersInResults = value;
					this.OnPreferenceChanged(new PreferenceChangedEventArgs(PreferenceField.ShowHymnNumbersInResults));
				}
			}
		}

		/// <summary>
		/// ShowChantLines, ShowVerseNumbers and ShowStanzaNumbers are stored as statics on Bible
		/// and Hymns; these wrappers add change notification.
		/// </summary>
		public bool ShowChantLines
		{
			get { return LANROTOR.Recordsets.Bible.ShowChantLines; }
			set
			{
				if(LANROTOR.Recordsets.Bible.ShowChantLines != value)
				{
					LANROTOR.Recordsets.Bible.ShowChantLines = value;
					this.OnPreferenceChanged(new PreferenceChangedEventArgs(PreferenceField.ShowChantLines));
				}
			}
		}

		public bool ShowVerseNumbers
		{
			get { return LANROTOR.Recordsets.Bible.ShowVerseNumbers; }
			set
			{
				if(LANROTOR.Recordsets.Bible.ShowVerseNumbers != value)
				{
					LANROTOR.Recordsets.Bible.ShowVerseNumbers = value;
					this.OnPreferenceChanged(new PreferenceChangedEventArgs(PreferenceField.ShowVerseNumbers));
				}
			}
		}

		public bool ShowHeadingsInScripture
		{
			get { return this.showHeadingsInScripture; }
			set
			{
				if(this.showHeadingsInScripture != value)
				{
					this.showHeadingsInScripture = value;
					this.OnPreferenceChanged(new PreferenceChangedEventArgs(PreferenceField.ShowHeadingsInScripture));
				}
			}
		}

		public bool ShowSummariesOfReadings
		{
			get { return this.showSummariesOfReadings; }
			set
			{
				if(this.showSummariesOfReadings != value)
				{
					this.showSummariesOfReadings = value;
					this.OnPreferenceChanged(new PreferenceChangedEventArgs(PreferenceField.ShowSummariesOfReadings));
				}
			}
		}

		public bool UseGloriaPatri
		{
			get { return this.useGloriaPatri; }
			set
			{
				if(this.useGloriaPatri != value)
				{
					this.useGloriaPatri = value;
					this.OnPreferenceChanged(new PreferenceChangedEventArgs(PreferenceField.UseGloriaPatri));
				}
			}
		}

		public bool ShowStanzaNumbers
		{
			get { return LANROTOR.Recordsets.Hymns.ShowStanzaNumbers; }
			set
			{
				if(LANROTOR.Recordsets.Hymns.ShowStanzaNumbers != value)
				{
					LANROTOR.Recordsets.Hymns.ShowStanzaNumbers = value;
					this.OnPreferenceChanged(new PreferenceChangedEventArgs(PreferenceField.ShowStanzaNumbers));
				}
			}
		}

		public MusicLicense[] MusicLicenses
		{
			get { return this.musicLicenses; }
			set
			{
				// This is a reference comparison, so assigning a new array with the same contents
				// still counts as a change and raises the event.
				if(this.musicLicenses != value)
				{
					this.musicLicenses = value;
					this.OnPreferenceChanged(new PreferenceChangedEventArgs(PreferenceField.MusicLicenses));
				}
			}
		}
		
		public bool CheckForDuplicateHymns
		{
			get { return this.checkForDuplicateHymns; }
			set
			{
				if(this.checkForDuplicateHymns != value)
				{
					this.checkForDuplicateHymns = value;
				}
			}
		}
		
		public bool CheckForDuplicateTunes
		{
			get { return this.checkForDuplicateTunes; }
			set
			{
				if(this.checkForDuplicateTunes != value)
				{
					this.checkForDuplicateTunes = value;
				}
			}
		}

		public bool CheckForElectronicOnlyHymns
		{
			get { return this.checkForElectronicOnlyHymns; }
			set
			{
				if(this.checkForElectronicOnlyHymns != value)
				{
					this.checkForElectronicOnlyHymns = value;
				}
			}
		}

		public bool WarnBeforeReplacingLiturgy
		{
			get { return this.warnBeforeReplacingLiturgy; }
			set
			{
				this.warnBeforeReplacingLiturgy = value;
			}
		}

		public bool ConfirmDeleteElements
		{
			get { return this.confirmDeleteElements; }
			set
			{
				this.confirmDeleteElements = value;
			}
		}

		public String UserName
		{
			get { return this.userName; }
			set
			{
				if(this.userName != value)
				{
					this.userName = value;
				}
			}
		}

		public String Congregation
		{
			get { return this.congregation; }
			set
			{
				if(this.congregation != value)
				{
					this.congregation = value;
				}
			}
		}

		public String CustomerNumber
		{
			get { return this.customerNumber; }
			set
			{
				if(this.customerNumber != value)
				{
					this.customerNumber = value;
				}
			}
		}

		/// <summary>
		/// Unlike most settings, the edition is written to the ini and saved as soon as it changes,
		/// and Save does not write it again.
		/// </summary>
		public LANROTOR.UnlockServices.LANROTOREdition Edition
		{
			get { return this.edition; }
			set
			{
				if(this.edition != value)
				{
					this.edition = value;
					Globals.Ini.SetString("Activation", "Edition", value.ToString());
					Globals.Ini.Save();
				}
			}
		}
		
		public String LiturgyLicenseNumber
		{
			get { return this.liturgyLicenseNumber; }
			set
			{
				// Null is normalized to an empty string before comparing, so the ini never
				// receives null.
				if(value == null)
					value = "";
				if(this.liturgyLicenseNumber != value)
				{
					this.liturgyLicenseNumber = value;
					Globals.Ini.SetString("Activation", "LiturgyLicenseNumber", value);
					Globals.Ini.Save();
				}
			}
		}
		
		public String HymnLicenseNumber
		{
			get { return this.hymnLicenseNumber; }
			set
			{
				if(value == null)
					value = "";
				if(this.hymnLicenseNumber != value)
				{
					this.hymnLicenseNumber = value;
					Globals.Ini.SetString("Activation", "HymnLicenseNumber", value);
					Globals.Ini.Save();
				}
			}
		}
		
		public String LiturgyLicenseKey
		{
			get { return this.liturgyLicenseKey; }
			set
			{
				// The key is validated before it is stored; an invalid key throws and leaves the
				// old key, ini entry and cache untouched. On success the cached expiration is
				// cleared so the next read decodes the new key.
				if(this.liturgyLicenseKey != value)
				{
					if(!this.IsKeyValid(value))
						throw new Exception("Subscription key is invalid.");
					this.liturgyLicenseKey = value;
					Globals.Ini.SetString("Activation", "LiturgyLicenseKey", value);
					Globals.Ini.Save();
					this.liturgyLicenseExpiration = null;
					this.OnPreferenceChanged(new PreferenceChangedEventArgs(PreferenceField.UnlockKeys));
				}
			}
		}
		
		public String HymnLicenseKey
		{
			get { return this.hymnLicenseKey; }
			set
			{
				if(this.hymnLicenseKey != value)
				{
					if(!this.IsKeyValid(value))
						throw new Exception("Subscription key is invalid.");
					this.hymnLicenseKey = value;
					Globals.Ini.SetString("Activation", "HymnLicenseKey", value);
					Globals.Ini.Save();
					this.hymnLicenseExpiration = null;
					this.OnPreferenceChanged(new PreferenceChangedEventArgs(PreferenceField.UnlockKeys));
				}
			}
		}
		
		/// <summary>
		/// True when there are no locations, or when any location lacks a name or a lectionary or
		/// has attendanceBracket 0. One incomplete location is enough.
		/// </summary>
		public bool RequiresSetup
		{
			get
			{
				if(this.Locations.Count == 0)
					return true;
				foreach(LANROTOR.Recordsets.Location location in this.Locations)
				{
					if(location.name.Length == 0)
						return true;
					if(location.Lectionary == null)
						return true;
					if(location.attendanceBracket == 0)
						return true;
				}
				return false;
			}
		}

		public bool RequiresActivation
		{
			get { return this.Edition == LANROTOR.UnlockServices.LANROTOREdition.Unknown; }
		}

		/// <summary>
		/// Requires the Pro edition and a license number that parses to a positive int. TryParse
		/// leaves i at 0 on failure, so "" or "000000000" give false. Nine digits always fit in an
		/// int.
		/// </summary>
		public bool OwnsLiturgyLicense
		{
			get
			{
				int i = 0;
				int.TryParse(this.liturgyLicenseNumber, out i);
				return this.Edition == LANROTOR.UnlockServices.LANROTOREdition.Pro && i > 0;
			}
		}

		public bool OwnsHymnLicense
		{
			get
			{
				int i = 0;
				int.TryParse(this.hymnLicenseNumber, out i);
				return this.Edition == LANROTOR.UnlockServices.LANROTOREdition.Pro && i > 0;
			}
		}

		public DateTime LiturgyLicenseExpiration
		{
			get
			{
				// The key is decoded once and the result cached. A failed decode caches
				// DateTime(0), which makes the license unusable.
				if(this.liturgyLicenseExpiration == null)
				{
					DateTime expires;
					this.DecodeKey(this.LiturgyLicenseNumber, this.LiturgyLicenseKey, out expires);
					this.liturgyLicenseExpiration = expires;
				}
				return (DateTime)this.liturgyLicenseExpiration;
			}
		}

		public DateTime HymnLicenseExpiration
		{
			get
			{
				if(this.hymnLicenseExpiration == null)
				{
					DateTime expires;
					this.DecodeKey(this.HymnLicenseNumber, this.HymnLicenseKey, out expires);
					this.hymnLicenseExpiration = expires;
				}
				return (DateTime)this.hymnLicenseExpiration;
			}
		}

		public bool UseLiturgyLicense
		{
			get
			{
				// There is a one-month grace period: the license stays usable while today is
				// earlier than the decoded expiration plus one calendar month.
				if(this.OwnsLiturgyLicense)
					return DateTime.Today < this.LiturgyLicenseExpiration.AddMonths(1);
				return false;
			}
		}

		public bool UseHymnLicense
		{
			get
			{
				if(this.OwnsHymnLicense)
					return DateTime.Today < this.HymnLicenseExpiration.AddMonths(1);
				return false;
			}
		}
		
		/// <summary>
		/// Measures from the last report in the queue when it has positive ticks, otherwise from
		/// midnight of the first-run day.
		/// </summary>
		public TimeSpan TimeSinceLastReport
		{
			get
			{
				LANROTOR.Recordsets.ReportQueue q = this.ReportQueue;
				long last = firstRun * TicksPerDay;
				if(q != null)
				{
					DateTime t = this.ReportQueue.LastReport;
					if(t.Ticks > 0)
						last = t.Ticks;
				}
				return new TimeSpan(DateTime.Now.Ticks - last);
			}
		}

		public TimeSpan TimeSinceLastLiturgyNotification
		{
			// The day number is widened to long by the multiplication before subtracting. With no
			// notice recorded (0), the result spans all of Today.Ticks.
			get { return new TimeSpan(DateTime.Today.Ticks - this.dayOfLastLiturgyNotification * Preferences.TicksPerDay); }
		}

		public TimeSpan TimeSinceLastHymnNotification
		{
			get { return new TimeSpan(DateTime.Today.Ticks - this.dayOfLastHymnNotification * Preferences.TicksPerDay); }
		}

		/// <summary>
		/// Reads every setting, using the current value as the default when a key is missing. Most
		/// go through the setters, so change events fire unless suppressNotification is set.
		/// Program, activation, proxy and notice values are assigned to fields directly.
		/// </summary>
		private void Load()
		{
			// General
			this.AutoReports = Globals.Ini.GetBool("General", "AutoReports", this.AutoReports);
			this.AutoUpdates = Globals.Ini.GetBool("General", "AutoUpdates", this.AutoUpdates);
			this.AutoDialModem = Globals.Ini.GetBool("General", "AutoDialModem", this.AutoDialModem);
			this.ConcatenateImages = Globals.Ini.GetBool("General", "ConcatenateImages", this.ConcatenateImages);
			this.GimmeBetas = Globals.Ini.GetBool("General", "GimmeBetas", this.GimmeBetas);
			this.CleanupOnExit = Globals.Ini.GetBool("General", "CleanupOnExit", this.CleanupOnExit);
			this.AutoRemoveElements = Globals.Ini.GetBool("General", "AutoRemoveElements", this.AutoRemoveElements);
			this.StatisticsRange = (StatisticsRange)Globals.Ini.GetInt("General", "StatisticsRange", (int)this.StatisticsRange);
			this.Zoom = Globals.Ini.GetInt("General", "Zoom", this.Zoom);
			this.ShowHymnNumbersInResults = Globals.Ini.GetBool("General", "ShowHymnNumbersInResults", this.ShowHymnNumbersInResults);
			this.CheckForDuplicateHymns = Globals.Ini.GetBool("General", "CheckForDuplicateHymns", this.CheckForDuplicateHymns);
			this.CheckForDuplicateTunes = Globals.Ini.GetBool("General", "CheckForDuplicateTunes", this.CheckForDuplicateTunes);
			this.CheckForElectronicOnlyHymns = Globals.Ini.GetBool("General", "CheckForElectronicOnlyHymns", this.CheckForElectronicOnlyHymns);
			this.ConfirmDeleteElements = Globals.Ini.GetBool("General", "ConfirmDeleteElements", this.ConfirmDeleteElements);
			this.ShowChantLines = Globals.Ini.GetBool("General", "ShowChantLines", this.ShowChantLines);
			this.ShowVerseNumbers = Globals.Ini.GetBool("General", "ShowVerseNumbers", this.ShowVerseNumbers);
			this.ShowHeadingsInScripture = Globals.Ini.GetBool("General", "ShowHeadingsInScripture", this.ShowHeadingsInScripture);
			this.ShowSummariesOfReadings = Globals.Ini.GetBool("General", "ShowSummariesOfReadings", this.ShowSummariesOfReadings);
			this.UseGloriaPatri = Globals.Ini.GetBool("General", "UseGloriaPatri", this.UseGloriaPatri);
			this.ShowStanzaNumbers = Globals.Ini.GetBool("General", "ShowStanzaNumbers", this.ShowStanzaNumbers);
			// The ini holds the licenses in compressed multi-string form, which ExplodeLicenses
			// turns back into MusicLicense objects.
			this.MusicLicenses = Globals.ExplodeLicenses(Globals.Ini.GetMultiString("General", "MusicLicenses", Globals.CompressLicenses(this.MusicLicenses)));
			// The ini key name differs from the property name; Save writes the same key.
			this.WarnBeforeReplacingLiturgy = Globals.Ini.GetBool("General", "ShowSelectLiturgyWarning", this.WarnBeforeReplacingLiturgy);
			// FirstRun is read from the Program section, and 0 remains the default when it is
			// absent.
			this.firstRun = Globals.Ini.GetInt("Program", "FirstRun", this.firstRun);

			// Program
			this.userName = Globals.Ini.GetString("Program", "UserName", this.UserName);
			this.congregation = Globals.Ini.GetString("Program", "Congregation", this.Congregation);
			this.customerNumber = Globals.Ini.GetString("Program", "CustomerNumber", this.CustomerNumber);

			//Activation
			this.edition = (LANROTOR.UnlockServices.LANROTOREdition)Enum.Parse(typeof(LANROTOR.UnlockServices.LANROTOREdition), Globals.Ini.GetString("Activation", "Edition", "Unknown"));
			// License numbers and keys are read straight into fields, which skips IsKeyValid and
			// leaves the cached expirations as they are.
			this.liturgyLicenseNumber = Globals.Ini.GetString("Activation", "LiturgyLicenseNumber", this.LiturgyLicenseNumber);
			this.hymnLicenseNumber = Globals.Ini.GetString("Activation", "HymnLicenseNumber", this.HymnLicenseNumber);
			this.liturgyLicenseKey = Globals.Ini.GetString("Activation", "LiturgyLicenseKey", this.LiturgyLicenseKey.ToString());
			this.hymnLicenseKey = Globals.Ini.GetString("Activation", "HymnLicenseKey", this.HymnLicenseKey.ToString());

			// Proxy
			this.proxyUseProxy = Globals.Ini.GetBool("Proxy", "UseProxy", this.ProxyUseProxy);
			this.proxyHost = Globals.Ini.GetString("Proxy", "Host", this.ProxyHost);
			// Port defaults to the field's current value, 21 on first load.
			this.proxyPort = Globals.Ini.GetInt("Proxy", "Port", this.ProxyPort);
			this.proxyLogin = Globals.Ini.GetBool("Proxy", "Login", this.ProxyLogin);
			this.proxyUsername = Globals.Ini.GetString("Proxy", "Username", this.ProxyUsername);
			this.proxyPassword = Globals.Ini.GetString("Proxy", "Password", this.ProxyPassword);

			// Notices
			this.dayOfLastHymnNotification = Globals.Ini.GetInt("General", "DayOfLastHymnNotification", 0);
			// Both notice days default to 0 when absent, meaning never notified.
			this.dayOfLastLiturgyNotification = Globals.Ini.GetInt("General", "DayOfLastLiturgyNotification", 0);
		}

		/// <summary>
		/// Writes the General, Program and Proxy sections, then saves the ini. Activation keys,
		/// FirstRun and notice days are not written here; their own setters and methods save them.
		/// Locations are saved only when the user module is loaded.
		/// </summary>
		public void Save()
		{
			// General
			Globals.Ini.SetString("General", "AutoReports", this.autoReports.ToString());
			Globals.Ini.SetString("General", "AutoUpdates", this.autoUpdates.ToString());
			Globals.Ini.SetString("General", "AutoDialModem", this.autoDialModem.ToString());
			Globals.Ini.SetBool("General", "ConcatenateImages", this.ConcatenateImages);
			Globals.Ini.SetString("General", "GimmeBetas", this.gimmeBetas.ToString());
			Globals.Ini.SetString("General", "CleanupOnExit", this.CleanupOnExit.ToString());
			Globals.Ini.SetString("General", "AutoRemoveElements", this.AutoRemoveElements.ToString());
			Globals.Ini.SetString("General", "StatisticsRange", ((int)this.StatisticsRange).ToString());
			Globals.Ini.SetString("General", "Zoom", this.zoom.ToString());
			// Some values are written through SetBool and others as bool.ToString through
			// SetString; Load reads both back with GetBool.
			Globals.Ini.SetBool("General", "ShowHymnNumbersInResults", this.showHymnNumbersInResults);
			Globals.Ini.SetBool("General", "ShowChantLines", this.ShowChantLines);
			Globals.Ini.SetBool("General", "ShowVerseNumbers", this.ShowVerseNumbers);
			Globals.Ini.SetBool("General", "ShowHeadingsInScripture", this.showHeadingsInScripture);
			Globals.Ini.SetBool("General", "ShowSummariesOfReadings", this.showSummariesOfReadings);
			Globals.Ini.SetBool("General", "UseGloriaPatri", this.useGloriaPatri);
			Globals.Ini.SetBool("General", "ShowStanzaNumbers", this.ShowStanzaNumbers);
			Globals.Ini.SetMultiString("General", "MusicLicenses", Globals.CompressLicenses(this.MusicLicenses));
			Globals.Ini.SetBool("General", "CheckForDuplicateHymns", this.checkForDuplicateHymns);
			Globals.Ini.SetBool("General", "CheckForDuplicateTunes", this.checkForDuplicateTunes);
			Globals.Ini.SetBool("General", "CheckForElectronicOnlyHymns", this.checkForElectronicOnlyHymns);
			Globals.Ini.SetBool("General", "ShowSelectLiturgyWarning", this.WarnBeforeReplacingLiturgy);
			Globals.Ini.SetBool("General", "ConfirmDeleteElements", this.confirmDeleteElements);

			// Program
			Globals.Ini.SetString("Program", "UserName", this.UserName);
			Globals.Ini.SetString("Program", "Congregation", this.Congregation);
			Globals.Ini.SetString("Program", "CustomerNumber", this.CustomerNumber);

			// Proxy
			Globals.Ini.SetString("Proxy", "UseProxy", this.ProxyUseProxy.ToString());
			Globals.Ini.SetString("Proxy", "Host", this.ProxyHost);
			Globals.Ini.SetString("Proxy", "Port", this.ProxyPort.ToString());
			Globals.Ini.SetString("Proxy", "Login", this.ProxyLogin.ToString());
			Globals.Ini.SetString("Proxy", "Username", this.ProxyUsername);
			Globals.Ini.SetString("Proxy", "Password", this.ProxyPassword);

			Globals.Ini.Save();
			if(this.Locations != null)
				this.Locations.Save();
		}

		/// <summary>
		/// Discards unsaved ini changes and reloads. Because suppression is off here, every value
		/// that differs from the current one raises PreferenceChanged.
		/// </summary>
		public void Revert()
		{
			Globals.Ini.Revert();
			this.Load();
			this.Locations.Revert();
		}

		/// <summary>
		/// path is overwritten only when the dialog returns OK; on cancel it keeps the caller's
		/// value and the method returns false.
		/// </summary>
		private bool RequestPath(ref String path)
		{
			using(RENVATRA.Dialogs.GetLocationDialog dlg = new RENVATRA.Dialogs.GetLocationDialog(path))
			{
				if(dlg.ShowDialog() == DialogResult.OK)
				{
					path = dlg.Path;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Replaces every character in " * / : &lt; &gt; ? \ | with '_' and prefixes the service
		/// date as yyyy-MM-dd followed by a dot. A name "A/B?" becomes "A_B_" after that prefix. No
		/// extension is added.
		/// </summary>
		public String GetSuggestedFilename(LANROTOR.Recordsets.Service service)
		{
			char[] cs = service.name.ToCharArray();
			for(int i = 0; i < cs.Length; i++)
			switch(cs[i])
			{
			case '"':
			case '*':
			case '/':
			case ':':
			case '<':
			case '>':
			case '?':
			case '\\':
			case '|':
				cs[i] = '_';
				break;
			}
			return service.date.ToString("yyyy-MM-dd") + "." + new String(cs);
		}

		/// <summary>
		/// The connection check may change the auto-dial choice through the ref argument; when it
		/// does, the new choice is stored and saved immediately.
		/// </summary>
		private bool AssertInternetConnection()
		{
			bool autoDial = this.AutoDialModem;
			bool b = RENVATRA.Internet.AssertInternetConnection(this, ref autoDial);
			if(autoDial != this.AutoDialModem)
			{
				this.AutoDialModem = autoDial;
				this.Save();
			}
			return b;
		}

		/// <summary>
		/// Unless unlockOnly is set, this asks the server for the edition and license numbers, then
		/// fetches subscription keys for Pro. It returns false on no connection, an Unknown
		/// edition, a cancelled customer-number dialog or any exception. The finally block always
		/// disposes the service and closes the waiting dialog.
		/// </summary>
		public bool ActivateInternet(bool unlockOnly, bool showUI)
		{
			String s;
			LANROTOR.UnlockServices.UnlockServices manager = null;
			
			if(showUI)
				RENVATRA.WaitingDialog.ShowNewThread("Activating Lutheran Service Builder...");
			try
			{
				if(!this.AssertInternetConnection())
				{
					if(showUI)
						RENVATRA.WaitingDialog.CloseNewThread();
					MessageBox.Show("Lutheran Service Builder was unable to detect an internet connection"
						+ " and could not be activated.", "Lutheran Service Builder", MessageBoxButtons.OK,
						MessageBoxIcon.Information);
					return false;
				}
				manager = new LANROTOR.UnlockServices.UnlockServices();
				String liturgyLicenseNumber, hymnLicenseNumber;
				LANROTOR.UnlockServices.LANROTOREdition edition;
				if(!unlockOnly)
				{
					// An empty message ends the loop. Otherwise the message is logged and the
					// customer-number dialog is shown, and the next pass retries with the current
					// CustomerNumber. Cancelling the dialog ends activation with false.
					while(true)
					{
						s = manager.CheckEdition2(this.CustomerNumber,
							out edition, out liturgyLicenseNumber, out hymnLicenseNumber);
						if(edition == LANROTOR.UnlockServices.LANROTOREdition.Unknown)
							return false;
						// The edition is stored (and saved through its setter) on every pass, even
						// when a message follows.
						this.Edition = edition;
						if(s.Length <= 0)
							break;
						RENVATRA.DebugLog.WriteLine("UnlockServices.CheckEdition2: " + s);
						if(showUI)
							RENVATRA.WaitingDialog.HideNewThread = true;
						using(CustomerNumberDialog dlg = new CustomerNumberDialog(this))
							if(dlg.ShowDialog() != DialogResult.OK)
								return false;
						if(showUI)
							RENVATRA.WaitingDialog.HideNewThread = false;
					}
					// The setters persist both numbers to the ini at once; a null from the server
					// becomes "".
					this.LiturgyLicenseNumber = liturgyLicenseNumber;
					this.HymnLicenseNumber = hymnLicenseNumber;
				}
				if(this.Edition == LANROTOR.UnlockServices.LANROTOREdition.Pro)
				{
					// Clearing the fields first makes the key setters see a change for any
					// non-empty key, so each one is validated, rewritten to the ini and has its
					// cached expiration reset. An empty key skips the setter.
					this.liturgyLicenseKey = "";
					this.hymnLicenseKey = "";
					this.LiturgyLicenseKey = this.GetSubscriptionKey(manager, this.LiturgyLicenseNumber);
					this.HymnLicenseKey = this.GetSubscriptionKey(manager, this.HymnLicenseNumber);
				}
			}
			catch(Exception e)
			{
				RENVATRA.DebugLog.WriteLine("Preferences.ActivateInternet: " + e.Message);
				RENVATRA.DebugLog.WriteLine(e.StackTrace);
				MessageBox.Show("Lutheran Service Builder was unable to connect to the internet at"
					+ " this time.\r\nRefer to the file \"error.log\" for more information."
					+ "\r\nPlease call RENVATRA's customer support or try again at another time.",
					"Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			finally
			{
				if(manager != null)
					manager.Dispose();
				if(showUI)
					RENVATRA.WaitingDialog.CloseNewThread();
			}
			return true;
		}

		/// <summary>
		/// Wraps a single key request with its own connection check and waiting dialog. It returns
		/// false on no connection or an exception, and key stays "" in those cases.
		/// </summary>
		private bool GetSubscriptionKey(string licenseNumber, out String key)
		{
			RENVATRA.WaitingDialog.ShowNewThread("Checking subscription information...");
			LANROTOR.UnlockServices.UnlockServices manager = null;
			key = "";
			try
			{
				// Assert internet
				if(!this.AssertInternetConnection())
				{
					RENVATRA.WaitingDialog.CloseNewThread();
					MessageBox.Show("Lutheran Service Builder was unable to detect an internet connection.",
						"Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return false;
				}
				manager = new LANROTOR.UnlockServices.UnlockServices();
				key = this.GetSubscriptionKey(manager, licenseNumber);
			}
			catch(Exception e)
			{
				RENVATRA.DebugLog.WriteLine("Preferences.GetSubscriptionKey: " + e.Message);
				RENVATRA.DebugLog.WriteLine(e.StackTrace);
				return false;
			}
			finally
			{
				if(manager != null)
					manager.Dispose();
				RENVATRA.WaitingDialog.CloseNewThread();
			}
			return true;
		}

		/// <summary>
		/// Makes no network call for a license number that is not nine digits. Any non-empty result
		/// text from the service is only logged, and the key is returned as the service set it.
		/// </summary>
		private String GetSubscriptionKey(LANROTOR.UnlockServices.UnlockServices services, String licenseNumber)
		{
			if(!this.IsLicenseNumberValid(licenseNumber))
				return "";
			String key;
			String result = services.GetProductKey2(
				licenseNumber,
				out key);
			if(result.Length > 0)
				RENVATRA.DebugLog.WriteLine("UnlockServices.GetProductKey2: " + result);
			return key;
		}

		/// <summary>
		/// Returns false with expiration = DateTime(0) when the number or key is malformed or a
		/// field is not numeric. A parsed month or day out of range makes the DateTime constructor
		/// throw ArgumentOutOfRangeException instead.
		/// </summary>
		private bool DecodeKey(String licenseNumber, String code, out DateTime expiration)
		{
			expiration = new DateTime(0);
			if(!this.IsLicenseNumberValid(licenseNumber))
				return false;
			// Key must be brief
			if(code.Length != 8)
				return false;
			// License number without prefix and suffix
			licenseNumber = licenseNumber.Substring(1,8);
			// Substring(1, 8) above drops the first digit of the nine and keeps the other eight,
			// one paired with each key character.
			char[] ch = new char[8];
			int i;
			// Swapping mechanism
			String swap = "9AX25BJP4NM0SDFE73CL";
			for(int j = 0; j < 8; j++)
			{
				i = swap.IndexOf(code[j]);
				if(i < 0)
					return false;
				// Each output digit is the key character's position in the table minus the paired
				// license digit. Position 7 with digit 3 yields '4'. A negative or two-digit
				// difference yields a non-digit, which fails TryParse below.
				ch[j] = (char)(i - (licenseNumber[j] - (char)48) + (char)48);
			}
			// The eight decoded characters form yyyyMMdd: four for the year, two for the month,
			// two for the day.
			int year, month, day;
			if(!Int32.TryParse(new String(ch, 0, 4), out year))
				return false;
			if(!Int32.TryParse(new String(ch, 4, 2), out month))
				return false;
			if(!Int32.TryParse(new String(ch, 6, 2), out day))
				return false;
			expiration = new DateTime(year, month, day);
			return true;
		}

		/// <summary>
		/// Requires exactly nine characters, each accepted by Char.IsNumber.
		/// </summary>
		private bool IsLicenseNumberValid(String licenseNumber)
		{
			if(licenseNumber == null)
				return false;
			if(licenseNumber.Length != 9)
				return false;
			for(int i = 0; i < licenseNumber.Length; i++)
				if(!Char.IsNumber(licenseNumber[i]))
					return false;
			return true;
		}

		/// <summary>
		/// Checks only the shape of the key (eight characters, each present in the same table
		/// DecodeKey uses); it does not compare it with any license number.
		/// </summary>
		private bool IsKeyValid(String code)
		{
			if(code.Length != 8)
			{
				RENVATRA.DebugLog.WriteLine("Preferences.IsKeyValid: key is invalid.");
				return false;
			}
			String swap = "9AX25BJP4NM0SDFE73CL";
			for(int i = 0; i < 8; i++)
			{
				if(swap.IndexOf(code[i]) == -1)
				{
					RENVATRA.DebugLog.WriteLine("Preferences.IsKeyValid: key is invalid.");
					return false;
				}
			}
			return true;
		}

		public void NotifyLiturgySubscriptionRenewal()
		{
			MessageBox.Show("In one month your subscription to the Liturgy License will be automatically renewed.",
				"Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Information);
			// Today's day number is saved at once, so TimeSinceLastLiturgyNotification drops back
			// to zero.
			this.dayOfLastLiturgyNotification = (int)(DateTime.Today.Ticks / Preferences.TicksPerDay);
			Globals.Ini.SetString("General", "DayOfLastLiturgyNotification", this.dayOfLastLiturgyNotification.ToString());
			Globals.Ini.Save();
		}

		public void NotifyHymnSubscriptionRenewal()
		{
			MessageBox.Show("In one month your subscription to the Hymn License will be automatically renewed.",
				"Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Information);
			this.dayOfLastHymnNotification = (int)(DateTime.Today.Ticks / Preferences.TicksPerDay);
			Globals.Ini.SetString("General", "DayOfLastHymnNotification", this.dayOfLastHymnNotification.ToString());
			Globals.Ini.Save();
		}

		/// <summary>
		/// Grants the first permission that applies: Personal edition always, then an active
		/// liturgy license for element packages included in it, then an active hymn license for
		/// hymns. Returns false and leaves permission untouched when none applies.
		/// </summary>
		public bool QueryLicensesForPermission(Package package, Permission permission)
		{
			if(this.edition == LANROTOR.UnlockServices.LANROTOREdition.Personal)
			{
				permission.PermissionType = PermissionType.FreePersonal;
				return true;
			}
			if(this.UseLiturgyLicense &&
				package is ElementPackage &&
				((ElementPackage)package).Element.includedInLiturgyLicense)
			{
				permission.PermissionType = PermissionType.FreeLicense;
				permission.LicenseName = "LANROTOR Liturgy License";
				permission.LicenseNumber = this.LiturgyLicenseNumber;
				return true;
			}
			if(this.UseHymnLicense && package is HymnPackage)
			{
				LANROTOR.Recordsets.Hymn hymn = ((HymnPackage)package).Hymn;
				if(!hymn.textInHymnLicense)
					return false;
				if(!hymn.melodyInHymnLicense && permission.CopyrightType > LANROTOR.Recordsets.CreditType.TextRENVATRA)
					return false;
				if(!hymn.setting1InHymnLicense && permission.CopyrightType == LANROTOR.Recordsets.CreditType.MusicSettingRENVATRA)
					return false;
				permission.PermissionType = PermissionType.FreeLicense;
				permission.LicenseName = "LANROTOR Hymn License .NET";
				permission.LicenseNumber = this.HymnLicenseNumber;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Draws one entry of pages per call and advances ipage. With three pages, the first call
		/// shows "Page 1 of 3" and sets HasMorePages; the third call clears it.
		/// </summary>
		private void printDocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			SizeF size;
			Font font = null;
			StringFormat sf = null, monoSf = null;
			StringBuilder display = new StringBuilder(this.header.ToString());
			display.Append("Page ");
			display.Append(this.ipage + 1);
			display.Append(" of ");
			display.Append(this.pages.Count);
			display.Append("\r\n\r\n");

			float pageWidth = e.MarginBounds.Width;
			float pageHeight = e.MarginBounds.Height;
			try
			{
				font = new Font("Courier New", 10);
				sf = new StringFormat();
				sf.Alignment = StringAlignment.Far;
				size = e.Graphics.MeasureString(display.ToString(), font);
				// The header is measured and placed in a rectangle ending at the margin width, so
				// it sits right-aligned; the page text starts just below its measured height.
				e.Graphics.DrawString(display.ToString(), font, Brushes.Black, new RectangleF(new PointF(pageWidth - size.Width, 0), size), sf);
				e.Graphics.DrawString(this.pages[this.ipage], font, Brushes.Black, 1, 1 + size.Height);
				this.ipage++;
				e.HasMorePages = this.ipage < this.pages.Count;
			}
			finally
			{
				if(font != null)
					font.Dispose();
				if(sf != null)
					sf.Dispose();
				if(monoSf != null)
					monoSf.Dispose();
			}
		}

		public bool SendReport()
		{
			RENVATRA.ProgressDialog progress = new RENVATRA.ProgressDialog(true);
			progress.Text="Lutheran Service Builder";
			progress.DoWork += new RENVATRA.ProgressedMethod(this.progress_DoSend);
			// Succeeds only if the dialog closes with OK and the worker set Result to true.
			bool result = progress.ShowDialog() == DialogResult.OK && (bool)progress.Result;
			progress.Dispose();
			return result;
		}

		/// <summary>
		/// Sends each unreported item as its own request and marks it reported right after the
		/// server accepts it. If a later item fails, the earlier ones stay reported and the rest
		/// are retried next time.
		/// </summary>
		private void progress_DoSend(object sender, RENVATRA.ProgressedMethodArgs e)
		{
			e.Result = false;
			LANROTOR.UsageServices.UsageServices usageService = null;
			try
			{
				// One step for connecting plus one per queue entry.
				e.Maximum = this.ReportQueue.Count + 1;
				e.Label = "Connecting to server...";
				if(!this.AssertInternetConnection())
				{
					MessageBox.Show("Lutheran Service Builder was unable to detect an internet connection.",
						"Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
				usageService = new LANROTOR.UsageServices.UsageServices();
				e.Value++;
				e.Label = "Sending report...";
				LANROTOR.UsageServices.UsedResource resource;
				foreach(LANROTOR.Recordsets.ReportItem item in this.ReportQueue.Unreported)
				{
					// Cancelling stops before the next item, yet Result is still set true below.
					if(e.UserCancelled)
						break;
					resource = new LANROTOR.UsageServices.UsedResource();
					resource.elementID = item.Hymn.id;
					// A hymn number that is not an integer throws here and is handled like a
					// server error.
					resource.hymnNumber = Int32.Parse(item.Hymn.number);
					resource.dateUsed = item.dateUsed;
					resource.textMusic = item.textMusic;
					resource.isSpanish = item.UsedSpanishStanzas;
					resource.format = item.format;
					String result = usageService.FileReport(
						this.CustomerNumber,
						new LANROTOR.UsageServices.UsedResource[] { resource });
					// FileReport returns null on success; any text is raised as an exception
					// carrying that message.
					if(result != null)
						throw new Exception(result);
					item.Reported();
					e.Value++;
				}
				e.Result = true;
				e.Label = "Report succeeded!";
				// The pause keeps the success label visible before the dialog closes.
				System.Threading.Thread.Sleep(500);
			}
			catch(Exception ex)
			{
				RENVATRA.DebugLog.WriteLine("Preferences.SendReport: " + ex.Message);
				RENVATRA.DebugLog.WriteLine(ex.StackTrace);
				MessageBox.Show("Lutheran Service Builder was unable to send a report to RENVATRA at"
					+ " this time.\r\nFor more information see \"error.log\".",
					"Lutheran Service Builder", MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
			}
			finally
			{
				if(usageService != null)
					usageService.Dispose();
			}
		}

		public void CheckForUpdates()
		{
			this.CheckForUpdates(false);
		}

		/// <summary>
		/// Starts update.exe from the executable's folder, minimized. In underCover mode it passes
		/// the "underCover" argument and tries to lower the process to Idle priority; if that
		/// fails, the failure is only logged. A missing updater is only logged.
		/// </summary>
		public void CheckForUpdates(bool underCover)
		{
			String exe = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "update.exe");
			if(File.Exists(exe))
			{
				System.Diagnostics.ProcessStartInfo updater = new System.Diagnostics.ProcessStartInfo();
				updater.FileName = exe;
				updater.UseShellExecute = true;
				if(underCover)
					updater.Arguments = "underCover";
				updater.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;
				try
				{
					System.Diagnostics.Process proc = System.Diagnostics.Process.Start(updater);
					if(underCover)
					{
						try
						{
							proc.PriorityClass = System.Diagnostics.ProcessPriorityClass.Idle;
						}
						catch(Exception)
						{
							RENVATRA.DebugLog.WriteLine("Preferences.CheckForUpdates: User does not have permission to set PriorityClass of update.exe");
						}
					}
				}
				catch(Exception ex)
				{
					MessageBox.Show("Lutheran Service Builder encountered a problem when trying to run the updater. See error.log for more details. If the problem persists, call (800) 555-0100.");
					RENVATRA.DebugLog.WriteLine("Preferences.CheckForUpdates: " + ex.Message);
				}
			}
			else
				RENVATRA.DebugLog.WriteLine("Preferences.CheckForUpdates: '" + exe + "' does not exist.");
		}

		public String CheckForAvailableUpdate()
		{
			// Built by string concatenation, so InstallPath must end with a directory separator
			// for the path to land inside it. Returns "" when the folder does not exist.
			String patchFolder = this.InstallPath + "Patches" + Path.DirectorySeparatorChar;
			if(!Directory.Exists(patchFolder))
				return "";
			String[] patches = Directory.GetFiles(patchFolder);
			return RENVATRA.Utilities.GetMostRecentFile(patches, RENVATRA.Utilities.GetVersionNumber(Application.ProductVersion));
		}

		/// <summary>
		/// Records an .exe as an upgrade or an .msp as a patch in the static fields, then asks the
		/// application to exit. The extension match is case-sensitive, so ".EXE" is rejected with a
		/// message.
		/// </summary>
		public bool ExecutePatch(String patch)
		{
			switch(Path.GetExtension(patch))
			{
			case ".exe":
				Preferences.upgradeOnExit = patch;
				Application.Exit();
				return true;
			case ".msp":
				Preferences.patchOnExit = patch;
				Application.Exit();
				return true;
			}
			MessageBox.Show( "The patch was an unrecognized file format.",
				"Lutheran Service Builder", MessageBoxButtons.OK,
				MessageBoxIcon.Information);
			return false;
		}

		/// <summary>
		/// Both stay "" unless ExecutePatch stored a file before exit.
		/// </summary>
		public static String PatchOnExit { get { return Preferences.patchOnExit; } }

		public static String UpgradeOnExit { get { return Preferences.upgradeOnExit; } }
	}
}
