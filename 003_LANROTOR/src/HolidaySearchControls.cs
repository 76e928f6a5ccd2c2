// Owner: ui-content
using System;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// The criteria of a search of a lectionary's propers (days, seasons, scripture, words) and
	/// which of them are hard requirements.
	/// </summary>
	public class HolidaySearchControls : UserControl
	{
		private LectionaryCollection lectionaries;

		/// <summary>
		/// The user asks to search.
		/// </summary>
		public event EventHandler DoSearch;

		/// <summary>
		/// Offers the lectionaries and their days.
		/// </summary>
		public void Init(LectionaryCollection lectionaries)
		{
			throw new NotImplementedException("skeleton");
		}

		public RestrictHolidaySearch Restrictions
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public Lectionary Lectionary
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		public Holiday[] Holidays
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		public string[] ScriptureFilter
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public string TextFilter
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		public Season[] Seasons
		{
			get { throw new NotImplementedException("skeleton"); }
		}
	}
}
