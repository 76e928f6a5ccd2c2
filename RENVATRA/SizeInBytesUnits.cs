namespace RENVATRA
{
	/// <summary>
	/// The units a size in bytes is shown in.
	/// </summary>
	public enum SizeInBytesUnits
	{
		Bytes,
		Kilobytes,
		Megabytes,
		Gigabytes
	}
}
