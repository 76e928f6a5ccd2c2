// Owner: ui-shell
using System;
using System.Drawing;

namespace LANROTOR.Tasks
{
	/// <summary>
	/// A task's picture on the task bar: its images (mouse out, over, disabled), its width, where
	/// it sits in the bar, its tool tip, and whether it and the step after it are enabled (as the
	/// task's validity says).
	/// </summary>
	public sealed class TaskIcon
	{
		private readonly Task task;

		public Image mouseOutImage;
		public Image mouseOverImage;
		public Image disabledImage;
		public bool isMouseOver;
		public string tooltip = "";
		public int width;
		/// <summary>
		/// How far the picture is drawn left of where the icon starts.
		/// </summary>
		public int viewerOffset;
		public TaskIcon prevIcon;
		public TaskIcon nextIcon;

		public TaskIcon(Task task)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// The task's validity has changed, so whether the next step may be taken.
		/// </summary>
		public event EventHandler EnableNextChanged;

		/// <summary>
		/// Whether the icon can be chosen: the task before it allows its next step.
		/// </summary>
		public bool Enabled
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// Whether the step after this one may be taken: the task is valid.
		/// </summary>
		public bool EnableNext
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// The icon's rectangle at the bar's origin.
		/// </summary>
		public Rectangle GetBounds()
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// Where the icon starts in the bar: the widths of the icons before it.
		/// </summary>
		public int GetRelativePosition()
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// Where the bar's moving frame stands when the icon's task is shown: the icon's position
		/// less its viewerOffset.
		/// </summary>
		public int GetRelativeViewerPosition()
		{
			throw new NotImplementedException("skeleton");
		}
	}
}
