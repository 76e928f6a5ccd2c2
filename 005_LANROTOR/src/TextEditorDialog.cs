// Owner: ui-content
using System;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Shows a text (HTML, a service's script) to read or edit; OK keeps the edits.
	/// </summary>
	public class TextEditorDialog : RENVATRA.Dialogs.DialogBase
	{
		public TextEditorDialog()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
		}

		/// <summary>
		/// The caption above the text.
		/// </summary>
		public string Label
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public string TextContent
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}
	}
}
