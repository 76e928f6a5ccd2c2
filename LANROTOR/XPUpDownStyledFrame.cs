/*
 * A TextBox whose OnPaint override does nothing, so it neither calls the base handler nor raises
 * Paint to subscribers.
 */
using System.Windows.Forms;
using RENVATRA;

namespace LANROTOR {
  public sealed class XPUpDownStyledFrame : TextBox
  {
    public XPUpDownStyledFrame() 
    {
      InitializeComponent();
    }

    protected override void Dispose(bool disposing) 
    {
      base.Dispose(disposing);
    }

    private void InitializeComponent() {}
    
    protected override void OnPaint(PaintEventArgs e)
    {
    }
  }
}
