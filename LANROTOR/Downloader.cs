/*
 * Fetches a URI into memory through an asynchronous WebClient call while the calling thread blocks
 * on a static AutoResetEvent, then optionally gunzips the bytes and returns them decoded as UTF-8
 * text. The progress handler writes a percentage and a size label into the caller's progress args,
 * and cancels the transfer once the user has cancelled. The completion handler stores the bytes,
 * or an empty array on error or cancel, and then signals the event. The client, buffer, label and
 * progress args are all static fields, so each call sets them before starting the transfer. A
 * cancel, a failure or a declined retry makes the method return an empty string.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading;
using RENVATRA;

namespace LANROTOR {
    public static class Downloader {
		public static string DownloadUri(Uri uri, bool decompress, long size, ProgressedMethodArgs e) {
			GZipStream gz = null;
			MemoryStream ms = null;
			// The original label is kept so each progress tick rebuilds the text from it, rather
			// than appending to the text written on the previous tick.
			label = e != null ? e.Label : "";
			try {
				while (true) {
					if (e != null) {
						e.ShowValue2 = true;
						e.Value2 = 0;
						e.Maximum2 = 100;
					}
					// The static handlers read this field, so it must be assigned before the
					// asynchronous download starts.
					downloadChangesProgressArgs = e;
					// Clears any leftover signal so WaitOne waits for this attempt's completion
					// and not for an earlier one.
					waitHandle.Reset();
					using (web = new WebClient()) {
						web.DownloadProgressChanged += new DownloadProgressChangedEventHandler(web_DownloadProgressChanged);
						web.DownloadDataCompleted += new DownloadDataCompletedEventHandler(web_DownloadDataCompleted);
						web.DownloadDataAsync(uri);
					}
					// Returns once web_DownloadDataCompleted has assigned download and called Set,
					// so download is non-null after this line.
					waitHandle.WaitOne();
					if (e != null) e.ShowValue2 = false;
					// An empty array is how the completion handler reports a cancel or an error.
					if (download.Length == 0 || (e != null && e.UserCancelled)) return "";

					// Retry download if data was truncated
					if (size <= 0 || download.Length == size) break;
					// Only a Retry answer loops back to download again; any other answer returns
					// an empty string.
					if (System.Windows.Forms.MessageBox.Show(
						"The download was interrupted or corrupted.\r\n"
						+ "Would you like to try downloading the udpate again or skip it for now?",
						"Lutheran Service Builder",
						System.Windows.Forms.MessageBoxButtons.RetryCancel,
						System.Windows.Forms.MessageBoxIcon.Asterisk) != System.Windows.Forms.DialogResult.Retry) return "";
				}
				byte[] b;
				if (decompress) {
					// Passing false for leaveOpen means disposing gz also closes the wrapped
					// MemoryStream.
					gz = new GZipStream(new MemoryStream(download), CompressionMode.Decompress, false);
					ms = new MemoryStream();
					Utilities.CopyStream(gz, ms);
					b = ms.ToArray();
				} else b = download;
				return System.Text.Encoding.UTF8.GetString(b);
			} catch (System.Exception x) { DebugLog.WriteLine("Downloader.DownloadPath: " + x.Message); }
			finally {
				// Releases the downloaded buffer so the static field does not keep it between
				// calls.
				download = null;
				if (ms != null) {
					ms.Close();
					ms.Dispose();
				}
				if (gz != null) {
					gz.Close();
					gz.Dispose();
				}
			}
			return "";
		}

		private static WebClient web;
		private static byte[] download;
		private static string label;
		private static AutoResetEvent waitHandle = new AutoResetEvent(false);
		private static ProgressedMethodArgs downloadChangesProgressArgs = null;

		static void web_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e) {
			if (downloadChangesProgressArgs == null) return;
			// The units are taken from the total so that the received and total figures are shown
			// in the same unit.
			SizeInBytesUnits totalBytes = Utilities.GetSizeInBytesUnits(e.TotalBytesToReceive);
			downloadChangesProgressArgs.Value2 = e.ProgressPercentage;
			downloadChangesProgressArgs.Label = string.Format("{0} ({1} of {2})", label, Utilities.SizeInBytesToString(e.BytesReceived, totalBytes, DisplayUnits.Automatic), Utilities.SizeInBytesToString(e.TotalBytesToReceive, totalBytes, DisplayUnits.Always));
			// CancelAsync causes the completion handler to run with Cancelled set, which leaves
			// download empty.
			if (downloadChangesProgressArgs.UserCancelled) web.CancelAsync();
		}
		static void web_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e) {
			if (e.Cancelled || (e.Error != null))
				download = new byte[0];
			else
				download = e.Result;
			waitHandle.Set();
		}
    }
}
