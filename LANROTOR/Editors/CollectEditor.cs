/*
 * A WinForms control that edits one Collect record through a title box, a topic combo and two HTML
 * boxes for the short and long text. Setting CurrentRecord first flushes the HTML boxes into the
 * outgoing record, moves the NameChanged and CategoryChanged subscriptions to the new one, then
 * fills the controls. Title and topic edits are written to the record as they are typed. HTML text
 * is copied back only when SaveEdits runs, which HasChanges also triggers. Pasted HTML is reduced
 * to text plus a few structural tags before it reaches either HTML box.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using RENVATRA.Dialogs.Html;
using LANROTOR.Recordsets;


namespace LANROTOR.Editors
{
    public sealed class CollectEditor : UserControl, IRecordEditor
    {
        #region Private variables
        private LANROTOR.CustomComboBox comboTopic;
        private LANROTOR.CustomTextBox textTitle;
        private System.Windows.Forms.Label labelTopic;
        private System.Windows.Forms.Label labelTextShort;
        private System.Windows.Forms.Label labelTextLong;
        private System.Windows.Forms.Label labelTitle;
        private System.ComponentModel.Container components;

        /// <summary>
        /// Null whenever the assigned record is not a Collect; every handler checks this before
        /// touching the record.
        /// </summary>
        private Collect currentCollect;
        /// <summary>
        /// Starts false to match the designer's Fixed3D borders and regular label font, so the
        /// setter's change check lines up with what is on screen.
        /// </summary>
        private bool useCustomControls = false;
        private RENVATRA.Dialogs.Html.HtmlBox2 htmlShortText;
        private RENVATRA.Dialogs.Html.HtmlBox2 htmlLongText;

        // To avoid the TextChanged events being raised while the record is initially displayed
        private bool suppressNotification = false;
        #endregion

        #region Constructor, Dispose
        public CollectEditor()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.comboTopic = new LANROTOR.CustomComboBox();
            this.textTitle = new LANROTOR.CustomTextBox();
            this.labelTopic = new System.Windows.Forms.Label();
            this.labelTextShort = new System.Windows.Forms.Label();
            this.labelTextLong = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.htmlShortText = new RENVATRA.Dialogs.Html.HtmlBox2();
            this.htmlLongText = new RENVATRA.Dialogs.Html.HtmlBox2();
            this.SuspendLayout();
            // 
            // comboTopic
            // 
            this.comboTopic.FormattingEnabled = true;
            this.comboTopic.Location = new System.Drawing.Point(22, 82);
            this.comboTopic.MaxLength = 100;
            this.comboTopic.Name = "comboTopic";
            this.comboTopic.Size = new System.Drawing.Size(283, 21);
            this.comboTopic.TabIndex = 3;
            this.comboTopic.UseBlackBorder = false;
            this.comboTopic.TextChanged += new System.EventHandler(this.comboTopic_TextChanged);
            // 
            // textTitle
            // 
            this.textTitle.Location = new System.Drawing.Point(22, 36);
            this.textTitle.MaxLength = 150;
            this.textTitle.Name = "textTitle";
            this.textTitle.Size = new System.Drawing.Size(283, 20);
            this.textTitle.TabIndex = 1;
            this.textTitle.UseBlackBorder = false;
            this.textTitle.TextChanged += new System.EventHandler(this.textTitle_TextChanged);
            // 
            // labelTopic
            // 
            this.labelTopic.AutoSize = true;
            this.labelTopic.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTopic.Location = new System.Drawing.Point(22, 68);
            this.labelTopic.Name = "labelTopic";
            this.labelTopic.Size = new System.Drawing.Size(37, 13);
            this.labelTopic.TabIndex = 2;
            this.labelTopic.Text = "Topic:";
            // 
            // labelTextShort
            // 
            this.labelTextShort.AutoSize = true;
            this.labelTextShort.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTextShort.Location = new System.Drawing.Point(22, 114);
            this.labelTextShort.Name = "labelTextShort";
            this.labelTextShort.Size = new System.Drawing.Size(98, 13);
            this.labelTextShort.TabIndex = 4;
            this.labelTextShort.Text = "Text (short-ending):";
            // 
            // labelTextLong
            // 
            this.labelTextLong.AutoSize = true;
            this.labelTextLong.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTextLong.Location = new System.Drawing.Point(22, 259);
            this.labelTextLong.Name = "labelTextLong";
            this.labelTextLong.Size = new System.Drawing.Size(95, 13);
            this.labelTextLong.TabIndex = 6;
            this.labelTextLong.Text = "Text (long-ending):";
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTitle.Location = new System.Drawing.Point(22, 22);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(30, 13);
            this.labelTitle.TabIndex = 0;
            this.labelTitle.Text = "Title:";
            // 
            // htmlShortText
            // 
            this.htmlShortText.DisableTextSelection = false;
            this.htmlShortText.AutoScroll = true;
            this.htmlShortText.BackColor = System.Drawing.SystemColors.Window;
            this.htmlShortText.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.htmlShortText.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.htmlShortText.FormatPaste = true;
            this.htmlShortText.Location = new System.Drawing.Point(22, 128);
            this.htmlShortText.Name = "htmlShortText";
            this.htmlShortText.ReadOnly = false;
            this.htmlShortText.Size = new System.Drawing.Size(283, 120);
            this.htmlShortText.TabIndex = 5;
            this.htmlShortText.TextPadding = 6;
            this.htmlShortText.Zoom = 100;
            this.htmlShortText.BeforePaste += new RENVATRA.Dialogs.Html.HtmlEditorPasteEventHandler(this.HtmlBeforePaste);
            // 
            // htmlLongText
            // 
            this.htmlLongText.DisableTextSelection = false;
            this.htmlLongText.AutoScroll = true;
            this.htmlLongText.BackColor = System.Drawing.SystemColors.Window;
            this.htmlLongText.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.htmlLongText.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.htmlLongText.FormatPaste = true;
            this.htmlLongText.Location = new System.Drawing.Point(22, 273);
            this.htmlLongText.Name = "htmlLongText";
            this.htmlLongText.ReadOnly = false;
            this.htmlLongText.Size = new System.Drawing.Size(283, 120);
            this.htmlLongText.TabIndex = 7;
            this.htmlLongText.TextPadding = 6;
            this.htmlLongText.Zoom = 100;
            this.htmlLongText.BeforePaste += new RENVATRA.Dialogs.Html.HtmlEditorPasteEventHandler(this.HtmlBeforePaste);
            // 
            // CollectEditor
            // 
            this.Controls.Add(this.htmlLongText);
            this.Controls.Add(this.htmlShortText);
            this.Controls.Add(this.comboTopic);
            this.Controls.Add(this.textTitle);
            this.Controls.Add(this.labelTopic);
            this.Controls.Add(this.labelTextShort);
            this.Controls.Add(this.labelTextLong);
            this.Controls.Add(this.labelTitle);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "CollectEditor";
            this.Size = new System.Drawing.Size(720, 552);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Properties
        [System.ComponentModel.ReadOnly(true), System.ComponentModel.Browsable(false)]
        public IRecord CurrentRecord
        {
            get { return currentCollect; }
            // The order matters: SaveEdits runs while currentCollect is still the old record, so
            // its unsaved HTML lands there and not on the new one.
            set
            {
                SaveEdits();

                if (currentCollect != null)
                {
                    // Removing with a fresh delegate still works because delegates compare equal
                    // by target and method.
                    currentCollect.NameChanged -= new EventHandler(currentCollect_NameChanged);
                    currentCollect.CategoryChanged -= new EventHandler(currentCollect_CategoryChanged);
                }

                // Any non-Collect value, including null, leaves the editor disabled, with the
                // controls still holding their previous text.
                currentCollect = value as Collect;

                // Synch this object with the NameChanged and CategoryChanged events of the current collect
                if (currentCollect != null)
                {
                    currentCollect.NameChanged += new EventHandler(currentCollect_NameChanged);
                    currentCollect.CategoryChanged += new EventHandler(currentCollect_CategoryChanged);
                }

                DisplayCurrentRecord();
            }
        }

        public bool HasChanges
        {
            get
            {
                if (currentCollect == null)
                    return false;

                // Reading this property has a side effect: the HTML boxes are copied into the
                // record first, because only title and topic are pushed live.
                SaveEdits();
                return currentCollect.HasChanges;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Public so callers can flush the HTML into the record before they save it.
        /// </summary>
        public void SaveEdits()
        {
            // Save the HTML content because the RecordPane control may call SaveChanges
            // before the editor pane calls this method
            if (currentCollect != null)
            {
                currentCollect.textShort = htmlShortText.Html;
                currentCollect.textLong = htmlLongText.Html;
            }
        }

        public bool UseCustomControls
        {
            set 
            {
                // Only acts on a real change, so assigning false on a fresh control does nothing.
                if (useCustomControls != value)
                {
                    useCustomControls = value;
                    textTitle.UseBlackBorder = value;
                    comboTopic.UseBlackBorder = value;

                    htmlShortText.BorderStyle = value ? BorderStyle.FixedSingle : BorderStyle.Fixed3D;
                    htmlLongText.BorderStyle = value ? BorderStyle.FixedSingle : BorderStyle.Fixed3D;

                    // Every switch builds a new Font, shared by all four labels.
                    System.Drawing.Font smallFont = value ? new System.Drawing.Font("Verdana", 7.5f, System.Drawing.FontStyle.Bold) : new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular);
                    this.labelTitle.Font = smallFont;
                    this.labelTopic.Font = smallFont;
                    this.labelTextShort.Font = smallFont;
                    this.labelTextLong.Font = smallFont;
                }
            }
            get { return useCustomControls; }
        }
        #endregion

        #region Private Methods
        private void DisplayCurrentRecord()
        {
            // A null record disables the control but does not clear it.
            this.Enabled = currentCollect != null;
            
            if (currentCollect != null)
            {
                // Initialize the combo box list of topics
                comboTopic.Items.Clear();
                // The topic list is rebuilt from the record's module each time a record is shown,
                // so new topics from other records appear.
                comboTopic.Items.AddRange(currentCollect.Module.GetUniqueCollectTopics());

                // Without this flag, the assignments below would fire the TextChanged handlers and
                // write the values straight back into the record.
                suppressNotification = true;
                textTitle.Text = currentCollect.name;
                comboTopic.Text = currentCollect.topic;
                htmlShortText.Html = currentCollect.textShort;
                htmlLongText.Html = currentCollect.textLong;
                suppressNotification = false;
            }
        }
        #endregion

        #region Event handlers
        private void textTitle_TextChanged(object sender, EventArgs e)
        {
            // The equality check stops a redundant write when currentCollect_NameChanged pushes
            // the record's own name into the box.
            if (currentCollect != null && !suppressNotification && currentCollect.name != textTitle.Text)
            {
                currentCollect.name = textTitle.Text;
            }
        }

        private void comboTopic_TextChanged(object sender, EventArgs e)
        {
            if (currentCollect != null && !suppressNotification && currentCollect.topic != comboTopic.Text)
            {
                currentCollect.topic = comboTopic.Text;
            }
        }

        /// <summary>
        /// Record-side renames flow back into the box. The TextChanged that follows finds the
        /// values equal and does not write again, so no loop forms.
        /// </summary>
        private void currentCollect_NameChanged(object sender, EventArgs e)
        {
            textTitle.Text = currentCollect.name;
        }

        private void currentCollect_CategoryChanged(object sender, EventArgs e)
        {
            comboTopic.Text = currentCollect.topic;
        }

        /// <summary>
        /// Rebuilds the pasted HTML one character at a time. Plain characters are copied, null
        /// characters are dropped, and each tag is read whole and then kept, turned into a space or
        /// dropped. If the parser names the tags BR and I, then "a&lt;br&gt;b&lt;i&gt;c&lt;/i&gt;"
        /// becomes "a bc".
        /// </summary>
        private void HtmlBeforePaste(object sender, HtmlEditorPasteEventArgs e)
        {
            StringBuilder builder = new StringBuilder();
            int length;
            string tag;
            HtmlAttributeCollection tagAttributes;

            for (int i = 0; i < e.PasteHtml.Length; i++)
            {
                char currentChar = e.PasteHtml[i];
                switch (currentChar)
                {
                    case '\0': 
                        break;

                    case '<':
                        // This is a tag
                        length = (e.PasteHtml.IndexOf('>', i) - i);
                        if (length < 0)
                        {
                            // No closing '>' follows, so keep the '<' as text
                            builder.Append("&lt;");
                            break;
                        }
                        tag = e.PasteHtml.Substring(i, length + 1);
                        // Upper-casing makes the match below case-insensitive, so kept HTML and
                        // BODY tags are emitted in upper case.
                        tag = tag.ToUpper();
                        // This leaves i on the '>', and the loop increment then steps past the
                        // whole tag.
                        i = i + length;
                        tagAttributes = HtmlParser.GetTagAttributes(tag);

                        // Tags not listed here, such as formatting tags, are dropped without
                        // output, while the text between them survives.
                        switch (tagAttributes[0].Name)
                        {
                            case "HTML":
                            case "/HTML":
                            case "BODY":
                            case "/BODY":
                                builder.Append(tag);
                                break;

                            case "BR":
                            case "P":
                            case "/P":
                                builder.Append(" ");
                                break;
                        }
                        break;

                    default:
                        builder.Append(currentChar);
                        break;
                }
            }

            e.PasteHtml = builder.ToString();

        }
        #endregion

        #region Interface IRecordEditor
        /// <summary>
        /// The explicit interface members forward to Control.Show and Control.Hide.
        /// </summary>
        void IRecordEditor.Show() { Show(); }
        void IRecordEditor.Hide() { Hide(); }
        #endregion
    }
}
