// Owner: ui-shell
using System;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Asks for the time of a service (and, for Advent and Lent times, shows their day).
	/// </summary>
	public class ServiceTimeDialog : RENVATRA.Dialogs.DialogBase
	{
		public ServiceTimeDialog()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// For a time of the weekday services of Advent or Lent, held on the day.
		/// </summary>
		public ServiceTimeDialog(DayOfWeek day, bool showDay)
			: this()
		{
			throw new NotImplementedException("skeleton");
		}

		private void InitializeComponent()
		{
		}

		/// <summary>
		/// The time chosen, as the lists of times hold it ("9:00 AM").
		/// </summary>
		public string Value
		{
			get { throw new NotImplementedException("skeleton"); }
		}
	}
}
