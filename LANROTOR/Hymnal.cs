using System;
using System.Collections.Specialized;
using System.Data.OleDb;
using System.Data.SqlClient;
using RENVATRA.ComponentModel;
using LANROTOR.Recordsets;

namespace LANROTOR
{
public class Hymnal : Module
{
	//===================================================================
	#region " Constructors"

	protected internal Hymnal(
		string			dataPath,
		string			username,
		string			filename,
		SystemModule	system,
		ModuleOpenMode	openMode)
			: this(dataPath, username, "Hymnals\\", filename, system, openMode)
	{ }

	protected Hymnal(
		string			dataPath,
		string			username,
		string			folder,
		string			filename,
		SystemModule	system,
		ModuleOpenMode	openMode)
			: base(dataPath, username, folder, filename, openMode)
	{
		// Checked before anything is stored, so Roles can read through system afterwards.
		if (system == null)
			throw new ArgumentNullException("system");

		this.system     = system;

		// Each recordset is given this hymnal, and none is opened here.
		this.tunes           = new Tunes(this);
		this.liturgies       = new Liturgies(this);
		this.rites           = new Rites(this);
		this.elements        = new Elements(this);
		this.hymns           = new Hymns(this);
		this.stanzas         = new Stanzas(this);
		this.copyrightHolders = new CopyrightHolders(this);
		this.collects        = new Collects(this);
		this.psalmTones      = new PsalmTones(this);
	}
	#endregion

	//==============================================================
	#region " Properties "
	public virtual bool IsUser
	{ get { return false;  } }

	public Roles Roles
	{ get { return this.system.Roles;  } }

	public Tunes Tunes
	{ get { if (!tunes.IsOpen) tunes.Open(); return this.tunes;  } }

	public Liturgies Liturgies
	{ get { if (!liturgies.IsOpen) liturgies.Open(); return this.liturgies; } }

	public Rites Rites
	{ get { if (!rites.IsOpen) rites.Open(); return this.rites; } }

	public Elements Elements
	{ get { if (!elements.IsOpen) elements.Open(); return this.elements; }  }

	public Hymns Hymns
	{ get { if (!hymns.IsOpen) hymns.Open(); return this.hymns; } }

	public Stanzas Stanzas
	{ get { if (!stanzas.IsOpen) stanzas.Open(); return this.stanzas; } }

	public CopyrightHolders CopyrightHolders
	{ get { if (!copyrightHolders.IsOpen) copyrightHolders.Open(); return this.copyrightHolders; }  }

	public Collects Collects
	{ get { if (!collects.IsOpen) collects.Open();  return this.collects;  } }

	public PsalmTones PsalmTones
	{ get { if (!psalmTones.IsOpen) psalmTones.Open(); return this.psalmTones; } }
	#endregion

	//_________________________________________________________________________________________________________
	//_________________________________________________________________________________________________________
	#region " Protected Methods "
	protected override void Upload(SqlConnection connection, UploadMode mode, RENVATRA.ProgressedMethodArgs e)
	{
		// Compares by reference with the shared collection's User module and returns without
		// uploading for it. This needs GetHymnals to have run first so that hymnals is set.
		if (this == hymnals.User)
			return;

		base.Upload (connection, mode, e);
	}
	#endregion
	//_________________________________________________________________________________________________________
	//_________________________________________________________________________________________________________
	#region " IHasRecordset Implementation "
	public override string RemoteTablePrefix
	{ get { return string.Format("RENVATRA_LANROTOR_HYMNAL_{0}", ID.ToString("N").ToLower());  } }

	protected override IUpdatableTable[] GetRecordsetCollection()
	{
		// Uses the fields rather than the opening properties, so building this list opens none of
		// the recordsets. Roles comes from the SystemModule.
		return new IUpdatableTable[]
			{
				this.Roles         ,
				this.tunes         ,
				this.liturgies     ,
				this.rites         ,
				this.elements      ,
				this.hymns         ,
				this.stanzas       ,
				this.copyrightHolders,
				this.collects      ,
				this.psalmTones
			};
	}

	protected override string ResourceName
	{ get { return "hymnal.mdb";  } }

	public override IUpdatableTable[] GetUpdatableTables()
	{
		// Holds the same tables as GetRecordsetCollection in the same order, plus the stanza index
		// as an eleventh entry.
		return new IUpdatableTable[]
			{
				this.Roles         ,
				this.tunes         ,
				this.liturgies     ,
				this.rites         ,
				this.elements      ,
				this.hymns         ,
				this.stanzas       ,
				this.copyrightHolders,
				this.collects      ,
				this.psalmTones    ,
				this.stanzas.Index
			};
	}
	#endregion
	//_________________________________________________________________________________________________________
	//_________________________________________________________________________________________________________
	#region " Static Methods "

	public static HymnalCollection GetHymnals(string dataPath, string username, SystemModule system, ModuleOpenMode openMode)
	{
		// Only the first call builds the collection. Later calls return it and ignore their
		// arguments.
		if (hymnals == null)
			hymnals = new HymnalCollection(dataPath, username, extension, system, openMode);

		Copyright.Hymnals = hymnals;

		return hymnals;
	}

	public static bool Create(string path)
	{
		// Delegates to Module.CreateModule with the same resource name that ResourceName reports.
		return Module.CreateModule("hymnal.mdb", path); 
	}
	#endregion
	//_________________________________________________________________________________________________________
	//_________________________________________________________________________________________________________
	#region " Methods "
	
	public string[] GetUniqueCollectTopics()
	{
		// Gathers unique non-empty topics in order of first appearance, matched exactly and
		// case-sensitively. Contains scans the whole list, so the work grows with topics times
		// collects. For example, topics Advent, "", Lent, Advent give [Advent, Lent]. A null topic
		// would throw at Length.
		StringCollection topics = new StringCollection();
		string    topic;

		// Reading Collects opens that recordset if it is not already open.
		foreach (Collect c in this.Collects)
		{
			topic = c.topic;
			if (topic.Length > 0  &&  !topics.Contains(topic))
				topics.Add(topic);
		}

		// Copies the StringCollection into a plain array; with no non-empty topics the result is
		// an empty array.
		string[] t = new string[topics.Count];
		for (int i = 0; i < topics.Count; i++)
			t[i] = topics[i];

		return t;
	}
	#endregion

	//===================================================================
	#region " Variables "
	private static LANROTOR.HymnalCollection hymnals;
	private readonly SystemModule system;
	

	internal const string UserName = "user";

	// Recordset Members
	protected LANROTOR.Recordsets.Tunes             tunes;
	/// <summary>
	/// These recordsets are created in the constructor and opened by the matching properties on
	/// first read; UserModule reads the fields directly.
	/// </summary>
	protected LANROTOR.Recordsets.CopyrightHolders  copyrightHolders;
	protected LANROTOR.Recordsets.Liturgies         liturgies;
	protected LANROTOR.Recordsets.Rites             rites;
	protected LANROTOR.Recordsets.Hymns             hymns;
	protected LANROTOR.Recordsets.Stanzas           stanzas;
	protected LANROTOR.Recordsets.Elements          elements;
	protected LANROTOR.Recordsets.Collects          collects;
	protected LANROTOR.Recordsets.PsalmTones        psalmTones;

	protected LANROTOR.Recordsets.ModuleProperties  properties;
	#endregion
}

}
