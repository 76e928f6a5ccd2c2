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
		/// How far right of where the icon starts the bar's moving frame stands (left when negative)
		/// while the icon's task is shown.
		/// </summary>
		public int viewerOffset;
		public TaskIcon prevIcon;
		public TaskIcon nextIcon;

		public TaskIcon(Task task)
		{
			this.task = task;
			this.task.IsValidChanged += new EventHandler(this.task_IsValidChanged);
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
			get { return this.prevIcon == null || (this.prevIcon.Enabled && this.prevIcon.EnableNext); }
		}

		/// <summary>
		/// Whether the step after this one may be taken: the task is valid.
		/// </summary>
		public bool EnableNext
		{
			get { return this.task.IsValid; }
		}

		/// <summary>
		/// The icon's rectangle at the bar's origin.
		/// </summary>
		public Rectangle GetBounds()
		{
			return new Rectangle(0, 0, this.width, this.mouseOutImage == null ? 0 : this.mouseOutImage.Height);
		}

		/// <summary>
		/// Where the icon starts in the bar: the widths of the icons before it.
		/// </summary>
		public int GetRelativePosition()
		{
			return this.prevIcon == null ? 0 : this.prevIcon.GetRelativePosition() + this.prevIcon.width;
		}

		/// <summary>
		/// Where the bar's moving frame stands when the icon's task is shown: the icon's position
		/// moved by its viewerOffset.
		/// </summary>
		public int GetRelativeViewerPosition()
		{
			return this.GetRelativePosition() + this.viewerOffset;
		}

		private void task_IsValidChanged(object sender, EventArgs e)
		{
			if(this.EnableNextChanged != null)
				this.EnableNextChanged(this, e);
		}
	}
}
