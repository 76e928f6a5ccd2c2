/*
 * A NumericUpDown that, when its BorderStyle is FixedSingle, sends each WM_PAINT through the
 * default handling and then to RENVATRA.Utilities.DrawFlatNCBorder with black. Every other message
 * goes only to the base.
 */
using System.ComponentModel;
using System.Windows.Forms;


namespace LANROTOR
{
public class CustomNumericUpDown : NumericUpDown
{
	//======================================================================
	#region " Constructors "
	public CustomNumericUpDown()
	{
		InitializeComponent();

	}
	#endregion

	//==============================================================================================================
	#region " Designer Code "

	private void InitializeComponent()
	{
	}
	#endregion

	//==================================
	#region " WndProc "
	protected override void WndProc(ref Message m)
	{
		if (m.Msg == Messages.WM_PAINT  &&  this.BorderStyle == BorderStyle.FixedSingle)
		{
			// Default painting runs first, so the border call comes after it, and the return keeps
			// the message from reaching the base a second time.
			base.WndProc(ref m);
			RENVATRA.Utilities.DrawFlatNCBorder(this, ref m, System.Drawing.Color.Black);
			return;
		}

		base.WndProc(ref m);
	}
	#endregion
}

}
