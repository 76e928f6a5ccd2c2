/*
 * Shows an author collection as label text inside a top-docked, auto-sizing panel, with an edit
 * button below it. The button opens an AuthorsDialog on a clone of the authors, using the stanzas
 * and credit types from Init. On OK, the result replaces AuthorCollection, which refreshes the
 * label and raises AuthorsChanged. With AutoSize2 on, the panel's size sets the control's height;
 * with it off, the control's height sets the panel's.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR.Dialogs
{
	[DefaultEvent("AuthorsChanged")]
	public sealed class AuthorsView : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnEditAuthors;
		private System.Windows.Forms.Label labelAuthors;
		private System.Windows.Forms.Panel panelContainer;

		private LANROTOR.Recordsets.StanzaCollection stanzas;
		private LANROTOR.Recordsets.CreditType[] validTypes;
		private LANROTOR.Recordsets.AuthorCollection authors;
		private bool autoSize = true;

		public AuthorsView()
		{
			InitializeComponent();
			labelAuthors.Text = "";
			labelAuthors.BackColor = this.BackColor;
			labelAuthors.Width = this.Width;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.btnEditAuthors = new System.Windows.Forms.Button();
			this.labelAuthors = new System.Windows.Forms.Label();
			this.panelContainer = new System.Windows.Forms.Panel();
			this.panelContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnEditAuthors
			// 
			this.btnEditAuthors.Location = new System.Drawing.Point(285, 49);
			this.btnEditAuthors.Name = "btnEditAuthors";
			this.btnEditAuthors.Size = new System.Drawing.Size(108, 23);
			this.btnEditAuthors.TabIndex = 1;
			this.btnEditAuthors.Text = "Edit Authors...";
			this.btnEditAuthors.UseVisualStyleBackColor = true;
			this.btnEditAuthors.Click += new System.EventHandler(this.btnEditAuthors_Click);
			// 
			// labelAuthors
			// 
			this.labelAuthors.AutoSize = true;
			this.labelAuthors.Location = new System.Drawing.Point(0, 0);
			this.labelAuthors.Name = "labelAuthors";
			this.labelAuthors.Size = new System.Drawing.Size(65, 13);
			this.labelAuthors.TabIndex = 2;
			this.labelAuthors.Text = "labelAuthors";
			// 
			// panelContainer
			// 
			this.panelContainer.AutoSize = true;
			this.panelContainer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelContainer.Controls.Add(this.labelAuthors);
			this.panelContainer.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelContainer.Location = new System.Drawing.Point(0, 0);
			this.panelContainer.Name = "panelContainer";
			this.panelContainer.Size = new System.Drawing.Size(393, 43);
			this.panelContainer.TabIndex = 3;
			this.panelContainer.SizeChanged += new System.EventHandler(this.panelContainer_SizeChanged);
			// 
			// AuthorsView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelContainer);
			this.Controls.Add(this.btnEditAuthors);
			this.Name = "AuthorsView";
			this.Size = new System.Drawing.Size(393, 72);
			this.panelContainer.ResumeLayout(false);
			this.panelContainer.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Must be called, and AuthorCollection set, before the edit button is clicked, since the
		/// click uses all three.
		/// </summary>
		public void Init(StanzaCollection stanzas, CreditType[] validTypes)
		{
			this.stanzas = stanzas;
			this.validTypes = validTypes;
		}

		private EventHandler ah;
		public event EventHandler AuthorsChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
				MethodImplOptions.Synchronized)]
			add
			{
				ah += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
				MethodImplOptions.Synchronized)]
			remove
			{
				ah -= value;
			}
		}
		protected void OnAuthorsChanged(EventArgs e)
		{
			if (ah != null) ah(this, e);
		}

		[Browsable(false), ReadOnly(true)]
		public LANROTOR.Recordsets.AuthorCollection AuthorCollection
		{
			get
			{
				return authors;
			}
			set
			{
				// Compared by reference, so assigning the same instance neither rewrites the label
				// nor raises the event.
				if (authors != value)
				{
					authors = value;
					labelAuthors.Text = value.ToString();
					OnAuthorsChanged(EventArgs.Empty);
				}
			}
		}
		public bool AutoSize2
		{
			get
			{
				return autoSize;
			}
			set
			{
				if (autoSize != value)
				{
					autoSize = value;
					panelContainer.AutoSize = value;
					// Reapplies the sizing rule in OnSizeChanged for the new mode.
					OnSizeChanged(EventArgs.Empty);
				}
			}
		}

		private void panelContainer_SizeChanged(object sender, EventArgs e)
		{
			labelAuthors.Width = panelContainer.ClientSize.Width;
			btnEditAuthors.Left = this.Width - btnEditAuthors.Width;
			// Example: a 43-pixel panel and a 23-pixel button give a control height of 43 + 23 + 3
			// = 69.
			btnEditAuthors.Top = panelContainer.Height + 3;
			if (autoSize)
				this.Height = panelContainer.Height + btnEditAuthors.Height + 3;
		}

		private void btnEditAuthors_Click(object sender, EventArgs e)
		{
			// A clone is edited so that Cancel leaves the current collection untouched.
			using (AuthorsDialog dialog = new AuthorsDialog(authors.Clone(), stanzas,
				validTypes))
			{
				if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					this.AuthorCollection = dialog.Authors;
			}
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			labelAuthors.BackColor = this.BackColor;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// The panel takes what is left above the button and its 3-pixel gap, e.g. 72 - 26 =
			// 46.
			if (!autoSize) panelContainer.Height = this.Height - (btnEditAuthors.Height + 3);
		}
	}
}
