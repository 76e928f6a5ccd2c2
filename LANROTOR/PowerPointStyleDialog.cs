// Owner: presentation
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// Chooses (and edits) the slide template of a location's services. The program's templates
	/// are only chosen or copied (New...); the user's own are changed here, and saved with OK.
	/// </summary>
	public class PowerPointStyleDialog : RENVATRA.Dialogs.DialogBase
	{
		/// <summary>
		/// The template store: edited in place, then saved or reverted when the dialog closes.
		/// </summary>
		private readonly SlideTemplates slideTemplates;
		private ComboBox comboTemplates;
		private Button btnNew;
		private Button btnDelete;
		private Panel panelPreview;
		private GroupBox groupBackground;
		private Button btnBackColor;
		private TextBox textPicture;
		private Button btnPicture;
		private Button btnNoPicture;
		private ComboBox comboPosition;
		private NumericUpDown upDownLeft;
		private NumericUpDown upDownTop;
		private ComboBox comboCaption;
		private GroupBox groupText;
		private ComboBox comboStyle;
		private ComboBox comboFont;
		private ComboBox comboSize;
		private CheckBox checkBold;
		private CheckBox checkItalic;
		private Button btnTextColor;
		private ComboBox comboAlign;
		private ComboBox comboCase;
		private ColorDialog colorDialog;
		private OpenFileDialog openPictureDialog;
		/// <summary>
		/// Set while the controls show a template, so their events do not write it back.
		/// </summary>
		private bool suppressChange;

		public PowerPointStyleDialog(SlideTemplates slideTemplates)
		{
			this.slideTemplates = slideTemplates;
			this.InitializeComponent();
			// Every installed family is offered, but comboFont is editable, so any name can be
			// typed.
			foreach (FontFamily family in FontFamily.Families)
				this.comboFont.Items.Add(family.Name);
			// SlideTemplate.Empty is not listed, so the setter falls back to the first for it;
			// index 0 must exist below.
			foreach (SlideTemplate template in slideTemplates.ToArray(true))
				if (template != SlideTemplate.Empty)
					this.comboTemplates.Items.Add(template);
			// Selecting fills every control through comboTemplates_SelectedIndexChanged.
			this.comboTemplates.SelectedIndex = 0;
		}

		private void InitializeComponent()
		{
			this.comboTemplates = this.AddCombo(this, 12, 28, 200);
			this.btnNew = this.AddButton(this, "New...", 218, 27, 60, new EventHandler(this.btnNew_Click));
			this.btnDelete = this.AddButton(this, "Delete", 282, 27, 60, new EventHandler(this.btnDelete_Click));
			this.panelPreview = new Panel();
			this.panelPreview.BorderStyle = BorderStyle.FixedSingle;
			this.panelPreview.Location = new Point(12, 64);
			this.panelPreview.Size = new Size(264, 198);
			this.panelPreview.Paint += new PaintEventHandler(this.panelPreview_Paint);
			this.comboCaption = this.AddCombo(this, 12, 288, 264);
			this.comboCaption.Items.AddRange(new object[] { "No caption", "Caption on the first slide", "Caption on every slide", "Caption on a slide of its own" });

			this.groupBackground = new GroupBox();
			this.groupBackground.Text = "Background";
			this.groupBackground.Location = new Point(290, 58);
			this.groupBackground.Size = new Size(300, 110);
			this.btnBackColor = this.AddButton(this.groupBackground, "Colour...", 10, 20, 80, new EventHandler(this.btnBackColor_Click));
			this.textPicture = new TextBox();
			this.textPicture.ReadOnly = true;
			this.textPicture.Location = new Point(10, 50);
			this.textPicture.Size = new Size(150, 20);
			this.groupBackground.Controls.Add(this.textPicture);
			this.btnPicture = this.AddButton(this.groupBackground, "Picture...", 166, 48, 70, new EventHandler(this.btnPicture_Click));
			this.btnNoPicture = this.AddButton(this.groupBackground, "None", 240, 48, 50, new EventHandler(this.btnNoPicture_Click));
			this.comboPosition = this.AddCombo(this.groupBackground, 10, 78, 110);
			this.comboPosition.Items.AddRange(new object[] { "Stretched", "Centred", "Tiled", "At left, top:" });
			this.upDownLeft = this.AddUpDown(this.groupBackground, 130, 78);
			this.upDownTop = this.AddUpDown(this.groupBackground, 210, 78);

			this.groupText = new GroupBox();
			this.groupText.Text = "Text";
			this.groupText.Location = new Point(290, 176);
			this.groupText.Size = new Size(300, 140);
			this.comboStyle = this.AddCombo(this.groupText, 10, 20, 120);
			this.comboStyle.Items.AddRange(new object[] { "Caption", "Copyright", "Body" });
			this.comboCase = this.AddCombo(this.groupText, 140, 20, 150);
			this.comboCase.Items.AddRange(new object[] { "As written", "UPPER CASE", "lower case" });
			this.comboFont = this.AddCombo(this.groupText, 10, 50, 180);
			this.comboFont.DropDownStyle = ComboBoxStyle.DropDown;
			this.comboSize = this.AddCombo(this.groupText, 200, 50, 60);
			this.comboSize.DropDownStyle = ComboBoxStyle.DropDown;
			this.comboSize.Items.AddRange(new object[] { "12", "14", "16", "18", "20", "24", "28", "32", "36", "40", "44", "48", "54", "60", "72" });
			this.checkBold = this.AddCheck(this.groupText, "Bold", 10, 80);
			this.checkItalic = this.AddCheck(this.groupText, "Italic", 80, 80);
			this.btnTextColor = this.AddButton(this.groupText, "Colour...", 160, 78, 80, new EventHandler(this.btnTextColor_Click));
			this.comboAlign = this.AddCombo(this.groupText, 10, 108, 180);
			foreach (ContentAlignment align in Enum.GetValues(typeof(ContentAlignment)))
				this.comboAlign.Items.Add(align);

			this.colorDialog = new ColorDialog();
			this.openPictureDialog = new OpenFileDialog();
			this.openPictureDialog.Filter = "Pictures (*.png;*.jpg;*.jpeg;*.gif;*.bmp)|*.png;*.jpg;*.jpeg;*.gif;*.bmp|All files (*.*)|*.*";

			Label label = new Label();
			label.Text = "Slide template:";
			label.Location = new Point(12, 8);
			label.AutoSize = true;
			this.Controls.Add(label);
			this.Controls.Add(this.panelPreview);
			this.Controls.Add(this.groupBackground);
			this.Controls.Add(this.groupText);
			this.ClientSize = new Size(602, 360);
			this.Text = "Slide Template";
			this.comboTemplates.SelectedIndexChanged += new EventHandler(this.comboTemplates_SelectedIndexChanged);
			this.comboStyle.SelectedIndexChanged += new EventHandler(this.comboStyle_SelectedIndexChanged);
		}

		/// <summary>
		/// Each combo writes back on both index and text, so typed font names and sizes count too.
		/// </summary>
		private ComboBox AddCombo(Control parent, int x, int y, int width)
		{
			ComboBox combo = new ComboBox();
			combo.DropDownStyle = ComboBoxStyle.DropDownList;
			combo.Location = new Point(x, y);
			combo.Width = width;
			combo.SelectedIndexChanged += new EventHandler(this.control_Changed);
			combo.TextChanged += new EventHandler(this.control_Changed);
			parent.Controls.Add(combo);
			return combo;
		}

		private Button AddButton(Control parent, string text, int x, int y, int width, EventHandler click)
		{
			Button button = new Button();
			button.Text = text;
			button.Location = new Point(x, y);
			button.Size = new Size(width, 23);
			button.Click += click;
			parent.Controls.Add(button);
			return button;
		}

		private CheckBox AddCheck(Control parent, string text, int x, int y)
		{
			CheckBox check = new CheckBox();
			check.Text = text;
			check.Location = new Point(x, y);
			check.Width = 66;
			check.CheckedChanged += new EventHandler(this.control_Changed);
			parent.Controls.Add(check);
			return check;
		}

		private NumericUpDown AddUpDown(Control parent, int x, int y)
		{
			NumericUpDown upDown = new NumericUpDown();
			upDown.Location = new Point(x, y);
			upDown.Width = 70;
			// Origins may be negative, so a picture can start left of or above the slide.
			upDown.Minimum = short.MinValue;
			upDown.Maximum = short.MaxValue;
			upDown.ValueChanged += new EventHandler(this.control_Changed);
			parent.Controls.Add(upDown);
			return upDown;
		}

		/// <summary>
		/// The template chosen; one not among the choices (SlideTemplate.Empty) chooses the first.
		/// </summary>
		public SlideTemplate SlideTemplate
		{
			get { return (SlideTemplate)this.comboTemplates.SelectedItem; }
			set
			{
				// -1, a template not listed, falls back to the first.
				int index = this.comboTemplates.Items.IndexOf(value);
				this.comboTemplates.SelectedIndex = index < 0 ? 0 : index;
			}
		}

		private SlideStyle SelectedStyle
		{
			// comboStyle's index serves as the style index, so its items must stay in the styles'
			// order; no selection reads style 0.
			get { return this.SlideTemplate.styles[Math.Max(0, this.comboStyle.SelectedIndex)]; }
		}

		private void comboTemplates_SelectedIndexChanged(object sender, EventArgs e)
		{
			SlideTemplate template = this.SlideTemplate;
			this.suppressChange = true;
			// The program's templates are not changed, only copied.
			this.btnDelete.Enabled = this.groupBackground.Enabled = this.comboCaption.Enabled = !template.IsDefault;
			// For the program's templates only the style choice stays enabled, so their text can
			// be looked at but not changed.
			foreach (Control control in this.groupText.Controls)
				control.Enabled = !template.IsDefault || control == this.comboStyle;
			this.btnBackColor.BackColor = template.backgroundColor;
			this.textPicture.Text = template.backgroundPath;
			this.comboPosition.SelectedIndex = (int)template.backgroundPosition;
			// NumericUpDown throws for a value outside Minimum..Maximum, so origins must fit in a
			// short.
			this.upDownLeft.Value = template.backgroundOrigin.X;
			this.upDownTop.Value = template.backgroundOrigin.Y;
			this.comboCaption.SelectedIndex = (int)template.showCaption;
			// Cleared before the style is chosen, as comboStyle_SelectedIndexChanged sets and
			// clears the flag itself.
			this.suppressChange = false;
			// Going through -1 raises the change even when Body was selected already, so the new
			// template's styles are shown.
			this.comboStyle.SelectedIndex = -1;
			this.comboStyle.SelectedIndex = (int)SlideStyleName.Body;
		}

		private void comboStyle_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The reset to -1 lands here; there is no style to show.
			if (this.comboStyle.SelectedIndex < 0)
				return;
			SlideStyle style = this.SelectedStyle;
			this.suppressChange = true;
			this.comboFont.Text = style.FontFamily;
			this.comboSize.Text = style.FontSize.ToString();
			this.checkBold.Checked = (style.FontStyle & FontStyle.Bold) != 0;
			this.checkItalic.Checked = (style.FontStyle & FontStyle.Italic) != 0;
			this.btnTextColor.BackColor = style.Color;
			this.comboAlign.SelectedItem = style.Align;
			this.comboCase.SelectedIndex = (int)style.LetterCase;
			this.suppressChange = false;
			this.panelPreview.Invalidate();
		}

		/// <summary>
		/// Writes what the controls show into the template (one of the user's) and its style.
		/// </summary>
		private void control_Changed(object sender, EventArgs e)
		{
			SlideTemplate template = this.SlideTemplate;
			// Choosing a template or a style only shows it; writing back then would copy the old
			// one's values into the new.
			if (this.suppressChange || template == null || template.IsDefault || sender == this.comboTemplates || sender == this.comboStyle)
				return;
			template.backgroundColor = this.btnBackColor.BackColor;
			template.backgroundPath = this.textPicture.Text;
			// Math.Max turns -1 (nothing selected) into the first value rather than an enum value
			// out of range.
			template.backgroundPosition = (SlidesBgPosition)Math.Max(0, this.comboPosition.SelectedIndex);
			template.backgroundOrigin = new Point((int)this.upDownLeft.Value, (int)this.upDownTop.Value);
			template.showCaption = (SlidesShowCaption)Math.Max(0, this.comboCaption.SelectedIndex);
			// The origin fields count only for SlidesBgPosition.Custom.
			this.upDownLeft.Enabled = this.upDownTop.Enabled = template.backgroundPosition == SlidesBgPosition.Custom;
			SlideStyle style = this.SelectedStyle;
			// An empty font name keeps the style's font, and a size that does not parse or is not
			// above zero ("" or "-2") keeps its size.
			if (this.comboFont.Text.Length > 0)
				style.FontFamily = this.comboFont.Text;
			float size;
			if (float.TryParse(this.comboSize.Text, out size) && size > 0)
				style.FontSize = size;
			// Only bold and italic are kept; any other FontStyle flag of the style is dropped.
			style.FontStyle = (this.checkBold.Checked ? FontStyle.Bold : FontStyle.Regular) | (this.checkItalic.Checked ? FontStyle.Italic : FontStyle.Regular);
			style.Color = this.btnTextColor.BackColor;
			if (this.comboAlign.SelectedItem != null)
				style.Align = (ContentAlignment)this.comboAlign.SelectedItem;
			style.LetterCase = (LetterCase)Math.Max(0, this.comboCase.SelectedIndex);
			template.styles[Math.Max(0, this.comboStyle.SelectedIndex)] = style;
			this.panelPreview.Invalidate();
		}

		private void btnBackColor_Click(object sender, EventArgs e)
		{
			this.colorDialog.Color = this.btnBackColor.BackColor;
			// Cancel leaves the colour, but the values are still written back; control_Changed
			// skips the program's templates.
			if (this.colorDialog.ShowDialog() == DialogResult.OK)
				this.btnBackColor.BackColor = this.colorDialog.Color;
			this.control_Changed(sender, e);
		}

		private void btnTextColor_Click(object sender, EventArgs e)
		{
			this.colorDialog.Color = this.btnTextColor.BackColor;
			if (this.colorDialog.ShowDialog() == DialogResult.OK)
				this.btnTextColor.BackColor = this.colorDialog.Color;
			this.control_Changed(sender, e);
		}

		private void btnPicture_Click(object sender, EventArgs e)
		{
			if (this.openPictureDialog.ShowDialog() == DialogResult.OK)
				this.textPicture.Text = this.openPictureDialog.FileName;
			this.control_Changed(sender, e);
		}

		private void btnNoPicture_Click(object sender, EventArgs e)
		{
			// An empty path means no picture; the preview draws one only when the file exists.
			this.textPicture.Text = "";
			this.control_Changed(sender, e);
		}

		/// <summary>
		/// A new template of the user's, named by the user, that starts as a copy of the one chosen.
		/// </summary>
		private void btnNew_Click(object sender, EventArgs e)
		{
			using (NameMeDialog dialog = new NameMeDialog("slide template"))
			{
				if (dialog.ShowDialog() != DialogResult.OK)
					return;
				// Any template can be copied, the program's too; the styles are cloned so editing
				// the copy leaves the original's as they were.
				SlideTemplate original = this.SlideTemplate;
				SlideTemplate template = new SlideTemplate();
				template.name = dialog.Value;
				template.backgroundColor = original.backgroundColor;
				template.backgroundPath = original.backgroundPath;
				template.backgroundPosition = original.backgroundPosition;
				template.backgroundOrigin = original.backgroundOrigin;
				template.showCaption = original.showCaption;
				template.HorizontalMargin = original.HorizontalMargin;
				template.VerticalMargin = original.VerticalMargin;
				for (int i = 0; i < SlideStyleCollection.Count; i++)
					template.styles[i] = original.styles[i].Clone();
				// Added to both the store and the list; Save or Revert on close decides whether it
				// stays.
				this.slideTemplates.Add(template);
				this.comboTemplates.Items.Add(template);
				this.comboTemplates.SelectedItem = template;
			}
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			SlideTemplate template = this.SlideTemplate;
			if (MessageBox.Show("Are you sure you want to permanently delete the slide template \"" + template.name + "\"?",
				"Delete Slide Template", MessageBoxButtons.YesNo) != DialogResult.Yes)
				return;
			this.comboTemplates.Items.Remove(template);
			this.comboTemplates.SelectedIndex = 0;
			template.Delete();
		}

		/// <summary>
		/// OK keeps the changes to the user's templates, any other close takes them back.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			// Runs whatever closes the dialog, saving or reverting the store before the base
			// handler.
			if (this.DialogResult == DialogResult.OK)
				this.slideTemplates.Save();
			else
			{
				this.slideTemplates.Revert();
				// A template made here and taken back is chosen no more.
				if (Array.IndexOf(this.slideTemplates.ToArray(true), this.SlideTemplate) < 0)
					this.comboTemplates.SelectedIndex = 0;
			}
			base.OnClosing(e);
		}

		/// <summary>
		/// A slide of the template in small: its background, a caption, some body text and a
		/// copyright line, each in its style.
		/// </summary>
		private void panelPreview_Paint(object sender, PaintEventArgs e)
		{
			SlideTemplate template = this.SlideTemplate;
			if (template == null)
				return;
			Rectangle bounds = this.panelPreview.ClientRectangle;
			// Sizes, margins and origins are in slide units and are multiplied by scale for the
			// panel.
			float scale = bounds.Width / Slide.InternalWidth;
			using (Brush brush = new SolidBrush(template.backgroundColor))
				e.Graphics.FillRectangle(brush, bounds);
			// File.Exists is false for an empty path too, so the colour alone is drawn.
			if (System.IO.File.Exists(template.backgroundPath))
			{
				using (Image image = Image.FromFile(template.backgroundPath))
				{
					// The picture's own size scaled like the slide; Stretched ignores it.
					Size size = new Size((int)(image.Width * scale), (int)(image.Height * scale));
					switch (template.backgroundPosition)
					{
						case SlidesBgPosition.Stretched: e.Graphics.DrawImage(image, bounds); break;
						case SlidesBgPosition.Centered: e.Graphics.DrawImage(image, new Rectangle((bounds.Width - size.Width) / 2, (bounds.Height - size.Height) / 2, size.Width, size.Height)); break;
						case SlidesBgPosition.Tiled:
							// Math.Max(1, ...) keeps the loops moving when a tiny picture scales
							// to 0 pixels.
							for (int x = 0; x < bounds.Width; x += Math.Max(1, size.Width))
								for (int y = 0; y < bounds.Height; y += Math.Max(1, size.Height))
									e.Graphics.DrawImage(image, new Rectangle(x, y, size.Width, size.Height));
							break;
						default: e.Graphics.DrawImage(image, new Rectangle((int)(template.backgroundOrigin.X * scale), (int)(template.backgroundOrigin.Y * scale), size.Width, size.Height)); break;
					}
				}
			}
			// Margins are scaled and taken off both sides: a 10-unit margin at scale 0.5 trims 5
			// pixels left and 5 right.
			Rectangle text = Rectangle.Inflate(bounds, -(int)(template.HorizontalMargin * scale), -(int)(template.VerticalMargin * scale));
			this.DrawSample(e.Graphics, template.styles[SlideStyleName.Caption], "Caption", text, scale);
			// Body text takes the middle half: it starts a quarter down and is half the height.
			this.DrawSample(e.Graphics, template.styles[SlideStyleName.Body], "The text of the slide, as it is written in the service.", new Rectangle(text.Left, text.Top + text.Height / 4, text.Width, text.Height / 2), scale);
			this.DrawSample(e.Graphics, template.styles[SlideStyleName.Copyright], "Copyright", text, scale);
		}

		private void DrawSample(Graphics graphics, SlideStyle style, string text, Rectangle bounds, float scale)
		{
			// The case changes only the sample drawn; As written leaves it.
			if (style.LetterCase == LetterCase.Upper)
				text = text.ToUpper();
			else if (style.LetterCase == LetterCase.Lower)
				text = text.ToLower();
			StringFormat format = new StringFormat();
			Globals.StringFormatFromAlignment(ref format, style.Align);
			// Font rejects a size of zero, so a small scale is held to at least 1 point.
			using (Font font = new Font(style.FontFamily, Math.Max(1f, style.FontSize * scale), style.FontStyle))
			using (Brush brush = new SolidBrush(style.Color))
				graphics.DrawString(text, font, brush, bounds, format);
			format.Dispose();
		}
	}
}
