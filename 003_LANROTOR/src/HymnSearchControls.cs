// Owner: ui-content
using System;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// The criteria of a hymn search (words of the text or title, number, scripture, topics,
	/// meter, tune, author, who made it) and which of them are hard requirements.
	/// </summary>
	public class HymnSearchControls : UserControl
	{
		private HymnalCollection hymnals;

		/// <summary>
		/// The user asks to search.
		/// </summary>
		public event EventHandler DoSearch;

		/// <summary>
		/// Offers the hymnals' tunes, meters, topics and authors.
		/// </summary>
		public void Init(HymnalCollection hymnals)
		{
			throw new NotImplementedException("skeleton");
		}

		public RestrictHymnSearch Restrictions
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public HymnTextSearchType TextSearchType
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		public string TextFilter
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		public string NumberFilter
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		public string[] ScriptureFilter
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public string[] TopicsFilter
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public string MeterFilter
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public Tune TuneFilter
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		public string AuthorFilter
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		public string CreatedByFilter
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// The caption of the controls' group.
		/// </summary>
		public string GroupText
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// Whether the criteria are laid out across or down.
		/// </summary>
		public Orientation Orientation
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// Whether the link that searches the hymns for the readings is shown.
		/// </summary>
		public bool ShowSearchReadingsLink
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}
	}
}
