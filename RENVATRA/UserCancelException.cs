using System;

namespace RENVATRA
{
	/// <summary>
	/// Ends a piece of work that the user cancelled.
	/// </summary>
	public sealed class UserCancelException : Exception
	{
		public UserCancelException() : base("The user cancelled the operation.")
		{
		}
	}
}
