/*
 * Context menu strips whose nested drop-downs share one selection. Each CustomMenuItem gets its
 * own CustomContextMenuStrip drop-down whose Tag points back to the item, and Root follows those
 * links up to the top strip. A click at any level is passed to the top strip's SelectItem, which
 * stores the item there and raises SelectedItemChanged from that top strip, so listeners should
 * subscribe on it.
 */
namespace RENVATRA.Dialogs
{
    using System;
    using System.Windows.Forms;

    public sealed class CustomContextMenuStrip : ContextMenuStrip
    {
        ToolStripItem selectedItem;

        public CustomContextMenuStrip()
        {
            this.ShowImageMargin = false;
            this.RenderMode = ToolStripRenderMode.ManagerRenderMode;
        }

        public ToolStripItem SelectedItem
        {
            // Reads and writes go through Root, so a drop-down at any depth sees the same
            // selection as the top strip.
            get { return Root.selectedItem; }
            set
            {
                if (Root.selectedItem != value)
                {
                    Root.selectedItem = value;
                    // Raised only on a real change, and by the strip whose setter ran, not by
                    // Root.
                    this.OnSelectedItemChanged(EventArgs.Empty);
                }
            }
        }

        #region SelectedItemChanged event
        EventHandler onSelectedItemChanged;
        public event EventHandler SelectedItemChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this.onSelectedItemChanged += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this.onSelectedItemChanged -= value; }
        }
        protected internal void OnSelectedItemChanged(EventArgs e)
        {
            if (this.onSelectedItemChanged != null)
            {
                this.onSelectedItemChanged(this, e);
            }
        }
        #endregion

        protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
        {
            base.OnItemClicked(e);
            Root.SelectItem(e.ClickedItem);
        }

        internal void SelectItem(ToolStripItem item)
        {
            // A CustomMenuItem with Selectable set to false is ignored; items of other types go on
            // to the next check.
            if (!(item is CustomMenuItem) || ((CustomMenuItem)item).Selectable)
            {
                // An item with a non-empty drop-down only opens a submenu and is never selected.
                // Every CustomMenuItem has a drop-down, so it counts as a leaf only while that
                // drop-down holds no items.
                if ((item is ToolStripMenuItem) && (((ToolStripMenuItem)item).DropDown != null) && (((ToolStripMenuItem)item).DropDown.Items.Count > 0))
                {
                    return;
                }
                item.Select();
                this.SelectedItem = item;
            }
        }

        protected CustomContextMenuStrip Root
        {
            get
            {
                // Steps up from a strip to the item in its Tag and then to that item's owner
                // strip. It stops at a strip with no Tag, or at one whose item sits outside a
                // CustomContextMenuStrip.
                CustomContextMenuStrip ret = this;
                while (ret.Tag != null)
                {
                    if (!(((ToolStripItem)ret.Tag).Owner is CustomContextMenuStrip))
                    {
                        break;
                    }

                    ret = (CustomContextMenuStrip)((ToolStripItem)ret.Tag).Owner;
                }

                return ret;
            }
        }
    }

    public sealed class CustomMenuItem : ToolStripMenuItem
    {
        public bool Selectable = true;

        public CustomMenuItem(object tag) : base(tag == null ? "" : tag.ToString())
        {
            this.Tag = tag;
            this.DropDown = new CustomContextMenuStrip();
            this.DropDown.Tag = this;
        }
    }
}
