// Owner: order-of-service
using System;
using RENVATRA;
using RENVATRA.Recordsets;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// The elements of a service (or of one of its elements).
	/// </summary>
	public sealed class ServiceElementCollection : LiturgyElementCollectionGeneric<ServiceElementCollection, ServiceElement, Service, Services, UserModule>
	{
		public ServiceElementCollection()
		{
		}

		/// <summary>
		/// The elements of a liturgy as a service's.
		/// </summary>
		public ServiceElementCollection(LiturgyElementCollection elements)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// The content of an element in the collection (or below it) has changed.
		/// </summary>
		public event ServiceElementEventHandler AfterElementContentChanged;

		internal void OnAfterElementContentChanged(ServiceElementEventArgs e)
		{
			if (this.AfterElementContentChanged != null)
				this.AfterElementContentChanged(this, e);
		}

		/// <summary>
		/// Appends to target a service element made from each liturgy element.
		/// </summary>
		public static void Convert(LiturgyElementCollection source, ServiceElementCollection target)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// Appends to target a service element made from each rite element.
		/// </summary>
		public static void Convert(RiteElementCollection source, ServiceElementCollection target)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// The elements formatted one after the other (ServiceElement.Format).
		/// </summary>
		public string FormatAll(Stylesheet stylesheet, bool htmlHighRes, float musicScale, IFormatter formatter, IProgress e)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// Reloads the readings and propers of every element from the owner's day.
		/// </summary>
		public void ReloadLectionaryData()
		{
			throw new NotImplementedException("skeleton");
		}
	}
}
