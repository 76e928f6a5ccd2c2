// Stands in for the window message numbers of winuser.h that LANROTOR's controls compare in their
// window procedures (CustomNumericUpDown). Mono delivers its controls' messages under the same
// numbers.
namespace LANROTOR
{
	public static class Messages
	{
		public const int WM_PAINT = 0x000F;
	}
}
