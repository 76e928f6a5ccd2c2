using System.Drawing;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// A link that stands for one section of a panel. Active, it shows ActiveText as a link to click;
	/// inactive (its section is the one open) it shows InactiveText in bold, as a heading that is
	/// not a link. The owner sets Active when a link is clicked.
	/// </summary>
	public sealed class ToggleLink : LinkLabel
	{
		private bool active = true;
		private string activeText = "";
		private string inactiveText = "";

		public bool Active
		{
			get { return active; }
			set
			{
				active = value;
				FontStyle style = active ? FontStyle.Regular : FontStyle.Bold;
				if (Font.Style != style)
					Font = new Font(Font, style);
				UpdateText();
			}
		}

		/// <summary>
		/// Kept, not given to the label: Mono's LinkLabel places its link a padding lower than the text
		/// it draws, so that only a sliver of the text shows and the clicks miss it.
		/// </summary>
		public new Padding Padding { get; set; }

		public string ActiveText
		{
			get { return activeText; }
			set
			{
				activeText = (value == null) ? "" : value;
				UpdateText();
			}
		}

		public string InactiveText
		{
			get { return inactiveText; }
			set
			{
				inactiveText = (value == null) ? "" : value;
				UpdateText();
			}
		}

		private void UpdateText()
		{
			// Mono keeps the index of a focused link when the links go, and fails when the label
			// then loses focus: the focus goes on first.
			if (!active && Focused && Parent != null)
				Parent.SelectNextControl(this, true, true, true, true);
			Text = active ? activeText : inactiveText;
			// The link is kept, disabled and drawn as plain text while inactive: Mono's LinkLabel reads
			// the link that last had the focus when the focus leaves, which an empty link area lacks.
			LinkArea = new LinkArea(0, Text.Length);
			if (Links.Count > 0)
				Links[0].Enabled = active;
			DisabledLinkColor = ForeColor;
			LinkBehavior = active ? LinkBehavior.SystemDefault : LinkBehavior.NeverUnderline;
			TabStop = active;
		}
	}
}
