using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Reflection;
using RENVATRA;
using LANROTOR;

namespace LANROTOR.Tasks
{
	/// <summary>
	/// Represents a series of tasks that a Wizard must perform.
	/// <seealso cref="Task" />
	/// </summary>
	public sealed class TaskSet : System.Collections.CollectionBase 
	{
		private readonly TaskIconCollection icons;
		private readonly int originalLength;

		/// <summary>
		/// Creates a new instance of a TaskSet
		/// </summary>
		/// <param name="tasks">The Tasks that this TaskSet will contain</param>
		public TaskSet(params Task[] tasks)
		{
			icons = new TaskIconCollection();
			AddRange(tasks);
			// Taken after AddRange, so Revert treats the constructor's tasks as the base that is
			// never removed.
			originalLength = Count;
		}

		/// <summary>
		/// Raised when the Tasks property changes.
		/// </summary>
		[field:NonSerializedAttribute]
		public event EventHandler TasksChanged;

		public TaskIconCollection Icons
		{
			get { return icons; }
		}

		/// <summary>Handles the TasksChanged event</summary>
		/// <param name="e">Event arguments for the event</param>
		protected void OnTasksChanged(EventArgs e)
		{
			if (TasksChanged != null)
				TasksChanged(this, e);
		}

		/// <summary>
		/// Perform the necessary actions to restore the original tasks in case user cancels out of wizard
		/// </summary>
		public void Revert()
		{
			for (int i = Count - 1; i >= originalLength; i--)
			{
				RemoveAt(i);
			}
		}

