using System;
using RENVATRA;
using RENVATRA.Recordsets;
using LANROTOR;
using LANROTOR.Recordsets;
using LANROTOR.UsageServices;

namespace LANROTOR
{
	public sealed class HymnPackage : Package
	{
		#region protected

		protected internal string hymnal;
		protected internal Guid id;
		/// <summary>
		/// Null until the Hymn setter runs or the getter resolves it from id.
		/// </summary>
		private Hymn cachedHymn;
		private StanzaCollection stanzaMask;

		#endregion

		#region public

		public HymnPackage(Hymn hymn)
			: this(hymn, null)
		{
		}

		public HymnPackage(Hymn hymn, StanzaCollection stanzaMask)
		{
			if (hymn == null)
			{
				throw new ArgumentNullException("hymn");
			}
			Hymn = hymn;
			StanzaMask = stanzaMask;
		}

		public Hymn Hymn
		{
			get
			{
				// The lookup happens only when id is set, and FindHymn may rewrite hymnal through
				// the ref argument.
				if (cachedHymn == null && id != Guid.Empty)
				{
					cachedHymn = Hymnals.FindHymn(id, ref hymnal);
				}

				return cachedHymn;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				cachedHymn = value;
				hymnal = value.Module.Name;
				id = value.id;

				OnChanged(EventArgs.Empty);
			}
		}

		public StanzaCollection StanzaMask
		{
			get
			{
				// A null field means "use the default": each call then returns the hymn's standard
				// collection.
				return stanzaMask != null ? stanzaMask : Hymn.Stanzas.GetStandardCollection();
			}
			set
			{
				// The handler is detached from the outgoing mask so that its later Changed events
				// no longer raise this package's Changed.
				if (stanzaMask != null)
				{
					stanzaMask.Changed -= stanzaMask_Changed;
				}
				stanzaMask = value == null ? null : value.Clone();
				if (stanzaMask != null)
				{
					stanzaMask.Changed += stanzaMask_Changed;
				}
				OnChanged(EventArgs.Empty);
			}
		}

		#endregion

		#region IRecordChild Members

		public override bool Equals(object value)
		{
			HymnPackage hp = value as HymnPackage;
			if (hp == null)
			{
				return false;
			}

			// This compares the raw field, not the StanzaMask property, so a null mask is not
			// equal to an explicitly set mask. The hash uses id alone, which stays consistent
			// because equal packages share an id.
			return id == hp.id && Equals(stanzaMask, hp.stanzaMask);
		}

		public override int GetHashCode()
		{
			return id.GetHashCode();
		}
	
		#endregion

		#region Package overrides

		public override bool IsEmpty
		{
			get
			{
				return Hymn == null;
			}
		}

		public override Package Clone()
		{
			// The raw field is passed so that a clone of a package with no mask also has no mask.
			return new HymnPackage(Hymn, stanzaMask == null ? null : stanzaMask.Clone());
		}

		private void stanzaMask_Changed(object sender, EventArgs e)
		{
			OnChanged(e);
		}

		public override string Name
		{
			get
			{
				return Hymn == null ? "" : Hymn.ToString();
			}
		}
	
		public override UsedTextMusic GetUsedTextMusic(TextMusic textMusic)
		{
			if (Hymn == null)
			{
				return UsedTextMusic.TitleOnly;
			}

			return Hymn.GetUsedTextMusic(textMusic);
		}
	
		public override string ToHtml(HymnExportParams hep)
		{
			if (Hymn == null)
			{
				return "";
			}
			switch (hep.utm)
			{
				case UsedTextMusic.Text:
					return Hymn.GetHtml(StanzaMask, hep.repeatRefrains);
				case UsedTextMusic.Melody:
				case UsedTextMusic.Setting1:
					// This writes into the caller's HymnExportParams, so hep carries this
					// package's mask after the call.
					hep.stanzaMask = this.StanzaMask;
					return Hymn.GetHtmlOfSliceCollection(hep);
				default:
					return "";
			}
		}

		public override string ToRtf(HymnExportParams hep)
		{
			if (Hymn == null)
			{
				return "";
			}
			switch (hep.utm)
			{
				case UsedTextMusic.Text:
					// Text goes through HTML and is then converted to RTF. Unlike ToHtml, no
					// repeatRefrains argument is passed here.
					return RENVATRA.Dialogs.Html.HtmlParser.HtmlToRtf(Hymn.GetHtml(StanzaMask), hep.style, hep.imageScale, hep.pageWidth, 1);
				case UsedTextMusic.Melody:
				case UsedTextMusic.Setting1:
					hep.stanzaMask = this.StanzaMask;
					return Hymn.GetRtfOfSliceCollection(hep);
				default:
					return "";
			}
		}

		public override AuthorCollection GetAuthors(UsedTextMusic utm)
		{
			if (Hymn == null)
			{
				return new AuthorCollection();
			}

			return Hymn.GetAuthors(StanzaMask, utm, true);
		}

		public override CopyrightCollection GetCopyrights(UsedTextMusic utm)
		{
			if (Hymn == null)
			{
				return new CopyrightCollection();
			}

			return Hymn.GetCopyrights(StanzaMask, utm, true);
		}

		public override string GetAuthorHtml(UsedTextMusic utm)
		{
			// The raw field is used here, so it is null when no mask was set.
			return GetAuthors(utm).GetHtml(stanzaMask);
		}

		public override string GetCopyrightHtml(UsedTextMusic utm, bool includePermission, bool lineBreaks)
		{
			return GetCopyrights(utm).GetHtml(stanzaMask, includePermission ? this.Permissions : null, lineBreaks);
		}

		/// <summary>
		/// Return the row as a single string of attributes appropriate for saving to an order.
		/// </summary>
		/// <returns></returns>
		public override string ToAttribute()
		{
			return string.Format("hymn,{0},{1},{2},{3}", hymnal, id.ToString(), (StanzaMask == null ? "" : StanzaMask.ToAttribute()), Permissions.ToAttribute());
		}

		/// <summary>
		/// Given a string with record attributes, returns null if the attribute
		/// is not valid for the record, else returns a new package of the
		/// appropriate type.
		/// </summary>
		/// <param name="attribute"></param>
		/// <returns></returns>
		public static HymnPackage FromAttribute(string attribute)
		{
			try
			{
				// A record with fewer than three parts makes parts[2] throw, which the catch below
				// turns into null.
				string[] parts = attribute.Split(',');
				if (parts[0] == "hymn")
				{
					Guid id = new Guid(parts[2]);
					string module = parts[1];
					Hymn hymn = Hymnals.FindHymn(id, ref module);
					if (hymn == null)
					{
						return null;
					}
					HymnPackage hp = new HymnPackage(hymn);
					// A three-part record has no stanza field, so the mask comes from
					// GetCollection instead of being parsed.
					if (parts.Length == 3)
					{
						hp.StanzaMask = hp.Hymn.Stanzas.GetCollection();
					}
					else
					{
						hp.StanzaMask = StanzaCollection.ParseAttribute(parts[3], hp.Hymn);
					}
					// Permissions are applied only when a fifth field is present.
					if (parts.Length == 5)
					{
						hp.SetPermissions(PackagePermissionCollection.ParseAttribute(parts[4]));
					}
					return hp;
				}
			}
			catch (Exception e)
			{
				// Any parse or lookup failure is logged, and the method returns null.
				DebugLog.WriteLine("HymnPackage.FromAttribute: " + e.Message);
			}
			return null;
		}
	
		#endregion
	}
}
