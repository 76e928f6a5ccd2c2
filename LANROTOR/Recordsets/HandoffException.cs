using System;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// Hands an exception on to the caller that has to deal with it, keeping it as the inner
	/// exception.
	/// </summary>
	public sealed class HandoffException : Exception
	{
		public HandoffException(Exception innerException)
			: base(innerException.Message, innerException)
		{
		}
	}
}
