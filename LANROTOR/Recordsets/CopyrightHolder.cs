using System;
using System.IO;

using RENVATRA;
using RENVATRA.Recordsets;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// Represents a copyright holder, like the publisher or author.
	/// </summary>
	public sealed class CopyrightHolder : ModuleRecord<CopyrightHolder, CopyrightHolders, Hymnal>
	{
		#region Table Schema

		/// <summary>
		/// The order of these entries is the column order of the table.
		/// </summary>
		private static Record2FieldSchema[] _schema =
			{
				new Record2FieldSchema("id", typeof(Guid)),
				new Record2FieldSchema("created2", typeof(byte[]), 8), // Int64
				new Record2FieldSchema("createdBy", typeof(string), 50),
				new Record2FieldSchema("modified2", typeof(byte[]), 8), // Int64
				new Record2FieldSchema("modifiedBy", typeof(string), 50),

				new Record2FieldSchema("order", typeof(int)),
				new Record2FieldSchema("name", typeof(string), 150),

				// serialized data
				new Record2FieldSchema("contacts", typeof(byte[]))
			}; //contacts are stored in a byte array

		protected override Record2FieldSchema[] schema
		{
			get { return _schema; }
		}

		#endregion

		// necessary to hold the values for "no copyright holder", since xml deserialize dialogs barf on guids that don't exist
		public static CopyrightHolder Empty;

		// necessary to hold the values for "public domain", since xml deserialize dialogs barf on guids that don't exist
		public static CopyrightHolder PublicDomain;

		#region Record2 Members

		public override void InitializeNew()
		{
			name = "New Copyright Holder";
		}

		// Shown by its name (CopyrightHoldersConverter reads a holder back by the name shown).
		public override string ToString()
		{
			return name;
		}

		#endregion

		#region Field Logic

		// general use methods

		public Contact[] contacts
		{
			get
			{
				// Returns copies of the contacts, so editing an element does not change the stored
				// record; to save a change, assign the whole array back.
				Contact[] temp = this["contacts"] as Contact[];
				// handle null case
				if (temp == null) return null;
				Contact[] contacts = new Contact[temp.Length];
				for (int i = 0; i < temp.Length; i++)
					contacts[i] = temp[i].Clone();
				return contacts;
			}
			set
			{
				this["contacts"] = value;
			}
		}

		/// <summary>
		/// Ensures input is a non-empty phone number. Is not thorough.
		/// </summary>
		/// <param name="temp"></param>
		/// <returns></returns>
		public static Exception AssertPhoneIsValid(string temp)
		{
			// A null argument throws. Only an empty or blank value is rejected; the digits are
			// gathered just for the debug log.
			temp = temp.Trim();
			if (temp.Length == 0) return new Exception(
                                                  "The phone number cannot be empty");

			// can contain anything, but remove spaces and such
			System.Text.StringBuilder numbers = new System.Text.StringBuilder(temp.Length);
			for (int i = 0; i < temp.Length; i++)
				if (Char.IsNumber(temp, i))
					numbers.Append(temp[i]);

			// test output
			DebugLog.WriteLine(numbers.ToString());

			return null;
		}

		/// <summary>
		/// Ensures input is a valid email address, containing '.' Is not thorough.
		/// </summary>
		/// <param name="temp"></param>
		/// <returns></returns>
		public static Exception AssertEmailIsValid(string temp)
		{
			temp = temp.Trim();
			int i = temp.IndexOf('@');
			if (i == -1) return new Exception("The email address is invalid.\nAn '@' is excepted.");
			temp = temp.Substring(i);
			i = temp.IndexOf('.');
			if (i == -1) return new Exception("The email address is invalid.\nAn extension (eg '.org') is expected.");
			return null;
		}

		/// <summary>
		/// Loads the contacts
		/// </summary>
		protected internal override object PreLoadField(string field, object value)
		{
			value = base.PreLoadField(field, value);
			switch (field)
			{
				case "contacts":
					// The stored blob is turned into Contact objects as the field is loaded, so
					// the indexer holds a Contact[] and not bytes.
					return PreLoadContacts(value);
			}
			return value;
		}

		/// <summary>
		/// Saves the contacts
		/// </summary>
		protected internal override object PreSaveField(string field, object value)
		{
			value = base.PreSaveField(field, value);
			switch (field)
			{
				case "contacts":
					return PreSaveContacts(value as Contact[]);
			}
			return value;
		}

		/// <summary>
		/// Parses a binary blob to a list of Contacts.
		/// </summary>
		/// <param name="data">Contents are a contact count followed by the contact strings.</param>
		/// <returns></returns>
		protected static Contact[] PreLoadContacts(object data)
		{
			byte[] xml = data as byte[];
			MemoryStream stream = null;
			BinaryReader reader = null;

			try
			{
				if (xml == null)
				{
					// A record with no stored blob loads as a single default contact, so the array
					// is never empty because of a missing value.
					return new Contact[] { Contact.Default };
				}

				stream = new MemoryStream(xml);
				reader = new BinaryReader(stream);
				// Layout: an Int32 count, then five length-prefixed strings per contact in this
				// order: office, address, phone, fax, email. PreSaveContacts must write the same
				// order.
				int count = reader.ReadInt32();
				Contact[] contacts = new Contact[count];
				for (int i = 0; i < count; i++)
				{
					contacts[i] = new Contact();
					contacts[i].office = reader.ReadString();
					contacts[i].address = reader.ReadString();
					contacts[i].phone = reader.ReadString();
					contacts[i].fax = reader.ReadString();
					contacts[i].email = reader.ReadString();
					if (contacts[i].office == null) contacts[i].office = "";
					if (contacts[i].address == null) contacts[i].address = "";
					if (contacts[i].phone == null) contacts[i].phone = "";
					if (contacts[i].fax == null) contacts[i].fax = "";
					if (contacts[i].email == null) contacts[i].email = "";
				}
				return contacts;
			}
			catch (Exception ex)
			{
				// A corrupt blob shows a warning instead of throwing, and the record falls back to
				// the default contact.
				System.Windows.Forms.MessageBox.Show(ex.Message, "Error in database", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
			}
			finally
			{
				if (reader != null)
					reader.Close();
				if (stream != null)
					stream.Close();
			}
			return new Contact[] { Contact.Default };
		}

		/// <summary>
		/// Writes a list of contacts into a binary blob.
		/// </summary>
		/// <param name="contacts"></param>
		/// <returns></returns>
		protected static byte[] PreSaveContacts(Contact[] contacts)
		{
			MemoryStream stream = null;
			BinaryWriter writer = null;

			try
			{
				stream = new MemoryStream();
				writer = new BinaryWriter(stream);
				// A null array throws here; an empty array saves as a count of 0.
				int count = contacts.Length;
				writer.Write(count);
				for (int i = 0; i < count; i++)
				{
					// Null fields are written as empty strings, because BinaryWriter cannot write
					// a null string.
					writer.Write(contacts[i].office == null ? "" : contacts[i].office);
					writer.Write(contacts[i].address == null ? "" : contacts[i].address);
					writer.Write(contacts[i].phone == null ? "" : contacts[i].phone);
					writer.Write(contacts[i].fax == null ? "" : contacts[i].fax);
					writer.Write(contacts[i].email == null ? "" : contacts[i].email);
				}
				writer.Flush();
				return stream.ToArray();
			}
			finally
			{
				if (writer != null)
					writer.Close();
				if (stream != null)
					stream.Close();
			}
		}

		#endregion
	}

	/// <summary>
	///
	/// This represents a collection of copyright holders, such as publishers or authors, plus contact information. Nothing special.
	/// </summary>
	public sealed class CopyrightHolders : ModuleRecordset<CopyrightHolder, CopyrightHolders, Hymnal>
	{
		#region ModuleRecordSet Members

		public CopyrightHolders(Hymnal hymnal)
			: base(hymnal,
				// user hymnals have an order column
			(hymnal.OpenMode == ModuleOpenMode.Normal && !hymnal.IsUser)
				// recordsets are sorted by name. order is ignored
			? new string[] { "name", "contacts" }
			: new string[] { "order", "name", "contacts" },
			"CopyrightHolders")
		{
		}

		protected override CopyrightHolder[] CreateDefaults()
		{
			// These defaults set the shared static fields, so both stay null until defaults have
			// been created. Empty uses Guid.Empty as its id.
			CopyrightHolder.Empty = new CopyrightHolder();
			CopyrightHolder.Empty.id = Guid.Empty;
			CopyrightHolder.Empty.name = "None";

			CopyrightHolder.PublicDomain = new CopyrightHolder();
			CopyrightHolder.PublicDomain.id = new Guid("8AB04F0A-B41F-4F80-9692-DC1F8CFAA25F");
			CopyrightHolder.PublicDomain.name = "Public domain";

			return new CopyrightHolder[]
			{
				CopyrightHolder.Empty,
				CopyrightHolder.PublicDomain
			};
		}

		public CopyrightHolder[] GetStandardValues(bool includeDefault)
		{
			// The two default holders are put first, so they lead any list built from these
			// values.
			int nRecords = Count;
			if (includeDefault)
				nRecords = nRecords + 2;

			CopyrightHolder[] copyrightHolders = new CopyrightHolder[nRecords];

			int i = 0;
			if (includeDefault)
			{
				copyrightHolders[i++] = CopyrightHolder.Empty;
				copyrightHolders[i++] = CopyrightHolder.PublicDomain;
			}

			foreach (CopyrightHolder copyrightHolder in this)
			{
				copyrightHolders[i++] = copyrightHolder;
			}

			return copyrightHolders;
		}

		#endregion
	}

	/// <summary>
	/// Represents some contact information for a copyright holder.
	/// </summary>
	public sealed class Contact
	{
		public static Contact Default
		{
			get
			{
				Contact c = new Contact();
				c.office = "Default";
				return c;
			}
		}

		public override string ToString()
		{
			return office;
		}

		public string office;
		public string address;
		public string phone;
		public string fax;
		public string email;

		/// <summary>
		/// Clones the contact record.
		/// </summary>
		public Contact Clone()
		{
			// A shallow copy is enough because every field is an immutable string.
			return (Contact)this.MemberwiseClone();
		}

		/// <summary>
		/// Equals is overridden but GetHashCode is not, so equal contacts can still hash
		/// differently in hashed collections.
		/// </summary>
		public override bool Equals(object obj)
		{
			Contact c = obj as Contact;
			if (c == null) return false;
			return
				office == c.office &&
				address == c.address &&
				phone == c.phone &&
				fax == c.fax &&
				email == c.email;
		}
	}
}
