/*
 * A modal dialog lists a hymn's stanzas as checkboxes so the user can choose which ones to use.
 * The constructor fills the list from hymn.Stanzas and then applies a starting selection through
 * SelectedStanzas. The getter of that property builds a new collection from the checked items each
 * time it is read. The ItemCheck handler disables OK whenever no stanza would remain checked.
 */
using System;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
    public sealed class SelectStanzasDialog : RENVATRA.Dialogs.DialogBase
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelInstructions;
        private System.Windows.Forms.CheckedListBox listStanzas;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelInstructions = new System.Windows.Forms.Label();
            this.listStanzas = new System.Windows.Forms.CheckedListBox();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(86, 201);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(167, 201);
            // 
            // labelInstructions
            // 
            this.labelInstructions.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelInstructions.Location = new System.Drawing.Point(16, 16);
            this.labelInstructions.Name = "labelInstructions";
            this.labelInstructions.Size = new System.Drawing.Size(222, 27);
            this.labelInstructions.TabIndex = 1;
            this.labelInstructions.Text = "Select the Stanzas that you wish to see for this hymn.";
            // 
            // listStanzas
            // 
            this.listStanzas.CheckOnClick = true;
            this.listStanzas.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listStanzas.FormattingEnabled = true;
            this.listStanzas.IntegralHeight = false;
            this.listStanzas.Location = new System.Drawing.Point(16, 43);
            this.listStanzas.Name = "listStanzas";
            this.listStanzas.Size = new System.Drawing.Size(222, 155);
            this.listStanzas.TabIndex = 5;
            this.listStanzas.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listStanzas_ItemCheck);
            // 
            // SelectStanzasDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(254, 238);
            this.Controls.Add(this.listStanzas);
            this.Controls.Add(this.labelInstructions);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "SelectStanzasDialog";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Lutheran Service Builder - Stanzas";
            this.Controls.SetChildIndex(this.labelInstructions, 0);
            this.Controls.SetChildIndex(this.listStanzas, 0);
            this.Controls.SetChildIndex(this.btnOK, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.ResumeLayout(false);

        }

        public SelectStanzasDialog(Hymn hymn)
            : this(hymn, null)
        {
        }

        public SelectStanzasDialog(Hymn hymn, StanzaCollection selectedStanzas)
        {
            this.InitializeComponent();
            this.labelInstructions.Text = string.Format("Select the Stanzas of \"{0}\" that you would like to use.", hymn.name);

            if (selectedStanzas == null)
            {
                // When no selection is passed in, every stanza starts checked.
                selectedStanzas = hymn.Stanzas.GetCollection();
            }

            foreach (Stanza stanza in hymn.Stanzas)
            {
                this.listStanzas.Items.Add(stanza);
            }

            // This must run after the items are added, because the setter only walks items already
            // in the list; stanzas not in value end up unchecked.
            this.SelectedStanzas = selectedStanzas;
        }

        public StanzaCollection SelectedStanzas
        {
            get
            {
                StanzaCollection retVal = new StanzaCollection();

                foreach (Stanza stanza in listStanzas.CheckedItems)
                {
                    retVal.Add(stanza);
                }

                return retVal;
            }
            set
            {
                for (int i = 0; i < listStanzas.Items.Count; i++)
                {
                    listStanzas.SetItemChecked(i, value.Contains((Stanza)listStanzas.Items[i]));
                }
            }
        }

        private void listStanzas_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            bool okEnabled = false;
            for (int x = 0; x < listStanzas.Items.Count; x++)
            {
                // ItemCheck fires before the check state changes, so the clicked item's new state
                // comes from e.NewValue instead of GetItemChecked. For example, unchecking the
                // only checked item of three leaves okEnabled false, which disables OK.
                if (x == e.Index)
                {
                    if (e.NewValue == CheckState.Checked)
                    {
                        okEnabled = true;
                    }
                }
                else
                {
                    if (listStanzas.GetItemChecked(x))
                    {
                        okEnabled = true;
                    }
                }
            }

            this.btnOK.Enabled = okEnabled;
        }
    }
}
