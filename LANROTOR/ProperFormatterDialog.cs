/*
 * Lets the user choose a stylesheet and which propers a PropersFormatter shows. The constructor
 * builds the controls, then gives the property tree the caller's formatter, so choices are written
 * to that formatter object. The combo box lists two built-in stylesheets followed by the supplied
 * collection, and picking one sets Formatter.Stylesheet. The edit button opens a
 * BulletinStyleDialog; on OK the dialog's stylesheet is adopted and the list is refilled.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace LANROTOR
{
	/// <summary>
	/// A dialog used for displaying a properties in a <see cref="PropersFormatter"/>.
	/// </summary>
    public sealed class ProperFormatterDialog : RENVATRA.Dialogs.DialogBase
    {
        #region "Constructors"

			/// <summary>
			/// The formatter built here, with every proper set to Paragraph and no stylesheet, is
			/// replaced by the constructor's formatter right after this runs.
			/// </summary>
			private void InitializeComponent()
			{
				var args = new PropersFormatter();
				treeProperties = new ProperFormatterPropertyTree();
				label1 = new Label();
				groupBox1 = new GroupBox();
				label2 = new Label();
				groupBox2 = new GroupBox();
				btnEditStylesheets = new Button();
				comboStylesheets = new ComboBox();
				groupBox1.SuspendLayout();
				groupBox2.SuspendLayout();
				base.SuspendLayout();
				btnOK.Location = new Point(180, 355);
				btnCancel.Location = new Point(261, 355);
				treeProperties.AllowSelectionOfInvisibleNodes = false;
				treeProperties.AutoScroll = true;
				treeProperties.BackColor = SystemColors.Window;
				treeProperties.BorderStyle = BorderStyle.Fixed3D;
				treeProperties.Drawing = RENVATRA.Dialogs.CustomDrawing.StaticNode;
				treeProperties.EnableDrag = false;
				treeProperties.EntireNodeChecks = true;
				treeProperties.EntireNodeDrags = false;
				args.ShowCollect = ProperFormat.Paragraph;
				args.ShowGradual = ProperFormat.Paragraph;
				args.ShowIntroit = ProperFormat.Paragraph;
				args.ShowReadings = ProperFormat.Paragraph;
				args.ShowVerse = ProperFormat.Paragraph;
				args.Stylesheet = null;
				treeProperties.Formatter = args;
				treeProperties.HandlesAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Middle;
				treeProperties.ItemHeight = 0x10;
				treeProperties.ItemIndent = 20;
				treeProperties.LabelEdit = false;
				treeProperties.Location = new Point(0x11, 0x26);
				treeProperties.Margin = new Padding(0);
				treeProperties.Name = "treeProperties";
				treeProperties.OwnerDraw = false;
				treeProperties.ScrollOnSelection = false;
				treeProperties.ShowButtons = true;
				treeProperties.ShowHandles = RENVATRA.Dialogs.YesNoAuto.Auto;
				treeProperties.ShowHorizontalScrollbar = true;
				treeProperties.Size = new Size(0x10a, 170);
				treeProperties.TabIndex = 2;
				treeProperties.TextAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Top;
				treeProperties.Toggle = RENVATRA.Dialogs.NodeToggleAgent.None;
				label1.AutoSize = true;
				label1.Location = new Point(14, 0x16);
				label1.Name = "label1";
				label1.Size = new Size(0x69, 13);
				label1.TabIndex = 3;
				label1.Text = "Choose a stylesheet:";
				groupBox1.Controls.Add(treeProperties);
				groupBox1.Controls.Add(label2);
				groupBox1.Location = new Point(0x13, 0x6f);
				groupBox1.Name = "groupBox1";
				groupBox1.Size = new Size(300, 0xe0);
				groupBox1.TabIndex = 4;
				groupBox1.TabStop = false;
				groupBox1.Text = "Preferences";
				label2.AutoSize = true;
				label2.Location = new Point(14, 0x16);
				label2.Name = "label2";
				label2.Size = new Size(0x89, 13);
				label2.TabIndex = 3;
				label2.Text = "Show the following propers:";
				groupBox2.Controls.Add(btnEditStylesheets);
				groupBox2.Controls.Add(comboStylesheets);
				groupBox2.Controls.Add(label1);
				groupBox2.Location = new Point(0x13, 0x13);
				groupBox2.Name = "groupBox2";
				groupBox2.Size = new Size(300, 0x4a);
				groupBox2.TabIndex = 5;
				groupBox2.TabStop = false;
				groupBox2.Text = "Format Propers";
				btnEditStylesheets.Location = new Point(0xa1, 0x24);
				btnEditStylesheets.Name = "btnEditStylesheets";
				btnEditStylesheets.Size = new Size(0x7a, 0x17);
				btnEditStylesheets.TabIndex = 4;
				btnEditStylesheets.Text = "Edit Stylesheets...";
				btnEditStylesheets.UseVisualStyleBackColor = true;
				btnEditStylesheets.Click += new EventHandler(btnEditStylesheets_Click);
				comboStylesheets.DropDownStyle = ComboBoxStyle.DropDownList;
				comboStylesheets.FormattingEnabled = true;
				comboStylesheets.Location = new Point(0x11, 0x26);
				comboStylesheets.Name = "comboStylesheets";
				comboStylesheets.Size = new Size(0x8a, 0x15);
				comboStylesheets.TabIndex = 0;
				comboStylesheets.SelectedIndexChanged += new EventHandler(comboStylesheets_SelectedIndexChanged);
				base.AutoScaleDimensions = new SizeF(6f, 13f);
				base.ClientSize = new Size(0x15a, 0x186);
				base.Controls.Add(groupBox2);
				base.Controls.Add(groupBox1);
				base.Name = "ProperFormatterDialog";
				base.Controls.SetChildIndex(groupBox1, 0);
				base.Controls.SetChildIndex(groupBox2, 0);
				base.Controls.SetChildIndex(btnOK, 0);
				base.Controls.SetChildIndex(btnCancel, 0);
				groupBox1.ResumeLayout(false);
				groupBox1.PerformLayout();
				groupBox2.ResumeLayout(false);
				groupBox2.PerformLayout();
				base.ResumeLayout(false);
			}

        public ProperFormatterDialog(PropersFormatter formatter, Recordsets.Stylesheets stylesheets)
        {
            InitializeComponent();
            // One style dialog is created per instance, reused on every edit click and disposed in
            // Dispose.
            this.dialog = new BulletinStyleDialog(stylesheets);
            this.stylesheets = stylesheets;
            this.treeProperties.Formatter = formatter;
            // This must follow the formatter assignment because ListStylesheets selects the
            // formatter's current stylesheet.
            this.ListStylesheets();
        }

        #endregion

        #region "Methods"

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.dialog != null)
                    this.dialog.Dispose();
                if (this.components != null)
                    this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region "Methods: Handlers"

            private void btnEditStylesheets_Click(object sender, EventArgs e)
            {
                // Opens the editor on the stylesheet currently in use, and writes the result back
                // only when the editor returns OK.
                this.dialog.Stylesheet = this.treeProperties.Formatter.Stylesheet;
                if (this.dialog.ShowDialog() == DialogResult.OK)
                {
                    this.treeProperties.Formatter.Stylesheet = this.dialog.Stylesheet;
                    this.ListStylesheets();
                }
            }

            private void ListStylesheets()
            {
                this.comboStylesheets.Items.Clear();
                // The two built-in stylesheets always lead the list, ahead of the entries from the
                // collection.
                this.comboStylesheets.Items.Add(Recordsets.Stylesheet.Default);
                this.comboStylesheets.Items.Add(Recordsets.Stylesheet.TimesNewRoman);
                foreach (Recordsets.Stylesheet ss in stylesheets)
                    this.comboStylesheets.Items.Add(ss);
                this.comboStylesheets.SelectedItem = this.treeProperties.Formatter.Stylesheet;
            }

            private void comboStylesheets_SelectedIndexChanged(object sender, EventArgs e)
            {
                object selected = this.comboStylesheets.SelectedItem;
                // Having no selection, or a selected item that is not a Stylesheet, sets the
                // formatter's stylesheet to null.
                this.treeProperties.Formatter.Stylesheet = selected is Recordsets.Stylesheet ? selected as Recordsets.Stylesheet : null;
            }

        #endregion

        private System.ComponentModel.IContainer components;
        private ProperFormatterPropertyTree treeProperties;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnEditStylesheets;
        private System.Windows.Forms.ComboBox comboStylesheets;
        private LANROTOR.Recordsets.Stylesheets stylesheets;
        private BulletinStyleDialog dialog;
    }
}
