using System;

namespace LANROTOR
{
	/// <summary>
	/// A CollectPackage provides copied, pasted or dragged-and-dropped
	/// Hymnal collects.
	/// </summary>
	public sealed class CollectPackage : Package
	{
		/// <summary>
		/// references the Module of this collect
		/// </summary>
		protected internal string hymnal;
		
		/// <summary>
		/// references the original id
		/// </summary>
		protected internal Guid id;

		/// <summary>
		/// cached Collect object
		/// </summary>
		private LANROTOR.Recordsets.Collect cachedCollect = null;
		
		
		
		/// <summary>
		/// Creates a CollectPackage.
		/// </summary>
		/// <param name="collect">The Collect.</param>
		/// <exception cref="ArgumentNullException">
		/// If collect is null.
		/// </exception>
		public CollectPackage(LANROTOR.Recordsets.Collect collect)
		{
			if(collect == null)
				throw new ArgumentNullException("collect");

			Collect = collect;
		}

		/// <summary>
		/// Gets or sets the Collect.
		/// </summary>
		/// <value>
		/// Gets the Collect.
		/// </value>
		/// <exception cref="ArgumentNullException">
		/// Sets null.
		/// </exception>
		public LANROTOR.Recordsets.Collect Collect
		{
			get
			{
				// The cache is refilled only while an id is set; a failed lookup leaves it null,
				// so each later read searches again.
				if(cachedCollect == null && id != Guid.Empty)
				{
					// FindCollect takes the module name by ref, so the stored hymnal may be
					// changed by the lookup.
					cachedCollect = Hymnals.FindCollect(id, ref hymnal);
				}
				return cachedCollect;
			}
			
			set
			{
				if(value == null)
					throw new ArgumentNullException("value");
				
				// Module name and id are taken from the collect so ToAttribute can describe it
				// without holding the object.
				hymnal		= value.Module.Name;
				id			= value.id;
				cachedCollect	= value;
			}
		}

		/// <summary>
		/// Overrides Package.Equals. Collect
		/// packages are comparable.
		/// </summary>
		/// <param name="value">The value that this instance is being compared to.</param>
		/// <returns>
		/// true if this CollectPackage refers to
		/// the same Collect as the given value, false
		/// otherwise.
		/// </returns>
		public override bool Equals (object value)
		{
			// Only the id is compared; two packages naming different hymnals but the same guid
			// count as equal.
			return (value is CollectPackage && id == ((CollectPackage) value).id);
		}

		/// <summary>
		/// Overrides Package.GetHashCode (actually, doesn't).
		/// </summary>
		/// <returns>
		/// Base class return value.
		/// </returns>
		public override int GetHashCode()
		{
			// Hashing stays with the base class, so packages equal by id need not share a hash
			// code in hashed collections.
			return base.GetHashCode ();
		}

		public override bool IsEmpty
		{
			get { return (Collect == null); }
		}

		public override string Name
		{
			get { return (Collect == null) ? "" : Collect.name; }
		}

		public override LANROTOR.UsageServices.UsedTextMusic GetUsedTextMusic (LANROTOR.Recordsets.TextMusic textMusic)
		{
			return LANROTOR.UsageServices.UsedTextMusic.Text;
		}
		public override string ToHtml (LANROTOR.Recordsets.HymnExportParams hep)
		{
			if(Collect == null)
				return "";
			
			return Collect.textShort;
		}
		
		
		public override LANROTOR.Recordsets.AuthorCollection GetAuthors (LANROTOR.UsageServices.UsedTextMusic utm)
		{
			return new LANROTOR.Recordsets.AuthorCollection();
		}

		public override LANROTOR.Recordsets.CopyrightCollection GetCopyrights (LANROTOR.UsageServices.UsedTextMusic utm)
		{
			return new LANROTOR.Recordsets.CopyrightCollection();
		}		

		/// <summary>
		/// Returns this package as an attribute.
		/// </summary>
		/// <returns>
		/// Format: <code>"collect,$1,$2"</code>
		/// Key: <code>$1</code>: the Hymnal the Collect is in<br/>
		/// <code>$2</code>: the UniqueID (guid) of the Collect
		/// </returns>
		public override string ToAttribute ()
		{
			// The hymnal name is written unescaped, so a name containing a comma shifts the guid
			// out of the third field and FromAttribute then fails.
			return String.Format ("collect,{0},{1}",
								  hymnal,
								  id.ToString ());
		}

		/// <summary>
		/// Returns a CollectPackage from an attribute.
		/// </summary>
		/// <param name="attribute">must fullfill the requirements defined in Package.ToAttribute</param>
		/// <returns>a new Package with the given settings, or null if the given attribute was not valid.</returns>
		public static CollectPackage FromAttribute (string attribute)
		{
			try
			{
				// A null attribute, a missing field or a malformed guid throws here or below and
				// ends in the catch, giving null.
				string [] parts = attribute.Split (',');
				if(parts [0] == "collect")
				{
					Guid id = new Guid (parts [2]);
					string hymnal = parts [1];
					// A key whose collect can no longer be found yields null rather than an empty
					// package.
					LANROTOR.Recordsets.Collect collect = Hymnals.FindCollect (id, ref hymnal);
					return (collect == null) ? null : new CollectPackage (collect);
				}
			}
			catch (Exception err)
			{
				RENVATRA.DebugLog.WriteLine ("CollectPackage.FromAttribute: " + err.Message);
			}
			return null;
		}
	}
}
