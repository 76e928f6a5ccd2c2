// Owner: ui-content
using System;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR.UITypeEditors
{
	/// <summary>
	/// Edits the copyrights of a record (who holds the rights to what of which stanzas).
	/// </summary>
	public class CopyrightsEditor : UserControl
	{
		/// <summary>
		/// Whether the copyrights as edited can be kept has (or may have) changed.
		/// </summary>
		public event EventHandler ValidityChanged;

		/// <summary>
		/// Edits a copy of the copyrights; the holders are chosen among the hymnal's. When
		/// requireOne, the list is valid only with a copyright.
		/// </summary>
		public void Init(CopyrightCollection copyrights, StanzaCollection stanzas, CreditType[] validTypes, bool requireOne, Hymnal hymnal)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// The copyrights as edited.
		/// </summary>
		public CopyrightCollection Copyrights
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		public bool IsValid
		{
			get { throw new NotImplementedException("skeleton"); }
		}
	}
}
