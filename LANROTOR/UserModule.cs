/*
 * Holds the user's own resources: a Hymnal opened in Builder mode with filename "user" and no
 * subfolder, taking its SystemModule from the lectionary collection's Hymnals. On top of the nine
 * inherited recordsets it builds six more, for stylesheets, slide templates, comments, locations,
 * services and a report queue. Each is opened on first read through its property, like the base
 * ones. It also holds the Bible and lectionaries it was given, and reports itself as user,
 * writable and named by a fixed string.
 */
using System.Data.SqlClient;
using RENVATRA.ComponentModel;
using LANROTOR.Recordsets;

namespace LANROTOR
{
public sealed class UserModule : Hymnal
{
	//_____________________________________________________________
	#region " Constructors "

	public UserModule(
		string				dataPath,
		string				username,
		LANROTOR.Recordsets.Bible		bible,
		LectionaryCollection	lectionaries) :
			base(dataPath, username, "", "user", lectionaries.Hymnals.System, ModuleOpenMode.Builder)
	{
		// lectionaries is already dereferenced in the base call, so a null value throws there.
		// bible is stored without a check.
		this.bible    = bible;
		this.lectionaries   = lectionaries;
		this.stylesheets    = new LANROTOR.Recordsets.Stylesheets(this);
		this.slideTemplates = new LANROTOR.Recordsets.SlideTemplates(this);

		this.comments       = new LANROTOR.Recordsets.Comments(this);
		this.locations      = new LANROTOR.Recordsets.Locations(this);
		this.services       = new LANROTOR.Recordsets.Services(this);
		this.reportQueue    = new LANROTOR.Recordsets.ReportQueue(this);
	}
	#endregion

	//______________________________________________________________
	#region " Properties "
	public Bible Bible
	{ get { return this.bible; } }

	public LectionaryCollection Lectionaries
	{ get { return lectionaries; } }

	/// <summary>
	/// Reached through lectionaries rather than through a field of its own.
	/// </summary>
	public HymnalCollection Hymnals
	{ get { return lectionaries.Hymnals;  } }

	public override string Name
	{
		get { return "My Worship Resources";  }
		// Assignments are ignored, so Name always returns the fixed string.
		set { }
	}

	public override bool IsUser
	{ get { return true;  } }

	public override bool IsReadOnly
	{
		get { return false;  }
	}

	public Stylesheets Stylesheets
	{ get { if (!this.stylesheets.IsOpen) this.stylesheets.Open(); return this.stylesheets; } }

	public SlideTemplates SlideTemplates
	{ get { if (!this.slideTemplates.IsOpen) this.slideTemplates.Open(); return this.slideTemplates; } }

	public Comments Comments
	{ get { if (!this.comments.IsOpen) this.comments.Open(); return this.comments; } }

	public Locations Locations
	{ get { if (!this.locations.IsOpen) this.locations.Open(); return this.locations; } }

	public Services Services
	{ get { if (!this.services.IsOpen) this.services.Open(); return this.services; } }

	public ReportQueue ReportQueue
	{ get { if (!this.reportQueue.IsOpen) this.reportQueue.Open(); return this.reportQueue; } }
	#endregion

	//__________________________________________________________
	//__________________________________________________________
	#region " IHasRecordset Implementation "
	public override string RemoteTablePrefix
	{
		// Empty, unlike a hymnal's prefix, which is built from its ID.
		get { return string.Empty; }
	}

	/// <include file='IDataSource.xml' path='IDataSource/methods[@name="GetRecordsetCollection()"]/method' /> 
	protected override IUpdatableTable[] GetRecordsetCollection()
	{
		// Lists the fields directly, so nothing is opened. Unlike Hymnal's version it has no Roles
		// entry, and it adds the six user recordsets after the inherited ones.
		return new IUpdatableTable[]
			{
				this.tunes        ,
				this.liturgies    ,
				this.rites        ,
				this.elements     ,
				this.hymns        ,
				this.stanzas      ,
				this.copyrightHolders,
				this.collects     ,
				this.psalmTones   ,
				this.stylesheets  ,
				this.slideTemplates,
				this.comments     ,
				this.locations    ,
				this.services     ,
				this.reportQueue
			};
	}

	protected override string ResourceName
	{ get { return "";  } }
	#endregion

	//____________________________________________
	//____________________________________________
	#region " Static Methods "
	public static bool Create(string path)
	{
		// ResourceName here is empty, and creation goes through Globals.CreateUserSchema instead
		// of Module.CreateModule.
		return Globals.CreateUserSchema(path);
	}
	#endregion

	//________________________________________
	#region " Variables "
	    private LANROTOR.Recordsets.Bible bible;
	private LectionaryCollection lectionaries;

	private LANROTOR.Recordsets.Stylesheets stylesheets;
	private LANROTOR.Recordsets.SlideTemplates slideTemplates;
	private LANROTOR.Recordsets.Comments comments;
	private LANROTOR.Recordsets.Locations locations;
	private LANROTOR.Recordsets.Services services;
	private LANROTOR.Recordsets.ReportQueue reportQueue;
	#endregion
}

}
