// Owner: ui-shell
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LANROTOR.Tasks
{
	/// <summary>
	/// The panel down a task's left side, beside its FillPanel: a darker grey, with the same
	/// shadow under the task bar along its top.
	/// </summary>
	public class SidePanel : Panel
	{
		public SidePanel()
		{
			this.BackColor = Color.FromArgb(165, 165, 165);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if(e.ClipRectangle.Top >= 3)
				return;
			using(Pen dkdkPen = new Pen(Color.FromArgb(193, 0, 0, 0), 1))
			using(Pen dkPen = new Pen(Color.FromArgb(110, 0, 0, 0), 1))
			using(Pen medPen = new Pen(Color.FromArgb(40, 0, 0, 0), 1))
			{
				e.Graphics.DrawLine(dkdkPen, 0, 0, this.Width, 0);
				e.Graphics.DrawLine(dkPen, 0, 1, this.Width, 1);
				e.Graphics.DrawLine(medPen, 0, 2, this.Width, 2);
			}
		}
	}
}
