// Owner: order-of-service
using System;
using System.Collections.ObjectModel;
using RENVATRA;
using RENVATRA.Dialogs.Html;
using RENVATRA.Recordsets;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// The role an element plays in an order of service (a hymn, a reading, a heading …): what
	/// content it takes and how it may be changed. The roles live in the system module; the
	/// well-known ones are the recordset's defaults.
	/// </summary>
	public sealed class Role : ModuleRecord<Role, Roles, SystemModule>
	{
		private static Record2FieldSchema[] _schema = new Record2FieldSchema[] {
			new Record2FieldSchema("id", typeof(Guid)),
			new Record2FieldSchema("created2", typeof(byte[]), 8),
			new Record2FieldSchema("createdBy", typeof(string), 50),
			new Record2FieldSchema("modified2", typeof(byte[]), 8),
			new Record2FieldSchema("modifiedBy", typeof(string), 50),
			new Record2FieldSchema("order", typeof(int)),
			new Record2FieldSchema("name", typeof(string), 150),
			new Record2FieldSchema("replaceable", typeof(bool)),
			new Record2FieldSchema("canSubstituteHymn", typeof(bool)),
			new Record2FieldSchema("rewriteable", typeof(bool)),
			new Record2FieldSchema("contentSource", typeof(int)),
			new Record2FieldSchema("commentsType", typeof(int)),
			new Record2FieldSchema("lectionaryField", typeof(string), 50),
			new Record2FieldSchema("hideFromUser", typeof(bool)),
			new Record2FieldSchema("standardValues", typeof(byte[]))
		};

		protected override Record2FieldSchema[] schema { get { return _schema; } }

		// The well-known roles, made by Roles.CreateDefaults.
		public static Role Empty;
		public static Role Heading;
		public static Role Subheading;
		public static Role Rubric;
		public static Role Rite;
		public static Role Options;
		public static Role NamedContent;
		public static Role LinkToNamedContent;

		public bool replaceable
		{
			get { object v = this["replaceable"]; return v is bool ? (bool)v : false; }
			set { this["replaceable"] = value; }
		}

		public bool canSubstituteHymn
		{
			get { object v = this["canSubstituteHymn"]; return v is bool ? (bool)v : false; }
			set { this["canSubstituteHymn"] = value; }
		}

		public bool rewriteable
		{
			get { object v = this["rewriteable"]; return v is bool ? (bool)v : false; }
			set { this["rewriteable"] = value; }
		}

		public ContentSource contentSource
		{
			get { object v = this["contentSource"]; return v is int ? (ContentSource)(int)v : ContentSource.None; }
			set { this["contentSource"] = (int)value; }
		}

		public SubcaptionType commentsType
		{
			get { object v = this["commentsType"]; return v is int ? (SubcaptionType)(int)v : SubcaptionType.None; }
			set { this["commentsType"] = (int)value; }
		}

		public string lectionaryField
		{
			get { object v = this["lectionaryField"]; return v is string ? (string)v : ""; }
			set { this["lectionaryField"] = value ?? ""; }
		}

		public bool hideFromUser
		{
			get { object v = this["hideFromUser"]; return v is bool ? (bool)v : false; }
			set { this["hideFromUser"] = value; }
		}

		/// <summary>
		/// The contents an element of this role offers to choose from (HTML packages), stored as
		/// a script in the "standardValues" column.
		/// </summary>
		public PackageCollection standardValues
		{
			get { return (PackageCollection)this["standardValues"]; }
		}

		/// <summary>
		/// The standard values are stored a tag each: &lt;Value package="the package's
		/// attribute"&gt;.
		/// </summary>
		protected internal override object PreLoadField(string field, object value)
		{
			value = base.PreLoadField(field, value);
			if (field != "standardValues")
				return value;
			PackageCollection packages = new PackageCollection();
			foreach (string tag in Script.GetTags(value as byte[]))
			{
				foreach (HtmlAttribute attribute in HtmlParser.GetTagAttributes(tag))
				{
					if (attribute.Name != "package" || attribute.Value == null)
						continue;
					HtmlPackage package = Package.FromAttribute(attribute.Value) as HtmlPackage;
					if (package != null)
						packages.Add(package);
				}
			}
			return packages;
		}

		protected internal override object PreSaveField(string field, object value)
		{
			value = base.PreSaveField(field, value);
			if (field != "standardValues")
				return value;
			Script script = new Script();
			foreach (Package package in (PackageCollection)value)
			{
				script.BeginTag("Value");
				script.AddAttribute("package", package.ToAttribute());
				script.EndTag();
			}
			return script.ToBytes();
		}

		public override string ToString()
		{
			return this.name;
		}
	}

	public sealed class Roles : ModuleRecordset<Role, Roles, SystemModule>
	{
		public Roles(SystemModule system)
			: base(system, new string[] { "order", "name", "replaceable", "canSubstituteHymn", "rewriteable", "contentSource", "commentsType", "lectionaryField", "hideFromUser" }, "Roles")
		{
		}

		/// <summary>
		/// The well-known roles (Role.Empty first).
		/// </summary>
		protected override Role[] CreateDefaults()
		{
			// Each gets a fixed id, so the elements that name it find it on every run; Empty's is
			// Guid.Empty. They are in no table and keep a role's plain values (no content source,
			// nothing replaceable), which their elements do not write in their scripts.
			Role.Empty = CreateDefault(0, "None");
			Role.Heading = CreateDefault(1, "Heading");
			Role.Subheading = CreateDefault(2, "Subheading");
			Role.Rubric = CreateDefault(3, "Rubric");
			Role.Rite = CreateDefault(4, "Rite");
			Role.Options = CreateDefault(5, "Options");
			Role.NamedContent = CreateDefault(6, "Named Content");
			Role.LinkToNamedContent = CreateDefault(7, "Link to Named Content");
			return new Role[] { Role.Empty, Role.Heading, Role.Subheading, Role.Rubric, Role.Rite, Role.Options, Role.NamedContent, Role.LinkToNamedContent };
		}

		private static Role CreateDefault(byte number, string name)
		{
			Role role = new Role();
			role.id = new Guid(0, (short)0, (short)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, number);
			role.name = name;
			role.AcceptChanges();
			return role;
		}

		/// <summary>
		/// The roles a user can choose: the recordset's records, after Role.Empty when
		/// includeDefault.
		/// </summary>
		public Role[] GetStandardValues(bool includeDefault)
		{
			Collection<Role> roles = new Collection<Role>();
			if (includeDefault)
				roles.Add(Role.Empty);
			foreach (Role role in this)
				roles.Add(role);
			Role[] values = new Role[roles.Count];
			roles.CopyTo(values, 0);
			return values;
		}
	}
}
