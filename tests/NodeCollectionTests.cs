using System.Collections.Generic;
using System.Windows.Forms;
using RENVATRA;
using RENVATRA.Dialogs;
using Xunit;

namespace Tests
{
	// The result, record and liturgy trees file their nodes by category path and sorter.
	[Collection("Windows")]
	public class NodeCollectionTests
	{
		static string[] Texts(INodeCollection nodes)
		{
			List<string> texts = new List<string>();
			foreach (INode node in nodes) texts.Add(node.Text);
			return texts.ToArray();
		}

		[Fact]
		public void NodesGoUnderTheirPathInSorterOrderAndToggleInTheTree()
		{
			AlphabeticalNodeSorter sorter = new AlphabeticalNodeSorter();
			CustomNodeCollection nodes = new CustomNodeCollection();
			// A backslash path makes a node for each part; an empty path files the node at the
			// top.
			nodes.AddUsingPath(new CustomNode("Wake, Awake"), "Advent\\Second Sunday", sorter);
			nodes.AddUsingPath(new CustomNode("Savior of the Nations"), "Advent", sorter);
			nodes.AddUsingPath(new CustomNode("Amen"), "", sorter);
			// Given a string, the node's text and tag are that string; with no sorter it goes
			// last, after "Wake, Awake".
			nodes.AddUsingPath("O Come", "Advent\\Second Sunday");

			Assert.Equal(new[] { "Advent", "Amen" }, Texts(nodes));
			Assert.Equal(new[] { "Savior of the Nations", "Second Sunday" }, Texts(nodes[0].Nodes));
			INode sunday = nodes[0].Nodes[1];
			Assert.Equal(new[] { "Wake, Awake", "O Come" }, Texts(sunday.Nodes));
			Assert.Equal("O Come", sunday.Nodes[1].Tag);
			// The full path is joined with slashes.
			Assert.Equal("Advent/Second Sunday/O Come", sunday.Nodes[1].FullPath);

			using (CustomTreeView2 tree = new CustomTreeView2())
			{
				tree.Nodes = nodes;
				List<INode> toggled = new List<INode>();
				nodes.NodeToggled += delegate(object sender, CustomTreeViewEventArgs e) { toggled.Add(e.Node); };
				// Toggling collapses the node: its children are hidden, and the next visible node
				// is "Amen".
				sunday.Toggle();
				Assert.Equal(new[] { sunday }, toggled.ToArray());
				Assert.False(sunday.Nodes[0].IsVisible);
				Assert.Same(nodes[1], sunday.NextVisible);

				sorter.Order = SortOrder.Descending;
				tree.Sort(sorter);
				Assert.Equal(new[] { "Amen", "Advent" }, Texts(tree.Nodes));
				Assert.Equal(new[] { "Second Sunday", "Savior of the Nations" }, Texts(nodes[1].Nodes));
			}
		}
	}
}
