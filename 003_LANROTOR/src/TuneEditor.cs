// Owner: ui-content
using System;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// Edits a tune: its name, alternate name, meter, composers and copyrights.
	/// </summary>
	public class TuneEditor : UserControl
	{
		public TextBox textName;
		public TextBox textMeter;
		private Hymnal hymnal;
		private Tune tune;

		public TuneEditor()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.textName = new TextBox();
			this.textMeter = new TextBox();
			this.Controls.Add(this.textName);
			this.Controls.Add(this.textMeter);
		}

		/// <summary>
		/// Whether the tune shown can be kept (it has a name and a meter).
		/// </summary>
		public event EventHandler ValidityChanged;

		/// <summary>
		/// The hymnal whose copyright holders the tune's copyrights choose from.
		/// </summary>
		public void Init(Hymnal hymnal)
		{
			this.hymnal = hymnal;
		}

		/// <summary>
		/// The tune edited.
		/// </summary>
		public Tune Tune
		{
			get { return this.tune; }
			set { throw new NotImplementedException("skeleton"); }
		}

		public bool IsValid
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// Whether the fields are drawn with the program's own borders.
		/// </summary>
		public bool UseCustomControls
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}
	}
}
