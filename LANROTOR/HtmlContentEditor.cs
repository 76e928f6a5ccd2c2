/*
 * A WinForms user control that stacks a button panel, a ruler and an HTML document view, and hands
 * most settings, events and commands on to that view and its editor. Bold, italic and indent
 * buttons run document commands. The responsorial buttons first widen the selection to whole lines
 * and collapse any tables that touch it back to their content cell; making a responsorial then
 * wraps the lines in a new two-cell table. Inserting music asks for a file, can convert it to 1
 * bit per pixel, trims it and may slice it, saves each piece as temporary PNG files and pastes IMG
 * markup that points at the previews. The ruler follows horizontal scrolling, and focus that
 * enters the control is passed on to the view.
 */
namespace LANROTOR
{
    #region Imports

    using System;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    using System.Text;
    using System.Windows.Forms;
    using RENVATRA;
    using RENVATRA.Dialogs;
    using RENVATRA.Dialogs.Html;

    #endregion

    /// <summary>
    /// UI wrapper for the html editor.
    /// </summary>
    [DefaultEvent("ContentChanged")]
    public sealed class HtmlContentEditor : UserControl
    {
        #region Fields

        // Identifiers for child controls that need to be accessed in code.

        #region Fields (6)

        // Appearance options.
        protected bool highContrastImagesOnly = true;
        /// <summary>
        /// Backing value for ShowToolbuttons; the panel is collapsed by setting its height, not its
        /// visibility.
        /// </summary>
        private bool showToolbuttons = true;

        /// <summary>
        /// These defaults match the designer, where all of these buttons start visible; only the
        /// property setters change visibility.
        /// </summary>
        protected bool responsoryButtons = true;
        protected bool indentButtons = true;
        /// <summary>
        /// Defaults to false, so the music button starts visible.
        /// </summary>
        protected bool textOnly;
        private LANROTORContentRuler ruler;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Button btnInsertMusic;
        public System.Windows.Forms.Button btnIndent;
        public System.Windows.Forms.Button btnUnindent;
        public System.Windows.Forms.Button btnResponsorial;
        public System.Windows.Forms.Button btnClear;
        public System.Windows.Forms.CheckBox checkItalic;
        public System.Windows.Forms.CheckBox checkBold;
        private System.Windows.Forms.ComboBox comboResponsorial;
        private RENVATRA.Dialogs.Html.HtmlDocumentView htmlBox;
        private System.Windows.Forms.ImageList imageListIcons;
        private System.Windows.Forms.ToolTip toolTip;
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.Button btnRedo;
        public System.Windows.Forms.Button btnUndo;
        private System.Windows.Forms.Button btnSymbol;
        private System.Windows.Forms.Button btnHTML;

        /// <summary>
        /// Created in the constructor and disposed in Dispose. It is used both for drawing
        /// one-character combo entries and as the combo's own font while such an entry is selected.
        /// </summary>
        private System.Drawing.Font symbolFont;
        /// <summary>
        /// The combo's original font, captured before any selection changes it. It is restored for
        /// entries longer than one character and is not disposed here.
        /// </summary>
        private System.Drawing.Font standardFont;

        #endregion Fields

        #endregion Fields

        #region Constructors (1)

        public HtmlContentEditor()
        {
            this.InitializeComponent();
            this.symbolFont = new System.Drawing.Font("LANROTORSymbol", 11);
            this.standardFont = this.comboResponsorial.Font;
        }

        #endregion Constructors

