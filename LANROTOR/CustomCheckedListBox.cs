/*
 * Extends CheckedListBox with an optional flat black border, drawn after default painting while
 * UseBlackBorder is on, and with a background colour that follows the Enabled state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RENVATRA;

namespace LANROTOR;

public sealed class CustomCheckedListBox : CheckedListBox
{
	private const int WM_PAINT = 0x000F;
	private const int WM_NCPAINT = 0x0085;

	public CustomCheckedListBox()
	{
		InitializeComponent();
	}

	#region Component Designer generated code
	private void InitializeComponent()
	{ 
		// 
		// CustomCheckedListBox
		// 
	}		
	#endregion
	
    private bool overrideOutline;
    public bool UseBlackBorder
    {
        get => overrideOutline;
        set
        {
            // The comparison uses the requested value, and without visual styles that value is
            // forced to false, so the border can only be switched on while visual styles are
            // active.
            if (overrideOutline != value)
            {
                if (!System.Windows.Forms.Application.RenderWithVisualStyles)
                    value = false;
                overrideOutline = value;
            }
        }
    }
    protected override void OnEnabledChanged(EventArgs e)
    {
        BackColor = Color.FromKnownColor(Enabled ? KnownColor.Window : KnownColor.Control);

        base.OnEnabledChanged(e);
    }

    #region Window message handlers

    protected override void WndProc(ref Message m)
    {
	    switch (m.Msg)
	    {
		    // With UseBlackBorder off, both paint messages fall to the default branch and no
		    // border is drawn.
		    case WM_NCPAINT when UseBlackBorder:
                // let default wndproc do whatever it does for scroll bars
                base.WndProc(ref m);

                // print black border
                Utilities.DrawFlatNCBorder(this, ref m, Color.Black);
			    break;
		    case WM_PAINT when UseBlackBorder:
                base.WndProc(ref m);
                // repaint the border after the client area
                Utilities.DrawFlatNCBorder(this, ref m, Color.Black);
			    break;
		    default:
			    base.WndProc(ref m);
			    break;
	    }
    }

    #endregion
}
