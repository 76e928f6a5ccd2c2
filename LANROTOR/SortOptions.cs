/*
 * Presents a row of toggle buttons for choosing one sort order (alphabetical, numerical or
 * priority) plus an independent categorical flag, all kept in one SortMode flags value. Button
 * changes go through the CheckedChanged handlers into the SortMode setter. The setter syncs the
 * buttons and raises SortModeChanged only when the value differs, and code that assigns SortMode
 * takes the same path.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace LANROTOR
{
	public sealed class SortOptions : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.RadioButton sortRadio;
		private System.EventHandler EventHandler;
		private System.ComponentModel.IContainer components;
		private LANROTOR.OfficeRadioButton radioNumerical;
		private LANROTOR.OfficeRadioButton radioAlphabetical;
		private LANROTOR.OfficeRadioButton radioPriority;
		private LANROTOR.OfficeCheckBox checkCategorical;
		private System.Windows.Forms.ToolTip toolTip;
		/// <summary>
		/// Matches the designer's checked alphabetical button, so the first sync has nothing to
		/// change.
		/// </summary>
		private SortMode sortMode = SortMode.Alphabetical;

        public SortOptions()
		{
			InitializeComponent();

			// Must follow InitializeComponent, which creates the buttons; the hover handlers show
			// these Tags as tooltip text.
			radioAlphabetical.Tag = "Sorted alphabetically";
			radioNumerical.Tag = "Sorted by hymn number";
			checkCategorical.Tag = "Sorted by category";
			radioPriority.Tag = "Sorted by priority";

			sortRadio = radioAlphabetical;
		}

		public event System.EventHandler SortModeChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add   { EventHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{ EventHandler -= value; }
		}

		// SortMode
		public LANROTOR.SortMode SortMode
		{
			set
			{
				// sortMode is stored before the buttons change, so handlers fired by the Checked
				// assignments below return early when they compute this same value.
				if (sortMode != value)
				{
					sortMode = value;

					// Alphabetical wins over Numerical, which wins over Priority; for example,
					// Numerical|Categorical checks radioNumerical and the categorical box.
					if ((value & SortMode.Alphabetical) != 0)
					{
						radioAlphabetical.Checked = true;
					}
					else
					if ((value & SortMode.Numerical) != 0)
					{
						radioNumerical.Checked = true;
					}
					else
					if ((value & SortMode.Priority) != 0)
					{
						radioPriority.Checked = true;
					}

					checkCategorical.Checked = ((value & SortMode.Categorical) != 0);

					OnSortModeChanged(EventArgs.Empty);
				}
			}
			get
			{
				return sortMode;
			}
		}

		protected void OnSortModeChanged(System.EventArgs e)
		{
			if (EventHandler != null)
				EventHandler(this, e);
		}

		private void RadioSortCheckedChanged(object sender, System.EventArgs e)
		{
			if (sender is System.Windows.Forms.RadioButton)
			{
				System.Windows.Forms.RadioButton radio = (System.Windows.Forms.RadioButton)sender;

				// Unchecking the previous radio also fires this handler, so only the newly checked
				// button rebuilds the mode.
				if (radio.Checked)
				{
					this.sortRadio = radio;

					// Falls back to Alphabetical when neither numerical nor priority is checked,
					// then adds the categorical bit from the checkbox.
					SortMode sm = SortMode.Alphabetical;

					if (radioNumerical.Checked)
					{
						sm = SortMode.Numerical;
					}
					else
					if (radioPriority.Checked)
					{
						sm = SortMode.Priority;
					}

					if (checkCategorical.Checked)
					{
						sm |= SortMode.Categorical;
					}
					
					SortMode = sm;
				}
			}
		}

		private void RadioSortModeMouseEnter(object sender, System.EventArgs e)
		{
			this.toolTip.SetToolTip((System.Windows.Forms.Control)sender, ((Control)sender).Tag as string);
		}

		private void RadioSortModeMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The tooltip's Tag remembers the last hovered button, so SetToolTip runs again only
			// when the pointer reaches a different one.
			if (sender != this.toolTip.Tag)
			{
				this.toolTip.Tag = sender;
				this.toolTip.SetToolTip((System.Windows.Forms.Control)sender, ((Control)sender).Tag as string);
			}
		}

		private void RadioSortModeMouseLeave(object sender, System.EventArgs e)
		{
			this.toolTip.SetToolTip(this, null);
		}

		private void checkCategorical_CheckedChanged(object sender, System.EventArgs e)
		{
			if (checkCategorical.Checked)
			{
				// Changes only the Categorical bit and goes through the setter, so SortModeChanged
				// fires only on a real change.
				this.SortMode |= SortMode.Categorical;
			}
			else
			{
				this.SortMode &= ~SortMode.Categorical;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns the tooltip created in InitializeComponent.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SortOptions));
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.radioNumerical = new LANROTOR.OfficeRadioButton();
			this.radioAlphabetical = new LANROTOR.OfficeRadioButton();
			this.checkCategorical = new LANROTOR.OfficeCheckBox();
			this.radioPriority = new LANROTOR.OfficeRadioButton();
			this.SuspendLayout();
			
			// 
			// radioNumerical
			// 
			this.radioNumerical.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioNumerical.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(195)), ((System.Byte)(195)), ((System.Byte)(195)));
			this.radioNumerical.EnableSuperselection = false;
			this.radioNumerical.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioNumerical.Image = ((System.Drawing.Image)(resources.GetObject("radioNumerical.Image")));
			this.radioNumerical.ImageDown = null;
			this.radioNumerical.ImageOver = null;
			this.radioNumerical.Location = new System.Drawing.Point(28, 0);
			this.radioNumerical.Name = "radioNumerical";
			this.radioNumerical.Size = new System.Drawing.Size(26, 24);
			this.radioNumerical.Superselect = false;
			this.radioNumerical.SuperselectColor = System.Drawing.Color.Blue;
			this.radioNumerical.TabIndex = 1;
			this.radioNumerical.UseVisualStyleBackColor = false;
			this.radioNumerical.MouseLeave += new System.EventHandler(this.RadioSortModeMouseLeave);
			this.radioNumerical.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RadioSortModeMouseMove);
			this.radioNumerical.MouseEnter += new System.EventHandler(this.RadioSortModeMouseEnter);
			this.radioNumerical.CheckedChanged += new System.EventHandler(this.RadioSortCheckedChanged);
			
			// 
			// radioAlphabetical
			// 
			this.radioAlphabetical.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioAlphabetical.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(195)), ((System.Byte)(195)), ((System.Byte)(195)));
			this.radioAlphabetical.Checked = true;
			this.radioAlphabetical.EnableSuperselection = false;
			this.radioAlphabetical.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioAlphabetical.Image = ((System.Drawing.Image)(resources.GetObject("radioAlphabetical.Image")));
			this.radioAlphabetical.ImageDown = null;
			this.radioAlphabetical.ImageOver = null;
			this.radioAlphabetical.Location = new System.Drawing.Point(0, 0);
			this.radioAlphabetical.Name = "radioAlphabetical";
			this.radioAlphabetical.Size = new System.Drawing.Size(26, 24);
			this.radioAlphabetical.Superselect = false;
			this.radioAlphabetical.SuperselectColor = System.Drawing.Color.Blue;
			this.radioAlphabetical.TabIndex = 0;
			this.radioAlphabetical.TabStop = true;
			this.radioAlphabetical.UseVisualStyleBackColor = false;
			this.radioAlphabetical.MouseLeave += new System.EventHandler(this.RadioSortModeMouseLeave);
			this.radioAlphabetical.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RadioSortModeMouseMove);
			this.radioAlphabetical.MouseEnter += new System.EventHandler(this.RadioSortModeMouseEnter);
			this.radioAlphabetical.CheckedChanged += new System.EventHandler(this.RadioSortCheckedChanged);
			
			// 
			// checkCategorical
			// 
			this.checkCategorical.Appearance = System.Windows.Forms.Appearance.Button;
			this.checkCategorical.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(195)), ((System.Byte)(195)), ((System.Byte)(195)));
			this.checkCategorical.EnableSuperselection = false;
			this.checkCategorical.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.checkCategorical.Image = ((System.Drawing.Image)(resources.GetObject("checkCategorical.Image")));
			this.checkCategorical.ImageDown = null;
			this.checkCategorical.ImageOver = null;
			this.checkCategorical.Location = new System.Drawing.Point(56, 0);
			this.checkCategorical.Name = "checkCategorical";
			this.checkCategorical.Size = new System.Drawing.Size(26, 24);
			this.checkCategorical.Superselect = false;
			this.checkCategorical.SuperselectColor = System.Drawing.Color.Blue;
			this.checkCategorical.TabIndex = 2;
			this.checkCategorical.UseVisualStyleBackColor = false;
			this.checkCategorical.MouseLeave += new System.EventHandler(this.RadioSortModeMouseLeave);
			this.checkCategorical.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RadioSortModeMouseMove);
			this.checkCategorical.MouseEnter += new System.EventHandler(this.RadioSortModeMouseEnter);
			this.checkCategorical.CheckedChanged += new System.EventHandler(this.checkCategorical_CheckedChanged);
			
			// 
			// radioPriority
			// 
			this.radioPriority.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioPriority.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(195)), ((System.Byte)(195)), ((System.Byte)(195)));
			this.radioPriority.EnableSuperselection = false;
			this.radioPriority.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioPriority.Image = ((System.Drawing.Image)(resources.GetObject("radioPriority.Image")));
			this.radioPriority.ImageDown = null;
			this.radioPriority.ImageOver = null;
			this.radioPriority.Location = new System.Drawing.Point(84, 0);
			this.radioPriority.Name = "radioPriority";
			this.radioPriority.Size = new System.Drawing.Size(26, 24);
			this.radioPriority.Superselect = false;
			this.radioPriority.SuperselectColor = System.Drawing.Color.Blue;
			this.radioPriority.TabIndex = 2;
			this.radioPriority.UseVisualStyleBackColor = false;
			this.radioPriority.Visible = false;
			this.radioPriority.MouseLeave += new System.EventHandler(this.RadioSortModeMouseLeave);
			this.radioPriority.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RadioSortModeMouseMove);
			this.radioPriority.MouseEnter += new System.EventHandler(this.RadioSortModeMouseEnter);
			this.radioPriority.CheckedChanged += new System.EventHandler(this.RadioSortCheckedChanged);
			
			// 
			// SortOptions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.radioNumerical);
			this.Controls.Add(this.radioAlphabetical);
			this.Controls.Add(this.checkCategorical);
			this.Controls.Add(this.radioPriority);
			this.Name = "SortOptions";
			this.Size = new System.Drawing.Size(127, 30);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
