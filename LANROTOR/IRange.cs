// Owner: presentation
using System;
using System.Drawing;
using RENVATRA;

namespace LANROTOR
{
	/// <summary>
	/// What a slide's text is made of: a piece (text, a picture, a table, a break) that has a
	/// height, draws itself on a slide's picture or exports itself to a presentation's slide, and
	/// that can be split or scaled to fit.
	/// </summary>
	public interface IRange : IDisposable
	{
		/// <summary>
		/// The height of the piece in the slide's internal units.
		/// </summary>
		float InternalHeight { get; }

		void Draw(Graphics graphics, float top);

		void Export(ProgressedMethodArgs e, ppSlide slide, float top);

		/// <summary>
		/// Whether a part of targetHeight can be split off (the rest fitting in maxHeight).
		/// </summary>
		bool CanSplit(Graphics graphics, float targetHeight, float maxHeight);

		/// <summary>
		/// Splits off what is past targetHeight and gives it.
		/// </summary>
		IRange Split(Graphics graphics, float targetHeight, float maxHeight);

		bool CanScale(Graphics graphics, float targetHeight, float maxHeight);

		void Scale(Graphics graphics, float targetHeight, float maxHeight);

		RangeStyle RangeStyle { get; }
	}

	/// <summary>
	/// Which text of a slide a range holds.
	/// </summary>
	public enum RangeStyle
	{
		Body,
		Caption,
		Copyright
	}
}
