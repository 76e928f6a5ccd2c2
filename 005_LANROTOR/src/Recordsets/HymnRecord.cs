// Owner: hymnody
using System;
using System.ComponentModel;
using RENVATRA;
using RENVATRA.Recordsets;
using LANROTOR.UsageServices;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// A hymn of a hymnal: its number, tune, key, topics, credits and stanzas, and its melody and
	/// setting as music slices (images) beside the stanzas.
	/// </summary>
	public sealed class Hymn : ModuleRecord<Hymn, Hymns, Hymnal>
	{
		private static Record2FieldSchema[] _schema = new Record2FieldSchema[] {
			new Record2FieldSchema("id", typeof(Guid)),
			new Record2FieldSchema("created2", typeof(byte[]), 8),
			new Record2FieldSchema("createdBy", typeof(string), 50),
			new Record2FieldSchema("modified2", typeof(byte[]), 8),
			new Record2FieldSchema("modifiedBy", typeof(string), 50),
			new Record2FieldSchema("order", typeof(int)),
			new Record2FieldSchema("name", typeof(string), 150),
			new Record2FieldSchema("category", typeof(string), 100),
			new Record2FieldSchema("topics", typeof(byte[])),
			new Record2FieldSchema("scripture", typeof(string), 65535),
			new Record2FieldSchema("roleID", typeof(Guid)),
			new Record2FieldSchema("tuneID", typeof(Guid)),
			new Record2FieldSchema("key", typeof(string), 6),
			new Record2FieldSchema("number", typeof(string), 50),
			new Record2FieldSchema("canReorderStanzas", typeof(bool)),
			new Record2FieldSchema("authors", typeof(byte[])),
			new Record2FieldSchema("copyrights", typeof(byte[])),
			new Record2FieldSchema("midi", typeof(byte[])),
			new Record2FieldSchema("melodySlices", typeof(byte[])),
			new Record2FieldSchema("settingSlices", typeof(byte[])),
			new Record2FieldSchema("textLocked", typeof(bool)),
			new Record2FieldSchema("melodyLocked", typeof(bool)),
			new Record2FieldSchema("textInHymnLicense", typeof(bool)),
			new Record2FieldSchema("melodyInHymnLicense", typeof(bool)),
			new Record2FieldSchema("setting1InHymnLicense", typeof(bool))
		};

		protected override Record2FieldSchema[] schema { get { return _schema; } }

		#region Static members

		/// <summary>
		/// Whether a melody or setting is given as one image (its slices joined) rather than a
		/// slice per system.
		/// </summary>
		public static bool ConcatenateImages;

		/// <summary>
		/// The kinds of credit a hymn's authors and copyrights take.
		/// </summary>
		public static CreditType[] ValidCreditTypes
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		#endregion

		#region Database fields

		public string number
		{
			get { object v = this["number"]; return v is string ? (string)v : ""; }
			set { this["number"] = value ?? ""; }
		}

		/// <summary>
		/// The hymn's topics, stored a line each.
		/// </summary>
		public string[] topics
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// The scripture references of the hymn, a line each in the column.
		/// </summary>
		public string[] scripture
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public Guid roleID
		{
			get { object v = this["roleID"]; return v is Guid ? (Guid)v : Guid.Empty; }
			set { this["roleID"] = value; }
		}

		public Guid tuneID
		{
			get { object v = this["tuneID"]; return v is Guid ? (Guid)v : Guid.Empty; }
			set { this["tuneID"] = value; }
		}

		[TypeConverter(typeof(KeySignatureConverter))]
		public KeySignature key
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public bool canReorderStanzas
		{
			get { object v = this["canReorderStanzas"]; return v is bool ? (bool)v : false; }
			set { this["canReorderStanzas"] = value; }
		}

		/// <summary>
		/// The path of the hymn's MIDI file ("" for none): a temporary copy of the stored file.
		/// </summary>
		public string Midi
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public MusicSliceCollection MelodySliceCollection
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		public MusicSliceCollection SettingSliceCollection
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// Whether the text may not be printed or copied.
		/// </summary>
		public bool textLocked
		{
			get { object v = this["textLocked"]; return v is bool ? (bool)v : false; }
			set { this["textLocked"] = value; }
		}

		public bool melodyLocked
		{
			get { object v = this["melodyLocked"]; return v is bool ? (bool)v : false; }
			set { this["melodyLocked"] = value; }
		}

		/// <summary>
		/// Whether the hymn licence covers the text (and the melody, the setting).
		/// </summary>
		public bool textInHymnLicense
		{
			get { object v = this["textInHymnLicense"]; return v is bool ? (bool)v : false; }
			set { this["textInHymnLicense"] = value; }
		}

		public bool melodyInHymnLicense
		{
			get { object v = this["melodyInHymnLicense"]; return v is bool ? (bool)v : false; }
			set { this["melodyInHymnLicense"] = value; }
		}

		public bool setting1InHymnLicense
		{
			get { object v = this["setting1InHymnLicense"]; return v is bool ? (bool)v : false; }
			set { this["setting1InHymnLicense"] = value; }
		}

		#endregion

		#region Links

		[TypeConverter(typeof(TunesConverter))]
		[Editor(typeof(TuneTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Tune Tune
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		[TypeConverter(typeof(RolesConverter))]
		public Role Role
		{
			get { throw new NotImplementedException("skeleton"); }
			set { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// The hymn's stanzas, in order.
		/// </summary>
		public HymnStanzaCollection Stanzas
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		public bool IsPublicDomain
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		public bool HasMelody
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		public bool HasSetting
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// What of the hymn is shown for the preference: the preferred part, or the next one the
		/// hymn has.
		/// </summary>
		public UsedTextMusic GetUsedTextMusic(TextMusic textMusic)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// The text of the stanzas of the mask as HTML.
		/// </summary>
		public string GetHtml(StanzaCollection stanzaMask)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// The text of the stanzas of the mask as HTML, each refrain repeated after its stanza
		/// when repeatRefrains.
		/// </summary>
		public string GetHtml(StanzaCollection stanzaMask, bool repeatRefrains)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// The melody or setting (as the parameters say) of the stanzas of the mask as HTML
		/// showing its music slices.
		/// </summary>
		public string GetHtmlOfSliceCollection(HymnExportParams hep)
		{
			throw new NotImplementedException("skeleton");
		}

		public string GetRtfOfSliceCollection(HymnExportParams hep)
		{
			throw new NotImplementedException("skeleton");
		}

		public AuthorCollection GetAuthors()
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// The authors of what is used of the stanzas of the mask (with the tune's composers).
		/// </summary>
		public AuthorCollection GetAuthors(StanzaCollection stanzaMask, UsedTextMusic utm, bool includeTune)
		{
			throw new NotImplementedException("skeleton");
		}

		public void SetAuthors(AuthorCollection authors)
		{
			throw new NotImplementedException("skeleton");
		}

		public CopyrightCollection GetCopyrights()
		{
			throw new NotImplementedException("skeleton");
		}

		public CopyrightCollection GetCopyrights(StanzaCollection stanzaMask, UsedTextMusic utm, bool includeTune)
		{
			throw new NotImplementedException("skeleton");
		}

		public void SetCopyrights(CopyrightCollection copyrights)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// The path of the hymn's MIDI file, or null when it has none.
		/// </summary>
		public string GetMidiPath()
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// The scripture references of the hymn and of its stanzas.
		/// </summary>
		public string[] GetScripture()
		{
			throw new NotImplementedException("skeleton");
		}

		public override string ToString()
		{
			throw new NotImplementedException("skeleton");
		}

		#endregion

		/// <summary>
		/// The stanzas of a hymn, in their order.
		/// </summary>
		public sealed class HymnStanzaCollection : System.Collections.Generic.IEnumerable<Stanza>
		{
			/// <summary>
			/// The stanzas have been reordered.
			/// </summary>
			public event EventHandler OrderChanged;

			public int Count
			{
				get { throw new NotImplementedException("skeleton"); }
			}

			public Stanza this[int index]
			{
				get { throw new NotImplementedException("skeleton"); }
			}

			/// <summary>
			/// Adds a new stanza to the hymn and gives it.
			/// </summary>
			public Stanza Append()
			{
				throw new NotImplementedException("skeleton");
			}

			public void Remove(Stanza stanza)
			{
				throw new NotImplementedException("skeleton");
			}

			/// <summary>
			/// All the stanzas as a stanza collection.
			/// </summary>
			public StanzaCollection GetCollection()
			{
				throw new NotImplementedException("skeleton");
			}

			/// <summary>
			/// The stanzas chosen by default.
			/// </summary>
			public StanzaCollection GetStandardCollection()
			{
				throw new NotImplementedException("skeleton");
			}

			public override string ToString()
			{
				throw new NotImplementedException("skeleton");
			}

			public System.Collections.Generic.IEnumerator<Stanza> GetEnumerator()
			{
				throw new NotImplementedException("skeleton");
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator();
			}
		}
	}
}
