using System.Collections.ObjectModel;

namespace LANROTOR
{
	/// <summary>
	/// Where a scanned image is cut into slices: the rows, from the top, at which a new slice
	/// begins. Globals.FindCuts finds them and Globals.Slice cuts the image at them.
	/// </summary>
	public sealed class CutCollection : Collection<int>
	{
	}
}
