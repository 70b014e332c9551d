/*
 * Scrolls the host control while the left button is held with the pointer outside its display
 * rectangle, during a drag that entered the surface or while a behavior is pinned. Mouse-move and
 * drag-leave start a timer. Each tick shifts ScrollPosition by a fifth of the pointer's distance
 * past each edge. The timer is disposed once the pointer returns, the button is released, the host
 * is disposed or neither trigger holds.
 */
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal sealed class AutoscrollingBehavior : SectionBehaviorBase
	{
		private Timer _scrollTimer;
		private bool _captured;
		private readonly Func<Point> _getMouseLocation;

		internal const int Interval = 200;
		private const int Divisor = 5;

		public AutoscrollingBehavior(SectionSurface surface) : base(surface) => _getMouseLocation = () => Cursor.Position;

		/// <summary>
		/// A null getter keeps the Cursor.Position default set by the chained constructor.
		/// </summary>
		internal AutoscrollingBehavior(SectionSurface surface, Func<Point> getMouseLocation) : this(surface) =>
			_getMouseLocation = getMouseLocation ?? _getMouseLocation;

		public override void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e)
		{
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left && IsActiveTargetBihavior())
			{
				if (!(HostControl.DisplayRectangle.Contains(MouseLocation)))
				{
					if (!Active)
						StartTimer();
					return;
				}
			}
			StopTimer();
		}

		public override void OnDragEnter(BehaviorDragEventArgs e) => _captured = true;

		public override void OnDragDrop(BehaviorDragEventArgs drgevent) => _captured = false;

		public override void OnDragLeave(BehaviorEventArgs e)
		{
			// Leaving the control during a drag starts scrolling even before any mouse move
			// arrives.
			if (!Active && _captured)
				StartTimer();
		}

		private Rectangle HostBounds => HostControl.DisplayRectangle;

		private Point MouseLocation => HostControl.PointToClient(_getMouseLocation());

		private bool IsActiveTargetBihavior()
		{
			return _captured || SurfaceItem.BehaviorsList.PinnedBehavior != null;
		}

		internal bool Active => _scrollTimer != null;

		private void StartTimer()
		{
			// Disposing any previous timer first keeps at most one timer ticking.
			StopTimer();

			_scrollTimer = new Timer();
			_scrollTimer.Interval = Interval;
			_scrollTimer.Tick += ScrollTimerTick;
			_scrollTimer.Start();
		}

		private void StopTimer()
		{
			if (_scrollTimer != null)
			{
				_scrollTimer.Stop();
				_scrollTimer.Tick -= ScrollTimerTick;
				_scrollTimer.Dispose();
				_scrollTimer = null;
			}
		}

		private void ScrollTimerTick(object sender, EventArgs e)
		{
			if (HostControl.IsDisposed || !IsActiveTargetBihavior() || (HostBounds.Contains(MouseLocation) || (Control.MouseButtons & MouseButtons.Left) != MouseButtons.Left))
			{
				StopTimer();
				return;
			}

			var scrollPosition = HostControl.ScrollPosition;
			// Example: with the right edge at 500 and the pointer at X 550, 50 / 5 = 10, so X
			// drops by 10. Because of integer division, being less than 5 px past an edge does not
			// scroll.
			if (HostBounds.Right < MouseLocation.X)
				scrollPosition.X -= (MouseLocation.X - HostBounds.Right) / Divisor;
			else if (HostBounds.Left > MouseLocation.X)
				scrollPosition.X += (HostBounds.Left - MouseLocation.X) / Divisor;

			if (HostBounds.Bottom < MouseLocation.Y)
				scrollPosition.Y -= (MouseLocation.Y - HostBounds.Bottom) / Divisor;
			else if (HostBounds.Top > MouseLocation.Y)
				scrollPosition.Y += (HostBounds.Top - MouseLocation.Y) / Divisor;

			HostControl.ScrollPosition = scrollPosition;

			// Only the first tick uses the 200 ms delay; later ticks run every 40 ms.
			if (_scrollTimer.Interval == Interval)
				_scrollTimer.Interval = 40;
		}
	}
}
