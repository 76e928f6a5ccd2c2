/*
 * Paints a panel with a fixed light gray background and a three-line shadow along its top edge,
 * drawing into an offscreen bitmap that is then copied to the screen. The constructor creates the
 * brush and pens that OnPaint uses, and Dispose releases them along with the bitmap. OnSizeChanged
 * drops the bitmap so the next paint recreates it at the new client size. WndProc skips background
 * erasing so that only OnPaint draws.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LANROTOR.Tasks
{
    public sealed class FillPanel : Panel
    {
        public FillPanel()
        {
            InitializeComponent();

            background = new SolidBrush( BackColor );
            // Alphas of 193, 110 and 40 fade the shadow from darkest at row 0 to lightest at row
            // 2.
            dkdkPen = new Pen( Color.FromArgb( 193, 0, 0, 0 ), 1 );
            dkPen = new Pen( Color.FromArgb( 110, 0, 0, 0 ), 1 );
            medPen = new Pen( Color.FromArgb( 40, 0, 0, 0 ), 1 );
        }

        private void InitializeComponent()
        {
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( buffer != null )
                {
                    buffer.Dispose();
                }
                if( background != null )
                {
                    background.Dispose();
                }
                if( dkdkPen != null )
                {
                    dkdkPen.Dispose();
                }
                if( dkPen != null )
                {
                    dkPen.Dispose();
                }
                if( medPen != null )
                {
                    medPen.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        public override Color BackColor
        {
            get
            {
                // The getter always returns this gray and the setter discards its value, so the
                // brush made in the constructor is this color.
                return Color.FromArgb(195, 195, 195);
            }
            set
            {
            }
        }

        protected override void OnSizeChanged( EventArgs e )
        {
            base.OnSizeChanged( e );
            if( buffer != null )
            {
                buffer.Dispose();
                // Nulling the field makes OnPaint build a bitmap of the new size on its next call.
                buffer = null;
            }
        }

        private Brush background;
        private Pen dkdkPen;
        private Pen dkPen;
        private Pen medPen;

        private Bitmap buffer;

        protected override void OnPaint( PaintEventArgs e )
        {
            int width, height;
            width = ClientSize.Width;
            height = ClientSize.Height;

            // With a zero dimension no bitmap can be made, so nothing is painted.
            if( width == 0 || height == 0 )
            {
                return;
            }

            if( buffer == null )
            {
                buffer = new Bitmap( width, height, e.Graphics );
            }

            Graphics g = Graphics.FromImage( buffer );
            try
            {
                // Only the clip area is refilled; the rest of the buffer keeps what earlier paints
                // left there.
                g.FillRectangle( background, e.ClipRectangle );
                // Rows 0 to 2 are redrawn only when the clip reaches them; a clip starting at y =
                // 5 leaves them as already held in the buffer.
                if( e.ClipRectangle.Top < 3 )
                {
                    g.DrawLine( dkdkPen, 0, 0, width, 0 );
                    g.DrawLine( dkPen, 0, 1, width, 1 );
                    g.DrawLine( medPen, 0, 2, width, 2 );
                }
            }
            finally
            {
                if( g != null )
                {
                    g.Dispose();
                }
            }
            e.Graphics.DrawImageUnscaled( buffer, 0, 0 );
        }

        protected override void WndProc( ref Message m )
        {
            if( m.Msg == /*WM_ERASEBKGND*/ 0x0014 )
            {
                // Reporting the erase as done stops Windows from clearing the panel before OnPaint
                // copies the buffer.
                m.Result = new IntPtr( /*TRUE*/1 );
                return;
            }
            base.WndProc( ref m );
        }
    }
}
