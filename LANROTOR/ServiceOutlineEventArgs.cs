using System;
using System.Design;
using System.Windows.Forms;

using LANROTOR.Recordsets;

namespace LANROTOR
{
	public delegate void ServiceOutlineEventHandler(object sender, ServiceOutlineEventArgs e);

	#region ServiceOutlineEventArgs Class

	/// <summary>
	/// Defines the event arguments for the <see cref="ServiceOutline.ElementActivated">ElementActivated</see> and <see cref="ServiceOutline.ElementSelected">ElementSelected</see> events.
	/// </summary>
	public sealed class ServiceOutlineEventArgs : EventArgs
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
		/// Initializes a new instance of the <b>ServiceOutlineEventArgs</b> class.
		/// </summary>
		/// <param name="node">Defines the node within the <see cref="LANROTOR.ServiceOutline">ServiceOutline</see> which is associated with these event arguments.</param>
		/// <param name="element">Defines the <see cref="LANROTOR.Recordsets.ServiceElement">ServiceElement</see> object associated with the <see cref="LANROTOR.ServiceOutline">ServiceOutline</see> node which is associated with these event arguments.</param>
		public ServiceOutlineEventArgs(RENVATRA.INode node, ServiceElement element)
		{
			// Setup this instance
			this.node	= node;
			// Neither argument is checked, so a null node or element is stored as given and handed
			// back unchanged to every listener.
			this.element	= element;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the <see cref="LANROTOR.Recordsets.ServiceElement">ServiceElement</see> object associated with the <see cref="LANROTOR.ServiceOutline">ServiceOutline</see> node that is associated with these event arguments.
		/// </summary>
		public ServiceElement ServiceElement
		{
			// Read-only, so every handler attached to the event sees the same element reference
			// that was passed to the constructor.
			get { return element; }
		}

		/// <summary>
		/// Gets the node within the <see cref="LANROTOR.ServiceOutline">ServiceOutline</see> which is associated with these event arguments.
		/// </summary>
		public RENVATRA.INode Node
		{
			// The node is returned as the same reference that was passed in, never a copy or a
			// lookup.
			get { return node; }
		}

		#endregion
	}

	#endregion
}
