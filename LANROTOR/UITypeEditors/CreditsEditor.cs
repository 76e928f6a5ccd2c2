// Owner: ui-content
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR.UITypeEditors
{
	/// <summary>
	/// What AuthorsEditor and CopyrightsEditor share: the list of the credits edited (copies of
	/// those given), Add and Remove at its right, and under it the selected credit's kind, its own
	/// fields (the subclass's) and the stanzas it covers. Every edit is written to the credit.
	/// </summary>
	public abstract class CreditsEditor : UserControl
	{
		protected Label labelCredits;
		protected ListBox listCredits;
		protected Panel panelCredit;
		protected ComboBox comboType;
		protected CheckedListBox listStanzas;
		protected Button btnAdd;
		protected Button btnRemove;
		// Set while a credit is shown, so the fields' change events are not taken for edits.
		protected bool suppressNotification;
		private StanzaCollection stanzas;
		private bool requireOne;

		protected CreditsEditor(string caption)
		{
			this.labelCredits = new Label();
			this.listCredits = new ListBox();
			this.panelCredit = new Panel();
			this.comboType = new ComboBox();
			this.listStanzas = new CheckedListBox();
			this.btnAdd = new Button();
			this.btnRemove = new Button();
			this.SuspendLayout();
			this.labelCredits.AutoSize = true;
			this.labelCredits.Location = new Point(0, 0);
			this.labelCredits.Text = caption;
			this.listCredits.Dock = DockStyle.Fill;
			this.listCredits.IntegralHeight = false;
			this.listCredits.Name = "listCredits";
			this.listCredits.SelectedIndexChanged += new EventHandler(this.listCredits_SelectedIndexChanged);
			this.comboType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboType.Location = new Point(0, 8);
			this.comboType.Name = "comboType";
			this.comboType.Size = new Size(90, 21);
			this.comboType.SelectedIndexChanged += new EventHandler(this.comboType_SelectedIndexChanged);
			this.listStanzas.CheckOnClick = true;
			this.listStanzas.Dock = DockStyle.Right;
			this.listStanzas.IntegralHeight = false;
			this.listStanzas.Name = "listStanzas";
			this.listStanzas.Width = 90;
			this.listStanzas.ItemCheck += new ItemCheckEventHandler(this.listStanzas_ItemCheck);
			this.panelCredit.Controls.Add(this.comboType);
			this.panelCredit.Controls.Add(this.listStanzas);
			this.panelCredit.Dock = DockStyle.Bottom;
			this.panelCredit.Enabled = false;
			this.panelCredit.Height = 90;
			this.panelCredit.Padding = new Padding(0, 8, 0, 0);
			this.btnAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new Size(72, 23);
			this.btnAdd.Text = "Add";
			this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
			this.btnRemove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnRemove.Enabled = false;
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new Size(72, 23);
			this.btnRemove.Text = "Remove";
			this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
			this.Controls.Add(this.listCredits);
			this.Controls.Add(this.panelCredit);
			this.Controls.Add(this.labelCredits);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.btnRemove);
			this.Size = new Size(494, 228);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Whether the credits as edited can be kept has (or may have) changed.
		/// </summary>
		public event EventHandler ValidityChanged;

		protected virtual void OnValidityChanged(EventArgs e)
		{
			if (this.ValidityChanged != null)
				this.ValidityChanged(this, e);
		}

		/// <summary>
		/// Whether every credit is complete (with its stanzas when there are stanzas to name),
		/// and there is one when one is required.
		/// </summary>
		public bool IsValid
		{
			get
			{
				if (this.requireOne && this.listCredits.Items.Count == 0)
					return false;
				bool validateStanzas = this.stanzas != null && this.stanzas.Count > 0;
				foreach (CreditBase credit in this.listCredits.Items)
					if (!this.IsCreditValid(credit, validateStanzas))
						return false;
				return true;
			}
		}

		/// <summary>
		/// Lists copies of the credits; they may name the stanzas and be of the types.
		/// </summary>
		protected void InitCredits(IEnumerable credits, StanzaCollection stanzas, CreditType[] validTypes, bool requireOne)
		{
			this.stanzas = stanzas;
			this.requireOne = requireOne;
			this.suppressNotification = true;
			this.comboType.Items.Clear();
			foreach (CreditType type in validTypes)
				this.comboType.Items.Add(type);
			this.listStanzas.Items.Clear();
			if (stanzas != null)
				foreach (Stanza stanza in stanzas)
					this.listStanzas.Items.Add(stanza);
			this.listStanzas.Visible = this.listStanzas.Items.Count > 0;
			this.listCredits.Items.Clear();
			if (credits != null)
				foreach (CreditBase credit in credits)
					this.listCredits.Items.Add(this.Copy(credit));
			this.suppressNotification = false;
			this.ShowCredit(null);
			this.OnValidityChanged(EventArgs.Empty);
		}

		/// <summary>
		/// The credits as edited, in their order.
		/// </summary>
		protected IList Credits
		{
			get { return this.listCredits.Items; }
		}

		protected CreditBase SelectedCredit
		{
			get { return this.listCredits.SelectedItem as CreditBase; }
		}

		/// <summary>
		/// A copy of a credit, with a stanza collection of its own.
		/// </summary>
		protected abstract CreditBase Copy(CreditBase credit);

		/// <summary>
		/// A new credit, as the Add button gives it.
		/// </summary>
		protected abstract CreditBase NewCredit();

		/// <summary>
		/// Fills the subclass's fields from the credit (null: empties them).
		/// </summary>
		protected abstract void ShowFields(CreditBase credit);

		protected abstract bool IsCreditValid(CreditBase credit, bool validateStanzas);

		private void ShowCredit(CreditBase credit)
		{
			this.suppressNotification = true;
			this.panelCredit.Enabled = credit != null;
			this.btnRemove.Enabled = credit != null;
			this.comboType.SelectedItem = credit == null ? null : (object)credit.Type;
			for (int i = 0; i < this.listStanzas.Items.Count; i++)
				this.listStanzas.SetItemChecked(i, credit != null && credit.Stanzas.Contains((Stanza)this.listStanzas.Items[i]));
			this.ShowFields(credit);
			this.suppressNotification = false;
		}

		/// <summary>
		/// After an edit of the selected credit: its line in the list is redrawn and the validity
		/// told.
		/// </summary>
		protected void CreditChanged()
		{
			int index = this.listCredits.SelectedIndex;
			if (index >= 0) {
				this.suppressNotification = true;
				this.listCredits.Items[index] = this.listCredits.Items[index];
				this.listCredits.SelectedIndex = index;
				this.suppressNotification = false;
			}
			this.OnValidityChanged(EventArgs.Empty);
		}

		private void listCredits_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!this.suppressNotification)
				this.ShowCredit(this.SelectedCredit);
		}

		private void comboType_SelectedIndexChanged(object sender, EventArgs e)
		{
			CreditBase credit = this.SelectedCredit;
			if (credit != null && !this.suppressNotification && this.comboType.SelectedItem is CreditType) {
				credit.Type = (CreditType)this.comboType.SelectedItem;
				this.CreditChanged();
			}
		}

		/// <summary>
		/// The credit covers the stanzas ticked, in the hymn's order (the box's state changes after
		/// this event, so the stanza clicked counts as it will be).
		/// </summary>
		private void listStanzas_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			CreditBase credit = this.SelectedCredit;
			if (credit == null || this.suppressNotification)
				return;
			credit.Stanzas.Clear();
			for (int i = 0; i < this.listStanzas.Items.Count; i++)
				if (i == e.Index ? e.NewValue == CheckState.Checked : this.listStanzas.GetItemChecked(i))
					credit.Stanzas.Add((Stanza)this.listStanzas.Items[i]);
			this.CreditChanged();
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			CreditBase credit = this.NewCredit();
			if (this.comboType.Items.Count > 0)
				credit.Type = (CreditType)this.comboType.Items[0];
			// A new credit covers every stanza until the user says otherwise.
			foreach (Stanza stanza in this.listStanzas.Items)
				credit.Stanzas.Add(stanza);
			this.listCredits.SelectedIndex = this.listCredits.Items.Add(credit);
			this.OnValidityChanged(EventArgs.Empty);
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			int index = this.listCredits.SelectedIndex;
			if (index < 0)
				return;
			this.listCredits.Items.RemoveAt(index);
			if (this.listCredits.Items.Count > 0)
				this.listCredits.SelectedIndex = Math.Min(index, this.listCredits.Items.Count - 1);
			else
				this.ShowCredit(null);
			this.OnValidityChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Add and Remove stand in the right padding, beside the list.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			int left = this.ClientSize.Width - this.btnAdd.Width;
			this.btnAdd.Location = new Point(left, this.Padding.Top);
			this.btnRemove.Location = new Point(left, this.Padding.Top + this.btnAdd.Height + 6);
		}
	}
}
