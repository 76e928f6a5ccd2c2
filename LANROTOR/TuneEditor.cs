// Owner: ui-content
using System;
using System.Drawing;
using System.Windows.Forms;
using LANROTOR.Dialogs;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// Edits a tune: its name, alternate name, meter, composers and copyrights. Each edit is
	/// written to the tune at once; saving it is the caller's.
	/// </summary>
	public class TuneEditor : UserControl
	{
		/// <summary>
		/// The one credit type both views offer, since a tune's credits are only tune credits.
		/// </summary>
		private static readonly CreditType[] tuneCreditTypes = new CreditType[] { CreditType.Tune };

		public TextBox textName;
		public TextBox textMeter;
		private TextBox textAlternate;
		private Label labelName;
		private Label labelAlternate;
		private Label labelMeter;
		private Label labelComposers;
		private Label labelCopyrights;
		private AuthorsView authorsView;
		private CopyrightsView copyrightsView;
		private Tune tune;
		private bool useCustomControls;
		// Set while the tune is shown, so the controls' change events are not taken for edits.
		private bool suppressNotification;

		/// <summary>
		/// The editor stays disabled until a non-null tune is assigned through Tune.
		/// </summary>
		public TuneEditor()
		{
			this.InitializeComponent();
			this.Enabled = false;
		}

		private void InitializeComponent()
		{
			this.labelName = new Label();
			this.textName = new CustomTextBox();
			this.labelAlternate = new Label();
			this.textAlternate = new CustomTextBox();
			this.labelMeter = new Label();
			this.textMeter = new CustomTextBox();
			this.labelComposers = new Label();
			this.authorsView = new AuthorsView();
			this.labelCopyrights = new Label();
			this.copyrightsView = new CopyrightsView();
			this.SuspendLayout();
			this.labelName.AutoSize = true;
			this.labelName.Location = new Point(0, 0);
			this.labelName.Text = "Name:";
			this.textName.Location = new Point(0, 16);
			this.textName.MaxLength = 150;
			this.textName.Size = new Size(280, 20);
			this.textName.TabIndex = 0;
			this.textName.TextChanged += new EventHandler(this.textName_TextChanged);
			this.labelAlternate.AutoSize = true;
			this.labelAlternate.Location = new Point(0, 44);
			this.labelAlternate.Text = "Alternate name:";
			this.textAlternate.Location = new Point(0, 60);
			this.textAlternate.MaxLength = 150;
			this.textAlternate.Size = new Size(280, 20);
			this.textAlternate.TabIndex = 1;
			this.textAlternate.TextChanged += new EventHandler(this.textAlternate_TextChanged);
			this.labelMeter.AutoSize = true;
			this.labelMeter.Location = new Point(0, 88);
			this.labelMeter.Text = "Meter:";
			this.textMeter.Location = new Point(0, 104);
			this.textMeter.MaxLength = 50;
			this.textMeter.Size = new Size(280, 20);
			this.textMeter.TabIndex = 2;
			this.textMeter.TextChanged += new EventHandler(this.textMeter_TextChanged);
			this.labelComposers.AutoSize = true;
			this.labelComposers.Location = new Point(0, 136);
			this.labelComposers.Text = "Composers:";
			this.authorsView.Location = new Point(0, 152);
			this.authorsView.Size = new Size(280, 72);
			this.authorsView.TabIndex = 3;
			this.authorsView.AuthorsChanged += new EventHandler(this.authorsView_AuthorsChanged);
			this.labelCopyrights.AutoSize = true;
			this.labelCopyrights.Location = new Point(0, 236);
			this.labelCopyrights.Text = "Copyrights:";
			this.copyrightsView.Location = new Point(0, 252);
			this.copyrightsView.Size = new Size(280, 72);
			this.copyrightsView.TabIndex = 4;
			this.copyrightsView.CopyrightsChanged += new EventHandler(this.copyrightsView_CopyrightsChanged);
			this.Controls.AddRange(new Control[] { this.labelName, this.textName, this.labelAlternate, this.textAlternate,
				this.labelMeter, this.textMeter, this.labelComposers, this.authorsView, this.labelCopyrights, this.copyrightsView });
			this.Name = "TuneEditor";
			this.Size = new Size(295, 340);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Whether the tune shown can be kept (it has a name, a meter, a composer and a copyright)
		/// has (or may have) changed.
		/// </summary>
		public event EventHandler ValidityChanged;

		protected virtual void OnValidityChanged(EventArgs e)
		{
			if (this.ValidityChanged != null)
				this.ValidityChanged(this, e);
		}

		/// <summary>
		/// The hymnal whose copyright holders the tune's copyrights choose from.
		/// </summary>
		public void Init(Hymnal hymnal)
		{
			this.authorsView.Init(new StanzaCollection(), tuneCreditTypes);
			this.copyrightsView.Init(new StanzaCollection(), tuneCreditTypes, hymnal);
		}

		/// <summary>
		/// The tune edited (null for none: the fields are disabled).
		/// </summary>
		public Tune Tune
		{
			get { return this.tune; }
			set
			{
				// Unhooks the previous tune first, so its later renames no longer rewrite the name
				// box once another tune is shown.
				if (this.tune != null)
					this.tune.NameChanged -= new EventHandler(this.tune_NameChanged);
				this.tune = value;
				// With null the fields are only disabled; they keep the previous tune's text.
				this.Enabled = value != null;
				if (value != null) {
					value.NameChanged += new EventHandler(this.tune_NameChanged);
					// The assignments below raise the controls' change events; with the flag set,
					// the handlers neither write the values back nor raise ValidityChanged once
					// per field.
					this.suppressNotification = true;
					this.textName.Text = value.name;
					this.textAlternate.Text = value.alternate;
					this.textMeter.Text = value.meter;
					// A tune with no collection yet is shown with an empty one, but the tune keeps
					// null until the view reports a change, so IsValid stays false meanwhile.
					this.authorsView.AuthorCollection = value.authors ?? new AuthorCollection();
					this.copyrightsView.CopyrightCollection = value.copyrights ?? new CopyrightCollection();
					this.suppressNotification = false;
				}
				// Raised once here, for a null tune as well, so the owner can recheck IsValid
				// after any switch.
				this.OnValidityChanged(EventArgs.Empty);
			}
		}

		public bool IsValid
		{
			get
			{
				return this.tune != null && this.tune.name.Length > 0 && this.tune.meter.Length > 0
					&& this.tune.authors != null && this.tune.authors.Count > 0
					&& this.tune.copyrights != null && this.tune.copyrights.Count > 0;
			}
		}

		/// <summary>
		/// Whether the fields are drawn with the program's own borders and labels.
		/// </summary>
		public bool UseCustomControls
		{
			get { return this.useCustomControls; }
			set
			{
				this.useCustomControls = value;
				((CustomTextBox)this.textName).UseBlackBorder = value;
				((CustomTextBox)this.textAlternate).UseBlackBorder = value;
				((CustomTextBox)this.textMeter).UseBlackBorder = value;
				// Custom controls use a bold 7.5-point Verdana; otherwise a regular 8.25-point
				// font is used for every label.
				Font font = value ? new Font("Verdana", 7.5f, FontStyle.Bold) : new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
				foreach (Label label in new Label[] { this.labelName, this.labelAlternate, this.labelMeter, this.labelComposers, this.labelCopyrights })
					label.Font = font;
			}
		}

		private void textName_TextChanged(object sender, EventArgs e)
		{
			// The comparison keeps tune_NameChanged, which sets the text, from writing it back.
			if (this.tune != null && !this.suppressNotification && this.tune.name != this.textName.Text) {
				this.tune.name = this.textName.Text;
				this.OnValidityChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// The alternate name plays no part in IsValid, so no validity event is raised.
		/// </summary>
		private void textAlternate_TextChanged(object sender, EventArgs e)
		{
			if (this.tune != null && !this.suppressNotification)
				this.tune.alternate = this.textAlternate.Text;
		}

		private void textMeter_TextChanged(object sender, EventArgs e)
		{
			if (this.tune != null && !this.suppressNotification) {
				this.tune.meter = this.textMeter.Text;
				this.OnValidityChanged(EventArgs.Empty);
			}
		}

		private void authorsView_AuthorsChanged(object sender, EventArgs e)
		{
			if (this.tune != null && !this.suppressNotification) {
				// The tune takes the view's collection itself, so the view's later changes reach
				// the tune through it.
				this.tune.authors = this.authorsView.AuthorCollection;
				this.OnValidityChanged(EventArgs.Empty);
			}
		}

		private void copyrightsView_CopyrightsChanged(object sender, EventArgs e)
		{
			if (this.tune != null && !this.suppressNotification) {
				this.tune.copyrights = this.copyrightsView.CopyrightCollection;
				this.OnValidityChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Keeps the name box in step when the tune is renamed in its tree.
		/// </summary>
		private void tune_NameChanged(object sender, EventArgs e)
		{
			// Setting the text raises textName_TextChanged, which finds the names equal and writes
			// nothing back.
			this.textName.Text = this.tune.name;
		}
	}
}
