/*
 * Shows a dialog that asks for the user name, church and an 8-digit customer number. It loads
 * these from Preferences when it is built and writes them back and saves them when OK (labelled
 * "Retry") is clicked. OK stays enabled only while every field passes Validate, which runs on each
 * text change.
 */
namespace LANROTOR
{
    using RENVATRA.Dialogs;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public sealed class CustomerNumberDialog : DialogBase
    {
        private IContainer components;
        private GroupBox groupBox7;
        private Label label1;
        private Label label3;
        private Label label5;
        private Label label6;
        private Preferences preferences;
        private TextBox textChurch;
        private TextBox textCustomerNumber;
        private TextBox textUserName;

        public CustomerNumberDialog(Preferences preferences)
        {
            // The handlers are wired first, so setting the text afterwards runs Validate for any
            // value that differs from the empty default.
            this.InitializeComponent();
            this.preferences = preferences;
            this.textUserName.Text = preferences.UserName;
            this.textChurch.Text = preferences.Congregation;
            this.textCustomerNumber.Text = preferences.CustomerNumber;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.preferences.UserName = this.textUserName.Text;
            this.preferences.Congregation = this.textChurch.Text;
            this.preferences.CustomerNumber = this.textCustomerNumber.Text;
            // The values are saved at once, before the dialog closes.
            this.preferences.Save();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(CustomerNumberDialog));
            this.label1 = new Label();
            this.groupBox7 = new GroupBox();
            this.textCustomerNumber = new TextBox();
            this.label6 = new Label();
            this.textChurch = new TextBox();
            this.label5 = new Label();
            this.textUserName = new TextBox();
            this.label3 = new Label();
            this.groupBox7.SuspendLayout();
            base.SuspendLayout();
            this.btnOK.Location = new Point(0x13a, 0xd7);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "Retry";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Location = new Point(0x18b, 0xd7);
            this.btnCancel.TabIndex = 8;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(15, 0x1b);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0xc1, 0x68);
            this.label1.TabIndex = 0;
            this.label1.Text = manager.GetString("label1.Text");
            this.groupBox7.Controls.Add(this.textCustomerNumber);
            this.groupBox7.Controls.Add(this.label6);
            this.groupBox7.Controls.Add(this.textChurch);
            this.groupBox7.Controls.Add(this.label5);
            this.groupBox7.Controls.Add(this.textUserName);
            this.groupBox7.Controls.Add(this.label3);
            this.groupBox7.Location = new Point(0xe7, 0x18);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new Size(0xe1, 0xab);
            this.groupBox7.TabIndex = 0x10;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Customer Information";
            this.textCustomerNumber.Location = new Point(0x13, 0x84);
            this.textCustomerNumber.MaxLength = 8;
            this.textCustomerNumber.Name = "textCustomerNumber";
            this.textCustomerNumber.Size = new Size(0xba, 20);
            this.textCustomerNumber.TabIndex = 4;
            this.textCustomerNumber.TextChanged += new EventHandler(this.TextFieldsChanged);
            this.label6.AutoSize = true;
            this.label6.Location = new Point(0x12, 0x74);
            this.label6.Name = "label6";
            this.label6.Size = new Size(0x77, 13);
            this.label6.TabIndex = 0x10;
            this.label6.Text = "RENVATRA Customer Number:";
            this.textChurch.Location = new Point(20, 0x57);
            this.textChurch.Name = "textChurch";
            this.textChurch.Size = new Size(0xba, 20);
            this.textChurch.TabIndex = 2;
            this.textChurch.TextChanged += new EventHandler(this.TextFieldsChanged);
            this.label5.AutoSize = true;
            this.label5.Location = new Point(0x13, 0x47);
            this.label5.Name = "label5";
            this.label5.Size = new Size(0x2c, 13);
            this.label5.TabIndex = 14;
            this.label5.Text = "Church:";
            this.textUserName.Location = new Point(0x13, 0x2a);
            this.textUserName.Name = "textUserName";
            this.textUserName.Size = new Size(0xba, 20);
            this.textUserName.TabIndex = 0;
            this.textUserName.TextChanged += new EventHandler(this.TextFieldsChanged);
            this.label3.AutoSize = true;
            this.label3.Location = new Point(0x12, 0x1a);
            this.label3.Name = "label3";
            this.label3.Size = new Size(0x3f, 13);
            this.label3.TabIndex = 12;
            this.label3.Text = "User Name:";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(480, 250);
            base.Controls.Add(this.groupBox7);
            base.Controls.Add(this.label1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Name = "CustomerNumberDialog";
            this.Text = "Lutheran Service Builder - Enter Customer Number";
            base.Controls.SetChildIndex(this.label1, 0);
            base.Controls.SetChildIndex(this.groupBox7, 0);
            base.Controls.SetChildIndex(this.btnOK, 0);
            base.Controls.SetChildIndex(this.btnCancel, 0);
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void TextFieldsChanged(object sender, EventArgs e)
        {
            this.Validate();
        }

        /// <summary>
        /// All checks run before the result is applied. For example, "1234567" fails the length
        /// check, and "12345678" passes. char.IsNumber also accepts Unicode numeric characters
        /// outside 0 to 9.
        /// </summary>
        private void Validate()
        {
            bool flag = true;
            if (this.textUserName.Text.Length == 0)
            {
                flag = false;
            }
            if (this.textChurch.Text.Length == 0)
            {
                flag = false;
            }
            if (this.textCustomerNumber.Text.Length != 8)
            {
                flag = false;
            }
            string text = this.textCustomerNumber.Text;
            for (int i = 0; i < text.Length; i++)
            {
                if (!char.IsNumber(text[i]))
                {
                    flag = false;
                }
            }
            this.btnOK.Enabled = flag;
        }
    }
}
