namespace RENVATRA
{
	/// <summary>
	/// A progress shown to the user: a bar from Minimum to Maximum at Value, with a label, and
	/// whether the user has asked to stop.
	/// </summary>
	public interface IProgress
	{
		string Label { get; set; }
		int Minimum { get; set; }
		int Maximum { get; set; }
		int Value { get; set; }
		bool Visible { get; set; }
		bool UserCancelled { get; }
	}
}
