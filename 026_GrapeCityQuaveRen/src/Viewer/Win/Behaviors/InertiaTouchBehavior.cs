/*
 * Continues a flick as timer-driven inertial scrolling. ProcessFlick records the end point, scales
 * the pan velocity by 30 and starts the timer. Each tick moves the scroll position by the velocity
 * and brings each component one step closer to zero. An axis that overscrolls or reaches zero
 * velocity triggers its bounce once. The timer stops when both axes have bounced or both
 * velocities are zero. A gesture notification during inertia stops it and flags the view so the
 * following tap fires no document action.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
	internal class InertiaTouchBehavior : PanFlickTouchBehaviorBase
	{
		private Timer _inertiaTimer;
		/// <summary>
		/// Pan velocity times VelocityScaleFactor; for example (10, -4) becomes (300, -120), and
		/// 300 then takes 300 ticks to decay to zero.
		/// </summary>
		private Size _velocityScaled = Size.Empty;
		private const int VelocityDecreaseStep = 1;
		private const int VelocityScaleFactor = 30;
		/// <summary>
		/// Decay per tick, opposite in sign to the velocity: -1 for positive, +1 for negative.
		/// </summary>
		private int _velocityWidthDecreaseValue;
		private int _velocityHeightDecreaseValue;
		private bool _isVerticalBounced;
		private bool _isHorizontalBounced;
		private Point _endPoint = Point.Empty;
		public InertiaTouchBehavior(Func<bool> canPanActivate, Controls.ScrollableView view, IBehaviorsHost host)
			: base(canPanActivate, view, host)
		{
		}

		internal InertiaTouchBehavior(Func<bool> canPanActivate, Controls.ScrollableView view)
			: this(canPanActivate, view, new NullBehaviorsHost())
		{
		}

		internal bool InertiaTimerEnabled => InertiaTimer.Enabled;

		/// <summary>
		/// Created on first use; its interval reuses VelocityDecreaseStep, 1 ms.
		/// </summary>
		private Timer InertiaTimer
		{
			get
			{
				if (_inertiaTimer != null) return _inertiaTimer;
				_inertiaTimer = new Timer
				{
					Interval = VelocityDecreaseStep
				};
				_inertiaTimer.Tick += InertiaTimer_Tick;
				return _inertiaTimer;
			}
		}

		public override void OnGestureNotify(EventArgs e)
		{
			base.OnGestureNotify(e);
			View.DisableActionOnInertiaStopping = false;

			if (!InertiaTimer.Enabled) return;
			// last inertia is to stop
			View.DisableActionOnInertiaStopping = true;
			StopInertiaTimer();
		}

		protected override bool ProcessFlick(GestureEventArgs e)
		{
			// A zero flick starts nothing and returns false.
			if (e.PanVelocity.Width == 0 && e.PanVelocity.Height == 0) return false;
			_endPoint = new Point(e.Location.X, e.Location.Y);
			_velocityScaled = new Size(e.PanVelocity.Width * VelocityScaleFactor, e.PanVelocity.Height * VelocityScaleFactor);
			_velocityWidthDecreaseValue = (_velocityScaled.Width < 0) ? 1 : -1;
			_velocityHeightDecreaseValue = (_velocityScaled.Height < 0) ? 1 : -1;
			InertiaTimer.Start();
			return true;
		}

		internal void StopInertiaTimer()
		{
			InertiaTimer.Stop();
			View.CanOverscroll = false;
			_isVerticalBounced = false;
			_isHorizontalBounced = false;
		}

		private void InertiaTimer_Tick(object sender, EventArgs e)
		{
			if (!_isVerticalBounced)
			{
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

			// Stops once both velocities are zero or both axes have bounced; either condition
			// alone is not enough.
			if ((_velocityScaled.Height == 0 && _velocityScaled.Width == 0) || (_isVerticalBounced && _isHorizontalBounced))
			{
				StopInertiaTimer();
				return;
			}

			int scrollX = View.ScrollPosition.X;
			int scrollY = View.ScrollPosition.Y;

			if (!_isHorizontalBounced && View.IsHorizontalScrollVisible)
			{
				_endPoint.X += _velocityScaled.Width;
				// Scroll is the start scroll plus how far the virtual end point has moved from the
				// gesture start. For example, start scroll 100, start point 50 and end point 80
				// with velocity 300 give an end point of 380 and scrollX 430.
				scrollX = StartScrollPosition.X + (_endPoint.X - StartPoint.X);
			}

			if (!_isVerticalBounced && View.IsVerticalScrollVisible)
			{
				_endPoint.Y += _velocityScaled.Height;
				scrollY = StartScrollPosition.Y + (_endPoint.Y - StartPoint.Y);
			}

			View.ScrollPosition = new Point(scrollX, scrollY);

			// Velocities are integers, so this holds only at zero, which keeps zero from turning
			// into -1 or +1.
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
				return;
			}
			_velocityScaled.Height += _velocityHeightDecreaseValue;
		}
	}
}
