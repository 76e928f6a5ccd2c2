/*
 * Shows a dialog listing liturgies from a hymnal collection that contain a named-content element
 * whose Name matches the element being replaced, which must have the link-to-named-content role.
 * The constructor sets the instruction text and installs the filter, and OnLoad then gives the
 * hymnals to the tree. Selecting a liturgy enables OK, and Replacement returns the first matching
 * element in that liturgy.
 */
using System;
using System.Windows.Forms;
using RENVATRA.Dialogs;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	public sealed class LinkNamedContentDialog: DialogBase
	{
		private System.ComponentModel.IContainer components;

		protected override void  Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private LiturgyTree treeLiturgies;
		protected System.Windows.Forms.Label labelInstructions;

		private void  InitializeComponent()
		{
			this.labelInstructions = new System.Windows.Forms.Label();
			this.treeLiturgies = new LiturgyTree();
			this.SuspendLayout();
			//
			//btnOK
			//
			this.btnOK.Location = new System.Drawing.Point(206, 272);
			//
			//btnCancel
			//
			this.btnCancel.Location = new System.Drawing.Point(287, 272);
			//
			//labelInstructions
			//
			this.labelInstructions.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelInstructions.Location = new System.Drawing.Point(16, 16);
			this.labelInstructions.Name = "labelInstructions";
			this.labelInstructions.Size = new System.Drawing.Size(340, 32);
			this.labelInstructions.TabIndex = 47;
			this.labelInstructions.Text = "instructions...";
			//
			//treeLiturgies
			//
			this.treeLiturgies.AutoScroll = true;
			this.treeLiturgies.BackColor = System.Drawing.SystemColors.Window;
			this.treeLiturgies.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.treeLiturgies.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeLiturgies.Drawing = RENVATRA.Dialogs.CustomDrawing.GroupIcons;
			
			this.treeLiturgies.Enabled = false;
			this.treeLiturgies.ForeColor = System.Drawing.Color.Black;
			this.treeLiturgies.LabelEdit = false;
			this.treeLiturgies.Location = new System.Drawing.Point(16, 48);
			this.treeLiturgies.Name = "treeLiturgies";
			this.treeLiturgies.OwnerDraw = false;
			this.treeLiturgies.Size = new System.Drawing.Size(340, 217);
			this.treeLiturgies.TabIndex = 48;
			this.treeLiturgies.AfterSelect += new System.EventHandler(this.treeLiturgies_SelectionChanged);
			//
			//LinkNamedContentDialog
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(372, 307);
			this.Controls.Add(this.treeLiturgies);
			this.Controls.Add(this.labelInstructions);
			this.Name = "LinkNamedContentDialog";
			this.Padding = new System.Windows.Forms.Padding(16, 16, 16, 42);
			this.ShowIcon = false;
			this.Controls.SetChildIndex(this.labelInstructions, 0);
			this.Controls.SetChildIndex(this.treeLiturgies, 0);
			this.Controls.SetChildIndex(this.btnOK, 0);
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.ResumeLayout(false);
		}

		protected ServiceElement replaceMe;
		protected HymnalCollection hymnals;

		public LinkNamedContentDialog(ServiceElement replaceMe, HymnalCollection hymnals) 
		{
			this.replaceMe = replaceMe;
			this.hymnals = hymnals;

			//Required for Windows Form Designer support
			this.InitializeComponent();

			//Configure tree

			string elementName = replaceMe.Role.name.ToLower(); 
			// The first character is read, so the role name must be non-empty; a name starting
			// with a vowel gives "an" in the instructions.
			bool vowel = ((elementName[0] == 'a') || (elementName[0] == 'e') || (elementName[0] == 'i') || (elementName[0] == 'o') || (elementName[0] == 'u'));

			this.labelInstructions.Text = string.Format("The following liturgies contain a{0} {1} that can replace the one you selected:", vowel ? "n" : "", elementName);
			
			this.treeLiturgies.Filter = new FilterLiturgyMethod(this.LiturgyFilter);
		}
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			//Display all hymnals for selection
			this.treeLiturgies.Hymnals = hymnals.ToArray();
		}

		private bool LiturgyFilter(Liturgy liturgy)
		{
			return this.FilterElements(liturgy.elements);
		}

		/// <summary>
		/// Depth-first search through nested element collections; if the replaced element has any
		/// other role, every liturgy is rejected.
		/// </summary>
		protected bool FilterElements(LiturgyElementCollection elements)
		{
			//Assert
			if (replaceMe.Role != Role.LinkToNamedContent)
				return false;

			foreach(LiturgyElement liturgyElement in elements)
			{
				if ((liturgyElement.Role == Role.NamedContent) &&
					(liturgyElement.Name == replaceMe.Name))
					return true;

				if (this.FilterElements(liturgyElement.Elements))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Uses the same match test and order as FilterElements, so a liturgy that passed the
		/// filter yields its first matching element.
		/// </summary>
		protected LiturgyElement FindRole(LiturgyElementCollection elements)
		{
			//Assert
			if (replaceMe.Role != Role.LinkToNamedContent)
				return null;

			foreach(LiturgyElement liturgyElement in elements)
			{
				if ((liturgyElement.Role == Role.NamedContent) &&
					(liturgyElement.Name == replaceMe.Name))
					return liturgyElement;

				LiturgyElement found = this.FindRole(liturgyElement.Elements);
				if (found != null)
					return found;
			}
			return null;
		}

		public LiturgyElement Replacement
		{
			get
			{
				Liturgy liturgy = treeLiturgies.SelectedLiturgy;
				// With no liturgy selected, the caller gets null.
				if (liturgy == null)
					return null;

				return this.FindRole(liturgy.elements);
			}
		}

		#region Event Handlers
		private void treeLiturgies_SelectionChanged(object sender, EventArgs e)
		{
			// OK is enabled only while a liturgy is selected.
			this.btnOK.Enabled = (this.treeLiturgies.SelectedLiturgy != null);
		}
		#endregion //Event Handlers
	}
}
