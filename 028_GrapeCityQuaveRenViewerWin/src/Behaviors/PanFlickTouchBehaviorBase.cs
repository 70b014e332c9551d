/*
 * Turns Pan gestures into scrolling of a ScrollableView. On begin it records the touch point and
 * scroll position and takes capture on the host. Each move sets the scroll position from the
 * finger's offset from that start. On end it lets the subclass handle a flick, or bounces the view
 * back, and then releases capture.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Internal;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
	/// <summary>
	/// Provides base for Pan &amp; Flick touch gestures for scrollable control.
	/// </summary>
	internal abstract class PanFlickTouchBehaviorBase : BehaviorBase
	{
		private readonly IBehaviorsHost _host;
		private readonly Func<bool> _canPanActivate;
		private readonly ScrollableView _view;
		private bool _isActive;

		private Point _startPoint = Point.Empty;
		private Point _startScrollPosition = Point.Empty;

		protected ScrollableView View { get { return _view; } }
		protected Point StartScrollPosition { get { return _startScrollPosition; } }
		protected Point StartPoint { get { return _startPoint; } }

		protected bool IsActive { get { return _isActive; } }

		public PanFlickTouchBehaviorBase(Func<bool> canPanActivate, ScrollableView view, IBehaviorsHost host)
		{
			if (view == null)
				throw new ArgumentNullException("view");
			if (host == null)
				throw new ArgumentNullException("host");

			_host = host;
			_canPanActivate = canPanActivate;
			_view = view;
		}


		public override void OnGesture(GestureEventArgs e)
		{
			if (e.GestureType == GestureType.Pan)
			{
				ProcessPanGessture(e);
			}
		}

		private void ProcessPanGessture(GestureEventArgs e)
		{
			if (e.Handled)
				return;

			// Pan
			if (e.IsBegin)
				PanBegin(e);
			else if (e.IsEnd)
			{
				PanEnd(e);
			}
			else
				Panning(e);
		}

		protected virtual void PanBegin(GestureEventArgs e)
		{
			if (_isActive)
				return;

			// Passing null asks whether any behavior holds capture, so a pan does not start while
			// another behavior owns input.
			if (!_canPanActivate() || _host.IsCaptured(null))
				return;

			_startPoint = new Point(e.Location.X, e.Location.Y);
			_startScrollPosition = _view.ScrollPosition;
			_host.Capture(this, true);
			e.Handled = _isActive = true;
			_view.CanOverscroll = true;
		}

		protected virtual void Panning(GestureEventArgs e)
		{
			if (!_isActive)
				return;

			// The offset is measured from the start, not added per move. Starting at scroll (0,
			// -100) with the touch at (50, 200), a touch at (50, 170) gives (0, -130).
			var x = _startScrollPosition.X + (e.Location.X - _startPoint.X);
			var y = _startScrollPosition.Y + (e.Location.Y - _startPoint.Y);

			_view.ScrollPosition = new Point(x, y);
			e.Handled = true;
		}

		protected virtual void PanEnd(GestureEventArgs e)
		{
			// CanFlick defaults to IsActive, so a pan that never began is not flicked unless a
			// subclass overrides it. Handled is set here even when no flick is found.
			if (CanFlick)
			{
				e.Handled = true;

				if (!ProcessFlick(e))
				{
					// We are finished, so make bouncing back
					_view.CanOverscroll = false;
					_view.HorizontalBouncing();
					_view.VerticalBouncing();
				}
			}

			// Release happens only after a successful begin, because NullBehaviorsHost throws when
			// asked to release a behavior it does not hold.
			if (!_isActive)
				return;

			_isActive = false;
			_host.Release(this);
		}

		protected abstract bool ProcessFlick(GestureEventArgs e);

		protected virtual bool CanFlick
		{
			get { return _isActive;  }
		}

	}
}
