using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Resources;
using System.Text;
using System.ComponentModel;
using System.Data;
using RENVATRA;
using RENVATRA.ComponentModel;
using RENVATRA.Recordsets;
using LANROTOR;
using LANROTOR.UsageServices;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// This object represents the properties and methods of a Hymn.
	/// </summary>
	public sealed class Element : ModuleRecord<Element, Elements, Hymnal>
	{
		#region Protected Fields

		private string _textHtml = "";
		private string _melodyHtml = "";
		private string _settingHtml = "";
		private float _textHtmlScale = 1f;
		private float _melodyHtmlScale = 1f;
		private float _settingHtmlScale = 1f;

		#endregion

		#region Private Properties

		// this is the storage schema for hymns in the database (hymnal modules and user recordsets)
		private static Record2FieldSchema[] _schema = new Record2FieldSchema[] {
			new Record2FieldSchema( "id", typeof( Guid)),
			new Record2FieldSchema( "created2", typeof( Byte[]), 8),
			new Record2FieldSchema( "createdBy", typeof( String), 50),
			new Record2FieldSchema( "modified2", typeof( Byte[]), 8),
			new Record2FieldSchema( "modifiedBy", typeof( String), 50),
			new Record2FieldSchema( "order", typeof( Int32)),
			new Record2FieldSchema( "name", typeof( String), 150),
			new Record2FieldSchema( "category", typeof( String), 100),
			new Record2FieldSchema( "liturgyID", typeof( Guid)),
			new Record2FieldSchema( "roleID", typeof( Guid)),
			new Record2FieldSchema( "scripture", typeof( String), 65535),
			new Record2FieldSchema( "tuneID", typeof( Guid)),
			new Record2FieldSchema( "key", typeof( String), 6),
			new Record2FieldSchema( "authors", typeof( Byte[])),
			new Record2FieldSchema( "copyrights", typeof( Byte[])),
			new Record2FieldSchema( "midi", typeof( Byte[])),
			new Record2FieldSchema( "text", typeof( Byte[])),
			new Record2FieldSchema( "melody", typeof( Byte[])),
			new Record2FieldSchema( "setting", typeof( Byte[])),
		};

		/// <summary>
		/// Returns the storage schema for hymns.
		/// </summary>
		protected override Record2FieldSchema[] schema
		{
			// All Element instances share this one schema array.
			get { return _schema; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Overridden. Sets hymn's name to a default.
		/// </summary>
		public override void InitializeNew()
		{
			// The base initializer runs first so it cannot overwrite the default name set after
			// it.
			base.InitializeNew();
			this.name = "New Element";
		}

		/// <summary>
		/// Shown by its name (as in the trees of records).
		/// </summary>
		public override string ToString()
		{
			return this.name;
		}

		/// <summary>
		/// Gets the text (markup only) and music (markup and notes) to display for this hymn, using fallbacks as required.
		/// </summary>
		/// <param name="textMusic">Indicates whether text or music is preferred. Pass TextMusic.Indeterminate to use this hymn's TextMusicMode.</param>
		/// <returns>Returns the type of text and music that will be displayed for this hymn.</returns>
		public UsedTextMusic GetUsedTextMusic( TextMusic textMusic)
		{
			// Both Indeterminate and Null fall back to TextOnly here, so an unset preference never
			// shows melody or setting.
			if( textMusic == TextMusic.Indeterminate || textMusic == TextMusic.Null)
				textMusic = TextMusic.TextOnly;

			// loop until we find a combo that works
			while( true)
			{
				string html;

				// keep trying fallbacks until we find a combination of text/music that works
				switch( textMusic)
				{
					case TextMusic.TitleOnly:
						return UsedTextMusic.TitleOnly;

					case TextMusic.TextOnly:
						html = this.GetText();

						if( HtmlFormatter.IsEmptyHtml( html))
							textMusic = TextMusic.TitleOnly;
						else
							return UsedTextMusic.Text;
						break;

					case TextMusic.MelodyPreferred:
					case TextMusic.MelodyOnly:
						// This fills the melody cache at scale 1, replacing any cache built at
						// another scale.
						html = this.GetTextAndMelody();

						if( HtmlFormatter.IsEmptyHtml( html))
						{
							if( textMusic == TextMusic.MelodyPreferred)
								textMusic = TextMusic.TextOnly;
							else
								textMusic = TextMusic.TitleOnly;
						}
						else
							return UsedTextMusic.Melody;
						break;

					case TextMusic.SettingPreferred:
					case TextMusic.SettingOnly:
						// This fills the setting cache at scale 1, replacing any cache built at
						// another scale.
						html = this.GetTextAndSetting();

						if( HtmlFormatter.IsEmptyHtml( html))
						{
							if( textMusic == TextMusic.SettingPreferred)
								textMusic = TextMusic.MelodyPreferred;
							else
								textMusic = TextMusic.TitleOnly;
						}
						else
							return UsedTextMusic.Setting1;

						break;
				}
			}
		}

		#endregion

		#region Public Overidden Properties

		/// <summary>
		/// Returns whether this is a public domain hymn and requires no authorship credit.
		/// Always returns False for user hymns.
		/// </summary>
		[Browsable(false)]
		public bool IsPublicDomain
		{
			// User hymns are never public domain, so authorship credit is always required.
			get { return false; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Overridden to reset the HTML cache.
		/// </summary>
		public override void Revert()
		{
			base.Revert();
			// Emptying the caches makes the next Get call decode the reverted field values; the
			// scale fields need no reset because an empty cache reloads anyway.
			_textHtml = "";
			_melodyHtml = "";
			_settingHtml = "";
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Hymn name, 1-150 ASCII characters.
		/// </summary>
		public override string name
		{
			get
			{
				return base.name;
			}

			set
			{
				base.name = value;
			}
		}

		/// <summary>
		/// Optional hymn categories, 0-100 ASCII characters, or "" for none.
		/// </summary>
		[PropertyOrderAttribute( 10)]
		public string category
		{
			get
			{
				object o = this[ "category"];
				if( o is string)
					return(string) o;
				else
					return "";
			}

			set
			{
				// Null is stored as "", so the getter never returns null.
				if( value == null)
					value = "";

				// The limit matches the 100-character schema length; a 120-character value keeps
				// its first 100 characters.
				if( value.Length > 100)
					value = value.Substring( 0, 100);

				this[ "category"] = value;
			}
		}

		/// <summary>
		/// Array of up to eight scripture references, or null if there are none.
		/// </summary>
		[PropertyOrderAttribute( 5)]
		public string[] scripture
		{
			get
			{
				return this[ "scripture"] as string[];
			}

			set
			{
				this[ "scripture"] = value;
			}
		}

		/// <summary>
		/// GUID indicating the Guid of the Tune the hymn is based on.
		/// </summary>
		[Browsable(false)]
		public Guid tuneID
		{
			get
			{
				// A missing or non-Guid value reads as Guid.Empty.
				object o = this[ "tuneID"];
				if( o is Guid)
					return (Guid) o;
				else
					return Guid.Empty;
			}

			set
			{
				this[ "tuneID"] = value;
			}
		}

		/// <summary>
		/// KeySignature indicating the Key of the hymn.
		/// </summary>
		[TypeConverter(typeof(KeySignatureConverter))]
		public KeySignature key
		{
			get
			{
				return (KeySignature) this[ "key"];
			}

			set
			{
				this[ "key"] = value;
			}
		}

		/// <summary>
		/// GUID indicating which liturgy the hymn belongs to.
		/// </summary>
		[Browsable(false)]
		public Guid liturgyID
		{
			get
			{
				object o = this[ "liturgyID"];
				if( o is Guid)
					return (Guid) o;
				else
					return Guid.Empty;
			}

			set
			{
				this[ "liturgyID"] = value;
			}
		}

		/// <summary>
		/// GUID indicating which role in a liturgy the hymn belongs to.
		/// </summary>
		[Browsable(false)]
		public Guid roleID
		{
			get
			{
				object o = this[ "roleID"];
				if( o is Guid)
					return (Guid) o;
				else
					return Guid.Empty;
			}

			set
			{
				this[ "roleID"] = value;
			}
		}

		/// <summary>
		/// Boolean indicating whether this hymn's authors and CopyrightHolders are considered to have been included in the user's liturgy license.
		/// In general, authors and copyright holders are considered to be included in the liturgy license for User hymnal hymns.
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		public bool includedInLiturgyLicense
		{
			// User hymns always count as included in the liturgy license; assignments are ignored.
			get { return true; }
			set {}
		}

		/// <summary>
		/// Hymn author(s), packed into a single AuthorCollection object.
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		public AuthorCollection authors
		{
			get
			{
				return this[ "authors"] as AuthorCollection;
			}

			set
			{
				this[ "authors"] = value;
			}
		}

		/// <summary>
		/// Hymn copyright holder(s), packed into a single CopyrightCollection object.
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		public CopyrightCollection copyrights
		{
			get
			{
				return this[ "copyrights"] as CopyrightCollection;
			}

			set
			{
				this[ "copyrights"] = value;
			}
		}

		/// <summary>
		/// HTML encoded as UTF-8.
		/// </summary>
		[Browsable(false)]
		protected byte[] text
		{
			get
			{
				// An unset field reads as an empty array, so GetText then yields "".
				if( this[ "text"] is byte[] bytes)
					return bytes;

				return new byte[0];
			}

			set
			{
				this[ "text"] = value;
			}
		}

		/// <summary>
		/// HTML encoded as UTF-8, and optionally one image.
		/// </summary>
		[Browsable(false)]
		protected byte[] melody
		{
			get
			{
				if( this[ "melody"] is byte[] bytes)
					return bytes;

				return new byte[0];
			}

			set
			{
				this[ "melody"] = value;
			}
		}

		/// <summary>
		/// HTML encoded as UTF-8, and optionally one image.
		/// </summary>
		[Browsable(false)]
		protected byte[] setting
		{
			get
			{
				if( this[ "setting"] is byte[] bytes)
					return bytes;

				return new byte[0];
			}

			set
			{
				this[ "setting"] = value;
			}
		}

		/// <summary>
		/// Path to MIDI file to play for this hymn, or null or empty string if there is no MIDI file. It must exist.
		/// </summary>
		public string Midi
		{
			get
			{
				return this[ "midi"] as string;
			}

			// A non-empty path to a file that does not exist is dropped without error and the
			// previous value stays.
			set
			{
				// only allow correctly formatted value or empty value
				if( string.IsNullOrEmpty( value) || File.Exists( value))
					this[ "midi"] = value;
			}
		}

		#endregion

		#region Public Methods

		/// Gets the associated text-only for this hymn. Returns an empty string of none has been defined.
		public string GetText()
		{
			// An empty cache means "not loaded yet", so a hymn with no stored text is decoded
			// again on every call.
			if( _textHtml.Length == 0)
				_textHtml = System.Text.Encoding.UTF8.GetString( this.text);

			return _textHtml;
		}

		/// <summary>
		/// Sets the associated text-only for this hymn.
		/// </summary>
		public void SetText( string html)
		{
			// The cache is set along with the field so the next GetText returns this string
			// without decoding; Encoding.GetBytes throws on a null string.
			_textHtml = html;
			this.text = System.Text.Encoding.UTF8.GetBytes( html);
		}

		/// Gets the associated text-and-melody for this hymn, if any.
		public string GetTextAndMelody()
		{
			return GetTextAndMelody( 1f);
		}

		/// Gets the associated text-and-melody for this hymn, if any, with images at the given scale.
		public string GetTextAndMelody( float imageScale)
		{
			// The cache is rebuilt when it is empty or when the scale differs by exact float
			// comparison, so alternating scales rebuild on every call.
			if( _melodyHtml.Length == 0 || _melodyHtmlScale != imageScale)
			{
				// The image name is the id as 32 hex digits without hyphens plus "_melody", so
				// melody and setting images of one hymn get distinct names.
				_melodyHtml = GetHtmlWithImages( this.melody, this.id.ToString( "N") + "_melody", imageScale);
				_melodyHtmlScale = imageScale;
			}

			return _melodyHtml;
		}

		/// <summary>
		/// Sets the text-and-melody for the hymn.
		/// </summary>
		public void SetTextAndMelody( string html)
		{
			_melodyHtml = html;
			this.melody = SetHtmlWithImages( html);
		}

		/// Gets the associated text-and-setting for this hymn, if any.
		public string GetTextAndSetting()
		{
			return GetTextAndSetting( 1f);
		}

		/// Gets the associated text-and-setting for this hymn, if any, with images at the given scale.
		public string GetTextAndSetting( float imageScale)
		{
			if( _settingHtml.Length == 0 || _settingHtmlScale != imageScale)
			{
				// The image name is the id as 32 hex digits without hyphens plus "_setting".
				_settingHtml = GetHtmlWithImages( this.setting, this.id.ToString( "N") + "_setting", imageScale);
				_settingHtmlScale = imageScale;
			}

			return _settingHtml;
		}

		/// <summary>
		/// Sets the text-and-setting for the hymn.
		/// </summary>
		public void SetTextAndSetting( string html)
		{
			_settingHtml = html;
			this.setting = SetHtmlWithImages( html);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the Liturgy object with which this hymn is associated. Edits are not saved until you call Update.
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		public Liturgy Liturgy
		{
			get { return this.Module.Liturgies.Find( this.liturgyID); }
			set { this.liturgyID = value.id; }
		}

		/// <summary>
		/// Gets or sets the Role object with which this hymn is associated. Edits are not saved until you call Update.
		/// </summary>
		public Role Role
		{
			get { return Package.System.Roles.Find( this.roleID); }
			set { this.roleID = value.id; }
		}

		/// <summary>
		/// Gets or sets the tune record.
		/// You must call Update to persist changes.
		/// </summary>
		/// <value>The tune.</value>
		[Editor( typeof( TuneTypeEditor), typeof( System.Drawing.Design.UITypeEditor))]
		[PropertyOrderAttribute( 25)]
		public Tune Tune
		{
			get
			{
				// A record without a module cannot look up its tune, so this throws instead of
				// returning null.
				if( this.Module == null)
					throw new Exception( "hymnal is null");
				
				string hymnalName = this.Module.Name;
				// FindTune takes the hymnal name by reference; any value it writes back is
				// discarded.
				return Package.Hymnals.FindTune( this.tuneID, ref hymnalName);
			}

			set
			{
				// Assigning null clears the tune by storing Guid.Empty.
				this.tuneID = ( value == null ? Guid.Empty : value.id);
			}
		}		

		#endregion

		#region IHymn members

		/// <summary>
		/// Gets all the authors of this hymn.
		/// </summary>
		public AuthorCollection GetAuthors()
		{
			return this.authors;
		}

		/// <summary>
		/// Gets all the copyright holders of this hymn.
		/// </summary>
		public CopyrightCollection GetCopyrights()
		{
			return this.copyrights;
		}
		
		#endregion
		
		#region IRecord2 Members

		public override string GetCategory()
		{
			return category;
		}

		public override void SetCategory( string category)
		{
			this.category = category;
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// This is called when one of this object's public properties changes.
		/// </summary>
		protected internal override void OnAfterFieldChanged( Record2FieldChangedEventArgs e)
		{
			// derive our own event
			switch( e.Field)
			{
				// CategoryChanged is raised before the base handler runs for the same change.
				case "category":
					this.OnCategoryChanged( EventArgs.Empty);
					break;
			}
			
			base.OnAfterFieldChanged( e);
		}

		/// <summary>
		/// Writes one record (one hymn) to a stream. This is meant to be called only by Hymnals.
		/// </summary>
		public override void ToStream( System.IO.BinaryWriter bw)
		{
			// include tune
			Tune tune = this.Tune;
			// Only a tune from a user module is written; tunes from other modules are not included
			// in the stream.
			if( tune.Module != null && tune.Module.IsUser)
				tune.ToStream( bw);

			// include CopyrightHolders
			foreach( Copyright copyright in this.copyrights)
				if( copyright.CopyrightHolder.Module != null && copyright.CopyrightHolder.Module.IsUser)
					copyright.CopyrightHolder.ToStream( bw);

			// do the usual save
			base.ToStream( bw);
		}

		/// <summary>
		/// Allows transformation of database values into key, scripture, authors, copyrights and MIDI path.
		/// </summary>
		protected internal override object PreLoadField( string field, object value)
		{
			// always call parent
			value = base.PreLoadField( field, value);

			// preload specific fields as required
			switch( field)
			{
				case "key":
					return PreLoadKey( value);

				case "scripture":
					// The database holds scripture as one string, a reference a line; this splits it
					// into the array the scripture property returns.
					return PreLoadStrings( value as string);

				case "authors":
					return PreLoadAuthors( this, PreLoadBinary( value), CreditType.Unknown);

				case "copyrights":
					return PreLoadCopyrights( this, PreLoadBinary( value), CreditType.Unknown);

				case "midi":
					// The database holds the MIDI field as bytes; this turns them into the path
					// string the Midi getter expects.
					return PreLoadMidiPath( this, value as byte[]);
			}

			return value;
		}

		/// <summary>
		/// Allows transformation of key, scripture, authors, copyrights and MIDI path into database values.
		/// </summary>
		protected internal override object PreSaveField( string field, object value)
		{
			// always call parent
			value = base.PreSaveField( field, value);

			// specific fields as required
			switch( field)
			{
				// key signature
				case "key":
					return PreSaveKey( (KeySignature) value);

				// scriptures a line each
				case "scripture":
					return PreSaveStrings( value as string[]);

				// author collection
				case "authors":
					return PreSaveAuthors( value as AuthorCollection);

				// copyright collection
				case "copyrights":
					return PreSaveCopyrights( value as CopyrightCollection);

				// midi
				case "midi":
					return PreSaveMidiPath( value as string);
			}

			return value;
		}

		#endregion
	}

	/// <summary>
	/// A collection of Hymn objects. Used for passing or returning a list of hymns.
	/// </summary>
	public sealed class Elements : ModuleRecordset<Element, Elements, Hymnal>
	{
		#region Lifecycle

		/// <summary>
		/// Creates a new HymnCollection object.
		/// </summary>
		public Elements( Hymnal hymnal)
			: base( hymnal, hymnal.OpenMode == ModuleOpenMode.Normal && ! hymnal.IsUser ?
				new string[] { "name", "liturgyID"} :
				new string[] { "name", "order", "category", "liturgyID", "roleID", "scripture", "tuneID", "key", "authors", "copyrights", "text"},
				"Elements")
		{
		}

		#endregion
		
		#region ModuleRecords overrides

		public override bool HasStaticCategories
		{
			get
			{
				// Categories come from the records themselves, not from a fixed list.
				return false;
			}
		}

		#endregion
	}
}
