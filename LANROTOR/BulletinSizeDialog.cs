/*
 * Holds a dialog for choosing the paper size and margins used to print bulletins, with all values
 * in inches. The preset combo and the width, height and folded controls keep each other in step.
 * Picking a preset fills in the three paper controls. Any change to those controls runs
 * GuessPaperSize, which selects the matching preset or Custom. The margin boxes are separate, and
 * callers read and write every value through the public double and bool properties.
 */
namespace LANROTOR
{
    using RENVATRA.Dialogs;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public sealed class BulletinSizeDialog : DialogBase
    {
        private ColorDialog colorDialog;
        private Container components;
        private GroupBox groupBox3;
        private GroupBox groupBox5;
        private Label label12;
        private Label label13;
        private Label label7;
        private Label label8;
        private Label label9;
        private Label labelLeft;
        private Label labelRight;
        private ComboBox comboBulletinSize;
        private CheckBox checkFolded;
        private CustomUpDown upDownMarginBottom;
        private CustomUpDown upDownMarginLeft;
        private CustomUpDown upDownMarginRight;
        private CustomUpDown upDownMarginTop;
        private CustomUpDown upDownPaperHeight;
        private CustomUpDown upDownPaperWidth;

        public BulletinSizeDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Copies the chosen preset into the paper controls; each decimal below has scale 1, so 140
        /// means 14.0 inches. Every assignment fires GuessPaperSize, so partway through the
        /// selection may move to Custom until all three values match, and then it returns to the
        /// preset. Custom (index 3) leaves the current values as they are.
        /// </summary>
        private void comboBulletinSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (this.comboBulletinSize.SelectedIndex)
            {
                case 0:
                    this.upDownPaperWidth.Value = new decimal(140, 0, 0, false, 1);
                    this.upDownPaperHeight.Value = new decimal(85, 0, 0, false, 1);
                    this.checkFolded.Checked = true;
                    break;

                case 1:
                    this.upDownPaperWidth.Value = new decimal(110, 0, 0, false, 1);
                    this.upDownPaperHeight.Value = new decimal(85, 0, 0, false, 1);
                    this.checkFolded.Checked = true;
                    break;

                case 2:
                    this.upDownPaperWidth.Value = new decimal(85, 0, 0, false, 1);
                    this.upDownPaperHeight.Value = new decimal(110, 0, 0, false, 1);
                    this.checkFolded.Checked = false;
                    break;
            }
        }

        /// <summary>
        /// Maps the current width, height and folded state back to a preset index. The exact double
        /// compares work because 14, 11 and 8.5 convert from decimal without error. For example,
        /// 8.5 by 11 with Folded checked gives Custom, because only the unfolded 8.5 by 11 is
        /// Letter, full.
        /// </summary>
        private void GuessPaperSize(object sender, EventArgs e)
        {
            PaperSizeIndex custom;
            double num = (double) this.upDownPaperWidth.Value;
            double num2 = (double) this.upDownPaperHeight.Value;
            bool flag = this.checkFolded.Checked;
            if ((num == 14.0) && (num2 == 8.5))
            {
                if (flag)
                {
                    custom = PaperSizeIndex.LegalFolded;
                }
                else
                {
                    custom = PaperSizeIndex.Custom;
                }
            }
            else if ((num == 11.0) && (num2 == 8.5))
            {
                if (flag)
                {
                    custom = PaperSizeIndex.LetterFolded;
                }
                else
                {
                    custom = PaperSizeIndex.Custom;
                }
            }
            else if ((num == 8.5) && (num2 == 11.0))
            {
                if (flag)
                {
                    custom = PaperSizeIndex.Custom;
                }
                else
                {
                    custom = PaperSizeIndex.LetterFull;
                }
            }
            else
            {
                custom = PaperSizeIndex.Custom;
            }
            // The enum is cast straight to a combo index, so its order must match the combo's
            // Items order.
            this.comboBulletinSize.SelectedIndex = (int) custom;
        }

