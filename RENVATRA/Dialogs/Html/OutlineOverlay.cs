using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RENVATRA.Dialogs.Html
{
	public sealed class OutlineOverlay : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;
		private int thickness = 2;

		public OutlineOverlay()
		{

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// OutlineOverlay
			// 
			this.Name = "OutlineOverlay";
			this.Size = new System.Drawing.Size(120, 80);

		}
		#endregion

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);

			// The control's region is shrunk to a frame of Thickness pixels, so the middle shows
			// through and takes no clicks. For example, 120x80 with thickness 2 leaves a 116x76
			// hole.
			Region r = new Region(new Rectangle(0, 0, this.Width, this.Height));
			r.Exclude(new Rectangle(this.thickness, this.thickness, this.Width - this.thickness * 2, this.Height - this.thickness * 2));
			this.Region = r;
		}

		public int Thickness
		{
			get	{ return this.thickness;  }
			set
			{
				if (this.thickness != value)
				{
					this.thickness = value;
					// The frame region is rebuilt for the new thickness without changing size.
					this.OnSizeChanged (EventArgs.Empty);
				}
			}
		}
	}
}
