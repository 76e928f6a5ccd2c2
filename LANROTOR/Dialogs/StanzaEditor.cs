using System;
using System.Drawing;
using System.Windows.Forms;
using RENVATRA.Dialogs.Html;

namespace LANROTOR.Dialogs {
	
	/// <summary>
	/// The editor of one stanza in a StanzaBox: an HtmlEditor under a bar that shows the stanza's
	/// label and is highlighted while the stanza is the selected one. The bar spans the box's visible
	/// width and stays in view when the box scrolls sideways.
	/// </summary>
	public sealed class StanzaEditor : HtmlEditor {
		
		// Made before the base constructor, which sets the font.
		private Label bar = new Label();
		private bool showSelected;
		
		public StanzaEditor() {
			bar.AutoSize = false;
			bar.TextAlign = ContentAlignment.MiddleLeft;
			bar.Location = new Point(0, 0);
			Controls.Add(bar);
			SizeBar();
			ShowSelected = false;
		}
		
		public string StanzaLabel {
			get {
				return bar.Text;
			}
			set {
				bar.Text = value;
			}
		}
		
		public bool ShowSelected {
			get {
				return showSelected;
			}
			set {
				showSelected = value;
				bar.BackColor = value ? SystemColors.Highlight : SystemColors.Control;
				bar.ForeColor = value ? SystemColors.HighlightText : SystemColors.ControlText;
			}
		}
		
		public int PanelLeft {
			get {
				return bar.Left;
			}
			set {
				bar.Left = value;
			}
		}
		
		public int PanelWidth {
			get {
				return bar.Width;
			}
			set {
				bar.Width = value;
			}
		}
		
		/// <summary>
		/// The document sits below the bar, so the height AutoGrow gives the document gets the bar's
		/// added.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
			if (AutoGrow && (specified & BoundsSpecified.Height) != 0) {
				height += Padding.Top;
			}
			base.SetBoundsCore(x, y, width, height, specified);
		}
		
		protected override void OnFontChanged(EventArgs e) {
			base.OnFontChanged(e);
			SizeBar();
		}
		
		private void SizeBar() {
			bar.Height = FontHeight + 4;
			Padding = new Padding(0, bar.Height, 0, 0);
		}
	}
}
