/*
 * Lets the user assign a hymn's stanzas to slices of a piece of music. The constructor hands the
 * slice collection to a MusicStanzaView and lists the hymn's stanzas in a list box. Selecting
 * slices in the view moves the list's selection to the stanza they share, or clears it. Choosing a
 * stanza in the list writes its id into every selected slice and shows its text as HTML.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RENVATRA.Dialogs;
using RENVATRA.Dialogs.Html;

using LANROTOR.Recordsets;

namespace LANROTOR
{
	public sealed class MusicStanzaDialog :DialogBase
	{
		private System.Windows.Forms.Panel panelBorder;
		private System.Windows.Forms.Label labelInstructions;
		private System.Windows.Forms.ListBox listBox;
		private System.Windows.Forms.Label labelText;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel panelRight;
		private MusicStanzaView musicStanzaView;
		private RENVATRA.Dialogs.Html.HtmlBox2 htmlStanza;
		private System.ComponentModel.Container components = null;

		public MusicStanzaDialog(Hymn hymn, MusicSliceCollection slices)
		{
			InitializeComponent();

			// Later edits made in listBox_SelectedIndexChanged go to the slices of this
			// collection.
			this.musicStanzaView.MusicSliceCollection = slices;

			// add the stanzas to the list
			foreach(Stanza stanza in hymn.Stanzas)
				this.listBox.Items.Add(stanza);
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelBorder = new System.Windows.Forms.Panel();
			this.musicStanzaView = new MusicStanzaView();
			this.labelInstructions = new System.Windows.Forms.Label();
			this.listBox = new System.Windows.Forms.ListBox();
			this.labelText = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.panelRight = new System.Windows.Forms.Panel();
			this.htmlStanza = new RENVATRA.Dialogs.Html.HtmlBox2();
			this.panelBorder.SuspendLayout();
			this.panelRight.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(652, 527);
			this.btnOK.TabIndex = 3;
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(733, 527);
			this.btnCancel.TabIndex = 4;
			// 
			// panelBorder
			// 
			this.panelBorder.AutoScroll = true;
			this.panelBorder.BackColor = System.Drawing.Color.White;
			this.panelBorder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelBorder.Controls.Add(this.musicStanzaView);
			this.panelBorder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBorder.Location = new System.Drawing.Point(16, 46);
			this.panelBorder.Name = "panelBorder";
			this.panelBorder.Size = new System.Drawing.Size(558, 468);
			this.panelBorder.TabIndex = 1;
			// 
			// musicStanzaView
			// 
			this.musicStanzaView.AllowDrop = true;
			this.musicStanzaView.BackColor = System.Drawing.Color.White;
			this.musicStanzaView.Location = new System.Drawing.Point(0, 0);
			this.musicStanzaView.Name = "musicStanzaView";
			this.musicStanzaView.Size = new System.Drawing.Size(192, 280);
			this.musicStanzaView.TabIndex = 0;
			this.musicStanzaView.SelectedIndicesChanged += new System.EventHandler(this.musicStanzaView_SelectedIndicesChanged);
			// 
			// labelInstructions
			// 
			this.labelInstructions.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelInstructions.Location = new System.Drawing.Point(16, 16);
			this.labelInstructions.Name = "labelInstructions";
			this.labelInstructions.Size = new System.Drawing.Size(558, 30);
			this.labelInstructions.TabIndex = 0;
			this.labelInstructions.Text = "Use this dialog to indicate which stanza is associated with each slice of the pie" +
				"ce of music.";
			// 
			// listBox
			// 
			this.listBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.listBox.Enabled = false;
			this.listBox.FormattingEnabled = true;
			this.listBox.Location = new System.Drawing.Point(16, 30);
			this.listBox.Name = "listBox";
			this.listBox.Size = new System.Drawing.Size(212, 134);
			this.listBox.TabIndex = 1;
			this.listBox.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
			// 
			// labelText
			// 
			this.labelText.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelText.Location = new System.Drawing.Point(16, 164);
			this.labelText.Name = "labelText";
			this.labelText.Size = new System.Drawing.Size(212, 30);
			this.labelText.TabIndex = 2;
			this.labelText.Text = "Text:";
			this.labelText.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// label3
			// 
			this.label3.Dock = System.Windows.Forms.DockStyle.Top;
			this.label3.Location = new System.Drawing.Point(16, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(212, 30);
			this.label3.TabIndex = 0;
			this.label3.Text = "Stanzas:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// panelRight
			// 
			this.panelRight.Controls.Add(this.htmlStanza);
			this.panelRight.Controls.Add(this.labelText);
			this.panelRight.Controls.Add(this.listBox);
			this.panelRight.Controls.Add(this.label3);
			this.panelRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelRight.Location = new System.Drawing.Point(574, 16);
			this.panelRight.Name = "panelRight";
			this.panelRight.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
			this.panelRight.Size = new System.Drawing.Size(228, 498);
			this.panelRight.TabIndex = 2;
			// 
			// htmlStanza
			// 
			this.htmlStanza.DisableTextSelection = true;
			this.htmlStanza.AutoScroll = true;
			this.htmlStanza.BackColor = System.Drawing.SystemColors.Window;
			this.htmlStanza.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.htmlStanza.Cursor = System.Windows.Forms.Cursors.Default;
			this.htmlStanza.Dock = System.Windows.Forms.DockStyle.Top;
			this.htmlStanza.FormatPaste = true;
			this.htmlStanza.Location = new System.Drawing.Point(16, 194);
			this.htmlStanza.Name = "htmlStanza";
			this.htmlStanza.ReadOnly = true;
			this.htmlStanza.Size = new System.Drawing.Size(212, 184);
			this.htmlStanza.TabIndex = 3;
			this.htmlStanza.TextPadding = 6;
			this.htmlStanza.Zoom = 100;
			// 
			// MusicStanzaDialog
			// 
			this.ClientSize = new System.Drawing.Size(818, 562);
			this.Controls.Add(this.panelBorder);
			this.Controls.Add(this.labelInstructions);
			this.Controls.Add(this.panelRight);
			this.Name = "MusicStanzaDialog";
			this.Padding = new System.Windows.Forms.Padding(16, 16, 16, 48);
			this.Text = "Select Music Stanzas";     
			this.Controls.SetChildIndex(this.panelRight, 0);
			this.Controls.SetChildIndex(this.labelInstructions, 0);
			this.Controls.SetChildIndex(this.panelBorder, 0);
			this.Controls.SetChildIndex(this.btnOK, 0);
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.panelBorder.ResumeLayout(false);
			this.panelRight.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void musicStanzaView_SelectedIndicesChanged(object sender, System.EventArgs e)
		{
			Guid stanzaID = Guid.Empty;
			Collection<int> indices = this.musicStanzaView.SelectedIndices;

			if(indices.Count > 0)
			{
				this.listBox.Enabled = true;

				// see if the selected slices are assigned to the same stanza
				stanzaID = this.musicStanzaView.MusicSliceCollection[indices[0]].stanzaID;
				// If any selected slice's id differs from the first one's, the result becomes
				// Guid.Empty: ids A, A select stanza A, while ids A, B leave no stanza selected.
				for(int i = 1; i < indices.Count; i++)
				{
					if(stanzaID != this.musicStanzaView.MusicSliceCollection[indices[i]].stanzaID)
					{
						stanzaID = Guid.Empty;
						break;
					}
				}
			}
			else
			{
				this.listBox.Enabled = false;
			}

			if(stanzaID == Guid.Empty)
				this.listBox.SelectedItem = null;
			else
			{
				// find the stanza item matching the selected id
				for(int i = 0; i < this.listBox.Items.Count; i++)
				{
					// Setting SelectedIndex raises listBox_SelectedIndexChanged, which writes the
					// same id back to the selected slices and shows that stanza's text.
					if(((Stanza)this.listBox.Items[i]).id == stanzaID)
						this.listBox.SelectedIndex = i;
				}
			}
		}

		private void listBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			object item = this.listBox.SelectedItem;
			// A null selection is not a Stanza, so clearing the list leaves the slices and the
			// shown text unchanged.
			if(item is Stanza)
			{
				Collection<int> indices = this.musicStanzaView.SelectedIndices;
				foreach(int index in indices)
				{
					this.musicStanzaView.MusicSliceCollection[index].stanzaID = ((Stanza)item).id;
				}

				this.htmlStanza.Html = ((Stanza)item).text;
			}
		}
	}
}
