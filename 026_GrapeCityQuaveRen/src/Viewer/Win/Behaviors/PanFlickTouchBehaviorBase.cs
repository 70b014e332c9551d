/*
 * Base for touch behaviors that scroll a view by panning and hand the release to a subclass as a
 * possible flick. Pan gestures arrive through OnGesture and are routed by phase to PanBegin,
 * Panning or PanEnd. PanBegin captures the host and records the start touch point and scroll
 * position, and Panning scrolls relative to them. PanEnd asks ProcessFlick whether to act, bounces
 * the view otherwise, then releases the capture. Subclasses override CanFlick and ProcessFlick.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
    internal abstract class PanFlickTouchBehaviorBase : BehaviorBase
    {
        private readonly IBehaviorsHost _host;
        private readonly Func<bool> _canPanActivate;
        private readonly ScrollableView _view;
        private Point _startPoint = Point.Empty;
        private Point _startScrollPosition = Point.Empty;
        private bool _isActive;

        public PanFlickTouchBehaviorBase(Func<bool> canPanActivate, ScrollableView view, IBehaviorsHost host)
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }

            if (host == null)
            {
                throw new ArgumentNullException(nameof(host));
            }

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
            // Gesture events already handled by another behavior are ignored in every phase.
            if (e.Handled)
            {
                return;
            }

            if (e.IsBegin)
            {
                PanBegin(e);
                return;
            }

            if (e.IsEnd)
            {
                PanEnd(e);
                return;
            }

            Panning(e);
        }

        protected ScrollableView View
        {
            get
            {
                return _view;
            }
        }

        protected Point StartScrollPosition
        {
            get
            {
                return _startScrollPosition;
            }
        }

        protected Point StartPoint
        {
            get
            {
                return _startPoint;
            }
        }

        protected bool IsActive
        {
            get
            {
                return _isActive;
            }
        }

        /// <summary>
        /// A pan starts only if none is active, the activation callback agrees and no other
        /// behavior holds the host capture. Otherwise the event stays unhandled for other
        /// behaviors.
        /// </summary>
        protected virtual void PanBegin(GestureEventArgs e)
        {
            if (_isActive)
            {
                return;
            }

            if (!_canPanActivate())
            {
                return;
            }

            if (_host.IsCaptured())
            {
                return;
            }

            _startPoint = new Point(e.Location.X, e.Location.Y);
            _startScrollPosition = _view.ScrollPosition;
            _host.Capture(this);
            e.Handled = _isActive = true;
            _view.CanOverscroll = true;
        }

        protected virtual void Panning(GestureEventArgs e)
        {
            if (!_isActive) return;
            // The offset is measured from the pan start, not from the last event. With start
            // scroll (0, −100), start point (50, 50) and the touch at (50, 80), the new scroll
            // position is (0, −70).
            var x = _startScrollPosition.X + (e.Location.X - _startPoint.X);
            var y = _startScrollPosition.Y + (e.Location.Y - _startPoint.Y);
            _view.ScrollPosition = new Point(x, y);
            e.Handled = true;
        }

        protected virtual void PanEnd(GestureEventArgs e)
        {
            if (CanFlick)
            {
                e.Handled = true;
                // When ProcessFlick declines, overscroll is switched off and both axes are
                // bounced.
                if (!ProcessFlick(e))
                {
                    _view.CanOverscroll = false;
                    _view.HorizontalBouncing();
                    _view.VerticalBouncing();
                }
            }

            // Capture is released only by a behavior that took it in PanBegin.
            if (!_isActive)
            {
                return;
            }
            _isActive = false;
            _host.Release(this);
        }

        protected abstract bool ProcessFlick(GestureEventArgs e);

        protected virtual bool CanFlick
        {
            get
            {
                return _isActive;
            }
        }
    }
}
