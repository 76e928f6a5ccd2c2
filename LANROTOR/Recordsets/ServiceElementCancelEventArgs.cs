/*
 * Carries a service element plus a public Cancel flag that handlers can overwrite.
 */
namespace LANROTOR.Recordsets
{
	public sealed class ServiceElementCancelEventArgs:ServiceElementEventArgs
	{
		public bool Cancel;
		public ServiceElementCancelEventArgs(ServiceElement element, bool cancel)
			:base(element)
		{
			Cancel = cancel;
		}

	}
}
