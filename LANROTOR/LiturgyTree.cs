/*
 * Lists the liturgies of the assigned hymnals as a tree that maps nodes to Liturgy objects through
 * each node's Tag. Assigning Hymnals calls Relist, which rebuilds every node and applies the
 * Filter delegate. Only Liturgy-tagged nodes count as selectable, and SelectedLiturgy converts
 * between nodes and liturgies with a depth-first search. Renaming and deleting are limited to
 * liturgies whose Module is a user module, and both write the change back through the record's
 * Save.
 */
#region Using Directives

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using LANROTOR.Recordsets;

#endregion

namespace LANROTOR
{
    /// <summary>
    /// Predicate that Relist calls once per liturgy; returning false leaves that liturgy out of the
    /// tree.
    /// </summary>
    public delegate bool FilterLiturgyMethod(Liturgy liturgy);

    /// <summary>
    /// Represents a dialog used for displaying <see cref="Liturgy"/> objects in an
    /// interface.
    /// </summary>
    public sealed class LiturgyTree : RENVATRA.Dialogs.CustomTreeView2
    {
        #region "Constructors"

        /// <summary>
        /// Initializes a new instance of <see cref="LiturgyTree"/>.
        /// </summary>
        public LiturgyTree() { this.InitializeComponent(); }

        /// <summary>
        /// Configures a non-draggable tree with expand buttons off and node toggling set to None.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.surface.Size = new System.Drawing.Size(0, 0);
            this.BackColor = System.Drawing.Color.White;
            base.Drawing = RENVATRA.Dialogs.CustomDrawing.StaticNode;
            base.EnableDrag = false;
            this.ForeColor = System.Drawing.Color.Black;
            base.ItemIndent = 5;
            this.Name = "LiturgyTree";
            base.ShowButtons = false;
            base.ShowHandles = RENVATRA.Dialogs.YesNoAuto.Auto;
            base.Size = new System.Drawing.Size(175, 158);
            base.Toggle = RENVATRA.Dialogs.NodeToggleAgent.None;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region "Methods"

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                this.components.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        #region "Properties"

            [Browsable(false), ReadOnly(true)]
            public Hymnal[] Hymnals
            {
                get { return this.hymnals; }
                set
                {
                    // The check is on the array reference, so reassigning the same array does
                    // nothing; changes made inside that array need an explicit call to Relist.
                    if (this.hymnals != value)
                    {
                        this.hymnals = value;
                        // A null array disables the control, but Relist still runs and shows the
                        // fixed "Empty outline" entry.
                        this.Enabled = !(value == null);
                        this.Relist();
                    }
                }
            }

            [Browsable(false), ReadOnly(true)]
            public Liturgy SelectedLiturgy
            {
                // The cast relies on the selected node being tagged with a Liturgy; a heading
                // node's Tag would make it throw.
                get { return this.SelectedNode == null ? null : ((Liturgy)this.SelectedNode.Tag); }
                // A liturgy that no node carries, or null, makes the search return null, which is
                // then assigned to SelectedNode.
                set { this.SelectedNode = this.FindLiturgyRecursive((RENVATRA.Dialogs.CustomNodeCollection)this.Nodes, value); }
            }

        #endregion

        #region "Methods"

            public RENVATRA.Dialogs.CustomNode FindLiturgy(Liturgy liturgy)
            {
                return this.FindLiturgyRecursive((RENVATRA.Dialogs.CustomNodeCollection)this.Nodes, liturgy);
            }

            public void Relist()
            {
                RENVATRA.Dialogs.CustomNode node;
                RENVATRA.Dialogs.CustomNodeCollection nodes = new RENVATRA.Dialogs.CustomNodeCollection();

                // This entry is added before any hymnal and ignores Filter, so the list always has
                // at least one liturgy node.
                node = new RENVATRA.Dialogs.CustomNode();
                node.Tag = Liturgy.Empty;
                node.Text = "Empty outline";
                nodes.Add(node);

                if (this.hymnals != null)
                {
                    foreach (Hymnal h in this.hymnals)
                    {
                        // A hymnal with no liturgies gets no heading, but a hymnal whose liturgies
                        // are all rejected by Filter still gets an empty heading.
                        if (h.Liturgies.Count > 0)
                        {
                            // Heading nodes carry no Tag, so CanSelectNodeInternal rejects them
                            // and OnDrawNode draws them bold.
                            node = new RENVATRA.Dialogs.CustomNode(h.Name);
                            nodes.Add(node);
                            foreach (Liturgy l in h.Liturgies)
                            {
                                if (this.Filter == null || this.Filter(l))
                                    node.Nodes.AddUsingPath(l, l.GetCategory());
                            }
                        }
                    }
                }

                // Replaces the whole node set and passes the current selection along to the base.
                this.SetNodes(nodes, this.SelectedNode);
            }

