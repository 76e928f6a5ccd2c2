// Owner: ui-content
using System;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// The criteria of a collect search: words of the text or title, and the topic.
	/// </summary>
	public class CollectSearchControls : UserControl
	{
		private HymnalCollection hymnals;

		/// <summary>
		/// The user asks to search.
		/// </summary>
		public event EventHandler DoSearch;

		/// <summary>
		/// Offers the hymnals' collect topics.
		/// </summary>
		public void Init(HymnalCollection hymnals)
		{
			throw new NotImplementedException("skeleton");
		}

		public string TextFilter
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		public CollectTextSearchType TextSearchType
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		public string TopicFilter
		{
			get { throw new NotImplementedException("skeleton"); }
		}
	}
}
