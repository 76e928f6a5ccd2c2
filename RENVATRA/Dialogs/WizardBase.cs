using System;
using System.Drawing;
using System.Windows.Forms;

namespace RENVATRA.Dialogs
{
	/// <summary>
	/// The base of the program's wizards: a picture at the left, the step's title at the top, its
	/// pages in tabWizard, and Back, Next and Cancel buttons. Back and Next call OnPrev and
	/// OnNext, which move a page by default; with FinishOnNext set, Next is Finish: it calls
	/// OnFinish and closes the wizard with OK. Cancel closes it with Cancel.
	/// </summary>
	public class WizardBase : System.Windows.Forms.Form
	{
		protected System.Windows.Forms.Button btnPrev;
		protected System.Windows.Forms.Button btnNext;
		protected System.Windows.Forms.Button btnCancel;
		protected System.Windows.Forms.Label labelTitle;
		protected System.Windows.Forms.Panel panelWizardStepTitle;
		protected System.Windows.Forms.Panel panelSpacer;
		protected System.Windows.Forms.PictureBox pictureWizard;
		protected System.Windows.Forms.PictureBox pictureSpacer;
		protected RENVATRA.Dialogs.TabWizard tabWizard;

		private bool finishOnNext;

		public WizardBase()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Docking runs from the last added control back. The spacer takes the bottom, the picture
		/// the left, the title the top beside it, and tabWizard the rest. The Controls.Add order
		/// must stay.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnPrev = new System.Windows.Forms.Button();
			this.btnNext = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.labelTitle = new System.Windows.Forms.Label();
			this.panelWizardStepTitle = new System.Windows.Forms.Panel();
			this.panelSpacer = new System.Windows.Forms.Panel();
			this.pictureWizard = new System.Windows.Forms.PictureBox();
			this.pictureSpacer = new System.Windows.Forms.PictureBox();
			this.tabWizard = new RENVATRA.Dialogs.TabWizard();
			((System.ComponentModel.ISupportInitialize)(this.pictureSpacer)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureWizard)).BeginInit();
			this.panelSpacer.SuspendLayout();
			this.panelWizardStepTitle.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnPrev
			// 
			this.btnPrev.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnPrev.Location = new System.Drawing.Point(397, 426);
			this.btnPrev.Name = "btnPrev";
			this.btnPrev.Size = new System.Drawing.Size(75, 23);
			this.btnPrev.TabIndex = 1;
			this.btnPrev.Text = "< Back";
			this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
			// 
			// btnNext
			// 
			this.btnNext.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnNext.Location = new System.Drawing.Point(478, 426);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(75, 23);
			this.btnNext.TabIndex = 2;
			this.btnNext.Text = "Next >";
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.Location = new System.Drawing.Point(559, 426);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// labelTitle
			// 
			this.labelTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelTitle.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelTitle.Location = new System.Drawing.Point(16, 0);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(464, 17);
			this.labelTitle.TabIndex = 0;
			// 
			// panelWizardStepTitle
			// 
			this.panelWizardStepTitle.Controls.Add(this.labelTitle);
			this.panelWizardStepTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelWizardStepTitle.Location = new System.Drawing.Point(152, 16);
			this.panelWizardStepTitle.Name = "panelWizardStepTitle";
			this.panelWizardStepTitle.Padding = new System.Windows.Forms.Padding(16, 0, 0, 24);
			this.panelWizardStepTitle.Size = new System.Drawing.Size(480, 41);
			this.panelWizardStepTitle.TabIndex = 5;
			// 
			// pictureSpacer
			// 
			this.pictureSpacer.BackColor = System.Drawing.SystemColors.ControlDark;
			this.pictureSpacer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureSpacer.Location = new System.Drawing.Point(0, 6);
			this.pictureSpacer.Name = "pictureSpacer";
			this.pictureSpacer.Size = new System.Drawing.Size(616, 4);
			this.pictureSpacer.TabIndex = 0;
			this.pictureSpacer.TabStop = false;
			// 
			// panelSpacer
			// 
			this.panelSpacer.Controls.Add(this.pictureSpacer);
			this.panelSpacer.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelSpacer.Location = new System.Drawing.Point(16, 409);
			this.panelSpacer.Name = "panelSpacer";
			this.panelSpacer.Padding = new System.Windows.Forms.Padding(0, 6, 0, 6);
			this.panelSpacer.Size = new System.Drawing.Size(616, 16);
			this.panelSpacer.TabIndex = 7;
			// 
			// pictureWizard
			// 
			this.pictureWizard.Dock = System.Windows.Forms.DockStyle.Left;
			this.pictureWizard.Location = new System.Drawing.Point(16, 16);
			this.pictureWizard.Name = "pictureWizard";
			this.pictureWizard.Size = new System.Drawing.Size(136, 393);
			this.pictureWizard.TabIndex = 6;
			this.pictureWizard.TabStop = false;
			// 
			// tabWizard
			// 
			this.tabWizard.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabWizard.Location = new System.Drawing.Point(152, 57);
			this.tabWizard.Name = "tabWizard";
			this.tabWizard.SelectedIndex = 0;
			this.tabWizard.Size = new System.Drawing.Size(480, 352);
			this.tabWizard.TabIndex = 0;
			// 
			// WizardBase
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(644, 461);
			this.Controls.Add(this.tabWizard);
			this.Controls.Add(this.btnPrev);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.panelWizardStepTitle);
			this.Controls.Add(this.pictureWizard);
			this.Controls.Add(this.panelSpacer);
			this.Controls.Add(this.btnNext);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WizardBase";
			this.Padding = new System.Windows.Forms.Padding(16, 16, 12, 36);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Lutheran Service Builder";
			((System.ComponentModel.ISupportInitialize)(this.pictureSpacer)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureWizard)).EndInit();
			this.panelSpacer.ResumeLayout(false);
			this.panelWizardStepTitle.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Whether Next finishes the wizard; its caption says Finish then.
		/// </summary>
		public bool FinishOnNext
		{
			get { return finishOnNext; }
			set
			{
				finishOnNext = value;
				btnNext.Text = value ? "Finish" : "Next >";
			}
		}

		/// <summary>
		/// Back: the page before.
		/// </summary>
		protected virtual void OnPrev()
		{
			// On the first page, Back does nothing.
			if (tabWizard.SelectedIndex > 0)
				tabWizard.SelectedIndex--;
		}

		/// <summary>
		/// Next: the page after.
		/// </summary>
		protected virtual void OnNext()
		{
			// On the last page, Next does nothing unless FinishOnNext is set.
			if (tabWizard.SelectedIndex < tabWizard.TabCount - 1)
				tabWizard.SelectedIndex++;
		}

		/// <summary>
		/// Finish, before the wizard closes with OK.
		/// </summary>
		protected virtual void OnFinish()
		{
		}

		private void btnPrev_Click(object sender, EventArgs e)
		{
			OnPrev();
		}

		private void btnNext_Click(object sender, EventArgs e)
		{
			if (!finishOnNext)
			{
				OnNext();
				return;
			}
			OnFinish();
			// A finish that ends the program has closed the wizard already.
			if (IsDisposed)
				return;
			DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Escape comes here too, as btnCancel is the CancelButton. The button has no
			// DialogResult of its own, so the result is set here.
			DialogResult = DialogResult.Cancel;
			Close();
		}
	}
}
