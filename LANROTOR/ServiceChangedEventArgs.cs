/*
 * Carries the previous and the new Service of a service change to handlers of the matching
 * delegate; both are fixed when the object is built.
 */
using System;

namespace LANROTOR
{
	public delegate void ServiceChangedEventHandler(object sender, ServiceChangedEventArgs e);

	public sealed class ServiceChangedEventArgs : EventArgs
	{
		public readonly LANROTOR.Recordsets.Service OldService;
		public readonly LANROTOR.Recordsets.Service NewService;
		public ServiceChangedEventArgs(LANROTOR.Recordsets.Service oldService, LANROTOR.Recordsets.Service newService)
		{
			this.OldService=oldService;
			this.NewService=newService;
		}
	}
}
