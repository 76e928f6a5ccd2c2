/*
 * The main window of the program, and its start-up and shut-down. Main sets up text rendering,
 * runs the application object and, after the message loop ends, launches any upgrade or patch
 * queued in Preferences. The constructor builds the menus, scales to the real font and may apply
 * the skin. It then runs Initialize behind a splash screen: Initialize opens the databases, may
 * run the setup or activation wizard, and builds the plan tasks on the UI thread through Invoke.
 * OnLoad checks licence expiry, may report usage, sets the conditional Tools items and imports a
 * pending file. OpenService holds the service being planned and raises OpenServiceChanged. Export
 * and Import write and read gzip files of records tagged by table name. The menu handlers move the
 * taskbar between the shared task sets.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;

using RENVATRA;
using RENVATRA.Dialogs;
using RENVATRA.Recordsets;

using LANROTOR.Recordsets;
using LANROTOR.UnlockServices;

namespace LANROTOR {
    /// <summary>
    /// The task fields are filled by InitializeTasks on the UI thread while the splash is shown, so
    /// they are null inside the constructor until splash.ShowDialog has returned without an
    /// exception.
    /// </summary>
    public sealed class TheApp : RENVATRA.Dialogs.SkinnableForm {

        /// <summary>
        /// Handed to the SkinnableForm base constructor; it is internal, so other classes in this
        /// assembly can name the same key.
        /// </summary>
        internal const string UserKey = "Software\\Ixnenor Publishing House\\Lutheran Service Builder 1.0";

        public const int WM_IMPORT = 0x52D;

        /// <summary>
        /// Like the two licence texts after it, this ends in two CRLF pairs, so these warnings can
        /// be joined into one message with a blank line between them.
        /// </summary>
        public const string NotActivated = "Lutheran Service Builder has not yet been activated. Until you have activated the Builder, some features will not be available. Click \"Activate Lutheran Service Builder...\" in the \"Tools\" menu to activate now.\r\n\r\n";
        public const string HymnLicenseExpired = "Your subscription to LANROTORHymnLicense.NET has expired. Either you have cancelled your subscription or Lutheran Service Builder has not yet verified your subscription's renewal. To continue using automatic copyright management, click \"Verify LANROTORHymnLicense.NET Subscription...\" in the \"Tools\" menu. or call RENVATRA Customer Support at (800)555-0100.\r\n\r\n";
        public const string LiturgyLicenseExpired = "Your subscription to the Annual Support and Liturgy License has expired. Either you have cancelled your subscription or Lutheran Service Builder has not yet verified your subscription's renewal. You will be unable to export services for use in your congregation until your subscription's renewal is verified. Click \"Verify Liturgy License Subscription...\" in the \"Tools\" Subscription...\" in the \"Tools\" menu. or call RENVATRA Customer Support at (800)555-0100.\r\n\r\n";
        /// <summary>
        /// Unlike the three texts above it, this one has no trailing blank line.
        /// </summary>
        public const string HymnLicenseAd = "Make your copyright management and reporting easier and more convenient by subscribing to LANROTORHymnLicense.NET.  For more information, contact RENVATRA Customer Support at (800)555-0100 or visit us on the Web at http://planner.example.";

        // messages
        public const string CheckUserResourceCopyrights = "Make sure that the copyright information is up-to-date.";

        /// <summary>
        /// Docked at the top under the menu strip. SetTaskSet on it chooses the tasks and the step
        /// shown, and the handlers below read Tasks and CurrentTask back from it.
        /// </summary>
        public LANROTOR.Tasks.Taskbar taskbar;
        /// <summary>
        /// Docked to fill the rest of the form. Its layout is suspended while InitializeTasks
        /// builds the tasks.
        /// </summary>
        public Panel panelFill;
        public MenuStrip menuStrip1;
        public ToolStripMenuItem fileToolStripMenuItem;
        /// <summary>
        /// Passed to EditMenuManager.ConnectMenus in the constructor; InitializeComponent gives it
        /// no drop-down items of its own.
        /// </summary>
        public ToolStripMenuItem miEdit;
        public ToolStripMenuItem miStructureInsert;
        public ToolStripMenuItem miHtmlFormat;
        public ToolStripMenuItem toolsToolStripMenuItem;
        public ToolStripMenuItem helpToolStripMenuItem;
        public ContextMenuStrip menuFile;
        public ContextMenuStrip menuStructureInsert;
        public ContextMenuStrip menuTools;
        public ToolStripMenuItem miNewService;
        public ToolStripSeparator toolStripSeparator1;
        public ToolStripMenuItem miImport;
        public ToolStripMenuItem miExport;
        public ToolStripSeparator toolStripSeparator2;
        public ToolStripMenuItem miExit;
        public ToolStripMenuItem miStructureInsertRole;
        public ToolStripMenuItem miStructureInsertRite;
        public ToolStripMenuItem miFindHymn;
        public ToolStripSeparator toolStripSeparator5;
        public ToolStripMenuItem miEditMyResources;
        public ToolStripSeparator toolStripSeparator6;
        public ToolStripMenuItem miCheckForUpdates;
        public ToolStripSeparator toolStripSeparator7;
        public ToolStripMenuItem miPreferences;
        public ToolStripMenuItem miFindBible;
        public ToolStripMenuItem miFindCollects;
        public ToolStripMenuItem miFindPropers;
        /// <summary>
        /// Shown by ResetConditionalMenuItems for the Basic edition or while activation is
        /// required; it is hidden otherwise.
        /// </summary>
        ToolStripMenuItem miActivate;
        ContextMenuStrip menuExport;
        /// <summary>
        /// Starts disabled. It is internal, so code outside this form can enable it; the
        /// OpenService setter in this form only disables it.
        /// </summary>
        internal ToolStripMenuItem miExportService;
        internal ToolStripMenuItem miExportData;
        /// <summary>
        /// Its visibility is set only by ResetConditionalMenuItems, together with the items above
        /// it.
        /// </summary>
        ToolStripSeparator miActivateSeparator;

        System.ComponentModel.IContainer components;

        /// <summary>
        /// These six are built in this order by InitializeTasks, and each one lives as long as the
        /// form.
        /// </summary>
        internal HomeTask homeTask;
        internal CalendarTask calendarTask;
        internal StructureTask structureTask;
        internal ContentTask contentTask;
        internal CopyrightsTask copyrightsTask;
        internal ExportTask exportTask;

        /// <summary>
        /// Backing fields for the lazily built tasks below; each stays null until its property is
        /// first read.
        /// </summary>
        SearchTask _searchTask;
        EditorTask _editorTask;
        BulletinTask _bulletinTask;
        PowerPointTask _powerPointTask;

        /// <summary>
        /// emptyTaskSet holds only the home task and is the first set shown. planServiceTaskSet is
        /// replaced rather than changed when the unlock keys change, so code should compare against
        /// the field and not against a copy it kept.
        /// </summary>
        public LANROTOR.Tasks.TaskSet emptyTaskSet;
        public LANROTOR.Tasks.TaskSet planServiceTaskSet;
        LANROTOR.Tasks.TaskSet _searchTaskSet;
        LANROTOR.Tasks.TaskSet _editorTaskSet;

        /// <summary>
        /// Created in Initialize on the splash worker thread and disposed in OnFormClosed; most
        /// members of this form read it.
        /// </summary>
        internal Preferences preferences;

        /// <summary>
        /// Both dialogs are reused across calls, so Export, ImportService and ImportData set
        /// Filter, DefaultExt, FilterIndex and FileName again on each use.
        /// </summary>
        OpenFileDialog importFileDialog;
        SaveFileDialog exportFileDialog;

        /// <summary>
        /// Set when the setup or activation wizard finished during start-up. OnLoad then skips the
        /// licence-expiry checks for this session.
        /// </summary>
        bool justActivated;

        public ContextMenuStrip menuHelp;
        public ToolStripMenuItem miHelp;
        public ToolStripMenuItem miAbout;
        HelpProvider helpProvider;
        ToolStripMenuItem miBackupRestore;
        ToolStripSeparator toolStripSeparator8;
        ToolStripMenuItem miRefreshSubscriptions;
        ToolStripMenuItem miInstallUpdate;
        ToolStripMenuItem miOnlineHelp;
        ToolStripMenuItem miBuilderForum;
        ToolStripMenuItem miVersion;

        /// <summary>
        /// Static, so it is shared by every TheApp instance; it is read and written only through
        /// SelectedServiceElement.
        /// </summary>
        static ServiceElement sse;

        /// <summary>
        /// The search, editor, bulletin and PowerPoint tasks are created on first use to shorten
        /// start-up, with a wait cursor shown while they are built.
        /// </summary>
        internal SearchTask searchTask {
            get {
                if (_searchTask == null) {
                    try {
                        // The cursor is set back to the default in finally, even if the
                        // constructor throws; _searchTask then stays null, and the next read tries
                        // again.
                        Cursor.Current = Cursors.WaitCursor;
                        _searchTask = new SearchTask(this);
                    } finally {
                        Cursor.Current = Cursors.Default;
                    }
                }
                return _searchTask;
            }
        }

        internal EditorTask editorTask {
            get {
                if (_editorTask == null) {
                    try {
                        // Same pattern as searchTask: a constructor that throws leaves _editorTask
                        // null and restores the cursor.
                        Cursor.Current = Cursors.WaitCursor;
                        _editorTask = new EditorTask(this);
                    } finally {
                        Cursor.Current = Cursors.Default;
                    }
                }
                return _editorTask;
            }
        }

        internal BulletinTask bulletinTask {
            get {
                if (_bulletinTask == null) {
                    try {
                        // Same pattern again: a failed build leaves _bulletinTask null so that a
                        // later read retries it.
                        Cursor.Current = Cursors.WaitCursor;
                        _bulletinTask = new BulletinTask(this);
                    } finally {
                        Cursor.Current = Cursors.Default;
                    }
                }
                return _bulletinTask;
            }
        }

        internal PowerPointTask powerPointTask {
            get {
                if (_powerPointTask == null) {
                    try {
                        // Same pattern again: a failed build leaves _powerPointTask null so that a
                        // later read retries it.
                        Cursor.Current = Cursors.WaitCursor;
                        _powerPointTask = new PowerPointTask(this);
                    } finally {
                        Cursor.Current = Cursors.Default;
                    }
                }
                return _powerPointTask;
            }
        }

        /// <summary>
        /// Each task set is built once and reused, because other code compares taskbar.Tasks by
        /// reference, for example in miImport_Click.
        /// </summary>
        public LANROTOR.Tasks.TaskSet searchTaskSet {
            get {
                if (_searchTaskSet == null) {
                    // Reading searchTask here builds the search task on first use. homeTask is
                    // assigned only in InitializeTasks, so this property should be read only after
                    // start-up.
                    _searchTaskSet = new LANROTOR.Tasks.TaskSet(homeTask, searchTask);
                }
                return _searchTaskSet;
            }
        }

        public LANROTOR.Tasks.TaskSet editorTaskSet {
            get {
                if (_editorTaskSet == null) {
                    // Reading editorTask here builds the editor task on first use, so even a
                    // reference comparison with this property creates it.
                    _editorTaskSet = new LANROTOR.Tasks.TaskSet(homeTask, editorTask);
                }
                return _editorTaskSet;
            }
        }

        /// <summary>
        /// Windows Forms and the common file dialogs need the main thread to be a single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        public static void Main(string[] args) {
            // Any failure while reading the smoothing settings or making the call is swallowed, so
            // start-up goes on with the settings made just below.
            try {
                // With smoothing on but not ClearType, GDI+ text rendering is asked for first; the
                // call just below sets it back to true, because SetCompatibleTextRenderingDefault
                // may only be called before the first window is made, and a second call would
                // throw.
                if (SystemInformation.IsFontSmoothingEnabled && SystemInformation.FontSmoothingType != FE_FONTSMOOTHINGCLEARTYPE) {
                    Application.SetCompatibleTextRenderingDefault(false);
                }
            } catch { }

            // Visual styles must be enabled before any window is created for them to apply to the
            // controls.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(true);
            // With CatchException, exceptions on UI threads go to Application.ThreadException and
            // do not end the process.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            LANROTORApplication app = new LANROTORApplication();
            // Main goes on past this line only after Run returns, that is, after the message loop
            // has ended.
            app.Run(args);

            // Both values are set before closing; an upgrade wins over a patch, and either one
            // starts only after the message loop ends, so the installer is not blocked by the
            // running program.
            if (LANROTOR.Preferences.UpgradeOnExit.Length > 0) {
                try {
                    // UseShellExecute lets the shell open the file by its type, so the stored path
                    // may name an installer package as well as an executable.
                    ProcessStartInfo upgradeInfo = new ProcessStartInfo();
                    upgradeInfo.FileName = LANROTOR.Preferences.UpgradeOnExit;
                    upgradeInfo.UseShellExecute = true;
                    Process.Start(upgradeInfo);
                } catch (Exception ex) {
                    DebugLog.WriteLine("Main.UpgradeOnExit: " + ex.Message);
                    DebugLog.WriteLine(ex.StackTrace);
                }
            } else if (LANROTOR.Preferences.PatchOnExit.Length > 0) {
                try {
                    ProcessStartInfo patchInfo = new ProcessStartInfo();
                    // With UseShellExecute, msiexec is found on the system search path.
                    patchInfo.FileName = "msiexec";
                    // /p applies the patch file; REINSTALL=ALL with omus reinstalls every feature,
                    // overwriting files and rewriting registry entries and shortcuts.
                    patchInfo.Arguments = string.Format("/p \"{0}\" /qb REINSTALL=ALL REINSTALLMODE=omus", LANROTOR.Preferences.PatchOnExit);
                    patchInfo.UseShellExecute = true;
                    Process.Start(patchInfo);
                } catch (Exception ex) {
                    DebugLog.WriteLine("Main.PatchOnExit: " + ex.Message);
                    DebugLog.WriteLine(ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// A plain static holder: setting it raises no event, and nothing here clears it when the
        /// open service changes.
        /// </summary>
        public static ServiceElement SelectedServiceElement {
            get {
                return sse;
            }
            set {
                sse = value;
            }
        }

        /// <summary>
        /// A failure in building the form or in Initialize is logged and shown in an
        /// ExceptionDialog, and the process then ends with code -1. If start-up succeeds, the
        /// splash is disposed in finally and the total load time is logged.
        /// </summary>
        public TheApp()
            : base(UserKey) {

            // Set before anything else, so the Length check in OnLoad never meets null.
            commandLineFile = "";
            // Created before InitializeComponent because ConnectMenus is called with miEdit right
            // after it.
            emm = new RENVATRA.EditMenuManager();

            long startTime;

            DateTime time = DateTime.Now;
            // Start of the interval logged as "Total load time" at the end of the constructor.
            startTime = time.Ticks;

            Splash splash = null;

            // Opens the debug log with the edition, so every later WriteLine lands after this
            // header.
            DebugLog.BeginLog("Licenses: " + Globals.Edition.ToString());
            try {
                // init components
                InitializeComponent();

                // menu click events
                emm.ConnectMenus(this.miEdit);

                // some VS designer hackery to get design time layout and true layout to be the same
                CreateHandle();
                // The form handle is created before auto-scaling is set, so
                // CurrentAutoScaleDimensions reflects the real font. The factor is relative to the
                // 6x13 design font; at 120 dpi, for example, about 7x16 gives 1.17x1.23.
                AutoScaleDimensions = new SizeF(6F, 13F);
                AutoScaleMode = AutoScaleMode.Font;
                Utilities.AutoScaleFactor = new SizeF(this.CurrentAutoScaleDimensions.Width / 6F, this.CurrentAutoScaleDimensions.Height / 13F);

                // skin
                bool isWindows7 = Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6;
                // The first run stores DontSkin as true on Windows Vista and later, so the skin is
                // used only on older systems that have not opted out.
                if (!Globals.Ini.Contains("General", "DontSkin")) {
                    // Written only when the key is missing, so a value the user has changed is
                    // kept.
                    Globals.Ini.SetBool("General", "DontSkin", isWindows7);
                }
                if (!isWindows7 && !Globals.Ini.GetBool("General", "DontSkin", false)) {
                    this.ApplySkin(Skin.SkinWithMenu);
                }

                // initialize
                splash = new Splash(Initialize);
                splash.ShowDialog();
                if (splash.Exception != null) {
                    // Brings a start-up failure that was caught on the worker into the catch
                    // below, so it gets the same log and exception dialog.
                    throw splash.Exception;
                }
                // The program opens on step 0 of the home-only set.
                taskbar.SetTaskSet(this.emptyTaskSet, 0);

            } catch (Exception ex) {
                DebugLog.WriteLine("Program.TheApp: " + ex.Message);
                DebugLog.WriteLine(ex.StackTrace);

                // The customer number from the ini file is given to the dialog, with "" when none
                // is stored.
                using (ExceptionDialog dialog = new ExceptionDialog(ex, false, Globals.Ini.GetString("Program", "CustomerNumber", ""))) {
                    dialog.ShowDialog();
                    // Exit is called inside the using, so the process ends while the dialog is
                    // still being disposed.
                    Environment.Exit(-1);
                }
            } finally {
                if (splash != null && !splash.IsDisposed) {
                    splash.Dispose();
                }
            }

            long totalTicks = DateTime.Now.Ticks;
            TimeSpan elapsed2 = new TimeSpan(totalTicks - startTime);
            // For example, 2.5 million ticks of 100 ns each is 0.25 s, logged as "0.25s".
            string loadTime = elapsed2.TotalSeconds.ToString("#0.00") + "s";
            DebugLog.WriteLine("Total load time: " + loadTime);
        }

        /// <summary>
        /// Checked by OnLoad, which imports the file when the string is not empty; the constructor
        /// sets it to "".
        /// </summary>
        string commandLineFile;

        /// <summary>
        /// Raised by ImportData after Import returns, whether or not every record loaded, since
        /// Import reports its own errors.
        /// </summary>
        public event EventHandler DataImported;

        /// <summary>
        /// Connected to the Edit menu in the constructor.
        /// </summary>
        RENVATRA.EditMenuManager emm;

        #region Initialization

        /// <summary>
        /// Runs off the UI thread except under Mono, so any step that creates windows goes through
        /// Invoke. Errors are stored in splash.Exception rather than thrown, and the constructor
        /// rethrows them once the splash closes.
        /// </summary>
        internal void Initialize(Splash splash) {
            try {
                splash.Label = "Initializing...";
                // 600 is 100 for each of the six tasks that InitializeTasks adds.
                splash.Maximum = 600; // 100 * number of tasks

                // init prefs
                preferences = new Preferences(this);
                // The databases are created on the UI thread through Invoke, because this method
                // runs on the splash worker.
                Invoke(new MethodInvoker(preferences.InitDatabases));

                // OpenDatabases is given the splash so it can report its progress there. On
                // failure the process ends at once with -1, without the exception dialog.
                bool openDBsSucceeded = preferences.OpenDatabases(splash);
                if (!openDBsSucceeded) {
                    Environment.Exit(-1);
                }

                // this would better go in preferences
                preferences.PreferenceChanged += new PreferenceChangedEventHandler(preferences_PreferenceChanged);
                // Subscribed here because Services exists only once the databases are open.
                preferences.Services.RecordsetUpdated += new EventHandler(Services_RecordsetUpdated);

                // Setup takes precedence over activation. Cancelling either wizard ends the
                // program before any task is built.
                if (preferences.RequiresSetup) {
                    using (SetupWizard2 wizard = new SetupWizard2(preferences)) {
                        if (wizard.ShowDialog() == DialogResult.Cancel) {
                            // Ends with the current Environment.ExitCode, which is 0 unless
                            // something has set it.
                            Environment.Exit(Environment.ExitCode);
                        }
                        // Marks this session so that OnLoad does not check licence expiry right
                        // after setup.
                        justActivated = true;
                    }
                } else if (preferences.RequiresActivation) {
                    using (ActivationWizard2 wizard = new ActivationWizard2(preferences, false)) {
                        if (wizard.ShowDialog() == DialogResult.Cancel) {
                            Environment.Exit(Environment.ExitCode);
                        }
                    }
                    // Set after the using block, once the wizard has been disposed, with the same
                    // effect as in the setup branch.
                    justActivated = true;
                }

                splash.Label = "Initializing User Interface...";
                // Under Mono, where this runs on the splash's own thread, this lets the timer and
                // paint messages show the new label; on the worker it pumps only the worker's own
                // queue.
                Application.DoEvents();
                SplashMethod init = new SplashMethod(this.InitializeTasks);
                // The tasks are controls, so they must be built on the UI thread.
                this.Invoke(init, new object[] { splash });

            } catch (Exception exception) {
                splash.Exception = exception;

                // In this case, every CLSID key's "Implemented Categories" subkey is opened, and
                // each one that fails to open is logged.
                if (exception.Message.StartsWith("Could not load file or assembly 'System.EnterpriseServices.Wrapper.dll'")) {
                    DebugLog.WriteLine("Program.Initialize: " + exception.Message);
                    DebugLog.WriteLine("type: " + exception.GetType().Name);

                    // in this case, see if we can help diagnose the cause from the registry
                    // CLSID missing Implemented Categories, 
                    DebugLogBadRegistryEntries();
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread, where the splash timer cannot tick, so each splash.Value increase
        /// repaints the progress directly through the Value setter of Splash. The six increases of
        /// 100 reach the Maximum of 600 that Initialize set.
        /// </summary>
        void InitializeTasks(Splash splash) {
            DateTime time = DateTime.Now;
            long startTicks = time.Ticks;
            try {
                this.panelFill.SuspendLayout();
                this.SuspendLayout();

                // Home
                homeTask = new HomeTask(this);
                // Only the home task is made visible here; the taskbar is left to show the others.
                homeTask.Visible = true;

                splash.Value += 100;
                // Calendar
                calendarTask = new CalendarTask(this);
                splash.Value += 100;

                // Structure
                structureTask = new StructureTask(this);
                splash.Value += 100;
                // Content
                contentTask = new ContentTask(this);
                splash.Value += 100;
                // Copyright
                copyrightsTask = new CopyrightsTask(this);
                splash.Value += 100;
                // Export
                exportTask = new ExportTask(this);
                splash.Value += 100;

                // The set shown at start-up, with the home task alone.
                this.emptyTaskSet = new LANROTOR.Tasks.TaskSet(homeTask);
                if (preferences.Edition == LANROTOR.UnlockServices.LANROTOREdition.Full) {
                    this.planServiceTaskSet = new LANROTOR.Tasks.TaskSet(this.homeTask, this.calendarTask, this.structureTask, this.contentTask, this.copyrightsTask, this.exportTask);
                } else {
                    // In both sets, home is index 0, the calendar 1, the structure 2 and the
                    // content 3, so the fixed indexes used elsewhere in this form point to the
                    // same tasks.
                    this.planServiceTaskSet = new LANROTOR.Tasks.TaskSet(this.homeTask, this.calendarTask, this.structureTask, this.contentTask, this.exportTask);
                }

                // Layout is resumed in the reverse of the order it was suspended, and without
                // forcing a layout pass.
                this.ResumeLayout(false);
                this.panelFill.ResumeLayout(false);
            } catch (Exception exception) {
                splash.Exception = exception;
            }
            DateTime time2 = DateTime.Now;
            TimeSpan elapsed = new TimeSpan(time2.Ticks - startTicks);
            // Logged even when a task failed to build, because the catch above does not return.
            DebugLog.WriteLine("UI load time: " + elapsed.TotalSeconds.ToString("#0.00s"));
        }

        /// <summary>
        /// Controls are added as fill panel, taskbar, menu strip, and Windows Forms docks the last
        /// added first. The menu strip therefore takes the top 24 pixels, the taskbar sits below it
        /// at y 24, and the panel fills the remaining 578 − 79 = 499 pixels.
        /// </summary>
        void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TheApp));
            this.panelFill = new System.Windows.Forms.Panel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFile = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miNewService = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.miImport = new System.Windows.Forms.ToolStripMenuItem();
            this.miExport = new System.Windows.Forms.ToolStripMenuItem();
            this.menuExport = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miExportService = new System.Windows.Forms.ToolStripMenuItem();
            this.miExportData = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.miBackupRestore = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.miExit = new System.Windows.Forms.ToolStripMenuItem();
            this.miEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.miStructureInsert = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStructureInsert = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miStructureInsertRole = new System.Windows.Forms.ToolStripMenuItem();
            this.miStructureInsertRite = new System.Windows.Forms.ToolStripMenuItem();
            this.miHtmlFormat = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuTools = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miActivate = new System.Windows.Forms.ToolStripMenuItem();
            this.miInstallUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.miRefreshSubscriptions = new System.Windows.Forms.ToolStripMenuItem();
            this.miActivateSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.miFindHymn = new System.Windows.Forms.ToolStripMenuItem();
            this.miFindPropers = new System.Windows.Forms.ToolStripMenuItem();
            this.miFindCollects = new System.Windows.Forms.ToolStripMenuItem();
            this.miFindBible = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.miEditMyResources = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.miCheckForUpdates = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.miPreferences = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelp = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.miOnlineHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.miBuilderForum = new System.Windows.Forms.ToolStripMenuItem();
            this.miVersion = new System.Windows.Forms.ToolStripMenuItem();
            this.miAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.importFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.exportFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.helpProvider = new System.Windows.Forms.HelpProvider();
            this.taskbar = new LANROTOR.Tasks.Taskbar();
            this.menuStrip1.SuspendLayout();
            this.menuFile.SuspendLayout();
            this.menuExport.SuspendLayout();
            this.menuStructureInsert.SuspendLayout();
            this.menuTools.SuspendLayout();
            this.menuHelp.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelFill
            // 
            this.panelFill.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
            this.panelFill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFill.Location = new System.Drawing.Point(0, 79);
            this.panelFill.Name = "panelFill";
            this.panelFill.Size = new System.Drawing.Size(790, 499);
            this.panelFill.TabIndex = 3;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.miEdit,
            this.miStructureInsert,
            this.miHtmlFormat,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(790, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDown = this.menuFile;
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // menuFile
            // 
            this.menuFile.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miNewService,
            this.toolStripSeparator1,
            this.miImport,
            this.miExport,
            this.toolStripSeparator2,
            this.miBackupRestore,
            this.toolStripSeparator8,
            this.miExit});
            this.menuFile.Name = "menuFile";
            this.menuFile.OwnerItem = this.fileToolStripMenuItem;
            this.menuFile.ShowImageMargin = false;
            this.menuFile.Size = new System.Drawing.Size(169, 132);
            // 
            // miNewService
            // 
            this.miNewService.Name = "miNewService";
            this.miNewService.Size = new System.Drawing.Size(168, 22);
            this.miNewService.Text = "New Service...";
            this.miNewService.Click += new System.EventHandler(this.miNewService_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(165, 6);
            // 
            // miImport
            // 
            this.miImport.Name = "miImport";
            this.miImport.Size = new System.Drawing.Size(168, 22);
            this.miImport.Text = "Import...";
            this.miImport.Click += new System.EventHandler(this.miImport_Click);
            // 
            // miExport
            // 
            this.miExport.DropDown = this.menuExport;
            this.miExport.Name = "miExport";
            this.miExport.Size = new System.Drawing.Size(168, 22);
            this.miExport.Text = "Export";
            // 
            // menuExport
            // 
            this.menuExport.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miExportService,
            this.miExportData});
            this.menuExport.Name = "menuExport";
            this.menuExport.OwnerItem = this.miExport;
            this.menuExport.ShowImageMargin = false;
            this.menuExport.Size = new System.Drawing.Size(96, 48);
            // 
            // miExportService
            // 
            this.miExportService.Enabled = false;
            this.miExportService.Name = "miExportService";
            this.miExportService.Size = new System.Drawing.Size(95, 22);
            this.miExportService.Text = "Service...";
            this.miExportService.Click += new System.EventHandler(this.miExportService_Click);
            // 
            // miExportData
            // 
            this.miExportData.Name = "miExportData";
            this.miExportData.Size = new System.Drawing.Size(95, 22);
            this.miExportData.Text = "Data...";
            this.miExportData.Click += new System.EventHandler(this.miExportData_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(165, 6);
            // 
            // miBackupRestore
            // 
            this.miBackupRestore.Name = "miBackupRestore";
            this.miBackupRestore.Size = new System.Drawing.Size(168, 22);
            this.miBackupRestore.Text = "Backup/Restore Data...";
            this.miBackupRestore.Click += new System.EventHandler(this.miBackupRestore_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(165, 6);
            // 
            // miExit
            // 
            this.miExit.Name = "miExit";
            this.miExit.Size = new System.Drawing.Size(168, 22);
            this.miExit.Text = "Exit";
            this.miExit.Click += new System.EventHandler(this.miExit_Click);
            // 
            // miEdit
            // 
            this.miEdit.Name = "miEdit";
            this.miEdit.Size = new System.Drawing.Size(39, 20);
            this.miEdit.Text = "Edit";
            // 
            // miStructureInsert
            // 
            this.miStructureInsert.DropDown = this.menuStructureInsert;
            this.miStructureInsert.Name = "miStructureInsert";
            this.miStructureInsert.Size = new System.Drawing.Size(48, 20);
            this.miStructureInsert.Text = "Insert";
            this.miStructureInsert.Visible = false;
            // 
            // menuStructureInsert
            // 
            this.menuStructureInsert.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miStructureInsertRole,
            this.miStructureInsertRite});
            this.menuStructureInsert.Name = "contextMenuStrip1";
            this.menuStructureInsert.OwnerItem = this.miStructureInsert;
            this.menuStructureInsert.ShowImageMargin = false;
            this.menuStructureInsert.Size = new System.Drawing.Size(120, 48);
            // 
            // miStructureInsertRole
            // 
            this.miStructureInsertRole.Name = "miStructureInsertRole";
            this.miStructureInsertRole.Size = new System.Drawing.Size(119, 22);
            this.miStructureInsertRole.Text = "New Element";
            // 
            // miStructureInsertRite
            // 
            this.miStructureInsertRite.Name = "miStructureInsertRite";
            this.miStructureInsertRite.Size = new System.Drawing.Size(119, 22);
            this.miStructureInsertRite.Text = "Rite";
            // 
            // miHtmlFormat
            // 
            this.miHtmlFormat.Name = "miHtmlFormat";
            this.miHtmlFormat.Size = new System.Drawing.Size(57, 20);
            this.miHtmlFormat.Text = "Format";
            this.miHtmlFormat.Visible = false;
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDown = this.menuTools;
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.toolsToolStripMenuItem.Text = "Tools";
            // 
            // menuTools
            // 
            this.menuTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miActivate,
            this.miInstallUpdate,
            this.miRefreshSubscriptions,
            this.miActivateSeparator,
            this.miFindHymn,
            this.miFindPropers,
            this.miFindCollects,
            this.miFindBible,
            this.toolStripSeparator5,
            this.miEditMyResources,
            this.toolStripSeparator6,
            this.miCheckForUpdates,
            this.toolStripSeparator7,
            this.miPreferences});
            this.menuTools.Name = "contextMenuStrip1";
            this.menuTools.OwnerItem = this.toolsToolStripMenuItem;
            this.menuTools.ShowImageMargin = false;
            this.menuTools.Size = new System.Drawing.Size(248, 248);
            // 
            // miActivate
            // 
            this.miActivate.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.miActivate.Name = "miActivate";
            this.miActivate.Size = new System.Drawing.Size(247, 22);
            this.miActivate.Text = "Activate Lutheran Service Builder...";
            this.miActivate.Visible = false;
            this.miActivate.Click += new System.EventHandler(this.miActivate_Click);
            // 
            // miInstallUpdate
            // 
            this.miInstallUpdate.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.miInstallUpdate.Name = "miInstallUpdate";
            this.miInstallUpdate.Size = new System.Drawing.Size(247, 22);
            this.miInstallUpdate.Text = "Install Updates...";
            this.miInstallUpdate.Visible = false;
            this.miInstallUpdate.Click += new System.EventHandler(this.miInstallUpdate_Click);
            // 
            // miRefreshSubscriptions
            // 
            this.miRefreshSubscriptions.Name = "miRefreshSubscriptions";
            this.miRefreshSubscriptions.Size = new System.Drawing.Size(247, 22);
            this.miRefreshSubscriptions.Text = "Verify Annual Subscriptions...";
            this.miRefreshSubscriptions.Click += new System.EventHandler(this.miRefreshSubscriptions_Click);
            // 
            // miActivateSeparator
            // 
            this.miActivateSeparator.Name = "miActivateSeparator";
            this.miActivateSeparator.Size = new System.Drawing.Size(244, 6);
            // 
            // miFindHymn
            // 
            this.miFindHymn.Name = "miFindHymn";
            this.miFindHymn.Size = new System.Drawing.Size(247, 22);
            this.miFindHymn.Text = "Search for a hymn...";
            this.miFindHymn.Click += new System.EventHandler(this.miFindHymn_Click);
            // 
            // miFindPropers
            // 
            this.miFindPropers.Name = "miFindPropers";
            this.miFindPropers.Size = new System.Drawing.Size(247, 22);
            this.miFindPropers.Text = "Search for propers...";
            this.miFindPropers.Click += new System.EventHandler(this.miFindPropers_Click);
            // 
            // miFindCollects
            // 
            this.miFindCollects.Name = "miFindCollects";
            this.miFindCollects.Size = new System.Drawing.Size(247, 22);
            this.miFindCollects.Text = "Search for collects...";
            this.miFindCollects.Click += new System.EventHandler(this.miFindCollects_Click);
            // 
            // miFindBible
            // 
            this.miFindBible.Name = "miFindBible";
            this.miFindBible.Size = new System.Drawing.Size(247, 22);
            this.miFindBible.Text = "Search Bible for a phrase...";
            this.miFindBible.Click += new System.EventHandler(this.miFindBible_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(244, 6);
            // 
            // miEditMyResources
            // 
            this.miEditMyResources.Name = "miEditMyResources";
            this.miEditMyResources.Size = new System.Drawing.Size(247, 22);
            this.miEditMyResources.Text = "Edit My Worship Resources...";
            this.miEditMyResources.Click += new System.EventHandler(this.miEditMyResources_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(244, 6);
            // 
            // miCheckForUpdates
            // 
            this.miCheckForUpdates.Name = "miCheckForUpdates";
            this.miCheckForUpdates.Size = new System.Drawing.Size(247, 22);
            this.miCheckForUpdates.Text = "Check for Updates...";
            this.miCheckForUpdates.Click += new System.EventHandler(this.miCheckForUpdates_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(244, 6);
            // 
            // miPreferences
            // 
            this.miPreferences.Name = "miPreferences";
            this.miPreferences.Size = new System.Drawing.Size(247, 22);
            this.miPreferences.Text = "Preferences...";
            this.miPreferences.Click += new System.EventHandler(this.miPreferences_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDown = this.menuHelp;
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // menuHelp
            // 
            this.menuHelp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miHelp,
            this.miOnlineHelp,
            this.miBuilderForum,
            this.miVersion,
            this.miAbout});
            this.menuHelp.Name = "contextMenuStrip1";
            this.menuHelp.OwnerItem = this.helpToolStripMenuItem;
            this.menuHelp.ShowImageMargin = false;
            this.menuHelp.Size = new System.Drawing.Size(213, 114);
            // 
            // miHelp
            // 
            this.miHelp.Name = "miHelp";
            this.miHelp.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.miHelp.Size = new System.Drawing.Size(212, 22);
            this.miHelp.Text = "Help";
            this.miHelp.Click += new System.EventHandler(this.miHelp_Click);
            // 
            // miOnlineHelp
            // 
            this.miOnlineHelp.Name = "miOnlineHelp";
            this.miOnlineHelp.Size = new System.Drawing.Size(212, 22);
            this.miOnlineHelp.Text = "View Online Manual";
            this.miOnlineHelp.Visible = false;
            this.miOnlineHelp.Click += new System.EventHandler(this.miOnlineHelp_Click);
            // 
            // miBuilderForum
            // 
            this.miBuilderForum.Name = "miBuilderForum";
            this.miBuilderForum.Size = new System.Drawing.Size(212, 22);
            this.miBuilderForum.Text = "Visit Builder Forum";
            this.miBuilderForum.Click += new System.EventHandler(this.miBuilderForum_Click);
            // 
            // miVersion
            // 
            this.miVersion.Name = "miVersion";
            this.miVersion.Size = new System.Drawing.Size(212, 22);
            this.miVersion.Text = "Database Versions...";
            this.miVersion.Click += new System.EventHandler(this.miVersion_Click);
            // 
            // miAbout
            // 
            this.miAbout.Name = "miAbout";
            this.miAbout.Size = new System.Drawing.Size(212, 22);
            this.miAbout.Text = "About Lutheran Service Builder";
            this.miAbout.Click += new System.EventHandler(this.miAbout_Click);
            // 
            // importFileDialog
            // 
            this.importFileDialog.DefaultExt = "lanrotor";
            this.importFileDialog.Filter = "Lutheran Service Builder Services (*.lanrotor)|*.lanrotor|Lutheran Service Builder Data Fil" +
    "es (*.lsbd)|*.lsbd";
            this.importFileDialog.SupportMultiDottedExtensions = true;
            this.importFileDialog.Title = "Lutheran Service Builder - Import File";
            // 
            // exportFileDialog
            // 
            this.exportFileDialog.DefaultExt = "lanrotor";
            this.exportFileDialog.SupportMultiDottedExtensions = true;
            this.exportFileDialog.Title = "Lutheran Service Builder - Export File";
            // 
            // helpProvider
            // 
            this.helpProvider.HelpNamespace = "";
            // 
            // taskbar
            // 
            this.taskbar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
            this.taskbar.Dock = System.Windows.Forms.DockStyle.Top;
            this.taskbar.Font = new System.Drawing.Font("Verdana", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.taskbar.Location = new System.Drawing.Point(0, 24);
            this.taskbar.Name = "taskbar";
            this.taskbar.Size = new System.Drawing.Size(790, 55);
            this.taskbar.TabIndex = 2;
            // 
            // TheApp
            // 
            this.AllowDrop = true;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
            this.ClientSize = new System.Drawing.Size(790, 578);
            this.Controls.Add(this.panelFill);
            this.Controls.Add(this.taskbar);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(728, 488);
            this.Name = "TheApp";
            this.Text = "Lutheran Service Builder";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.menuFile.ResumeLayout(false);
            this.menuExport.ResumeLayout(false);
            this.menuStructureInsert.ResumeLayout(false);
            this.menuTools.ResumeLayout(false);
            this.menuHelp.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Opens each CLSID subkey and its "Implemented Categories" subkey only to see whether
        /// opening throws. The keys opened are disposed at once and nothing is read from them; the
        /// number of keys is logged first.
        /// </summary>
        void DebugLogBadRegistryEntries() {
            Microsoft.Win32.RegistryKey regLocalMachine = Microsoft.Win32.Registry.LocalMachine;
            Microsoft.Win32.RegistryKey regCLSID = regLocalMachine.OpenSubKey(@"Software\Classes\CLSID");
            string[] clsidKeys = regCLSID.GetSubKeyNames();
            DebugLog.WriteLine(string.Format("Program.DebugLogBadRegistryEnties: found {0} keys.", clsidKeys.Length));
            foreach (string key in clsidKeys) {
                try {
                    // A missing subkey makes OpenSubKey return null, which using accepts, so such
                    // a key is not logged; only an open that throws, for example on denied access,
                    // reaches the catch.
                    using (Microsoft.Win32.RegistryKey classKey = regCLSID.OpenSubKey(key)) {
                        using (Microsoft.Win32.RegistryKey implCats = classKey.OpenSubKey("Implemented Categories")) {
                        }
                    }
                } catch (Exception ex) {
                    DebugLog.WriteLine(string.Format("Program.DebugLogBadRegistryEnties: error while reading key {0}: {1}", key, ex.Message));
                }
            }
        }

        #endregion

        #region TheApp Events

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = ".Net compatibility")]
        internal void ResetConditionalMenuItems() {
            // A non-empty string from CheckForAvailableUpdate means an update can be installed.
            // Activate is offered to Basic and to a user who has not activated (as the start-up
            // warnings tell him). For the other editions but Full, the separator is shown only
            // when the update item above it is visible.
            bool updateAvailable = preferences.CheckForAvailableUpdate().Length > 0;
            this.miInstallUpdate.Visible = updateAvailable;

            // Basic, or a pending activation, is tested first, so a Full edition that still needs
            // activation also gets the Activate item.
            if (preferences.Edition == LANROTOREdition.Basic || preferences.RequiresActivation) {
                this.miActivate.Visible = true;
                this.miRefreshSubscriptions.Visible = false;
                this.miActivateSeparator.Visible = true;
            } else if (preferences.Edition == LANROTOREdition.Full) {
                this.miActivate.Visible = false;
                this.miRefreshSubscriptions.Visible = true;
                this.miActivateSeparator.Visible = true;
            } else {
                this.miActivate.Visible = false;
                this.miRefreshSubscriptions.Visible = false;
                this.miActivateSeparator.Visible = updateAvailable;
            }
        }

        /// <summary>
        /// Runs after the constructor has closed the splash, so the preferences and tasks exist
        /// here. The licence checks apply only to the Full edition and are skipped right after a
        /// start-up wizard.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // license expired?
            if (preferences.Edition == LANROTOREdition.Full && !justActivated) {
                if (preferences.OwnsLiturgyLicense) {

                    DateTime expiration = preferences.LiturgyLicenseExpiration;
                    // A stored expiration within one month of DateTime.MinValue counts as "no
                    // date", so renewal reminders are skipped. The check is also needed because
                    // AddMonths(-1) on a date that close to MinValue would throw.
                    if (expiration.Ticks >= DateTime.MinValue.AddMonths(1).Ticks) {

                        // log reminders.
                        if (DateTime.Today > preferences.LiturgyLicenseExpiration.AddMonths(-1)
                            && preferences.TimeSinceLastLiturgyNotification.Days >= 30) {

                            // With an expiry more than a month away nothing happens; within the
                            // last month a notice is sent once 30 or more days have passed since
                            // the previous one, so one expiry gets at most about two notices
                            // before it is reached.
                            preferences.NotifyLiturgySubscriptionRenewal();
                        }
                    }

                    // Once the expiry has passed, the wizard opens with the same true flag as
                    // Verify Annual Subscriptions, whether or not a notice was sent above.
                    if (DateTime.Today > preferences.LiturgyLicenseExpiration) {
                        using (ActivationWizard2 wizard = new ActivationWizard2(preferences, true)) {
                            wizard.ShowDialog();
                        }
                    }

                    // Read after the wizard, so it reflects whatever the wizard left; a false
                    // value is only logged.
                    if (!preferences.UseLiturgyLicense) {
                        DebugLog.WriteLine("Liturgy License Expired");
                    }
                }

                if (preferences.OwnsHymnLicense) {

                    DateTime expiration = preferences.HymnLicenseExpiration;
                    if (expiration.Ticks >= DateTime.MinValue.AddMonths(1).Ticks) {
                        // Logged before the reminder test, so the log shows the number that test
                        // is about to use.
                        DebugLog.WriteLine("Days Since Last Hymn Notification: " + preferences.TimeSinceLastHymnNotification.Days);

                        // log reminders.
                        if (DateTime.Today > preferences.HymnLicenseExpiration.AddMonths(-1)
                            && preferences.TimeSinceLastHymnNotification.Days >= 30) {

                            preferences.NotifyHymnSubscriptionRenewal();
                        }
                    }


                    // An expired hymn licence is first renewed silently over the internet; the
                    // wizard appears only if that fails.
                    if (DateTime.Today > preferences.HymnLicenseExpiration) {
                        // A true result skips the wizard; on false, the wizard is shown with the
                        // same flag as the liturgy case.
                        if (!preferences.ActivateInternet(false, false)) {
                            using (ActivationWizard2 wizard = new ActivationWizard2(preferences, true)) {
                                wizard.ShowDialog();
                            }
                        }
                    }

                    if (!preferences.UseHymnLicense) {
                        DebugLog.WriteLine("Hymn License Expired");
                    }
                }
            }

            // Usage is reported at most once every 30 days, and only while the hymn licence is in
            // use.
            if (preferences.UseHymnLicense) {
                DebugLog.WriteLine("Last Usage Report: " + preferences.TimeSinceLastReport.TotalDays.ToString("#0 days ago"));
                // Days is the whole number of days, so 29.9 days does not yet count as 30.
                if (preferences.TimeSinceLastReport.Days >= 30) {
                    this.ReportUsage();
                }
            }

            // Called after the licence checks, so the Tools items reflect anything the wizards
            // changed.
            this.ResetConditionalMenuItems();
            if (this.commandLineFile.Length > 0) {
                // Import shows its own error boxes, so a bad file does not stop OnLoad.
                this.Import(this.commandLineFile);
            }
            if (this.preferences.AutoUpdates) {
                // The automatic check passes true; the Tools menu calls CheckForUpdates without an
                // argument.
                this.preferences.CheckForUpdates(true);
            }

            DebugLog.WriteLine();
        }

        /// <summary>
        /// Ends the process straight away: no FormClosing or FormClosed runs, so the current task
        /// is not saved and the preferences are not disposed.
        /// </summary>
        public static void Exit() {
            Environment.Exit(Environment.ExitCode);
        }

        /// <summary>
        /// Mono's ShowDialog turns off the Enabled of the windows behind a dialog, where Windows only
        /// locks them, and each control would take itself for disabled and back again (the list of
        /// services drops its selection, the text and music tabs their choice). The controls are
        /// not told; the dialog's loop locks the window.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e) {
            // base.OnEnabledChanged is not called, so this form raises no EnabledChanged event and
            // does not pass the change on to its child controls.
            this.Refresh();
        }

        protected override void OnFormClosing(FormClosingEventArgs e) {
            // The base runs first so that FormClosing handlers run before the save; the task is
            // saved even when a handler has set e.Cancel.
            base.OnFormClosing(e);
            // The current task is saved before the form closes, and the preferences are disposed
            // only after it has closed.
            LANROTOR.Tasks.Task task = this.taskbar.CurrentTask;
            if (task != null) {
                task.Save(false);
            }
            // Mono's Application.Exit (File > Exit) raises FormClosing but not the FormClosed that
            // Windows raises next, so the preferences are disposed from here then.
            if (e.CloseReason == CloseReason.ApplicationExitCall && !e.Cancel && Type.GetType("Mono.Runtime") != null) {
                // Called only under Mono. On Windows, FormClosed follows on its own, and calling
                // it here too would dispose the preferences twice.
                this.OnFormClosed(new FormClosedEventArgs(e.CloseReason));
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e) {
            base.OnFormClosed(e);
            // Hidden first: disposing pumps messages, and a repaint must not read the closing databases.
            this.Hide();
            // Nothing may use the preferences after this, since the databases are closed.
            this.preferences.Dispose();
        }

        protected override void Dispose(bool disposing) {
            // The container owns the context menus created with it in InitializeComponent.
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Automatic Usage Reports

        /// <summary>
        /// Does nothing when no reports are queued. With AutoReports on, the report is sent without
        /// asking; otherwise the wizard lets the user decide.
        /// </summary>
        internal void ReportUsage() {
            if (preferences.ReportQueue.Unreported.Count > 0) {
                if (preferences.AutoReports) {
                    preferences.SendReport();
                } else {
                    using (UsageReportWizard wizard = new UsageReportWizard(preferences)) {
                        wizard.ShowDialog();
                    }
                }
            }
        }

        #endregion

        #region Preferences and User Key

        public Preferences Preferences {
            get {
                return this.preferences;
            }
        }

        void preferences_PreferenceChanged(object sender, PreferenceChangedEventArgs e) {
            // A bit test, so any change that includes the unlock keys counts, even when other
            // fields changed with it.
            if ((e.Fields & PreferenceField.UnlockKeys) != 0) {
                this.ResetConditionalMenuItems();

                // Key changes can arrive before InitializeTasks has built the task sets.
                if (planServiceTaskSet == null) {
                    return;
                }

                // Reference comparison, made before the field is replaced below; afterwards it
                // could never be true.
                bool showing = taskbar.Tasks == planServiceTaskSet;
                LANROTOR.Tasks.Task task = taskbar.CurrentTask;
                if (preferences.UseLiturgyLicense) {
                    this.planServiceTaskSet = new LANROTOR.Tasks.TaskSet(this.homeTask, this.calendarTask, this.structureTask, this.contentTask, this.copyrightsTask, this.exportTask);
                } else {
                    this.planServiceTaskSet = new LANROTOR.Tasks.TaskSet(this.homeTask, this.calendarTask, this.structureTask, this.contentTask, this.exportTask);
                }
                if (showing) {
                    int index = planServiceTaskSet.IndexOf(task);
                    if (index == -1) {
                        index = 3;
                    }
                    // When the plan set was not on screen, the field is replaced but the taskbar
                    // stays on the set it shows.
                    this.taskbar.SetTaskSet(this.planServiceTaskSet, index);
                }
            }
        }

        #endregion

        #region Open Service Management

        public event ServiceChangedEventHandler OpenServiceChanged;
        /// <summary>
        /// Set only through OpenService, so the Reloaded subscription always follows the current
        /// value.
        /// </summary>
        Service openService;

        public Service OpenService {
            get {
                return this.openService;
            }
            set {
                // The Reloaded handler is moved to the new service so that reloads raise
                // OpenServiceChanged with the same service as both old and new value.
                if (this.openService != value) {
                    // Built before the field changes, so it carries the old service and the new
                    // one.
                    ServiceChangedEventArgs e = new ServiceChangedEventArgs(this.openService, value);

                    if (this.openService != null) {
                        // A new delegate instance can remove the old subscription because
                        // delegates compare equal by target and method.
                        this.openService.Reloaded -= new EventHandler(this.openService_Reloaded);
                    }
                    this.openService = value;
                    if (this.openService != null) {
                        this.openService.Reloaded += new EventHandler(this.openService_Reloaded);
                    }

                    if (this.OpenServiceChanged != null) {
                        this.OpenServiceChanged(this, e);
                    }

                    // Export is only turned off here; enabling it is left to others.
                    if ((this.openService == null) || !planServiceTaskSet.IsTaskEnabled(this.exportTask)) {
                        miExportService.Enabled = false;
                    }
                    // Runs on every real change, including a change to null.
                    this.taskbar.TaskSetRevert();
                }
            }
        }

        void openService_Reloaded(object sender, EventArgs e) {
            // Old and new are the same object, so a handler that compares them can tell a reload
            // from a change of service.
            ServiceChangedEventArgs args = new ServiceChangedEventArgs(openService, openService);
            if (this.OpenServiceChanged != null) {
                this.OpenServiceChanged(this, args);
            }
        }

        /// <summary>
        /// If the open service is deleted elsewhere, it is closed and the calendar is shown.
        /// </summary>
        void Services_RecordsetUpdated(object sender, System.EventArgs e) {
            // Checked on every update of the services recordset, but acted on only when the open
            // service has been deleted.
            if (openService != null && openService.IsDeleted) {
                OpenService = null;
                // Index 1 is the calendar in either form of the plan set.
                taskbar.SetTaskSet(planServiceTaskSet, 1);
            }
        }

        #endregion

        #region Export Services and Data

        public void ExportService() {
            if (OpenService == null) {
                return;
            }

            // Dependencies are written before the service, the user liturgy first and then the
            // custom elements, so that on import they already exist when the service record is
            // read.
            Collection<IRecord> records = new Collection<IRecord>();

            // add user liturgy
            Liturgy liturgy = this.OpenService.Liturgy;
            // Liturgies from built-in modules and the empty liturgy are left out; only a user
            // module's liturgy travels with the service.
            if (liturgy != Liturgy.Empty && liturgy.Module.IsUser) {
                records.Add(liturgy);
            }

            // add custom elements
            ExportCustomElementsRecursive(this.OpenService.elements, ref records);

            // add service
            records.Add(this.OpenService);
            // The service record comes last, after its liturgy and elements.
            Export(records, ExportFormat.Service, preferences.GetSuggestedFilename(OpenService));
        }

        /// <summary>
        /// Walks the element tree depth first and collects elements whose hymnal is user-defined or
        /// missing, so that built-in content is never exported. Null elements and null packages are
        /// skipped, but a null element's children are not visited.
        /// </summary>
        void ExportCustomElementsRecursive(ServiceElementCollection elements, ref Collection<IRecord> records) {
            if (elements == null) {
                return;
            }
            if (records == null) {
                return;
            }
            foreach (ServiceElement element in elements) {
                if (element != null) {
                    ElementPackage package = element.Package as ElementPackage;
                    if (package != null) {
                        Element element2 = package.Element;
                        if (element2 != null) {
                            Hymnal module = element2.Module;
                            // An element whose hymnal is null is also exported.
                            if (module == null || module.IsUser) {
                                records.Add(element2);
                            }
                        }
                    }
                    // The recursion goes as deep as the element tree, and children of an element
                    // with no package are still visited.
                    ExportCustomElementsRecursive(element.Elements, ref records);
                }
            }
        }

        public void ExportData() {
            // The dialog offers records from the user hymnal only, and disposing it happens after
            // Export has returned.
            using (ExportDataDialog dialog = new ExportDataDialog(preferences.Hymnals.User)) {
                if (dialog.ShowDialog() != DialogResult.OK) {
                    return;
                }

                // An empty file name leaves the save dialog with no proposed name.
                Export(dialog.Records, ExportFormat.Data, "");
            }
        }

        /// <summary>
        /// Records are written in the collection's order, each by its own ToStream, into a single
        /// gzip stream; Import reads them back in the same order and dispatches each one by its
        /// table name.
        /// </summary>
        public void Export(Collection<IRecord> records, ExportFormat format, string fileName) {
            if (format == ExportFormat.Service) {
                this.exportFileDialog.Filter = "Lutheran Service Builder Services (*.lanrotor)|*.lanrotor";
                this.exportFileDialog.DefaultExt = "lanrotor";
            } else {
                this.exportFileDialog.Filter = "Lutheran Service Builder Data Files (*.lsbd)|*.lsbd";
                this.exportFileDialog.DefaultExt = "lsbd";
            }

            // Set before the loop, so a retry after an error shows the name the user last chose,
            // not this one.
            this.exportFileDialog.FileName = fileName;

            // The save dialog is shown again after an access or I/O error until the user saves,
            // cancels the dialog or presses Cancel on the error box. Any other exception is logged
            // and reported to the user, and the file may then be left partly written.
            while (true) {
                try {
                    if (this.exportFileDialog.ShowDialog() == DialogResult.OK) {
                        GZipStream gzipStream = null;
                        BinaryWriter writer = null;
                        string filePath = this.exportFileDialog.FileName;
                        // Only the last extension is compared, so "x.lsbd" saved as a service
                        // becomes "x.lsbd.lanrotor".
                        if (Path.GetExtension(filePath) != "." + this.exportFileDialog.DefaultExt) {
                            // A name with no extension, such as "advent", becomes
                            // "advent.lanrotor" when saving a service.
                            filePath += "." + this.exportFileDialog.DefaultExt;
                        }
                        try {

                            // FileMode.Create truncates an existing file, so what the file held
                            // before is lost as soon as it opens.
                            FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                            gzipStream = new GZipStream(fileStream, CompressionMode.Compress);
                            writer = new BinaryWriter(gzipStream);

                            foreach (IRecord record in records) {
                                record.ToStream(writer);
                            }

                            // Closing the writer also closes the gzip stream and the file; the
                            // gzip footer is written only on close, so a file that is never closed
                            // is not valid gzip.
                            writer.Flush();
                        } catch (UnauthorizedAccessException) {
                            // Rethrown after finally has closed the streams, to the outer handler,
                            // which offers a retry.
                            throw;
                        } catch (IOException) {
                            throw;
                        } catch (Exception ex) {
                            DebugLog.WriteLine("Program.Export: " + ex.Message);
                            DebugLog.WriteLine(ex.StackTrace);
                            MessageBox.Show("Lutheran Service Builder was unable to export the file: " + filePath + "\r\n\r\n" + ex.Message, "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        } finally {
                            if (writer != null) {
                                writer.Close();
                            }
                            if (gzipStream != null) {
                                gzipStream.Close();
                                gzipStream.Dispose();
                            }
                        }
                    }
                    // Reached after a successful write, after the dialog is cancelled, and after
                    // any other error has been shown in the box above.
                    break;
                } catch (UnauthorizedAccessException) {
                    if (MessageBox.Show("You do not have permission to access this file.", "Lutheran Service Builder", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand) == DialogResult.Cancel) {
                        break;
                    }
                    continue;
                } catch (IOException ex) {
                    // The system message is reworded, so "The process cannot access the file ..."
                    // reads "Cannot save to the file ...".
                    if (MessageBox.Show(ex.Message.Replace("The process cannot access", "Cannot save to"), "Lutheran Service Builder", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand) == DialogResult.Cancel) {
                        break;
                    }
                    continue;
                }
            }
        }

        #endregion

        #region Import

        /// <summary>
        /// With no location this returns silently, whereas ImportService(Service) explains the
        /// problem in a message box.
        /// </summary>
        public void ImportService() {
            // Nothing is done without a location, since a service cannot be placed.
            if (this.preferences.Locations.Count == 0) {
                return;
            }

            this.importFileDialog.FileName = "";
            this.importFileDialog.DefaultExt = "lanrotor";
            // FilterIndex counts from 1, so 1 is the services filter of importFileDialog.
            this.importFileDialog.FilterIndex = 1;
            if (this.importFileDialog.ShowDialog() != DialogResult.OK) {
                return;
            }

            this.Import(importFileDialog.FileName);
        }

        /// <summary>
        /// Both branches show the same two filters; preferService only chooses which one comes
        /// first and the default extension.
        /// </summary>
        public void ImportData(bool preferService) {
            this.importFileDialog.FileName = "";
            if (preferService) {
                this.importFileDialog.DefaultExt = "lanrotor";
                this.importFileDialog.FilterIndex = 1;
            } else {
                this.importFileDialog.DefaultExt = "lsbd";
                // Index 2 is the data-file filter.
                this.importFileDialog.FilterIndex = 2;
            }
            if (this.importFileDialog.ShowDialog() != DialogResult.OK) {
                return;
            }

            this.Import(importFileDialog.FileName);
            if (this.DataImported != null) {
                this.DataImported(this, EventArgs.Empty);
            }
        }

        // used to get around some memory stream clearing issues
        public void Import(string filename) {
            // Reads a file written by Export: a gzip stream of records, each starting with its
            // table name as a BinaryWriter string, then the record's own fields. The whole file is
            // decompressed into memory first so the loop can test Position against Length, which a
            // GZipStream cannot report.
            GZipStream gzipStream = null;
            MemoryStream memoryStream = null;
            BinaryReader reader = null;
            try {
                // The file stream is closed through the gzip stream that wraps it.
                FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
                gzipStream = new GZipStream(fileStream, CompressionMode.Decompress);
                memoryStream = new MemoryStream();

                // The whole decompressed file is held in memory, so a very large file needs as
                // much memory as its uncompressed size.
                Utilities.CopyStream(gzipStream, memoryStream);
                memoryStream.Flush();
                memoryStream.Seek(0, SeekOrigin.Begin);
                // Closed right after copying, so the file is released before any record is read.
                gzipStream.Close();
                gzipStream.Dispose();
                gzipStream = null;

                reader = new BinaryReader(memoryStream);
                // Each record must be consumed in full by its FromStream call; an unknown table
                // name is only logged, so whatever follows it is read as the next table name and
                // the rest of the file will not line up.
                while (memoryStream.Position < memoryStream.Length) {
                    // ReadString reads the length-prefixed string that BinaryWriter.Write(string)
                    // wrote. At the end of the data it throws, which the outer catch reports.
                    string tableName = reader.ReadString();
                    // A failure on one record is reported and the loop carries on with the next
                    // table name, so one bad record does not stop the rest of the file from
                    // importing.
                    try {
                        // Every type but Service goes into the matching recordset of the user
                        // hymnal; services go to preferences.Services and then get a location.
                        switch (tableName) {
                            case "Collect":
                                preferences.Hymnals.User.Collects.FromStream(reader);
                                break;
                            case "CopyrightHolder":
                                preferences.Hymnals.User.CopyrightHolders.FromStream(reader);
                                break;
                            case "Element":
                                preferences.Hymnals.User.Elements.FromStream(reader);
                                break;
                            case "Hymn":
                                preferences.Hymnals.User.Hymns.FromStream(reader);
                                break;
                            case "Liturgy":
                                preferences.Hymnals.User.Liturgies.FromStream(reader);
                                break;
                            case "Service":
                                // A service that could not be given a location is deleted again
                                // and saved, so that a service read from the file is not left
                                // behind without a location. Null or a successful placement skips
                                // straight to the next record.
                                Service service = preferences.Services.FromStream(reader);
                                // Inside a switch, continue applies to the enclosing while loop,
                                // so it moves on to the next record.
                                if (service == null || ImportService(service)) {
                                    continue;
                                }
                                // The record is then deleted and saved, as the comment above
                                // explains, before going on to the next record.
                                service.Delete();
                                service.Save();
                                break;
                            case "Stanza":
                                preferences.Hymnals.User.Stanzas.FromStream(reader);
                                break;
                            case "Tune":
                                preferences.Hymnals.User.Tunes.FromStream(reader);
                                break;
                            default:
                                DebugLog.WriteLine("Program.Import: unhandled record: " + tableName);
                                break;
                        }
                    } catch (Exception ex) {
                        DebugLog.WriteLine("Program.Import (inner loop): " + ex.Message);
                        DebugLog.WriteLine(ex.StackTrace);
                        // One message box for each record that fails, so a badly damaged file can
                        // show several in a row.
                        MessageBox.Show("Lutheran Service Builder was unable to import a " + tableName + " from the file: " + filename + "\r\n\r\n" + ex.Message, "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            } catch (Exception ex) {
                // Reached when the file cannot be opened or decompressed, or when a table name
                // cannot be read; records imported before that point stay imported.
                DebugLog.WriteLine("Program.Import (outer loop): " + ex.Message);
                DebugLog.WriteLine(ex.StackTrace);
                MessageBox.Show("Lutheran Service Builder was unable to import the file: " + filename + "\r\n\r\n" + ex.Message, "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            } finally {
                if (reader != null) {
                    // Closing the reader also closes the memory stream; the two calls after it
                    // repeat that close.
                    reader.Close();
                }
                if (memoryStream != null) {
                    memoryStream.Close();
                    memoryStream.Dispose();
                }
                if (gzipStream != null) {
                    gzipStream.Close();
                    gzipStream.Dispose();
                }
            }
        }

        /// <summary>
        /// Places an imported service at a location: the user chooses when there are several, the
        /// only one is used when there is one, and with none the import is refused. Returns false
        /// on cancel, on no location or on any error, and the caller then deletes the service.
        /// </summary>
        public bool ImportService(Service service) {
            try {
                Location location;
                if (this.preferences.Locations.Count > 1) {
                    // The dialog names the service, so the user knows which service of the file is
                    // being placed.
                    using (ChooseLocationDialog dialog = new ChooseLocationDialog(this.preferences.Locations, service.name)) {
                        if (dialog.ShowDialog() == DialogResult.OK) {
                            location = dialog.Location;
                        } else {
                            return false;
                        }
                    }
                } else if (this.preferences.Locations.Count == 1) {
                    location = this.preferences.Locations[0];
                } else {
                    MessageBox.Show("You cannot import a service until you have created a Location.", "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                // Setting the location only changes the record; the Save on the next line stores
                // it.
                service.Location = location;
                service.Save();

                // The service is saved before the views change, so the calendar and the plan tasks
                // see the stored record. Index 1 is the calendar in planServiceTaskSet.
                this.taskbar.SetTaskSet(this.planServiceTaskSet, 1);
                this.calendarTask.SetDate(service.date);
                // Set last, so OpenServiceChanged handlers find the calendar already showing and
                // on the service's date.
                this.OpenService = service;
            } catch (Exception ex) {
                DebugLog.WriteLine("Program.ImportService: " + ex.Message);
                DebugLog.WriteLine(ex.StackTrace);
                MessageBox.Show("Lutheran Service Builder was unable to import this service.\r\nFor more information see \"error.log\".", "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                // A false result makes Import delete the service that was read.
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Every argument other than "/log" that names an existing file is imported.
        /// </summary>
        public void ExecuteArguments(ReadOnlyCollection<string> arguments) {
            // Each file is imported in turn, and each imported service becomes the open one, so
            // the last service in the arguments stays open.
            for (int i = 0; i < arguments.Count; i++) {
                switch (arguments[i]) {
                    // Compared exactly: "/LOG" is not skipped and is tried as a file name.
                    case "/log":
                        break;
                    default:
                        if (File.Exists(arguments[i])) {
                            this.Import(arguments[i]);
                        }
                        break;
                }
            }
        }

        #region Main Menu Events

        void miNewService_Click(object sender, EventArgs e) {
            // The calendar is shown before the open service is cleared, so OpenServiceChanged and
            // TaskSetRevert run with the plan set already on screen.
            this.taskbar.SetTaskSet(this.planServiceTaskSet, 1);
            this.OpenService = null;
        }

        void miImport_Click(object sender, EventArgs e) {
            // In the editor the import dialog opens on data files, and everywhere else on service
            // files.
            if (this.taskbar.Tasks == this.editorTaskSet) {
                this.ImportData(false);
            } else {
                this.ImportData(true);
            }
        }

        void miExportService_Click(object sender, EventArgs e) {
            this.ExportService();
        }

        void miExportData_Click(object sender, EventArgs e) {
            this.ExportData();
        }

        void miBackupRestore_Click(object sender, EventArgs e) {
            if (MessageBox.Show("You will have to close Lutheran Service Builder to back up or restore user.mdb.\r\nWould you like to close the program and run the Backup/Restore utility now?", "Lutheran Service Builder", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                // Application.Exit only asks the message loop to end, so the backup tool starts
                // while this process is shutting down.
                Application.Exit();
                // Started right after Exit is requested, while this process is still closing; the
                // path is InstallPath with "backup.exe" appended, so InstallPath must end in a
                // separator.
                Process.Start(Globals.InstallPath + "backup.exe");
            }
        }

        void miExit_Click(object sender, EventArgs e) {
            // Application.Exit raises FormClosing, so the current task is saved; see OnFormClosing
            // for the Mono case.
            Application.Exit();
        }

        void miUndo_Click(object sender, EventArgs e) {
        }

        void miRedo_Click(object sender, EventArgs e) {
        }

        void miCut_Click(object sender, EventArgs e) {
        }

        void miCopy_Click(object sender, EventArgs e) {
        }

        void miPaste_Click(object sender, EventArgs e) {
        }

        void miClear_Click(object sender, EventArgs e) {
        }

        void miSelectAll_Click(object sender, EventArgs e) {
        }

        void miActivate_Click(object sender, EventArgs e) {
            // false selects the same wizard mode as start-up activation; the Verify item below
            // passes true.
            using (ActivationWizard2 wizard = new ActivationWizard2(this.preferences, false)) {
                wizard.ShowDialog();
            }
        }

        void miInstallUpdate_Click(object sender, EventArgs e) {
            // The item is visible only when the last check found an update, and this checks again
            // at click time before passing the result on.
            preferences.ExecutePatch(preferences.CheckForAvailableUpdate());
        }

        void miRefreshSubscriptions_Click(object sender, EventArgs e) {
            using (ActivationWizard2 wizard = new ActivationWizard2(this.preferences, true)) {
                wizard.ShowDialog();
            }
        }

        void miFindHymn_Click(object sender, EventArgs e) {
            // Index 1 is the search task in the set of home and search. The set is shown first,
            // then the search kind is chosen.
            this.taskbar.SetTaskSet(this.searchTaskSet, 1);
            this.searchTask.SearchHymns();
        }

        void miFindBible_Click(object sender, EventArgs e) {
            this.taskbar.SetTaskSet(this.searchTaskSet, 1);
            this.searchTask.SearchBible();
        }

        void miFindCollects_Click(object sender, EventArgs e) {
            this.taskbar.SetTaskSet(this.searchTaskSet, 1);
            this.searchTask.SearchCollects();
        }

        void miFindPropers_Click(object sender, EventArgs e) {
            this.taskbar.SetTaskSet(this.searchTaskSet, 1);
            this.searchTask.SearchPropers();
        }

        void miEditMyResources_Click(object sender, EventArgs e) {
            // Index 1 is the editor task in the set of home and editor.
            this.taskbar.SetTaskSet(this.editorTaskSet, 1);
        }

        void miCheckForUpdates_Click(object sender, EventArgs e) {
            // Pending messages, such as painting the area under the closed menu, are handled
            // before the check, which may take time.
            Application.DoEvents();
            this.preferences.CheckForUpdates();
        }

        void miPreferences_Click(object sender, EventArgs e) {
            using (PreferencesDialog dialog = new PreferencesDialog(this.preferences)) {
                dialog.ShowDialog();
            }
        }

        void miHelp_Click(object sender, EventArgs e) {
            // The help file is opened by path from the install folder.
            Help.ShowHelp(this, "file://" + Globals.InstallPath + "lanrotor.chm");
        }

        void miOnlineHelp_Click(object sender, EventArgs e) {
            NativeMethods.ShellExecute("http://planner.example/documentation");
        }

        void miBuilderForum_Click(object sender, EventArgs e) {
            try {
                NativeMethods.ShellExecute("http://forum.example/builder");
            } catch (Exception ex) {
                DebugLog.WriteLine("Program.miBuilderForum: " + ex.Message);
                MessageBox.Show("Lutheran Service Builder was unable to navigate to the website 'http://forum.example/builder'.", "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        void miVersion_Click(object sender, EventArgs e) {
            // Shown modally, and disposed when the dialog closes.
            using (VersionDialog dialog = new VersionDialog()) {
                dialog.ShowDialog();
            }
        }

        void miAbout_Click(object sender, EventArgs e) {
            // The preferences are passed to the box, which may show edition or licence details
            // from them.
            using (AboutBox dialog = new AboutBox(this.preferences)) {
                dialog.ShowDialog();
            }
        }

        #endregion

        /// <summary>
        /// The SPI value for ClearType smoothing, as returned by FontSmoothingType.
        /// </summary>
        const int FE_FONTSMOOTHINGCLEARTYPE = 0x0002;
    }

}
