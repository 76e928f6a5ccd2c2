/*
 * Lets the user pick a replacement for a liturgy element. It lists every element in the given
 * hymnals' liturgies whose role equals the role of the element being replaced, and previews the
 * chosen one. The constructor stores the element and hymnals, builds the controls, words the title
 * and instructions from the role name, and then fills the tree through ListResults and
 * FindRoleRecursive. In the tree, BeforeSelect blocks group nodes, and AfterSelect reads
 * Replacement to fill the preview and enable OK. DrawNode paints the rows.
 */
namespace LANROTOR
{
    using System;
    using System.Windows.Forms;
    using LANROTOR.Recordsets;
    using LANROTOR.UsageServices;
    using RENVATRA.Dialogs;
    using RENVATRA;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;

    public sealed class ReplaceStaticElementDialog : DialogBase
    {
        /// <summary>
        /// The element to be replaced. Only its Role is read, both for the wording and as the value
        /// that every found element is compared against.
        /// </summary>
        protected LANROTOR.Recordsets.ServiceElement replaceMe;
        /// <summary>
        /// May be null, and then ListResults adds no nodes.
        /// </summary>
        protected HymnalCollection hymnals;

        /// <summary>
        /// Both arguments are stored before ListResults runs, since it reads them. replaceMe must
        /// not be null, because its Role is read here.
        /// </summary>
        public ReplaceStaticElementDialog(LANROTOR.Recordsets.ServiceElement replaceMe, HymnalCollection hymnals)
            : base()
        {
        this.replaceMe = replaceMe;
        this.hymnals = hymnals;

        InitializeComponent();

        // The title uses the role name's own casing. Lower-casing happens only afterwards, for the
        // instruction sentence.
        string roleNameLower = this.replaceMe.Role.name;
        // For example, a role named "Introit" gives the title "Lutheran Service Builder -
        // Introit".
        this.Text = "Lutheran Service Builder - " + roleNameLower;
        roleNameLower = roleNameLower.ToLower();
        // Assumes a non-empty role name. The first letter picks the article, so "introit" gives
        // "an introit" and "psalm" gives "a psalm".
        bool vowel = roleNameLower[0] == 'a' || roleNameLower[0] == 'e' || roleNameLower[0] == 'i'
            || roleNameLower[0] == 'o' || roleNameLower[0] == 'u';
        // This replaces the placeholder instruction set in InitializeComponent.
        this.labelInstructions.Text = string.Format("The following liturgies contain a{0} {1}\r\nthat can replace the one you selected:",
            vowel ? "n" : "", roleNameLower);

            // Runs after InitializeComponent because it fills treeResults.
            ListResults();
        }

        /// <summary>
        /// Null when nothing is selected or when the selected node's tag is not a LiturgyElement.
        /// </summary>
        public LiturgyElement Replacement
        {
            get
            {
                // Reads the tree's current selection each time, so the value follows the selection
                // without being stored.
                INode node = treeResults.SelectedNode;
                if (node != null) return node.Tag as LiturgyElement;
                return null;
            }
        }

        /// <summary>
        /// Builds a fresh node collection and assigns it to the tree only at the end, replacing any
        /// earlier nodes. A hymnal with no liturgies gets no node.
        /// </summary>
        private void ListResults()
        {
            CustomNode n, n2;
            CustomNodeCollection nodes = new CustomNodeCollection();

            Collection<LiturgyElement> matches = new Collection<LiturgyElement>();
            // With no hymnals the tree is left empty.
            if (this.hymnals != null)
            foreach (Hymnal h in this.hymnals)
            {
                if (h.Liturgies.Count > 0)
                {
                    // The hymnal node is added before any match is found, so it can stay empty.
                    n = new CustomNode(h.Name);
                    nodes.Add(n);

                    foreach (Liturgy liturgy in h.Liturgies)
                    {
                        // One list is reused for every liturgy, so it is cleared here so that its
                        // count covers only this liturgy.
                        matches.Clear();
                        FindRoleRecursive(liturgy.elements, ref matches);
                        if (matches.Count > 0)
                        {
                            // The element name is appended only when a liturgy holds several
                            // matches, so those entries can be told apart.
                            bool multiple = matches.Count > 1;
                            for (int m = 0; m < matches.Count; m++)
                            {
                                // One node per match. For example, a liturgy named "Matins" with
                                // matches "A" and "B" gives "Matins (A)" and "Matins (B)", while a
                                // single match is shown as plain "Matins".
                                n2 = new CustomNode();
                                n2.Text = liturgy.name;
                                if (multiple)
                                {
                                    n2.Text += " (" + matches[m].Name + ")";
                                }
                                n2.Tag = matches[m];
                                // The node is filed under the hymnal node along the liturgy's
                                // category path. Its Tag holds the element, which is what
                                // Replacement, BeforeSelect and DrawNode test for.
                                n.Nodes.AddUsingPath(n2, liturgy.GetCategory());
                            }
                        }
                    }
                }
            }

            // The whole collection is assigned in one step after the loops.
            this.treeResults.Nodes = nodes;
        }

