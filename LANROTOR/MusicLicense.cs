namespace LANROTOR
{
	/// <summary>
	/// A music licence the user holds: the licence's name and the user's number under it.
	/// </summary>
	public sealed class MusicLicense
	{
		public string name = "";
		public string number = "";

		public override string ToString()
		{
			return this.name;
		}
	}
}
