/*
 * ProperRecord stores a collection of named propers and lessons for one holiday and year in a
 * single byte field. PreLoadField and PreSaveField convert that field through a tag-based script
 * format (PreLoadPropers2/PreSavePropers2). The Propers recordset finds records by holiday and
 * year. Its indexer hands out and takes in copies of the collections. When the values2 field
 * appears by rename, it rewrites every row's older binary "values" blob into the tag format.
 * ProperCollection is a list that accepts only Proper (and Lesson) items and supplies a default
 * set of eight.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Windows.Forms;
using RENVATRA;
using RENVATRA.Dialogs;
using RENVATRA.Recordsets;
using static LANROTOR.Globals;
using System.Web.Services;
using System.IO;
using RENVATRA.Dialogs.Html;
using System.ComponentModel;

namespace LANROTOR.Recordsets
{
	#region ProperRecord
	
	public sealed class ProperRecord : ModuleRecord<ProperRecord, Propers, Lectionary>
	{
		#region Constructor
		
		public ProperRecord() { }
		
		#endregion
		
		#region Schema
		
		/// <summary>
		/// The record has five fields. values2 holds the bytes produced by PreSavePropers2 and is
		/// turned back into a ProperCollection on load.
		/// </summary>
		private static Record2FieldSchema[] _schema = new Record2FieldSchema[]
		{
			new Record2FieldSchema("id", typeof(Guid)),
			new Record2FieldSchema("modified2", typeof(byte[]), 8),
			new Record2FieldSchema("holidayID", typeof(Guid)),
			new Record2FieldSchema("year", typeof(int)),
			new Record2FieldSchema("values2", typeof(byte[]))
		};
		
		protected override Record2FieldSchema[] schema
		{
			get { return _schema; }
		}
		
		#endregion
		
		#region Properties
		
		/// <summary>
		/// Always reads as "n/a" and ignores writes. Records are told apart by holidayID and year
		/// instead, which is what Find matches on.
		/// </summary>
		public override string name
		{
			get { return "n/a"; }
			set { }
		}
		
		[Browsable(false)]
		public Guid holidayID
		{
			get
			{
				// Anything stored that is not a Guid reads as Guid.Empty.
				object value = base["holidayID"];
				return value is Guid ? (Guid)value : Guid.Empty;
			}
			set
			{
				base["holidayID"] = value;
			}
		}
		
		[Browsable(false)]
		public int year
		{
			get
			{
				object value = base["year"];
				return value is int ? (int)value : 0;
			}
			set
			{
				base["year"] = value;
			}
		}
		
		[Browsable(false)]
		public ProperCollection values
		{
			get
			{
				object value = base["values2"];
				// Falls back to ProperCollection.Default, which builds a fresh instance on each
				// call. Edits to that fallback are not stored unless it is assigned back through
				// the setter.
				return value is ProperCollection ? (ProperCollection)value : ProperCollection.Default;
			}
			set
			{
				base["values2"] = value;
			}
		}
		
		/// <summary>
		/// Searches the lectionaries in order and returns the first holiday whose id matches
		/// holidayID, or null. The setter copies only the id, so a null value throws.
		/// </summary>
		public Holiday Holiday
		{
			get
			{
				if (Package.Lectionaries == null) return null;
				
				IRecord record;
				foreach (Lectionary lectionary in Package.Lectionaries)
				{
					record = lectionary.Holidays.Find(holidayID);
					if (record != null) return (Holiday)record;
				}
				return null;
			}
			set
			{
				holidayID = value.id;
			}
		}
		
		#endregion
		
		#region Methods
		
		/// <summary>
		/// Runs the base conversion first, then parses the values2 bytes into a ProperCollection.
		/// Every other field passes through unchanged.
		/// </summary>
		protected internal override object PreLoadField(string field, object value)
		{
			value = base.PreLoadField(field, value);
			switch (field)
			{
				case "values2":
					return PreLoadPropers2(value as byte[]);
				default:
					return value;
			}
		}
		
		/// <summary>
		/// Mirror of PreLoadField: the collection in values2 is serialized to bytes after the base
		/// conversion.
		/// </summary>
		protected internal override object PreSaveField(string field, object value)
		{
			value = base.PreSaveField(field, value);
			switch (field)
			{
				case "values2":
					return PreSavePropers2(value as ProperCollection);
				default:
					return value;
			}
		}
		
		/// <summary>
		/// Reads Propers stored in the older binary format.
		/// </summary>
		/// <param name="bytes">The bytes to parse.</param>
		/// <returns>The parsed Propers object.</returns>
		protected internal static ProperCollection PreLoadPropers(byte[] bytes)
		{
			MemoryStream ms = null;
			BinaryReader br = null;
			try
			{
				// Null or empty input yields the eight-item default set rather than an empty
				// collection.
				if (bytes == null || bytes.Length == 0) return ProperCollection.Default;
				ms = new MemoryStream(bytes);
				br = new BinaryReader(ms);
				string type;
				// Each item is read as the length-prefixed strings BinaryReader.ReadString
				// expects. For example, a count of 2 reads two type strings, each followed by its
				// item's strings. Truncated input throws EndOfStreamException.
				int count = br.ReadInt32();
				ProperCollection values = new ProperCollection();
				int i;
				Proper proper;
				Lesson lesson;
				for (i = 0; i < count; i++)
				{
					type = br.ReadString();
					switch (type)
					{
						case "proper":
							proper = new Proper(br.ReadString());
							proper.html = br.ReadString();
							values.Add(proper);
							break;
						case "lesson":
							lesson = new Lesson(br.ReadString());
							lesson.reference = br.ReadString();
							lesson.html = br.ReadString();
							values.Add(lesson);
							break;
						default:
							throw new Exception("Unable to determine what type of Proper '" + type + "' is.");
					}
				}
				return values;
			}
			finally
			{
				if (br != null) br.Close();
				if (ms != null) ms.Close();
			}
		}
		
		/// <summary>
		/// Writes Propers in the older binary format.
		/// </summary>
		/// <param name="value">The propers to translate.</param>
		/// <returns>An array of bytes that represents the Propers.</returns>
		protected internal static byte[] PreSavePropers(ProperCollection value)
		{
			MemoryStream ms = null;
			BinaryWriter bw = null;
			if (value == null) return new byte[0];
			try
			{
				ms = new MemoryStream();
				bw = new BinaryWriter(ms);
				bw.Write(value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					// Lesson is tested first because a Lesson is also a Proper. Its strings go in
					// the order name, reference, html, which PreLoadPropers reads back in the same
					// order.
					if (value[i] is Lesson)
					{
						Lesson lesson = (Lesson)value[i];
						bw.Write("lesson");
						bw.Write(lesson.name);
						bw.Write(lesson.reference);
						bw.Write(lesson.html);
					}
					else if (value[i] != null)
					{
						Proper proper = value[i];
						bw.Write("proper");
						bw.Write(proper.name);
						bw.Write(proper.html);
					}
				}
				// Flushes so buffered bytes reach the stream before ToArray copies it.
				bw.Flush();
				return ms.ToArray();
			}
			finally
			{
				if (bw != null) bw.Close();
				if (ms != null) ms.Close();
			}
		}
		
		/// <summary>
		/// Gets an array of bytes as a Propers object.
		/// </summary>
		/// <param name="bytes">The bytes to parse.</param>
		/// <returns>The parsed Propers object.</returns>
		protected internal static ProperCollection PreLoadPropers2(byte[] bytes)
		{
			ProperCollection values = new ProperCollection();
			// Each tag becomes one item. A null or tagless input gives the default set.
			string[] tags = Script.GetTags(bytes);
			if (tags.Length == 0) return ProperCollection.Default;
			
			string tag;
			Proper proper;
			HtmlAttributeCollection attributes;
			string typeName;
			
			for (int i = 0; i < tags.Length; i++)
			{
				tag = tags[i];
				attributes = HtmlParser.GetTagAttributes(tag);
				// The first entry returned for the tag is used as the element name. This matches
				// the type name PreSavePropers2 passes to BeginTag, compared case-insensitively.
				typeName = attributes[0].Name.ToLower();
				
				if (typeName.Equals("lesson"))
					proper = new Lesson();
				else if (typeName.Equals("proper"))
					proper = new Proper();
				else
					continue;
				
				// The remaining attribute names are matched case-insensitively. A plain Proper
				// also accepts reference, since that field is on the base class.
				for (int a = 1; a < attributes.Count; a++)
				{
					switch (attributes[a].Name.ToLower())
					{
						case "name":
							proper.name = attributes[a].Value;
							break;
						case "html":
							// Reverses the PreSaveSpecialCharacters escaping applied on save.
							proper.html = Script.PreLoadSpecialCharacters(attributes[a].Value);
							break;
						case "reference":
							proper.reference = attributes[a].Value;
							break;
						default:
							DebugLog.WriteLine("Propers.PreLoadPropers2: unrecognized attribute: '" + attributes[a].Name + "'");
							break;
					}
				}
				
				values.Add(proper);
			}
			
			return values;
		}
		
		/// <summary>
		/// Parses a Propers object into array of bytes.
		/// </summary>
		/// <param name="value">The propers to translate.</param>
		/// <returns>An array of bytes that represents the Propers.</returns>
		protected internal static byte[] PreSavePropers2(ProperCollection value)
		{
			// Writes one tag per item, named by its runtime type ("Proper" or "Lesson"), with all
			// three attributes even for a plain Proper. If an empty collection produces no tags,
			// loading it returns the default set rather than an empty one.
			Script script = new Script();
			Proper proper;
			for (int i = 0; i < value.Count; i++)
			{
				proper = value[i];
				script.BeginTag(proper.GetType().Name);
				script.AddAttribute("name", proper.name);
				script.AddAttribute("html", Script.PreSaveSpecialCharacters(proper.html));
				script.AddAttribute("reference", proper.reference);
				script.EndTag();
			}
			return script.ToBytes();
		}
		
		#endregion
	}
	
	#endregion
	
	#region Propers
	
	/// <summary>
	/// Represents a collection of Propers in a database.
	/// </summary>
	public sealed class Propers : ModuleRecordset<ProperRecord, Propers, Lectionary>
	{
		/// <summary>
		/// Binds the recordset to the "Propers" table with the holidayID, year and values2 fields.
		/// </summary>
		internal Propers(Lectionary lectionary) : base(lectionary, lectionary.OpenMode == ModuleOpenMode.Normal ? new string[] { "holidayID", "year", "values2" } : new string[] { "holidayID", "year", "values2" }, "Propers", "") {}
		
		protected override void OnDataSchemaChanged(DataSchemaChangedEventArgs e)
		{
			// The conversion runs in a modal progress dialog and finishes before the base handler
			// sees the change.
			if (e.type == DataSchemaChangeType.FieldRenamed && e.columnName.Equals("values2"))
			{
				using (ProgressDialog progress = new ProgressDialog(true))
				{
					progress.Text = "Lutheran Service Builder";
					progress.Label = "Updating " + Name + "...";
					progress.DoWork += new ProgressedMethod(progress_DoConvertValues);
					progress.ShowDialog("modified");
				}
			}
			base.OnDataSchemaChanged(e);
		}
		
		private void progress_DoConvertValues(object sender, ProgressedMethodArgs e)
		{
			// The maximum is the table's row count. Value advances only for rows that convert, so
			// skipped rows leave the bar short of full.
			e.Maximum = Data.GetTableCount(Connection, Name);
			e.Value = 0;
			
			OleDbCommand read = null;
			OleDbDataReader reader = null;
			OleDbCommand write = null;
			try
			{
				read = Connection.CreateCommand();
				// Reads the older "values" column. Each row's converted result is written into
				// values2 for the same id.
				read.CommandText = "SELECT [id], [values] FROM [" + Name + "]";
				reader = read.ExecuteReader();
				
				write = Connection.CreateCommand();
				
				while (reader.Read())
				{
					Guid id = reader.GetGuid(0);
					try
					{
						// Passing a null buffer returns only the field length. The second call
						// copies the bytes; for example, a 120-byte blob allocates 120 bytes and
						// copies all of them.
						long length = reader.GetBytes(1, 0, null, 0, 0);
						
						byte[] bytes = new byte[length];
						reader.GetBytes(1, 0, bytes, 0, (int)length);
						
						// The old binary layout is an Int32 count followed by a type string ("proper"
						// or "lesson") and then its strings; an unknown type throws and the catch
						// below skips only that row.
						ProperCollection values = ProperRecord.PreLoadPropers(bytes);
						bytes = ProperRecord.PreSavePropers2(values);
						
						// One command is reused for every row. Its parameters are cleared each
						// time, and the positional ? placeholders take values2 then id in the
						// order they are added.
						write.CommandText = "UPDATE [" + Name + "] SET [values2]=? WHERE (([id]=?))";
						write.Parameters.Clear();
						write.Parameters.AddWithValue("@values2", bytes);
						write.Parameters.AddWithValue("@id", id);
						write.ExecuteNonQuery();
						
						e.Value++;
					}
					catch (Exception ex)
					{
						// A failure on one row is logged and the loop moves on to the next.
						DebugLog.WriteLine("Propers.progress_DoConvertValues: row '" + id + "' not converted: " + ex.Message);
					}
				}
			}
			catch (Exception ex)
			{
				// A failure outside a row, such as the SELECT itself, ends the whole conversion.
				// The finally block closes the reader before disposing both commands.
				DebugLog.WriteLine("Propers.progress_DoConvertValues: conversion stopped: " + ex.Message);
			}
			finally
			{
				if (reader != null)
				{
					if (!reader.IsClosed) reader.Close();
					reader.Dispose();
				}
				if (read != null) read.Dispose();
				if (write != null) write.Dispose();
			}
		}
		
		/// <summary>
		/// The getter returns a clone, of the default set when no record exists, so callers cannot
		/// change stored data without assigning back. The setter creates and adds a record for a
		/// new holiday/year pair before assigning.
		/// </summary>
		public ProperCollection this[Guid holidayID, int year]
		{
			get
			{
				ProperRecord record = Find(holidayID, year);
				if (record == null) return ProperCollection.Default.Clone();
				return record.values.Clone();
			}
			set
			{
				ProperRecord record = Find(holidayID, year);
				if (record == null)
				{
					record = new ProperRecord();
					record.holidayID = holidayID;
					record.year = year;
					base.Add(record);
				}
				record.values = value;
			}
		}
		
		/// <summary>
		/// A linear scan that returns the first match. Any later duplicate with the same pair is
		/// never reached.
		/// </summary>
		public ProperRecord Find(Guid holidayID, int year)
		{
			foreach (ProperRecord record in this)
				if (record.holidayID.Equals(holidayID) && record.year == year) return record;
			return null;
		}
	}
	#endregion
	
	#region Proper
	
	/// <summary>
	/// A named block of HTML with an optional reference. Lesson adds no fields and differs only by
	/// type.
	/// </summary>
	public class Proper
	{
		public string name = "";
		public string html = "";
		public string reference = "";
		
		public Proper(string name) { this.name = name; }
		
		public Proper() { }
		
		public override string ToString() { return name; }
		
		/// <summary>
		/// Compares the three strings but not the runtime type, so a Proper and a Lesson with equal
		/// strings are equal.
		/// </summary>
		public override bool Equals(object value)
		{
			if (!(value is Proper)) return false;
			Proper proper = (Proper)value;
			return (name == proper.name && html == proper.html && reference == proper.reference);
		}
		
		public override int GetHashCode() { return base.GetHashCode(); }
		
		/// <summary>
		/// A shallow copy, which is enough here because all fields are immutable strings. The
		/// runtime type is kept, so a cloned Lesson stays a Lesson.
		/// </summary>
		public Proper Clone() { return (Proper)MemberwiseClone(); }
	}
	
	#endregion
	
	#region Lesson
	
	public sealed class Lesson : Proper
	{
		public Lesson(string name) : base(name) {}
		
		public Lesson() {}
	}
	#endregion
	
	#region ProperCollection
	
	public sealed class ProperCollection : CollectionBase
	{
		/// <summary>
		/// A new instance on each call: four Proper entries followed by four Lesson entries.
		/// </summary>
		public static ProperCollection Default
		{
			get
			{
				ProperCollection value = new ProperCollection();
				value.Add(new Proper("Introit"));
				value.Add(new Proper("Collect"));
				value.Add(new Proper("Gradual"));
				value.Add(new Proper("Verse"));
				value.Add(new Lesson("Psalm"));
				value.Add(new Lesson("Old Testament"));
				value.Add(new Lesson("Epistle"));
				value.Add(new Lesson("Gospel"));
				return value;
			}
		}
		
		public Proper this[int index]
		{
			get { return (Proper)List[index]; }
			set { List[index] = value; }
		}
		
		/// <summary>
		/// Returns the first item with that name, or null. Setting an unknown name passes -1 to the
		/// list, which throws ArgumentOutOfRangeException.
		/// </summary>
		public Proper this[string name]
		{
			get
			{
				int i = IndexOf(name);
				if (i != -1) return this[i];
				return null;
			}
			set { this[IndexOf(name)] = value; }
		}
		
		public int Add(Proper value) { return List.Add(value); }
		
		public int IndexOf(Proper value) { return List.IndexOf(value); }

		public int IndexOf(string name)
		{
			for (int i = 0; i < Count; i++) if (this[i].name == name) return i;
			return -1;
		}
		
		public void Insert(int index, Proper value) { List.Insert(index, value); }
		
		public void Remove(Proper value) { List.Remove(value); }
		
		public bool Contains(Proper value) { return List.Contains(value); }
		
		/// <summary>
		/// These hooks reject anything that is not a Proper. Null fails the type test as well, so a
		/// null item can never be stored.
		/// </summary>
		protected override void OnInsert(int index, object value)
		{
			if (!(value is Proper)) throw new ArgumentException("value must be of type Proper.", "value");
		}
		
		protected override void OnRemove(int index, object value)
		{
			if (!(value is Proper)) throw new ArgumentException("value must be of type Proper.", "value");
		}
		
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			if (!(newValue is Proper)) throw new ArgumentException("newValue must be of type Proper.", "newValue");
		}

		protected override void OnValidate(object value)
		{
			if (!(value is Proper)) throw new ArgumentException("value must be of type Proper.");
		}
		
		public override bool Equals(object obj)
		{
			ProperCollection collection = (obj as ProperCollection);
			if (collection == null) return false;
			return Utilities.CompareCollections(this, collection);
		}
		
		/// <summary>
		/// Makes two passes: the first counts the lessons to size the array, the second fills it in
		/// list order. On the default set this gives four empty strings.
		/// </summary>
		public string[] GetReferences()
		{
			int c = 0;
			for (int i = 0; i < Count; i++) if (this[i] is Lesson) c++;
			string[] value = new string[c];
			int j = 0;
			for (int i = 0; i < Count; i++)
			{
				if (this[i] is Lesson)
				{
					value[j] = ((Lesson)this[i]).reference;
					j++;
				}
			}
			return value;
		}
		
		/// <summary>
		/// Clones every item, so edits to the copy or its items never reach the source.
		/// </summary>
		public ProperCollection Clone()
		{
			ProperCollection value = new ProperCollection();
			for (int i = 0; i < Count; i++) value.Add(this[i].Clone());
			return value;
		}
	}
	#endregion
}
