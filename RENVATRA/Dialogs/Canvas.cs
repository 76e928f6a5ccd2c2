using System;
using System.Windows.Forms;

namespace RENVATRA.Dialogs
{
	/// <summary>
	/// The surface a CustomTreeView2 paints its nodes on, from its own buffer: opaque and double
	/// buffered, and it takes the focus and the arrow keys.
	/// </summary>
	public class Canvas : Control
	{
		public Canvas()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.Opaque | ControlStyles.Selectable, true);
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
					return true;
			}
			return base.IsInputKey(keyData);
		}
	}
}
