/*
 * Turns arrow, Home and End keys into new scroll positions. It reads the current area through the
 * getter, offsets the area's location, and passes the result to the setter. Keys it acts on are
 * marked handled; any other key is marked unhandled and passed to the base.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
	/// <summary>
	/// Provides keyboard navigation for ScrollableView.
	/// </summary>
	internal sealed class NavigationBehavior : BehaviorBase
	{
		private const int Step = 5;
		private readonly System.Func<Rectangle> _areaGetter;
		private readonly System.Action<Point> _scrollSetter;

		public NavigationBehavior(System.Func<Rectangle> areaGetter, System.Action<Point> scrollSetter)
		{
			_areaGetter = areaGetter;
			_scrollSetter = scrollSetter;
		}

		public override void ProcessCmdKey(BehaviorKeyboardEventArgs e)
		{
			if (e.Handled)
				return;

			var area = _areaGetter();

			switch (e.Keys)
			{
				// Left adds Step to X and Right subtracts it, so a location of (-20, 0) becomes
				// (-15, 0) on Left. Up and Down do the same on Y.
				case Keys.Left:
					_scrollSetter(Point.Add(area.Location, new Size(Step, 0)));
					e.Handled = true;
					return;
				case Keys.Right:
					_scrollSetter(Point.Subtract(area.Location, new Size(Step, 0)));
					e.Handled = true;
					return;
				case Keys.Up:
					_scrollSetter(Point.Add(area.Location, new Size(0, Step)));
					e.Handled = true;
					return;
				case Keys.Down:
					_scrollSetter(Point.Subtract(area.Location, new Size(0, Step)));
					e.Handled = true;
					return;
				case Keys.Home:
					_scrollSetter(new Point(area.X, 0));
					e.Handled = true;
					return;
				case Keys.End:
					// End keeps X and sets Y to the negative of the area height.
					_scrollSetter(new Point(area.X, -area.Height));
					e.Handled = true;
					return;
				default:
					e.Handled = false;
					break;
			}

			base.ProcessCmdKey(e);
		}
	}
}
