// Owner: ui-content
using System;
using System.Drawing;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// The criteria of a search of a lectionary's propers (day, season, scripture, words) and
	/// which of them are hard requirements: as in HymnSearchControls, entering a criterion ticks
	/// its check box, and only ticked criteria exclude propers that miss them.
	/// </summary>
	public class HolidaySearchControls : UserControl
	{
		private const int LabelWidth = 86;

		private Label labelLectionary;
		private ComboBox comboLectionary;
		private CheckBox checkDay, checkSeason, checkScripture, checkText;
		private ComboBox comboDay, comboSeason;
		private TextBox textScripture, textText;
		private Button btnSearch;
		private Control[][] rows;

		public HolidaySearchControls()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelLectionary = new Label();
			this.comboLectionary = new ComboBox();
			this.btnSearch = new Button();
			this.SuspendLayout();
			this.labelLectionary.Text = "Lectionary:";
			this.comboLectionary.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboLectionary.Name = "comboLectionary";
			this.comboLectionary.SelectedIndexChanged += new EventHandler(this.comboLectionary_SelectedIndexChanged);
			this.checkDay = NewCheck("Day:", RestrictHolidaySearch.Day);
			this.comboDay = new ComboBox();
			this.comboSeason = new ComboBox();
			this.comboSeason.Items.Add("(Any season)");
			this.comboSeason.Items.AddRange(Season.GetSeasons(false));
			this.checkSeason = NewCheck("Season:", RestrictHolidaySearch.Season);
			this.checkScripture = NewCheck("Scripture:", RestrictHolidaySearch.Scripture);
			this.textScripture = new TextBox();
			this.checkText = NewCheck("Words:", RestrictHolidaySearch.Text);
			this.textText = new TextBox();
			this.rows = new Control[][] {
				new Control[] { this.labelLectionary, this.comboLectionary }, new Control[] { this.checkDay, this.comboDay },
				new Control[] { this.checkSeason, this.comboSeason }, new Control[] { this.checkScripture, this.textScripture },
				new Control[] { this.checkText, this.textText } };
			for (int i = 1; i < this.rows.Length; i++) {
				Control field = this.rows[i][1];
				field.Name = (field is ComboBox ? "combo" : "text") + this.rows[i][0].Tag;
				field.Tag = this.rows[i][0];
				field.TextChanged += new EventHandler(this.field_TextChanged);
				field.KeyDown += new KeyEventHandler(this.field_KeyDown);
				if (field is ComboBox) {
					((ComboBox)field).DropDownStyle = ComboBoxStyle.DropDownList;
					((ComboBox)field).SelectedIndexChanged += new EventHandler(this.field_TextChanged);
				}
			}
			this.comboSeason.SelectedIndex = 0;
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new Size(75, 23);
			this.btnSearch.Text = "Search";
			this.btnSearch.UseVisualStyleBackColor = true;
			this.btnSearch.Click += new EventHandler(this.btnSearch_Click);
			foreach (Control[] row in this.rows)
				this.Controls.AddRange(row);
			this.Controls.Add(this.btnSearch);
			this.Name = "HolidaySearchControls";
			this.Size = new Size(248, 160);
			this.ResumeLayout(false);
		}

		private static CheckBox NewCheck(string text, RestrictHolidaySearch restriction)
		{
			CheckBox check = new CheckBox();
			check.Name = "check" + restriction;
			check.Tag = restriction;
			check.Text = text;
			return check;
		}

		/// <summary>
		/// The user asks to search.
		/// </summary>
		public event EventHandler DoSearch;

		/// <summary>
		/// Offers the lectionaries and the days of the one chosen.
		/// </summary>
		public void Init(LectionaryCollection lectionaries)
		{
			this.comboLectionary.Items.Clear();
			foreach (Lectionary lectionary in lectionaries)
				this.comboLectionary.Items.Add(lectionary);
			if (this.comboLectionary.Items.Count > 0)
				this.comboLectionary.SelectedIndex = 0;
		}

		/// <summary>
		/// The criteria ticked as hard requirements.
		/// </summary>
		public RestrictHolidaySearch Restrictions
		{
			get
			{
				RestrictHolidaySearch restrictions = 0;
				for (int i = 1; i < this.rows.Length; i++)
					if (((CheckBox)this.rows[i][0]).Checked)
						restrictions |= (RestrictHolidaySearch)this.rows[i][0].Tag;
				return restrictions;
			}
			set
			{
				for (int i = 1; i < this.rows.Length; i++)
					((CheckBox)this.rows[i][0]).Checked = (value & (RestrictHolidaySearch)this.rows[i][0].Tag) != 0;
			}
		}

		public Lectionary Lectionary
		{
			get { return this.comboLectionary.SelectedItem as Lectionary; }
		}

		/// <summary>
		/// The day chosen (none when no day is).
		/// </summary>
		public Holiday[] Holidays
		{
			get
			{
				Holiday holiday = this.comboDay.SelectedItem as Holiday;
				return holiday == null ? new Holiday[0] : new Holiday[] { holiday };
			}
		}

		/// <summary>
		/// The references, separated by ';' in the field.
		/// </summary>
		public string[] ScriptureFilter
		{
			get
			{
				System.Collections.Generic.List<string> references = new System.Collections.Generic.List<string>();
				foreach (string reference in this.textScripture.Text.Split(';'))
					if (reference.Trim().Length > 0)
						references.Add(reference.Trim());
				return references.ToArray();
			}
			set
			{
				// Filled by the program, the field leaves its check box as the restrictions say.
				bool isChecked = this.checkScripture.Checked;
				this.textScripture.Text = String.Join("; ", value ?? new string[0]);
				this.checkScripture.Checked = isChecked;
			}
		}

		public string TextFilter
		{
			get { return this.textText.Text.Trim(); }
		}

		/// <summary>
		/// The season chosen (none for any).
		/// </summary>
		public Season[] Seasons
		{
			get
			{
				Season season = this.comboSeason.SelectedItem as Season;
				return season == null ? new Season[0] : new Season[] { season };
			}
		}

		private void comboLectionary_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.comboDay.Items.Clear();
			this.comboDay.Items.Add("(Any day)");
			Lectionary lectionary = this.Lectionary;
			if (lectionary != null)
				this.comboDay.Items.AddRange(lectionary.Holidays.ToArray(false));
			this.comboDay.SelectedIndex = 0;
		}

		/// <summary>
		/// Entering a criterion makes it a requirement; emptying it drops it.
		/// </summary>
		private void field_TextChanged(object sender, EventArgs e)
		{
			Control field = (Control)sender;
			((CheckBox)field.Tag).Checked = field is ComboBox ? ((ComboBox)field).SelectedIndex > 0 : field.Text.Trim().Length > 0;
		}

		private void field_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter) {
				e.Handled = true;
				this.btnSearch_Click(sender, e);
			}
		}

		private void btnSearch_Click(object sender, EventArgs e)
		{
			if (this.DoSearch != null)
				this.DoSearch(this, EventArgs.Empty);
		}

		/// <summary>
		/// One row a criterion, its label a fixed width before its field, the button under them.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			Rectangle area = this.DisplayRectangle;
			int y = area.Top;
			foreach (Control[] row in this.rows) {
				row[0].SetBounds(area.Left, y, LabelWidth, 21);
				row[1].SetBounds(area.Left + LabelWidth, y, area.Width - LabelWidth, 21);
				y += 25;
			}
			this.btnSearch.Location = new Point(area.Right - this.btnSearch.Width, y + 2);
		}
	}
}
