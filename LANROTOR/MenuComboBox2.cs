/*
 * A user control that looks like a drop-down list but opens a context menu in place of the combo
 * box's own list. Choosing a menu item stores it as the selected item and copies its Tag into the
 * combo box's single entry so that the Tag is displayed. It then raises SelectedItemChanged. The
 * DropDown handler and the Closed/timer handlers share the menuVisible flag. Closing the menu
 * starts a 30 ms timer that clears the flag, so a DropDown arriving within that interval does not
 * reopen the menu.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RENVATRA.Dialogs;

namespace LANROTOR
{
    [DefaultEvent("SelectedItemChanged")]
    public class MenuComboBox2 : UserControl
    {
        public event EventHandler SelectedItemChanged;

        protected virtual void OnSelectedItemChanged(EventArgs e)
        {
            if (SelectedItemChanged != null)
                SelectedItemChanged(this, e);
        }

        [Browsable(false), ReadOnly(true)]
        public ToolStripItem SelectedItem
        {
            get { return menu.SelectedItem; }
            set { menu.SelectedItem = value; }
        }

        [Browsable(false), ReadOnly(true)]
        public ToolStripItemCollection Items
        {
            get { return menu.Items; }
        }

        [Browsable(false), ReadOnly(true)]
        public object SelectedObject
        {
            get { return comboBox.SelectedItem; }
            set 
            {
                if (value == null)
                {
                    SelectedItem = null;
                    return;
                }
                // If no item's Tag equals the value, the selection is cleared rather than left on
                // the previous item.
                if (!SelectObject(Items, value))
                    SelectedItem = null;
            }
        }

        /// <summary>
        /// This is a depth-first search that checks each item's Tag before its submenu, so with
        /// duplicate Tags the earliest item in menu order wins. An empty collection returns false.
        /// </summary>
        private bool SelectObject(ToolStripItemCollection collection, object value)
        {
            foreach (ToolStripItem item in collection)
            {
                if (item.Tag != null && item.Tag.Equals(value))
                {
                    menu.SelectedItem = item;
                    return true;
                }
                else if (item is ToolStripMenuItem && SelectObject(((ToolStripMenuItem)item).DropDownItems, value))
                {
                    return true;
                }
            }
            return false;
        }

        public bool UseBlackBorder
        {
            get { return comboBox.UseBlackBorder; }
            set { comboBox.UseBlackBorder = value; }
        }

        private CustomComboBox comboBox;
        internal CustomContextMenuStrip menu;
        private ToolStripMenuItem implicitToolStripMenuItem;

        private void menu_SelectedItemChanged(object sender, EventArgs e)
        {
            // Closed before the handlers run: under Mono a menu stays open after a click whose
            // handler shows a dialog (the feast's question).
            menu.Close();
            object obj = menu.SelectedItem != null ? menu.SelectedItem.Tag : null;
            if (obj == null)
                obj = "";
            // This overwrites the placeholder entry added in the constructor, using "" when the
            // item has no Tag. SelectedObject reads this entry back.
            comboBox.Items[0] = obj;
            comboBox.SelectedIndex = 0;

            OnSelectedItemChanged(EventArgs.Empty);
        }

        private void comboBox_DropDown(object sender, CustomComboDropDownEventArgs e)
        {
            if (!menuVisible)
            {
                Point pos = PointToScreen(new Point(0, comboBox.Height));
                menu.Show(pos);
                menuVisible = true;
            }
            e.IsHandled = true;
        }

        private void menu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // The flag stays set until the next tick, which blocks an immediate reopen from
            // comboBox_DropDown.
            timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // The timer is enabled at creation, so it also ticks once after construction, clearing
            // a flag that is already false.
            menuVisible = false;
            timer.Stop();
        }

        private System.ComponentModel.IContainer components;
        private Timer timer;
        private bool menuVisible;

        public MenuComboBox2()
        {
            InitializeComponent();
            // This is the placeholder that menu_SelectedItemChanged writes through Items[0];
            // without it that index would be out of range.
            comboBox.Items.Add("");
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.implicitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.comboBox = new LANROTOR.CustomComboBox();
            this.menu = new RENVATRA.Dialogs.CustomContextMenuStrip();
            this.SuspendLayout();
            // 
            // implicitToolStripMenuItem
            // 
            this.implicitToolStripMenuItem.Name = "implicitToolStripMenuItem";
            this.implicitToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.implicitToolStripMenuItem.Text = "Implicit";
            // 
            // timer
            // 
            this.timer.Enabled = true;
            this.timer.Interval = 30;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // comboBox
            // 
            this.comboBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox.Location = new System.Drawing.Point(0, 0);
            this.comboBox.Name = "comboBox";
            this.comboBox.Size = new System.Drawing.Size(141, 21);
            this.comboBox.TabIndex = 0;
            this.comboBox.UseBlackBorder = false;
            this.comboBox.DropDown += new LANROTOR.CustomComboDropDownEventHandler(this.comboBox_DropDown);
            // 
            // menu
            // 
            this.menu.Name = "menu";
            this.menu.SelectedItem = null;
            this.menu.ShowImageMargin = false;
            this.menu.Size = new System.Drawing.Size(36, 4);
            this.menu.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.menu_Closed);
            this.menu.SelectedItemChanged += new System.EventHandler(this.menu_SelectedItemChanged);
            // 
            // MenuComboBox2
            // 
            this.Controls.Add(this.comboBox);
            this.Name = "MenuComboBox2";
            this.Size = new System.Drawing.Size(141, 35);
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // The control's height is pinned to the docked combo box, so the designer's 35-pixel
            // height shrinks to the combo's height.
            if (this.Height != comboBox.Height)
                this.Height = comboBox.Height;
            base.OnSizeChanged(e);
        }
    }
}
