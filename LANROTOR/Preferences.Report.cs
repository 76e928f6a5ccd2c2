// Owner: presentation
using System;
using System.Collections.Specialized;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	public sealed partial class Preferences
	{
		/// <summary>
		/// The lines of the report on one printed page (Courier New 10 pt).
		/// </summary>
		private const int ReportLinesPerPage = 50;

		/// <summary>
		/// Prints the report of the hymn uses not reported yet (a header, then the uses, through
		/// printDocument_PrintPage).
		/// </summary>
		public void PrintReport()
		{
			this.header = new StringBuilder();
			this.header.Append("Hymn usage report\r\n");
			this.header.Append("Customer number: " + this.CustomerNumber + "\r\n");
			this.header.Append(DateTime.Today.ToShortDateString() + "\r\n");
			this.pages = new StringCollection();
			StringBuilder page = new StringBuilder();
			int lines = 0;
			foreach (ReportItem item in this.ReportQueue.Unreported)
			{
				Hymn hymn = item.Hymn;
				// Columns are 12, 8, 40 and 10 characters wide, left-aligned for the monospaced
				// font; a use with no hymn leaves number and name blank.
				page.AppendFormat("{0,-12}{1,-8}{2,-40}{3,-10}{4}\r\n", item.dateUsed.ToShortDateString(),
					hymn == null ? "" : hymn.number, hymn == null ? "" : hymn.name, item.textMusic, item.format);
				// A page is closed every 50 lines: 120 uses give pages of 50, 50 and 20.
				if (++lines == ReportLinesPerPage)
				{
					this.pages.Add(page.ToString());
					page = new StringBuilder();
					lines = 0;
				}
			}
			// The partial last page is kept; with no uses at all a single page says so. At exactly
			// 100 uses nothing more is added.
			if (lines > 0 || this.pages.Count == 0)
				this.pages.Add(lines > 0 ? page.ToString() : "No hymn uses to report.\r\n");
			// The print handler starts at the first page.
			this.ipage = 0;
			using (PrintDocument document = new PrintDocument())
			using (PrintDialog dialog = new PrintDialog())
			{
				document.DocumentName = "Hymn usage report";
				document.PrintPage += new PrintPageEventHandler(this.printDocument_PrintPage);
				dialog.Document = document;
				dialog.UseEXDialog = true;
				try
				{
					if (dialog.ShowDialog() == DialogResult.OK)
						document.Print();
				}
				catch (InvalidPrinterException ex)
				{
					MessageBox.Show(ex.Message, "Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
	}
}
