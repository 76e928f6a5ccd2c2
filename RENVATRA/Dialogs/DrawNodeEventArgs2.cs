using System;
using System.Drawing;
using System.Windows.Forms.VisualStyles;

namespace RENVATRA.Dialogs
{
	/// <summary>
	/// What a CustomTreeView2 hands to the painting of one node: where to paint, the node's
	/// state, and the default painting of everything but the text, which the node paints itself.
	/// </summary>
	public class DrawNodeEventArgs2 : EventArgs
	{
		public INode node;
		public Graphics graphics;
		/// <summary>
		/// Where the text goes; the handle and the check box stand left of it.
		/// </summary>
		public Rectangle textBounds;
		/// <summary>
		/// The whole row of the node.
		/// </summary>
		public Rectangle fillBounds;
		public bool isSelected;
		public bool isMouseOver;
		public bool isMouseDown;
		public bool isHandleOver;
		public bool isCheckOver;
		public bool isHighlighted;
		public bool isInDrag;
		public bool isDragOver;
		public CustomTreeView2 tree;
		public Bitmap buffer;
		public Brush backgroundBrush;

		/// <summary>
		/// Paints the node's state, then its handle.
		/// </summary>
		public void DrawDefault()
		{
			DrawNodeState();
			DrawNodeHandles();
		}

		/// <summary>
		/// Paints the row for the node's state (the drag image's background; the selection, the
		/// highlight, or the mouse over it) and its check box or radio button.
		/// </summary>
		public void DrawNodeState()
		{
			if (isInDrag && backgroundBrush != null)
				graphics.FillRectangle(backgroundBrush, fillBounds);
			Brush brush = null;
			if (tree.Drawing == CustomDrawing.MatchSystem)
			{
				if (isSelected || isHighlighted)
					brush = SystemBrushes.Highlight;
			}
			else
			{
				if (isHighlighted)
					brush = CustomBrushes.Highlight;
				else if (isSelected)
					brush = CustomBrushes.Selection;
				else if (isMouseOver || isDragOver)
					brush = CustomBrushes.Accent;
			}
			if (brush != null)
			{
				int left = textBounds.Left - 2;
				graphics.FillRectangle(brush, left, fillBounds.Top, fillBounds.Right - left, fillBounds.Height);
			}

			if (tree.ShowButtons && (node.ShowCheckBox || node.ShowRadioButton))
			{
				Rectangle bounds = ToArgs(tree.GetCheckBounds(node, true));
				bool disabled = !tree.Enabled;
				if (node.ShowRadioButton)
				{
					RadioButtonState state;
					if (node.IsChecked)
						state = disabled ? RadioButtonState.CheckedDisabled : isCheckOver ? RadioButtonState.CheckedHot : RadioButtonState.CheckedNormal;
					else
						state = disabled ? RadioButtonState.UncheckedDisabled : isCheckOver ? RadioButtonState.UncheckedHot : RadioButtonState.UncheckedNormal;
					tree.radioButtonDrawer.Draw(graphics, bounds, state);
				}
				else
				{
					CheckBoxState state;
					if (node.IsChecked)
						state = disabled ? CheckBoxState.CheckedDisabled : isCheckOver ? CheckBoxState.CheckedHot : CheckBoxState.CheckedNormal;
					else
						state = disabled ? CheckBoxState.UncheckedDisabled : isCheckOver ? CheckBoxState.UncheckedHot : CheckBoxState.UncheckedNormal;
					tree.checkBoxDrawer.Draw(graphics, bounds, state);
				}
			}
		}

		/// <summary>
		/// Paints the node's expand handle when the tree shows handles and the node has children:
		/// a box with a minus when it is expanded, a plus when it is collapsed.
		/// </summary>
		public void DrawNodeHandles()
		{
			if (!tree.ShowingHandles || node.Nodes.Count == 0)
				return;
			Rectangle bounds = ToArgs(tree.GetHandleBounds(node));
			if (bounds.IsEmpty)
				return;
			if (isHandleOver)
				graphics.FillRectangle(CustomBrushes.Accent, bounds);
			Pen pen = tree.Enabled ? tree.penHandleEnabled : tree.penHandleDisabled;
			graphics.DrawRectangle(pen, bounds);
			int middleX = bounds.Left + bounds.Width / 2;
			int middleY = bounds.Top + bounds.Height / 2;
			graphics.DrawLine(pen, bounds.Left + 2, middleY, bounds.Right - 2, middleY);
			if (!node.IsExpanded)
				graphics.DrawLine(pen, middleX, bounds.Top + 2, middleX, bounds.Bottom - 2);
		}

		/// <summary>
		/// Moves a rectangle of the tree by as much as these text bounds stand from the node's
		/// text bounds in the tree, so that it is painted beside this text, also in a drag image.
		/// </summary>
		private Rectangle ToArgs(Rectangle treeBounds)
		{
			Rectangle treeText = tree.GetTextBounds(node);
			treeBounds.Offset(textBounds.Left - treeText.Left, textBounds.Top - treeText.Top);
			return treeBounds;
		}
	}
}