        /// <summary>
        /// Designer layout. Controls docked to the top are laid out in reverse order of adding, so
        /// panelButtons (added last) sits at y 0, the ruler below it at y 24, and htmlBox, added
        /// first, fills what is left from y 40.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HtmlContentEditor));
			this.ruler = new LANROTOR.LANROTORContentRuler();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.btnSymbol = new System.Windows.Forms.Button();
			this.btnRedo = new System.Windows.Forms.Button();
			this.btnUndo = new System.Windows.Forms.Button();
			this.comboResponsorial = new System.Windows.Forms.ComboBox();
			this.btnInsertMusic = new System.Windows.Forms.Button();
			this.btnIndent = new System.Windows.Forms.Button();
			this.btnUnindent = new System.Windows.Forms.Button();
			this.btnResponsorial = new System.Windows.Forms.Button();
			this.btnClear = new System.Windows.Forms.Button();
			this.checkItalic = new System.Windows.Forms.CheckBox();
			this.checkBold = new System.Windows.Forms.CheckBox();
			this.htmlBox = new RENVATRA.Dialogs.Html.HtmlDocumentView();
			this.imageListIcons = new System.Windows.Forms.ImageList(this.components);
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.btnHTML = new System.Windows.Forms.Button();
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// ruler
			// 
			this.ruler.Dock = System.Windows.Forms.DockStyle.Top;
			this.ruler.Location = new System.Drawing.Point(0, 24);
			this.ruler.Name = "ruler";
			this.ruler.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
			this.ruler.ScrollPos = 0;
			this.ruler.Size = new System.Drawing.Size(528, 16);
			this.ruler.TabIndex = 2;
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.btnSymbol);
			this.panelButtons.Controls.Add(this.btnRedo);
			this.panelButtons.Controls.Add(this.btnUndo);
			this.panelButtons.Controls.Add(this.comboResponsorial);
			this.panelButtons.Controls.Add(this.btnHTML);
			this.panelButtons.Controls.Add(this.btnInsertMusic);
			this.panelButtons.Controls.Add(this.btnIndent);
			this.panelButtons.Controls.Add(this.btnUnindent);
			this.panelButtons.Controls.Add(this.btnResponsorial);
			this.panelButtons.Controls.Add(this.btnClear);
			this.panelButtons.Controls.Add(this.checkItalic);
			this.panelButtons.Controls.Add(this.checkBold);
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelButtons.Location = new System.Drawing.Point(0, 0);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(528, 24);
			this.panelButtons.TabIndex = 1;
			// 
			// btnSymbol
			// 
			this.btnSymbol.Font = new System.Drawing.Font("LANROTORSymbol", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnSymbol.Location = new System.Drawing.Point(278, 1);
			this.btnSymbol.Name = "btnSymbol";
			this.btnSymbol.Size = new System.Drawing.Size(24, 23);
			this.btnSymbol.TabIndex = 9;
			this.btnSymbol.Text = "T";
			this.toolTip.SetToolTip(this.btnSymbol, "Insert Cross");
			this.btnSymbol.UseVisualStyleBackColor = true;
			this.btnSymbol.Click += new System.EventHandler(this.btnSymbol_Click);
			// 
			// btnRedo
			// 
			this.btnRedo.Image = ((System.Drawing.Image)(resources.GetObject("btnRedo.Image")));
			this.btnRedo.Location = new System.Drawing.Point(22, 1);
			this.btnRedo.Name = "btnRedo";
			this.btnRedo.Size = new System.Drawing.Size(24, 23);
			this.btnRedo.TabIndex = 1;
			this.toolTip.SetToolTip(this.btnRedo, "Indent");
			this.btnRedo.UseVisualStyleBackColor = true;
			this.btnRedo.Click += new System.EventHandler(this.btnRedo_Click);
			// 
			// btnUndo
			// 
			this.btnUndo.Image = ((System.Drawing.Image)(resources.GetObject("btnUndo.Image")));
			this.btnUndo.Location = new System.Drawing.Point(-1, 1);
			this.btnUndo.Name = "btnUndo";
			this.btnUndo.Size = new System.Drawing.Size(24, 23);
			this.btnUndo.TabIndex = 0;
			this.toolTip.SetToolTip(this.btnUndo, "Unindent");
			this.btnUndo.UseVisualStyleBackColor = true;
			this.btnUndo.Click += new System.EventHandler(this.btnUndo_Click);
			// 
			// comboResponsorial
			// 
			this.comboResponsorial.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.comboResponsorial.FormattingEnabled = true;
			this.comboResponsorial.Items.AddRange(new object[] {
            "L",
            "P",
            "A",
            "C",
            "R",
            "!",
            "@"});
			this.comboResponsorial.Location = new System.Drawing.Point(176, 2);
			this.comboResponsorial.Name = "comboResponsorial";
			this.comboResponsorial.Size = new System.Drawing.Size(45, 21);
			this.comboResponsorial.TabIndex = 5;
			this.comboResponsorial.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.comboResponsorial_DrawItem);
			this.comboResponsorial.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.comboResponsorial_MeasureItem);
			this.comboResponsorial.SelectedIndexChanged += new System.EventHandler(this.comboResponsorial_SelectedIndexChanged);
			// 
			// btnInsertMusic
			// 
			this.btnInsertMusic.Image = ((System.Drawing.Image)(resources.GetObject("btnInsertMusic.Image")));
			this.btnInsertMusic.Location = new System.Drawing.Point(306, 1);
			this.btnInsertMusic.Name = "btnInsertMusic";
			this.btnInsertMusic.Size = new System.Drawing.Size(24, 23);
			this.btnInsertMusic.TabIndex = 10;
			this.toolTip.SetToolTip(this.btnInsertMusic, "Insert Music");
			this.btnInsertMusic.UseVisualStyleBackColor = true;
			this.btnInsertMusic.Click += new System.EventHandler(this.btnInsertMusic_Click);
			// 
			// btnIndent
			// 
			this.btnIndent.Image = ((System.Drawing.Image)(resources.GetObject("btnIndent.Image")));
			this.btnIndent.Location = new System.Drawing.Point(250, 1);
			this.btnIndent.Name = "btnIndent";
			this.btnIndent.Size = new System.Drawing.Size(24, 23);
			this.btnIndent.TabIndex = 8;
			this.toolTip.SetToolTip(this.btnIndent, "Indent");
			this.btnIndent.UseVisualStyleBackColor = true;
			this.btnIndent.Click += new System.EventHandler(this.btnIndent_Click);
			// 
			// btnUnindent
			// 
			this.btnUnindent.Image = ((System.Drawing.Image)(resources.GetObject("btnUnindent.Image")));
			this.btnUnindent.Location = new System.Drawing.Point(227, 1);
			this.btnUnindent.Name = "btnUnindent";
			this.btnUnindent.Size = new System.Drawing.Size(24, 23);
			this.btnUnindent.TabIndex = 7;
			this.toolTip.SetToolTip(this.btnUnindent, "Unindent");
			this.btnUnindent.UseVisualStyleBackColor = true;
			this.btnUnindent.Click += new System.EventHandler(this.btnUnindent_Click);
			// 
			// btnResponsorial
			// 
			this.btnResponsorial.Enabled = false;
			this.btnResponsorial.Image = ((System.Drawing.Image)(resources.GetObject("btnResponsorial.Image")));
			this.btnResponsorial.Location = new System.Drawing.Point(152, 1);
			this.btnResponsorial.Name = "btnResponsorial";
			this.btnResponsorial.Size = new System.Drawing.Size(24, 23);
			this.btnResponsorial.TabIndex = 6;
			this.toolTip.SetToolTip(this.btnResponsorial, "Make Responsorial");
			this.btnResponsorial.UseVisualStyleBackColor = true;
			this.btnResponsorial.Click += new System.EventHandler(this.btnResponsorial_Click);
			// 
			// btnClear
			// 
			this.btnClear.Image = ((System.Drawing.Image)(resources.GetObject("btnClear.Image")));
			this.btnClear.Location = new System.Drawing.Point(129, 1);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(24, 23);
			this.btnClear.TabIndex = 4;
			this.toolTip.SetToolTip(this.btnClear, "Clear Responsorial");
			this.btnClear.UseVisualStyleBackColor = true;
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// checkItalic
			// 
			this.checkItalic.Appearance = System.Windows.Forms.Appearance.Button;
			this.checkItalic.Image = ((System.Drawing.Image)(resources.GetObject("checkItalic.Image")));
			this.checkItalic.Location = new System.Drawing.Point(73, 1);
			this.checkItalic.Name = "checkItalic";
			this.checkItalic.Size = new System.Drawing.Size(24, 23);
			this.checkItalic.TabIndex = 3;
			this.toolTip.SetToolTip(this.checkItalic, "Italics");
			this.checkItalic.UseVisualStyleBackColor = true;
			this.checkItalic.Click += new System.EventHandler(this.checkItalic_Click);
			// 
			// checkBold
			// 
			this.checkBold.Appearance = System.Windows.Forms.Appearance.Button;
			this.checkBold.Image = ((System.Drawing.Image)(resources.GetObject("checkBold.Image")));
			this.checkBold.Location = new System.Drawing.Point(50, 1);
			this.checkBold.Name = "checkBold";
			this.checkBold.Size = new System.Drawing.Size(24, 23);
			this.checkBold.TabIndex = 2;
			this.toolTip.SetToolTip(this.checkBold, "Bold");
			this.checkBold.UseVisualStyleBackColor = true;
			this.checkBold.Click += new System.EventHandler(this.checkBold_Click);
			// 
			// htmlBox
			// 
			this.htmlBox.AutoScroll = true;
			this.htmlBox.BackColor = System.Drawing.SystemColors.Window;
			this.htmlBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.htmlBox.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.htmlBox.DisableTextSelection = false;
			this.htmlBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.htmlBox.FormatPaste = true;
			this.htmlBox.IsContentCopyrighted = false;
			this.htmlBox.Location = new System.Drawing.Point(0, 40);
			this.htmlBox.Name = "htmlBox";
			this.htmlBox.PageLayout = true;
			this.htmlBox.PageWidth = 8F;
			this.htmlBox.ReadOnly = false;
			this.htmlBox.Size = new System.Drawing.Size(528, 336);
			this.htmlBox.TabIndex = 0;
			this.htmlBox.TextPadding = 6;
			this.htmlBox.Zoom = 100;
			this.htmlBox.SelectionChanged += new System.EventHandler(this.htmlBox_SelectionChanged);
			this.htmlBox.Leave += new System.EventHandler(this.htmlBox_Leave);
			this.htmlBox.Scroll += new System.Windows.Forms.ScrollEventHandler(this.htmlBox_Scroll);
			this.htmlBox.Enter += new System.EventHandler(this.htmlBox_Enter);
			// 
			// imageListIcons
			// 
			this.imageListIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListIcons.ImageStream")));
			this.imageListIcons.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListIcons.Images.SetKeyName(0, "");
			this.imageListIcons.Images.SetKeyName(1, "");
			// 
			// btnHTML
			// 
			this.btnHTML.Font = new System.Drawing.Font("Microsoft Sans Serif", 4.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnHTML.Location = new System.Drawing.Point(101, 1);
			this.btnHTML.Margin = new System.Windows.Forms.Padding(0);
			this.btnHTML.Name = "btnHTML";
			this.btnHTML.Size = new System.Drawing.Size(24, 23);
			this.btnHTML.TabIndex = 10;
			this.btnHTML.Text = "html";
			this.btnHTML.UseVisualStyleBackColor = true;
			this.btnHTML.Click += new System.EventHandler(this.btnHTML_Click);
			// 
			// HtmlContentEditor
			// 
			this.Controls.Add(this.htmlBox);
			this.Controls.Add(this.ruler);
			this.Controls.Add(this.panelButtons);
			this.Name = "HtmlContentEditor";
			this.Size = new System.Drawing.Size(528, 376);
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // symbolFont is not in the components container, so it has to be disposed here.
                // The container disposes the image list and the tooltip.
                if (symbolFont != null) symbolFont.Dispose();
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Properties (13)

        // Appearance properties.
        public bool TextOnly
        {
            get { return textOnly; }
            set
            {
                this.textOnly = value;
                // In text-only mode there is no way to insert images.
                this.btnInsertMusic.Visible = !value;
            }
        }

        /// <summary>
        /// One flag shows or hides four controls together: the clear and make responsorial buttons,
        /// the responsorial combo and the cross button.
        /// </summary>
        public bool ResponsoryButtons
        {
            get { return this.responsoryButtons; }
            set
            {
                this.responsoryButtons = value;
                this.btnClear.Visible = value;
                this.btnResponsorial.Visible = value;
                this.comboResponsorial.Visible = value;
                this.btnSymbol.Visible = value;
            }
        }

        public bool IndentButtons
        {
            get { return this.indentButtons; }
            set
            {
                // Indent and unindent are always shown or hidden as a pair.
                this.indentButtons = value;
                this.btnIndent.Visible = value;
                this.btnUnindent.Visible = value;
            }
        }

        public bool HighContrastImagesOnly
        {
            get { return this.highContrastImagesOnly; }
            set { this.highContrastImagesOnly = value; }
        }

        /// <summary>
        /// Indicates whether the html is in read-only mode.
        /// </summary>
        public bool ReadOnly
        {
            get { return this.htmlBox.ReadOnly; }
            set { this.htmlBox.ReadOnly = value; }
        }

        public bool AllowSelection
        {
            get { return !this.htmlBox.DisableTextSelection; }
            // Inverted mapping: setting AllowSelection to false sets DisableTextSelection to true
            // on the view.
            set { this.htmlBox.DisableTextSelection = !value; }
        }

        /// <summary>
        /// Indicates whether the content has been changed, and will need
        /// to be saved.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public bool IsDirty
        {
            get
            {
                // No dirty flag is kept here; the value is read from the view's current editor
                // each time.
                return this.htmlBox.Editor.IsDirty;
            }
        }

        public bool IsContentCopyrighted
        {
            get { return this.htmlBox.IsContentCopyrighted; }
            set { this.htmlBox.IsContentCopyrighted = value; }
        }

        #endregion Properties

        #region Delegates and Events (2)

        // Define a new event.
        public event EventHandler ContentChanged
        {
            // No event of its own is stored: subscribing attaches the handler to the view's event,
            // so the sender is whatever the view passes.
            add { htmlBox.ContentChanged += value; }
            remove { htmlBox.ContentChanged -= value; }
        }

        /// <summary>
        /// Raised from htmlBox_SelectionChanged after the bold and italic buttons have been
        /// updated, with this control as sender.
        /// </summary>
        public event EventHandler SelectionChanged;

        #endregion Delegates and Events

        /// <summary>
        /// The html for the content.
        /// </summary>
        /// <remarks>The HTML is *ALWAYS* saved in Compatibility Mode!  We
        /// can't read IE9-dependent properties very well, but we can read
        /// archaic IE6-ish properties quite well.</remarks>
        [Browsable(false), ReadOnly(true)]
        public string Html
        {
            get { return this.htmlBox.Html; }
            set { this.htmlBox.Html = value; }
        }

        /// <summary>
        /// Clear the content in the html box.
        /// </summary>
        public void Clear()
        {
            this.htmlBox.Clear();
        }

        /// <summary>
        /// Show or hide the indent, unindent, bold, italic, etc., buttons.
        /// </summary>
        public bool ShowToolbuttons
        {
            get { return this.showToolbuttons; }
            set
            {
                this.showToolbuttons = value;
                // A height of 0 collapses the panel docked to the top, so the ruler and the view
                // move up. A height of 24 matches the designer.
                this.panelButtons.Height = value ? 24 : 0;
            }
        }

        /// <summary>
        /// Enables or disables page layout.
        /// </summary>
        public bool PageLayout
        {
            get { return this.htmlBox.PageLayout; }
            set
            {
                this.htmlBox.PageLayout = value;
                // The ruler is shown only while the view lays content out as a page.
                this.ruler.Visible = value;
            }
        }

        /// <summary>
        /// Sets the width of the page, in inches.
        /// </summary>
        public float PageWidth
        {
            get { return this.htmlBox.PageWidth; }
            set { this.htmlBox.PageWidth = value; }
        }

        public void Print(bool showPreview, string templatePath)
        {
            this.htmlBox.Editor.Print(showPreview, templatePath);
        }

        #region Event Handlers (17)

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged (e);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            // Keeps the ruler's background the same as the control's.
            this.ruler.BackColor = this.BackColor;
            base.OnBackColorChanged (e);
        }

        void htmlBox_Scroll(object sender, ScrollEventArgs e)
        {
            // Only horizontal scrolling moves the ruler. NewValue becomes its offset, and Refresh
            // repaints it at once so it stays aligned with the text.
            if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
            {
                this.ruler.ScrollPos = e.NewValue;
                this.ruler.Refresh();
            }
        }

        void htmlBox_SelectedEditorChanged(object sender, EventArgs e)
        {
            // The toolbar is usable only while the view has an editor.
            this.panelButtons.Enabled = this.htmlBox.Editor != null;
        }

        /// <summary>
        /// The bold and italic toggles mirror the formatting at the new selection: Enabled comes
        /// from whether the command applies there, Checked from its current state.
        /// </summary>
        void htmlBox_SelectionChanged(object sender, EventArgs e)
        {
            HtmlEditor hed = htmlBox.Editor;
            hed.GetSelection();
            this.checkBold.Enabled = hed.HtmlDocument2.QueryCommandEnabled("Bold");
            this.checkBold.Checked = hed.HtmlDocument2.QueryCommandState("Bold");
            this.checkItalic.Enabled = hed.HtmlDocument2.QueryCommandEnabled("Italic");
            this.checkItalic.Checked = hed.HtmlDocument2.QueryCommandState("Italic");
            if (this.SelectionChanged != null) this.SelectionChanged(this, e);
        }

        private void btnUndo_Click(object sender, EventArgs e)
        {
            this.htmlBox.Undo();
        }

        private void btnRedo_Click(object sender, EventArgs e)
        {
            this.htmlBox.Redo();
        }

        /// <summary>
        /// Climbs from element to the block that counts as a line: the nearest P that is not
        /// directly in a table cell, widened to its outermost run of BLOCKQUOTE parents. For
        /// example, a P inside two BLOCKQUOTEs under BODY gives the outer BLOCKQUOTE. A P inside a
        /// responsorial TD is passed over, and the climb goes on to the P that wraps the table. If
        /// no such P is found, the climb ends at the topmost ancestor.
        /// </summary>
        private IHTMLElement FindLine(IHTMLElement element)
        {
            if (element == null) return null;
            // A range sitting directly in BODY takes the whole body as its line.
            if (element.tagName == "BODY") return element;

            IHTMLElement parentElement = element;
            while (parentElement.parentElement != null)
            {
                if (parentElement.tagName == "P")
                {
                    // Indented paragraphs are wrapped in BLOCKQUOTEs, so the line includes its
                    // indentation markup.
                    while (parentElement.parentElement.tagName == "BLOCKQUOTE")
                    {
                        parentElement = parentElement.parentElement;
                    }

                    if (parentElement.parentElement.tagName != "TD")
                    {
                        break;
                    }
                }
                parentElement = parentElement.parentElement;
            }
            if (parentElement == null)
            {
                DebugLog.WriteLine("HtmlContentEditor.FindLine: NULL LINE!");
                return element;
            }

            return parentElement;
        }

        /// <summary>
        /// Widens range so that it starts at the start of the line holding its first character and
        /// ends at the end of the line holding its last. Each edge is found by collapsing a copy of
        /// the range to that edge, taking the copy's parent element and passing it to FindLine.
        /// </summary>
        private void SelectEntireLines(ref IHTMLTxtRange range)
        {
            try
            {
                IHTMLElement parentElement;
                IHTMLTxtRange startRange = range.duplicate();
                startRange.collapse(true);
                parentElement = startRange.parentElement();
                parentElement = this.FindLine(parentElement);
                startRange.moveToElementText(parentElement);

                IHTMLTxtRange endRange = range.duplicate();
                endRange.collapse(false);
                parentElement = endRange.parentElement();

                parentElement = this.FindLine(parentElement);
                endRange.moveToElementText(parentElement);

                // Only the endpoints are copied, so range itself is changed through the ref
                // parameter.
                range.setEndPoint("StartToStart", startRange);
                range.setEndPoint("EndToEnd", endRange);
            }
            catch (Exception ex)
            {
                // On failure the range is left as it was (or partly widened), and the caller
                // carries on with it.
                DebugLog.WriteLine("HtmlContentEditor: " + ex.Message);
                DebugLog.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Collapses every TABLE in the body whose extent touches or overlaps the span between the
        /// two pointers. A table counts when the point after its end is at or right of the
        /// selection start and the point before its start is at or left of the selection end. A
        /// table ending exactly where the selection starts is therefore included.
        /// </summary>
        private void ClearTables(IMarkupPointer pStartSelection, IMarkupPointer pEndSelection)
        {
            HtmlEditor hed = htmlBox.Editor;
            IMarkupPointer wMarkPtr;
            hed.markupServices.CreateMarkupPointer(out wMarkPtr);

            IMarkupPointer iterMarkPtr;
            hed.markupServices.CreateMarkupPointer(out iterMarkPtr);

            bool bPtr1SitNextTo, bPtr2SitNextTo;

            Collection<IHTMLElement> tables = new Collection<IHTMLElement>();
            IHTMLElementCollection hec = (IHTMLElementCollection)((IHTMLElement)hed.body).all;

            // Matching tables are gathered first and collapsed afterwards, so the body's element
            // collection is not changed while it is being enumerated.
            foreach (IHTMLElement element in hec)
            {
                if (element.tagName.Equals("TABLE"))
                {
                    wMarkPtr.MoveAdjacentToElement((IHTMLElement)element, (int)_ELEMENT_ADJACENCY.ELEM_ADJ_BeforeBegin);
                    iterMarkPtr.MoveAdjacentToElement((IHTMLElement)element, (int)_ELEMENT_ADJACENCY.ELEM_ADJ_AfterEnd);

                    iterMarkPtr.IsRightOfOrEqualTo(pStartSelection, out bPtr1SitNextTo);
                    wMarkPtr.IsLeftOfOrEqualTo(pEndSelection, out bPtr2SitNextTo);

                    if (bPtr1SitNextTo == true)
                    {
                        if (bPtr2SitNextTo == true)
                        {
                            tables.Add(element);

                        }

                    }
                }
            }

            foreach (IHTMLElement t in tables)
            {
                this.CollapseTable(t);
            }
        }

        //  See if a table has a td tag with a class attribute of Content.
        //  If so, return the innerHTML, else return an empty string.
        private string GetTableContent(IHTMLElement table)
        {
            foreach (IHTMLElement tableElement in table.all)
            {
                string className = tableElement.className;
                // ToUpper makes the match case-insensitive, so the CLASS=content cell written by
                // btnResponsorial_Click is found.
                if (className != null && className.ToUpper() == "CONTENT")
                {
                    return tableElement.innerHTML;
                }
            }
            // With no content cell, CollapseTable pastes an empty string, which removes the table
            // entirely.
            return "";
        }

        /// <summary>
        /// Replaces the whole table with the inner HTML of its content cell and drops the tag cell.
        /// A table built with "R", for example, turns back into the I-wrapped original lines
        /// without the symbol. The range is set between markers placed just before the table's
        /// start and just after its end, so pasteHTML replaces the table tags as well.
        /// </summary>
        private void CollapseTable(IHTMLElement table)
        {
            string strContent = GetTableContent(table);
            HtmlEditor hed = htmlBox.Editor;

            IHTMLTxtRange objRange = hed.body.createTextRange();
            IMarkupPointer startTable;
            hed.markupServices.CreateMarkupPointer(out startTable);
            IMarkupPointer endTable;
            hed.markupServices.CreateMarkupPointer(out endTable);
            startTable.MoveAdjacentToElement((IHTMLElement)table, (int)_ELEMENT_ADJACENCY.ELEM_ADJ_BeforeBegin);
            endTable.MoveAdjacentToElement((IHTMLElement)table, (int)_ELEMENT_ADJACENCY.ELEM_ADJ_AfterEnd);
            hed.markupServices.MoveRangeToPointers(startTable, endTable, objRange);
            objRange.pasteHTML(strContent);
        }

        private void checkBold_Click(object sender, EventArgs e)
        {
            // Toggles bold on the current selection through the document's own command.
            htmlBox.Editor.HtmlDocument2.ExecCommand("Bold", false, null);
        }

        private void checkItalic_Click(object sender, EventArgs e)
        {
            htmlBox.Editor.HtmlDocument2.ExecCommand("Italic", false, null);
        }

        private void btnUnindent_Click(object sender, EventArgs e)
        {
            // Outdent removes one level of the BLOCKQUOTE indentation that FindLine takes into
            // account.
            htmlBox.Editor.HtmlDocument2.ExecCommand("Outdent", false, null);
        }

        private void btnIndent_Click(object sender, EventArgs e)
        {
            htmlBox.Editor.HtmlDocument2.ExecCommand("Indent", false, null);
        }

        /// <summary>
        /// Removes responsorial tables from every line the selection touches. The selection is
        /// widened to whole lines, stored as markup pointers, and the tables are collapsed. The
        /// range is then rebuilt from the pointers, because pasting replaced the markup under the
        /// old range. Focus goes back to the view after the toolbar click.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            IHTMLTxtRange range = htmlBox.GetSelection();
            this.SelectEntireLines(ref range);
            HtmlEditor hed = htmlBox.Editor;
            IMarkupPointer pStartSelection;
            hed.markupServices.CreateMarkupPointer(out pStartSelection);
            IMarkupPointer pEndSelection;
            hed.markupServices.CreateMarkupPointer(out pEndSelection);
            hed.markupServices.MovePointersToRange(range, pStartSelection, pEndSelection);
            this.ClearTables(pStartSelection, pEndSelection);

            hed.markupServices.MoveRangeToPointers(pStartSelection, pEndSelection, range);
            range.select();
            htmlBox.Focus();
        }

        private void btnResponsorial_Click(object sender, EventArgs e)
        {
            object selectedItem = comboResponsorial.SelectedItem;
            // With nothing chosen there is no tag to insert. The button is also disabled in that
            // case by comboResponsorial_SelectedIndexChanged.
            if (selectedItem == null)
            {
                return;
            }

            IHTMLTxtRange range = htmlBox.GetSelection();
            this.SelectEntireLines(ref range);
            HtmlEditor hed = htmlBox.Editor;
            IMarkupPointer pStartSelection;
            hed.markupServices.CreateMarkupPointer(out pStartSelection);
            IMarkupPointer pEndSelection;
            hed.markupServices.CreateMarkupPointer(out pEndSelection);
            hed.markupServices.MovePointersToRange(range, pStartSelection, pEndSelection);
            // Existing tables in these lines are collapsed first, so applying a new tag replaces
            // an old one instead of nesting tables.
            this.ClearTables(pStartSelection, pEndSelection);

            hed.markupServices.MoveRangeToPointers(pStartSelection, pEndSelection, range);
            range.select();

            // Single-character entries are drawn in the LANROTORSymbol font. "C" additionally makes the
            // content bold and "R" makes it italic. For example, choosing "R" gives a tag cell
            // with R in LANROTORSymbol and a content cell wrapped in I.
            string symbol = comboResponsorial.Text;
            // The combo is editable, so Text may be typed. A typed entry longer than one
            // character, for example "Ps", is inserted as plain text, without the symbol font and
            // without bold or italic.
            bool isSymbol = symbol.Length == 1;
            bool isBold = isSymbol && symbol == "C";
            bool isItalic = isSymbol && symbol == "R";

            StringBuilder buffer = new StringBuilder("");
            // The outer P makes the table a line for FindLine. CLASS=content marks the cell that
            // GetTableContent later finds when clearing.
            buffer.Append("<P><TABLE CLASS=responsorial BORDER=0 CELLPADDING=0 CELLSPACING=0><TR>");
            buffer.Append("<TD CLASS=tag VALIGN=top>");
            buffer.Append("<P>");
            if (isSymbol)
            {
                buffer.Append("<FONT FACE=\"LANROTORSymbol\">");
            }
            buffer.Append(comboResponsorial.Text);
            if (isSymbol)
            {
                buffer.Append("</FONT>");
            }

            buffer.Append("</P>");
            buffer.Append("</TD>");
            buffer.Append("<TD CLASS=content VALIGN=top>");
            if (isBold)
            {
                buffer.Append("<B>");
            }
            if (isItalic)
            {
                buffer.Append("<I>");
            }

            // htmlText holds the markup of the widened lines, so whole lines, formatting included,
            // move into the content cell.
            buffer.Append(range.htmlText);

            if (isItalic)
            {
                buffer.Append("</I>");
            }
            if (isBold)
            {
                buffer.Append("</B>");
            }

            buffer.Append("</TD>");
            buffer.Append("</TR></TABLE></P>");
            // The paste replaces the selected lines with the table. The range is then reset from
            // the markup pointers and selected again.
            range.pasteHTML(buffer.ToString());
            hed.markupServices.MoveRangeToPointers(pStartSelection, pEndSelection, range);
            range.select();

            this.htmlBox.Focus();
        }

        private void btnSymbol_Click(object sender, EventArgs e)
        {
            IHTMLTxtRange range = htmlBox.Editor.GetSelection();
            // The cross is the character T drawn in the LANROTORSymbol font, and it replaces the
            // current selection.
            range.pasteHTML("<FONT FACE=\"LSBSYMBOL\">T</FONT>");
        }

        public void InsertImage(System.Drawing.Bitmap bitmap)
        {
            this.InsertImage(bitmap, true);
        }

        /// <summary>
        /// Flow: PreProcessImage may convert and trim the bitmap, then the bitmap is optionally
        /// sliced, each piece becomes IMG markup, and everything is pasted at the selection in one
        /// call. A true result from PreProcessImage means the user declined or conversion failed,
        /// and the method returns quietly. Any exception is shown in a message box and nothing is
        /// pasted.
        /// </summary>
        public void InsertImage(System.Drawing.Bitmap bitmap, bool doSlice)
        {
            System.Drawing.Bitmap[] slices;
            StringBuilder sb = new StringBuilder();
            try
            {
                // replace bitmap here, because the converted, trimmed bitmap
                // is needed!!
                if (PreProcessImage(ref bitmap)) return;

                if (doSlice)
                {
                    // The waiting dialog is closed in the finally block, so it goes away whether
                    // slicing succeeds or throws.
                    WaitingDialog.ShowNewThread("Slicing Image...");
                    try
                    {
                        CutCollection cuts;
                        Globals.FindCuts(bitmap, out cuts, true);
                        slices = Globals.Slice(bitmap, cuts);
                    }
                    catch (ImageDepthException ide)
                    {
                        throw ide;
                    }
                    finally
                    {
                        WaitingDialog.CloseNewThread();
                    }
                }
                else
                {
                    // Without slicing, the trimmed bitmap is handled as the only slice.
                    slices = new System.Drawing.Bitmap[1];
                    slices[0] = bitmap;
                }

                foreach (System.Drawing.Bitmap b in slices)
                {
                    sb.Append(this.GetHtmlForImage(b));
                }
                // Empty only when every slice produced no markup; nothing is pasted then.
                if (sb.Length > 0)
                {
                    IHTMLTxtRange range = htmlBox.GetSelection();
                    range.pasteHTML(sb.ToString());
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message,
                    "Error Processing Image",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnInsertMusic_Click(object sender, EventArgs e)
        {
            OpenFileAndSliceDialog dialog = new OpenFileAndSliceDialog();
            dialog.Filter = "Image Files (*. bmp; *.gif; *.jpeg; *.png; *.tiff)|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff|All Files (*.*)|*.*";

            // After a permission or I/O error, OK on the error box shows the file dialog again and
            // Cancel gives up. Success or cancelling the file dialog also leaves the loop.
            while (true)
            {
                // sneaky - wrap everything in a while loop for an 'implicit goto' so we 
                // don't leave the bitmap hanging around when we re-loop (or even when
                // we don't re-loop!!! )
                System.Drawing.Bitmap bitmap = null;
                try
                {
                    if (dialog.ShowDialog() != DialogResult.OK) break;

                    // make sure no one else is currently writing the file
                    System.IO.FileStream fileStream = System.IO.File.OpenWrite(dialog.FileName);
                    // OpenWrite throws IOException if the file is locked and
                    // UnauthorizedAccessException if access is denied; both are handled below.
                    fileStream.Close();

                    WaitingDialog.ShowNewThread("Loading image...");
                    bitmap = new System.Drawing.Bitmap(dialog.FileName);
                    WaitingDialog.CloseNewThread();
                    // The dialog's SliceImage choice decides whether the image is cut into several
                    // pieces.
                    InsertImage(bitmap, dialog.SliceImage);
                    break;
                }
                catch (System.UnauthorizedAccessException)
                {
                    DialogResult result = System.Windows.Forms.MessageBox.Show(
                       "You do not have permission to access this file.",
                               "Insert Image", MessageBoxButtons.OKCancel,
                               MessageBoxIcon.Error);
                    if (result == DialogResult.Cancel)
                    {
                        break;
                    }
                }
                catch (System.IO.IOException ex)
                {
                    DialogResult result = System.Windows.Forms.MessageBox.Show(
                            ex.Message,
                               "Insert Image", MessageBoxButtons.OKCancel,
                               MessageBoxIcon.Error);
                    if (result == DialogResult.Cancel)
                    {
                        break;
                    }
                }
                finally
                {
                    if (bitmap != null) bitmap.Dispose();
                }
            }
        }

        private bool UserAgreesToConversion()
        {
            string question = "Images must be scanned in high-contrast (1 bit per pixel).\n";
            question +=       "The image you selected will have to be converted to a high-contrast image.";

            // convert it to high-contrast 1-bit monochrome
            DialogResult convertResult = System.Windows.Forms.MessageBox.Show(
                question, "Convert to High-Contrast?", MessageBoxButtons.OKCancel);

            // Only OK counts as agreement; closing the box in any other way declines.
            return convertResult == DialogResult.OK;
        }

        /// <summary>
        /// Writes the slice twice. The full-size version goes to a temporary PNG. A copy resized
        /// for the screen is saved alongside with "_preview" before ".png". The IMG tag points at
        /// the preview and carries the preview's size. For example, if GetSizeOfBitmapForScreen
        /// returns 300 by 80, the tag gets width=300 height=80.
        /// </summary>
        private string GetHtmlForImage(System.Drawing.Bitmap bitmap)
        {
            if (bitmap == null) return "";

            #region store the image

            string imagePath = Globals.GetTempFileName("png");

            // save the chopped-up but otherwise unchanged bitmap to the file system
            bitmap.Save(imagePath, System.Drawing.Imaging.ImageFormat.Png);

            System.Drawing.Size size = Globals.GetSizeOfBitmapForScreen(bitmap);
            // Resize replaces the local bitmap, so the width and height written below are those of
            // the preview.
            Globals.Resize(ref bitmap, size);

            // Replace changes every ".png" in the path, not only the extension.
            imagePath = imagePath.Replace(".png", "_preview.png");
            bitmap.Save(imagePath, System.Drawing.Imaging.ImageFormat.Png);

            #endregion

            #region create the html to paste into the content
            StringBuilder sb = new StringBuilder("<P><IMG align=texttop");
            sb.Append(" width=");
            sb.Append(bitmap.Width);
            sb.Append(" height=");
            sb.Append(bitmap.Height);
            sb.Append(" src=\"");
            sb.Append(imagePath);
            sb.Append("\">");

            sb.Append("</P>");
            #endregion

            return sb.ToString();
        }

        /// <summary>
        /// A true result tells the caller to stop. Conversion to 1 bit per pixel is offered first,
        /// and only if it is needed; declining it, a false result from the conversion or an
        /// exception all stop. Otherwise the image is trimmed in place and false is returned.
        /// </summary>
        private bool PreProcessImage(ref System.Drawing.Bitmap bitmap)
        {
            if (Globals.NeedsConversion(bitmap))
            {
                if (!this.UserAgreesToConversion()) return true;

                // replace bitmap here, because the converted, trimmed bitmap
                // is needed!!
                try
                {
                    if (!Globals.ConvertBitmapTo1Bpp(ref bitmap, true))
                        return true;
                }
                catch (Exception ex)
                {
                    DebugLog.WriteLine("HtmlContentEditor.PreProcessImage: " + ex.Message);
                    return true;
                }
            }

            WaitingDialog.ShowNewThread("Trimming Image...");
            Globals.Trim(ref bitmap);
            WaitingDialog.CloseNewThread();
            return false;
        }

        /// <summary>
        /// Owner drawing is needed so that one-character entries can be shown in the symbol font
        /// while the rest use the standard font. The background and text colours follow the
        /// selected state.
        /// </summary>
        private void comboResponsorial_DrawItem(object sender, DrawItemEventArgs e)
        {
            object item = this.comboResponsorial.Items[e.Index];
            string text = item.ToString();
            System.Drawing.Brush foreground;
            if ((e.State & DrawItemState.Selected) != 0)
            {
                e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Highlight, e.Bounds);
                foreground = System.Drawing.SystemBrushes.HighlightText;
            }
            else
            {
                e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Window, e.Bounds);
                foreground = System.Drawing.SystemBrushes.WindowText;
            }

            System.Drawing.Font font;
            if (text.Length == 1)
            {
                font = symbolFont;
            }
            else
            {
                font = standardFont;
            }

            e.Graphics.DrawString(text, font, foreground, e.Bounds.X, e.Bounds.Y);
        }

        private void comboResponsorial_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            object item = this.comboResponsorial.Items[e.Index];
            // Every entry gets the combo's standard item height, whatever its font.
            e.ItemHeight = this.comboResponsorial.ItemHeight;
        }

        private void comboResponsorial_SelectedIndexChanged(object sender, EventArgs e)
        {
            object item = this.comboResponsorial.SelectedItem;
            // Making a responsorial is possible only once an entry is chosen. The combo's font is
            // switched as well, so its edit box shows the chosen entry in the same font as the
            // list.
            this.btnResponsorial.Enabled = item != null;
            if (item != null && item.ToString().Length == 1)
            {
                this.comboResponsorial.Font = symbolFont;
            }
            else
            {
                this.comboResponsorial.Font = standardFont;
            }
        }

        #endregion Event Handlers

        /// <summary>
        /// Does not call base: this control's Enter event is raised from htmlBox_Enter instead.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            // Focus entering the control goes straight to the document view, once the entry is
            // done (Mono raises Enter before the form's active control is set, so a selection
            // made at once enters this control again).
            if (this.htmlBox != null) this.BeginInvoke(new MethodInvoker(this.htmlBox.Select));
        }

        /// <summary>
        /// Left empty on purpose so that the Leave event is raised only from htmlBox_Leave, when
        /// the view itself loses focus.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
        }

        private void htmlBox_Enter(object sender, EventArgs e)
        {
            // Raises this control's Enter event when the view receives focus, which pairs with the
            // overridden OnEnter that skips base.
            base.OnEnter(e);
        }

        private void htmlBox_Leave(object sender, EventArgs e)
        {
            base.OnLeave(e);
        }

        /// <summary>
        /// Opens the raw HTML in a text editor dialog. OK replaces the whole content with the
        /// edited text, while any other result leaves it unchanged; the using block disposes the
        /// dialog in both cases.
        /// </summary>
        private void btnHTML_Click(object sender, EventArgs e)
        {
            using (TextEditorDialog dialog = new TextEditorDialog())
            {
                dialog.TextContent = htmlBox.Html;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    htmlBox.Html = dialog.TextContent;
                }
            }
        }
    }
}
