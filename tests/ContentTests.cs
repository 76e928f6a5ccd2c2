using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using LANROTOR;
using LANROTOR.Recordsets;
using RENVATRA;
using Xunit;

namespace Tests
{
	// The controls of the content, search and editor tasks, through their own code.
	[Collection("Windows")]
	public class ContentTests
	{
		/// <summary>
		/// These records go just deep enough for the tree: their events never fire, and saving and
		/// deleting do nothing.
		/// </summary>
		sealed class Rec : IRecord
		{
			string category;
			public Rec(string name, string category) { this.name = name; this.category = category; }
			public event EventHandler NameChanged { add { } remove { } }
			public event EventHandler CategoryChanged { add { } remove { } }
			public void SetCategory(string category) { this.category = category; }
			public string GetCategory() { return category; }
			public IRecord Clone() { return new Rec(name, category); }
			public void Delete() { }
			public void Save() { }
			public int order { get; set; }
			public string name { get; set; }
			public INode node { get; set; }
			public void ToStream(BinaryWriter bw) { }
			public override string ToString() { return name; }
		}

		sealed class Recs : ArrayList, IRecordset
		{
			public Recs(params Rec[] records) : base(records) { }
			public string Name { get { return "Elements"; } }
			public Type GetRecordType() { return typeof(Rec); }
			public bool Open() { return true; }
			public void Close() { }
			public bool IsOpen { get { return true; } }
			public bool HasChanges { get { return false; } }
			/// <summary>
			/// ArrayList's own indexer returns object, so IRecordset's is given explicitly.
			/// </summary>
			IRecord IRecordset.this[int index] { get { return (IRecord)this[index]; } }
			public IRecord Append() { Rec record = new Rec("New", ""); Add(record); return record; }
			public bool HasStaticCategories { get { return false; } }
			public bool Add(IRecord record) { base.Add(record); return true; }
			public bool SuspendReorder { get; set; }
			public void Save() { }
			public void Revert() { }
		}

		static void Invoke(Control control, string method, EventArgs e)
		{
			// Calls a protected On... handler, so the control's own code runs without real input.
			typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
		}

		static T Find<T>(Control parent, string name) where T : Control
		{
			// Searches all descendants and throws when none has the name.
			return (T)parent.Controls.Find(name, true)[0];
		}

		// The user-written tab: the user's records are listed under their categories, below
		// a link that asks for a new record and is never selected.
		[Fact]
		public void RecordTreeExListsTheRecordsBelowALinkThatAsksForANewOne()
		{
			using (Form form = new Form())
			{
				RecordTreeEx tree = new RecordTreeEx { Dock = DockStyle.Fill, Enabled = false };
				form.Controls.Add(tree);
				form.Show();
				Recs records = new Recs(new Rec("Amen", ""), new Rec("Kyrie", "Ordinary"));
				int asked = 0;
				tree.NewRecord += delegate { asked++; };
				tree.DisplayRecordset(records, "Element");
				Assert.Equal(new[] { "New Element...", "Amen", "Ordinary" }, new[] { tree.Nodes[0].Text, tree.Nodes[1].Text, tree.Nodes[2].Text });
				Assert.Equal("Kyrie", tree.Nodes[2].Nodes[0].Text);
				Control surface = Find<Control>(tree, "surface");
				foreach (INode node in new[] { tree.Nodes[0], tree.Nodes[1] })
				{
					// Two pixels below the node's top, so the click lands in its row.
					MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, 30, node.Bounds.Top + 2, 0);
					Invoke(surface, "OnMouseDown", click);
					Invoke(surface, "OnMouseUp", click);
					// Only the link asks: the count stays at 1 after the record's click.
					Assert.Equal(1, asked);
					Assert.Equal(node.Tag, tree.SelectedRecord);
				}
			}
		}

		// The hymn tab: a criterion entered becomes a requirement of the search; one the
		// program fills (a link of the search) keeps the requirements it was given.
		[Fact]
		public void HymnSearchCriteriaEnteredBecomeTheRestrictionsOfTheResultTree()
		{
			using (Form form = new Form())
			{
				HymnSearchControls search = new HymnSearchControls();
				form.Controls.Add(search);
				form.Show();
				int searches = 0;
				search.DoSearch += delegate { searches++; };
				Find<TextBox>(search, "textNumber").Text = "15, 20-25";
				Find<TextBox>(search, "textScripture").Text = "John 3:16; Ps 23 ;";
				Assert.Equal(RestrictHymnSearch.Number | RestrictHymnSearch.Scripture, search.Restrictions);
				Assert.Equal("15, 20-25", search.NumberFilter);
				// Spaces and the empty piece after the final ";" are dropped.
				Assert.Equal(new[] { "John 3:16", "Ps 23" }, search.ScriptureFilter);
				// A box holding only spaces drops its requirement.
				Find<TextBox>(search, "textNumber").Text = " ";
				Assert.Equal(RestrictHymnSearch.Scripture, search.Restrictions);
				search.Restrictions = RestrictHymnSearch.Topics;
				search.TopicsFilter = new[] { "Easter" };
				Assert.Equal(RestrictHymnSearch.Topics, search.Restrictions);
				Assert.Equal(new[] { "Easter" }, search.TopicsFilter);
				// Setting the requirements from code leaves the scripture text as it was.
				Assert.Equal(new[] { "John 3:16", "Ps 23" }, search.ScriptureFilter);
				HymnResultTree results = new HymnResultTree { Restrictions = search.Restrictions };
				Assert.True(results.RestrictSearchByTopics);
				Assert.False(results.RestrictSearchByScripture);
				Find<Button>(search, "btnSearch").PerformClick();
				Assert.Equal(1, searches);
			}
		}

		// A hymn's music: clicks cut the picture into slices, a right click marks one fixed,
		// and the slices (to which stanzas are then given) stay the same until the marks change.
		[Fact]
		public void MusicIsCutWhereTheUserClicks()
		{
			using (Form form = new Form())
			using (Bitmap music = new Bitmap(40, 100))
			{
				// At zoom 50 the 40 × 100 picture is shown at 20 × 50, and a y in the view doubles
				// into the picture's rows.
				MusicSliceView view = new MusicSliceView { Zoom = 50 };
				form.Controls.Add(view);
				form.Show();
				view.Music = music;
				Assert.True(view.Enabled);
				Assert.Equal(new Size(20, 50), view.Size);
				// These clicks land on the picture's rows 20, 60 and 62. The two clicks a pixel
				// apart leave no cut, so the slices are 20 and 80 high.
				foreach (int y in new[] { 10, 30, 31 })
					Invoke(view, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, y, 0));
				// Row 10, in the first slice.
				Invoke(view, "OnMouseClick", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
				MusicSliceCollection slices = view.MusicSliceCollection;
				// The same collection comes back while the marks stay unchanged.
				Assert.Same(slices, view.MusicSliceCollection);
				Assert.Equal(new[] { 20, 80 }, new[] { slices[0].bitmap.Height, slices[1].bitmap.Height });
				Assert.Equal(new[] { true, false }, new[] { slices[0].isFixed, slices[1].isFixed });
				// Row 22, beside the cut at 20, takes that cut away: one slice is left, still
				// fixed.
				Invoke(view, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 11, 0));
				Assert.Equal(1, view.MusicSliceCollection.Count);
				Assert.True(view.MusicSliceCollection[0].isFixed);
			}
		}
	}
}
