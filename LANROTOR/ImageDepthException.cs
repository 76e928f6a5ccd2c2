using System;

namespace LANROTOR
{
	/// <summary>
	/// An image is not of the depth a job needs: music is sliced only from high-contrast
	/// (1 bit per pixel) images.
	/// </summary>
	public sealed class ImageDepthException : Exception
	{
		public ImageDepthException(string message)
			: base(message)
		{
		}
	}
}
