/*
 * Provides a tab where the user picks or creates one of their own elements in a record tree, edits
 * it in an element editor, and attaches it to a service element as an ElementPackage.
 * ShowUserWrittenTab must run first: it stores the service element, reloads the tree from the
 * user's element recordset, preselects any element already attached and copies the text/music
 * choice into the editor. Tree selections go through EditElement, which keeps the edited element
 * in a field shared by the attach handlers, WriteMyOwn and the text/music handler. Text/music
 * changes flow back to the service element only while the edited element is the attached one.
 */
using LANROTOR.Recordsets;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LANROTOR.Tasks.ContentTask
{
    #region UserWrittenTab class
    /// <summary>A control that allows the user to edit user-written resources (elements).</summary>
    /// <remarks>Public events: Revert. Also ElementPackage must be assigned to ServiceElement.Package to save user-written content.</remarks>
    public sealed class UserWrittenTab : UserControl
    {
        #region Fields
        private TheApp theApp;
        private Preferences preferences;
        /// <summary>
        /// The service element this tab edits. ShowUserWrittenTab sets it, and EditElement, the
        /// attach handlers, WriteMyOwn and the text/music handler read it.
        /// </summary>
        private ServiceElement selectedElement;
        /// <summary>
        /// The user element currently in the editor. Only EditElement assigns it, and only with a
        /// non-null value, so once set it is never cleared.
        /// </summary>
        private Element element;

        private IContainer components;
        private RENVATRA.Dialogs.CustomSplitContainer splitUserWritten;
        private CustomGroupBox groupUserWrittenFind;
        private Panel panelFillGroup1;
        private RecordTreeEx treeUserElements;
        private LinkLabel linkSelectUserWrittenResource;
        private ServiceElementTitle setUserWritten;
        private LinkLabel linkUserWrittenNew;
        private LinkLabel linkUserWrittenRevert;
        private MyElementEditor elementEditor;
        private Panel panelUserWrittenTitle;
        private Label labelUserWrittenTitle;

        #endregion
        #region Constructor
        /// <summary>Construct the UserWrittenTab.</summary>
        public UserWrittenTab(TheApp theApp)
        {
            InitializeComponent();
            this.theApp = theApp;
            // Cached because it also supplies the user element recordset that the tree displays.
            this.preferences = theApp.preferences;
            preferences.PreferenceChanged += new PreferenceChangedEventHandler(preferences_PreferenceChanged);
            // The current preferences are applied once at construction rather than waiting for the
            // first change.
            DisplayPreferences(PreferenceField.All);
        }
        #endregion
        #region Private methods

        private void preferences_PreferenceChanged(object sender, PreferenceChangedEventArgs e)
        {
            DisplayPreferences(e.Fields);
        }
        private void DisplayPreferences(PreferenceField fields)
        {
        }
        #endregion
        #region Public properties

        // Attach to the Click event of this LinkLabel to be notified here that the user wants to delete the user's version of the element, and revert to the standard content.
        public event LinkLabelLinkClickedEventHandler Revert
        {
            // Revert has no backing delegate of its own. Handlers go straight onto the link's
            // LinkClicked, so the sender is the LinkLabel and nothing fires while the link is
            // hidden.
            add { linkUserWrittenRevert.LinkClicked += value; }
            remove { linkUserWrittenRevert.LinkClicked -= value; }
        }
        /// <summary>Set the element and show the user-written tab.</summary>
        public void ShowUserWrittenTab(ServiceElement element)
        {
            selectedElement = element;
            // A null argument is still stored, which clears selectedElement, but nothing on screen
            // is updated.
            if (selectedElement == null) { return; }
            setUserWritten.ServiceElement = selectedElement;
            // The tree is rebuilt from the user's elements on every call, so records added since
            // the last call appear.
            treeUserElements.DisplayRecordset(preferences.Hymnals.User.Elements, "Element");
            // A package of another type, or none, gives null here. The tree then keeps whatever
            // selection it had.
            ElementPackage package = (ElementPackage)(selectedElement.Package is ElementPackage ? selectedElement.Package : null);
            if (package != null)
            {
                treeUserElements.SelectedRecord = package.Element;
            }
            // The editor takes the service element's current text/music choice, so the editor and
            // the item start in step.
            elementEditor.TextMusic = selectedElement.TextMusic;
            linkUserWrittenRevert.Visible = element.HasCustomContent;
        }

        #endregion
        #region User events

        /// <summary>
        /// Appends through the tree with the same argument the NewRecord handler uses. The designer
        /// starts this link hidden.
        /// </summary>
        private void linkUserWrittenNew_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            treeUserElements.AppendNew(true);
        }

        private void treeUserElements_RecordSelected(object sender, RecordTreeEventArgs e)
        {
            // Records that are not Elements pass null, which hides the editor.
            EditElement(e.Record is Element ? (Element)e.Record : null);
        }

        private void EditElement(Element element)
        {
            if (element != null)
            {
                this.element = element;
                labelUserWrittenTitle.Text = this.element.name;
                elementEditor.Element = this.element;
                // This reads selectedElement.Package, so tree selections are expected only after
                // ShowUserWrittenTab has stored a service element.
                ElementPackage package = (ElementPackage)(selectedElement.Package is ElementPackage ? selectedElement.Package : null);
                // True only when the element picked in the tree is the one attached to the service
                // element. Editing any other user element leaves the item's text/music choice
                // alone.
                elementEditor.UseTextMusic = (package != null && package.Element != null && package.Element.id.Equals(element.id));
            }
            // A null element hides the editor but leaves this.element unchanged, so "Select this
            // resource." still attaches the previously edited element.
            elementEditor.Visible = element != null;
        }

        private void linkSelectUserWrittenResource_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (element != null)
            {
                // Each attach builds a fresh ElementPackage, replacing whatever package the
                // service element held before.
                this.selectedElement.Package = new ElementPackage(this.element);
            }
        }

        /// <summary>
        /// Same effect as the select link: the element last shown in the editor becomes the service
        /// element's package.
        /// </summary>
        private void treeUserElements_DoubleClick(object sender, RENVATRA.Dialogs.CustomTreeViewEventArgs e)
        {
            if (element != null)
            {
                selectedElement.Package = new ElementPackage(this.element);
            }
        }

        private void treeUserElements_NewRecord(object sender, EventArgs e)
        {
            treeUserElements.AppendNew(true);
        }
        #endregion
        #region Public access

        /// <summary>
        /// Pass-through to the editor with no copy kept here, so a read returns whatever the editor
        /// shows, including the value set by ShowUserWrittenTab.
        /// </summary>
        public TextMusic TextMusic { get { return elementEditor.TextMusic; } set { elementEditor.TextMusic = value; } }

        /// <summary>Display the next available element for editing, and allow the user to simply start keying text without creating new records.</summary>
        internal void WriteMyOwn()
        {
            // The returned node's Tag is cast straight to Element, so the tree must tag new nodes
            // with their Element record.
            RENVATRA.INode node = treeUserElements.AppendNew(false);
            // EditElement must run first so that this.element is the new record before it is
            // wrapped in the package below.
            EditElement((Element)node.Tag);
            if (element != null)
            {
                this.selectedElement.Package = new ElementPackage(this.element);
            }
            // Focus moves to the editor so the user can start typing without clicking first.
            elementEditor.Focus();
        }

        /// <summary>
        /// A service element whose package is not an ElementPackage ignores editor changes. For
        /// example, if element 7 is attached and element 9 is in the editor, the item's text/music
        /// stays as it was.
        /// </summary>
        private void elementEditor_TextMusicChanged(object sender, EventArgs e)
        {
            ElementPackage package = (ElementPackage)(selectedElement.Package is ElementPackage ? selectedElement.Package : null);
            if (package != null)
            {
                // Only edits to the attached element are copied to the service element. Changing
                // text/music on another element in the tree does not change the item.
                if (package.Element.id.Equals(element.id))
                {
                    selectedElement.TextMusic = elementEditor.TextMusic;
                }
            }
        }
        /// <summary>
        /// Unlike ShowUserWrittenTab, this reloads only the tree. It does not reselect the attached
        /// element or change the editor.
        /// </summary>
        internal void OnDataImported()
        {
            // The reload makes imported user elements appear in the tree.
            treeUserElements.DisplayRecordset(preferences.Hymnals.User.Elements, "Element");
        }
        #endregion
        #region Component Designer generated code

        /// <summary>
        /// The designer container is disposed only on an explicit Dispose call, not from a
        /// finalizer. The base class then releases the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the left panel (service element title, tree group and three bottom-docked links)
        /// and the right panel (title label above the editor), with layout suspended while controls
        /// are added. Panel1 is fixed, so resizing changes only the editor side. The tree starts
        /// disabled, and the new and revert links start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitUserWritten = new RENVATRA.Dialogs.CustomSplitContainer();
            this.groupUserWrittenFind = new CustomGroupBox();
            this.panelFillGroup1 = new Panel();
            this.treeUserElements = new RecordTreeEx();
            this.linkSelectUserWrittenResource = new LinkLabel();
            this.setUserWritten = new ServiceElementTitle();
            this.linkUserWrittenNew = new LinkLabel();
            this.linkUserWrittenRevert = new LinkLabel();
            this.elementEditor = new MyElementEditor();
            this.panelUserWrittenTitle = new Panel();
            this.labelUserWrittenTitle = new Label();
            this.splitUserWritten.Panel1.SuspendLayout();
            this.splitUserWritten.Panel2.SuspendLayout();
            this.splitUserWritten.SuspendLayout();
            this.groupUserWrittenFind.SuspendLayout();
            this.panelFillGroup1.SuspendLayout();
            this.panelUserWrittenTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitUserWritten
            // 
            this.splitUserWritten.Cursor = Cursors.Default;
            this.splitUserWritten.Dock = DockStyle.Fill;
            this.splitUserWritten.FixedPanel = FixedPanel.Panel1;
            this.splitUserWritten.Location = new Point(0, 0);
            this.splitUserWritten.Name = "splitUserWritten";
            this.splitUserWritten.Panel1.Controls.Add(this.groupUserWrittenFind);
            this.splitUserWritten.Panel1.Controls.Add(this.linkSelectUserWrittenResource);
            this.splitUserWritten.Panel1.Controls.Add(this.setUserWritten);
            this.splitUserWritten.Panel1.Controls.Add(this.linkUserWrittenNew);
            this.splitUserWritten.Panel1.Controls.Add(this.linkUserWrittenRevert);
            this.splitUserWritten.Panel1MinSize = 208;
            this.splitUserWritten.Panel2.Controls.Add(this.elementEditor);
            this.splitUserWritten.Panel2.Controls.Add(this.panelUserWrittenTitle);
            this.splitUserWritten.Size = new Size(812, 456);
            this.splitUserWritten.SplitterDistance = 228;
            this.splitUserWritten.SplitterWidth = 16;
            this.splitUserWritten.TabIndex = 19;
            // 
            // groupUserWrittenFind
            // 
            this.groupUserWrittenFind.AutoSizeLabel = true;
            this.groupUserWrittenFind.BorderColor = Color.Black;
            this.groupUserWrittenFind.BorderOpacity = 60;
            this.groupUserWrittenFind.BorderRadius = 6;
            this.groupUserWrittenFind.BorderSmoothingMode = SmoothingMode.HighQuality;
            this.groupUserWrittenFind.BorderWeight = 1F;
            this.groupUserWrittenFind.Controls.Add(this.panelFillGroup1);
            this.groupUserWrittenFind.Dock = DockStyle.Fill;
            this.groupUserWrittenFind.Font = new Font("Verdana", 7.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.groupUserWrittenFind.Location = new Point(0, 38);
            this.groupUserWrittenFind.Name = "groupUserWrittenFind";
            this.groupUserWrittenFind.Padding = new Padding(6);
            this.groupUserWrittenFind.Size = new Size(228, 364);
            this.groupUserWrittenFind.TabIndex = 1;
            this.groupUserWrittenFind.TabStop = false;
            this.groupUserWrittenFind.Text = "Find an existing user resource.";
            this.groupUserWrittenFind.UseCustomDrawing = true;
            // 
            // panelFillGroup1
            // 
            this.panelFillGroup1.Controls.Add(this.treeUserElements);
            this.panelFillGroup1.Dock = DockStyle.Fill;
            this.panelFillGroup1.Location = new Point(6, 19);
            this.panelFillGroup1.Name = "panelFillGroup1";
            this.panelFillGroup1.Padding = new Padding(6);
            this.panelFillGroup1.Size = new Size(216, 339);
            this.panelFillGroup1.TabIndex = 0;
            // 
            // treeUserElements
            // 
            this.treeUserElements.Dock = DockStyle.Fill;
            this.treeUserElements.Enabled = false;
            this.treeUserElements.EnableDrag = true;
            this.treeUserElements.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.treeUserElements.Location = new Point(6, 6);
            this.treeUserElements.Name = "treeUserElements";
            this.treeUserElements.SelectedRecord = null;
            this.treeUserElements.ShowButtons = true;
            this.treeUserElements.Size = new Size(204, 327);
            this.treeUserElements.TabIndex = 0;
            this.treeUserElements.DoubleClick += new RENVATRA.Dialogs.CustomTreeViewEventHandler(this.treeUserElements_DoubleClick);
            this.treeUserElements.NewRecord += new EventHandler(this.treeUserElements_NewRecord);
            this.treeUserElements.RecordSelected += new RecordTreeEventHandler(this.treeUserElements_RecordSelected);
            // 
            // linkSelectUserWrittenResource
            // 
            this.linkSelectUserWrittenResource.AutoEllipsis = true;
            this.linkSelectUserWrittenResource.Dock = DockStyle.Bottom;
            this.linkSelectUserWrittenResource.Font = new Font("Verdana", 7.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.linkSelectUserWrittenResource.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkSelectUserWrittenResource.LinkColor = Color.FromArgb(61, 79, 145);
            this.linkSelectUserWrittenResource.Location = new Point(0, 402);
            this.linkSelectUserWrittenResource.Name = "linkSelectUserWrittenResource";
            this.linkSelectUserWrittenResource.Size = new Size(228, 18);
            this.linkSelectUserWrittenResource.TabIndex = 2;
            this.linkSelectUserWrittenResource.TabStop = true;
            this.linkSelectUserWrittenResource.Text = "Select this resource.";
            this.linkSelectUserWrittenResource.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkSelectUserWrittenResource_LinkClicked);
            // 
            // setUserWritten
            // 
            this.setUserWritten.BackColor = Color.FromArgb(195, 195, 195);
            this.setUserWritten.Dock = DockStyle.Top;
            this.setUserWritten.Location = new Point(0, 0);
            this.setUserWritten.Name = "setUserWritten";
            this.setUserWritten.ServiceElement = null;
            this.setUserWritten.Size = new Size(228, 38);
            this.setUserWritten.TabIndex = 0;
            // 
            // linkUserWrittenNew
            // 
            this.linkUserWrittenNew.AutoEllipsis = true;
            this.linkUserWrittenNew.Dock = DockStyle.Bottom;
            this.linkUserWrittenNew.Font = new Font("Verdana", 7.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.linkUserWrittenNew.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkUserWrittenNew.LinkColor = Color.FromArgb(61, 79, 145);
            this.linkUserWrittenNew.Location = new Point(0, 420);
            this.linkUserWrittenNew.Name = "linkUserWrittenNew";
            this.linkUserWrittenNew.Size = new Size(228, 18);
            this.linkUserWrittenNew.TabIndex = 3;
            this.linkUserWrittenNew.TabStop = true;
            this.linkUserWrittenNew.Text = "Create a new user resource.";
            this.linkUserWrittenNew.Visible = false;
            this.linkUserWrittenNew.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkUserWrittenNew_LinkClicked);
            // 
            // linkUserWrittenRevert
            // 
            this.linkUserWrittenRevert.AutoEllipsis = true;
            this.linkUserWrittenRevert.Dock = DockStyle.Bottom;
            this.linkUserWrittenRevert.Font = new Font("Verdana", 7.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.linkUserWrittenRevert.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkUserWrittenRevert.LinkColor = Color.FromArgb(61, 79, 145);
            this.linkUserWrittenRevert.Location = new Point(0, 438);
            this.linkUserWrittenRevert.Name = "linkUserWrittenRevert";
            this.linkUserWrittenRevert.Size = new Size(228, 18);
            this.linkUserWrittenRevert.TabIndex = 5;
            this.linkUserWrittenRevert.TabStop = true;
            this.linkUserWrittenRevert.Text = "Revert.";
            this.linkUserWrittenRevert.Visible = false;
            // 
            // elementEditor
            // 
            this.elementEditor.Dock = DockStyle.Fill;
            this.elementEditor.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.elementEditor.Location = new Point(0, 42);
            this.elementEditor.Name = "elementEditor";
            this.elementEditor.Size = new Size(568, 414);
            this.elementEditor.TabIndex = 1;
            this.elementEditor.TextMusic = TextMusic.All;
            this.elementEditor.TextMusicChanged += new EventHandler(this.elementEditor_TextMusicChanged);
            // 
            // panelUserWrittenTitle
            // 
            this.panelUserWrittenTitle.Controls.Add(this.labelUserWrittenTitle);
            this.panelUserWrittenTitle.Dock = DockStyle.Top;
            this.panelUserWrittenTitle.Location = new Point(0, 0);
            this.panelUserWrittenTitle.Name = "panelUserWrittenTitle";
            this.panelUserWrittenTitle.Padding = new Padding(4, 0, 5, 0);
            this.panelUserWrittenTitle.Size = new Size(568, 42);
            this.panelUserWrittenTitle.TabIndex = 0;
            // 
            // labelUserWrittenTitle
            // 
            this.labelUserWrittenTitle.BackColor = Color.LightGray;
            this.labelUserWrittenTitle.Dock = DockStyle.Top;
            this.labelUserWrittenTitle.Font = new Font("Verdana", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelUserWrittenTitle.Location = new Point(4, 0);
            this.labelUserWrittenTitle.Name = "labelUserWrittenTitle";
            this.labelUserWrittenTitle.Padding = new Padding(3, 0, 0, 0);
            this.labelUserWrittenTitle.Size = new Size(559, 20);
            this.labelUserWrittenTitle.TabIndex = 0;
            this.labelUserWrittenTitle.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // UserWrittenTab
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(195, 195, 195);
            this.Controls.Add(this.splitUserWritten);
            this.Name = "UserWrittenTab";
            this.Size = new Size(812, 456);
            this.splitUserWritten.Panel1.ResumeLayout(false);
            this.splitUserWritten.Panel2.ResumeLayout(false);
            this.splitUserWritten.ResumeLayout(false);
            this.groupUserWrittenFind.ResumeLayout(false);
            this.panelFillGroup1.ResumeLayout(false);
            this.panelUserWrittenTitle.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
    #endregion
}
