/*
 * Draws a themed edit-box frame around a user control, in place of the sunken client edge, when
 * visual styles are in use and BorderStyle is Fixed3D. CreateParams removes the client-edge style.
 * WM_NCCALCSIZE handling shrinks the client area to the theme's content rectangle and stores each
 * side's frame width in borderRect. WM_NCPAINT handling then paints the theme background only in
 * that frame, so it depends on borderRect having been filled by an earlier size calculation. A
 * WindowPosChanged event is also raised after each position change.
 */
namespace RENVATRA.Dialogs
{
    using System;
    using System.Windows.Forms;
    using System.Reflection;
    using System.Runtime.InteropServices;

    public class CustomUserControl : UserControl
    {
        public CustomUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Compared against the HRESULT values returned by the theme and version calls, where zero
        /// means success.
        /// </summary>
        public const int S_OK = 0;

        private const int WM_WINDOWPOSCHANGED = 0x0047;
        private const int WM_NCCALCSIZE = 0x0083;
        private const int WM_NCPAINT = 0x0085;
        private const int WM_THEMECHANGED = 0x031A;
        private const int WS_EX_CLIENTEDGE = 0x0200;
        private const string VSCLASS_EDIT = "EDIT";
        private const int EP_EDITTEXT = 1;
        private const int ETS_NORMAL = 1;
        private const int ETS_DISABLED = 4;

        /// <summary>
        /// Holds the frame width on each side, not a rectangle in coordinates. WmNccalcsize sets it
        /// and WmNcpaint reads it, and it stays all zero until a size calculation succeeds with
        /// visual styles on.
        /// </summary>
        private RECT borderRect;
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Raises the WindowPosChanged event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected virtual void OnWindowPosChanged(EventArgs e)
        {
            // The event is null when nothing is subscribed, so handlers are only invoked when at
            // least one exists.
            if (WindowPosChanged != null)
                WindowPosChanged(this, e);
        }

        public event EventHandler WindowPosChanged;

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_WINDOWPOSCHANGED:
                    // Default processing runs first, so handlers see the window after its new
                    // position and size are applied.
                    base.WndProc(ref m);
                    OnWindowPosChanged(EventArgs.Empty);
                    break;
                case WM_NCPAINT:
                    WmNcpaint(ref m);
                    break;
                case WM_NCCALCSIZE:
                    WmNccalcsize(ref m);
                    break;
                case WM_THEMECHANGED:
                    // Rebuilds the window styles through CreateParams, so the client edge is
                    // dropped or kept to match the new theme state. This message is not passed to
                    // the base handler.
                    UpdateStyles();
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;

                // Remove the Extended styles for the border if we will do it
                if (RenderWithVisualStyles() && (cp.ExStyle & WS_EX_CLIENTEDGE) == WS_EX_CLIENTEDGE)
                {
                    // XOR flips the bit, and because the condition confirmed it was set, this
                    // clears it. The themed frame drawn in WmNcpaint takes its place.
                    cp.ExStyle ^= WS_EX_CLIENTEDGE;
                }

