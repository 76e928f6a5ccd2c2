// Owner: ui-content
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Asks the user how he has permission to use each holder's copyrighted material (a
	/// CopyrightHolderPermissionView each); OK when he has it for all.
	/// </summary>
	public class GetSinglePermissionDialog : RENVATRA.Dialogs.DialogBase
	{
		private readonly Preferences preferences;
		private readonly Collection<CHCopyrights> copyrights;

		public GetSinglePermissionDialog(Preferences preferences, Collection<CHCopyrights> copyrights)
		{
			this.preferences = preferences;
			this.copyrights = copyrights;
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
		}

		/// <summary>
		/// The text above the holders.
		/// </summary>
		public string Instructions
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}
	}
}
