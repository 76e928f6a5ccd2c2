using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// The program's own module (system.mdb in the data folder): the roles of the elements of a
	/// service, shared by every hymnal.
	/// </summary>
	public sealed class SystemModule : Module
	{
		private readonly Roles roles;

		public SystemModule(string dataPath, string username, ModuleOpenMode openMode)
			: base(dataPath, username, "", "system", openMode)
		{
			this.roles = new Roles(this);
		}

		public Roles Roles
		{
			get { if (!this.roles.IsOpen) this.roles.Open(); return this.roles; }
		}

		public override string RemoteTablePrefix
		{
			get { return "RENVATRA_LANROTOR_SYSTEM"; }
		}

		protected override IUpdatableTable[] GetRecordsetCollection()
		{
			return new IUpdatableTable[] { this.roles };
		}

		protected override string ResourceName
		{
			get { return "system.mdb"; }
		}
	}
}
