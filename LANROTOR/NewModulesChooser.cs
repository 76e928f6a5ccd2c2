/*
 * Shows a prompt listing newly available modules, each checked by default, and lets the user
 * accept or decline by button or by the Y and N keys caught through a keyboard hook. The
 * constructor sizes the window around its generated message and then places the buttons, and later
 * resizes repeat that layout. SelectedModules then returns the descriptions still checked.
 */
using System;

using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using LANROTOR.UpdateServices;

using RENVATRA;
using RENVATRA.Dialogs;

namespace LANROTOR {
  public sealed class NewModulesChooser : DialogBase {

    /// <summary>
    /// Created and installed in the constructor and released in Dispose; it reports key releases to
    /// keyboardHook_KeyUp.
    /// </summary>
    private KeyboardHook keyboardHook;

    public NewModulesChooser(ModuleDescription[] moduleDescriptions) {
      InitializeComponent();

      keyboardHook = new KeyboardHook();
      keyboardHook.KeyUp += new KeyboardHookEventHandler(keyboardHook_KeyUp);
      keyboardHook.Install();

      Bitmap questionIcon = SystemIcons.Question.ToBitmap();
      pictureIcon.Size = questionIcon.Size;
      pictureIcon.Image = questionIcon;

      labelText.Left = pictureIcon.Right + 16;
      // Matches the wording to the count: one module gives "There is 1 new module", three give
      // "There are 3 new modules".
      labelText.Text = String.Format(
          "There {0} {1} new {2} available for " +
          "download.\r\n\r\nWould you like to download them " +
          "now?", moduleDescriptions.Length == 1 ? "is" : "are",
          moduleDescriptions.Length,
          moduleDescriptions.Length == 1 ? "module" : "modules");
      
      listView1.Top = labelText.Bottom + 8;
      listView1.Width = labelText.Width;

      // Width follows the label's right edge; the extra 198 pixels of height hold the list and the
      // button row.
      Size = new Size(labelText.Right + 16, labelText.Bottom + 198);
      RepositionButtons();

      foreach(ModuleDescription moduleDescription in moduleDescriptions) {
        ListViewItem listViewItem = new ListViewItem();
        listViewItem.Text = moduleDescription.name;
        listViewItem.Tag = moduleDescription;
        listViewItem.Checked = true;

        listView1.Items.Add(listViewItem);
      }
    }


    protected override void Dispose(bool disposing) {
      if(disposing) {
        if(keyboardHook != null)
          keyboardHook.Dispose();

        if(components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }


    protected override void OnSizeChanged(EventArgs e) {
      if(Created) {
        RepositionButtons();
        listView1.Size = new Size(Width - 86,
            ClientSize.Height - (listView1.Top + 40));
      }
    }

    private void RepositionButtons() {
      // Buttons sit 62 pixels above the window's bottom, 81 pixels apart from right to left: No,
      // Yes, then Details.
      int top = Height - 62;
      btnCancel.Location  = new Point(Width - 93, top);
      btnOK.Location      = new Point(Width - 174, top);
      btnAdvanced.Location= new Point(Width - 255, top);
    }

    private void keyboardHook_KeyUp(KeyboardHookEventArgs e) {
      if(e.Key == Keys.Y) {
        DialogResult = DialogResult.OK;
      } else if(e.Key == Keys.N) {
        DialogResult = DialogResult.Cancel;
      }
    }

    /// <summary>
    /// Builds a new array from the checked items' tags, in checked-item order; it is empty when
    /// nothing is checked.
    /// </summary>
    public ModuleDescription[] SelectedModules {
      get {
        ListView.CheckedListViewItemCollection selection =
            listView1.CheckedItems;
        ModuleDescription[] moduleDescriptions =
            new ModuleDescription[selection.Count];

        for(int i = 0; i < moduleDescriptions.Length; i++) {
          moduleDescriptions[i] = (ModuleDescription)
              selection[i].Tag;
        }

        return moduleDescriptions;
      }
    }

    #region Windows Form Designer generated code

    private System.ComponentModel.IContainer components;

    private void InitializeComponent() {
      this.btnAdvanced = new System.Windows.Forms.Button();
      this.labelText = new System.Windows.Forms.Label();
      this.pictureIcon = new System.Windows.Forms.PictureBox();
      this.listView1 = new System.Windows.Forms.ListView();
      ((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).BeginInit();
      this.SuspendLayout();
      // 
      // btnOK
      // 
      this.btnOK.Location = new System.Drawing.Point(189, 208);
      this.btnOK.Text = "Yes";
      // 
      // btnCancel
      // 
      this.btnCancel.Location = new System.Drawing.Point(270, 208);
      this.btnCancel.Text = "No";
      // 
      // btnAdvanced
      // 
      this.btnAdvanced.Location = new System.Drawing.Point(108, 206);
      this.btnAdvanced.Name = "btnAdvanced";
      this.btnAdvanced.Size = new System.Drawing.Size(75, 23);
      this.btnAdvanced.TabIndex = 4;
      this.btnAdvanced.Text = "Details...";
      this.btnAdvanced.UseVisualStyleBackColor = true;
      // 
      // labelText
      // 
      this.labelText.AutoSize = true;
      this.labelText.Location = new System.Drawing.Point(59, 11);
      this.labelText.Name = "labelText";
      this.labelText.Size = new System.Drawing.Size(50, 13);
      this.labelText.TabIndex = 5;
      this.labelText.Text = "labelText";
      // 
      // pictureIcon
      // 
      this.pictureIcon.Location = new System.Drawing.Point(11, 11);
      this.pictureIcon.Name = "pictureIcon";
      this.pictureIcon.Size = new System.Drawing.Size(32, 32);
      this.pictureIcon.TabIndex = 6;
      this.pictureIcon.TabStop = false;
      // 
      // listView1
      // 
      this.listView1.CheckBoxes = true;
      this.listView1.Location = new System.Drawing.Point(59, 35);
      this.listView1.Name = "listView1";
      this.listView1.Size = new System.Drawing.Size(277, 165);
      this.listView1.TabIndex = 7;
      this.listView1.UseCompatibleStateImageBehavior = false;
      // 
      // NewModulesChooser
      // 
      this.ClientSize = new System.Drawing.Size(355, 243);
      this.Controls.Add(this.listView1);
      this.Controls.Add(this.labelText);
      this.Controls.Add(this.pictureIcon);
      this.Controls.Add(this.btnAdvanced);
      this.Name = "NewModulesChooser";
      this.Padding = new System.Windows.Forms.Padding(59, 16, 16, 40);
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.Controls.SetChildIndex(this.btnAdvanced, 0);
      this.Controls.SetChildIndex(this.pictureIcon, 0);
      this.Controls.SetChildIndex(this.labelText, 0);
      this.Controls.SetChildIndex(this.listView1, 0);
      this.Controls.SetChildIndex(this.btnOK, 0);
      this.Controls.SetChildIndex(this.btnCancel, 0);
      ((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
    private Button btnAdvanced;
    private Label labelText;
    private PictureBox pictureIcon;
    private ListView listView1;
  }
}
