/*
 * Shows rites in a tree with one bold heading per hymnal, as a source that users drag copies of
 * rites out of. Setting Hymnals rebuilds the whole node set through Relist. Each hymnal that has
 * rites gets a heading node, and each rite is filed beneath that heading by the path its
 * GetCategory returns. No node can be selected or dropped onto. Only nodes carrying a Tag can be
 * dragged or highlighted, so headings stay inert.
 */
namespace LANROTOR
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using RENVATRA;
	using RENVATRA.Dialogs;
	using LANROTOR.Recordsets;

    public sealed class RiteTree : CustomTreeView2
    {	
	    private Container components = null;
	    /// <summary>
	    /// Null means an empty tree; Relist treats it like an array with no hymnals.
	    /// </summary>
	    private Hymnal[] hymnals;

	    public RiteTree()
	    {
		    // This call is required by the Windows.Forms Designer.
		    InitializeComponent();
		    Drawing = CustomDrawing.Custom2;
		    Toggle = NodeToggleAgent.None;
		    ShowHorizontalScrollbar = false;
	    }

	    #region Component Designer generated code
	    /// <summary>
	    /// Required method for Designer support - do not modify
	    /// the contents of this method with the code editor.
	    /// </summary>
	    private void InitializeComponent()
	    {
			SuspendLayout();
			//
			// RiteTree
			//
			BackColor = System.Drawing.Color.White;
			ForeColor = System.Drawing.Color.Black;
			Name = "RiteTree";
			ResumeLayout(false);
	    }
	    #endregion

	    protected override void Dispose( bool disposing )
	    {
		    if ( disposing )
		    {
			    if (components != null) 
			    {
				    components.Dispose();
			    }
		    }
		    base.Dispose (disposing);
	    }

	    [ReadOnly(true), Browsable(false)]
	    public Hymnal[] Hymnals
	    {
		    get {return hymnals;}
		    set
		    {
			    // Reference comparison: assigning the same array again after changing its contents
			    // does not relist, so call Relist directly in that case.
			    if (hymnals != value)
			    {
				    hymnals = value;
				    Relist();
			    }
		    }
	    }

	    public void Relist()
	    {
		    CustomNode node;
		    CustomNodeCollection nodes = new CustomNodeCollection();
		    if (hymnals != null)
		    {
			    foreach (Hymnal hymnal in hymnals)
			    {
				    // A hymnal with no rites gets no heading at all, rather than an empty one.
				    if (hymnal.Rites.Count > 0)
				    {
					    node = new CustomNode("Rites in " + hymnal.Name);
					    nodes.Add(node);
					    foreach (Rite rite in hymnal.Rites)
					    {
						    // The category returns the path under the heading where the rite is
						    // placed, and the rite itself becomes the node's Tag.
						    node.Nodes.AddUsingPath(rite, rite.GetCategory());
					    }
				    }
			    }
		    }
		    // The finished collection replaces Nodes in one assignment, so the tree never shows a
		    // half-built list.
		    Nodes = nodes;
	    }

	    protected override DragDropEffects GetDragDropEffects(INode node)
	    {
		    return DragDropEffects.Copy;
	    }

	    public override bool CanSelectNodeInternal(INode node)
	    {
		    return false;
	    }

	    public override bool CanDragNode(INode node)
	    {
		    return base.CanDragNode (node) && (object)node.Tag != null;
	    }

	    public override bool CanDropOnNode(INode dragNode, ref INode dropTarget)
	    {
		    return false;
	    }

	    public override bool CanHighlightNodeInternal(INode node)
	    {
		    return node != null && node.Tag != null;
	    }

	    protected override void OnDrawNode(DrawNodeEventArgs2 e)
	    {
		    e.DrawDefault();
		    Rectangle textBounds = e.textBounds;
		    Rite rite = e.node.Tag as Rite;
		    if (rite != null)
		    {
					// Rite nodes use the regular font and return early; every other node, such as
					// a heading, falls through to the bold text below.
					e.graphics.DrawString(rite.name, this.Font, Brushes.Black, (RectangleF)textBounds, StringFormat);
				    return;
		    }
		    using (Font bold = new Font(this.Font, FontStyle.Bold))
		    {
				    e.graphics.DrawString(e.node.Text, bold, Brushes.Black, (RectangleF)textBounds, StringFormat);
		    }
	    }
    }
}
