/*
 * Sets the application up as a single-instance Windows Forms app with visual styles and creates
 * TheApp as the main form. The command-line arguments reach that form twice over: once when the
 * form is first created, and again each time a later launch is forwarded to the running instance.
 * Unhandled exceptions are logged and shown in an ExceptionDialog, and the dialog's result decides
 * whether the process exits.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Microsoft.VisualBasic.ApplicationServices;
using RENVATRA;
using RENVATRA.Dialogs;
using LANROTOR.Properties;

namespace LANROTOR {
    public sealed class LANROTORApplication : WindowsFormsApplicationBase {
        public LANROTORApplication() {
            // In single-instance mode a second launch opens no new window; its arguments arrive in
            // OnStartupNextInstance instead.
            IsSingleInstance = true;
            EnableVisualStyles = true;

            UnhandledException += new Microsoft.VisualBasic.ApplicationServices.UnhandledExceptionEventHandler(LANROTORApplication_UnhandledException);
        }

        protected override void OnCreateMainForm() {
            MainForm = new TheApp();
            // The type check guards the cast, and the first launch's arguments are executed right
            // after the form is created.
            if (this.MainForm is TheApp) {
                ((TheApp)this.MainForm).ExecuteArguments(this.CommandLineArgs);
            }
        }

        protected override void OnCreateSplashScreen() {
            base.OnCreateSplashScreen();
        }

        protected override bool OnInitialize(ReadOnlyCollection<string> commandLineArgs) {
            return base.OnInitialize(commandLineArgs);
        }

        protected override void OnRun() {
            base.OnRun();
        }

        protected override bool OnStartup(StartupEventArgs e) {
            return base.OnStartup(e);
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs e) {
            base.OnStartupNextInstance(e);
            // Sends the later launch's command line to the form that is already running, so both
            // kinds of launch share the same argument handling.
            if (this.MainForm is TheApp) {
                ((TheApp)this.MainForm).ExecuteArguments(e.CommandLine);
            }
        }

        protected override void OnShutdown() {
            base.OnShutdown();
        }

        private void LANROTORApplication_UnhandledException(object sender, Microsoft.VisualBasic.ApplicationServices.UnhandledExceptionEventArgs e) {
            DebugLog.WriteLine("Application.OnUnhandledException: " + e.Exception.Message);
            ExceptionDialog ExceptionDialog = new ExceptionDialog(e.Exception, Globals.Ini.GetString("Program", "CustomerNumber", ""));
            try {
                DialogResult result = ExceptionDialog.ShowDialog();
                // Only Cancel ends the application; any other result lets it keep running.
                e.ExitApplication = (result == DialogResult.Cancel);
            }
            finally {
                if (ExceptionDialog != null) {
                    ExceptionDialog.Dispose();
                }
            }
        }
    }
}
