using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;

namespace RENVATRA.Dialogs
{
	/// <summary>
	/// TabWizard control improves the look and feel of the standard tab control.
	/// </summary>
	public sealed class TabWizard : System.Windows.Forms.TabControl
	{
		private System.Drawing.Color backColor;
		private System.Drawing.Brush backBrush;
		private bool designMode;

		/// <summary>
		/// Triggered when the back color of the tab control changes
		/// </summary>
		public event EventHandler BackColorChanged;

		/// <summary>
		/// Creates an instance of the new TabWizard control
		/// </summary>
		public TabWizard()
		{
			backColor = Color.FromKnownColor(KnownColor.Control);
			backBrush = new SolidBrush(backColor);

			InitializeComponent();

			// DesignMode depends on the site, which is not assigned during construction, so the
			// host process name is checked instead.
			designMode = Process.GetCurrentProcess().ProcessName == "devenv";
			if (designMode) {
				// Switch back to the normal tab appearance when in design mode
				SizeMode = TabSizeMode.Normal;
			}
			else {
				// Custiomgraphics used at run time
				SetStyle(ControlStyles.AllPaintingInWmPaint, true);
				// With UserPaint, OnPaint draws the whole control, so tab headers and borders are
				// never drawn at run time.
				SetStyle(ControlStyles.UserPaint, true);
				SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

				// Hide the tabs by fixing the size to 1 pixer high
				SizeMode = TabSizeMode.Fixed;
				// A fixed size of zero width and one pixel height hides the tab strip. Pages must
				// then be switched from code.
				ItemSize = new Size(0, 1);
			}
		}

		private void InitializeComponent() {
			this.SuspendLayout();
			this.Multiline = true;
			this.Padding = new System.Drawing.Point(0, 0);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing && backBrush != null) {
				backBrush.Dispose();
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// Gets or sets the color that is widthin the borders of the tabs.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		public new Color BackColor {
			get { return backColor; }
			// Hides Control.BackColor, so the base control's own color is never changed here. Only
			// the pages and the fill brush use this value.
			set {
				// Only action a real change of color
				if (backColor != value) {
					// Save color for later retrevial
					backColor = value;

					// Dump exisiting brush
					if (backBrush != null) {
						backBrush.Dispose();
					}

					// Get a brush to use of the specified color
					backBrush = new SolidBrush(backColor);

					// Notify interested parties of change
					OnBackColorChanged(EventArgs.Empty);
				}
			}
		}

		protected override void OnParentChanged(EventArgs e)
		{
			// Two pass assign our default, leave enough time for parent to
			// get sited, we will pick it up when it changes after sitting
			if (Parent != null) {
				BackColor = Parent.BackColor;
				// Takes the parent's current color now and follows its later changes.
				Parent.BackColorChanged += new EventHandler(Parent_BackColorChanged);
			}

			base.OnParentChanged (e);
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			// Update backcolor of tabpages
			foreach(TabPage tabPage in Controls) {
				// Only pages present at the time of a change are recolored. Pages added later keep
				// their own color until the next change.
				tabPage.BackColor = BackColor;
			}

			// Notify interested parties of change
			if (BackColorChanged != null) {
				// The base OnBackColorChanged is not called, so only this class's event is raised.
				BackColorChanged(this, e);
			}
		}

		/// <summary>
		/// These members are hidden from callers and the property grid so the hidden-tab layout set
		/// in the constructor cannot be undone from outside.
		/// </summary>
		[Browsable(false)]
		protected new Size ItemSize {
			get {return base.ItemSize; }
			set {base.ItemSize = value;}
		}

		[Browsable(false)]
		protected new TabSizeMode SizeMode {
			get {return base.SizeMode; }
			set {base.SizeMode = value;}
		}

		[Browsable(false)]
		protected new TabAppearance Appearance {
			get {return base.Appearance; }
			set {base.Appearance = value;}
		}

		[Browsable(false)]
		protected new TabAlignment Alignment {
			get {return base.Alignment; }
			set {base.Alignment = value;}
		}
    
		[Browsable(false)]
		protected new bool Multiline {
			get {return base.Multiline; }
			set {base.Multiline = value;}
		}

		[Browsable(false)]
		protected new TabDrawMode DrawMode {
			get {return base.DrawMode; }
			set {base.DrawMode = value;}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Lay down requested background before drawing tabs
			if ((backBrush == null) || designMode) {
				// No brush exists so use base class control painting
				base.OnPaint(e);
			}
			else{
				// Fill in our background using a brush of the requested color, using a
				// brush is always faster than creating/destruction a pen of a specific color
				e.Graphics.FillRectangle(backBrush, ClientRectangle);
			}
		}

		private void Parent_BackColorChanged(object sender, EventArgs e) {
			if (sender != Parent) {
				((Control)sender).BackColorChanged -= new EventHandler(Parent_BackColorChanged);
				return;
			}
			BackColor = Parent.BackColor;
		}
	}
}
