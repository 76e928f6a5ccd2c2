// Owner: order-of-service
using System;
using RENVATRA;
using RENVATRA.Dialogs;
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
			this.ElementPackageChanged += new CustomTreeViewEventHandler(this.this_ElementPackageChanged);
		}

		/// <summary>
		/// The elements of a liturgy as a service's.
		/// </summary>
		public ServiceElementCollection(LiturgyElementCollection elements)
			: this()
		{
			Convert(elements, this);
		}

		/// <summary>
		/// The content of an element in the collection (or below it) has changed.
		/// </summary>
		public event ServiceElementEventHandler AfterElementContentChanged;

		internal void OnAfterElementContentChanged(ServiceElementEventArgs e)
		{
			if (this.AfterElementContentChanged != null)
				this.AfterElementContentChanged(this, e);
			if (this.Owner != null)
				this.Owner.OnAfterElementContentChanged(e);
		}

		/// <summary>
		/// Raised by the outermost collection only, for a package changed at any depth.
		/// </summary>
		private void this_ElementPackageChanged(object sender, CustomTreeViewEventArgs e)
		{
			this.OnAfterElementContentChanged(new ServiceElementEventArgs((ServiceElement)e.Node));
		}

		/// <summary>
		/// Appends to target a service element made from each liturgy element.
		/// </summary>
		public static void Convert(LiturgyElementCollection source, ServiceElementCollection target)
		{
			foreach (LiturgyElement element in source)
				target.Add(ServiceElement.FromLiturgyElement(element));
		}

		/// <summary>
		/// Appends to target a service element made from each rite element.
		/// </summary>
		public static void Convert(RiteElementCollection source, ServiceElementCollection target)
		{
			foreach (RiteElement element in source)
				target.Add(ServiceElement.FromRiteElement(element));
		}

		/// <summary>
		/// The elements formatted one after the other (ServiceElement.Format).
		/// </summary>
		public string FormatAll(Stylesheet stylesheet, bool htmlHighRes, float musicScale, IFormatter formatter, IProgress e)
		{
			// What the outline hides outside layout is left out: the options not selected, the
			// option groups themselves (their selected option is formatted) and named content.
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			foreach (ServiceElement element in this)
			{
				if (e != null && e.UserCancelled)
					break;
				if (element.IsOption && !element.IsOptionSelected)
					continue;
				if (element.Role == Role.NamedContent || element.Role == Role.LinkToNamedContent)
					continue;
				if (element.IsOptionGroup)
					builder.Append(element.Elements.FormatAll(stylesheet, htmlHighRes, musicScale, formatter, e));
				else
					builder.Append(element.Format(stylesheet, htmlHighRes, musicScale, formatter, e));
			}
			return builder.ToString();
		}

		/// <summary>
		/// Reloads the readings and propers of every element from the owner's day.
		/// </summary>
		public void ReloadLectionaryData()
		{
			foreach (ServiceElement element in this)
			{
				element.LoadLectionaryData(element.Owner);
				element.Elements.ReloadLectionaryData();
			}
		}
	}
}
