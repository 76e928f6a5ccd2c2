// Owner: ui-content
using System;
using System.Drawing;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR.UITypeEditors
{
	/// <summary>
	/// Edits the authors of a record (who wrote, composed, translated … which stanzas): each a
	/// kind of credit, a name, the stanzas and whether the text was altered.
	/// </summary>
	public class AuthorsEditor : CreditsEditor
	{
		private Label labelLine;
		private TextBox textLine;
		private CheckBox checkAltered;

		public AuthorsEditor() : base("Authors:")
		{
			this.labelLine = new Label();
			this.textLine = new TextBox();
			this.checkAltered = new CheckBox();
			this.labelLine.AutoSize = true;
			this.labelLine.Location = new Point(100, 11);
			this.labelLine.Text = "Name:";
			this.textLine.Location = new Point(150, 8);
			this.textLine.Name = "textLine";
			this.textLine.Size = new Size(180, 20);
			this.textLine.TextChanged += new EventHandler(this.textLine_TextChanged);
			this.checkAltered.AutoSize = true;
			this.checkAltered.Location = new Point(150, 36);
			this.checkAltered.Name = "checkAltered";
			this.checkAltered.Text = "The text is altered";
			this.checkAltered.CheckedChanged += new EventHandler(this.checkAltered_CheckedChanged);
			this.panelCredit.Controls.Add(this.labelLine);
			this.panelCredit.Controls.Add(this.textLine);
			this.panelCredit.Controls.Add(this.checkAltered);
			this.Name = "AuthorsEditor";
		}

		/// <summary>
		/// Edits a copy of the authors; the credits may name the stanzas and be of the types.
		/// When requireOne, the list is valid only with an author.
		/// </summary>
		public void Init(AuthorCollection authors, StanzaCollection stanzas, CreditType[] validTypes, bool requireOne)
		{
			this.InitCredits(authors, stanzas, validTypes, requireOne);
		}

		/// <summary>
		/// The authors as edited.
		/// </summary>
		public AuthorCollection Authors
		{
			get
			{
				AuthorCollection authors = new AuthorCollection();
				foreach (Author author in this.Credits)
					authors.Add(author);
				return authors;
			}
		}

		protected override CreditBase Copy(CreditBase credit)
		{
			Author author = (Author)credit;
			Author copy = new Author();
			copy.Type = author.Type;
			copy.Line = author.Line;
			copy.Altered = author.Altered;
			copy.minYear = author.minYear;
			copy.maxYear = author.maxYear;
			foreach (Stanza stanza in author.Stanzas)
				copy.Stanzas.Add(stanza);
			return copy;
		}

		protected override CreditBase NewCredit()
		{
			return new Author();
		}

		protected override void ShowFields(CreditBase credit)
		{
			Author author = credit as Author;
			this.textLine.Text = author == null ? "" : author.Line;
			this.checkAltered.Checked = author != null && author.Altered;
		}

		/// <summary>
		/// An author needs a name (and stanzas, for a text credit when there are stanzas).
		/// </summary>
		protected override bool IsCreditValid(CreditBase credit, bool validateStanzas)
		{
			Author author = (Author)credit;
			return author.Line.Trim().Length > 0 && author.IsValid(validateStanzas);
		}

		private void textLine_TextChanged(object sender, EventArgs e)
		{
			Author author = this.SelectedCredit as Author;
			if (author != null && !this.suppressNotification) {
				author.Line = this.textLine.Text;
				this.CreditChanged();
			}
		}

		private void checkAltered_CheckedChanged(object sender, EventArgs e)
		{
			Author author = this.SelectedCredit as Author;
			if (author != null && !this.suppressNotification) {
				author.Altered = this.checkAltered.Checked;
				this.CreditChanged();
			}
		}
	}
}
