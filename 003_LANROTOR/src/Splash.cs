// Owner: ui-shell
using System;
using System.Windows.Forms;
using RENVATRA;

namespace LANROTOR
{
	/// <summary>
	/// The work a splash screen runs while it is shown.
	/// </summary>
	public delegate void SplashMethod(Splash splash);

	/// <summary>
	/// The start-up screen: shown as a dialog, it runs its method on a worker thread, shows the
	/// method's progress (the label and bar may be set from the worker) and closes when the
	/// method returns. An exception the method meets is kept in Exception.
	/// </summary>
	public class Splash : Form, IProgress
	{
		private readonly SplashMethod method;
		private Exception exception;

		public Splash(SplashMethod method)
		{
			this.method = method;
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
		}

		/// <summary>
		/// The exception the method met (null when none).
		/// </summary>
		public Exception Exception
		{
			get { return this.exception; }
			set { this.exception = value; }
		}

		public string Label
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public int Minimum
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public int Maximum
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public int Value
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// The start-up cannot be cancelled.
		/// </summary>
		public bool UserCancelled
		{
			get { return false; }
		}

		protected override void OnShown(EventArgs e)
		{
			throw new NotImplementedException("skeleton");
		}
	}
}
