using System.Windows.Forms;
using RENVATRA.Dialogs.Html;
using LANROTOR.UsageServices;

namespace LANROTOR
{
	/// <summary>
	/// Printing and copying a text (HTML) with its copyright notice, through the HTML editor.
	/// </summary>
	public static partial class Globals
	{
		/// <summary>
		/// Prints the text with its copyright notice, after a preview.
		/// </summary>
		public static void Print(string html, string copyright)
		{
			HtmlEditor.Print(html + copyright, true);
		}

		/// <summary>
		/// Copies the text with its copyright notice to the clipboard and tells the user whether
		/// it went. The callers copy texts (utm is a text's), so the message names the text.
		/// </summary>
		public static void CopyToClipboard(string html, string copyright, UsedTextMusic utm, string name)
		{
			if (HtmlEditor.CopyToClipboard(html + copyright))
				MessageBox.Show("The text of \"" + name + "\" has been copied to the clipboard.", "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Information);
			else
				MessageBox.Show("There was an error copying the text of \"" + name + "\" to the clipboard.", "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
