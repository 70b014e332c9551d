/*
 * Scrolls the host control while the left button is held and the pointer sits outside its display
 * rectangle, but only during a captured drag or while some behavior is pinned. Mouse moves and a
 * drag leaving the surface start a WinForms timer. Each tick checks the same conditions again and
 * moves ScrollPosition by a fifth of the pointer's distance past the edge. The timer is stopped
 * and disposed once any condition fails.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal sealed class AutoscrollingBehavior : SectionBehaviorBase
	{
		bool _active;
		Timer _scrollTimer;
		bool _captured;

		/// <summary>
		/// The first tick waits 200 ms, and after the first scroll the tick changes the interval to
		/// 40 ms.
		/// </summary>
		internal const int Interval = 200;
		const int Divisor = 5;

		readonly Func<Point> _getMouseLocation;

		public AutoscrollingBehavior(SectionSurface surface)
			: base(surface)
		{
			// By default the pointer comes from the screen cursor; MouseLocation converts it to
			// host client coordinates.
			_getMouseLocation = () => Cursor.Position;
		}

		/// <summary>
		/// Lets a caller supply the pointer source; passing null keeps the screen-cursor default.
		/// </summary>
		internal AutoscrollingBehavior(SectionSurface surface, Func<Point> getMouseLocation)
			:this(surface)
		{
			if (getMouseLocation != null)
				_getMouseLocation = getMouseLocation;
		}

		private Rectangle HostBounds => HostControl.DisplayRectangle;

		private Point MouseLocation => HostControl.PointToClient(_getMouseLocation());

		private bool IsActiveTargetBihavior()
		{
			// Scrolling is allowed while a drag is captured or any behavior in the list is pinned.
			return _captured || SurfaceItem.BehaviorsList.PinnedBehavior != null;
		}

		public override void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e)
		{
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left &&
				IsActiveTargetBihavior() &&
				!HostBounds.Contains(MouseLocation))
			{
				// A running timer is left alone so its faster 40 ms interval is not reset.
				if(!Active)
					StartTimer();
			}
			else
			{
				StopTimer();
			}
		}

		public override void OnDragEnter(BehaviorDragEventArgs e)
		{
			_captured = true;
		}

		public override void OnDragDrop(BehaviorDragEventArgs drgevent)
		{
			_captured = false;
		}

		public override void OnDragLeave(BehaviorEventArgs e)
		{
			// A captured drag leaving the surface starts scrolling at once, without waiting for a
			// mouse move.
			if (_captured && !Active)
			{
				StartTimer();
			}
		}

		internal bool Active => _scrollTimer != null;

		private void StartTimer()
		{
			if (Active)
				StopTimer();
			_scrollTimer = new Timer
			{
				Interval = Interval
			};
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
			// The tick has no mouse args, so the button is read from Control.MouseButtons; if any
			// check fails, the timer stops.
			if (!HostControl.IsDisposed && IsActiveTargetBihavior() &&
				!HostBounds.Contains(MouseLocation) &&
				(Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left)
			{
				var scrollPosition = HostControl.ScrollPosition;

				// Example: pointer 50 px right of Right gives X -= 50 / 5 = 10; a distance under 5
				// px moves nothing because of integer division.
				if (HostBounds.Right < MouseLocation.X)
					scrollPosition.X -= (MouseLocation.X - HostBounds.Right) / Divisor;
				else if (HostBounds.Left > MouseLocation.X)
					scrollPosition.X += (HostBounds.Left - MouseLocation.X) / Divisor;
				if (HostBounds.Bottom < MouseLocation.Y)
					scrollPosition.Y -= (MouseLocation.Y - HostBounds.Bottom) / Divisor;
				else if (HostBounds.Top > MouseLocation.Y)
					scrollPosition.Y += (HostBounds.Top - MouseLocation.Y) / Divisor;

				HostControl.ScrollPosition = scrollPosition;

				if (_scrollTimer.Interval == Interval)
					_scrollTimer.Interval = 40 ;
			}
			else
				StopTimer();

		}
	}
}
