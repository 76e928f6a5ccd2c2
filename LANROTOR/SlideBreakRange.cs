/*
 * Implements a range with zero height that draws and exports nothing and can be neither split nor
 * scaled, so Split and Scale throw if called. Disposal, height, drawing and export are explicit
 * interface members, reachable only through IRange.
 */
using System;
using System.Drawing;
using RENVATRA;

namespace LANROTOR
{
	public sealed class SlideBreakRange : IRange
	{
		void IDisposable.Dispose()
		{
			// We need do nothing to dispose
		}
		float IRange.InternalHeight
		{
			get
			{
				return 0;
			}
		}
		void IRange.Draw(Graphics graphics, float top)
		{
			// We don't have to draw
		}
		void IRange.Export(ProgressedMethodArgs e, ppSlide slide, float top)
		{
			// We don't have to draw
		}
		/// <summary>
		/// Returning false here keeps callers away from Split, which throws.
		/// </summary>
		public bool CanSplit(Graphics graphics, float targetHeight, float maxHeight)
		{
			return false;
		}
		public IRange Split(Graphics graphics, float targetHeight, float maxHeight)
		{
			throw new NotSupportedException();
		}
		public bool CanScale(Graphics graphics, float targetHeight, float maxHeight)
		{
			return false;
		}
		public void Scale(Graphics graphics, float targetHeight, float maxHeight)
		{
			throw new NotSupportedException();
		}

		public RangeStyle RangeStyle
		{
			get
			{
				return RangeStyle.Body;
			}
		}
	}
}
