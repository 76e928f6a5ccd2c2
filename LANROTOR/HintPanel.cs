/*
 * Keeps a scrolling panel of Hint notes stacked top to bottom, each as wide as the client area.
 * Add either puts a note at the top and moves every existing child down by its height, or puts it
 * under the lowest child. Remove hides the note, closes the gap, and disposes it. A Discard or Yes
 * click on a note removes it through note_DiscardClicked. One note can be tracked as the
 * mouse-over hint, which is edited in place instead of being added again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LANROTOR
{
	public sealed class HintPanel : System.Windows.Forms.Panel
	{
		private System.ComponentModel.Container components;

		public Hint mouseOverHint;

		public HintPanel()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.AutoScroll = true;
			this.Size = new System.Drawing.Size(328, 192);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Public methods: manage the mouse over note

		public void SetMouseOverHint(string title, string text)
		{
			if(mouseOverHint != null)
			{
				// Identical title and text return early, so calling this repeatedly with the same
				// values does nothing.
				if(mouseOverHint.Title == title && mouseOverHint.Text == text) return;

				mouseOverHint.Title = title;
				mouseOverHint.Text = text;
			}
			else
				mouseOverHint = Add(title, text, HintPriority.Top);
		}

		public void ClearMouseOverHint()
		{
			if(mouseOverHint != null)
			{
				Remove(mouseOverHint);
				mouseOverHint = null;
			}
		}

		#endregion

		#region Public methods: manage a list of notes

		public Hint Add(string title, string text)
		{
			return Add(title, text, HintPriority.DontCare, HintButtons.None, null);
		}

		public Hint Add(string title, string text, HintPriority priority)
		{
			return Add(title, text, priority, HintButtons.None, null);
		}

		public Hint Add(string title, string text, HintPriority priority, HintButtons buttons)
		{
			return Add(title, text, priority, buttons, null);
		}

		public Hint Add(string title, string text, HintPriority priority, HintButtons buttons, System.EventHandler onOk)
		{
			Hint note = new Hint(title, text, buttons);
			note.DiscardClicked += new System.EventHandler(note_DiscardClicked);
			note.Width = this.ClientSize.Width;

			if(onOk != null)
				note.YesClicked += onOk;

			// Any Yes click also removes the note; this handler is added after onOk, when one is
			// given.
			note.YesClicked += new System.EventHandler(note_DiscardClicked);

			if(priority == HintPriority.Top)
			{
				foreach(Control c in this.Controls) c.Top += note.Height;
				note.Location = new System.Drawing.Point(0, 0);
			}
			else
			{
				int lastBottom = 0;
				// Example: children with bottoms 40 and 90 place the note at y=90, and an empty
				// panel places it at y=0.
				foreach(Control c in this.Controls) if(c.Bottom > lastBottom) lastBottom = c.Bottom;
				note.Location = new System.Drawing.Point(0, lastBottom);
			}

			this.Controls.Add(note);
			return note;
		}

		public void Remove(Hint note)
		{
			if(note != null)
			{
				note.Visible = false;

				// Only children strictly below the note move up by its height. For example,
				// removing a note at Top 0 with Height 40 moves a child at 40 to 0.
				foreach(Control c in this.Controls)
					if(c.Top > note.Top)
						c.Top -= note.Height;

				this.Controls.Remove(note);
				note.Dispose();

				// Clearing the field here also covers a removal from a discard click, so a later
				// SetMouseOverHint adds a new note.
				if(note == mouseOverHint)
					mouseOverHint = null;
			}
		}

		public void Clear()
		{
			this.Controls.Clear();
			// Reset so the next SetMouseOverHint adds a note instead of editing one no longer in
			// the panel.
			mouseOverHint = null;
		}

		private void note_DiscardClicked(object sender, System.EventArgs e)
		{
			this.Remove((LANROTOR.Hint)sender);
		}

		#endregion

		protected override void OnSizeChanged(EventArgs e)
		{
			// Keeps every note at the client width, matching the width set in Add.
			foreach(Control c in this.Controls) c.Width = this.ClientSize.Width;

			base.OnSizeChanged(e);
		}
	}
}
