// Owner: updater
namespace LANROTOR
{
	/// <summary>
	/// How a download of updates ended (UpdatePackage.DownloadUpdates).
	/// </summary>
	public enum DownloadSuccess
	{
		OK,
		Error,
		UserCancelled
	}
}
