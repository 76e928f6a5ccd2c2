/*
 * Builds a task control that works on the application's open service: it puts a watermark in the
 * side panel, passes the application's OpenService reads and writes straight through, and turns
 * the application's OpenServiceChanged event into a virtual hook that subclasses override.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LANROTOR
{
	public class PlanServiceTaskBase : InternalTaskBase
	{
		protected Watermark watermark;

		private System.ComponentModel.IContainer components;
		protected TheApp theApp;

		/// <summary>
		/// Leaves theApp null and subscribes to nothing, so OpenService and change notifications
		/// need the other constructor.
		/// </summary>
		protected PlanServiceTaskBase()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public PlanServiceTaskBase(TheApp theApp) : base(theApp)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.theApp=theApp;
			this.theApp.OpenServiceChanged+=new ServiceChangedEventHandler(theApp_OpenServiceChanged);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.watermark = new Watermark();
			this.panelSide.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelSide
			// 
			this.panelSide.Controls.Add(this.watermark);
			this.panelSide.Size = new System.Drawing.Size(232, 467);
			// 
			// panelFill
			// 
			this.panelFill.Location = new System.Drawing.Point(232, 0);
			this.panelFill.Size = new System.Drawing.Size(873, 467);
			// 
			// watermark
			// 
			this.watermark.Location = new System.Drawing.Point(16, 12);
			this.watermark.Name = "watermark";
			this.watermark.Size = new System.Drawing.Size(208, 52);
			this.watermark.TabIndex = 0;
			// 
			// PlanServiceTaskBase
			// 
			this.Name = "PlanServiceTaskBase";
			this.Size = new System.Drawing.Size(1105, 467);
			this.panelSide.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Props & Fields
    protected LANROTOR.Recordsets.Service OpenService
    {
      get
      {
        return this.theApp.OpenService;
      }
      set
      {
        this.theApp.OpenService=value;
      }
    }
		#endregion

		#region Events & Overrides
		private void theApp_OpenServiceChanged(object sender, ServiceChangedEventArgs e)
    {
      this.OnOpenServiceChanged(e);
    }

		/// <summary>
		/// Does nothing here; subclasses override it to react to a new open service.
		/// </summary>
		protected virtual void OnOpenServiceChanged(ServiceChangedEventArgs e)
    {
    }

		protected override void OnSizeChanged(EventArgs e)
		{
			// Checks for null because a size change can arrive before InitializeComponent creates
			// the controls; the watermark keeps 16 pixels on each side, so a 232-wide panel gives
			// a 200-wide watermark.
			if((this.watermark!=null)&&(this.panelSide!=null))
				this.watermark.Width=this.panelSide.Width - 32;
			base.OnSizeChanged (e);
		}
		#endregion
	}
}
