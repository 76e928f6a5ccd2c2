using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR.Dialogs
{
    [DefaultEvent("CopyrightsChanged")]
    public sealed class CopyrightsView : UserControl
    {
        //instance fields
        private Hymnal hymnal;
        private StanzaCollection stanzas;
        private CreditType[] validTypes;
        private CopyrightCollection copyrights;
        /// <summary>
        /// Starts true to match the panel's designer AutoSize, so the flag and the panel agree from
        /// construction.
        /// </summary>
        private bool autoSize = true;

        private IContainer components;
        private Button btnEditCopyrights;
        private Label labelCopyrights;
        private Panel panelContainer;

        #region Constructors
        public CopyrightsView()
        {
            this.InitializeComponent();
            // The label copies the control's back color here, and OnBackColorChanged keeps it in
            // step afterwards.
            this.labelCopyrights.BackColor = this.BackColor;
            this.labelCopyrights.Width = this.Width;
        }
        #endregion Constructors

        #region Public Methods
        /// <summary>
        /// Must be called before the edit button is used, because the click passes these values to
        /// the dialog.
        /// </summary>
        public void Init(StanzaCollection stanzas, CreditType[] validTypes, Hymnal hymnal)
        {
            this.hymnal = hymnal;
            this.stanzas = stanzas;
            this.validTypes = validTypes;
        }
        #endregion Public Methods

        #region Events
        private EventHandler cd;
        public event EventHandler CopyrightsChanged
        {
             [MethodImpl(MethodImplOptions.Synchronized)]
             add {this.cd += value;}
             [MethodImpl(MethodImplOptions.Synchronized)]
             remove {this.cd -= value;}
        }

        protected void OnCopyrightsChanged(EventArgs e)
        {
            // A null delegate means no subscribers, so nothing is invoked.
            if(this.cd != null) {this.cd(this,e);}
        }
        #endregion Events

        #region Properties
        [Browsable(false)]
        [ReadOnly(true)]
        public CopyrightCollection CopyrightCollection
        {
            get {return this.copyrights;}
            set
            {
                // Assigning the same instance does nothing and raises no event. A null value that
                // differs from the current one throws on ToString.
                if(object.ReferenceEquals(this.copyrights, value) == false)
                {
                    this.copyrights = value;
                    this.labelCopyrights.Text = value.ToString(null, null, true);
                    this.OnCopyrightsChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// When true, the control's height follows the panel. When false, the panel's height
        /// follows the control.
        /// </summary>
        public bool AutoSize2
        {
            get {return this.autoSize;}
            set
            {
                if(this.autoSize != value)
                {
                    this.autoSize = value;
                    this.panelContainer.AutoSize = value;
                    // Raised so that, with auto size turned off, OnSizeChanged resizes the panel
                    // right away.
                    this.OnSizeChanged(EventArgs.Empty);
                }
            }
        }
        #endregion Properties

        #region Control Event Handlers
        private void panelContainer_SizeChanged(object sender, EventArgs e)
        {
            this.labelCopyrights.Width = this.panelContainer.ClientSize.Width;
            // Right-aligns the button to the control's width and places it 3 pixels below the
            // panel; with the designer sizes, Left = 393 - 108 = 285.
            this.btnEditCopyrights.Left = this.Width - this.btnEditCopyrights.Width;
            this.btnEditCopyrights.Top = this.panelContainer.Height + 3;
            if(this.autoSize == true)
            {
                // With the designer sizes, a 30-pixel panel and 23-pixel button give 30 + 23 + 3 =
                // 56.
                this.Height = this.panelContainer.Height + (this.btnEditCopyrights.Height + 3);
            }
        }

        private void btnEditCopyrights_Click(object sender, EventArgs e)
        {
            // The dialog edits a clone, so Cancel leaves the shown collection unchanged; the using
            // block disposes the dialog either way.
            using(CopyrightsDialog dlg = new CopyrightsDialog(this.copyrights.Clone(), this.stanzas, this.validTypes, this.hymnal))
            {
                if(dlg.ShowDialog() == DialogResult.OK)
                {
                    this.CopyrightCollection = dlg.Copyrights;
                }
            }
        }
        #endregion Control Event Handlers

        #region Overrides
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            // Keeps the label's background the same as the control's after every change.
            this.labelCopyrights.BackColor = this.BackColor;
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if(this.autoSize == false)
            {
                // The panel takes the rest of the height: 72 - (23 + 3) = 46.
                this.panelContainer.Height = this.Height - (this.btnEditCopyrights.Height + 3);
            }
        }
        protected override void Dispose(bool disposing)
        {
            // Only the managed components container is released here; the child controls are left
            // to the base Dispose.
            if(disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Overrides

        #region Component Designer generated code
        /// <summary>
        /// Puts the label inside the top-docked panel and adds the panel and button to the control,
        /// with layout suspended until every control is set up.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnEditCopyrights = new Button();
            this.labelCopyrights = new Label();
            this.panelContainer = new Panel();
            this.panelContainer.SuspendLayout();
            this.SuspendLayout();
            //
            // btnEditCopyrights
            //
            this.btnEditCopyrights.Location = new Point(285, 49);
            this.btnEditCopyrights.Name = "btnEditCopyrights";
            this.btnEditCopyrights.Size = new Size(108, 23);
            this.btnEditCopyrights.TabIndex = 1;
            this.btnEditCopyrights.Text = "Edit Copyrights...";
            this.btnEditCopyrights.UseVisualStyleBackColor = true;
            this.btnEditCopyrights.Click += new EventHandler(this.btnEditCopyrights_Click);
            //
            // labelCopyrights
            //
            this.labelCopyrights.AutoSize = true;
            this.labelCopyrights.Location = new Point(0, 0);
            this.labelCopyrights.Name = "labelCopyrights";
            this.labelCopyrights.Size = new Size(78, 13);
            this.labelCopyrights.TabIndex = 2;
            this.labelCopyrights.Text = "labelCopyrights";
            //
            // panelContainer
            //
            this.panelContainer.AutoSize = true;
            this.panelContainer.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.panelContainer.Controls.Add(this.labelCopyrights);
            this.panelContainer.Dock = DockStyle.Top;
            this.panelContainer.Location = new Point(0, 0);
            this.panelContainer.Name = "panelContainer";
            this.panelContainer.Size = new Size(393, 30);
            this.panelContainer.TabIndex = 3;
            this.panelContainer.SizeChanged += new EventHandler(this.panelContainer_SizeChanged);
            //
            // CopyrightsView
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelContainer);
            this.Controls.Add(this.btnEditCopyrights);
            this.Name = "CopyrightsView";
            this.Size = new Size(393, 72);
            this.panelContainer.ResumeLayout(false);
            this.panelContainer.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion Component Designer generated code
    }
}