        /// <summary>
        /// Every up-down is bounded 0 to 22 and steps by 0.05, since decimal bits {5,0,0,0x20000}
        /// mean 5 at scale 2. The two paper size boxes and the folded box are wired to
        /// GuessPaperSize, but the margin boxes are not.
        /// </summary>
        private void InitializeComponent()
        {
            this.colorDialog = new ColorDialog();
            this.groupBox3 = new GroupBox();
            this.upDownPaperHeight = new CustomUpDown();
            this.upDownPaperWidth = new CustomUpDown();
            this.checkFolded = new CheckBox();
            this.label7 = new Label();
            this.label8 = new Label();
            this.comboBulletinSize = new ComboBox();
            this.label9 = new Label();
            this.groupBox5 = new GroupBox();
            this.upDownMarginBottom = new CustomUpDown();
            this.upDownMarginRight = new CustomUpDown();
            this.upDownMarginLeft = new CustomUpDown();
            this.upDownMarginTop = new CustomUpDown();
            this.labelRight = new Label();
            this.labelLeft = new Label();
            this.label12 = new Label();
            this.label13 = new Label();
            this.groupBox3.SuspendLayout();
            this.groupBox5.SuspendLayout();
            base.SuspendLayout();
            this.btnOK.Location = new Point(170, 0xe0);
            this.btnOK.TabIndex = 2;
            this.btnCancel.Location = new Point(0xfb, 0xe0);
            this.btnCancel.TabIndex = 3;
            this.groupBox3.Controls.Add(this.upDownPaperHeight);
            this.groupBox3.Controls.Add(this.upDownPaperWidth);
            this.groupBox3.Controls.Add(this.checkFolded);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Controls.Add(this.comboBulletinSize);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Location = new Point(0x10, 0x10);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(0x12f, 0x68);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Paper Size";
            this.upDownPaperHeight.DecimalPlaces = 2;
            CustomUpDown downPaperHeight = this.upDownPaperHeight;
            int[] bits = new int[4];
            bits[0] = 5;
            bits[3] = 0x20000;
            downPaperHeight.Increment = new decimal(bits);
            this.upDownPaperHeight.Location = new Point(0xcb, 0x30);
            CustomUpDown upDownPaperHeight = this.upDownPaperHeight;
            bits = new int[4];
            bits[0] = 0x16;
            upDownPaperHeight.Maximum = new decimal(bits);
            CustomUpDown downPaperHeight2 = this.upDownPaperHeight;
            bits = new int[4];
            downPaperHeight2.Minimum = new decimal(bits);
            this.upDownPaperHeight.Name = "upDownPaperHeight";
            this.upDownPaperHeight.Padding = new Padding(3, 3, 0x12, 4);
            this.upDownPaperHeight.ShowInches = true;
            this.upDownPaperHeight.Size = new Size(80, 20);
            this.upDownPaperHeight.TabIndex = 5;
            this.upDownPaperHeight.Tag = "";
            this.upDownPaperHeight.Units = "\"";
            CustomUpDown upDownPaperHeight2 = this.upDownPaperHeight;
            bits = new int[4];
            upDownPaperHeight2.Value = new decimal(bits);
            this.upDownPaperHeight.ValueChanged += new EventHandler(this.GuessPaperSize);
            this.upDownPaperWidth.DecimalPlaces = 2;
            CustomUpDown downPaperWidth = this.upDownPaperWidth;
            bits = new int[4];
            bits[0] = 5;
            bits[3] = 0x20000;
            downPaperWidth.Increment = new decimal(bits);
            this.upDownPaperWidth.Location = new Point(0xcb, 0x18);
            CustomUpDown upDownPaperWidth = this.upDownPaperWidth;
            bits = new int[4];
            bits[0] = 0x16;
            upDownPaperWidth.Maximum = new decimal(bits);
            CustomUpDown downPaperWidth2 = this.upDownPaperWidth;
            bits = new int[4];
            downPaperWidth2.Minimum = new decimal(bits);
            this.upDownPaperWidth.Name = "upDownPaperWidth";
            this.upDownPaperWidth.Padding = new Padding(3, 3, 0x12, 4);
            this.upDownPaperWidth.ShowInches = true;
            this.upDownPaperWidth.Size = new Size(80, 20);
            this.upDownPaperWidth.TabIndex = 3;
            this.upDownPaperWidth.Tag = "";
            this.upDownPaperWidth.Units = "\"";
            CustomUpDown upDownPaperWidth2 = this.upDownPaperWidth;
            bits = new int[4];
            upDownPaperWidth2.Value = new decimal(bits);
            this.upDownPaperWidth.ValueChanged += new EventHandler(this.GuessPaperSize);
            this.checkFolded.Location = new Point(0xcb, 0x48);
            this.checkFolded.Name = "checkFolded";
            this.checkFolded.Size = new Size(80, 0x18);
            this.checkFolded.TabIndex = 6;
            this.checkFolded.Text = "Folded";
            this.checkFolded.CheckedChanged += new EventHandler(this.GuessPaperSize);
            this.label7.Location = new Point(0xa1, 0x18);
            this.label7.Name = "label7";
            this.label7.Size = new Size(0x30, 20);
            this.label7.TabIndex = 2;
            this.label7.Text = "Width:";
            this.label7.TextAlign = ContentAlignment.MiddleLeft;
            this.label8.Location = new Point(0xa1, 0x30);
            this.label8.Name = "label8";
            this.label8.Size = new Size(0x30, 20);
            this.label8.TabIndex = 4;
            this.label8.Text = "Height:";
            this.label8.TextAlign = ContentAlignment.MiddleLeft;
            this.comboBulletinSize.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBulletinSize.FormattingEnabled = true;
            this.comboBulletinSize.Items.AddRange(new object[] { "Legal, folded", "Letter, folded", "Letter, full", "Custom" });
            this.comboBulletinSize.Location = new Point(0x10, 0x38);
            this.comboBulletinSize.Name = "comboBulletinSize";
            this.comboBulletinSize.Size = new Size(0x80, 0x15);
            this.comboBulletinSize.TabIndex = 1;
            this.comboBulletinSize.SelectedIndexChanged += new EventHandler(this.comboBulletinSize_SelectedIndexChanged);
            this.label9.Location = new Point(0x10, 0x18);
            this.label9.Name = "label9";
            this.label9.Size = new Size(0x90, 0x20);
            this.label9.TabIndex = 0;
            this.label9.Text = "On what size of paper do you print your bulletins?";
            this.groupBox5.Controls.Add(this.upDownMarginBottom);
            this.groupBox5.Controls.Add(this.upDownMarginRight);
            this.groupBox5.Controls.Add(this.upDownMarginLeft);
            this.groupBox5.Controls.Add(this.upDownMarginTop);
            this.groupBox5.Controls.Add(this.labelRight);
            this.groupBox5.Controls.Add(this.labelLeft);
            this.groupBox5.Controls.Add(this.label12);
            this.groupBox5.Controls.Add(this.label13);
            this.groupBox5.Location = new Point(0x10, 0x80);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new Size(0x12f, 80);
            this.groupBox5.TabIndex = 1;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Margins";
            this.upDownMarginBottom.DecimalPlaces = 2;
            CustomUpDown downMarginBottom = this.upDownMarginBottom;
            int[] numArray2 = new int[4];
            numArray2[0] = 5;
            numArray2[3] = 0x20000;
            downMarginBottom.Increment = new decimal(numArray2);
            this.upDownMarginBottom.Location = new Point(0xd7, 0x18);
            CustomUpDown upDownMarginBottom = this.upDownMarginBottom;
            numArray2 = new int[4];
            numArray2[0] = 0x16;
            upDownMarginBottom.Maximum = new decimal(numArray2);
            CustomUpDown downMarginBottom2 = this.upDownMarginBottom;
            numArray2 = new int[4];
            downMarginBottom2.Minimum = new decimal(numArray2);
            this.upDownMarginBottom.Name = "upDownMarginBottom";
            this.upDownMarginBottom.Padding = new Padding(3, 3, 0x12, 4);
            this.upDownMarginBottom.ShowInches = true;
            this.upDownMarginBottom.Size = new Size(0x42, 20);
            this.upDownMarginBottom.TabIndex = 5;
            this.upDownMarginBottom.Tag = "";
            this.upDownMarginBottom.Units = "\"";
            CustomUpDown upDownMarginBottom2 = this.upDownMarginBottom;
            numArray2 = new int[4];
            upDownMarginBottom2.Value = new decimal(numArray2);
            this.upDownMarginRight.DecimalPlaces = 2;
            CustomUpDown downMarginRight = this.upDownMarginRight;
            numArray2 = new int[4];
            numArray2[0] = 5;
            numArray2[3] = 0x20000;
            downMarginRight.Increment = new decimal(numArray2);
            this.upDownMarginRight.Location = new Point(0xd7, 0x30);
            CustomUpDown upDownMarginRight = this.upDownMarginRight;
            numArray2 = new int[4];
            numArray2[0] = 0x16;
            upDownMarginRight.Maximum = new decimal(numArray2);
            CustomUpDown downMarginRight2 = this.upDownMarginRight;
            numArray2 = new int[4];
            downMarginRight2.Minimum = new decimal(numArray2);
            this.upDownMarginRight.Name = "upDownMarginRight";
            this.upDownMarginRight.Padding = new Padding(3, 3, 0x12, 4);
            this.upDownMarginRight.ShowInches = true;
            this.upDownMarginRight.Size = new Size(0x42, 20);
            this.upDownMarginRight.TabIndex = 7;
            this.upDownMarginRight.Tag = "";
            this.upDownMarginRight.Units = "\"";
            CustomUpDown upDownMarginRight2 = this.upDownMarginRight;
            numArray2 = new int[4];
            upDownMarginRight2.Value = new decimal(numArray2);
            this.upDownMarginLeft.DecimalPlaces = 2;
            CustomUpDown downMarginLeft = this.upDownMarginLeft;
            numArray2 = new int[4];
            numArray2[0] = 5;
            numArray2[3] = 0x20000;
            downMarginLeft.Increment = new decimal(numArray2);
            this.upDownMarginLeft.Location = new Point(0x47, 0x30);
            CustomUpDown upDownMarginLeft = this.upDownMarginLeft;
            numArray2 = new int[4];
            numArray2[0] = 0x16;
            upDownMarginLeft.Maximum = new decimal(numArray2);
            CustomUpDown downMarginLeft2 = this.upDownMarginLeft;
            numArray2 = new int[4];
            downMarginLeft2.Minimum = new decimal(numArray2);
            this.upDownMarginLeft.Name = "upDownMarginLeft";
            this.upDownMarginLeft.Padding = new Padding(3, 3, 0x12, 4);
            this.upDownMarginLeft.ShowInches = true;
            this.upDownMarginLeft.Size = new Size(0x42, 20);
            this.upDownMarginLeft.TabIndex = 3;
            this.upDownMarginLeft.Tag = "";
            this.upDownMarginLeft.Units = "\"";
            CustomUpDown upDownMarginLeft2 = this.upDownMarginLeft;
            numArray2 = new int[4];
            upDownMarginLeft2.Value = new decimal(numArray2);
            this.upDownMarginTop.DecimalPlaces = 2;
            CustomUpDown downMarginTop = this.upDownMarginTop;
            numArray2 = new int[4];
            numArray2[0] = 5;
            numArray2[3] = 0x20000;
            downMarginTop.Increment = new decimal(numArray2);
            this.upDownMarginTop.Location = new Point(0x47, 0x18);
            CustomUpDown upDownMarginTop = this.upDownMarginTop;
            numArray2 = new int[4];
            numArray2[0] = 0x16;
            upDownMarginTop.Maximum = new decimal(numArray2);
            CustomUpDown downMarginTop2 = this.upDownMarginTop;
            numArray2 = new int[4];
            downMarginTop2.Minimum = new decimal(numArray2);
            this.upDownMarginTop.Name = "upDownMarginTop";
            this.upDownMarginTop.Padding = new Padding(3, 3, 0x12, 4);
            this.upDownMarginTop.ShowInches = true;
            this.upDownMarginTop.Size = new Size(0x42, 20);
            this.upDownMarginTop.TabIndex = 1;
            this.upDownMarginTop.Tag = "";
            this.upDownMarginTop.Units = "\"";
            CustomUpDown upDownMarginTop2 = this.upDownMarginTop;
            numArray2 = new int[4];
            upDownMarginTop2.Value = new decimal(numArray2);
            this.labelRight.Location = new Point(0xa1, 0x30);
            this.labelRight.Name = "labelRight";
            this.labelRight.Size = new Size(0x30, 20);
            this.labelRight.TabIndex = 6;
            this.labelRight.Text = "Right:";
            this.labelRight.TextAlign = ContentAlignment.MiddleRight;
            this.labelLeft.Location = new Point(0x19, 0x30);
            this.labelLeft.Name = "labelLeft";
            this.labelLeft.Size = new Size(40, 20);
            this.labelLeft.TabIndex = 2;
            this.labelLeft.Text = "Left:";
            this.labelLeft.TextAlign = ContentAlignment.MiddleRight;
            this.label12.Location = new Point(0xa1, 0x18);
            this.label12.Name = "label12";
            this.label12.Size = new Size(0x30, 20);
            this.label12.TabIndex = 4;
            this.label12.Text = "Bottom:";
            this.label12.TextAlign = ContentAlignment.MiddleRight;
            this.label13.Location = new Point(0x19, 0x18);
            this.label13.Name = "label13";
            this.label13.Size = new Size(40, 20);
            this.label13.TabIndex = 0;
            this.label13.Text = "Top:";
            this.label13.TextAlign = ContentAlignment.MiddleRight;
            base.ClientSize = new Size(0x152, 0x105);
            base.Controls.Add(this.groupBox3);
            base.Controls.Add(this.groupBox5);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Name = "BulletinSizeDialog";
            this.Text = "Change Bulletin Size";
            base.Controls.SetChildIndex(this.groupBox5, 0);
            base.Controls.SetChildIndex(this.groupBox3, 0);
            base.Controls.SetChildIndex(this.btnOK, 0);
            base.Controls.SetChildIndex(this.btnCancel, 0);
            this.groupBox3.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Disposes the designer container, if there is one, before the base dialog cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        public double PaperWidth
        {
            get
            {
                return (double) this.upDownPaperWidth.Value;
            }
            set
            {
                this.upDownPaperWidth.Value = (decimal) value;
                // Called directly as well, because ValueChanged may not fire when the new value
                // equals the old one, and the preset must still be brought up to date.
                this.GuessPaperSize(this, EventArgs.Empty);
            }
        }

        public double PaperHeight
        {
            get
            {
                return (double) this.upDownPaperHeight.Value;
            }
            set
            {
                this.upDownPaperHeight.Value = (decimal) value;
                this.GuessPaperSize(this, EventArgs.Empty);
            }
        }

        public bool Folded
        {
            get
            {
                return this.checkFolded.Checked;
            }
            set
            {
                // Only a real change raises CheckedChanged, and that runs GuessPaperSize.
                this.checkFolded.Checked = value;
            }
        }

        public double MarginLeft
        {
            get
            {
                return (double) this.upDownMarginLeft.Value;
            }
            set
            {
                this.upDownMarginLeft.Value = (decimal) value;
            }
        }

        public double MarginTop
        {
            get
            {
                return (double) this.upDownMarginTop.Value;
            }
            set
            {
                this.upDownMarginTop.Value = (decimal) value;
            }
        }

        public double MarginRight
        {
            get
            {
                return (double) this.upDownMarginRight.Value;
            }
            set
            {
                this.upDownMarginRight.Value = (decimal) value;
            }
        }

        public double MarginBottom
        {
            get
            {
                return (double) this.upDownMarginBottom.Value;
            }
            set
            {
                this.upDownMarginBottom.Value = (decimal) value;
            }
        }

        /// <summary>
        /// Members must stay in the same order as the combo items "Legal, folded", "Letter,
        /// folded", "Letter, full", "Custom".
        /// </summary>
        private enum PaperSizeIndex
        {
            LegalFolded,
            LetterFolded,
            LetterFull,
            Custom
        }
    }
}