        /// <summary>
        /// Walks the element tree depth first, comparing each element's Role to replaceMe.Role with
        /// ==. Each match is added before its own descendants, so the matches keep the tree's
        /// top-down order.
        /// </summary>
        protected void FindRoleRecursive(LiturgyElementCollection elements, ref Collection<LiturgyElement> matches)
        {
            foreach (LiturgyElement elem in elements)
            {
                if (elem.Role == this.replaceMe.Role)
                {
                    matches.Add(elem);
                }
                // Children are searched even when the parent matches, so nested elements of the
                // same role are also listed.
                FindRoleRecursive(elem.Elements, ref matches);
            }
        }

        #region Event Handlers

        /// <summary>
        /// Raised by the tree after a selection. Because BeforeSelect cancels group nodes, a
        /// cleared state here means the selected element has no package.
        /// </summary>
        private void treeResults_AfterSelect(object sender, EventArgs e)
        {
            // OK is enabled only when the selected element has a package to preview. Otherwise the
            // three preview panes are cleared.
            Package package = this.Replacement == null ? null : this.Replacement.Package;
            if (package == null)
            {
                htmlPreview.HtmlText = "";
                htmlPreview.HtmlMelody = "";
                htmlPreview.HtmlSetting = "";
                btnOK.Enabled = false;
            }
            else
            {
                // Each pane gets the package rendered for a different UsedTextMusic value: text,
                // melody and setting.
                htmlPreview.HtmlText = package.ToHtml(UsedTextMusic.Text);
                htmlPreview.HtmlMelody = package.ToHtml(UsedTextMusic.Melody);
                htmlPreview.HtmlSetting = package.ToHtml(UsedTextMusic.Setting);
                btnOK.Enabled = true;
            }
        }

        private void treeResults_DrawNode(object sender, DrawNodeEventArgs2 e)
        {
            e.DrawNodeState();

            // The text is drawn inside the node's text bounds with the tree's StringFormat, in
            // black for every node.
            Rectangle r = e.textBounds;
                        
            // Group nodes are drawn bold. The bold font is created and disposed on each draw.
            bool element = e.node.Tag is LiturgyElement;
            if (element)
            {
                e.graphics.DrawString(e.node.Text, this.treeResults.Font, Brushes.Black, r, this.treeResults.StringFormat);
            }
            else
            {
                using (Font bold = new Font(this.treeResults.Font, FontStyle.Bold))
                {
                    e.graphics.DrawString(e.node.Text, bold, Brushes.Black, r, this.treeResults.StringFormat);
                }
            }
        }

