// Owner: presentation
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LANROTOR.Tasks;

namespace LANROTOR
{
	/// <summary>
	/// Export ▸ Create a PowerPoint presentation: shows the open service's slides (each element
	/// with its slide template) and exports them to a presentation in PowerPoint.
	/// </summary>
	public sealed class PowerPointTask : PlanServiceTaskBase
	{
		public PowerPointTask(TheApp theApp)
			: base(theApp)
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
		}

		public override TaskIcon GetTaskIcon()
		{
			throw new NotImplementedException("skeleton");
		}

		protected override bool Init()
		{
			throw new NotImplementedException("skeleton");
		}

		public override bool Save(bool validate)
		{
			throw new NotImplementedException("skeleton");
		}
	}
}
