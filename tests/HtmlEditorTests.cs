using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RENVATRA.Dialogs.Html;
using Xunit;

namespace Tests
{
	// Rich text (hymn texts, collects, bulletins, previews) is shown, edited, copied and printed
	// through HtmlEditor, here on the MSHTML stand-in.
	[Collection("Windows")]
	public class HtmlEditorTests
	{
		static void Run(bool designMode, Action<HtmlDocumentView> test)
		{
			using (Form form = new Form())
			{
				HtmlDocumentView view = new HtmlDocumentView();
				view.Dock = DockStyle.Fill;
				form.Controls.Add(view);
				form.Show();
				view.ReadOnly = !designMode;
				test(view);
			}
		}

		static string Load(HtmlDocumentView view, string html)
		{
			view.Html = html;
			// Waits at most 500 × 10 ms, five seconds. DoEvents lets the document load on this
			// thread.
			for (int i = 0; i < 500 && (view.Editor.ReadyState != "complete" || view.Editor.body == null); i++)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			return view.Html;
		}

		static IHTMLTxtRange Select(HtmlEditor editor, string tag, bool caretAtEnd)
		{
			IHTMLTxtRange range = editor.body.createTextRange();
			// The last element with the tag wins. Collapsing puts the caret after its text.
			foreach (IHTMLElement element in editor.body.all)
				if (element.tagName == tag)
					range.moveToElementText(element);
			if (caretAtEnd)
				range.collapse(false);
			range.select();
			return range;
		}

		[Fact]
		public void HtmlReadsBackAndBoldFormatsTheSelection()
		{
			Run(true, delegate(HtmlDocumentView view)
			{
				// Tags read back in upper case; empty HTML stays empty.
				Assert.Equal("<P>Praise the <I>Lord</I></P>", Load(view, "<p>Praise the <i>Lord</i></p>"));
				Assert.Equal("", Load(view, ""));
				Load(view, "<p>Praise the <i>Lord</i></p><p>Amen</p>");
				Select(view.Editor, "I", false);
				Assert.True(view.Editor.SetSelectionBold());
				// Bold wraps the selection in STRONG, inside the I.
				Assert.Equal("<P>Praise the <I><STRONG>Lord</STRONG></I></P><P>Amen</P>", view.Html);
				Assert.True(view.Editor.CanUndo);
				view.Undo();
				Assert.Equal("<P>Praise the <I>Lord</I></P><P>Amen</P>", view.Html);
			});
		}

		[Fact]
		public void PasteInsertsTheClipboardHtmlAtTheCaretUnlessBeforePasteCancels()
		{
			Run(true, delegate(HtmlDocumentView view)
			{
				Load(view, "<p>Glory be</p>");
				Assert.True(HtmlEditor.CopyToClipboard("<b>to the Father</b>"));
				bool cancel = true;
				view.BeforePaste += delegate(object sender, HtmlEditorPasteEventArgs e) { e.Cancel = cancel; };
				Select(view.Editor, "P", true);
				// A cancelled paste returns false and changes nothing.
				Assert.False(view.Editor.Paste());
				Assert.Equal("<P>Glory be</P>", view.Html);
				cancel = false;
				Assert.True(view.Editor.Paste());
				// The text is pasted at the caret, inside the paragraph.
				Assert.Equal("<P>Glory be<B>to the Father</B></P>", view.Html);
				// This runs on a task with a five-second wait, so a hang fails the test. The
				// script is dropped.
				System.Threading.Tasks.Task<string> pasted = System.Threading.Tasks.Task.Run(() => HtmlParser.FormatHtmlPaste("<p>Amen</p><script>x</script>"));
				Assert.True(pasted.Wait(5000));
				Assert.Equal("<P>Amen</P>", pasted.Result);
			});
		}

		[Fact]
		public void CopyrightedContentIsNotCopied()
		{
			Run(false, delegate(HtmlDocumentView view)
			{
				Load(view, "<p>A mighty fortress</p>");
				Clipboard.SetText("before");
				view.IsContentCopyrighted = true;
				Assert.True(view.Editor.SelectAll());
				Assert.False(view.Editor.CanCopy);
				Assert.False(view.Editor.Copy());
				Assert.Equal("before", Clipboard.GetText());
				view.IsContentCopyrighted = false;
				Assert.True(view.Editor.Copy());
				Assert.Equal("A mighty fortress", Clipboard.GetText());
			});
		}

