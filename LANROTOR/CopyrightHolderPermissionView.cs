using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using LANROTOR.Recordsets;

namespace LANROTOR {
    public sealed class CopyrightHolderPermissionView : UserControl 
	{
		private IContainer components;
		private CustomGroupBox groupCopyrightHolder;
		private Panel panelContactInformation;
		private LinkLabel linkEmail;
		private Label labelPhoneNumber;
		private Label labelAddress;
		private Panel panelOffices;
		private CustomComboBox comboOffices;
		private Panel panelLicense;
		private CustomTextBox textLicenseNumber;
		private RadioButton radioPermissionNone;
		private RadioButton radioPermissionIndividual;
		private RadioButton radioPermissionLicense;
		private CustomComboBox comboLicenseName;
		private Label labelCopyrights;
		private CustomGroupBox groupContactInformation;
		private Panel panel1;
        /// <summary>
        /// The handlers assign to the Permission objects inside this record rather than to copies,
        /// so callers holding the same record see each change.
        /// </summary>
        private CHCopyrights chc;

        #region POD Disposer
        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// radioPermissionNone is checked before its CheckedChanged handler is attached, so
		/// building the controls raises no PermissionChanged. panelLicense starts disabled, which
		/// matches that default.
		/// </summary>
		private void InitializeComponent()
		{
            this.groupCopyrightHolder = new CustomGroupBox();
            this.panel1 = new Panel();
            this.groupContactInformation = new CustomGroupBox();
            this.panelContactInformation = new Panel();
            this.linkEmail = new LinkLabel();
            this.labelPhoneNumber = new Label();
            this.labelAddress = new Label();
            this.panelOffices = new Panel();
            this.comboOffices = new CustomComboBox();
            this.panelLicense = new Panel();
            this.comboLicenseName = new CustomComboBox();
            this.textLicenseNumber = new CustomTextBox();
            this.radioPermissionNone = new RadioButton();
            this.radioPermissionIndividual = new RadioButton();
            this.radioPermissionLicense = new RadioButton();
            this.labelCopyrights = new Label();
            Label label8 = new Label();
            Label label3 = new Label();
            Label label1 = new Label();
            this.groupCopyrightHolder.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupContactInformation.SuspendLayout();
            this.panelContactInformation.SuspendLayout();
            this.panelOffices.SuspendLayout();
            this.panelLicense.SuspendLayout();
            this.SuspendLayout();
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(0, 3);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(50, 12);
            label8.TabIndex = 0;
            label8.Text = "Offices:";
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(1, 28);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(87, 13);
            label3.TabIndex = 5;
            label3.Text = "License Number:";
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(1, 6);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(47, 13);
            label1.TabIndex = 3;
            label1.Text = "License:";
            this.groupCopyrightHolder.AutoSize = true;
            this.groupCopyrightHolder.AutoSizeLabel = true;
            this.groupCopyrightHolder.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupCopyrightHolder.BorderColor = System.Drawing.Color.Black;
            this.groupCopyrightHolder.BorderOpacity = 60;
            this.groupCopyrightHolder.BorderRadius = 6;
            this.groupCopyrightHolder.BorderSmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            this.groupCopyrightHolder.BorderWeight = 1F;
            this.groupCopyrightHolder.Controls.Add(this.panel1);
            this.groupCopyrightHolder.Controls.Add(this.labelCopyrights);
            this.groupCopyrightHolder.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupCopyrightHolder.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupCopyrightHolder.Location = new System.Drawing.Point(0, 12);
            this.groupCopyrightHolder.Name = "groupCopyrightHolder";
            this.groupCopyrightHolder.Padding = new System.Windows.Forms.Padding(14);
            this.groupCopyrightHolder.Size = new System.Drawing.Size(598, 167);
            this.groupCopyrightHolder.TabIndex = 0;
            this.groupCopyrightHolder.TabStop = false;
            this.groupCopyrightHolder.Text = "Copyright Holder";
            this.groupCopyrightHolder.UseCustomDrawing = true;
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.Controls.Add(this.groupContactInformation);
            this.panel1.Controls.Add(this.panelLicense);
            this.panel1.Controls.Add(this.radioPermissionNone);
            this.panel1.Controls.Add(this.radioPermissionIndividual);
            this.panel1.Controls.Add(this.radioPermissionLicense);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(14, 39);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(570, 114);
            this.panel1.TabIndex = 1;
            // 
            // groupContactInformation
            // 
            this.groupContactInformation.AutoSize = true;
            this.groupContactInformation.AutoSizeLabel = true;
            this.groupContactInformation.BorderColor = System.Drawing.Color.Black;
            this.groupContactInformation.BorderOpacity = 60;
            this.groupContactInformation.BorderRadius = 6;
            this.groupContactInformation.BorderSmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            this.groupContactInformation.BorderWeight = 1F;
            this.groupContactInformation.Controls.Add(this.panelContactInformation);
            this.groupContactInformation.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupContactInformation.Location = new System.Drawing.Point(340, 11);
            this.groupContactInformation.Name = "groupContactInformation";
            this.groupContactInformation.Padding = new System.Windows.Forms.Padding(8);
            this.groupContactInformation.Size = new System.Drawing.Size(234, 100);
            this.groupContactInformation.TabIndex = 6;
            this.groupContactInformation.TabStop = false;
            this.groupContactInformation.Text = "Contact Information";
            this.groupContactInformation.UseCustomDrawing = true;
            // 
            // panelContactInformation
            // 
            this.panelContactInformation.AutoSize = true;
            this.panelContactInformation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelContactInformation.Controls.Add(this.linkEmail);
            this.panelContactInformation.Controls.Add(this.labelPhoneNumber);
            this.panelContactInformation.Controls.Add(this.labelAddress);
            this.panelContactInformation.Controls.Add(this.panelOffices);
            this.panelContactInformation.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelContactInformation.Location = new System.Drawing.Point(8, 21);
            this.panelContactInformation.Name = "panelContactInformation";
            this.panelContactInformation.Size = new System.Drawing.Size(218, 70);
            this.panelContactInformation.TabIndex = 4;
            // 
            // linkEmail
            // 
            this.linkEmail.Dock = System.Windows.Forms.DockStyle.Top;
            this.linkEmail.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkEmail.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkEmail.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(79)))), ((int)(((byte)(145)))));
            this.linkEmail.Location = new System.Drawing.Point(0, 54);
            this.linkEmail.Name = "linkEmail";
            this.linkEmail.Size = new System.Drawing.Size(218, 16);
            this.linkEmail.TabIndex = 2;
            this.linkEmail.TabStop = true;
            this.linkEmail.Text = "Email";
            // 
            // labelPhoneNumber
            // 
            this.labelPhoneNumber.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelPhoneNumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPhoneNumber.Location = new System.Drawing.Point(0, 38);
            this.labelPhoneNumber.Name = "labelPhoneNumber";
            this.labelPhoneNumber.Size = new System.Drawing.Size(218, 16);
            this.labelPhoneNumber.TabIndex = 1;
            this.labelPhoneNumber.Text = "Phone";
            // 
            // labelAddress
            // 
            this.labelAddress.AutoSize = true;
            this.labelAddress.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAddress.Location = new System.Drawing.Point(0, 25);
            this.labelAddress.Name = "labelAddress";
            this.labelAddress.Size = new System.Drawing.Size(45, 13);
            this.labelAddress.TabIndex = 0;
            this.labelAddress.Text = "Address";
            // 
            // panelOffices
            // 
            this.panelOffices.Controls.Add(this.comboOffices);
            this.panelOffices.Controls.Add(label8);
            this.panelOffices.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelOffices.Location = new System.Drawing.Point(0, 0);
            this.panelOffices.Name = "panelOffices";
            this.panelOffices.Size = new System.Drawing.Size(218, 25);
            this.panelOffices.TabIndex = 6;
            // 
            // comboOffices
            // 
            this.comboOffices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboOffices.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboOffices.FormattingEnabled = true;
            this.comboOffices.Location = new System.Drawing.Point(52, 0);
            this.comboOffices.Name = "comboOffices";
            this.comboOffices.Size = new System.Drawing.Size(121, 21);
            this.comboOffices.TabIndex = 0;
            this.comboOffices.UseBlackBorder = true;
            this.comboOffices.SelectedIndexChanged += new System.EventHandler(this.comboOffices_SelectedIndexChanged);
            // 
            // panelLicense
            // 
            this.panelLicense.Controls.Add(this.comboLicenseName);
            this.panelLicense.Controls.Add(label3);
            this.panelLicense.Controls.Add(label1);
            this.panelLicense.Controls.Add(this.textLicenseNumber);
            this.panelLicense.Enabled = false;
            this.panelLicense.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelLicense.Location = new System.Drawing.Point(31, 46);
            this.panelLicense.Name = "panelLicense";
            this.panelLicense.Size = new System.Drawing.Size(290, 48);
            this.panelLicense.TabIndex = 5;
            // 
            // comboLicenseName
            // 
            this.comboLicenseName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboLicenseName.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboLicenseName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboLicenseName.FormattingEnabled = true;
            this.comboLicenseName.Location = new System.Drawing.Point(93, 3);
            this.comboLicenseName.Name = "comboLicenseName";
            this.comboLicenseName.Size = new System.Drawing.Size(191, 21);
            this.comboLicenseName.TabIndex = 0;
            this.comboLicenseName.UseBlackBorder = true;
            this.comboLicenseName.SelectedIndexChanged += new System.EventHandler(this.comboLicenseName_SelectedIndexChanged);
            this.comboLicenseName.TextChanged += new System.EventHandler(this.comboLicenseName_TextChanged);
            // 
            // textLicenseNumber
            // 
            this.textLicenseNumber.Location = new System.Drawing.Point(93, 25);
            this.textLicenseNumber.Name = "textLicenseNumber";
            this.textLicenseNumber.Size = new System.Drawing.Size(191, 20);
            this.textLicenseNumber.TabIndex = 1;
            this.textLicenseNumber.UseBlackBorder = true;
            this.textLicenseNumber.TextChanged += new System.EventHandler(this.textLicenseNumber_TextChanged);
            // 
            // radioPermissionNone
            // 
            this.radioPermissionNone.AutoSize = true;
            this.radioPermissionNone.Checked = true;
            this.radioPermissionNone.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioPermissionNone.Location = new System.Drawing.Point(3, 12);
            this.radioPermissionNone.Name = "radioPermissionNone";
            this.radioPermissionNone.Size = new System.Drawing.Size(238, 17);
            this.radioPermissionNone.TabIndex = 0;
            this.radioPermissionNone.TabStop = true;
            this.radioPermissionNone.Text = "I do not have permission to use this resource.";
            this.radioPermissionNone.UseVisualStyleBackColor = true;
            this.radioPermissionNone.CheckedChanged += new System.EventHandler(this.RadioPermissionTypeCheckedChanged);
            // 
            // radioPermissionIndividual
            // 
            this.radioPermissionIndividual.AutoSize = true;
            this.radioPermissionIndividual.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioPermissionIndividual.Location = new System.Drawing.Point(3, 94);
            this.radioPermissionIndividual.Name = "radioPermissionIndividual";
            this.radioPermissionIndividual.Size = new System.Drawing.Size(318, 17);
            this.radioPermissionIndividual.TabIndex = 2;
            this.radioPermissionIndividual.TabStop = true;
            this.radioPermissionIndividual.Text = "I have obtained permission to use this resource independently.";
            this.radioPermissionIndividual.UseVisualStyleBackColor = true;
            this.radioPermissionIndividual.CheckedChanged += new System.EventHandler(this.RadioPermissionTypeCheckedChanged);
            // 
            // radioPermissionLicense
            // 
            this.radioPermissionLicense.AutoSize = true;
            this.radioPermissionLicense.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioPermissionLicense.Location = new System.Drawing.Point(3, 31);
            this.radioPermissionLicense.Name = "radioPermissionLicense";
            this.radioPermissionLicense.Size = new System.Drawing.Size(272, 17);
            this.radioPermissionLicense.TabIndex = 1;
            this.radioPermissionLicense.TabStop = true;
            this.radioPermissionLicense.Text = "This resource is covered under the following license:";
            this.radioPermissionLicense.UseVisualStyleBackColor = true;
            this.radioPermissionLicense.CheckedChanged += new System.EventHandler(this.RadioPermissionTypeCheckedChanged);
            // 
            // labelCopyrights
            // 
            this.labelCopyrights.AutoSize = true;
            this.labelCopyrights.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelCopyrights.Location = new System.Drawing.Point(14, 27);
            this.labelCopyrights.Name = "labelCopyrights";
            this.labelCopyrights.Size = new System.Drawing.Size(88, 12);
            this.labelCopyrights.TabIndex = 0;
            this.labelCopyrights.Text = "copyright lines";
            // 
            // CopyrightHolderPermissionView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.groupCopyrightHolder);
            this.Name = "CopyrightHolderPermissionView";
            this.Padding = new System.Windows.Forms.Padding(0, 12, 0, 0);
            this.Size = new System.Drawing.Size(598, 182);
            this.groupCopyrightHolder.ResumeLayout(false);
            this.groupCopyrightHolder.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupContactInformation.ResumeLayout(false);
            this.groupContactInformation.PerformLayout();
            this.panelContactInformation.ResumeLayout(false);
            this.panelContactInformation.PerformLayout();
            this.panelOffices.ResumeLayout(false);
            this.panelOffices.PerformLayout();
            this.panelLicense.ResumeLayout(false);
            this.panelLicense.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
		}

		#endregion

        public CopyrightHolderPermissionView(Preferences preferences, CHCopyrights chc)
        {
            InitializeComponent();

            this.chc = chc;

            // The license names are added before the stored name is set, so the combo's
            // autocomplete can already offer them.
            foreach (MusicLicense ml in preferences.MusicLicenses) {
                this.comboLicenseName.Items.Add(ml);
            }

            // The group box caption becomes the holder's name.
            this.groupCopyrightHolder.Text = this.chc.copyrightHolder.name;

            this.comboOffices.Items.Clear();
            foreach (Contact c in chc.copyrightHolder.contacts)
            {
                this.comboOffices.Items.Add(c);
            }

            if (this.comboOffices.Items.Count > 0) {
                // Selecting an office fires comboOffices_SelectedIndexChanged, which fills the
                // address, phone and email labels.
                this.comboOffices.SelectedIndex = 0;
            }

            // The office picker is hidden only for exactly one contact; with none or several it
            // stays visible.
            if (this.comboOffices.Items.Count == 1)
            {
                this.panelOffices.Visible = false;
            }

            // Each line ends in "\r\n", so lines "A" and "B" give "A\r\nB\r\n"; no lines leave the
            // label empty.
            string copyrightLines = "";
            foreach (string cl in chc.copyrightLines)
            {
                copyrightLines = copyrightLines + cl + "\r\n";
            }

            this.labelCopyrights.Text = copyrightLines;

            // Only the first permission is read; the handlers below always write every permission,
            // so they stay in step. Setting a radio here fires RadioPermissionTypeCheckedChanged,
            // which rewrites PermissionType on all permissions and enables the license panel when
            // Licensed.
            if (this.chc.permissions.Count > 0) {
                // A value outside these three cases sets no radio, so the designer default None
                // stays shown and no handler runs.
                switch (this.chc.permissions[0].PermissionType) {
                case PermissionType.None:
                    this.radioPermissionNone.Checked = true;
                    break;
                case PermissionType.Licensed:
                    this.radioPermissionLicense.Checked = true;
                    break;
                case PermissionType.Obtained:
                    this.radioPermissionIndividual.Checked = true;
                    break;
                }

                // Setting these texts fires the TextChanged handlers, which copy the first
                // permission's license name and number onto every permission.
                this.comboLicenseName.Text = this.chc.permissions[0].LicenseName;
                // The number is set after the name, so the stored number is what remains if
                // selecting a name has already put a list license's number into the box.
                this.textLicenseNumber.Text = this.chc.permissions[0].LicenseNumber;
            }
        }

        private EventHandler permissionChangedHandler;

        /// <summary>
        /// Both accessors are synchronized, so adding and removing handlers from different threads
        /// is serialized on this instance.
        /// </summary>
        public event EventHandler PermissionChanged {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { permissionChangedHandler = (EventHandler)Delegate.Combine(permissionChangedHandler, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { permissionChangedHandler = (EventHandler)Delegate.Remove(permissionChangedHandler, value); }
        }

        /// <summary>
        /// Raised for license name and number edits as well as type changes; with no subscribers it
        /// does nothing.
        /// </summary>
        protected void OnPermissionTypeChanged(EventArgs e) {
            if (permissionChangedHandler != null) {
                permissionChangedHandler(this, e);
            }
        }

        /// <summary>
        /// The record's own collections are returned, not copies.
        /// </summary>
        public LANROTOR.Recordsets.CopyrightCollection Copyrights {
            get { return this.chc.copyrights; }
        }

        public LANROTOR.PermissionCollection Permissions {
            get { return this.chc.permissions; }
        }

        private void comboOffices_SelectedIndexChanged(object sender, EventArgs e) {
            if (this.comboOffices == null) {
                return;
            }

            object temp = this.comboOffices.SelectedItem;
            // An item that is not a Contact leaves the labels showing their previous text.
            if (temp is Contact) {
                Contact c = (Contact)temp;

                // An address of null or "" shows "Address unknown"; the phone label works the same
                // way.
                this.labelAddress.Text = (c.address == null || c.address.Length == 0) ? "Address unknown" : c.address;
                this.labelPhoneNumber.Text = (c.phone == null || c.phone.Length == 0) ? "Phone unknown" : c.phone;
                // A missing email shows as empty text, not as an "unknown" placeholder.
                this.linkEmail.Text = (c.email == null) ? "" : c.email;
            }
        }

        /// <summary>
        /// Runs for the radio being cleared as well as the one being set, so one switch can raise
        /// PermissionChanged twice.
        /// </summary>
        private void RadioPermissionTypeCheckedChanged(object sender, EventArgs e) {
            // The permission type comes from whichever radio is checked when the handler runs, not
            // from the sender. With an empty permissions collection nothing is written, but the
            // event still fires and the panel is still toggled.
            foreach (Permission p in this.chc.permissions) {
                if (this.radioPermissionIndividual.Checked) {
                    p.PermissionType = PermissionType.Obtained;
                }
                else if (this.radioPermissionLicense.Checked) {
                    p.PermissionType = PermissionType.Licensed;
                }
                else {
                    p.PermissionType = PermissionType.None;
                }
            }

            this.OnPermissionTypeChanged(EventArgs.Empty);

            // License name and number are editable only while the license option is chosen.
            this.panelLicense.Enabled = this.radioPermissionLicense.Checked;
        }

        private void comboLicenseName_SelectedIndexChanged(object sender, EventArgs e) {
            if (this.comboLicenseName.SelectedItem is MusicLicense) {
                // Changing the number here fires textLicenseNumber_TextChanged, which stores it
                // and raises its own PermissionChanged. A typed name that matches no list item
                // leaves the number unchanged.
                this.textLicenseNumber.Text = ((MusicLicense)this.comboLicenseName.SelectedItem).number;
            }

            // Raised even when the selection is not a MusicLicense.
            this.OnPermissionTypeChanged(EventArgs.Empty);
        }

        private void comboLicenseName_TextChanged(object sender, EventArgs e) {
            foreach (Permission p in this.chc.permissions) {
                // Each keystroke overwrites the name on every permission. Typing "ABC" makes three
                // writes and raises three events.
                p.LicenseName = this.comboLicenseName.Text;
            }

            this.OnPermissionTypeChanged(EventArgs.Empty);
        }

        private void textLicenseNumber_TextChanged(object sender, EventArgs e) {
            foreach (Permission p in this.chc.permissions) {
                // The number is copied as typed and is never checked against the selected license.
                p.LicenseNumber = this.textLicenseNumber.Text;
            }

            this.OnPermissionTypeChanged(EventArgs.Empty);
        }
    }
}
