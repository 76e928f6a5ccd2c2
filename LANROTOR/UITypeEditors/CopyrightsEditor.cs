// Owner: ui-content
using System;
using System.Drawing;
using System.Windows.Forms;
using LANROTOR.Dialogs;
using LANROTOR.Recordsets;

namespace LANROTOR.UITypeEditors
{
	/// <summary>
	/// Edits the copyrights of a record (who holds the rights to what of which stanzas): each a
	/// kind of credit, a holder (of the hymnal's, whose holders the Holders button edits), the
	/// year and whether the holder only administers the rights.
	/// </summary>
	public class CopyrightsEditor : CreditsEditor
	{
		private Hymnal hymnal;
		private Label labelHolder;
		private ComboBox comboHolder;
		private Button btnHolders;
		private Label labelOrigin;
		private TextBox textOrigin;
		private CheckBox checkAdministrator;

		public CopyrightsEditor() : base("Copyrights:")
		{
			this.labelHolder = new Label();
			this.comboHolder = new ComboBox();
			this.btnHolders = new Button();
			this.labelOrigin = new Label();
			this.textOrigin = new TextBox();
			this.checkAdministrator = new CheckBox();
			this.labelHolder.AutoSize = true;
			this.labelHolder.Location = new Point(100, 11);
			this.labelHolder.Text = "Holder:";
			this.comboHolder.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboHolder.Location = new Point(150, 8);
			this.comboHolder.Name = "comboHolder";
			this.comboHolder.Size = new Size(120, 21);
			this.comboHolder.SelectedIndexChanged += new EventHandler(this.comboHolder_SelectedIndexChanged);
			this.btnHolders.Location = new Point(274, 7);
			this.btnHolders.Name = "btnHolders";
			this.btnHolders.Size = new Size(56, 23);
			this.btnHolders.Text = "Edit...";
			this.btnHolders.Click += new EventHandler(this.btnHolders_Click);
			this.labelOrigin.AutoSize = true;
			this.labelOrigin.Location = new Point(100, 39);
			this.labelOrigin.Text = "Year:";
			this.textOrigin.Location = new Point(150, 36);
			this.textOrigin.MaxLength = 4;
			this.textOrigin.Name = "textOrigin";
			this.textOrigin.Size = new Size(50, 20);
			this.textOrigin.TextChanged += new EventHandler(this.textOrigin_TextChanged);
			this.checkAdministrator.AutoSize = true;
			this.checkAdministrator.Location = new Point(150, 62);
			this.checkAdministrator.Name = "checkAdministrator";
			this.checkAdministrator.Text = "The holder administers the rights";
			this.checkAdministrator.CheckedChanged += new EventHandler(this.checkAdministrator_CheckedChanged);
			this.panelCredit.Controls.AddRange(new Control[] { this.labelHolder, this.comboHolder, this.btnHolders,
				this.labelOrigin, this.textOrigin, this.checkAdministrator });
			this.Name = "CopyrightsEditor";
		}

		/// <summary>
		/// Edits a copy of the copyrights; the holders are chosen among the hymnal's. When
		/// requireOne, the list is valid only with a copyright.
		/// </summary>
		public void Init(CopyrightCollection copyrights, StanzaCollection stanzas, CreditType[] validTypes, bool requireOne, Hymnal hymnal)
		{
			this.hymnal = hymnal;
			this.btnHolders.Enabled = hymnal != null;
			this.ListHolders();
			this.InitCredits(copyrights, stanzas, validTypes, requireOne);
		}

		/// <summary>
		/// The copyrights as edited.
		/// </summary>
		public CopyrightCollection Copyrights
		{
			get
			{
				CopyrightCollection copyrights = new CopyrightCollection();
				foreach (Copyright copyright in this.Credits)
					copyrights.Add(copyright);
				return copyrights;
			}
		}

		/// <summary>
		/// No holder, public domain, then the hymnal's holders.
		/// </summary>
		private void ListHolders()
		{
			this.comboHolder.Items.Clear();
			if (this.hymnal != null)
				this.comboHolder.Items.AddRange(this.hymnal.CopyrightHolders.GetStandardValues(true));
		}

		protected override CreditBase Copy(CreditBase credit)
		{
			Copyright copyright = (Copyright)credit;
			Copyright copy = new Copyright();
			copy.id = copyright.id;
			copy.Type = copyright.Type;
			copy.CopyrightHolder = copyright.CopyrightHolder;
			copy.Origin = copyright.Origin;
			copy.Administrator = copyright.Administrator;
			foreach (Stanza stanza in copyright.Stanzas)
				copy.Stanzas.Add(stanza);
			return copy;
		}

		protected override CreditBase NewCredit()
		{
			Copyright copyright = new Copyright();
			copyright.Origin = "";
			return copyright;
		}

		protected override void ShowFields(CreditBase credit)
		{
			Copyright copyright = credit as Copyright;
			if (copyright != null && !this.comboHolder.Items.Contains(copyright.CopyrightHolder))
				this.comboHolder.Items.Add(copyright.CopyrightHolder);
			this.comboHolder.SelectedItem = copyright == null ? null : copyright.CopyrightHolder;
			this.textOrigin.Text = copyright == null ? "" : copyright.Origin;
			this.checkAdministrator.Checked = copyright != null && copyright.Administrator;
		}

		/// <summary>
		/// A copyright needs a holder and, unless public domain, its four-figure year (and
		/// stanzas, for a text credit when there are stanzas).
		/// </summary>
		protected override bool IsCreditValid(CreditBase credit, bool validateStanzas)
		{
			return ((Copyright)credit).IsValid(validateStanzas);
		}

		private void comboHolder_SelectedIndexChanged(object sender, EventArgs e)
		{
			Copyright copyright = this.SelectedCredit as Copyright;
			if (copyright != null && !this.suppressNotification && this.comboHolder.SelectedItem is CopyrightHolder) {
				copyright.CopyrightHolder = (CopyrightHolder)this.comboHolder.SelectedItem;
				this.CreditChanged();
			}
		}

		private void textOrigin_TextChanged(object sender, EventArgs e)
		{
			Copyright copyright = this.SelectedCredit as Copyright;
			if (copyright != null && !this.suppressNotification) {
				copyright.Origin = this.textOrigin.Text.Trim();
				this.CreditChanged();
			}
		}

		private void checkAdministrator_CheckedChanged(object sender, EventArgs e)
		{
			Copyright copyright = this.SelectedCredit as Copyright;
			if (copyright != null && !this.suppressNotification) {
				copyright.Administrator = this.checkAdministrator.Checked;
				this.CreditChanged();
			}
		}

		/// <summary>
		/// Edits the hymnal's holders, then offers them again.
		/// </summary>
		private void btnHolders_Click(object sender, EventArgs e)
		{
			using (CopyrightHoldersDialog dialog = new CopyrightHoldersDialog(this.hymnal.CopyrightHolders))
				dialog.ShowDialog(this);
			this.ListHolders();
			this.suppressNotification = true;
			this.ShowFields(this.SelectedCredit);
			this.suppressNotification = false;
		}
	}
}
