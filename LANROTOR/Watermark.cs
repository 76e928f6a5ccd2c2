/*
 * Paints a small panel with a date, a holiday name beside a tinted colour square, a liturgy name
 * and any secular holiday names, each on its own line. The values it shows live in static fields,
 * so every instance shows the same data. Reset binds the panel to a service and clears it when
 * that service is deleted, while Hover shows given values without unbinding. Each setter calls
 * Refresh, and OnPaint draws into a cached bitmap that OnSizeChanged discards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design;

using Utilities = RENVATRA.Utilities;

using LANROTOR.Recordsets;

namespace LANROTOR {
    public delegate void PreferenceChangedEventHandler(object sender, PreferenceChangedEventArgs e);
    /// <summary>
    /// Event data carrying the PreferenceField value passed to the constructor.
    /// </summary>
    public sealed class PreferenceChangedEventArgs : EventArgs {
        public readonly PreferenceField Fields;
        public PreferenceChangedEventArgs(PreferenceField fields) {
            Fields = fields;
        }
    }
    public sealed class Watermark : UserControl {

        /// <summary>
        /// These fields are static, so all instances share them; a date of zero ticks means no
        /// date.
        /// </summary>
        private static DateTime date = new DateTime(0);
        private static string dateText = "";
        private static HolidayInstance holiday = HolidayInstance.Empty;
        private static string holidayName = "";
        private static Liturgy liturgy = Liturgy.Empty;
        private static string liturgyName = "";
        private static Color _color = Color.Empty;
        private static Brush colorBrush = null;
        private static HolidayInstanceCollection secularHolidays = new HolidayInstanceCollection();

        /// <summary>
        /// The service whose values Reset shows; the Holiday setter also reads it for its colour
        /// fallback.
        /// </summary>
        private static Service openService = null;

        Brush background;
        GraphicsPath colorBox;
        GraphicsPath colorBox2;

        Font nameFont;
        Font dateFont;
        Font smallFont;
        Pen dkPen;
        Brush textBrush;
        Pen medPen;
        Pen ltPen;
        Pen ltltPen;
        Bitmap buffer;  // global to make the storage persist

        public Watermark() {
            InitializeComponent();
            AutoScaleDimensions = new SizeF(6, 13);
            AutoScaleMode = AutoScaleMode.Font;
            PerformAutoScale();
            // Built-in double buffering is off because OnPaint draws into its own bitmap;
            // UserPaint with AllPaintingInWmPaint keeps all drawing in OnPaint, with no separate
            // background erase.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);

            background = new SolidBrush(Color.FromArgb(177,173,167));
            dateFont = new Font("Verdana", 9.5f, FontStyle.Bold);
            nameFont = new Font("Verdana", 8, FontStyle.Italic);
            smallFont = new Font("Verdana", 6.5f, FontStyle.Regular);
            textBrush = new SolidBrush(Color.FromArgb(127, 127, 127));
            dkPen = new Pen(Color.FromArgb(143, 141, 140), 1);
            medPen = new Pen(Color.FromArgb(90, dkPen.Color), 1);
            ltPen = new Pen(Color.FromArgb(60, dkPen.Color), 1);
            ltltPen = new Pen(Color.FromArgb(30, dkPen.Color), 1);
            CreatePaths();
        }

        private void InitializeComponent() {
            Name = "Watermark";
            Size = new Size(152, 32);
        }
        protected override void Dispose(bool disposing) {
            if (disposing) {
                // Release the managed resources you added in
                // the derived class here.
                if (background != null)
                    background.Dispose();
                if (nameFont != null)
                    nameFont.Dispose();
                if (dkPen != null)
                    dkPen.Dispose();
                if (textBrush != null)
                    textBrush.Dispose();
                if (medPen != null)
                    medPen.Dispose();
                if (ltPen != null)
                    ltPen.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Moves the Deleted subscription from the old service to the new one, so only the bound
        /// service can clear the panel; null unbinds. openService must be set before Reset() runs,
        /// because the Holiday setter reads it.
        /// </summary>
        public void Reset(Service service) {
            if (openService != null)
                openService.Deleted -= openService_Deleted;
            openService = service;
            if (openService != null)
                openService.Deleted += openService_Deleted;
            Reset();
        }
        /// <summary>
        /// Shows the bound service's values. With no service, or a deleted one (which is also
        /// dropped), it clears to a zero date and empty holiday and liturgy. Each assignment calls
        /// Refresh.
        /// </summary>
        public void Reset() {
            if (openService != null) {
                if (openService.IsDeleted)
                    openService = null;
                else {
                    Date = openService.date;
                    Holiday = openService.HolidayInstance;
                    Liturgy = openService.Liturgy;
                    return;
                }
            }
            Date = new DateTime(0);
            Holiday = HolidayInstance.Empty;
            Liturgy = Recordsets.Liturgy.Empty;
        }
        /// <summary>
        /// openService stays bound, so a later Reset() returns to the service's values.
        /// </summary>
        public void Hover(DateTime date, HolidayInstance holiday, Liturgy liturgy) {
            Date = date;
            Holiday = holiday;
            Liturgy = liturgy;
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public HolidayInstanceCollection SecularHolidays {
            get { return secularHolidays; }
            set {
                secularHolidays = value;
                Refresh();
            }
        }
        [ReadOnly(true)]
        [Browsable(false)]
        DateTime Date {
            get { return date; }
            set {
                date = value;
                // Zero ticks blanks the line; other dates show weekday, month name and day, with
                // no year.
                if (value.Ticks == 0)
                    dateText = "";
                else
                    dateText = value.Date.ToString("dddd, MMMM d");
                Refresh();
            }
        }
        [ReadOnly(true)]
        [Browsable(false)]
        static Color Color {
            get { return _color; }
            set {
                // The brush is rebuilt only on a real change, at alpha 50 over the colour's RGB;
                // Color.Empty leaves no brush, so OnPaint skips the square.
                if (_color != value) {
                    _color = value;
                    if (colorBrush != null)
                        colorBrush.Dispose();
                    if (value == Color.Empty)
                        colorBrush = null;
                    else
                        colorBrush = new SolidBrush(Color.FromArgb(50, value.R, value.G, value.B));
                }
            }
        }
        [ReadOnly(true)]
        [Browsable(false)]
        HolidayInstance Holiday {
            get { return holiday; }
            set {
                holiday = value;
                holidayName = value.name;
                // A holiday with no colour of its own takes the bound service's season colour;
                // with no service, the empty colour passes through and hides the square.
                Color = value.color == Color.Empty && openService != null ? openService.GetSeason().color.color : value.color;
                Refresh();
            }
        }
        [ReadOnly(true)]
        [Browsable(false)]
        Liturgy Liturgy {
            get { return liturgy; }
            set {
                liturgy = value;
                liturgyName = value == null || value == Recordsets.Liturgy.Empty ? null : value.name;
                Refresh();
            }
        }
        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            // The buffer matches the old client size, so it is dropped and OnPaint rebuilds it.
            if (buffer != null) {
                buffer.Dispose();
                buffer = null;
            }
        }
        // paths, due to painting issues, are created at the component's original screen resolution.
        void CreatePaths() {
            // A 17-unit square at (4,5) with radius 3, plus one inset by 0.8 per side; OnPaint
            // outlines both for a double border.
            int d = 17;
            colorBox = Utilities.CreateRoundRectangle(3, new RectangleF(4, 5, d, d));
            colorBox2 = Utilities.CreateRoundRectangle(3, new RectangleF(4.8f, 5.8f, d - 1.6f, d - 1.6f));
        }
        protected override void OnPaint(PaintEventArgs e) {
            int w = ClientRectangle.Width;
            int h = ClientRectangle.Height;
            if (buffer == null)
                buffer = new Bitmap(w, h, e.Graphics);
            using (Graphics g = Graphics.FromImage(buffer)) {
                g.FillRectangle(background, 0, 0, w, h);
                if (colorBrush != null) {
                    g.FillPath(colorBrush, colorBox);
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.DrawPath(dkPen, colorBox);
                    g.DrawPath(dkPen, colorBox2);
                }
                StringFormat format = new StringFormat();
                format.Trimming = StringTrimming.EllipsisWord;
                format.FormatFlags = StringFormatFlags.NoWrap;
                // Text starts right of the square: at scale factor 1 that is about 21 + 4 = 25.
                int offset = (int)colorBox.GetBounds().Right + (int)(4f * Utilities.AutoScaleFactor.Width);
                Rectangle plainBox = new Rectangle(offset, 0, Width - offset, h - (int)(4f * Utilities.AutoScaleFactor.Height));
                g.DrawString(dateText, dateFont, textBrush, plainBox, format);
                // At scale 1 the lines sit at 0, 13 and 25, then each secular holiday sits 10
                // lower, so with two of them the last line's top is 45.
                plainBox.Offset(0, (int)(13f * Utilities.AutoScaleFactor.Height));
                g.DrawString(holidayName, nameFont, textBrush, plainBox, format);
                plainBox.Offset(0, (int)(12f * Utilities.AutoScaleFactor.Height));
                g.DrawString(liturgyName, nameFont, textBrush, plainBox, format);
                foreach (HolidayInstance secularHoliday in SecularHolidays) {
                    plainBox.Offset(0, (int)(10f * Utilities.AutoScaleFactor.Height));
                    g.DrawString(secularHoliday.name, smallFont, textBrush, plainBox, format);
                }
                int minh = (int)(13f * Utilities.AutoScaleFactor.Height);
                // If the last line plus 13 units does not fit, the control grows (45 + 13 = 58 in
                // that example, above a height of 32) and returns without copying the bitmap; the
                // resize discards the buffer through OnSizeChanged.
                if (plainBox.Top + minh > Height) {
                    Height = plainBox.Top + minh;
                    return;
                }
            }
            e.Graphics.DrawImageUnscaled(buffer, 0, 0);
        }
        /// <summary>
        /// Raised only by the bound service; unbinding clears the panel.
        /// </summary>
        private void openService_Deleted(object sender, System.EventArgs e) {
            Reset(null);
        }
    }
}