		/// <summary>
		/// Gets or sets the task at the specified index.
		/// </summary>
		/// <remarks>
		/// Gets or sets the task at the specified index.
		/// </remarks>
		public Task this[int index]
		{
			get { return (Task)(List[index]); }
			set
			{
				if (List[index] != value)
				{
					List[index] = value;
					OnTasksChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Add a new Task to the Set.
		/// </summary>
		/// <param name="value">The Task to add.</param>
		/// <returns>
		/// The position into which the new element was inserted, 
		/// or -1 to indicate that the item was not inserted into the collection.
		/// </returns>
		internal int Add(Task value)
		{
			int newIndex = AddTask(value);
			OnTasksChanged(EventArgs.Empty);
			return newIndex;
		}

		/// <summary>
		/// Adds Tasks to the end of the TaskSet.
		/// </summary>
		/// <param name="tasks">The Task objects to add to the TaskSet.</param>
		internal void AddRange(params Task[] tasks)
		{
			foreach (Task task in tasks) AddTask(task);
			OnTasksChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Retrieves the index of a Task in the TaskCollection.
		/// </summary>
		/// <param name="value">
		/// The Task to locate in the TaskCollection.
		/// </param>
		/// <returns>
		/// The index of the Task in the TasksCollection, 
		/// or -1 if the Task is not in the Collection.
		/// </returns>
		public int IndexOf(Task value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Inserts a Task into the set at a given position.
		/// </summary>
		/// <param name="index">The zero-based index where the Task should be inserted.</param>
		/// <param name="value">To Task to insert.</param>
		internal void Insert(int index, Task value)
		{
			InsertTask(index, value);
			OnTasksChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Removes a specified Task from the TaskCollection.
		/// </summary>
		/// <param name="value">The Task to remove from the TaskCollection.</param>
		internal void Remove(Task value)
		{
			RemoveAt(IndexOf(value));
		}

		/// <summary>
		/// Removes a Task from the TaskSet at a specified index.
		/// </summary>
		/// <param name="index">The index of the Task to remove.</param>
		internal void RemoveAt(int index)
		{
			RemoveTask(index);
			OnTasksChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Locates a specific Task within the TaskSet.
		/// </summary>
		/// <param name="value">The Task to locate.</param>
		public bool Contains( Task value )
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Gets the last task in the set.
		/// </summary>
		/// <value>
		/// The last task in the set.
		/// </value>
		public Task Last
		{
			get { return (Count > 0) ? this[Count - 1] : null; }
		}
		
		/// <summary>
		/// Check whether a specific task is enabled (can be selected) within the TaskSet.
		/// </summary>
		/// <param name="task">The Task to check.</param>
		/// <returns>bool value indicating whether the task is enabled.</returns>
		public bool IsTaskEnabled(Task task)
		{
			return IsTaskEnabled(IndexOf(task));
		}

		/// <summary>
		/// Check whether a task with a specific index is enabled (can be selected) within the TaskSet.
		/// </summary>
		/// <param name="index">The index of the task to check.</param>
		/// <returns>bool value indicating whether the task is enabled.</returns>
		public bool IsTaskEnabled(int index)
		{
			if (index < 0 || index >= Count)
				throw new ArgumentOutOfRangeException("index");

			return this.Icons[index].Enabled;
		}
		#region Overrides

		/// <summary>
		/// The icon is added and linked to its predecessor before the task is added, so icons[i]
		/// always belongs to List[i]. The painting and mouse code index icons by task position.
		/// </summary>
		protected int AddTask(Task task)
		{
			TaskIcon icon = task.GetTaskIcon();

			int newIndex = icons.Add(icon);
			// The first icon (index 0) has no predecessor, so there is nothing to link.
			if (newIndex > 0)
			{
				icons[newIndex].prevIcon = icons[newIndex - 1];
				icons[newIndex - 1].nextIcon = icons[newIndex];
			}

			return List.Add(task);
		}

		/// <summary>
		/// The icon is inserted first, then LinkIcon joins it with the icon before it. The icon
		/// after it is not relinked here.
		/// </summary>
		protected void InsertTask(int index, Task value)
		{
			icons.Insert(index, value.GetTaskIcon());
			LinkIcon(index);
			List.Insert(index, value);
		}

		/// <summary>
		/// After removal, the icon now at index and the one before it are linked to each other,
		/// closing the gap. On an empty or end position, the missing side is null.
		/// </summary>
		protected void RemoveTask(int index)
		{
			icons.RemoveAt(index);
			LinkIcon(index);
			List.RemoveAt(index);
		}

		/// <summary>
		/// Links icons[index-1] and icons[index] to each other. Either side may be missing: index 0
		/// has no previous icon, and index == Count has no next icon.
		/// </summary>
		protected void LinkIcon(int index)
		{
			TaskIcon nextIcon = (icons.Count > index) ? icons[index] : null;
			TaskIcon prevIcon = (index > 0) ? icons[index-1] : null;
			if (nextIcon != null) nextIcon.prevIcon = prevIcon;
			if (prevIcon != null) prevIcon.nextIcon = nextIcon;
		}

		/// <summary>
		/// Performs additional custom processes when inserting a new Task into the TaskSet.
		/// </summary>
		/// <param name="index">The zero-based index at which to insert value.</param>
		/// <param name="value">The new value of the element at index.</param>
		protected override void OnInsert(int index, object value)
		{
			if(!value.GetType().IsSubclassOf(typeof(Task)))
				throw new ArgumentException("value must be of type Task.", "value");
		}
		/// <summary>
		/// Performs additional custom processes when removing a Task from the instance.
		/// </summary>
		/// <param name="index">The zero-based index at which value can be found.</param>
		/// <param name="value">The value of the element to remove from index.</param>
		protected override void OnRemove(int index, object value)
		{
			if(!value.GetType().IsSubclassOf(typeof(Task)))
				throw new ArgumentException("value must be of type Task.", "value");
		}

		/// <summary>
		/// Performs additional custom processes when setting a value in the TaskSet.
		/// </summary>
		/// <param name="index">The zero-based index at which oldValue can be found.</param>
		/// <param name="oldValue">The value to replace with newValue.</param>
		/// <param name="newValue">The new value of the element at index.</param>
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			if(!newValue.GetType().IsSubclassOf(typeof(Task)))
				throw new ArgumentException("newValue must be of type Task.", "newValue");
		}

		/// <summary>
		/// Performs additional custom processes when validating a value.
		/// </summary>
		/// <param name="value">The object to validate.</param>
		protected override void OnValidate(object value)
		{
			if(!value.GetType().IsSubclassOf(typeof(Task)))
				throw new ArgumentException("value must be of type Task.");
		}

		#endregion Overrides
	}

	/// <summary>
	/// Represents a component that is used to browse through a TaskSet
	/// <seealso cref="TaskSet" />
	/// </summary>
	public sealed class Taskbar : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Timer timer;
		private System.ComponentModel.IContainer components;

		private LANROTOR.LANROTORMovieClip movPrevTask;
		private LANROTOR.LANROTORMovieClip movNextTask;

		private GraphicsPath path;

		const double maxSpeed = 38.0;
		const double acceleration = 1.4;
		private double viewerTarget;
		private double speed;

		private TaskSet taskSet;

		private System.Windows.Forms.Label labelTaskName;
		private System.Windows.Forms.ToolTip toolTip;
		private const int FirstTaskX = 70; //Fixed X position of (0,0) of the first task
		private int currentIndex = -1;
		private double viewerPosition = FirstTaskX;
		private Brush brushBack;


		/// <summary>
		/// Creates a instance of a Taskbar
		/// </summary>
		/// <remarks>
		/// Creates a instance of a Taskbar
		/// </remarks>
		public Taskbar()
		{
			InitializeComponent();
			this.AutoScaleMode = AutoScaleMode.None;

			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			// Opaque together with UserPaint means the background is not erased. OnPaint fills it
			// itself with brushBack.
			this.SetStyle(ControlStyles.Opaque, true);
			this.SetStyle(ControlStyles.FixedHeight, true );
			this.UpdateStyles( );

			// Kept as a field so painting does not create a brush each time. It is replaced when
			// BackColor changes.
			brushBack = new SolidBrush(BackColor);

			Assembly asm = Assembly.GetExecutingAssembly();

			movPrevTask = new LANROTORMovieClip();
			movPrevTask.Image = Utilities.FromResource(asm, "LANROTOR.Artwork.previous_small_out.tif");
			movPrevTask.ImageOver = Utilities.FromResource(asm, "LANROTOR.Artwork.previous_small_over.tif");

			movPrevTask.Location = new Point(26, 13);
			movPrevTask.Click += new System.EventHandler(movPrevTask_Click);
			movPrevTask.MouseEnter += new EventHandler(movPrevTask_MouseEnter);
			movPrevTask.MouseLeave += new EventHandler(movPrevTask_MouseLeave);
			this.Controls.Add(movPrevTask);
            
			movNextTask = new LANROTORMovieClip();
			movNextTask.Image = Utilities.FromResource(asm, "LANROTOR.Artwork.next_small_out.tif");
			movNextTask.ImageOver = Utilities.FromResource(asm, "LANROTOR.Artwork.next_small_over.tif");
			movNextTask.Location = new Point(518, 13);
			movNextTask.Click += new System.EventHandler(movNextTask_Click);
			movNextTask.LocationChanged += new EventHandler(movNextTask_LocationChanged);
			movNextTask.MouseEnter += new EventHandler(movNextTask_MouseEnter);
			movNextTask.MouseLeave += new EventHandler(movNextTask_MouseLeave);
			
			this.Controls.Add(movNextTask);

			ResetViewer();
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.labelTaskName = new System.Windows.Forms.Label();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// timer
			// 
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// labelTaskName
			//
			labelTaskName.AutoEllipsis = true;
			labelTaskName.Dock = System.Windows.Forms.DockStyle.Right;
			labelTaskName.FlatStyle = System.Windows.Forms.FlatStyle.System;
			labelTaskName.Font = new System.Drawing.Font("Verdana", 17F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			labelTaskName.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(80)), ((System.Byte)(80)), ((System.Byte)(80)));
			labelTaskName.Location = new System.Drawing.Point(243, 0);
			labelTaskName.Margin = new System.Windows.Forms.Padding(3, 16, 6, 6);
			labelTaskName.Name = "labelTaskName";
			labelTaskName.Padding = new System.Windows.Forms.Padding(0, 0, 6, 6);
			labelTaskName.Size = new System.Drawing.Size(485, 55);
			labelTaskName.TabIndex = 0;
			labelTaskName.Text = "Really Long Task Name That Might Take Two Lines";
			labelTaskName.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			this.Controls.Add(labelTaskName);
			// 
			// Taskbar
			// 
			this.Font = new System.Drawing.Font("Verdana", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "Taskbar";
			this.Size = new System.Drawing.Size(728, 55);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Overrides the Dispose function to dispose of any allocated resources.
		/// </summary>
		/// 
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (path != null) path.Dispose();

				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Loading and Serialization
		
		protected override void OnLoad(EventArgs e)
		{
			ResizeToolTip();

			base.OnLoad(e);
		}

		#endregion Loading and Serialization
		#region Properties

		/// <summary>
		/// Gets the TaskSet for this Taskbar instance.
		/// </summary>
		[ReadOnly(true), Browsable(false)]
		public TaskSet Tasks
		{
			get{return taskSet;}
		}

		/// <summary>
		/// Gets the current Task index
		/// </summary>
		[Browsable(false), ReadOnly(true)]
		public int CurrentIndex 
		{
			get { return currentIndex; }
		}

		/// <summary>
		/// Gets the current Task
		/// </summary>
		[ReadOnly(true), Browsable(false)]
		public Task CurrentTask 
		{
			// Returns null when there is no set, the set is empty, or no step is current yet.
			get 
			{
				if (taskSet == null || taskSet.Count == 0)
				{
					return null;
				}

				if (currentIndex < 0 || currentIndex >= taskSet.Count)
				{
					return null;
				}

				return taskSet[currentIndex];
			}
		}

		/// <summary>
		/// Sets the TaskSet instance for the Taskbar and displays the starting task.
		/// </summary>
		/// <param name="value">The instance of a TaskSet to use</param>
		/// <param name="index">The index of task in the TaskSet to start with</param>
		/// <returns>
		/// True if task "index" is shown (initialized successfully). False otherwise.
		/// </returns>
		public bool SetTaskSet(TaskSet value, int index)
		{
			// A null or empty set, or the same set again, keeps the current set and only moves to
			// index.
			if (value == null || value.Count == 0 || taskSet == value)
			{
				return OnTaskChange(index);
			}

			Task oldTask = null;
			
			//This code prepares the OLD TaskSet
			//for removal. 
			if (taskSet != null)
			{
				if (currentIndex >= 0)
				{
					oldTask = taskSet[currentIndex];
					oldTask.Save(false);
				}
				// The old set is trimmed back to its original tasks, and its icon handlers are
				// removed, so a detached set no longer drives this bar's Next button.
				taskSet.Revert();
				
				foreach (TaskIcon ti in taskSet.Icons)
				{
					ti.EnableNextChanged -= new EventHandler(task_EnableNextChanged);
				}
			}

			// Resetting to -1 makes OnTaskChange take the start-up path for the new set, so the
			// old task is not saved a second time.
			currentIndex = -1;
			taskSet = value;
			
			foreach (TaskIcon ti in taskSet.Icons)
			{
				ti.EnableNextChanged += new EventHandler(task_EnableNextChanged);
			}
		
			RepositionNext();

			bool retVal = OnTaskChange(index);
			// The old task is hidden only if it is not also the task now shown. The same Task
			// object may be in both sets.
			if ((oldTask != null) && (oldTask != taskSet[index]))
			{
				oldTask.Visible = false;
			}

			return retVal;
		}

		/// <summary>
		/// Sets the current index of the TaskSet
		/// </summary>
		/// <param name="index">The index to set</param>
		public void SetTargetIndex(int index) 
		{
			OnTaskChange(index);
		}

		/// <summary>
		/// Appends tasks to the current TaskSet and updates the taskbar.
		/// </summary>
		/// <param name="tasks">The Tasks to append to the current taskset</param>
		/// <returns>The position at which the tasks were inserted, or -1 to indicate 
		/// they were not inserted into the collection.</returns>
		/// <exception cref="Exception">No TaskSet has been specified</exception>
		public int Append(params Task[] tasks)
		{
			if (taskSet == null)
			{
				throw new Exception("No TaskSet has been specified");
			}
			// Appended tasks replace any earlier appended ones, because the set is first reverted
			// to its original length. Returns the index of the first new task, or -1 when none are
			// given.
			taskSet.Revert();
			int index = tasks.Length > 0 ? taskSet.Count : -1;
			taskSet.AddRange(tasks);
			for (int i = taskSet.Count - tasks.Length; i < taskSet.Icons.Count; i++)
			{
				taskSet.Icons[i].EnableNextChanged += new EventHandler(task_EnableNextChanged);
			}
			RepositionNext();

			movPrevTask.Enabled = (currentIndex > 0);
			movNextTask.Enabled = (currentIndex < (taskSet.Icons.Count - 1));

			Refresh();
			return index;
		}

		/// <summary>
		/// Primarily for dialogs, use when the user aborts the dialog
		/// after tasks have been appended. This causes any appended tasks
		/// to be removed from the TaskSet and the taskbar to be updated properly.
		/// </summary>
		public void TaskSetRevert()
		{
			if (taskSet != null)
			{
				Task current = CurrentTask;
				taskSet.Revert();
				// When the current task was one of those removed, the last task left is shown
				// instead, through the start-up path as SetTaskSet does.
				if (currentIndex >= taskSet.Count)
				{
					currentIndex = -1;
					OnTaskChange(taskSet.Count - 1);
					current.Visible = false;
				}
				RepositionNext();

				movPrevTask.Enabled = (currentIndex > 0);
				movNextTask.Enabled = (currentIndex < (taskSet.Icons.Count - 1));

				Refresh();
			}
		}

		#endregion //Properties
		#region Visuals/UI

		/// <summary>
		/// Instantiate the 3D viewer beziel
		/// </summary>
		private void ResetViewer()
		{
			// Builds a rounded rectangle, 66x55 with a radius of 6, inset by 2 pixels. With
			// viewerPosition 70, its left edge is at 72 and its right edge at 134. The arcs go
			// clockwise from the top-right corner.
			int Radius = 6;
			int Diameter = Radius*2;
			int ViewerWidth = 66;
			int ViewerHeight = 55;
			int VBorderTop = 2;
			int VBorderLeft = (int)viewerPosition + 2;
			int VBorderBottom = VBorderTop + ViewerHeight - 4;
			int VBorderRight = VBorderLeft + ViewerWidth - 4;

			path = new GraphicsPath();
			path.AddLine(VBorderLeft + Radius, VBorderTop, VBorderRight - Radius, VBorderTop);
			path.AddArc(VBorderRight - Diameter, VBorderTop, Diameter, Diameter, 270, 90);
			path.AddLine(VBorderRight, VBorderTop + Radius, VBorderRight, VBorderBottom - Radius);
			path.AddArc(VBorderRight - Diameter, VBorderBottom - Diameter, Diameter, Diameter, 0, 90);
			path.AddLine(VBorderRight-Radius, VBorderBottom, VBorderLeft+Radius, VBorderBottom);
			path.AddArc(VBorderLeft, VBorderBottom - Diameter, Diameter, Diameter, 90, 90);
			path.AddLine(VBorderLeft, VBorderBottom - Radius, VBorderLeft, VBorderTop + Radius);
			path.AddArc(VBorderLeft, VBorderTop, Diameter, Diameter, 180, 90);
		}
		
		/// <summary>
		/// Overridden OnPaint to paint our task icons.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			// Paint the background first
			e.Graphics.FillRectangle(brushBack, e.ClipRectangle);

			// Don't bother if we don't have a task set
			if (taskSet == null) return;

			// Keeps the incoming clip so it can be restored after each clipped draw inside the
			// frame.
			Region viewerRegion = e.Graphics.Clip;
			Region maskRegion = new Region(path);
			Rectangle maskBounds = Rectangle.Truncate(path.GetBounds());

			try
			{
				Rectangle bounds;
				// Draw the taskbar.
				foreach (TaskIcon icon in taskSet.Icons)
				{
					bounds = icon.GetBounds();
					bounds.Offset(FirstTaskX + icon.GetRelativePosition(), 0);
					
					if (icon.isMouseOver)
					{
						e.Graphics.DrawImage(
							icon.mouseOverImage,
							bounds,
							0,	0,
							bounds.Width,
							bounds.Height,
							GraphicsUnit.Pixel 
							);
					}
					else if (!icon.Enabled && icon.disabledImage != null)
					{
						e.Graphics.DrawImage(
							icon.disabledImage,
							bounds,
							0,	0,
							bounds.Width,
							bounds.Height,
							GraphicsUnit.Pixel
							);
					}
					else
					{
						e.Graphics.DrawImage(
							icon.mouseOutImage,
							bounds,
							0,	0,
							bounds.Width,
							bounds.Height,
							GraphicsUnit.Pixel
							);
						// Inside the moving frame, an icon is drawn a second time with its
						// mouse-over image, clipped to the rounded path. This makes the framed
						// step look highlighted while the frame slides across it.
						if (maskBounds.IntersectsWith(bounds))
						{
							e.Graphics.Clip = maskRegion;
							e.Graphics.DrawImage(
								icon.mouseOverImage,
								bounds,
								new Rectangle(0, 0, bounds.Width, bounds.Height),
								GraphicsUnit.Pixel
								);
							e.Graphics.Clip = viewerRegion;
						}
					}
				}

				// Draw 3D viewer
				e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
				using (Pen p = new Pen(Brushes.Black, 2)) e.Graphics.DrawPath(p, path);
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("TaskBar.OnPaint: " + ex.Message);
			}
			finally
			{
				//clean up
				maskRegion.Dispose();
			}
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			if (brushBack != null)
				brushBack.Dispose();
			brushBack = new SolidBrush(BackColor);
		}

		#endregion //UI
		#region Mouse/User Interaction

        /// <summary>
		/// Mouse tracking event handler
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);
			Point mousePoint = new Point(e.X, e.Y);
			bool newState;
			bool needRefresh = false;
			Rectangle bounds;
			Cursor overThis = Cursors.Default;
			string tip = null;
			foreach (TaskIcon icon in taskSet.Icons)
			{
				bounds = icon.GetBounds();
				bounds.Offset(FirstTaskX + icon.GetRelativePosition(), 0);
				// Disabled icons never get the hover state, so they show no hand cursor or tooltip
				// and cannot be clicked.
				newState = bounds.Contains( mousePoint ) && icon.Enabled;
				if (icon.isMouseOver != newState)
				{
					icon.isMouseOver = newState;
					needRefresh = true;
				}
				if (icon.isMouseOver) tip = icon.tooltip;
				if (icon.isMouseOver) overThis = Cursors.Hand;
			}
			Cursor = overThis;
			
			// Update tooltip
			if (needRefresh) toolTip.SetToolTip(this, tip);
			
			// Only refresh if the state of mouse icon gap has changed
			if (needRefresh) Refresh();
		}

		/// <summary>
		///  Event handler for when the mouse leaves the screen
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
			bool needRefresh = false;

			for (int i=0; i<taskSet.Icons.Count; i++)
			{
				if (taskSet.Icons[i].isMouseOver)
				{
					taskSet.Icons[i].isMouseOver = false;
					needRefresh = true;
				}
			}
			Tooltip = null;	//restore label
			
			// Only refresh if a task icon was invalidated
			if (needRefresh)
			{
				Cursor = Cursors.Default;
				Refresh();
			}
		}

		private void movNextTask_MouseLeave(object sender, System.EventArgs e)
		{
			Tooltip = null;
		}

		private void movNextTask_MouseEnter(object sender, System.EventArgs e)
		{
			int i = CurrentIndex + 1;
			if (i < 0 || i >= taskSet.Count)
				Tooltip = null;
			else
				Tooltip = taskSet.Icons[i].tooltip;
		}

		private void movPrevTask_MouseLeave(object sender, System.EventArgs e)
		{
			Tooltip = null;
		}

		private void movPrevTask_MouseEnter(object sender, System.EventArgs e)
		{
			int i = CurrentIndex - 1;
			if (i < 0 || i >= taskSet.Count)
				Tooltip = null;
			else
				Tooltip = taskSet.Icons[i].tooltip;
		}

		/// <summary>
		/// Shows text in the task-name label rather than a ToolTip. Setting it to null restores the
		/// current step's name, or an empty string when there is no current step.
		/// </summary>
		private string Tooltip
		{
			get { return labelTaskName.Text; }
			set 
			{
				// Set label has current task's text
				if (value == null)
				{
					if (CurrentIndex >= 0 && CurrentIndex < taskSet.Count)
						value = taskSet.Icons[CurrentIndex].tooltip;
					else
						value = "";
				}
				if (labelTaskName.Text != value)
					labelTaskName.Text = value;
			}
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick (e);

			// Changes to the hovered icon. OnMouseMove keeps at most one icon hovered unless icons
			// overlap.
			for (int i=0; i<taskSet.Icons.Count; i++)
			{
				if (taskSet.Icons[i].isMouseOver)
				{
					OnTaskChange(i);
				}
			}
		}

		#endregion //Mouse
		#region Event Handlers

		/// <summary>
		/// This is the only place the current step changes. The first time (currentIndex -1), it
		/// only initializes the new task. After that, it saves the old task first. A failed save
		/// blocks only forward moves, and a failed InitializeTask blocks any move. Returns false
		/// when nothing changed, including when newIndex is already current.
		/// </summary>
		private bool OnTaskChange(int newIndex)
		{
			if (currentIndex == newIndex)
				return false;

			if (currentIndex == -1)
			{
				//start up condition
				Task newTask = taskSet[newIndex];
				if (!newTask.InitializeTask())
					return false;
				newTask.Visible = true;
				newTask.BringToFront();
				newTask.Select();
				currentIndex = newIndex;
				labelTaskName.Text = taskSet.Icons[currentIndex].tooltip;

				// Start movement timer
				timer.Interval = 30;
				speed = 5;
				viewerTarget = FirstTaskX + taskSet.Icons[currentIndex].GetRelativeViewerPosition();
				timer.Start();
			}
			else
			{
				Task oldTask = taskSet[currentIndex];
				Task newTask = taskSet[newIndex];
				bool goingNext = (currentIndex < newIndex);

				// The save result is negated here, so rtn is true when the save failed.
				bool rtn = !oldTask.Save(goingNext);
				if (goingNext)
				{
					if (rtn)
						return false;
				}

				if (!newTask.InitializeTask())
					return false;

				newTask.Visible = true;
				newTask.BringToFront();
				// The new task is shown and raised before the old one is hidden, so there is no
				// moment with no task visible.
				oldTask.Visible = false;
				newTask.Select();
				currentIndex = newIndex;
				labelTaskName.Text = taskSet.Icons[currentIndex].tooltip;

				// Start movement timer
				timer.Interval = 30;
				speed = 5;
				viewerTarget = FirstTaskX + taskSet.Icons[currentIndex].GetRelativeViewerPosition();
				timer.Start();
			}

			movPrevTask.Enabled = (currentIndex > 0);
			// Next needs a following step and the current icon's EnableNext. Append, revert and
			// TasksChanged reset it from position alone.
			movNextTask.Enabled = (currentIndex < (taskSet.Icons.Count - 1) && taskSet.Icons[currentIndex].EnableNext);

			return true;
		}

		private void movPrevTask_Click(object sender, System.EventArgs e)
		{
			if(currentIndex > 0)
			{
				OnTaskChange(currentIndex - 1);
			}
		}

		private void movNextTask_Click(object sender, System.EventArgs e)
		{
			if(currentIndex < taskSet.Count)
			{
				OnTaskChange(currentIndex + 1);
			}
		}

		/// <summary>
		/// Eases the frame toward viewerTarget on each 30 ms tick. It speeds up by the acceleration
		/// factor up to maxSpeed, then slows once the gap is less than two steps. For example, at
		/// speed 5 and a gap of 100, the steps are 7, 9.8 and 13.7, and so on. Near the target,
		/// speed is clamped to the remaining distance, so the last step lands exactly on it and the
		/// timer stops.
		/// </summary>
		private void timer_Tick(object sender, System.EventArgs e)
		{
			double remaining = viewerTarget - viewerPosition;
			double distance = Math.Abs(remaining);

			if (distance < speed * 2)
			{
				speed /= acceleration;
				if (speed > distance)
					speed = distance;
			}
			else if (speed < maxSpeed)
			{
				speed *= acceleration;
				if (speed > maxSpeed)
					speed = maxSpeed;
			}
			double movement = speed;
			if (remaining < 0)
				movement = -movement;

			// The highlight path is moved in place, so its coordinates always stay in step with
			// viewerPosition. ResetViewer builds it only once, at the starting position.
			Matrix m = new Matrix();
			m.Translate((float)movement, 0);
			path.Transform(m);

			viewerPosition += movement;
			// Exact equality is reached because the final step is clamped to the remaining
			// distance, so viewerPosition plus movement equals viewerTarget.
			if (viewerPosition == viewerTarget)
				timer.Stop();
			Refresh();
		}

		private void task_EnableNextChanged(object sender, System.EventArgs e)
		{
			bool enable = currentIndex >= 0 && currentIndex < (taskSet.Icons.Count - 1) && taskSet.Icons[currentIndex].EnableNext;
			movNextTask.Enabled = enable;
			Refresh();
		}

		private void taskSet_TasksChanged(object sender, System.EventArgs e)
		{
			RepositionNext();

			movPrevTask.Enabled = (currentIndex > 0);
			movNextTask.Enabled = (currentIndex < (taskSet.Icons.Count - 1));

			Refresh();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			ResizeToolTip();
			base.OnSizeChanged (e);
		}

		private void movNextTask_LocationChanged(object sender, EventArgs e)
		{
			ResizeToolTip();
		}

		private void ResizeToolTip() 
		{
			// Skipped until the handle exists. Afterwards, the label fills the width to the right
			// of the Next button.
			if( !Created )
				return;
			labelTaskName.Width = this.Width - movNextTask.Right;
		}
		#endregion//Event Handlers

		/// <summary>
		/// Sets the next button to the appropriate position to enable viewing all tasks.
		/// </summary>
		private void RepositionNext()
		{
			if (taskSet != null)
			{
				TaskIcon last = taskSet.Icons.Last;
				int Right = 142;
				if (last != null) Right += last.GetRelativePosition();
				movNextTask.Left = Right;
			}
		}
	}
}
