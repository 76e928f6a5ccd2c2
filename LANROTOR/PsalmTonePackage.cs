using System;

namespace LANROTOR
{
	/// <summary>
	/// A PsalmTonePackage manages drag &amp; drop PsalmTone elements.
	/// </summary>
	public sealed class PsalmTonePackage : Package
	{
		/// <summary>
		/// references the Module of this PsalmTone
		/// </summary>
		protected internal string hymnal;
		
		/// <summary>
		/// references the original id
		/// </summary>
		protected internal Guid id;

		/// <summary>
		/// cached PsalmTone object
		/// </summary>
		private LANROTOR.Recordsets.PsalmTone cachedPsalmTone = null;

		#region public members
		/// <summary>
		/// Creates a PsalmTonePackage.
		/// </summary>
		/// <param name="psalmtone">The PsalmTone.</param>
		/// <exception cref="ArgumentNullException">
		/// If psalmtone is null.
		/// </exception>
		public PsalmTonePackage(LANROTOR.Recordsets.PsalmTone psalmtone)
		{
			if(psalmtone == null)
				throw new ArgumentNullException("psalmtone");

			PsalmTone = psalmtone;
		}

		/// <summary>
		/// Gets or sets the PsalmTone.
		/// </summary>
		/// <value>
		/// Gets the PsalmTone.
		/// </value>
		/// <exception cref="ArgumentNullException">
		/// Sets null.
		/// </exception>
		public LANROTOR.Recordsets.PsalmTone PsalmTone
		{
			get
			{
				// As with collects, a null result is not remembered and the next read looks the
				// psalm tone up again.
				if(cachedPsalmTone == null && id != Guid.Empty)
				{
					// The module name is passed by ref and may be updated by the lookup.
					cachedPsalmTone = Hymnals.FindPsalmTone(id, ref hymnal);
				}
				return cachedPsalmTone;
			}
			
			set
			{
				if(value == null)
					throw new ArgumentNullException("value");
				
				// Module name and id are recorded so the package can be written as an attribute
				// and rebuilt later.
				hymnal		= value.Module.Name;
				id			= value.id;
				cachedPsalmTone	= value;
			}
		}

		/// <summary>
		/// Overrides Package.Equals.
		/// </summary>
		/// <param name="value">The reference.</param>
		/// <returns>true if the given psalmtone package refers to the same psalm tone.</returns>
		public override bool Equals (object value)
		{
			// Equality rests on the guid alone, ignoring the hymnal name.
			return (value is PsalmTonePackage && id == ((PsalmTonePackage) value).id);
		}

		/// <summary>
		/// Overrides Package.GetHashCode.
		/// </summary>
		/// <returns>Base result.</returns>
		public override int GetHashCode()
		{
			// The base hash is kept, which need not match the id-based Equals.
			return base.GetHashCode ();
		}

		/// <summary>
		/// Returns true if the psalmtone is null.
		/// </summary>
		public override bool IsEmpty
		{
			get { return (PsalmTone == null); }
		}

		/// <summary>
		/// Gets the Name of the PsalmTone Package.
		/// </summary>
		public override string Name
		{
			get { return (PsalmTone == null) ? "" : PsalmTone.name; }
		}

		public override LANROTOR.UsageServices.UsedTextMusic GetUsedTextMusic (LANROTOR.Recordsets.TextMusic textMusic)
		{
			return LANROTOR.UsageServices.UsedTextMusic.Text;
		}

		/// <summary>
		/// To Html
		/// </summary>
		/// <param name="hep">The export parameters.</param>
		public override string ToHtml (LANROTOR.Recordsets.HymnExportParams hep)
		{
			return (PsalmTone == null) ? "" : PsalmTone.ToHtml ();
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
		/// Format: <code>"psalmtone,$1,$2"</code>
		/// Key: <code>$1</code>: the Hymnal the PsalmTone is in<br/>
		/// <code>$2</code>: the UniqueID (guid) of the PsalmTone
		/// </returns>
		public override string ToAttribute ()
		{
			// The hymnal name is not escaped; a comma in it breaks parsing of the key.
			return String.Format ("psalmtone,{0},{1}",
								  hymnal,
								  id.ToString ());
		}

		/// <summary>
		/// Returns a PsalmTonePackage from an attribute.
		/// </summary>
		/// <param name="attribute">must fullfill the requirements defined in Package.ToAttribute</param>
		/// <returns>a new Package with the given settings, or null if the given attribute was not valid.</returns>
		public static PsalmTonePackage FromAttribute (string attribute)
		{
			try
			{
				// Any null input, short key or bad guid raises an exception that the catch turns
				// into a null result.
				string [] parts = attribute.Split (',');
				if(parts [0] == "psalmtone")
				{
					Guid id = new Guid (parts [2]);
					string hymnal = parts [1];
					LANROTOR.Recordsets.PsalmTone psalmtone = Hymnals.FindPsalmTone (id, ref hymnal);
					// Null is returned when the psalm tone is no longer found, even for a
					// well-formed key.
					return (psalmtone == null) ? null : new PsalmTonePackage (psalmtone);
				}
			}
			catch (Exception err)
			{
				RENVATRA.DebugLog.WriteLine ("PsalmTonePackage.FromAttribute: " + err.Message);
			}
			return null;
		}
		#endregion
	}
}