                return cp;
            }
        }


        private void WmNccalcsize(ref Message m)
        {
            // Let the window calculate the position and size of
            // the working area.
            base.WndProc(ref m);

            // Skip if we don't support VisualStyles
            if (!RenderWithVisualStyles())
            {
                return;
            }

            NCCALCSIZE_PARAMS nccsp = new NCCALCSIZE_PARAMS();
            RECT screenRect;

            // A zero WParam means LParam points to a single RECT. Otherwise it points to an
            // NCCALCSIZE_PARAMS whose first rectangle is the proposed window rectangle.
            if (m.WParam == IntPtr.Zero)
            {
                screenRect = (RECT)Marshal.PtrToStructure(m.LParam, typeof(RECT));
            }
            else
            {
                nccsp = (NCCALCSIZE_PARAMS)Marshal.PtrToStructure(m.LParam,
                                    typeof(NCCALCSIZE_PARAMS));
                screenRect = nccsp.rgrc0;
            }

            RECT resultRect;
            IntPtr hdc = NativeMethods.GetWindowDC(Handle);
            IntPtr hTheme = NativeMethods.OpenThemeData(Handle, VSCLASS_EDIT);

            if (NativeMethods.GetThemeBackgroundContentRect(hTheme, hdc, EP_EDITTEXT, ETS_NORMAL, ref screenRect, out resultRect) == S_OK)
            {
                // Each side's width is the gap between the two rectangles. For example, a screen
                // rect left of 100 and a content left of 102 give borderRect.Left of 2.
                borderRect = new RECT(resultRect.Left - screenRect.Left,
                                 resultRect.Top - screenRect.Top,
                                 screenRect.Right - resultRect.Right,
                                 screenRect.Bottom - resultRect.Bottom);

                // The content rectangle is written back in the same layout it was read from, which
                // makes it the new client area.
                if (m.WParam == IntPtr.Zero)
                {
                    Marshal.StructureToPtr(resultRect, m.LParam, false);
                }
                else
                {
                    nccsp.rgrc0 = resultRect;
                    Marshal.StructureToPtr(nccsp, m.LParam, false);
                }

                m.Result = IntPtr.Zero;
            }

            // The theme and device-context handles are released whether or not the content-rect
            // call succeeded.
            NativeMethods.CloseThemeData(hTheme);
            NativeMethods.ReleaseDC(Handle, hdc);
        }

        private void WmNcpaint(ref Message m)
        {
            // we want the window to paint the border when
            // visual styles are disabled
            base.WndProc(ref m);

            // Skip if we don't support VisualStyles
            if (!RenderWithVisualStyles())
            {
                return;
            }

            int state;

            // The disabled look applies only to the drawn frame. The transparency check below
            // still uses the normal state.
            if (Enabled)
            {
                state = ETS_NORMAL;
            }
            else
            {
                state = ETS_DISABLED;
            }

            // create the RECT structure and initialize it with the
            // window bounds
            RECT rect = new RECT();
            NativeMethods.GetWindowRect(Handle, ref rect);

            // Get the window rect relative to the upper left corner.
            rect.Right = rect.Right - rect.Left;
            // Converts screen coordinates to window-relative ones to match the window DC's origin.
            // For example, a window at (50,40)-(250,140) becomes (0,0)-(200,100).
            rect.Bottom = rect.Bottom - rect.Top;
            rect.Top = 0;
            rect.Left = 0;

            IntPtr hdc = NativeMethods.GetWindowDC(Handle);
            RECT excludeRect = rect;

            excludeRect.Left = excludeRect.Left + borderRect.Left;
            excludeRect.Top = excludeRect.Top + borderRect.Top;
            excludeRect.Right = excludeRect.Right - borderRect.Right;
            excludeRect.Bottom = excludeRect.Bottom - borderRect.Bottom;
            // Clipping out the interior keeps the theme drawing inside the frame. With 2-pixel
            // borders in that example, (2,2)-(198,98) is excluded, and if borderRect is still zero
            // the whole window is excluded.
            NativeMethods.ExcludeClipRect(hdc, excludeRect.Left, excludeRect.Top, excludeRect.Right, excludeRect.Bottom);


            IntPtr hTheme = NativeMethods.OpenThemeData(Handle, VSCLASS_EDIT);

            if (NativeMethods.IsThemeBackgroundPartiallyTransparent(hTheme, EP_EDITTEXT, ETS_NORMAL) != 0)
            {
                // The parent background is painted first, so transparent parts of the frame show
                // what lies behind the control.
                NativeMethods.DrawThemeParentBackground(Handle, hdc, ref rect);
            }

            NativeMethods.DrawThemeBackground(hTheme, hdc, EP_EDITTEXT, state, ref rect, IntPtr.Zero);

            // Close handles to the drawing objects
            NativeMethods.CloseThemeData(hTheme);
            NativeMethods.ReleaseDC(Handle, hdc);

            // Zero marks the message as handled once the themed frame has been drawn over the
            // default one.
            m.Result = IntPtr.Zero;
        }


        private bool VisualStylesEnabled()
        {
            // Determine if the framework has the RenderWithVisualStyles
            // property - this will tell us if our visual style code
            // is supported by the framework.
            Type t = typeof(Application);
            // The property is looked up by name so this still runs where Application lacks it.
            // When it exists, it is read as a static property with a null target.
            PropertyInfo pi = t.GetProperty("RenderWithVisualStyles");

            if (pi == null)
            {
                // New property not present, so determine if the OS
                // supports these features.
                OperatingSystem os = System.Environment.OSVersion;

                if (os.Platform == PlatformID.Win32NT)
                {
                    // 5.1 and above is XP
                    if (((os.Version.Major == 5) && (os.Version.Minor >= 1))
                        || (os.Version.Major > 5))
                    {
                        DLLVersionInfo version = new DLLVersionInfo();
                        // cbSize must hold the structure's size before the call so the version
                        // function knows which layout to fill.
                        version.cbSize = Marshal.SizeOf(typeof(DLLVersionInfo));

                        // Check comctl32 version
                        if (NativeMethods.DllGetVersion(ref version) == S_OK)
                        {
                            // some extra checks to make sure the control
                            // will work if visual styles are enabled
                            return ((version.dwMajorVersion > 5)
                                    && NativeMethods.IsThemeActive()
                                    && NativeMethods.IsAppThemed());
                        }
                    }
                }

                // Reached for non-NT platforms, older OS versions, or a failed version query.
                return false;
            }
            else
            {
                bool b = (bool)pi.GetValue(null, null);
                return b;
            }
        }

        private bool RenderWithVisualStyles()
        {
            // Only the Fixed3D border style gets the themed frame. Every other style keeps default
            // border handling in each place that checks this.
            return ((BorderStyle == BorderStyle.Fixed3D) && VisualStylesEnabled());
        }
    }
}
