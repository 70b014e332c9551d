/*
 * Maps arrow, Home and End keys to scroll positions built from the current visible area and passes
 * them to the injected setter. Other keys are left unhandled and go to the base class.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
	/// <summary>
	/// Behavior that facilitates pan of the viewer document using the keyboard
	/// </summary>
	internal sealed class NavigationBehavior : BehaviorBase
	{
		/// <summary>
		/// Supplies the current visible area, read at each key press.
		/// </summary>
		private readonly Func<Rectangle> _areaGetter;
		private readonly Action<Point> _scrollSetter;

		public NavigationBehavior(Func<Rectangle> areaGetter, Action<Point> scrollSetter)
		{
			_areaGetter = areaGetter;
			_scrollSetter = scrollSetter;
		}

		/// <summary>
		/// Offset added or subtracted per arrow key press.
		/// </summary>
		private const int Step = 5;

		public override void ProcessCmdKey(BehaviorKeyboardEventArgs e)
		{
			if (e.Handled) return;
			var visibleRectangle = _areaGetter();
			// Marked handled up front; the default branch clears this before deferring to the
			// base.
			e.Handled = true;
			switch (e.Keys)
			{
				case Keys.Left:
					// Left adds Step to X; from X = -40 it sets -35.
					_scrollSetter(new Point(visibleRectangle.X + Step, visibleRectangle.Y));
					break;
				case Keys.Right:
					_scrollSetter(new Point(visibleRectangle.X - Step, visibleRectangle.Y));
					break;
				case Keys.Up:
					_scrollSetter(new Point(visibleRectangle.X, visibleRectangle.Y + Step));
					break;
				case Keys.Down:
					_scrollSetter(new Point(visibleRectangle.X, visibleRectangle.Y - Step));
					break;
				case Keys.Home:
					_scrollSetter(new Point(visibleRectangle.X, 0));
					break;
				case Keys.End:
					// End sets Y to minus the visible height; Home sets Y to 0.
					_scrollSetter(new Point(visibleRectangle.X, -visibleRectangle.Height));
					break;
				default:
					e.Handled = false;
					base.ProcessCmdKey(e);
					break;
			}
		}
	}
}
