using System;
using System.Drawing;
using System.Windows.Forms;

using RENVATRA.Dialogs.Html;

using LANROTOR.Properties;

namespace LANROTOR
{
	public sealed class HtmlViewDialog : Form
	{
		#region Child Control Declarations
		HtmlEditor htmlEditor;
		Panel panelPrintText;
		Button btnCopy;
		Button btnPrint;
		System.ComponentModel.Container components;
		#endregion Child Control Declarations

		#region Other Declarations
		bool loaded = false;
		string html = String.Empty;
		string copyright = String.Empty;
		#endregion Other Declarations

		#region Constructor, Dispose
		public HtmlViewDialog(string title, string html, string copyright)
		{
			InitializeComponent();

			Text = title;
			this.copyright = copyright;

			// The combined string is stored as well as shown, so printing and copying use exactly
			// the content the editor displays.
			this.html = Globals.ConcatTitleAndText(title, html);
			this.htmlEditor.Html = this.html;
		}

		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HtmlViewDialog));
			this.panelPrintText = new System.Windows.Forms.Panel();
			this.btnCopy = new System.Windows.Forms.Button();
			this.btnPrint = new System.Windows.Forms.Button();
			this.htmlEditor = new HtmlEditor();
			this.panelPrintText.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPrintText
			// 
			this.panelPrintText.Controls.Add(this.btnCopy);
			this.panelPrintText.Controls.Add(this.btnPrint);
			this.panelPrintText.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelPrintText.Location = new System.Drawing.Point(328, 0);
			this.panelPrintText.Name = "panelPrintText";
			this.panelPrintText.Size = new System.Drawing.Size(64, 134);
			this.panelPrintText.TabIndex = 2;
			// 
			// btnCopy
			// 
			this.btnCopy.Image = LANROTOR.Properties.Resources.clipboard;
			this.btnCopy.Location = new System.Drawing.Point(0, 70);
			this.btnCopy.Name = "btnCopy";
			this.btnCopy.Size = new System.Drawing.Size(56, 56);
			this.btnCopy.TabIndex = 1;
			this.btnCopy.UseVisualStyleBackColor = true;
			this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
			// 
			// btnPrint
			// 
			this.btnPrint.Image = LANROTOR.Properties.Resources.print;
			this.btnPrint.Location = new System.Drawing.Point(0, 8);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.Size = new System.Drawing.Size(56, 56);
			this.btnPrint.TabIndex = 0;
			this.btnPrint.UseVisualStyleBackColor = true;
			this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
			// 
			// htmlEditor
			// 
			this.htmlEditor.AcceptsReturn = true;
			this.htmlEditor.AutoGrow = true;
			this.htmlEditor.BackColor = System.Drawing.SystemColors.Window;
			this.htmlEditor.BordersVisible = true;
			this.htmlEditor.DisableHelpMenu = false;
			this.htmlEditor.DisableTextSelection = false;
			this.htmlEditor.Dock = System.Windows.Forms.DockStyle.Top;
			this.htmlEditor.DocumentEncoding = RENVATRA.Dialogs.Html.EncodingType.takeFromServer;
			this.htmlEditor.EnableInPlaceNavigation = false;
			this.htmlEditor.FormatPaste = true;
			this.htmlEditor.HideBorderOnFrames = true;
			this.htmlEditor.IsActivationEnabled = true;
			this.htmlEditor.IsContentCopyrighted = false;
			this.htmlEditor.IsContextMenuEnabled = true;
			this.htmlEditor.Location = new System.Drawing.Point(0, 0);
			this.htmlEditor.Name = "htmlEditor";
			this.htmlEditor.NotifyWhenCaretMoved = false;
			this.htmlEditor.ReadOnly = true;
			this.htmlEditor.Scrollbars = RENVATRA.Dialogs.Html.HtmlEditorScrollbars.Auto;
			this.htmlEditor.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Left;
			this.htmlEditor.SelectionBackColor = System.Drawing.Color.Empty;
			this.htmlEditor.SelectionBullets = false;
			this.htmlEditor.SelectionFont = null;
			this.htmlEditor.SelectionForeColor = System.Drawing.Color.Empty;
			this.htmlEditor.SelectionNumbering = false;
			this.htmlEditor.Size = new System.Drawing.Size(328, 43);
			this.htmlEditor.TabIndex = 0;
			this.htmlEditor.TagOnEnter = RENVATRA.Dialogs.Html.HtmlEditorTagOnEnter.Paragraph;
			this.htmlEditor.TextPadding = 6;
			this.htmlEditor.Zoom = 100;
			// 
			// HtmlViewDialog
			// 
			this.AutoScroll = true;
			this.AutoSize = true;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(392, 134);
			this.Controls.Add(this.htmlEditor);
			this.Controls.Add(this.panelPrintText);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HtmlViewDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ViewHtmlDialog";
			this.panelPrintText.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion Constructor, Dispose

		#region Event Handling
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
		}
		#endregion Event Handling

		#region Event Handling (Children)
		void htmlEditor_ReadyStateComplete(object sender, EventArgs e)
		{
			if (!loaded) {
				htmlEditor.Html = html;
				loaded = true;
				return;
			}

			htmlEditor.Select();
			AutoScrollPosition = new Point(0,0);

			htmlEditor.ReadyStateComplete -= new EventHandler(htmlEditor_ReadyStateComplete);
		}

		void btnPrint_Click(object sender, EventArgs e)
		{
			Globals.Print(html, copyright);
		}

		void btnCopy_Click(object sender, EventArgs e)
		{
			// Text is the dialog caption, which the constructor set from the title, so the
			// clipboard helper receives the same title that was merged into the HTML.
			Globals.CopyToClipboard(html, copyright, UsageServices.UsedTextMusic.Text, Text);
		}
		#endregion Event Handling (Children)
	}
}
