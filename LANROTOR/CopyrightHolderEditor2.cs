// Owner: ui-content
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// Edits a copyright holder: its name, written to the holder as it is typed, and its offices
	/// (office, address, phone, fax, e-mail), kept in a copy until SaveCopyrightHolder.
	/// </summary>
	public class CopyrightHolderEditor2 : UserControl
	{
		private CopyrightHolder copyrightHolder;
		/// <summary>
		/// Working list of the holder's offices; it reaches the holder only through
		/// SaveCopyrightHolder, and only when contactsChanged.
		/// </summary>
		private List<Contact> contacts = new List<Contact>();
		/// <summary>
		/// The office shown in the fields, or null; the field handlers write into this object.
		/// </summary>
		private Contact contact;
		private bool contactsChanged;
		// Set while a holder or an office is shown, so the fields' change events are not edits.
		private bool suppressNotification;
		private Label labelName, labelOffices, labelOffice, labelAddress, labelPhone, labelFax, labelEmail;
		private TextBox textName, textOffice, textAddress, textPhone, textFax, textEmail;
		private ComboBox comboOffices;
		private Button btnAddOffice, btnRemoveOffice;

		public CopyrightHolderEditor2()
		{
			this.InitializeComponent();
			this.Enabled = false;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.textName = this.AddField(ref this.labelName, "Name:", 0);
			this.labelOffices = new Label();
			this.labelOffices.AutoSize = true;
			this.labelOffices.Location = new Point(0, 48);
			this.labelOffices.Text = "Offices:";
			this.comboOffices = new ComboBox();
			this.comboOffices.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboOffices.Location = new Point(0, 64);
			this.comboOffices.Name = "comboOffices";
			this.comboOffices.Size = new Size(250, 21);
			this.comboOffices.SelectedIndexChanged += new EventHandler(this.comboOffices_SelectedIndexChanged);
			this.btnAddOffice = new Button();
			this.btnAddOffice.Location = new Point(258, 63);
			this.btnAddOffice.Size = new Size(80, 23);
			this.btnAddOffice.Text = "Add";
			this.btnAddOffice.Click += new EventHandler(this.btnAddOffice_Click);
			this.btnRemoveOffice = new Button();
			this.btnRemoveOffice.Location = new Point(344, 63);
			this.btnRemoveOffice.Size = new Size(80, 23);
			this.btnRemoveOffice.Text = "Remove";
			this.btnRemoveOffice.Click += new EventHandler(this.btnRemoveOffice_Click);
			this.Controls.AddRange(new Control[] { this.labelOffices, this.comboOffices, this.btnAddOffice, this.btnRemoveOffice });
			this.textOffice = this.AddField(ref this.labelOffice, "Office:", 96);
			this.textAddress = this.AddField(ref this.labelAddress, "Address:", 140);
			this.textAddress.Multiline = true;
			this.textAddress.Height = 52;
			this.textPhone = this.AddField(ref this.labelPhone, "Phone:", 216);
			this.textFax = this.AddField(ref this.labelFax, "Fax:", 216);
			this.labelFax.Left = this.textFax.Left = 212;
			this.textEmail = this.AddField(ref this.labelEmail, "E-mail:", 260);
			this.textPhone.Width = this.textFax.Width = 200;
			this.textName.TextChanged += new EventHandler(this.textName_TextChanged);
			this.textOffice.Leave += new EventHandler(this.textOffice_Leave);
			foreach (TextBox text in new TextBox[] { this.textOffice, this.textAddress, this.textPhone, this.textFax, this.textEmail })
				text.TextChanged += new EventHandler(this.contactField_TextChanged);
			this.Name = "CopyrightHolderEditor2";
			this.Size = new Size(480, 302);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private TextBox AddField(ref Label label, string caption, int top)
		{
			label = new Label();
			label.AutoSize = true;
			label.Location = new Point(0, top);
			label.Text = caption;
			TextBox text = new TextBox();
			text.Location = new Point(0, top + 16);
			text.Size = new Size(424, 20);
			this.Controls.Add(label);
			this.Controls.Add(text);
			return text;
		}

		/// <summary>
		/// Whether the holder as edited can be kept has (or may have) changed.
		/// </summary>
		public event EventHandler ValidityChanged;

		protected virtual void OnValidityChanged(EventArgs e)
		{
			if (this.ValidityChanged != null)
				this.ValidityChanged(this, e);
		}

		/// <summary>
		/// The holder edited (null for none: the fields are disabled). A new holder takes effect
		/// after the offices edited for the one before are written to it.
		/// </summary>
		public CopyrightHolder CopyrightHolder
		{
			get { return this.copyrightHolder; }
			set
			{
				// The order matters: the old holder's edited offices are written back before the
				// working list is replaced.
				this.SaveCopyrightHolder();
				this.copyrightHolder = value;
				this.Enabled = value != null;
				this.contacts.Clear();
				if (value != null && value.contacts != null)
					this.contacts.AddRange(value.contacts);
				// A holder always has an office to show; Remove keeps it so, as it needs two.
				if (value != null && this.contacts.Count == 0)
					this.contacts.Add(Contact.Default);
				// Showing the name is not an edit; without the flag textName_TextChanged would
				// write it back trimmed and raise ValidityChanged.
				this.suppressNotification = true;
				this.textName.Text = value == null ? "" : value.name;
				this.suppressNotification = false;
				this.ListOffices(0);
				this.OnValidityChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// A holder needs a name.
		/// </summary>
		public bool IsValid
		{
			get { return this.copyrightHolder != null && this.textName.Text.Trim().Length > 0; }
		}

		/// <summary>
		/// Writes the offices as edited to the holder (saving the holder is the caller's, with its
		/// recordset).
		/// </summary>
		public void SaveCopyrightHolder()
		{
			// Without edits the holder's contacts stay as they were, so a holder without offices
			// is not given Contact.Default.
			if (this.copyrightHolder != null && this.contactsChanged)
				this.copyrightHolder.contacts = this.contacts.ToArray();
			this.contactsChanged = false;
		}

		private void ListOffices(int index)
		{
			this.comboOffices.Items.Clear();
			this.comboOffices.Items.AddRange(this.contacts.ToArray());
			this.btnRemoveOffice.Enabled = this.contacts.Count > 1;
			// Selecting raises SelectedIndexChanged, which shows the office; an index past the end
			// clears the fields.
			if (index < this.contacts.Count)
				this.comboOffices.SelectedIndex = index;
			else
				this.ShowOffice(null);
		}

		private void ShowOffice(Contact contact)
		{
			this.contact = contact;
			// The fields are filled one at a time; without the flag each change would write the
			// half-filled office back.
			this.suppressNotification = true;
			this.textOffice.Text = contact == null ? "" : contact.office;
			this.textAddress.Text = contact == null ? "" : contact.address;
			this.textPhone.Text = contact == null ? "" : contact.phone;
			this.textFax.Text = contact == null ? "" : contact.fax;
			this.textEmail.Text = contact == null ? "" : contact.email;
			this.suppressNotification = false;
		}

		private void comboOffices_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.ShowOffice(this.comboOffices.SelectedItem as Contact);
		}

		private void btnAddOffice_Click(object sender, EventArgs e)
		{
			Contact contact = new Contact();
			contact.office = "New Office";
			this.contacts.Add(contact);
			this.contactsChanged = true;
			// Shows the new office with its name selected for typing over.
			this.ListOffices(this.contacts.Count - 1);
			this.textOffice.Select();
			this.textOffice.SelectAll();
		}

		private void btnRemoveOffice_Click(object sender, EventArgs e)
		{
			// Removes the office shown and shows the first; the last office is never removed.
			if (this.contact != null && this.contacts.Count > 1) {
				this.contacts.Remove(this.contact);
				this.contactsChanged = true;
				this.ListOffices(0);
			}
		}

		private void textName_TextChanged(object sender, EventArgs e)
		{
			if (this.copyrightHolder != null && !this.suppressNotification) {
				// The name reaches the holder trimmed, with each key; IsValid reads the box.
				this.copyrightHolder.name = this.textName.Text.Trim();
				this.OnValidityChanged(EventArgs.Empty);
			}
		}

		private void contactField_TextChanged(object sender, EventArgs e)
		{
			if (this.contact == null || this.suppressNotification)
				return;
			// A change to any one field writes all five into the office shown.
			this.contact.office = this.textOffice.Text;
			this.contact.address = this.textAddress.Text;
			this.contact.phone = this.textPhone.Text;
			this.contact.fax = this.textFax.Text;
			this.contact.email = this.textEmail.Text;
			this.contactsChanged = true;
		}

		/// <summary>
		/// The list shows the office's new name once it is typed.
		/// </summary>
		private void textOffice_Leave(object sender, EventArgs e)
		{
			// Reloading the list redraws the renamed item; the selection is kept, or the first
			// office if there is none.
			this.ListOffices(Math.Max(0, this.comboOffices.SelectedIndex));
		}
	}
}
