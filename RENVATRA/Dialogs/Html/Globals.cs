using System.Windows.Forms;

namespace RENVATRA.Dialogs.Html
{
	/// <summary>
	/// The hand cursors of a document view whose text cannot be selected, where dragging scrolls the
	/// view.
	/// </summary>
	internal static class Globals
	{
		public static readonly Cursor curHandOpen = Cursors.Hand;
		public static readonly Cursor curHandGrip = Cursors.SizeAll;
	}
}
