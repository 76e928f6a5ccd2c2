/*
 * Shows the roles as a flat list under two fixed entries, as a source for copy drags. Assigning
 * Roles enables the tree and rebuilds it through Relist. The tree refuses all selection and drops,
 * and it only drags or highlights nodes that have a Tag.
 */
using RENVATRA.Dialogs;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	public sealed class RoleTree : CustomTreeView2
	{
		private System.ComponentModel.IContainer components;
		private Roles roles;

		public RoleTree()
		{
			InitializeComponent();
			base.Drawing = CustomDrawing.NetFrameworkNative;
			// The tree starts disabled until the Roles setter receives a non-null value.
			base.Enabled = false;
			base.ShowHorizontalScrollbar = false;
		}

		private void InitializeComponent()
		{
			base.SuspendLayout();
			this.BackColor = System.Drawing.Color.White;
			this.ForeColor = System.Drawing.Color.Black;
			base.Name = "RoleTree";
			base.ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
            base.Dispose(disposing);
        }

		[System.ComponentModel.ReadOnly(true)]
		[System.ComponentModel.Browsable(false)]
		public Roles Roles
		{
			get
			{
				return this.roles;
			}
			set
			{
				if (this.roles != value)
				{
					this.roles = value;
					base.Enabled = (value != null);
					this.Relist();
				}
			}
		}

		public void Relist()
		{
			// A new collection replaces Nodes, so calling Relist again does not duplicate entries,
			// and null roles empty the tree.
			CustomNodeCollection nodes = new CustomNodeCollection();
			if (this.roles != null)
			{
				nodes.Append(LANROTOR.Recordsets.Role.Heading);
				nodes.Append(LANROTOR.Recordsets.Role.Rubric);
				foreach (Role role in this.roles)
				{
					// Roles flagged hideFromUser are left out, but Heading and Rubric always come
					// first.
					if (role.hideFromUser) continue;
					nodes.Append(role);
				}
			}
			base.Nodes = nodes;
		}

		protected override System.Windows.Forms.DragDropEffects GetDragDropEffects(RENVATRA.INode node)
		{
			return System.Windows.Forms.DragDropEffects.Copy;
		}

		public override bool CanSelectNodeInternal(RENVATRA.INode node)
		{
			return false;
		}

		public override bool CanDragNode(RENVATRA.INode node)
		{
			return base.CanDragNode(node) && node.Tag != null;
		}

		public override bool CanDropOnNode(RENVATRA.INode dragNode, ref RENVATRA.INode dropTarget)
		{
			return false;
		}

		public override bool CanHighlightNodeInternal(RENVATRA.INode node)
		{
			return node != null && node.Tag != null;
		}
    }
}
