/*
 * Stacks a header-only ListView above the inherited surface control and keeps both as wide as the
 * columns need. The constructor sizes the header strip and moves surface below it. After that,
 * column drags, size changes and layout passes all go through SetColumnWidth, which recomputes the
 * shared width and refreshes surface. MinWidth reports the same column total.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using RENVATRA.Dialogs;

namespace LANROTOR
{
    /// <summary>
    ///  See comments at top of CustomTreeView2.cs.
    /// </summary>
    public class CustomListView2 : CustomTreeView2
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        protected ListView listView;

        public CustomListView2() 
        {
            // Required for Windows.Forms Class Composition Designer support
            InitializeComponent();

            // The header height scales with the display: a factor of 1.25 gives 25 pixels, and the
            // cast truncates any fraction.
            listView.Height = (int)(20.0f * RENVATRA.Utilities.AutoScaleFactor.Height);
            surface.Top = listView.Height;
            SetSurfaceOffset();
            SetColumnWidth(false);
        }

        public ListView.ColumnHeaderCollection Columns
        {
            get { return listView.Columns; }
        }

        /// <summary>
        /// Both width events refresh even when the total width is unchanged, so surface redraws
        /// when one column grows while another shrinks by the same amount.
        /// </summary>
        private void listView_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            SetColumnWidth(true);
        }

        private void listView_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            SetColumnWidth(true);
        }

        protected override int MinWidth
        {
            get
            {
                int w = 0;
                // listView is null until InitializeComponent runs, so a call that arrives earlier
                // falls back to base.MinWidth.
                if (listView != null)
                    foreach (ColumnHeader column in Columns)
                        w += column.Width;
                return Math.Max(w, base.MinWidth);
            }
        }


        private void SetColumnWidth(bool alwaysRefresh)
        {
            int w = 0;
            foreach (ColumnHeader column in Columns)
                w += column.Width;
            // Example: columns of 100 and 150 in a 200-wide client give 250, then 270 after the
            // scroll bar allowance; a 300-wide client gives 320.
            w = Math.Max(w, ClientSize.Width);
            w += 20;   // Account for scroll bar.
            listView.Width = w;
            if (surface.Width != w)
                surface.Width = w;  // HardRefresh is called here!
            else if (alwaysRefresh)
                HardRefresh();
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            if (listView != null)
                SetColumnWidth(false);
            base.OnSizeChanged (e);
        }

        protected override void OnLayout(System.Windows.Forms.LayoutEventArgs e)
        {
            base.OnLayout (e);
            if (listView != null)
                SetColumnWidth(false);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.listView = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // treeView
            // 
            this.surface.Size = new System.Drawing.Size(159, 13);
            // 
            // listView
            // 
            this.listView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.Name = "listView";
            this.listView.Scrollable = false;
            this.listView.Size = new System.Drawing.Size(165, 29);
            this.listView.TabIndex = 6;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.listView_ColumnWidthChanged);
            this.listView.ColumnWidthChanging += new System.Windows.Forms.ColumnWidthChangingEventHandler(this.listView_ColumnWidthChanging);
            // 
            // CustomListView2
            // 
            this.Controls.Add(this.listView);
            this.Drawing = RENVATRA.Dialogs.CustomDrawing.HotOne;
            this.EnableDrag = false;
            this.LabelEdit = false;
            this.Name = "CustomListView2";
            this.ShowButtons = false;
            this.ShowHandles = RENVATRA.Dialogs.YesNoAuto.No;
            this.Size = new System.Drawing.Size(159, 108);
            this.Toggle = RENVATRA.Dialogs.NodeToggleAgent.None;
            this.Controls.SetChildIndex(this.surface, 0);
            this.Controls.SetChildIndex(this.listView, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
