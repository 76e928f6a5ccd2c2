/*
 * Carry the data for custom nonclient-area events. NonClientMouseEventArgs adds a hit-test code
 * and a Handled flag to the standard mouse data. NonClientPaintEventArgs bundles the graphics
 * surface, bounds, clip region and active state used for painting.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace RENVATRA.Dialogs
{
	/// <summary>
	///    Provides data for the nonclient mouse up, down and click events.
	/// </summary>
	[DebuggerStepThrough]
	public sealed class NonClientMouseEventArgs : MouseEventArgs
	{
		#region Members

		/// <summary>
		/// Raw hit-test code as passed by the raiser; the class does not interpret it, and handlers
		/// may overwrite it through HitTest.
		/// </summary>
		int _hitTest;
		bool _handled;

		#endregion
		#region Constructors

		public NonClientMouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta, int hitTest) : base(button, clicks, x, y, delta)
		{
			_hitTest = hitTest;
		}

		#endregion
		#region Properties

		public int HitTest
		{
			get { return _hitTest; }
			set { _hitTest = value; }
		}

		/// <summary>
		/// Starts false; the class only stores it, so any effect of setting it depends on the code
		/// that raised the event.
		/// </summary>
		public bool Handled
		{
			get { return _handled; }
			set { _handled = value; }
		}

		#endregion
	}

	/// <summary>
	///    Provides data for the non client painting events.
	/// </summary>
	[DebuggerStepThrough]
	public sealed class NonClientPaintEventArgs : EventArgs
	{
		#region Members

		Rectangle _bounds;
		Region _clipRegion;
		Graphics _graphics;
		bool _active;

		#endregion
		#region Constructors

		public NonClientPaintEventArgs(Graphics g, Rectangle bounds, Region clipRegion, bool active)
		{
			_graphics = g;
			_bounds = bounds;
			_clipRegion = clipRegion;
			_active = active;
		}

		#endregion
		#region Properties

		public Rectangle Bounds
		{
			get { return _bounds; }
		}

		public Region ClipRegion
		{
			get { return _clipRegion; }
		}

		public Graphics Graphics
		{
			get { return _graphics; }
		}

		public bool IsActive
		{
			get { return _active; }
		}

		#endregion
	}
}
