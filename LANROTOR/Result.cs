/*
 * Wraps a hymn as a tree node in a hymn result tree and records which search criteria it matched.
 * SetIcons turns some of those flags into icons with tooltips, using image pairs from the tree.
 * The hymn package is built lazily on first read. NumericalResultSorter orders results by hymn
 * number, in either direction.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using RENVATRA;
using RENVATRA.Dialogs;
using LANROTOR.Recordsets;

namespace LANROTOR {
	public sealed class Result: CustomNode {
		public Hymn hymn;

		// search criteria matches
		public bool
			textMatch,
			numberMatch,
			scriptureMatch,
			tuneMatch,
			meterMatch,
			roleMatch,
			seasonMatch,
			publicDomain,
			topicMatch,
			authorMatch,
			createdByMatch,
			suggestedHymn,
			hymnOfTheDay;

		internal HymnPackage package;
		public HymnPackage HymnPackage {
			get {
				// Built only on first access and only when a hymn is set, then reused; with no
				// hymn this returns null.
				if (package==null&&hymn!=null) {
					package=new HymnPackage(hymn);
				}
				return package;
			}
		}

		public override string Text {
			get {
				return hymn.name;
			}
			// Assignments are ignored, so the displayed text always follows the hymn's name.
			set {
			}
		}

		public Collection<Icon> Icons = new Collection<Icon>();

		public Result(Hymn hymn) {
			this.hymn=hymn;
		}

		public void SetIcons(HymnResultTree resultList) {
			// Clearing first keeps repeated calls from stacking duplicate icons.
			Icons.Clear();

			if (publicDomain) {
				Icons.Add(new Icon(resultList.icons[3],resultList.icons[2],"This hymn is public domain."));
			}

			// A role icon needs a real filter, since its tooltip names that role.
			if (roleMatch&&resultList.RoleFilter!=null&&resultList.RoleFilter!=Role.Empty) {
				Icons.Add(new Icon(resultList.icons[5],resultList.icons[4],"This hymn can be substituted for the '"+resultList.RoleFilter.name+"'"));
			}

			if (scriptureMatch) {
				Icons.Add(new Icon(resultList.icons[1],resultList.icons[0],"This hymn was based on '"+hymn.scripture+"'"));
			}
		}

		public Result Clone() {
			// Copies the hymn reference and match flags only; the clone's Icons stay empty until
			// SetIcons runs.
			Result result=new Result(hymn);

			result.textMatch=textMatch;
			result.numberMatch=numberMatch;
			result.scriptureMatch=scriptureMatch;
			result.tuneMatch=tuneMatch;
			result.meterMatch=meterMatch;
			result.roleMatch=roleMatch;
			result.seasonMatch=seasonMatch;
			result.publicDomain=publicDomain;
			result.topicMatch=topicMatch;
			result.authorMatch=authorMatch;
			result.createdByMatch=createdByMatch;
			result.suggestedHymn=suggestedHymn;
			result.hymnOfTheDay=hymnOfTheDay;

			return result;
		}

	}

	public sealed class Icon {
		public Image image,activeImage;
		public string tip;

		public Icon(Image image,Image activeImage,string tip) {
			this.image=image;
			this.activeImage=activeImage;
			this.tip=tip;
		}
	}

	public sealed class NumericalResultSorter: INodeSorter {
		private System.Windows.Forms.SortOrder order=System.Windows.Forms.SortOrder.Ascending;
		public int Compare(Result result1,Result result2) {
			// Numbers must parse as integers or this throws; for "12" and "7" it returns 5, so 12
			// follows 7 when ascending.
			int result=int.Parse(result1.hymn.number)-int.Parse(result2.hymn.number);

			if (order==System.Windows.Forms.SortOrder.Ascending) {
				return result;
			}
			else {
				return -result;
			}
		}
		int INodeSorter.Compare(INode node1,INode node2) {
			// Both nodes must be Result instances or the cast fails.
			return Compare((Result)node1,(Result)node2);
		}
		public System.Windows.Forms.SortOrder Order {
			get {
				return order;
			}
			set {
				order=value;
			}
		}
	}
}
