// Stands in for the Windows API's drag images (comctl32.dll ImageList_BeginDrag, ImageList_DragEnter,
// ImageList_DragMove, ImageList_DragShowNolock, ImageList_EndDrag). The calls succeed while a drag
// is on, as on Windows, but no ghost image is drawn: Mono's image lists have no native handle to
// take the image from (ImageList.Handle is the same for every list), so the drag and drop itself
// runs without its image.
using System;

namespace RENVATRA.Dialogs
{
	public static class DragHelper
	{
		private static bool dragging;

		public static bool ImageList_BeginDrag(IntPtr himlTrack, int iTrack, int dxHotspot, int dyHotspot)
		{
			if (dragging)
				return false;
			dragging = true;
			return true;
		}

		public static bool ImageList_DragEnter(IntPtr hwndLock, int x, int y)
		{
			return dragging;
		}

		public static bool ImageList_DragMove(int x, int y)
		{
			return dragging;
		}

		public static bool ImageList_DragShowNolock(bool fShow)
		{
			return dragging;
		}

		public static void ImageList_EndDrag()
		{
			dragging = false;
		}
	}
}
