// Owner: ui-content
using System;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// Edits a copyright holder: its name and contacts.
	/// </summary>
	public class CopyrightHolderEditor2 : UserControl
	{
		/// <summary>
		/// Whether the holder as edited can be kept has (or may have) changed.
		/// </summary>
		public event EventHandler ValidityChanged;

		/// <summary>
		/// The holder edited.
		/// </summary>
		public CopyrightHolder CopyrightHolder
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public bool IsValid
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// Writes the edits to the holder and saves it.
		/// </summary>
		public void SaveCopyrightHolder()
		{
			throw new NotImplementedException("skeleton");
		}
	}
}
