using System;
using System.Windows.Forms;

namespace RENVATRA.Dialogs
{
	/// <summary>
	/// The child nodes of a CustomNode, or the top nodes of a CustomTreeView2.
	/// </summary>
	public class CustomNodeCollection : NodeCollectionBase<CustomNode, CustomNodeCollection>
	{
		/// <summary>
		/// Separates the levels of a path given to AddUsingPath.
		/// </summary>
		public const char PathSeparator = '\\';

		public CustomNodeCollection()
		{
		}

		/// <summary>
		/// Adds the node where the sorter places it: after every node that does not sort after it.
		/// Without a sorter the node is appended.
		/// </summary>
		/// <returns>The index of the node.</returns>
		public int Add(CustomNode node, INodeSorter sorter)
		{
			if (sorter == null)
				return Add(node);
			int index = 0;
			while (index < Count && sorter.Compare(this[index], node) <= 0)
				index++;
			Insert(index, node);
			return IndexOf(node);
		}

		/// <summary>
		/// Appends a new node showing the text.
		/// </summary>
		public CustomNode Append(string text)
		{
			CustomNode node = new CustomNode(text);
			Add(node);
			return node;
		}

		/// <summary>
		/// Appends a new node for the object: its text and its tag.
		/// </summary>
		public CustomNode Append(object tag)
		{
			CustomNode node = new CustomNode(tag);
			Add(node);
			return node;
		}

		/// <summary>
		/// Adds the node under the path, a list of node texts separated by backslashes: each
		/// level is the child of that text, made when there is none. An empty path adds the node
		/// here.
		/// </summary>
		public CustomNode AddUsingPath(CustomNode node, string path)
		{
			return AddUsingPath(node, path, null);
		}

		/// <summary>
		/// Adds the node under the path; the sorter, when given, places the node itself (the nodes
		/// made for the path follow one another: the sorters compare the nodes they are given, as
		/// the hymn numbers of results).
		/// </summary>
		public CustomNode AddUsingPath(CustomNode node, string path, INodeSorter sorter)
		{
			CustomNodeCollection collection = this;
			string[] levels = (path ?? "").Split(new char[] { PathSeparator }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string level in levels)
			{
				CustomNode parent = null;
				for (int i = 0; i < collection.Count && parent == null; i++)
				{
					if (collection[i].Text == level)
						parent = collection[i];
				}
				if (parent == null)
				{
					parent = new CustomNode(level);
					collection.Add(parent);
				}
				collection = parent.Nodes;
			}
			collection.Add(node, sorter);
			return node;
		}

		/// <summary>
		/// Adds a new node for the object under the path.
		/// </summary>
		public CustomNode AddUsingPath(object tag, string path)
		{
			return AddUsingPath(new CustomNode(tag), path, null);
		}
	}
}