            public override bool CanSelectNodeInternal(RENVATRA.INode node)
            { return node != null && node.Tag is Liturgy; }

            /// <summary>
            /// Pre-order depth-first search that returns the first node whose Liturgy Tag equals
            /// value. For a hymnal heading holding a category node holding liturgy L, it checks the
            /// heading, then the category, then L. It returns null when nothing matches.
            /// </summary>
            private RENVATRA.Dialogs.CustomNode FindLiturgyRecursive(RENVATRA.Dialogs.CustomNodeCollection nodes, Liturgy value)
            {
                RENVATRA.Dialogs.CustomNode node2;
                foreach (RENVATRA.Dialogs.CustomNode node in nodes)
                {
                    if (node.Tag is Liturgy && (Liturgy)node.Tag == value) return node;
                    node2 = this.FindLiturgyRecursive(node.Nodes, value);
                    if (node2 != null) return node2;
                }
                return null;
            }

            protected override void RemoveNode(RENVATRA.INode node)
            {
                // The parent is read before the base removal so it can still be checked for
                // emptiness afterward.
                RENVATRA.INode parentItem = node.Parent;
                // Only nodes backed by a record are deleted from storage; heading and category
                // nodes are only taken out of the tree.
                if (node.Tag is Recordsets.IRecord)
                {
                    Recordsets.IRecord record = (Recordsets.IRecord)node.Tag;
                    record.Delete();
                    record.Save();
                }
                base.RemoveNode(node);

                // Removal climbs upward. Deleting the last liturgy in a category removes that
                // category node, and if the hymnal heading is then empty, the heading goes too.
                if (parentItem != null && parentItem.Nodes.Count == 0)
                    this.RemoveNode(parentItem);
            }

            /// <summary>
            /// Only liturgies from a user module can be deleted; every other node returns false.
            /// With prompt set, the user must also answer Yes.
            /// </summary>
            protected override bool CanDeleteNode(RENVATRA.INode node, bool prompt)
            {
                if (node.Tag is Liturgy)
                {
                    Liturgy l = (Liturgy)node.Tag;
                    if (l.Module.IsUser)
                        return !prompt ? true :
                            MessageBox.Show(
                                string.Format("Do you want to delete the liturgy \"{0}\"?", node.Text),
                                "Lutheran Service Builder - Delete User Liturgy?",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question) == DialogResult.Yes;
                }
                return false;
            }

            /// <summary>
            /// Label editing is cancelled for non-Liturgy nodes and for liturgies whose Module is
            /// null or not a user module.
            /// </summary>
            protected override void OnBeforeLabelEdit(RENVATRA.Dialogs.BeforeNodeLabelEditEventArgs e)
            {
                base.OnBeforeLabelEdit(e);
                if (e.Node.Tag is Liturgy)
                {
                    Liturgy l = (Liturgy)e.Node.Tag;
                    if (l.Module == null || !(l.Module.IsUser))
                        e.Cancel = true;
                }
                else
                    e.Cancel = true;
            }

            /// <summary>
            /// The edited label is written straight to the liturgy's name and saved at once.
            /// </summary>
            protected override void OnAfterLabelEdit(RENVATRA.Dialogs.AfterNodeLabelEditEventArgs e)
            {
                if (e.Node.Tag is Liturgy)
                {
                    Liturgy l = (Liturgy)e.Node.Tag;
                    l.name = e.Label;
                    l.Save();
                }
            }

            /// <summary>
            /// Liturgy nodes use the control's font. Every other node, meaning hymnal headings and
            /// category nodes, uses a bold copy that is disposed after each draw.
            /// </summary>
            protected override void OnDrawNode(RENVATRA.Dialogs.DrawNodeEventArgs2 e)
            {
                e.DrawNodeState();

                Liturgy liturgy = e.node.Tag as Liturgy;
                Rectangle textBounds = e.textBounds;
                if (liturgy != null)
                {
                    e.graphics.DrawString(e.node.Text, this.Font, Brushes.Black, textBounds, this.StringFormat);
                }
                else
                {
                    using (Font font = new Font(this.Font, FontStyle.Bold))
                        e.graphics.DrawString(e.node.Text, font, Brushes.Black, textBounds, this.StringFormat);
                }
            }

        #endregion

        #region "Members"

            private System.ComponentModel.IContainer components;
            private Hymnal[] hymnals;
            private Service currentService;
            private Liturgy originalLiturgy;

            /// <summary>
            /// Public field read during each Relist, so a change takes effect only on the next
            /// Relist or Hymnals assignment.
            /// </summary>
            public FilterLiturgyMethod Filter;

        #endregion
    }
}