		[Fact]
		public void PrintWritesThePagesToThePrinter()
		{
			// The print target is CUPS's cups-pdf printer (.ci/printer), which writes each job to ~/PDF.
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PDF");
			Directory.CreateDirectory(folder);
			// One second back, so a PDF stamped in the second the test starts still counts.
			DateTime start = DateTime.Now.AddSeconds(-1);
			System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer();
			answer.Interval = 200;
			answer.Tick += delegate
			{
				// The print dialog: its OK button prints.
				Form dialog = Application.OpenForms.Count > 0 ? Application.OpenForms[Application.OpenForms.Count - 1] : null;
				// The newest open form is taken for the print dialog once it has an accept button.
				// The timer then stops, so it clicks only once.
				if (dialog != null && dialog.AcceptButton != null)
				{
					answer.Stop();
					dialog.AcceptButton.PerformClick();
				}
			};
			answer.Start();
			HtmlEditor.Print("<p>Lord, have mercy.</p>", false);
			answer.Dispose();
			string printed = null, text = "";
			// Waits up to 300 × 100 ms, thirty seconds, for the printer's PDF to hold the text.
			for (int i = 0; i < 300 && !text.Contains("Lord, have mercy."); i++)
			{
				Thread.Sleep(100);
				foreach (string file in Directory.GetFiles(folder, "*.pdf"))
					if (File.GetLastWriteTime(file) >= start)
						text = PdfText(printed = file);
			}
			if (printed != null)
				File.Delete(printed);
			Assert.Contains("Lord, have mercy.", text);
		}

		[Fact]
		public void PrintPutsEveryWordOnThePagesInOrder()
		{
			// Words of one to four strokes ("l" in a sans face), more than a page of them; the pages are
			// read back from the preview's print controller, stroke by stroke, row by row, within the margins
			// (a preview's page is drawn in hundredths of an inch, the unit of the margins).
			List<int> words = new List<int>(), read = new List<int>();
			// The word lengths run 1, 4, 3, 2 and repeat (i = 1: 7 % 4 = 3, plus 1 is 4).
			for (int i = 0; i < 1500; i++)
				words.Add(1 + i * 7 % 4);
			string html = "<html><head><style>BODY { font-family: DejaVu Sans; font-size: 24pt; }</style></head><body><p>"
				+ string.Join(" ", words.ConvertAll(n => new string('l', n))) + "</p></body></html>";
			// The program's windows hold date pickers, which Mono draws with its one generic typographic
			// format, set not to wrap.
			using (DateTimePicker picker = new DateTimePicker())
			using (Bitmap image = new Bitmap(200, 30))
				picker.DrawToBitmap(image, new Rectangle(0, 0, 200, 30));
			PreviewPageInfo[] pages = null;
			Rectangle margins = Rectangle.Empty;
			ShellTests.Doing<PrintPreviewDialog>(delegate(PrintPreviewDialog dialog)
			{
				PreviewPrintController controller = new PreviewPrintController();
				dialog.Document.PrintController = controller;
				dialog.Document.PrintPage += (sender, e) => margins = e.MarginBounds;
				dialog.Document.Print();
				pages = controller.GetPreviewPageInfo();
				dialog.Close();
			}, () => HtmlEditor.Print(html, true));
			Assert.True(pages.Length > 1);
			foreach (PreviewPageInfo page in pages)
			{
				Bitmap image = (Bitmap)page.Image;
				Func<int, int, bool> ink = (x, y) => image.GetPixel(x, y).GetBrightness() < 0.5f;
				// A band of rows runs down while each row has ink. An empty row gives an empty
				// band, and top moves on by one.
				for (int top = margins.Top, bottom; top < margins.Bottom; top = bottom + 1)
				{
					for (bottom = top; bottom < margins.Bottom && Enumerable.Range(margins.Left, margins.Width).Any(x => ink(x, bottom)); bottom++) ;
					// gap starts at 1000 so each band's first stroke starts a word. More than 10
					// inkless columns make a word space; fewer only separate the strokes of one
					// word.
					for (int x = margins.Left, gap = 1000; bottom > top && x < margins.Right; x++)
						if (!Enumerable.Range(top, bottom - top).Any(y => ink(x, y)))
							gap++;
						else
						{
							// A stroke begins: after a word space, a new word.
							if (gap > 10)
								read.Add(0);
							if (gap > 0)
								read[read.Count - 1]++;
							gap = 0;
						}
				}
			}
			Assert.Equal(words, read);
		}

		/// <summary>
		/// Ghostscript's txtwrite device writes the PDF's text to standard output.
		/// </summary>
		internal static string PdfText(string pdf)
		{
			System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo("gs",
				"-q -dNOPAUSE -dBATCH -sDEVICE=txtwrite -sOutputFile=- \"" + pdf + "\"");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			using (System.Diagnostics.Process gs = System.Diagnostics.Process.Start(info))
			{
				string text = gs.StandardOutput.ReadToEnd();
				// Reads to the end before waiting, so a full pipe can't block the exit.
				gs.WaitForExit();
				return text;
			}
		}
	}
}
