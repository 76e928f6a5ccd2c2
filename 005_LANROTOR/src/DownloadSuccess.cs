// Owner: updater
namespace LANROTOR
{
	/// <summary>
	/// How a download of updates ended. UpdatePackage names the outcomes OK and Error, the updater
	/// Success and Failure: the same two values.
	/// </summary>
	public enum DownloadSuccess
	{
		OK,
		Error,
		UserCancelled,
		Success = OK,
		Failure = Error
	}
}
