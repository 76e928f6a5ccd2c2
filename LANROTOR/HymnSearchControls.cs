// Owner: ui-content
using System;
using System.Drawing;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// The criteria of a hymn search (words of the text or title, number, scripture, topics,
	/// meter, tune, author, who made it, public domain) and which of them are hard requirements:
	/// each criterion has a check box, ticked when something is entered, and only the ticked ones
	/// exclude hymns that miss them (the others mark the hymns that match).
	/// </summary>
	public class HymnSearchControls : UserControl
	{
		private const int LabelWidth = 92;
		private const int ColumnWidth = 240;

		private static readonly string[] textSearchTypes = new string[] {
			"Any of the words in the text", "The exact phrase in the text",
			"Any of the words in the title", "The exact phrase in the title" };

		private Orientation orientation = Orientation.Vertical;
		private CustomGroupBox groupSearch;
		private CheckBox checkText, checkNumber, checkScripture, checkTopics, checkMeter, checkTune, checkAuthor, checkCreatedBy, checkCopyright;
		private TextBox textText, textNumber, textScripture, textAuthor;
		private ComboBox comboTextType, comboTopics, comboMeter, comboTune, comboCreatedBy;
		private Button btnSearch;
		private LinkLabel linkSearchReadings;
		// The rows laid out: a check box (null under the text, for its search type) and its field.
		private Control[][] rows;

		public HymnSearchControls()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.groupSearch = new CustomGroupBox();
			this.SuspendLayout();
			this.checkText = this.NewCheck("Words:", RestrictHymnSearch.Text);
			this.textText = this.NewText(this.checkText);
			this.comboTextType = new ComboBox();
			this.comboTextType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboTextType.Items.AddRange(textSearchTypes);
			this.comboTextType.SelectedIndex = 0;
			this.checkNumber = this.NewCheck("Number:", RestrictHymnSearch.Number);
			this.textNumber = this.NewText(this.checkNumber);
			this.checkScripture = this.NewCheck("Scripture:", RestrictHymnSearch.Scripture);
			this.textScripture = this.NewText(this.checkScripture);
			this.checkTopics = this.NewCheck("Topic:", RestrictHymnSearch.Topics);
			this.comboTopics = this.NewCombo(this.checkTopics, ComboBoxStyle.DropDown);
			this.checkMeter = this.NewCheck("Meter:", RestrictHymnSearch.Meter);
			this.comboMeter = this.NewCombo(this.checkMeter, ComboBoxStyle.DropDown);
			this.checkTune = this.NewCheck("Tune:", RestrictHymnSearch.Tune);
			this.comboTune = this.NewCombo(this.checkTune, ComboBoxStyle.DropDownList);
			this.comboTune.Items.Add("(Any tune)");
			this.comboTune.SelectedIndex = 0;
			this.checkAuthor = this.NewCheck("Author:", RestrictHymnSearch.Author);
			this.textAuthor = this.NewText(this.checkAuthor);
			this.checkCreatedBy = this.NewCheck("Created by:", RestrictHymnSearch.CreatedBy);
			this.comboCreatedBy = this.NewCombo(this.checkCreatedBy, ComboBoxStyle.DropDown);
			this.checkCopyright = this.NewCheck("Public domain only", RestrictHymnSearch.Copyright);
			this.btnSearch = new Button();
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new Size(75, 23);
			this.btnSearch.Text = "Search";
			this.btnSearch.UseVisualStyleBackColor = true;
			this.btnSearch.Click += new EventHandler(this.btnSearch_Click);
			this.linkSearchReadings = new LinkLabel();
			this.linkSearchReadings.Name = "linkSearchReadings";
			this.linkSearchReadings.Text = "Find hymns for the readings of this service.";
			this.linkSearchReadings.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkSearchReadings_LinkClicked);
			this.rows = new Control[][] {
				new Control[] { this.checkText, this.textText }, new Control[] { null, this.comboTextType },
				new Control[] { this.checkNumber, this.textNumber }, new Control[] { this.checkScripture, this.textScripture },
				new Control[] { this.checkTopics, this.comboTopics }, new Control[] { this.checkMeter, this.comboMeter },
				new Control[] { this.checkTune, this.comboTune }, new Control[] { this.checkAuthor, this.textAuthor },
				new Control[] { this.checkCreatedBy, this.comboCreatedBy }, new Control[] { this.checkCopyright, null } };
			foreach (Control[] row in this.rows)
				foreach (Control control in row)
					if (control != null)
						this.groupSearch.Controls.Add(control);
			this.groupSearch.Controls.Add(this.btnSearch);
			this.groupSearch.Controls.Add(this.linkSearchReadings);
			this.groupSearch.Dock = DockStyle.Fill;
			this.groupSearch.Name = "groupSearch";
			this.groupSearch.Layout += new LayoutEventHandler(this.groupSearch_Layout);
			this.Controls.Add(this.groupSearch);
			this.Name = "HymnSearchControls";
			this.Size = new Size(248, 284);
			this.ResumeLayout(false);
		}

		private CheckBox NewCheck(string text, RestrictHymnSearch restriction)
		{
			CheckBox check = new CheckBox();
			check.Name = "check" + restriction;
			check.Tag = restriction;
			check.Text = text;
			return check;
		}

		private TextBox NewText(CheckBox check)
		{
			TextBox text = new TextBox();
			text.Name = "text" + check.Tag;
			text.Tag = check;
			text.TextChanged += new EventHandler(this.field_TextChanged);
			text.KeyDown += new KeyEventHandler(this.field_KeyDown);
			return text;
		}

		private ComboBox NewCombo(CheckBox check, ComboBoxStyle style)
		{
			ComboBox combo = new ComboBox();
			combo.Name = "combo" + check.Tag;
			combo.Tag = check;
			combo.DropDownStyle = style;
			combo.TextChanged += new EventHandler(this.field_TextChanged);
			combo.SelectedIndexChanged += new EventHandler(this.field_TextChanged);
			combo.KeyDown += new KeyEventHandler(this.field_KeyDown);
			return combo;
		}

		/// <summary>
		/// The user asks to search.
		/// </summary>
		public event EventHandler DoSearch;

		/// <summary>
		/// The user asks for the hymns of the readings of the service (the link shown when
		/// ShowSearchReadingsLink is set).
		/// </summary>
		public event EventHandler SearchReadings;

		/// <summary>
		/// Offers the hymnals' topics, meters, tunes and the names of who made hymns.
		/// </summary>
		public void Init(HymnalCollection hymnals)
		{
			this.comboTopics.Items.Clear();
			this.comboTopics.Items.AddRange(hymnals.GetUniqueHymnTopics());
			this.comboMeter.Items.Clear();
			this.comboMeter.Items.AddRange(hymnals.GetUniqueMeters());
			this.comboCreatedBy.Items.Clear();
			this.comboCreatedBy.Items.AddRange(hymnals.GetUniqueHymnCreatedBy());
			this.comboTune.Items.Clear();
			this.comboTune.Items.Add("(Any tune)");
			this.comboTune.Items.AddRange(hymnals.GetUniqueTunes());
			this.comboTune.SelectedIndex = 0;
		}

		/// <summary>
		/// The criteria ticked as hard requirements.
		/// </summary>
		public RestrictHymnSearch Restrictions
		{
			get
			{
				RestrictHymnSearch restrictions = 0;
				foreach (Control[] row in this.rows)
					if (row[0] != null && ((CheckBox)row[0]).Checked)
						restrictions |= (RestrictHymnSearch)row[0].Tag;
				return restrictions;
			}
			set
			{
				foreach (Control[] row in this.rows)
					if (row[0] != null)
						((CheckBox)row[0]).Checked = (value & (RestrictHymnSearch)row[0].Tag) != 0;
			}
		}

		public HymnTextSearchType TextSearchType
		{
			get
			{
				switch (this.comboTextType.SelectedIndex) {
					case 1: return HymnTextSearchType.ContentExactMatch;
					case 2: return HymnTextSearchType.TitleAnyWords;
					case 3: return HymnTextSearchType.TitleExactMatch;
					default: return HymnTextSearchType.ContentAnyWords;
				}
			}
		}

		public string TextFilter
		{
			get { return this.textText.Text.Trim(); }
		}

		/// <summary>
		/// Numbers and ranges, as "15, 20-25".
		/// </summary>
		public string NumberFilter
		{
			get { return this.textNumber.Text.Trim(); }
		}

		/// <summary>
		/// The references, separated by ';' in the field.
		/// </summary>
		public string[] ScriptureFilter
		{
			get { return Split(this.textScripture.Text); }
			set { this.SetField(this.textScripture, String.Join("; ", value ?? new string[0])); }
		}

		/// <summary>
		/// The topics, separated by ';' in the field.
		/// </summary>
		public string[] TopicsFilter
		{
			get { return Split(this.comboTopics.Text); }
			set { this.SetField(this.comboTopics, String.Join("; ", value ?? new string[0])); }
		}

		public string MeterFilter
		{
			get { return this.comboMeter.Text.Trim(); }
			set { this.SetField(this.comboMeter, value ?? ""); }
		}

		/// <summary>
		/// The tune chosen, Tune.Empty for any.
		/// </summary>
		public Tune TuneFilter
		{
			get
			{
				TuneEx tuneEx = this.comboTune.SelectedItem as TuneEx;
				return tuneEx == null ? Tune.Empty : tuneEx.Tune;
			}
		}

		public string AuthorFilter
		{
			get { return this.textAuthor.Text.Trim(); }
		}

		public string CreatedByFilter
		{
			get { return this.comboCreatedBy.Text.Trim(); }
		}

		/// <summary>
		/// The caption of the controls' group.
		/// </summary>
		public string GroupText
		{
			get { return this.groupSearch.Text; }
			set { this.groupSearch.Text = value; }
		}

		/// <summary>
		/// Whether the criteria are laid out down (one column) or across (as many columns as the
		/// width holds).
		/// </summary>
		public Orientation Orientation
		{
			get { return this.orientation; }
			set
			{
				this.orientation = value;
				this.groupSearch.PerformLayout();
			}
		}

		/// <summary>
		/// Whether the link that searches the hymns for the readings is shown.
		/// </summary>
		public bool ShowSearchReadingsLink
		{
			get { return this.linkSearchReadings.Visible; }
			set
			{
				this.linkSearchReadings.Visible = value;
				this.groupSearch.PerformLayout();
			}
		}

		private static string[] Split(string text)
		{
			string[] parts = text.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
			foreach (string part in parts)
				if (part.Trim().Length > 0)
					result.Add(part.Trim());
			return result.ToArray();
		}

		/// <summary>
		/// Fills a field from the program; its check box is left as the restrictions say.
		/// </summary>
		private void SetField(Control field, string text)
		{
			CheckBox check = (CheckBox)field.Tag;
			bool isChecked = check.Checked;
			field.Text = text;
			check.Checked = isChecked;
		}

		/// <summary>
		/// Entering a criterion makes it a requirement; emptying it drops it.
		/// </summary>
		private void field_TextChanged(object sender, EventArgs e)
		{
			Control field = (Control)sender;
			bool hasValue = field == this.comboTune ? this.comboTune.SelectedIndex > 0 : field.Text.Trim().Length > 0;
			((CheckBox)field.Tag).Checked = hasValue;
		}

		private void field_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter) {
				e.Handled = true;
				this.OnDoSearch(EventArgs.Empty);
			}
		}

		private void btnSearch_Click(object sender, EventArgs e)
		{
			this.OnDoSearch(EventArgs.Empty);
		}

		private void linkSearchReadings_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (this.SearchReadings != null)
				this.SearchReadings(this, EventArgs.Empty);
		}

		protected virtual void OnDoSearch(EventArgs e)
		{
			if (this.DoSearch != null)
				this.DoSearch(this, e);
		}

		/// <summary>
		/// Places the rows a label's width apart from their fields, down one column or across as
		/// many as fit, then the button and the link under them.
		/// </summary>
		private void groupSearch_Layout(object sender, LayoutEventArgs e)
		{
			Rectangle area = this.groupSearch.DisplayRectangle;
			int columns = this.orientation == Orientation.Vertical ? 1 : Math.Max(1, area.Width / ColumnWidth);
			int width = area.Width / columns;
			int perColumn = (this.rows.Length + columns - 1) / columns;
			int bottom = area.Top;
			for (int i = 0; i < this.rows.Length; i++) {
				int x = area.Left + (i / perColumn) * width;
				int y = area.Top + (i % perColumn) * 24;
				Control check = this.rows[i][0], field = this.rows[i][1];
				if (check != null)
					check.SetBounds(x, y, field == null ? width : LabelWidth, 21);
				if (field != null)
					field.SetBounds(x + LabelWidth, y, width - LabelWidth - 4, 21);
				bottom = Math.Max(bottom, y + 24);
			}
			this.btnSearch.Location = new Point(area.Right - this.btnSearch.Width - 4, bottom + 2);
			this.linkSearchReadings.SetBounds(area.Left, bottom + 30, area.Width, 18);
		}
	}
}
