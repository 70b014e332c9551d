/*
 * Keeps scrolling after a flick. The scaled pan velocity drives a 1 ms timer that moves the view's
 * scroll position each tick, and each axis slows by one unit per tick. The timer stops once both
 * axes have stopped or bounced at an edge. Scroll offsets are computed from the start point and
 * start scroll position that the base class keeps.
 */
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
	internal class InertiaTouchBehavior : PanFlickTouchBehaviorBase
	{
		private Timer _inertiaTimer;
		private Size _velocityScaled = Size.Empty;
		private Point _endPoint = Point.Empty;
		private const int VelocityDecreaseStep = 1;
		private const int VelocityScaleFactor = 30;
		private int _velocityWidthDecreaseValue;
		private int _velocityHeightDecreaseValue;
		private bool _isVerticalBounced;
		private bool _isHorizontalBounced;

		internal bool InertiaTimerEnabled { get { return InertiaTimer.Enabled; } }

		private Timer InertiaTimer
		{
			get
			{
				if (_inertiaTimer == null)
				{
					// Created on first access, so even reading InertiaTimerEnabled creates the
					// timer.
					_inertiaTimer = new Timer() { Interval = 1 };
					_inertiaTimer.Tick += InertiaTimer_Tick;
				}
				return _inertiaTimer;
			}
		}

		public InertiaTouchBehavior(Func<bool> canPanActivate, ScrollableView view, IBehaviorsHost host) : base(canPanActivate, view, host)
		{
		}

		internal InertiaTouchBehavior(Func<bool> canPanActivate, ScrollableView view) : this(canPanActivate, view, new NullBehaviorsHost())
		{
		}

		/// <summary>
		/// A new gesture that arrives during inertia stops it and sets the view's
		/// DisableActionOnInertiaStopping flag; otherwise that flag is cleared.
		/// </summary>
		public override void OnGestureNotify(EventArgs e)
		{
			base.OnGestureNotify(e);
			View.DisableActionOnInertiaStopping = false;
			if (InertiaTimer.Enabled)
			{
				View.DisableActionOnInertiaStopping = true;
				StopInertiaTimer();
			}
		}

		protected override bool ProcessFlick(GestureEventArgs e)
		{
			if (e.PanVelocity.Width != 0 || 
				e.PanVelocity.Height != 0)
			{
				_endPoint.X = e.Location.X;
				_endPoint.Y = e.Location.Y;
				// For example, a horizontal velocity of 2 becomes 60, and the -1 step brings it to
				// zero after 60 ticks.
				_velocityScaled.Width = e.PanVelocity.Width * VelocityScaleFactor;
				_velocityScaled.Height = e.PanVelocity.Height * VelocityScaleFactor;
				// The step always has the opposite sign to the velocity, so either direction moves
				// toward zero.
				_velocityWidthDecreaseValue = _velocityScaled.Width < 0 ? 1 : -1;
				_velocityHeightDecreaseValue = _velocityScaled.Height < 0 ? 1 : -1;
				InertiaTimer.Start();
				return true;
			}
			// With no velocity on either axis, no inertia starts and the flick is reported as
			// unhandled.
			return false;
		}

		internal void StopInertiaTimer()
		{
			InertiaTimer.Stop();
			// Clears overscroll and both bounce flags so the next flick starts fresh.
			View.CanOverscroll = false;
			_isVerticalBounced = false;
			_isHorizontalBounced = false;
		}

		private void InertiaTimer_Tick(object sender, EventArgs e)
		{
			if (!_isVerticalBounced)
			{
				// Each axis bounces once, when it has overscrolled or its velocity has run out,
				// and after that it no longer moves.
				if (View.IsVOverscrolled || _velocityScaled.Height == 0)
				{
					View.VerticalBouncing();
					_isVerticalBounced = true;
				}
			}
			if (!_isHorizontalBounced)
			{
				if (View.IsHOverscrolled || _velocityScaled.Width == 0)
				{
					View.HorizontalBouncing();
					_isHorizontalBounced = true;
				}
			}
			if ((_velocityScaled.Height == 0 && _velocityScaled.Width == 0)
				|| (_isVerticalBounced && _isHorizontalBounced))
			{
				StopInertiaTimer();
				return;
			}
			var scrollX = View.ScrollPosition.X;
			var scrollY = View.ScrollPosition.Y;
			// An axis moves only while its scroll bar is visible. _endPoint accumulates the
			// velocity, so the position is the start scroll plus the total travel from the start
			// point.
			if ((!_isHorizontalBounced) && (View.IsHorizontalScrollVisible))
			{
				_endPoint.X += _velocityScaled.Width;
				scrollX = StartScrollPosition.X + (_endPoint.X - StartPoint.X);
			}
			if ((!_isVerticalBounced) && (View.IsVerticalScrollVisible))
			{
				_endPoint.Y += _velocityScaled.Height;
				scrollY = StartScrollPosition.Y + (_endPoint.Y - StartPoint.Y);
			}
			View.ScrollPosition = new Point(scrollX, scrollY);
			// Because the velocity is an integer, only zero is below one, and zero stays zero; any
			// other value moves one unit toward zero.
			if (Math.Abs(_velocityScaled.Width) < VelocityDecreaseStep)
			{
				_velocityScaled.Width = 0;
			}
			else
			{
				_velocityScaled.Width += _velocityWidthDecreaseValue;
			}
			if (Math.Abs(_velocityScaled.Height) < VelocityDecreaseStep)
			{
				_velocityScaled.Height = 0;
			}
			else
			{
				_velocityScaled.Height += _velocityHeightDecreaseValue;
			}
		}
	}
}
