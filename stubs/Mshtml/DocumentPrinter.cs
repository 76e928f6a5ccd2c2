// Stands in for MSHTML's printing (with HTMLDocument.cs): the document's text, paged, goes to Mono's
// printing (System.Drawing.Printing over CUPS), with the print dialog or the print preview (whose print
// button prints) when the caller asks. On this project's machines CUPS has the cups-pdf printer, which
// writes each job as a PDF file (.ci/printer sets it up; see the README).
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace RENVATRA.Dialogs.Html
{
	internal static class DocumentPrinter
	{
		/// <summary>
		/// False when the user cancelled or there is no printer.
		/// </summary>
		public static bool Print(string title, string text, Font font, bool prompt, bool preview) {
			string rest = text;
			// Wrapped at words, in whole lines, unclipped: Mono's generic typographic format is one format
			// that its date pickers set not to wrap.
			using (StringFormat format = new StringFormat(StringFormatFlags.LineLimit | StringFormatFlags.NoClip))
			using (PrintDocument document = new PrintDocument()) {
				document.DocumentName = title.Length > 0 ? title : "document";
				document.BeginPrint += delegate { rest = text; };
				document.PrintPage += delegate(object sender, PrintPageEventArgs e) {
					// Mono measures and draws text in the device's units whatever the page unit: a printer's
					// points, a preview's pixels (hundredths of an inch, the margins' unit). Margins and font
					// are given in those, and the text that fits the margins is the text drawn.
					float k = document.PrintController.IsPreview ? 1f : 0.72f;
					int chars, lines;
					RectangleF margins = new RectangleF(e.MarginBounds.X * k, e.MarginBounds.Y * k, e.MarginBounds.Width * k, e.MarginBounds.Height * k);
					using (Font sized = new Font(font.FontFamily, font.SizeInPoints * k / 0.72f, font.Style, GraphicsUnit.World)) {
						e.Graphics.MeasureString(rest, sized, margins.Size, format, out chars, out lines);
						if (chars == 0)
							chars = rest.Length;
						e.Graphics.DrawString(rest.Substring(0, chars), sized, Brushes.Black, margins, format);
					}
					rest = rest.Substring(chars);
					e.HasMorePages = rest.Length > 0;
				};
				try {
					if (preview) {
						bool printing = false;
						using (PrintPreviewDialog dialog = new PrintPreviewDialog()) {
							dialog.Document = document;
							// The preview's print button (tag 0) closes the preview and prints the
							// document, which Mono's preview leaves undone.
							foreach (Control control in dialog.Controls)
								if (control is ToolBar)
									((ToolBar)control).ButtonClick += delegate(object sender, ToolBarButtonClickEventArgs e) {
										if (0.Equals(e.Button.Tag)) {
											printing = true;
											dialog.Close();
										}
									};
							dialog.ShowDialog();
						}
						if (!printing)
							return true;
						// To the printer, not to the preview that drew it.
						document.PrintController = new StandardPrintController();
					} else if (prompt) {
						using (PrintDialog dialog = new PrintDialog()) {
							dialog.Document = document;
							dialog.UseEXDialog = true;
							if (dialog.ShowDialog() != DialogResult.OK)
								return false;
						}
					}
					document.Print();
					return true;
				} catch (InvalidPrinterException e) {
					MessageBox.Show(e.Message, document.DocumentName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}
		}
	}
}
