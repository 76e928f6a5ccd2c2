using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using RENVATRA;
using RENVATRA.Dialogs.Html;
using RENVATRA.Recordsets;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// A record of a module's table: it has a name, a category, an order among its recordset's
	/// records, and the node that shows it in a tree. Holds the conversions its subclasses use for
	/// the values they keep encoded (lists, keys, images, credits, MIDI files, HTML with images).
	/// </summary>
	public abstract class ModuleRecord<RecordT, RecordsetT, ModuleT> : Record2<RecordT, RecordsetT>, IRecord
		where RecordT : ModuleRecord<RecordT, RecordsetT, ModuleT>, new()
		where RecordsetT : ModuleRecordset<RecordT, RecordsetT, ModuleT>
		where ModuleT : Module
	{
		#region Fields

		private RENVATRA.INode treeNode;

		#endregion

		#region Events

		public event EventHandler NameChanged;
		public event EventHandler CategoryChanged;

		protected virtual void OnNameChanged(EventArgs e)
		{
			if (this.NameChanged != null)
				this.NameChanged(this, e);
		}

		protected void OnCategoryChanged(EventArgs e)
		{
			if (this.CategoryChanged != null)
				this.CategoryChanged(this, e);
		}

		protected internal override void OnAfterFieldChanged(Record2FieldChangedEventArgs e)
		{
			if (e.Field == "name")
				this.OnNameChanged(EventArgs.Empty);
			base.OnAfterFieldChanged(e);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The module of the record's recordset; null for a record in no recordset.
		/// </summary>
		public ModuleT Module
		{
			get { return this.Recordset == null ? null : this.Recordset.Module; }
		}

		/// <summary>
		/// The record's name, "" for none (and for a record without a name field), cut to the
		/// field's size.
		/// </summary>
		public virtual string name
		{
			get
			{
				int index = this.IndexOf("name");
				if (index < 0)
					return "";
				string value = this[index] as string;
				return value == null ? "" : value;
			}
			set
			{
				int index = this.IndexOf("name");
				if (index < 0)
					return;
				if (value == null)
					value = "";
				int size = this.schema[index].size;
				if (size > 0 && value.Length > size)
					value = value.Substring(0, size);
				this[index] = value;
			}
		}

		/// <summary>
		/// The record's place among its recordset's records (0 for a record without an order
		/// field). Setting it moves the record there, the records between moving up or down.
		/// </summary>
		public int order
		{
			get
			{
				int index = this.IndexOf("order");
				if (index < 0)
					return 0;
				object value = this[index];
				return value is int ? (int)value : 0;
			}
			set
			{
				int oldOrder = this.order;
				if (oldOrder == value)
					return;
				if (this.Recordset != null)
					this.Recordset.Reorder((RecordT)this, oldOrder, value);
				else
					this.SetOrderInternal(value);
			}
		}

		/// <summary>
		/// Sets the order field alone, as the recordset renumbers its records.
		/// </summary>
		internal void SetOrderInternal(int order)
		{
			int index = this.IndexOf("order");
			if (index >= 0)
				this[index] = order;
		}

		public RENVATRA.INode node
		{
			get { return this.treeNode; }
			set { this.treeNode = value; }
		}

		/// <summary>
		/// Whether the record can be kept as it is: it has a name.
		/// </summary>
		public virtual bool IsValid
		{
			get { return this.name.Length > 0; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gives a record made to be appended its first values: the name "New" and its kind.
		/// </summary>
		public virtual void InitializeNew()
		{
			this.name = "New " + typeof(RecordT).Name;
		}

		/// <summary>
		/// The record's category: its category field, "" for a record without one.
		/// </summary>
		public virtual string GetCategory()
		{
			int index = this.IndexOf("category");
			return index < 0 ? "" : (this[index] as string ?? "");
		}

		public virtual void SetCategory(string category)
		{
			int index = this.IndexOf("category");
			if (index >= 0)
				this[index] = category ?? "";
		}

		IRecord IRecord.Clone()
		{
			return this.Clone();
		}

		/// <summary>
		/// A field not read yet is read before it is copied, so the copy (which has no table to
		/// read it from) gets its value.
		/// </summary>
		protected override Record2Field CloneField(string fieldName, Record2Field field)
		{
			if (!field.loaded && field.currentValue == null && field.originalValue == null && !this.IsDetached)
			{
				int index = this.IndexOf(fieldName);
				object value = this[index];
				field = this.fields[index];
			}
			return base.CloneField(fieldName, field);
		}

		#endregion

		#region Conversions of stored values

		private static readonly string[] lineBreaks = new string[] { "\r\n", "\n" };

		/// <summary>
		/// A list stored as its items a line each (scripture references, service times).
		/// </summary>
		protected static string[] PreLoadStrings(string value)
		{
			if (value == null)
				return new string[0];
			return value.Split(lineBreaks, StringSplitOptions.RemoveEmptyEntries);
		}

		protected static string PreSaveStrings(string[] values)
		{
			if (values == null)
				return "";
			return string.Join("\r\n", values);
		}

		/// <summary>
		/// A key stored in its written form ("F#", "Bbm").
		/// </summary>
		protected static KeySignature PreLoadKey(object value)
		{
			return Globals.StringToKeySignature(value as string);
		}

		protected static string PreSaveKey(KeySignature key)
		{
			return Globals.KeySignatureToString(key);
		}

		/// <summary>
		/// An image stored as a PNG file; null for none.
		/// </summary>
		protected static Bitmap PreLoadImage(object value)
		{
			byte[] bytes = value as byte[];
			if (bytes == null || bytes.Length == 0)
				return null;
			// The stream stays with the bitmap, which reads from it as long as it lives.
			return new Bitmap(new MemoryStream(bytes));
		}

		protected static byte[] PreSaveImage(Bitmap image)
		{
			if (image == null)
				return null;
			using (MemoryStream stream = new MemoryStream())
			{
				image.Save(stream, ImageFormat.Png);
				return stream.ToArray();
			}
		}

		/// <summary>
		/// A MIDI file stored whole: it is written to a temporary file, whose path is the value.
		/// </summary>
		protected static string PreLoadMidiPath(IRecord owner, byte[] data)
		{
			if (data == null || data.Length == 0)
				return "";
			string path = Globals.GetTempFileName("mid");
			File.WriteAllBytes(path, data);
			return path;
		}

		protected static byte[] PreSaveMidiPath(string path)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
				return new byte[0];
			return File.ReadAllBytes(path);
		}

		/// <summary>
		/// The authors of a record, stored as a tag each ("&lt;Author type= line= minYear=
		/// maxYear= altered stanzas=&gt;"); an author stored without a type has the type given.
		/// </summary>
		protected static AuthorCollection PreLoadAuthors(IRecord owner, byte[] data, CreditType type)
		{
			AuthorCollection authors = new AuthorCollection();
			foreach (string tag in Script.GetTags(data))
			{
				HtmlAttributeCollection attributes = HtmlParser.GetTagAttributes(tag);
				if (!attributes[0].Name.Equals("Author", StringComparison.OrdinalIgnoreCase))
					continue;
				Author author = new Author();
				author.owner = owner;
				author.Type = type;
				for (int i = 1; i < attributes.Count; i++)
				{
					string value = attributes[i].Value;
					switch (attributes[i].Name.ToLower())
					{
						case "type": author.Type = Utilities.SafeEnumParse(value, type); break;
						case "line": author.Line = Script.PreLoadSpecialCharacters(value); break;
						case "minyear": int.TryParse(value, out author.minYear); break;
						case "maxyear": int.TryParse(value, out author.maxYear); break;
						case "altered": author.Altered = true; break;
						case "stanzas": PreLoadStanzas(owner, value, author); break;
					}
				}
				authors.Add(author);
			}
			return authors;
		}

		protected static byte[] PreSaveAuthors(AuthorCollection authors)
		{
			Script script = new Script();
			if (authors != null)
			{
				foreach (Author author in authors)
				{
					script.BeginTag("Author");
					script.AddAttribute("type", author.Type.ToString());
					script.AddAttribute("line", Script.PreSaveSpecialCharacters(author.Line));
					script.AddAttribute("minYear", author.minYear.ToString());
					script.AddAttribute("maxYear", author.maxYear.ToString());
					script.AddStatementIf("altered", author.Altered);
					script.AddAttributeIf("stanzas", author.Stanzas.ToAttribute(), author.Stanzas.Count > 0);
					script.EndTag();
				}
			}
			return script.ToBytes();
		}

		/// <summary>
		/// The copyrights of a record, stored as a tag each ("&lt;Copyright id= type= holder=
		/// origin= administrator stanzas=&gt;"); a copyright stored without a type has the type
		/// given.
		/// </summary>
		protected static CopyrightCollection PreLoadCopyrights(IRecord owner, byte[] data, CreditType type)
		{
			CopyrightCollection copyrights = new CopyrightCollection();
			foreach (string tag in Script.GetTags(data))
			{
				HtmlAttributeCollection attributes = HtmlParser.GetTagAttributes(tag);
				if (!attributes[0].Name.Equals("Copyright", StringComparison.OrdinalIgnoreCase))
					continue;
				Copyright copyright = new Copyright();
				copyright.owner = owner;
				copyright.Type = type;
				for (int i = 1; i < attributes.Count; i++)
				{
					string value = attributes[i].Value;
					switch (attributes[i].Name.ToLower())
					{
						case "id": copyright.id = new Guid(value); break;
						case "type": copyright.Type = Utilities.SafeEnumParse(value, type); break;
						case "holder": copyright.copyrightHolderID = new Guid(value); break;
						case "origin": copyright.Origin = Script.PreLoadSpecialCharacters(value); break;
						case "administrator": copyright.Administrator = true; break;
						case "stanzas": PreLoadStanzas(owner, value, copyright); break;
					}
				}
				copyrights.Add(copyright);
			}
			return copyrights;
		}

		protected static byte[] PreSaveCopyrights(CopyrightCollection copyrights)
		{
			Script script = new Script();
			if (copyrights != null)
			{
				foreach (Copyright copyright in copyrights)
				{
					script.BeginTag("Copyright");
					script.AddAttribute("id", copyright.id.ToString());
					script.AddAttribute("type", copyright.Type.ToString());
					script.AddAttribute("holder", copyright.copyrightHolderID.ToString());
					script.AddAttributeIf("origin", Script.PreSaveSpecialCharacters(copyright.Origin ?? ""), copyright.Origin != null);
					script.AddStatementIf("administrator", copyright.Administrator);
					script.AddAttributeIf("stanzas", copyright.Stanzas.ToAttribute(), copyright.Stanzas.Count > 0);
					script.EndTag();
				}
			}
			return script.ToBytes();
		}

		/// <summary>
		/// The stanzas a credit names, found among its hymn's; a credit of another record names
		/// none.
		/// </summary>
		private static void PreLoadStanzas(IRecord owner, string value, CreditBase credit)
		{
			Hymn hymn = owner as Hymn;
			if (hymn == null)
				return;
			foreach (Stanza stanza in StanzaCollection.ParseAttribute(value, hymn))
				credit.Stanzas.Add(stanza);
		}

		private static readonly Regex images = new Regex("<IMG\\b[^>]*>", RegexOptions.IgnoreCase);
		private static readonly Regex source = new Regex("\\bSRC\\s*=\\s*\"([^\"]*)\"", RegexOptions.IgnoreCase);
		private static readonly Regex width = new Regex("\\bWIDTH\\s*=\\s*\"?\\d+\"?", RegexOptions.IgnoreCase);
		private static readonly Regex height = new Regex("\\bHEIGHT\\s*=\\s*\"?\\d+\"?", RegexOptions.IgnoreCase);
		private const string ImageSource = "image:";

		/// <summary>
		/// HTML stored as UTF-8 and, after a 0 byte, the images it shows (a count, then the
		/// length and the bytes of each). The images are written to temporary files
		/// (imageBaseName_n.png, with a preview imageBaseName_n_preview.png at the screen's size
		/// times scale), which the HTML shows.
		/// </summary>
		protected static string GetHtmlWithImages(byte[] data, string imageBaseName, float scale)
		{
			if (data == null || data.Length == 0)
				return "";
			int end = Array.IndexOf(data, (byte)0);
			if (end < 0)
				return Encoding.UTF8.GetString(data);
			string html = Encoding.UTF8.GetString(data, 0, end);
			List<string> previews = new List<string>();
			List<Size> sizes = new List<Size>();
			using (BinaryReader reader = new BinaryReader(new MemoryStream(data, end + 1, data.Length - end - 1)))
			{
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					string path = Globals.TempPath + imageBaseName + "_" + i + ".png";
					File.WriteAllBytes(path, reader.ReadBytes(reader.ReadInt32()));
					using (Bitmap bitmap = new Bitmap(path))
					{
						Size size = Globals.GetSizeOfBitmapForScreen(bitmap);
						size = new Size((int)Math.Round(size.Width * scale), (int)Math.Round(size.Height * scale));
						using (Bitmap preview = Globals.Resize(bitmap, size))
							preview.Save(path.Replace(".png", "_preview.png"), ImageFormat.Png);
						previews.Add(path.Replace(".png", "_preview.png"));
						sizes.Add(size);
					}
				}
			}
			return images.Replace(html, delegate(Match match)
			{
				Match src = source.Match(match.Value);
				int index;
				if (!src.Success || !src.Groups[1].Value.StartsWith(ImageSource) || !int.TryParse(src.Groups[1].Value.Substring(ImageSource.Length), out index) || index >= previews.Count)
					return match.Value;
				string tag = match.Value.Replace(src.Value, "src=\"" + previews[index] + "\"");
				tag = width.Replace(tag, "width=" + sizes[index].Width);
				return height.Replace(tag, "height=" + sizes[index].Height);
			});
		}

		/// <summary>
		/// Stores HTML with the images it shows, as GetHtmlWithImages reads it: each image is the
		/// full-size file beside the preview the HTML shows.
		/// </summary>
		protected static byte[] SetHtmlWithImages(string html)
		{
			if (string.IsNullOrEmpty(html))
				return new byte[0];
			List<byte[]> files = new List<byte[]>();
			html = images.Replace(html, delegate(Match match)
			{
				Match src = source.Match(match.Value);
				if (!src.Success)
					return match.Value;
				string path = src.Groups[1].Value;
				if (path.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
					path = new Uri(path).LocalPath;
				string full = path.Replace("_preview", "");
				if (!File.Exists(full))
					full = path;
				if (!File.Exists(full))
					return match.Value;
				files.Add(File.ReadAllBytes(full));
				return match.Value.Replace(src.Value, "src=\"" + ImageSource + (files.Count - 1) + "\"");
			});
			using (MemoryStream stream = new MemoryStream())
			{
				byte[] text = Encoding.UTF8.GetBytes(html);
				stream.Write(text, 0, text.Length);
				if (files.Count > 0)
				{
					BinaryWriter writer = new BinaryWriter(stream);
					writer.Write((byte)0);
					writer.Write(files.Count);
					foreach (byte[] file in files)
					{
						writer.Write(file.Length);
						writer.Write(file);
					}
					writer.Flush();
				}
				return stream.ToArray();
			}
		}

		#endregion
	}
}
