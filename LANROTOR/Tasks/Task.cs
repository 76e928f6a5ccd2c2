/*
 * Base control for a task page. The public constructor docks a hidden instance into the given
 * parent, and InitializeTask applies font scaling once before calling the overridable Init.
 * Subclasses override Save, IsValid and GetTaskIcon, and call UpdateValidity to raise
 * IsValidChanged. HighlightControl draws a yellow outline around a control for about 1.8 seconds,
 * and disposing removes the task from its parent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using LANROTOR.Recordsets;

namespace LANROTOR.Tasks
{
	/// <summary>
	/// Summary description for Task.
	/// </summary>
	public class Task : System.Windows.Forms.UserControl
	{
		protected SidePanel panelSide;
		protected FillPanel panelFill;
		private RENVATRA.Dialogs.Html.OutlineOverlay outlineOverlay;
		protected IDataSource dataSource;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Timer timerHighlight;
		private bool firstInit = true;
		protected System.Windows.Forms.Control parent;

		public event System.EventHandler IsValidChanged;

		protected Task()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		public Task(System.Windows.Forms.Control parent, IDataSource dataSource) : this()
		{
			this.parent = parent;
			this.dataSource = dataSource;
			this.AddMe();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panelSide = new SidePanel();
			this.outlineOverlay = new RENVATRA.Dialogs.Html.OutlineOverlay();
			this.panelFill = new FillPanel();
			this.timerHighlight = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// panelSide
			// 
			this.panelSide.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelSide.Location = new System.Drawing.Point(0, 0);
			this.panelSide.Name = "panelSide";
			this.panelSide.Size = new System.Drawing.Size(240, 504);
			this.panelSide.TabIndex = 1;
			// 
			// outlineOverlay
			// 
			this.outlineOverlay.BackColor = System.Drawing.Color.Yellow;
			this.outlineOverlay.Location = new System.Drawing.Point(21, 393);
			this.outlineOverlay.Name = "outlineOverlay";
			this.outlineOverlay.Size = new System.Drawing.Size(120, 80);
			this.outlineOverlay.TabIndex = 0;
			this.outlineOverlay.Thickness = 2;
			this.outlineOverlay.Visible = false;
			// 
			// panelFill
			// 
			this.panelFill.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelFill.Location = new System.Drawing.Point(240, 0);
			this.panelFill.Name = "panelFill";
			this.panelFill.Size = new System.Drawing.Size(464, 504);
			this.panelFill.TabIndex = 0;
			// 
			// timerHighlight
			// 
			this.timerHighlight.Interval = 1800;
			this.timerHighlight.Tick += new System.EventHandler(this.timerHighlight_Tick);
			// 
			// Task
			// 
			this.Controls.Add(this.panelFill);
			this.Controls.Add(this.panelSide);
			this.Controls.Add(this.outlineOverlay);
			this.Name = "Task";
			this.Size = new System.Drawing.Size(704, 504);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing && this.parent != null)
			{
				// Only a disposing call with a parent still set detaches the task, and clearing
				// the parent keeps that from happening twice.
				this.parent.Controls.Remove(this);
				this.parent = null;
			}

			base.Dispose (disposing);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
		}

		protected virtual void OnIsValidChanged(EventArgs e)
		{
			if(this.IsValidChanged != null)
				this.IsValidChanged(this, e);
		}

		public bool Save()
		{
			return this.Save(true);
		}

		protected void UpdateValidity()
		{
			this.OnIsValidChanged(EventArgs.Empty);
		}

		public virtual TaskIcon GetTaskIcon()
		{
			return new TaskIcon(this);
		}

		public virtual bool Save(bool validate)
		{
			return true;
		}

		public bool InitializeTask()
		{
			if(this.firstInit)
			{
				this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
				this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
				// The one-time block switches to font-based autoscaling and raises OnSizeChanged
				// so that size-dependent layout runs. Later calls go straight to Init.
				this.OnSizeChanged(EventArgs.Empty);
				this.firstInit = false;
			}

			bool success = this.Init();
			
			return success;
		}

		/// <summary>
		/// This method is called after the Task is added to the Controls collection
		/// and after the Control's handle has been resolved. In other words,
		/// it is now possible to call BeginInvoke and Invoke etc.
		/// </summary>
		/// <returns></returns>
		protected virtual bool Init()
		{
			return true;
		}

		public virtual bool IsValid
		{
			get{return true;}
		}

		protected void AddMe()
		{
			this.Location = new Point(0,0);
			// Size is taken from the parent's client area before docking, so the task starts at
			// full size; it stays hidden until a caller shows it.
			this.Size = this.parent.ClientSize;
			this.Dock = DockStyle.Fill;
			this.Visible = false;
			this.parent.Controls.Add(this);
			// Refresh runs only after the parent has been created, so adding the task to a parent
			// with no window yet does no painting.
			if(this.parent.Created)
				this.parent.Refresh();
		}

		protected void RemoveMe()
		{
			this.parent.Controls.Remove(this);
			if(this.parent.Created)
				this.parent.Refresh();
		}

		protected void HighlightControl(Control control)
		{
			Rectangle screenRect = control.RectangleToScreen(control.ClientRectangle);
			Rectangle clientRect = this.RectangleToClient(screenRect);
			// The overlay takes the control's bounds, maps them into this task's coordinates
			// through screen space and grows them by 3 pixels on each side. A control at (10, 20)
			// sized 100 by 30 gets an overlay at (7, 17) sized 106 by 36.
			this.outlineOverlay.Bounds = new Rectangle(clientRect.Left - 3, clientRect.Top - 3, clientRect.Width + 6, clientRect.Height + 6);
			this.outlineOverlay.BringToFront();
			this.outlineOverlay.Visible = true;
			this.timerHighlight.Start();
		}

		private void timerHighlight_Tick(object sender, System.EventArgs e)
		{
			this.outlineOverlay.Visible = false;
			// Stopping the timer in its first tick makes the highlight a single flash.
			this.timerHighlight.Stop();
		}
	}
}
