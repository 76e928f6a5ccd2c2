// Owner: ui-shell
using System;
using System.Reflection;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// A task of the main window: it lives in the window's fill panel and reaches the data
	/// through the program's preferences.
	/// </summary>
	public class InternalTaskBase : LANROTOR.Tasks.Task
	{
		protected Preferences preferences;
		/// <summary>
		/// The program's assembly, which holds the tasks' images.
		/// </summary>
		protected Assembly assembly = Assembly.GetAssembly(typeof(InternalTaskBase));
		private string title = "";

		/// <summary>
		/// Designer-only constructor: the task belongs to no window.
		/// </summary>
		protected InternalTaskBase()
		{
		}

		public InternalTaskBase(TheApp theApp)
			: base(theApp.panelFill, theApp.preferences)
		{
			this.preferences = theApp.preferences;
			theApp.DataImported += new EventHandler(this.theApp_DataImported);
		}

		/// <summary>
		/// What the task asks the user to do (shown above it).
		/// </summary>
		public string Title
		{
			get { return this.title; }
			set { this.title = value; }
		}

		private void theApp_DataImported(object sender, EventArgs e)
		{
			this.OnDataImported(e);
		}

		/// <summary>
		/// Data has been imported (File ▸ Import): a task that shows records lists them again.
		/// </summary>
		protected virtual void OnDataImported(EventArgs e)
		{
		}
	}
}
