/*
 * Starts the updater by setting text rendering, running a single-instance host whose main form is
 * TheApp, and then launching any patch file TheApp.Patch has recorded once that run has returned.
 */
using System;
using System.Windows.Forms;

namespace LutheranServiceBuilder.Update
{
	public static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
      private static void Main(string[] args)
      {
			bool useLegacyRTS=true;
         // Reading the font smoothing settings may throw; any exception is swallowed so startup
         // still continues.
         try
         {
            // try to enable ClearType antialiased text
            if (SystemInformation.IsFontSmoothingEnabled &&
               SystemInformation.FontSmoothingType != 2)
            {
               // use GDI text rendering, enables ClearType
               Application.SetCompatibleTextRenderingDefault(false);
            }
         }
         catch (Exception)
         {
         }
         Application.EnableVisualStyles();
         Application.SetCompatibleTextRenderingDefault(useLegacyRTS);
         Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);

			UpdateApplication app = new UpdateApplication();
			// Blocks until the application shuts down, so the patch starts only after the update
			// window has closed.
			app.Run(args);

			// if there's an installer defined, run it now that we're done
			if (TheApp.Patch != null) ExecutePatch(TheApp.Patch);
		}

		/// <summary>
		/// The extension match is exact and case-sensitive, so ".EXE" falls through to the message.
		/// Returns true once a process is started, without waiting for it to finish.
		/// </summary>
		private static bool ExecutePatch(string patch)
		{
			string extension = System.IO.Path.GetExtension(patch);
			switch (extension)
			{
				case ".exe":
				{
					System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();
					psi.FileName = patch;
					psi.UseShellExecute = true;
					System.Diagnostics.Process.Start(psi);
					return true;
				}
				case ".msp":
				{
					System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();
					psi.FileName = "msiexec";
					// /p applies the patch with basic progress UI, and REINSTALL=ALL with
					// REINSTALLMODE=omus reinstalls every feature, refreshing older or missing
					// files, registry entries and shortcuts.
					psi.Arguments = string.Format("/p \"{0}\" /qb REINSTALL=ALL REINSTALLMODE=omus", patch);
					psi.UseShellExecute = true;
					System.Diagnostics.Process.Start(psi);
					return true;
				}
			}

			// Reached for any other extension, including a path with none.
			MessageBox.Show("The patch was an unrecognized file format.", "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Information);
			return false;
		}
	}
}
