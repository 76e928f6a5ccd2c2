// Owner: hymnody
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using RENVATRA;
using RENVATRA.Dialogs.Html;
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

		private HymnStanzaCollection stanzas;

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
			get { return new CreditType[] { CreditType.Text, CreditType.Tune, CreditType.Setting }; }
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
			get { return this["topics"] as string[]; }
			set { this["topics"] = value; }
		}

		/// <summary>
		/// The scripture references of the hymn, a line each in the column.
		/// </summary>
		public string[] scripture
		{
			get { return this["scripture"] as string[]; }
			set { this["scripture"] = value; }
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
			get { return (KeySignature)this["key"]; }
			set { this["key"] = value; }
		}

		public bool canReorderStanzas
		{
			get { object v = this["canReorderStanzas"]; return v is bool ? (bool)v : false; }
			set { this["canReorderStanzas"] = value; }
		}

		/// <summary>
		/// The path of the hymn's MIDI file ("" for none): a temporary copy of the stored file.
		/// A path to a file that does not exist is not taken.
		/// </summary>
		public string Midi
		{
			get { return this["midi"] as string; }
			set
			{
				if (value.Length == 0 || File.Exists(value))
					this["midi"] = value;
			}
		}

		public MusicSliceCollection MelodySliceCollection
		{
			get { return this["melodySlices"] as MusicSliceCollection; }
			set { this.SetChanged("melodySlices", value); }
		}

		public MusicSliceCollection SettingSliceCollection
		{
			get { return this["settingSlices"] as MusicSliceCollection; }
			set { this.SetChanged("settingSlices", value); }
		}

		private AuthorCollection authors
		{
			get { return this["authors"] as AuthorCollection; }
		}

		private CopyrightCollection copyrights
		{
			get { return this["copyrights"] as CopyrightCollection; }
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

		/// <summary>
		/// The tune, looked up in every hymnal (Tune.Empty when there is none).
		/// </summary>
		[TypeConverter(typeof(TunesConverter))]
		[Editor(typeof(TuneTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Tune Tune
		{
			get
			{
				if (this.Module == null)
					throw new Exception("hymnal is null");
				string hymnalName = this.Module.Name;
				return Package.Hymnals.FindTune(this.tuneID, ref hymnalName);
			}
			set { this.tuneID = (value == null ? Guid.Empty : value.id); }
		}

		[TypeConverter(typeof(RolesConverter))]
		public Role Role
		{
			get { return Package.System.Roles.Find(this.roleID); }
			set { this.roleID = value.id; }
		}

		/// <summary>
		/// The hymn's stanzas, in order.
		/// </summary>
		public HymnStanzaCollection Stanzas
		{
			get
			{
				if (this.stanzas == null)
					this.stanzas = new HymnStanzaCollection(this);
				return this.stanzas;
			}
		}

		/// <summary>
		/// Whether the hymn needs no permission: every copyright of it is public domain.
		/// </summary>
		public bool IsPublicDomain
		{
			get
			{
				CopyrightCollection copyrights = this.copyrights;
				if (copyrights.Count == 0)
					return false;
				foreach (Copyright copyright in copyrights)
					if (copyright.CopyrightHolder != CopyrightHolder.PublicDomain)
						return false;
				return true;
			}
		}

		public bool HasMelody
		{
			get { return this.MelodySliceCollection.Count > 0; }
		}

		public bool HasSetting
		{
			get { return this.SettingSliceCollection.Count > 0; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// What of the hymn is shown for the preference: the preferred part, or the next one the
		/// hymn has.
		/// </summary>
		public UsedTextMusic GetUsedTextMusic(TextMusic textMusic)
		{
			if (textMusic == TextMusic.Indeterminate || textMusic == TextMusic.Null)
				textMusic = TextMusic.TextOnly;

			while (true)
			{
				switch (textMusic)
				{
					case TextMusic.TitleOnly:
						return UsedTextMusic.TitleOnly;

					case TextMusic.TextOnly:
						foreach (Stanza stanza in this.Stanzas)
							if (!HtmlFormatter.IsEmptyHtml(stanza.text))
								return UsedTextMusic.Text;
						textMusic = TextMusic.TitleOnly;
						break;

					case TextMusic.MelodyPreferred:
					case TextMusic.MelodyOnly:
						if (this.HasMelody)
							return UsedTextMusic.Melody;
						textMusic = (textMusic == TextMusic.MelodyPreferred ? TextMusic.TextOnly : TextMusic.TitleOnly);
						break;

					case TextMusic.SettingPreferred:
					case TextMusic.SettingOnly:
						if (this.HasSetting)
							return UsedTextMusic.Setting1;
						textMusic = (textMusic == TextMusic.SettingPreferred ? TextMusic.MelodyPreferred : TextMusic.TitleOnly);
						break;
				}
			}
		}

		/// <summary>
		/// The text of the stanzas of the mask as HTML.
		/// </summary>
		public string GetHtml(StanzaCollection stanzaMask)
		{
			return this.GetHtml(stanzaMask, false);
		}

		/// <summary>
		/// The text of the stanzas of the mask (all when null), in the hymn's order, as a table of
		/// stanzas: a row each, the number (when Hymns.ShowStanzaNumbers) in the TAG cell and the
		/// text in the CONTENT cell. With repeatRefrains the refrains are given after each other
		/// stanza rather than where they stand.
		/// </summary>
		public string GetHtml(StanzaCollection stanzaMask, bool repeatRefrains)
		{
			StanzaCollection stanzas = this.GetMaskedStanzas(stanzaMask);
			StanzaCollection refrains = new StanzaCollection();
			if (repeatRefrains)
			{
				foreach (Stanza stanza in stanzas)
					if (stanza.isRefrain)
						refrains.Add(stanza);
				if (refrains.Count == stanzas.Count)
					refrains.Clear();
			}
			if (stanzas.Count == 0)
				return "";

			StringBuilder html = new StringBuilder("<TABLE CLASS=STANZA>");
			foreach (Stanza stanza in stanzas)
			{
				if (refrains.Contains(stanza))
					continue;
				AppendStanza(html, stanza);
				foreach (Stanza refrain in refrains)
					AppendStanza(html, refrain);
			}
			html.Append("</TABLE>");
			return html.ToString();
		}

		private static void AppendStanza(StringBuilder html, Stanza stanza)
		{
			html.Append("<TR><TD CLASS=TAG>");
			if (Hymns.ShowStanzaNumbers)
				html.Append(HtmlParser.PlainTextToHtml(stanza.number));
			html.Append("</TD><TD CLASS=CONTENT>");
			html.Append(stanza.text);
			html.Append("</TD></TR>");
		}

		/// <summary>
		/// The hymn's stanzas that are in the mask (all when it is null), in the hymn's order.
		/// </summary>
		private StanzaCollection GetMaskedStanzas(StanzaCollection stanzaMask)
		{
			StanzaCollection stanzas = new StanzaCollection();
			foreach (Stanza stanza in this.Stanzas)
				if (stanzaMask == null || stanzaMask.Contains(stanza))
					stanzas.Add(stanza);
			return stanzas;
		}

		/// <summary>
		/// The melody or setting (as the parameters say) of the stanzas of the mask as HTML
		/// showing its music slices: for each group of stanzas (one stanza with
		/// oneLinePerSystem, else up to maxInSystems) every system's fixed slice and then the
		/// group's lines of text under it (joined into one image when ConcatenateImages). The
		/// images are written to temporary files; the HTML shows them at the screen's size times
		/// imageScale (from the full image with htmlHighRes).
		/// </summary>
		public string GetHtmlOfSliceCollection(HymnExportParams hep)
		{
			MusicSliceCollection slices = (hep.utm == UsedTextMusic.Melody ? this.MelodySliceCollection : this.SettingSliceCollection);
			StanzaCollection stanzas = this.GetMaskedStanzas(hep.stanzaMask);
			int size = hep.oneLinePerSystem ? 1 : (hep.maxInSystems > 0 ? hep.maxInSystems : stanzas.Count);
			StringBuilder html = new StringBuilder();
			for (int first = 0; first < stanzas.Count; first += size)
			{
				StanzaCollection group = new StanzaCollection();
				for (int i = first; i < stanzas.Count && i < first + size; i++)
					group.Add(stanzas[i]);
				// As MusicSliceCollection.ByStanza: a fixed slice is kept only before a line kept.
				MusicSliceCollection used = new MusicSliceCollection();
				for (int i = slices.Count - 1; i >= 0; i--)
				{
					if (slices[i].isFixed ? used.Count > 0 && !used[0].isFixed : group.Contains(slices[i].stanzaID))
						used.Insert(0, slices[i]);
				}
				if (used.Count == 0)
					continue;
				if (Hymn.ConcatenateImages)
				{
					using (Bitmap joined = JoinSlices(used))
						AppendImage(html, joined, hep);
				}
				else
				{
					foreach (MusicSlice slice in used)
						AppendImage(html, slice.bitmap, hep);
				}
			}
			return html.ToString();
		}

		public string GetRtfOfSliceCollection(HymnExportParams hep)
		{
			return HtmlParser.HtmlToRtf(this.GetHtmlOfSliceCollection(hep), hep.style, hep.imageScale, hep.pageWidth, 1);
		}

		private static Bitmap JoinSlices(MusicSliceCollection slices)
		{
			int width = 0, height = 0;
			foreach (MusicSlice slice in slices)
			{
				width = Math.Max(width, slice.bitmap.Width);
				height += slice.bitmap.Height;
			}
			Bitmap joined = new Bitmap(width, height);
			joined.SetResolution(slices[0].bitmap.HorizontalResolution, slices[0].bitmap.VerticalResolution);
			using (Graphics graphics = Graphics.FromImage(joined))
			{
				graphics.Clear(Color.White);
				int y = 0;
				foreach (MusicSlice slice in slices)
				{
					graphics.DrawImage(slice.bitmap, new Rectangle(0, y, slice.bitmap.Width, slice.bitmap.Height));
					y += slice.bitmap.Height;
				}
			}
			return joined;
		}

		private static void AppendImage(StringBuilder html, Bitmap bitmap, HymnExportParams hep)
		{
			Size size = Globals.GetSizeOfBitmapForScreen(bitmap);
			size = new Size((int)Math.Round(size.Width * hep.imageScale), (int)Math.Round(size.Height * hep.imageScale));
			string path = Globals.GetTempFileName("png");
			if (hep.htmlHighRes)
				bitmap.Save(path, ImageFormat.Png);
			else
				using (Bitmap shown = Globals.Resize(bitmap, size))
					shown.Save(path, ImageFormat.Png);
			html.AppendFormat("<P><IMG SRC=\"{0}\" WIDTH={1} HEIGHT={2}></P>", path, size.Width, size.Height);
		}

		public AuthorCollection GetAuthors()
		{
			return this.authors;
		}

		/// <summary>
		/// The authors of what is used of the stanzas of the mask: the text's (of the stanzas of
		/// the mask), with the music the tune's and the setting's, and the tune record's composers
		/// when includeTune.
		/// </summary>
		public AuthorCollection GetAuthors(StanzaCollection stanzaMask, UsedTextMusic utm, bool includeTune)
		{
			AuthorCollection authors = new AuthorCollection();
			foreach (Author author in this.authors)
				if (IsUsed(author, stanzaMask, utm))
					authors.Add(author);
			if (includeTune && utm != UsedTextMusic.Text)
				foreach (Author author in this.Tune.authors)
					if (!authors.Contains(author))
						authors.Add(author);
			return authors;
		}

		public void SetAuthors(AuthorCollection authors)
		{
			this.SetChanged("authors", authors);
		}

		public CopyrightCollection GetCopyrights()
		{
			return this.copyrights;
		}

		public CopyrightCollection GetCopyrights(StanzaCollection stanzaMask, UsedTextMusic utm, bool includeTune)
		{
			CopyrightCollection copyrights = new CopyrightCollection();
			foreach (Copyright copyright in this.copyrights)
				if (IsUsed(copyright, stanzaMask, utm))
					copyrights.Add(copyright);
			if (includeTune && utm != UsedTextMusic.Text)
				foreach (Copyright copyright in this.Tune.copyrights)
					if (!copyrights.Contains(copyright))
						copyrights.Add(copyright);
			return copyrights;
		}

		public void SetCopyrights(CopyrightCollection copyrights)
		{
			this.SetChanged("copyrights", copyrights);
		}

		/// <summary>
		/// Whether a credit goes with what is used: a credit of the music with the melody (the
		/// tune) or the setting, a credit of the text when it names none of its stanzas or one of
		/// the mask.
		/// </summary>
		private static bool IsUsed(CreditBase credit, StanzaCollection stanzaMask, UsedTextMusic utm)
		{
			CreditType music = (utm == UsedTextMusic.Setting1 ? CreditType.Music : (utm == UsedTextMusic.Melody ? CreditType.Tune : CreditType.Unknown));
			if ((credit.Type & music) != 0)
				return true;
			if ((credit.Type & CreditType.Text) == 0)
				return false;
			if (stanzaMask == null || credit.Stanzas.Count == 0)
				return true;
			foreach (Stanza stanza in credit.Stanzas)
				if (stanzaMask.Contains(stanza))
					return true;
			return false;
		}

		/// <summary>
		/// Sets a field; a collection changed in place and given back is marked changed, so it is
		/// saved.
		/// </summary>
		private void SetChanged(string field, object value)
		{
			if (value != null && Object.ReferenceEquals(this[field], value))
				this.MarkChanged(field);
			else
				this[field] = value;
		}

		/// <summary>
		/// The path of the hymn's MIDI file, or null when it has none.
		/// </summary>
		public string GetMidiPath()
		{
			string path = this.Midi;
			return string.IsNullOrEmpty(path) ? null : path;
		}

		/// <summary>
		/// The scripture references of the hymn and of its stanzas.
		/// </summary>
		public string[] GetScripture()
		{
			List<string> scripture = new List<string>(this.scripture);
			foreach (Stanza stanza in this.Stanzas)
				scripture.AddRange(stanza.scripture);
			return scripture.ToArray();
		}

		public override string ToString()
		{
			return this.name;
		}

		/// <summary>
		/// The stanzas go with the hymn: they are deleted with it.
		/// </summary>
		public override void Delete()
		{
			foreach (Stanza stanza in new List<Stanza>(this.Stanzas))
				stanza.Delete();
			base.Delete();
		}

		/// <summary>
		/// The stanzas are reverted with the hymn; those added since it was saved go.
		/// </summary>
		public override void Revert()
		{
			base.Revert();
			foreach (Stanza stanza in new List<Stanza>(this.Stanzas))
			{
				if (stanza.IsAdded)
					stanza.Delete();
				else
					stanza.Revert();
			}
		}

		/// <summary>
		/// Writes the hymn to a stream for Hymns.FromStream: its tune and copyright holders of the
		/// user's first, then the hymn, then its stanzas (for Stanzas.FromStream), in order.
		/// </summary>
		public override void ToStream(BinaryWriter bw)
		{
			Tune tune = this.Tune;
			if (tune.Module != null && tune.Module.IsUser)
				tune.ToStream(bw);

			foreach (Copyright copyright in this.copyrights)
				if (copyright.CopyrightHolder.Module != null && copyright.CopyrightHolder.Module.IsUser)
					copyright.CopyrightHolder.ToStream(bw);

			base.ToStream(bw);

			foreach (Stanza stanza in this.Stanzas)
				stanza.ToStream(bw);
		}

		protected internal override void OnAfterFieldChanged(Record2FieldChangedEventArgs e)
		{
			if (e.Field == "category")
				this.OnCategoryChanged(EventArgs.Empty);
			base.OnAfterFieldChanged(e);
		}

		/// <summary>
		/// Key, topics, scripture, credits, MIDI file and music slices from their stored form.
		/// </summary>
		protected internal override object PreLoadField(string field, object value)
		{
			value = base.PreLoadField(field, value);
			switch (field)
			{
				case "key":
					return PreLoadKey(value);
				case "topics":
					return PreLoadStrings(PreLoadString(PreLoadBinary(value)));
				case "scripture":
					return PreLoadStrings(value as string);
				case "authors":
					return PreLoadAuthors(this, PreLoadBinary(value), CreditType.Unknown);
				case "copyrights":
					return PreLoadCopyrights(this, PreLoadBinary(value), CreditType.Unknown);
				case "midi":
					return PreLoadMidiPath(this, value as byte[]);
				case "melodySlices":
				case "settingSlices":
					return PreLoadSlices(PreLoadBinary(value));
			}
			return value;
		}

		protected internal override object PreSaveField(string field, object value)
		{
			value = base.PreSaveField(field, value);
			switch (field)
			{
				case "key":
					return PreSaveKey((KeySignature)value);
				case "topics":
					return PreSaveString(PreSaveStrings(value as string[]));
				case "scripture":
					return PreSaveStrings(value as string[]);
				case "authors":
					return PreSaveAuthors(value as AuthorCollection);
				case "copyrights":
					return PreSaveCopyrights(value as CopyrightCollection);
				case "midi":
					return PreSaveMidiPath(value as string);
				case "melodySlices":
				case "settingSlices":
					return PreSaveSlices(value as MusicSliceCollection);
			}
			return value;
		}

		/// <summary>
		/// Music slices as stored: their count, then for each whether it is fixed, its stanza's
		/// id and its image as a PNG file (length, bytes).
		/// </summary>
		private static MusicSliceCollection PreLoadSlices(byte[] data)
		{
			MusicSliceCollection slices = new MusicSliceCollection();
			if (data.Length == 0)
				return slices;
			using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
			{
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					MusicSlice slice = new MusicSlice();
					slice.isFixed = reader.ReadBoolean();
					slice.stanzaID = new Guid(reader.ReadBytes(16));
					slice.bitmap = PreLoadImage(reader.ReadBytes(reader.ReadInt32()));
					slices.Add(slice);
				}
			}
			return slices;
		}

		private static byte[] PreSaveSlices(MusicSliceCollection slices)
		{
			if (slices == null || slices.Count == 0)
				return new byte[0];
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				writer.Write(slices.Count);
				foreach (MusicSlice slice in slices)
				{
					byte[] image = PreSaveImage(slice.bitmap) ?? new byte[0];
					writer.Write(slice.isFixed);
					writer.Write(slice.stanzaID.ToByteArray());
					writer.Write(image.Length);
					writer.Write(image);
				}
				writer.Flush();
				return stream.ToArray();
			}
		}

		#endregion

		/// <summary>
		/// The stanzas of a hymn, in their order: the stanzas of the hymnal's Stanzas that name the
		/// hymn, in the order they stand there (which keeps each hymn's stanzas in their order).
		/// </summary>
		public sealed class HymnStanzaCollection : System.Collections.Generic.IEnumerable<Stanza>
		{
			private readonly Hymn hymn;
			private EventHandler orderChanged;

			internal HymnStanzaCollection(Hymn hymn)
			{
				this.hymn = hymn;
			}

			/// <summary>
			/// The stanzas have been reordered.
			/// </summary>
			public event EventHandler OrderChanged
			{
				add
				{
					if (this.orderChanged == null && this.hymn.Module != null)
						this.hymn.Module.Stanzas.Reordered += new EventHandler(this.stanzas_Reordered);
					this.orderChanged += value;
				}
				remove
				{
					this.orderChanged -= value;
					if (this.orderChanged == null && this.hymn.Module != null)
						this.hymn.Module.Stanzas.Reordered -= new EventHandler(this.stanzas_Reordered);
				}
			}

			private void stanzas_Reordered(object sender, EventArgs e)
			{
				if (this.orderChanged != null)
					this.orderChanged(this, e);
			}

			private List<Stanza> GetList()
			{
				List<Stanza> list = new List<Stanza>();
				if (this.hymn.Module == null)
					return list;
				Guid id = this.hymn.id;
				foreach (Stanza stanza in this.hymn.Module.Stanzas)
					if (stanza.hymnID == id)
						list.Add(stanza);
				return list;
			}

			public int Count
			{
				get { return this.GetList().Count; }
			}

			public Stanza this[int index]
			{
				get { return this.GetList()[index]; }
			}

			/// <summary>
			/// Adds a new stanza to the hymn, after its others, and gives it.
			/// </summary>
			public Stanza Append()
			{
				List<Stanza> list = this.GetList();
				Stanza stanza = new Stanza();
				stanza.InitializeNew();
				stanza.hymnID = this.hymn.id;
				this.hymn.Module.Stanzas.Add(stanza);
				// Its order follows the hymn's last stanza, so it is read back after them.
				stanza.SetOrderInternal(list.Count == 0 ? 1 : list[list.Count - 1].order + 1);
				return stanza;
			}

			/// <summary>
			/// Deletes the stanza (from the table at the next save).
			/// </summary>
			public void Remove(Stanza stanza)
			{
				stanza.Delete();
			}

			/// <summary>
			/// All the stanzas as a stanza collection.
			/// </summary>
			public StanzaCollection GetCollection()
			{
				StanzaCollection collection = new StanzaCollection();
				foreach (Stanza stanza in this.GetList())
					collection.Add(stanza);
				return collection;
			}

			/// <summary>
			/// The stanzas chosen by default (all of them when none is).
			/// </summary>
			public StanzaCollection GetStandardCollection()
			{
				StanzaCollection collection = new StanzaCollection();
				foreach (Stanza stanza in this.GetList())
					if (stanza.isSelectedDefault)
						collection.Add(stanza);
				return collection.Count > 0 ? collection : this.GetCollection();
			}

			public override string ToString()
			{
				return this.GetCollection().ToString();
			}

			public System.Collections.Generic.IEnumerator<Stanza> GetEnumerator()
			{
				return this.GetList().GetEnumerator();
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator();
			}
		}
	}

	/// <summary>
	/// Options handed to hymn export; every field but utm is set by the caller after construction.
	/// </summary>
	public class HymnExportParams {
		public HymnExportParams(LANROTOR.UsageServices.UsedTextMusic utm) {
			this.utm = utm;
		}
		public LANROTOR.UsageServices.UsedTextMusic utm;
		public StanzaCollection stanzaMask;
		public Style style;
		public float imageScale = 1;
		public bool oneLinePerSystem;
		/// <summary>
		/// Shared default for maxInSystems; changing it affects only params built afterwards.
		/// </summary>
		public static int MaxStanzasInSystems = 5;
		public int maxInSystems = HymnExportParams.MaxStanzasInSystems;
		public int pageWidth = 8640;
		public bool htmlHighRes;
		public bool repeatRefrains;
		public IProgress progress;
	}

	public sealed class Hymns : ModuleRecordset<Hymn, Hymns, Hymnal> {
		public static bool ShowStanzaNumbers = true;
		public override bool HasStaticCategories { get { return false; } }
		/// <summary>
		/// An editor opening a non-user hymnal lists createdBy where other modes list order.
		/// </summary>
		public Hymns(Hymnal hymnal)
			: base(hymnal,
			(hymnal.OpenMode == ModuleOpenMode.Editor && !hymnal.IsUser) ?
				new string[] { "createdBy", "name", "category", "topics", "scripture", "roleID", "tuneID", "key", "number", "canReorderStanzas" } :
				new string[] { "order", "name", "category", "topics", "scripture", "roleID", "tuneID", "key", "number", "canReorderStanzas" },
			"Hymns") { }
		/// <summary>
		/// Stanzas are saved before the hymn record itself so both are written in the same save
		/// pass. A deleted hymn's stanzas, deleted with it, are no longer among its Stanzas: the
		/// hymnal's stanzas are saved.
		/// </summary>
		protected internal override bool Save(Hymn record, long timestamp) {
			foreach (Stanza stanza in record.Stanzas)
				stanza.Save();
			if (record.IsDeleted)
				((Recordset2<Stanza, Stanzas>)record.Module.Stanzas).Save();
			return base.Save(record, timestamp);
		}
	}
}
