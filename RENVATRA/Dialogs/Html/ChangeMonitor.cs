using System;

namespace RENVATRA.Dialogs.Html
{
	/// <summary>
	/// Registered with the editor's document after each load: every change of the document's markup
	/// becomes the editor's ContentChanged.
	/// </summary>
	public class ChangeMonitor : IHTMLChangeSink
	{
		private HtmlEditor editor;

		public ChangeMonitor(HtmlEditor editor) {
			this.editor = editor;
		}

		public void Notify() {
			editor.OnContentChanged(EventArgs.Empty);
		}
	}
}
