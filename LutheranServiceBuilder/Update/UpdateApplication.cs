/*
 * Hosts the updater on the Visual Basic application framework as a single instance, with TheApp as
 * the main form. It turns unhandled exceptions into an exception dialog whose answer decides
 * whether the process exits. The lifecycle overrides only call their base implementations.
 */
using System;
using System.Windows.Forms;
using LANROTOR;
using Microsoft.VisualBasic.ApplicationServices;

namespace LutheranServiceBuilder.Update
{
	public sealed class UpdateApplication : WindowsFormsApplicationBase
	{
		public UpdateApplication()
		{
			// A second launch is handed to this running instance through OnStartupNextInstance
			// instead of opening another window.
			this.IsSingleInstance = true;
			this.EnableVisualStyles = true;
			this.UnhandledException +=LANROTORApplication_UnhandledException;
		}

		protected override void OnCreateMainForm()
		{
			this.MainForm = new TheApp();
		}

		protected override void OnCreateSplashScreen()
		{
			base.OnCreateSplashScreen();
		}

		protected override bool OnInitialize( System.Collections.ObjectModel.ReadOnlyCollection<string> e )
		{
			return base.OnInitialize( e );
		}

		protected override void OnRun()
		{
			base.OnRun();
		}

		protected override bool OnStartup( StartupEventArgs e )
		{
			return base.OnStartup( e );
		}

		protected override void OnStartupNextInstance( StartupNextInstanceEventArgs e )
		{
			base.OnStartupNextInstance( e );
		}

		protected override void OnShutdown()
		{
			base.OnShutdown();
		}

		private void LANROTORApplication_UnhandledException( object sender,Microsoft.VisualBasic.ApplicationServices.UnhandledExceptionEventArgs e )
		{
			RENVATRA.DebugLog.WriteLine("Application.OnUnhandledException: " + e.Exception.Message);

			// The customer number defaults to an empty string when the ini has no entry for it.
			using (RENVATRA.Dialogs.ExceptionDialog dlg = new RENVATRA.Dialogs.ExceptionDialog(e.Exception,  Globals.Ini.GetString("Program","CustomerNumber","")))
			{
				DialogResult result = dlg.ShowDialog();
				// Cancel ends the application, and any other button keeps it running.
				e.ExitApplication = result==DialogResult.Cancel;
			}
		}
	}
}
