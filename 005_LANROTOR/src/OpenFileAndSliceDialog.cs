// Owner: ui-content
using System;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Chooses a picture file to insert, and whether the picture of music is cut into slices.
	/// </summary>
	public class OpenFileAndSliceDialog : RENVATRA.Dialogs.DialogBase
	{
		public OpenFileAndSliceDialog()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
		}

		/// <summary>
		/// The kinds of file offered, as OpenFileDialog.Filter.
		/// </summary>
		public string Filter
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public string FileName
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// Whether the picture is cut into slices (systems).
		/// </summary>
		public bool SliceImage
		{
			get { throw new NotImplementedException("skeleton"); }
		}
	}
}
