// Owner: ui-content
using System;
using System.Windows.Forms;
using LANROTOR.Recordsets;

namespace LANROTOR.UITypeEditors
{
	/// <summary>
	/// Edits the authors of a record (who wrote, composed, translated … which stanzas).
	/// </summary>
	public class AuthorsEditor : UserControl
	{
		/// <summary>
		/// Whether the authors as edited can be kept has (or may have) changed.
		/// </summary>
		public event EventHandler ValidityChanged;

		/// <summary>
		/// Edits a copy of the authors; the credits may name the stanzas and be of the types.
		/// When requireOne, the list is valid only with an author.
		/// </summary>
		public void Init(AuthorCollection authors, StanzaCollection stanzas, CreditType[] validTypes, bool requireOne)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// The authors as edited.
		/// </summary>
		public AuthorCollection Authors
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		public bool IsValid
		{
			get { throw new NotImplementedException("skeleton"); }
		}
	}
}
