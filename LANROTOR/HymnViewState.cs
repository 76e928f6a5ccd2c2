// Owner: ui-content
using System;
using LANROTOR.UsageServices;

namespace LANROTOR
{
	/// <summary>
	/// What a hymn view shows (its hymn and tab), kept to be shown again.
	/// </summary>
	public sealed class HymnViewState
	{
		private HymnPackage hymnPackage;
		private UsedTextMusic selectedTab;

		public HymnPackage HymnPackage
		{
			get { return this.hymnPackage; }
			set { this.hymnPackage = value; }
		}

		public UsedTextMusic SelectedTab
		{
			get { return this.selectedTab; }
			set { this.selectedTab = value; }
		}
	}
}
