using System;
using System.Design;
using System.Windows.Forms;

using LANROTOR.Recordsets;

namespace LANROTOR
{
	public delegate void ServiceOutlineCancelEventHandler(object sender, ServiceOutlineCancelEventArgs e);

	#region ServiceOutlineCancelEventArgs Class

	/// <summary>
	/// Defines the event arguments for the <see cref="ServiceOutline.ElementExpanding">ElementExpanding</see> and <see cref="ServiceOutline.ElementCollapsing">ElementCollapsing</see> events.
	/// </summary>
	public sealed class ServiceOutlineCancelEventArgs : EventArgs
	{
		#region Fields and Constructor Declarations

		/// <summary>
		/// Defines the internal state of the object.
		/// </summary>
		private	ServiceElement	element;

		/// <summary>
		/// Defines the internal state of the object.
		/// </summary>
		private	RENVATRA.INode		node;

		/// <summary>
		/// Determines whether or not the event being handled should be canceled.
		/// </summary>
		public	bool	Cancel;

		/// <summary>
		/// Initializes a new instance of the <b>ServiceOutlineCancelEventArgs</b> class.
		/// </summary>
		/// <param name="node">Defines the node within the <see cref="LANROTOR.ServiceOutline">ServiceOutline</see> which is associated with these event arguments.</param>
		/// <param name="element">Defines the <see cref="LANROTOR.Recordsets.ServiceElement">ServiceElement</see> object associated with the <see cref="LANROTOR.ServiceOutline">ServiceOutline</see> node which is associated with these event arguments.</param>
		/// <param name="cancel">Determines whether or not the event being handled should be canceled.</param>
		public ServiceOutlineCancelEventArgs(RENVATRA.INode node, ServiceElement element, bool cancel)
		{
			// Setup this instance
			this.node		= node;
			// As with the node, a null element is accepted and stored without a check.
			this.element	= element;
			// Cancel is a public writable field rather than a read-only property, so any handler
			// can change the value set here, and a later handler sees what an earlier one wrote.
			this.Cancel		= cancel;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the <see cref="LANROTOR.Recordsets.ServiceElement">ServiceElement</see> object associated with the <see cref="LANROTOR.ServiceOutline">ServiceOutline</see> node that is associated with these event arguments.
		/// </summary>
		public ServiceElement ServiceElement
		{
			// There is no setter, so handlers can only veto through Cancel and cannot swap the
			// element being expanded or collapsed.
			get { return element; }
		}

		/// <summary>
		/// Gets the node within the <see cref="LANROTOR.ServiceOutline">ServiceOutline</see> which is associated with these event arguments.
		/// </summary>
		public RENVATRA.INode Node
		{
			// This is the same node reference that was passed to the constructor, and it cannot be
			// replaced after construction.
			get { return node; }
		}

		#endregion
	}

	#endregion
}
