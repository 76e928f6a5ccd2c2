using System;
using System.ComponentModel;
using System.Windows.Forms;

using LANROTOR.UsageServices;
using LANROTOR.Recordsets;
using LANROTOR.Dialogs;

namespace LANROTOR {
    public sealed partial class MyElementEditor : UserControl {

        public MyElementEditor() {
            this.InitializeComponent();

            this.authorsView.Init(null, new CreditType[] { CreditType.Text });
            this.copyrightsView.Init(null, new CreditType[] { CreditType.Text }, Package.User);
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public Element Element {
            get { return this.element; }
            set {
                // Reassigning the same element does nothing, so its NameChanged handler is never
                // attached twice. The old element is detached first so it no longer updates this
                // editor.
                if (this.element != value) {
                    if (this.element != null) {
                        this.element.NameChanged -= this.element_NameChanged;
                    }
                    this.element = value;
                    if (value != null) {
                        // The new element is stored before this line because setting the text
                        // raises textName_TextChanged, which writes the name back into
                        // this.element.
                        this.textName.Text = value.name;
                        this.authorsView.AuthorCollection = value.authors;
                        this.copyrightsView.CopyrightCollection = value.copyrights;
                        // The tags must be filled before DisplayContent, which reads them. The
                        // handler is attached after all controls are loaded.
                        this.textMusicTabs.TextTag = value.GetText();
                        this.textMusicTabs.MelodyTag = value.GetTextAndMelody();
                        this.textMusicTabs.SettingTag = value.GetTextAndSetting();
                        this.DisplayContent();
                        this.element.NameChanged += this.element_NameChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Each keystroke is copied straight into the element's name. There is no separate commit
        /// step.
        /// </summary>
        private void textName_TextChanged(object sender, EventArgs e) {
            this.element.name = this.textName.Text;
        }

        private void authorsView_AuthorsChanged(object sender, EventArgs e) {
            this.element.authors = this.authorsView.AuthorCollection;
        }

        private void copyrightsView_CopyrightsChanged(object sender, EventArgs e) {
            this.element.copyrights = this.copyrightsView.CopyrightCollection;
        }

        /// <summary>
        /// The HTML goes to the tag of the active tab, so switching away and back shows the edit,
        /// and it also goes to the matching element setter. With no element attached, nothing is
        /// stored.
        /// </summary>
        private void htmlEditor_ContentChanged(object sender, EventArgs e) {
            string html = this.htmlEditor.Html;
            if (this.element != null) {
                switch (this.textMusicTabs.SelectedTab) {
                    case UsedTextMusic.TextOnly:
                        this.textMusicTabs.TextTag = html;
                        this.element.SetText(html);
                        break;
                    case UsedTextMusic.TextAndMelody:
                        this.textMusicTabs.MelodyTag = html;
                        this.element.SetTextAndMelody(html);
                        break;
                    case UsedTextMusic.TextAndSetting:
                        this.textMusicTabs.SettingTag = html;
                        this.element.SetTextAndSetting(html);
                        break;
                }
            }
        }

        private void element_NameChanged(object sender, System.EventArgs e) {
            // The text is copied only when it differs, so a rename typed in the box isn't written
            // back into it.
            if (this.textName.Text != this.element.name) {
                this.textName.Text = this.element.name;
            }
        }

        private void textMusicTabs_SelectedTabChanged(object sender, EventArgs e) {
            this.DisplayContent();
        }

        /// <summary>
        /// Only the text-only tab sets TextOnly to true. A tag that isn't a string yields null HTML
        /// through the as cast.
        /// </summary>
        private void DisplayContent() {
            switch (this.textMusicTabs.SelectedTab) {
                case UsedTextMusic.TextOnly:
                    this.htmlEditor.Html = this.textMusicTabs.TextTag as string;
                    this.htmlEditor.TextOnly = true;
                    break;
                case UsedTextMusic.TextAndMelody:
                    this.htmlEditor.Html = this.textMusicTabs.MelodyTag as string;
                    this.htmlEditor.TextOnly = false;
                    break;
                case UsedTextMusic.TextAndSetting:
                    this.htmlEditor.Html = this.textMusicTabs.SettingTag as string;
                    this.htmlEditor.TextOnly = false;
                    break;
            }
        }

        public TextMusic TextMusic {
            get { return this.textMusicTabs.TextMusic; }
            set { this.textMusicTabs.TextMusic = value; }
        }

        public bool UseTextMusic {
            get { return this.textMusicTabs.UseTextMusic; }
            set { this.textMusicTabs.UseTextMusic = value; }
        }

        public event EventHandler TextMusicChanged {
            add { this.textMusicTabs.TextMusicChanged += value; }
            remove { this.textMusicTabs.TextMusicChanged -= value; }
        }
    }
}
