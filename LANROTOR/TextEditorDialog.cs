// Owner: ui-content
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Shows a text (HTML, a service's script) to read or edit; OK keeps the edits.
	/// </summary>
	public class TextEditorDialog : RENVATRA.Dialogs.DialogBase
	{
		private Label labelCaption;
		private TextBox textContent;

		public TextEditorDialog()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// MaxLength 0 lifts the TextBox length limit; word wrap is off, so long lines scroll
		/// sideways.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelCaption = new Label();
			this.textContent = new TextBox();
			this.SuspendLayout();
			this.btnOK.Location = new Point(446, 425);
			this.btnCancel.Location = new Point(527, 425);
			this.labelCaption.AutoEllipsis = true;
			this.labelCaption.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.labelCaption.Location = new Point(16, 12);
			this.labelCaption.Name = "labelCaption";
			this.labelCaption.Size = new Size(586, 18);
			this.textContent.AcceptsReturn = true;
			this.textContent.AcceptsTab = true;
			this.textContent.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.textContent.Font = new Font(FontFamily.GenericMonospace, 9f);
			this.textContent.Location = new Point(16, 32);
			this.textContent.MaxLength = 0;
			this.textContent.Multiline = true;
			this.textContent.Name = "textContent";
			this.textContent.ScrollBars = ScrollBars.Both;
			this.textContent.Size = new Size(586, 383);
			this.textContent.WordWrap = false;
			this.ClientSize = new Size(618, 460);
			this.Controls.Add(this.labelCaption);
			this.Controls.Add(this.textContent);
			this.FormBorderStyle = FormBorderStyle.Sizable;
			this.Name = "TextEditorDialog";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// The caption above the text.
		/// </summary>
		public string Label
		{
			get { return this.labelCaption.Text; }
			set { this.labelCaption.Text = value; }
		}

		public string TextContent
		{
			// Returns the current text, even after Cancel.
			get { return this.textContent.Text; }
			set { this.textContent.Text = value; }
		}
	}
}
