// Owner: ui-content
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// The criteria of a collect search: words of the text or title, and the topic.
	/// </summary>
	public class CollectSearchControls : UserControl
	{
		/// <summary>
		/// TopicFilter reads index 0 as no topic, so this item must stay first; Init puts it back
		/// there.
		/// </summary>
		private const string AnyTopic = "(Any topic)";

		private Label labelText;
		private TextBox textText;
		private ComboBox comboTextType;
		private Label labelTopic;
		private ComboBox comboTopic;
		private Button btnSearch;

		public CollectSearchControls()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelText = new Label();
			this.textText = new TextBox();
			this.comboTextType = new ComboBox();
			this.labelTopic = new Label();
			this.comboTopic = new ComboBox();
			this.btnSearch = new Button();
			this.SuspendLayout();
			this.labelText.Dock = DockStyle.Top;
			this.labelText.Size = new Size(200, 16);
			this.labelText.Text = "Words:";
			this.textText.Dock = DockStyle.Top;
			this.textText.Name = "textText";
			this.textText.TabIndex = 0;
			this.textText.KeyDown += new KeyEventHandler(this.field_KeyDown);
			this.comboTextType.Dock = DockStyle.Top;
			this.comboTextType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboTextType.Items.AddRange(new object[] {
				"Any of the words in the text", "The exact phrase in the text",
				"Any of the words in the title", "The exact phrase in the title" });
			this.comboTextType.Name = "comboTextType";
			this.comboTextType.SelectedIndex = 0;
			this.comboTextType.TabIndex = 1;
			this.labelTopic.Dock = DockStyle.Top;
			this.labelTopic.Size = new Size(200, 20);
			this.labelTopic.Text = "Topic:";
			this.labelTopic.TextAlign = ContentAlignment.BottomLeft;
			this.comboTopic.Dock = DockStyle.Top;
			this.comboTopic.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboTopic.Items.Add(AnyTopic);
			this.comboTopic.Name = "comboTopic";
			this.comboTopic.SelectedIndex = 0;
			this.comboTopic.TabIndex = 2;
			this.comboTopic.KeyDown += new KeyEventHandler(this.field_KeyDown);
			this.btnSearch.Location = new Point(125, 106);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new Size(75, 23);
			this.btnSearch.TabIndex = 3;
			this.btnSearch.Text = "Search";
			this.btnSearch.UseVisualStyleBackColor = true;
			this.btnSearch.Click += new EventHandler(this.btnSearch_Click);
			// Docked controls stack from the last added, so they are added bottom first.
			this.Controls.Add(this.btnSearch);
			this.Controls.Add(this.comboTopic);
			this.Controls.Add(this.labelTopic);
			this.Controls.Add(this.comboTextType);
			this.Controls.Add(this.textText);
			this.Controls.Add(this.labelText);
			this.Name = "CollectSearchControls";
			this.Size = new Size(200, 136);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The user asks to search.
		/// </summary>
		public event EventHandler DoSearch;

		/// <summary>
		/// Offers the hymnals' collect topics.
		/// </summary>
		public void Init(HymnalCollection hymnals)
		{
			this.comboTopic.Items.Clear();
			this.comboTopic.Items.Add(AnyTopic);
			this.comboTopic.Items.AddRange(hymnals.GetUniqueCollectTopics());
			this.comboTopic.SelectedIndex = 0;
		}

		public string TextFilter
		{
			get { return this.textText.Text.Trim(); }
		}

		public CollectTextSearchType TextSearchType
		{
			get
			{
				// The cases follow the order of comboTextType's items; any other index, -1 too,
				// means any words in the text.
				switch (this.comboTextType.SelectedIndex) {
					case 1: return CollectTextSearchType.ContentExactMatch;
					case 2: return CollectTextSearchType.TitleAnyWords;
					case 3: return CollectTextSearchType.TitleExactMatch;
					default: return CollectTextSearchType.ContentAnyWords;
				}
			}
		}

		/// <summary>
		/// The topic chosen, "" for any.
		/// </summary>
		public string TopicFilter
		{
			// Index 0 is AnyTopic, so its caption never becomes a filter.
			get { return this.comboTopic.SelectedIndex > 0 ? this.comboTopic.Text : ""; }
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			// Keeps the button at the right edge, 6 pixels under the topic box, whatever the
			// control's width.
			this.btnSearch.Location = new Point(this.DisplayRectangle.Right - this.btnSearch.Width, this.comboTopic.Bottom + 6);
		}

		private void field_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter in either field searches as the button does.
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
	}
}
