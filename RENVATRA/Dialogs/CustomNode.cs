using System;
using System.Windows.Forms;
namespace RENVATRA.Dialogs
{
	/// <summary>
	/// Represents a tree node for use in RENVATRA.Dialogs.CustomTreeView2.
	/// </summary>
    public class CustomNode : NodeBase<CustomNode,CustomNodeCollection>
	{
		#region Constructor (3)

		/// <summary>
		/// Creates an instance of the CustomNode class.
		/// </summary>
		public CustomNode()
			: base()
		{
		}

		/// <summary>
		/// Creates an instance of the CustomNode class with a text string.
		/// </summary>
		/// <param name="text">The text string.</param>
		public CustomNode(string text)
		{
			Text = text;
		}

		/// <summary>
		/// Creates an instance of the CustomNode class with an object.
		/// </summary>
		/// <param name="tag">The object for tag.</param>
		public CustomNode(Object tag)
		{
            // A null tag leaves both Text and Tag null. The node has no family yet, so setting
            // Text raises only its own TextChanged.
            if (tag != null)
            {
                this.Text = tag.ToString();
                this.Tag = tag;
            }
		}

		#endregion Construction
	}
}
