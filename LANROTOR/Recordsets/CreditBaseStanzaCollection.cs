// Owner: hymnody
using System;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// The stanzas a credit (an author, a copyright) covers: a stanza collection.
	/// </summary>
	[Serializable()]
	public sealed class CreditBaseStanzaCollection : StanzaCollection
	{
	}
}
