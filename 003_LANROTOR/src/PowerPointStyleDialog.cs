// Owner: presentation
using System;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// Chooses (and edits) the slide template of a location's services.
	/// </summary>
	public class PowerPointStyleDialog : RENVATRA.Dialogs.DialogBase
	{
		private readonly SlideTemplates slideTemplates;

		public PowerPointStyleDialog(SlideTemplates slideTemplates)
		{
			this.slideTemplates = slideTemplates;
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
		}

		public SlideTemplate SlideTemplate
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}
	}
}
