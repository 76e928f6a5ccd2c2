// Owner: order-of-service
using System;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// A service element has moved from one service to another (either may be null).
	/// </summary>
	public class OwnerChangedEventArgs : EventArgs
	{
		private readonly Service oldOwner;
		private readonly Service newOwner;

		public OwnerChangedEventArgs(Service oldOwner, Service newOwner)
		{
			this.oldOwner = oldOwner;
			this.newOwner = newOwner;
		}

		public Service OldOwner { get { return this.oldOwner; } }

		public Service NewOwner { get { return this.newOwner; } }
	}
}
