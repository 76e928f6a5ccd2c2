using System.Windows.Forms;
using System.Drawing;

namespace LANROTOR
{
    public sealed class ProperFormatterPropertyTree : RENVATRA.Dialogs.CustomTreeView2 {
        // Required designer variable.
        private System.ComponentModel.IContainer components;

        private RENVATRA.Dialogs.CustomNode nodeHeading;

        private RENVATRA.Dialogs.CustomNode nodeIntroitShown;

        private RENVATRA.Dialogs.CustomNode nodeCollectShown;

        private RENVATRA.Dialogs.CustomNode nodeReadingsShown;

        private RENVATRA.Dialogs.CustomNode nodeReadingsTitle;

        private RENVATRA.Dialogs.CustomNode nodeReadingsHidden;

        private RENVATRA.Dialogs.CustomNode nodeGradualShown;

        private RENVATRA.Dialogs.CustomNode nodeVerseShown;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // CustomTreeView2_2
            // 
            ((System.Windows.Forms.Control)this.surface).Size = new System.Drawing.Size(169, 0);
            base.Drawing = RENVATRA.Dialogs.CustomDrawing.System;
            base.EnableDrag = false;
            base.EntireNodeChecks = true;
            base.LabelEdit = false;
            base.Name = "ProperFormatterPropertyTree";
            base.ShowHandles = RENVATRA.Dialogs.YesNoAuto.Yes;
            base.Size = new System.Drawing.Size(169, 152);
            base.Toggle = RENVATRA.Dialogs.NodeToggleAgent.Node;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private PropersFormatter formatter = new PropersFormatter();

        public ProperFormatterPropertyTree() {
            InitializeComponent();
            // 
            //  HEADING
            nodeHeading = new RENVATRA.Dialogs.CustomNode();
            this.nodeHeading.Text = "Show Heading";
            this.nodeHeading.ShowCheckBox = true;
            // 
            // nodeIntroitShown
            // 
            this.nodeIntroitShown = new RENVATRA.Dialogs.CustomNode();
            this.nodeIntroitShown.Text = "Show Introit";
            this.nodeIntroitShown.ShowCheckBox = true;
            this.nodeIntroitShown.CheckedChanged += (sender, e) => {
                if (formatter != null) {
                    formatter.ShowIntroit = nodeIntroitShown.IsChecked ? ProperFormat.Shown : ProperFormat.Hidden;
                }
            };
            // 
            // nodeCollectShown
            // 
            this.nodeCollectShown = new RENVATRA.Dialogs.CustomNode();
            this.nodeCollectShown.Text = "Show Collect";
            this.nodeCollectShown.ShowCheckBox = true;
            this.nodeCollectShown.CheckedChanged += (sender, e) => {
                if (formatter != null) {
                    formatter.ShowCollect = nodeCollectShown.IsChecked ? ProperFormat.Shown : ProperFormat.Hidden;
                }
            };
            // 
            // nodeReadingsShown
            // 
            this.nodeReadingsShown = new RENVATRA.Dialogs.CustomNode();
            this.nodeReadingsShown.Text = "Show Texts of Readings";
            this.nodeReadingsShown.ShowRadioButton = true;
            this.nodeReadingsShown.CheckedChanged += (sender, e) => {
                if (formatter != null) {
                    formatter.ShowReadings = ProperFormat.Shown;
                }
            };
            // 
            // nodeReadingsTitle
            // 
            this.nodeReadingsTitle = new RENVATRA.Dialogs.CustomNode();
            this.nodeReadingsTitle.Text = "Show References Only";
            this.nodeReadingsTitle.ShowRadioButton = true;
            this.nodeReadingsTitle.CheckedChanged += (sender, e) => {
                if (formatter != null) {
                    formatter.ShowReadings = ProperFormat.TitleOnly;
                }
            };
            // 
            // nodeReadingsHidden
            // 
            this.nodeReadingsHidden = new RENVATRA.Dialogs.CustomNode();
            this.nodeReadingsHidden.Text = "Hide Readings";
            this.nodeReadingsHidden.ShowRadioButton = true;
            this.nodeReadingsHidden.CheckedChanged += (sender, e) => {
                if (formatter != null) {
                    formatter.ShowReadings = ProperFormat.Hidden;
                }
            };
            // 
            // (Readings collection)
            // 
            RENVATRA.Dialogs.CustomNode readingsNode = new RENVATRA.Dialogs.CustomNode();
            readingsNode.Text = "Readings";
            readingsNode.Nodes.Add(this.nodeReadingsShown);
            readingsNode.Nodes.Add(this.nodeReadingsTitle);
            readingsNode.Nodes.Add(this.nodeReadingsHidden);
            // 
            // nodeGradualShown
            // 
            this.nodeGradualShown = new RENVATRA.Dialogs.CustomNode();
            this.nodeGradualShown.Text = "Show Gradual";
            this.nodeGradualShown.ShowCheckBox = true;
            this.nodeGradualShown.CheckedChanged += (sender, e) => {
                if (formatter != null) {
                    formatter.ShowGradual = nodeGradualShown.IsChecked ? ProperFormat.Shown : ProperFormat.Hidden;
                }
            };
            // 
            // nodeVerseShown
            // 
            this.nodeVerseShown = new RENVATRA.Dialogs.CustomNode();
            this.nodeVerseShown.Text = "Show Verse";
            this.nodeVerseShown.ShowCheckBox = true;
            this.nodeVerseShown.CheckedChanged += (sender, e) => {
                if (formatter != null) {
                    formatter.ShowVerse = nodeVerseShown.IsChecked ? ProperFormat.Shown : ProperFormat.Hidden;
                }
            };

            // 
            //  TREE
            RENVATRA.Dialogs.CustomNodeCollection tree = new RENVATRA.Dialogs.CustomNodeCollection();
            tree.Add(this.nodeIntroitShown);
            tree.Add(this.nodeCollectShown);
            tree.Add(readingsNode);
            tree.Add(this.nodeGradualShown);
            tree.Add(this.nodeVerseShown);

            this.Nodes = tree;
        }

