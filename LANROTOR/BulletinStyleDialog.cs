/*
 * Lets the user choose a stylesheet, from the two built-in sheets plus the user's collection, and
 * edit its styles, settings and save state. Choosing a sheet loads its styles into stylesPane and
 * its sheet-wide settings into the Stylesheet tab. Choosing a style calls ShowStyle to fill the
 * Font, Spacing and Advanced controls. Each control change calls RefreshStyle, which builds a new
 * Style from all the controls and writes it into stylesPane.Styles at the selected index. Column,
 * gutter, line-break and table settings are written straight onto the selected sheet. OnClosing
 * then saves or reverts the collection, offers to copy edits of a built-in sheet into a new sheet,
 * and reverts both built-ins.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LANROTOR.Recordsets;
using RENVATRA;
using RENVATRA.Dialogs;

namespace LANROTOR {
	public sealed partial class BulletinStyleDialog : DialogBase {
        /// <summary>
        /// The user's stylesheet collection, which Add extends and which delete and close save or
        /// revert.
        /// </summary>
        readonly Stylesheets stylesheets;
        /// <summary>
        /// The sheet selected in comboStyleSheets, or null before any selection; the Stylesheet-tab
        /// handlers write to it directly.
        /// </summary>
        Stylesheet stylesheet = null;
        /// <summary>
        /// True only while comboStyles_SelectedIndexChanged adds or removes tab pages, so
        /// RefreshStyle returns without writing a style during that step.
        /// </summary>
        bool suppressRefresh;
        		
        public BulletinStyleDialog(Stylesheets stylesheets) {
            if (stylesheets == null) throw new ArgumentNullException("stylesheets");

            this.stylesheets = stylesheets;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // A Graphics from the form is needed to list the installed font families; their names
            // fill the font list, which ShowStyle and RefreshStyle match by text.
            using (Graphics g = this.CreateGraphics()) {
                foreach (FontFamily family in FontFamily.GetFamilies(g)) {
                    comboStyleFont.Items.Add(family.Name);
                }
            }

            // Preset sizes only; the size box is a Simple combo, so typed values are allowed and
            // are parsed in RefreshStyle.
            comboStyleFontSize.Items.AddRange(new object[] {
                "8", "9", "10", "11", "12", "13", "14", "15", "16", "18", "20", "22", "24", "28", "32", "36", "40", "48", "64", "72"
            });

            // The built-in sheets take indexes 0 and 1, so the reset to index 0 after a delete
            // lands on Default.
            comboStyleSheets.Items.Add(Stylesheet.Default);
            comboStyleSheets.Items.Add(Stylesheet.TimesNewRoman);
            foreach (Stylesheet sheet in stylesheets) {
                comboStyleSheets.Items.Add(sheet);
            }
        }

        /// <summary>
        /// Returns whatever style collection the pane holds, which after a sheet is selected is the
        /// one assigned from that sheet.
        /// </summary>
        public StyleCollection Current {
            get { return stylesPane.Styles; }
        }

        public Stylesheet Stylesheet {
            get { return stylesheet; }
            set {
                // Selecting the combo item raises comboStyleSheets_SelectedIndexChanged, which
                // sets the field again and loads the sheet into the controls.
                if (stylesheet != value) {
                    stylesheet = value;
                    comboStyleSheets.SelectedItem = stylesheet;
                }
            }
        }

        #region Event Handlers
        private void comboStyleSheets_SelectedIndexChanged(object sender, EventArgs e) {
            stylesheet = comboStyleSheets.SelectedItem as Stylesheet;
            // Built-in sheets (IsDefault) cannot be deleted or saved in place; edits to them can
            // only be kept through Save As.
            btnDelete.Enabled = stylesheet != null && !stylesheet.IsDefault;
            btnSave.Enabled = stylesheet != null && !stylesheet.IsDefault;
            if (stylesheet == null) return;

            this.stylesPane.Styles = stylesheet.styles;
            // Passing null arguments re-runs the style handler, so the tabs and style controls
            // reflect the newly loaded collection at the current style index.
            this.comboStyles_SelectedIndexChanged(null, null);

            checkScriptureInColumns.Checked = stylesheet.scriptureInColumns;
            checkHymnsInColumns.Checked = stylesheet.hymnsInColumns;
            // These assignments can fire the controls' change handlers, which write the same
            // values back onto the sheet; the gutter handler also checks the value against the
            // Normal style's paragraph indent.
            upDownGutter.Value = (decimal)stylesheet.columnGutter;

            upDownLinesAfterCaption.Value = stylesheet.linesAfterCaption;
            upDownLinesAfterContent.Value = stylesheet.linesAfterContent;
            stylesPane.LinesAfterCaption = stylesheet.linesAfterCaption;
            stylesPane.LinesAfterContent = stylesheet.linesAfterContent;

            checkRemoveTables.Checked = stylesheet.noTables;
        }

        private void btnDelete_Click(object sender, EventArgs e) {
            // Deletes after a Yes confirmation: removes the sheet from the combo, then selects
            // index 0, then deletes the sheet and saves the collection.
            if (comboStyleSheets.SelectedIndex < 0 || comboStyleSheets.SelectedIndex >= comboStyleSheets.Items.Count) return;
            Stylesheet stylesheet = (Stylesheet)comboStyleSheets.SelectedItem;

            String message = "Are you sure you want to permanently delete";
            message        += " the Stylesheet: \"" + stylesheet.name + "\"?";
            if (MessageBox.Show(message, "Delete StyleSheet", MessageBoxButtons.YesNo) == DialogResult.Yes) {
                this.comboStyleSheets.Items.Remove(stylesheet);
                this.comboStyleSheets.SelectedIndex = 0;
                stylesheet.Delete();
                stylesheets.Save();
            }
        }

        /// <summary>
        /// Copies the pane's styles into the selected sheet and saves that sheet alone; the
        /// collection is saved on delete or close.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e) {
            if (comboStyleSheets.SelectedIndex < 0 || comboStyleSheets.SelectedIndex >= comboStyleSheets.Items.Count) return;
            Stylesheet stylesheet = (Stylesheet)comboStyleSheets.SelectedItem;

            stylesheet.styles = this.stylesPane.Styles;
            stylesheet.Save();
        }

        private void btnAdd_Click(object sender, EventArgs e) {
            Add();
        }

        private void stylesPane_SelectedStyleChanged() {
            // Keeps the style combo in step with a click in the pane; the combo handler then sets
            // the pane's SelectedStyle back to the same index.
            comboStyles.SelectedIndex = stylesPane.SelectedStyle;
        }

        /// <summary>
        /// Shows the Font and Spacing tabs for any valid index and hides all three editing tabs
        /// when nothing is selected; the Stylesheet tab stays.
        /// </summary>
        private void comboStyles_SelectedIndexChanged(object sender, EventArgs e) {
			// (un)hide tabs
			int index = comboStyles.SelectedIndex;
            suppressRefresh = true;
			if (index >= 0 && index < comboStyles.Items.Count) {
				if (!tabControl.TabPages.Contains(tabFont))
					tabControl.TabPages.Add(tabFont);
				if (!tabControl.TabPages.Contains(tabSpacing))
					tabControl.TabPages.Add(tabSpacing);
				if (index == 5 || index == 0) {
					if (tabControl.TabPages.Contains(tabAdvanced))
						tabControl.TabPages.Remove(tabAdvanced);
				}
				else {
					if (!tabControl.TabPages.Contains(tabAdvanced))
						tabControl.TabPages.Add(tabAdvanced);
				}
			}
			else {
				if (tabControl.TabPages.Contains(tabFont))
					tabControl.TabPages.Remove(tabFont);
				if (tabControl.TabPages.Contains(tabSpacing))
					tabControl.TabPages.Remove(tabSpacing);
				if (tabControl.TabPages.Contains(tabAdvanced))
					tabControl.TabPages.Remove(tabAdvanced);
			}

            suppressRefresh = false;

            // continue if inner-index is valid
            if (index < 0 || index >= comboStyles.Items.Count) return;

            // continue if uninitialized
            if (stylesPane == null) return;

            // point to the actual style
            stylesPane.SelectedStyle = index;
            StyleCollection styles = stylesPane.Styles;
            // Styles is null until a sheet is loaded, as the pane starts with no collection.
            if (styles == null) return;
            RENVATRA.Style style = styles[index];

            ShowStyle(style, index);
        }

        /// <summary>
        /// Returns true only after the user names the new sheet; false when the pane has no styles
        /// or the name dialog is cancelled, which OnClosing uses to keep the dialog open.
        /// </summary>
        bool Add() {
            if (stylesPane == null) return false;

            // get the collection of stylesheets
            StyleCollection coll = stylesPane.Styles;
            if (coll == null) return false;

            // inquire the name
            NameMeDialog nmd = new NameMeDialog("stylesheet");
            if (nmd.ShowDialog() == DialogResult.OK) {
                // we're going with this name
                Stylesheet sheet = new Stylesheet();
                sheet.name = nmd.Value;
                // The new sheet gets a clone of the pane's styles. Sheet-wide settings are copied
                // from the current sheet when there is one; otherwise they keep the new
                // Stylesheet's values.
                sheet.styles = coll.Clone();
                if (stylesheet != null) {
                    sheet.columnGutter = stylesheet.columnGutter;
                    sheet.hymnsInColumns = stylesheet.hymnsInColumns;
                    sheet.linesAfterCaption = stylesheet.linesAfterCaption;
                    sheet.linesAfterContent = stylesheet.linesAfterContent;
                    sheet.scriptureInColumns = stylesheet.scriptureInColumns;
                    sheet.noTables = stylesheet.noTables;
                }
                stylesheets.Add(sheet);
                comboStyleSheets.Items.Add(sheet);
                // Selecting the new item loads it through comboStyleSheets_SelectedIndexChanged,
                // so it becomes the field stylesheet.
                comboStyleSheets.SelectedItem = sheet;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies one style's values into the controls. RefreshStyle is not suppressed here, so
        /// control change events raised by these assignments still reach it.
        /// </summary>
        void ShowStyle(RENVATRA.Style style, int index) {
			// Detaching the font handler keeps its style-availability checks from altering the
			// bold, italic and underline boxes while a saved style is shown.
			this.comboStyleFont.SelectedIndexChanged -= new EventHandler(comboStyleFont_SelectedIndexChanged);
			this.comboStyleFontSize.SelectedIndexChanged -= new EventHandler(comboStyleFontSize_SelectedIndexChanged);

			this.comboStyleFont.SelectedItem = style.Font.FontFamily.Name;
			this.comboStyleFontSize.Text = style.Font.Size.ToString();
			this.pictureStyleColor.BackColor = style.color;

			FontStyle fontStyle = style.Font.Style;
			this.checkStyleBold.Checked = (fontStyle & FontStyle.Bold) == FontStyle.Bold;
			this.checkStyleItalic.Checked = (fontStyle & FontStyle.Italic) == FontStyle.Italic;
			this.checkStyleUnderlined.Checked = (fontStyle & FontStyle.Underline) == FontStyle.Underline;

            this.checkStyleLowercase.Checked = style.toLower;
			this.checkStyleUppercase.Checked = style.toUpper;

			// The Align enum value is used as the position in the Left, Center, Right list.
			this.comboStyleAlign.SelectedIndex = (int)style.align;

			this.checkRightAlignTab.Checked = style.rightAlignTab;
			// Index 4 (Subcaption) shows the right-align-tab box instead of the alignment list,
			// and its indent and spacing controls are disabled.
			this.comboStyleAlign.Visible = !(index == 4);
			this.checkRightAlignTab.Visible = (index == 4);			

			// subcaption (4) is the additional caption which we don't want style properties for
			numStyleLeftIndent.Enabled = !(index == 4);
			numStyleFirstLineIndent.Enabled = !(index == 4);
			numStyleBeforeSpacing.Enabled = !(index == 4);
			numStyleAfterSpacing.Enabled = !(index == 4);
			numStyleLineSpacing.Enabled = !(index == 4);
			this.numStyleLeftIndent.Value = (decimal)style.paragraphIndent;
			this.numStyleFirstLineIndent.Value = (decimal)style.firstLineIndent;
			this.numStyleBeforeSpacing.Value = (decimal)style.spaceBefore;
			this.numStyleAfterSpacing.Value = (decimal)style.spaceAfter;
			// lineSpacing is a factor shown as a percent, e.g. 1.5 becomes 150; the control
			// accepts 100 to 500, and NumericUpDown throws for a value outside its range.
			this.numStyleLineSpacing.Value = (decimal)(style.lineSpacing*100);

            textPrefix.Text = style.prefix;
            textSuffix.Text = style.suffix;

			this.comboStyleFont.SelectedIndexChanged += new EventHandler(comboStyleFont_SelectedIndexChanged);
			this.comboStyleFontSize.SelectedIndexChanged += new EventHandler(comboStyleFontSize_SelectedIndexChanged);
        }
		
		/// <summary>
		/// Builds a fresh Style from every control and replaces the entry at the selected style
		/// index. Style members not set here keep the new Style's defaults. Exceptions go to
		/// DebugLog, not to the user.
		/// </summary>
		void RefreshStyle() {
            if (suppressRefresh) return;
			try {
                int index = comboStyles.SelectedIndex;
                if (index < 0 || index >= comboStyles.Items.Count) return;

                RENVATRA.Style style = new RENVATRA.Style();

				style.toLower = checkStyleLowercase.Checked;
				style.toUpper = checkStyleUppercase.Checked;

				FontStyle fontStyle = FontStyle.Regular;
				if (checkStyleBold.Checked)
					fontStyle |= FontStyle.Bold;
				if (checkStyleItalic.Checked)
					fontStyle |= FontStyle.Italic;
				if (checkStyleUnderlined.Checked)
					fontStyle |= FontStyle.Underline;
                float size;
                // Text that does not parse as a number falls back to the new Style's default font
                // size, and that size is written back into the box.
                if (!float.TryParse(comboStyleFontSize.Text, out size)) {
                    size = style.Font.Size;
                    comboStyleFontSize.Text = size.ToString();
                }
				style.Font = new Font(comboStyleFont.Text, size, fontStyle);
				style.color = this.pictureStyleColor.BackColor;

				// The subcaption is always stored left-aligned, with the right-align-tab flag
				// taken from its check box.
				if (index == 4) {
					// right-align subcaption check box
					style.align = Style.Align.Left;
					style.rightAlignTab = this.checkRightAlignTab.Checked;
				}
				else
					style.align = (Style.Align)comboStyleAlign.SelectedIndex;

				style.paragraphIndent = (float)this.numStyleLeftIndent.Value;
				style.firstLineIndent = (float)this.numStyleFirstLineIndent.Value;
				style.spaceBefore = (float)this.numStyleBeforeSpacing.Value;
				style.spaceAfter = (float)this.numStyleAfterSpacing.Value;
				// Percent back to a factor: 150 in the control stores 1.5.
				style.lineSpacing = (float)(this.numStyleLineSpacing.Value / 100);

                style.prefix = textPrefix.Text;
                style.suffix = textSuffix.Text;

				this.stylesPane.Styles[index] = style;
			} catch (Exception ex) {
                DebugLog.WriteLine("BulletinStyleDialog.RefreshStyle: " + ex.Message);
                DebugLog.WriteLine(ex.StackTrace);
			}
		}

		void RefreshStyleHandler(object sender, EventArgs e) {
			RefreshStyle();
		}

		/// <summary>
		/// If the chosen family has no Regular face, the first available face among italic, bold
		/// and underline is checked and locked, so the Font built in RefreshStyle asks for a face
		/// the family has. Unavailable faces are unchecked and disabled. Example: a family offering
		/// only Bold and Italic gets Italic checked and locked, while Bold stays enabled.
		/// </summary>
		void comboStyleFont_SelectedIndexChanged(object sender, EventArgs e) {
			bool italicRegular = false;
			bool insured = false;
			// The family is built from the combo text and disposed in the finally block.
			FontFamily family = new FontFamily(this.comboStyleFont.Text);

			try {
				// insure regular and appropriate styles are available
				italicRegular = !family.IsStyleAvailable(FontStyle.Regular);

				insured = false;
				if (family.IsStyleAvailable(FontStyle.Italic)) {
					this.checkStyleItalic.Enabled = true;
					if (italicRegular && !insured) {
						checkStyleItalic.Checked = true;
						checkStyleItalic.Enabled = false;
						insured = true;
					}
				}
				else {
					this.checkStyleItalic.Enabled = false;
					this.checkStyleItalic.Checked = false;
				}
				if (family.IsStyleAvailable(FontStyle.Bold)) {
					this.checkStyleBold.Enabled = true;
					if (italicRegular && !insured) {
						checkStyleBold.Checked = true;
						checkStyleBold.Enabled = false;
						insured = true;
					}
				}
				else {
					this.checkStyleBold.Enabled = false;
					this.checkStyleBold.Checked = false;
				}
				if (family.IsStyleAvailable(FontStyle.Underline)) {
					this.checkStyleUnderlined.Enabled = true;
					if (italicRegular && !insured) {
						checkStyleUnderlined.Checked = true;
						checkStyleUnderlined.Enabled = false;
						insured = true;
					}
				}
				else {
					this.checkStyleUnderlined.Enabled = false;
					this.checkStyleUnderlined.Checked = false;
				}
			} finally {
                // clean up
                family.Dispose();
			}

			this.RefreshStyle();
		}

		void comboStyleFontSize_SelectedIndexChanged(object sender, EventArgs e) {
			this.RefreshStyle();
		}

		void btnStyleColor_Click(object sender, EventArgs e) {
            // The color dialog opens on the current color. Accepting it changes the picture's
            // BackColor, which already calls RefreshStyleHandler; RefreshStyle then runs once
            // more, even after a cancel.
            colorDialog.Color = pictureStyleColor.BackColor;
			if (this.colorDialog.ShowDialog() == DialogResult.OK)
				this.pictureStyleColor.BackColor = this.colorDialog.Color;
			this.RefreshStyle();
		}

        /// <summary>
        /// Lowercase and Uppercase exclude each other. Click handlers are used, so setting Checked
        /// in ShowStyle does not clear the other box.
        /// </summary>
        private void checkStyleLowercase_Click(object sender, EventArgs e) {
            checkStyleUppercase.Checked = false;
            this.RefreshStyle();
        }

		private void checkStyleUppercase_Click(object sender, EventArgs e) {
			checkStyleLowercase.Checked = false;
			this.RefreshStyle();
		}

		private void checkRightAlignTab_CheckedChanged(object sender, EventArgs e) {
			this.RefreshStyle();
		}
		/// <summary>
		/// Moves focus to the pane whenever the surrounding panel scrolls.
		/// </summary>
		private void panelBorder_Scroll(object sender, ScrollEventArgs e) {
			// force scroll
			this.stylesPane.Focus();
		}
        #endregion

        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged (e);
        }

        /// <summary>
        /// Sheet-wide options go straight onto the selected sheet, not through the pane's style
        /// collection.
        /// </summary>
        private void checkHymnsInColumns_CheckedChanged(object sender, EventArgs e) {
            stylesheet.hymnsInColumns = checkHymnsInColumns.Checked;
        }

        private void checkScriptureInColumns_CheckedChanged(object sender, EventArgs e) {
            stylesheet.scriptureInColumns = checkScriptureInColumns.Checked;
        }

        private void upDownGutter_ValueChanged(object sender, EventArgs e) {
            float gutter = (float)upDownGutter.Value;
            // Example: with a Normal paragraph indent of 0.25 and a gutter of 0.1, the message
            // appears and the control is reset to 0.25. That reset re-enters this handler, which
            // then stores 0.25.
            if (gutter < stylesheet.styles[Style.Name.Normal].paragraphIndent) {
                MessageBox.Show("The column gutter cannot be smaller than the paragraph's indentation.", "Lutheran Service Builder",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                upDownGutter.Value = (decimal)stylesheet.styles[Style.Name.Normal].paragraphIndent;
            } else {
                stylesheet.columnGutter = gutter;
            }
        }

        protected override void OnClosing(CancelEventArgs e) {
            // check for local changes to styles
            if (stylesheet != null)
                stylesheet.styles = stylesPane.Styles;
            // An edited built-in sheet can be kept only as a copy: Yes names a new sheet and saves
            // the collection, and cancelling the name prompt keeps the dialog open. No reverts the
            // collection. Cancel aborts the close.
            if (stylesheet != null && stylesheet.IsDefault && stylesheet.HasChanges) {
                DialogResult result = MessageBox.Show("You cannot change the default stylesheet \"" + stylesheet.name + "\"\r\nWould you like to save your changes to a new stylesheet?",
                    "Lutheran Service Builder - Unsaved Changes", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                switch (result) {
                    case DialogResult.Yes:
                        if (!Add())
                            e.Cancel = true;   // don't close since user cancelled
                        else
                            stylesheets.Save();
                        break;
                    
                    case DialogResult.No:
                        stylesheets.Revert();
                        break;

                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;
                }
            } else {
                // With an OK result the collection saves without asking. Otherwise, if the
                // collection has changes, the user picks save, revert or stay open.
                if (DialogResult == DialogResult.OK) {
                    stylesheets.Save();
                } else if (stylesheets.HasChanges) {
                    DialogResult result = MessageBox.Show("Would you like to save your changes to the stylesheet \"" + stylesheet.name + "\"?",
                        "Lutheran Service Builder - Unsaved Changes", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    switch (result) {
                        case DialogResult.Yes:      stylesheets.Save(); break;
                        case DialogResult.No:       stylesheets.Revert(); break;
                        case DialogResult.Cancel:   e.Cancel = true; break;
                    }
                }
            }

            // The built-in sheets are reverted whenever the dialog closes, so their edits last
            // only through a copy made by Add.
            if (!e.Cancel) {
                Stylesheet.Default.Revert();
                Stylesheet.TimesNewRoman.Revert();
            }

            base.OnClosing (e);
        }

        /// <summary>
        /// Line-break counts are stored on the sheet and also given to the pane.
        /// </summary>
        private void upDownLinesAfterCaption_ValueChanged(object sender, EventArgs e) {
            stylesheet.linesAfterCaption = (int)upDownLinesAfterCaption.Value;
            stylesPane.LinesAfterCaption = stylesheet.linesAfterCaption;
        }

        private void upDownLinesAfterContent_ValueChanged(object sender, EventArgs e) {
            stylesheet.linesAfterContent = (int)upDownLinesAfterContent.Value;
            stylesPane.LinesAfterContent = stylesheet.linesAfterContent;
        }

        private void checkRemoveTables_CheckedChanged(object sender, EventArgs e) {
            stylesheet.noTables = checkRemoveTables.Checked;
        }
	}
}