        /// <summary>
        /// Only element nodes can be selected. Hymnal and category nodes cancel the selection, so
        /// OK is never enabled for a group.
        /// </summary>
        private void treeResults_BeforeSelect(object sender, CustomTreeViewCancelEventArgs e)
        {
            // A null node is let through without cancelling.
            if (e.Node != null)
            {
                if (!(e.Node.Tag is LiturgyElement))
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Managed components are disposed only when disposing is true. The base Dispose is called
        /// in both cases.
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

        #region Autogenerated

        private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.Label labelInstructions;
        private CustomSplitContainer splitContainer;
        private HtmlPreview htmlPreview;
        private CustomTreeView2 treeResults;

        /// <summary>
        /// Places OK and Cancel below a docked split container. The left panel, fixed at 230
        /// pixels, holds the instruction label above the owner-drawn tree, and the right panel
        /// holds the preview. The three tree event handlers are also wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelInstructions = new System.Windows.Forms.Label();
            this.splitContainer = new RENVATRA.Dialogs.CustomSplitContainer();
            this.treeResults = new RENVATRA.Dialogs.CustomTreeView2();
            this.htmlPreview = new LANROTOR.HtmlPreview();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(436, 272);
            this.btnOK.TabIndex = 4;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(517, 272);
            this.btnCancel.TabIndex = 6;
            // 
            // labelInstructions
            // 
            this.labelInstructions.AutoSize = true;
            this.labelInstructions.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelInstructions.Location = new System.Drawing.Point(0, 0);
            this.labelInstructions.Margin = new System.Windows.Forms.Padding(3, 0, 3, 6);
            this.labelInstructions.Name = "labelInstructions";
            this.labelInstructions.Padding = new System.Windows.Forms.Padding(0, 0, 0, 6);
            this.labelInstructions.Size = new System.Drawing.Size(208, 32);
            this.labelInstructions.TabIndex = 47;
            this.labelInstructions.Text = "The following Liturgies contain a <Role>\r\nthat can replace the element you selec" +
                "ted:";
            // 
            // splitContainer
            // 
            this.splitContainer.Cursor = System.Windows.Forms.Cursors.Default;
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer.Location = new System.Drawing.Point(16, 16);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.treeResults);
            this.splitContainer.Panel1.Controls.Add(this.labelInstructions);
            this.splitContainer.Panel1MinSize = 230;
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.htmlPreview);
            this.splitContainer.Size = new System.Drawing.Size(570, 249);
            this.splitContainer.SplitterDistance = 230;
            this.splitContainer.SplitterWidth = 16;
            this.splitContainer.TabIndex = 49;
            // 
            // treeResults
            // 
            this.treeResults.AllowSelectionOfInvisibleNodes = false;
            this.treeResults.AutoScroll = true;
            this.treeResults.BackColor = System.Drawing.SystemColors.Window;
            this.treeResults.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.treeResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeResults.Drawing = RENVATRA.Dialogs.CustomDrawing.Custom;
            this.treeResults.EnableDrag = false;
            this.treeResults.EntireNodeChecks = false;
            this.treeResults.EntireNodeDrags = false;
            this.treeResults.HandlesAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Middle;
            this.treeResults.ItemHeight = 16;
            this.treeResults.ItemIndent = 4;
            this.treeResults.LabelEdit = false;
            this.treeResults.Location = new System.Drawing.Point(0, 32);
            this.treeResults.Margin = new System.Windows.Forms.Padding(0);
            this.treeResults.Name = "treeResults";
            this.treeResults.OwnerDraw = true;
            this.treeResults.ScrollOnSelection = false;
            this.treeResults.ShowButtons = false;
            this.treeResults.ShowHandles = RENVATRA.Dialogs.YesNoAuto.Auto;
            this.treeResults.ShowHorizontalScrollbar = true;
            this.treeResults.Size = new System.Drawing.Size(230, 217);
            this.treeResults.TabIndex = 48;
            this.treeResults.TextAlignment = RENVATRA.Dialogs.CustomTreeView2.VerticalAlignment.Top;
            this.treeResults.Toggle = RENVATRA.Dialogs.NodeToggleAgent.Windows;
            this.treeResults.AfterSelect += new System.EventHandler(this.treeResults_AfterSelect);
            this.treeResults.DrawNode += new RENVATRA.Dialogs.DrawNodeEventHandler2(this.treeResults_DrawNode);
            this.treeResults.BeforeSelect += new RENVATRA.Dialogs.CustomTreeViewCancelEventHandler(this.treeResults_BeforeSelect);
            // 
            // htmlPreview
            // 
            this.htmlPreview.AllowSelection = true;
            this.htmlPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.htmlPreview.IsContentCopyrighted = true;
            this.htmlPreview.Location = new System.Drawing.Point(0, 0);
            this.htmlPreview.Name = "htmlPreview";
            this.htmlPreview.ShowMelodyOption = true;
            this.htmlPreview.ShowSettingOption = true;
            this.htmlPreview.ShowTextOption = true;
            this.htmlPreview.ShowTitleOption = false;
            this.htmlPreview.Size = new System.Drawing.Size(324, 249);
            this.htmlPreview.TabIndex = 2;
            this.htmlPreview.UseTextMusic = false;
            this.htmlPreview.Zoom = 100;
            // 
            // ReplaceStaticElementDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(602, 307);
            this.Controls.Add(this.splitContainer);
            this.Name = "ReplaceStaticElementDialog";
            this.Padding = new System.Windows.Forms.Padding(16, 16, 16, 42);
            this.Controls.SetChildIndex(this.splitContainer, 0);
            this.Controls.SetChildIndex(this.btnOK, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