        public PropersFormatter Formatter {
            get {
                return this.formatter;
            }
            set {
                this.formatter = null;

                this.nodeIntroitShown.IsChecked = (value.ShowIntroit == ProperFormat.Shown);
                this.nodeCollectShown.IsChecked = (value.ShowCollect == ProperFormat.Shown);
                if(value.ShowReadings == ProperFormat.Shown) {
                    this.nodeReadingsShown.IsChecked = true;
                } else if (value.ShowReadings == ProperFormat.TitleOnly) {
                    this.nodeReadingsTitle.IsChecked = true;
                } else {
                    this.nodeReadingsHidden.IsChecked = true;
                }
                this.nodeGradualShown.IsChecked = (value.ShowGradual == ProperFormat.Shown);
                this.nodeVerseShown.IsChecked = (value.ShowVerse == ProperFormat.Shown);

                this.formatter = value;
            }
        }
        /// <summary>
        /// Draws boldface Text at level zero.
        /// </summary>
        protected override void OnDrawNode(RENVATRA.Dialogs.DrawNodeEventArgs2 e) {
            e.DrawDefault();

            if(e.node.PerceivedLevel > 0) {
                e.graphics.DrawString(e.node.Text, this.Font, Brushes.Black, e.textBounds, this.StringFormat);
            } else {
                using(System.Drawing.Font boldFont = new System.Drawing.Font(this.Font, FontStyle.Bold)) {
                    e.graphics.DrawString(e.node.Text, boldFont, Brushes.Black, e.textBounds, this.StringFormat);
                }
            }
        }

        /// <summary>
        /// Prevents user from choosing nodes in this tree.
        /// </summary>
        public override bool CanSelectNodeInternal(RENVATRA.INode node) {
            return false;
        }
    }
}
