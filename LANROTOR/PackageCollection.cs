using System;
using System.Collections;

namespace LANROTOR
{
	/// <summary>
	/// A strongly typed collection of packages
	/// </summary>
	public sealed class PackageCollection : CollectionBase
	{
		/// <summary>
		/// Fires when something changed in this collection.
		/// </summary>
		public event EventHandler PackagesChanged;

		/// <summary>
		/// Gets or sets an indexed entry in this collection. Read the
		/// CollectionBase's general manual for indexers to learn more about
		/// indexers.
		/// </summary>
		public Package this [int index]
		{
			get { return (Package) List [index]; }
			set { List [index] = value; }
		}
		
		/// <summary>
		/// Adds a package item. The package must not be null.
		/// </summary>
		/// <param name="value">The new package.</param>
		/// <returns>Index of the new item.</returns>
		/// <exception cref="ArgumentNullException">
		/// The package is null.
		/// </exception>
		public int Add (Package value)
		{
			if(value == null)
				throw new ArgumentNullException("value");
			
			// OnInsert and OnValidate reject null and non-Package values before the item is
			// stored.
			int val = List.Add (value);
			// The event fires once per item; adding a whole collection raises it once for each
			// package.
			OnPackagesChanged (EventArgs.Empty);
			return val;
		}

		/// <summary>
		/// Adds a new package to the list.
		/// </summary>
		/// <param name="name">The expression that shows up next to the formatted item.</param>
		/// <param name="html">The Html text that defines the item.</param>
		/// <returns>Index of the new item.</returns>
		public int Add (string name, string html)
		{
			// The name and html are wrapped in an HtmlPackage, so the collection holds only
			// packages.
			int val = List.Add (new HtmlPackage (name, html));
			OnPackagesChanged (EventArgs.Empty);
			return val;
		}

		/// <summary>
		/// Adds all Packages from another collection.
		/// </summary>
		/// <param name="value">The other collection.</param>
		public void Add (PackageCollection value)
		{
			// Each item goes through Add, so a null entry in the source stops the copy partway,
			// keeping the items already added.
			for(int i = 0; i < value.Count; i++)
				Add (value [i]);
		}

		/// <summary>
		/// Gets the index of a package.
		/// </summary>
		/// <param name="value">The Package.</param>
		/// <returns>The index.</returns>
		public int IndexOf (Package value)
		{
			// Null is answered with -1 instead of being passed to the list.
			if(value == null)
				return -1;
			return List.IndexOf (value);
		}

		/// <summary>
		/// Inserts a new package. The package must not be null.
		/// </summary>
		/// <param name="index">The position of the new package.</param>
		/// <param name="value">The new package.</param>
		/// <exception cref="ArgumentNullException">
		/// The package is null.
		/// </exception>
		public void Insert (int index, Package value)
		{
			// A null value is rejected by OnInsert, so the event fires only after a successful
			// insert.
			List.Insert (index, value);
			OnPackagesChanged (EventArgs.Empty);
		}

		/// <summary>
		/// Removes a package from the list. You must supply
		/// a valid package that's in this list.
		/// </summary>
		/// <param name="value">the package</param>
		public void Remove (Package value)
		{
			// The event fires even when the package was not in the list and nothing was removed.
			List.Remove (value);
			OnPackagesChanged (EventArgs.Empty);
		}

		/// <summary>
		/// Returns if the given package is in the list.
		/// </summary>
		/// <param name="value">the package</param>
		/// <returns>
		/// true if the given package is in this list..
		/// </returns>
		public bool Contains (Package value)
		{
			return List.Contains (value);
		}

		#region CollectionBase members
		/// <summary>
		/// Validation: value must not be null.
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// <code>value</code> is null.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <code>value</code> is not a valid Package.
		/// </exception>
		protected override void OnInsert(int index, object value)
		{
			// Called by CollectionBase before an item is inserted; throwing here leaves the list
			// unchanged.
			if(value == null)
				throw new ArgumentNullException("value");
			else if (!(value is Package))
				throw new ArgumentException("value must be of type Package.", "value");
		}

		protected override void OnRemove(int index, object value)
		{
			if(value == null)
				throw new ArgumentNullException("value");
			else if (!(value is Package))
				throw new ArgumentException("value must be of type Package.", "value");
		}

		protected override void OnSet(int index, object oldValue, object newValue)
		{
			// Guards the indexer setter, which raises no PackagesChanged event.
			if(newValue == null)
				throw new ArgumentNullException("newValue");
			else if (!(newValue is Package))
				throw new ArgumentException("newValue must be of type Package.", "newValue");
		}

		protected override void OnValidate(object value)
		{
			if(value == null)
				throw new ArgumentNullException("value");
			else if (!(value is Package))
				throw new ArgumentException("value must be of type Package.");
		}
		#endregion

		private void OnPackagesChanged(EventArgs e)
		{
			// The handler is read twice; a subscriber removed between the check and the call may
			// cause a null call on another thread.
			if(PackagesChanged != null)
				PackagesChanged(this, e);
		}
	}
}
