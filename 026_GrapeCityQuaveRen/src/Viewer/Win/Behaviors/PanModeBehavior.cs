/*
 * Drags the scroll position of a view with the left mouse button. Mouse down captures the host,
 * remembers the view's cursor and shows the configured one. Each mouse move shifts the scroll
 * position by the pointer's step. Mouse up restores the cursor and releases the capture.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
    /// <summary>
    /// Implements pan mode behavior for some view.
    /// </summary>
    internal sealed class PanModeBehavior : BehaviorBase
    {
        private readonly IBehaviorsHost _host;
        private readonly Func<bool> _canActivate;
        private readonly ScrollableView _view;
        private bool _isActive;
        private Cursor _cursor;
        private Cursor _defaultCursor;
        private Point _startPoint = Point.Empty;

        public PanModeBehavior(Func<bool> canActivate, ScrollableView view, IBehaviorsHost host)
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
            // The supplied check is wrapped so activation also needs a visible scroll bar on
            // either axis, and the caller's callback runs only when one is visible.
            _canActivate = new Func<bool>(() => ((view.IsVerticalScrollVisible) || (view.IsHorizontalScrollVisible)) && canActivate());
            _view = view;
        }

        [ExcludeFromCodeCoverage]
        internal PanModeBehavior(Func<bool> canActivate, ScrollableView view)
            : this(canActivate, view, new NullBehaviorsHost())
        {
        }

        /// <summary>
        /// Cursor shown while dragging; it is applied on mouse down and again on every move.
        /// </summary>
        public Cursor Cursor
        {
            get
            {
                return _cursor;
            }
            set
            {
                _cursor = value;
            }
        }

        public override void OnMouseDown(BehaviorMouseEventArgs e)
        {
            if (e.Handled || _isActive)
            {
                return;
            }

            if (e.Button != MouseButtons.Left || !_canActivate())
            {
                return;
            }

            // Another behavior holding the capture blocks the drag and leaves the event unhandled.
            if (_host.IsCaptured())
            {
                return;
            }

            _startPoint = new Point(e.X, e.Y);
            _defaultCursor = _view.Cursor;
            _view.Cursor = _cursor;
            e.CursorUpdated = true;
            _host.Capture(this);
            e.Handled = _isActive = true;
        }

        public override void OnMouseMove(BehaviorMouseEventArgs e)
        {
            if (!_isActive)
            {
                return;
            }

            // Movement is incremental: the delta since the previous move is added to the current
            // scroll position, then the start point advances. A pointer going from (100, 100) to
            // (110, 95) adds (10, −5).
            var position = _view.ScrollPosition;
            var x = position.X + (e.X - _startPoint.X);
            var y = position.Y + (e.Y - _startPoint.Y);
            _startPoint = new Point(e.X, e.Y);
            _view.ScrollPosition = new Point(x, y);
            _view.Cursor = _cursor;
            e.CursorUpdated = true;
            e.Handled = true;
        }

        public override void OnMouseUp(BehaviorMouseEventArgs e)
        {
            // Mouse up is handled only while a drag is active; other mouse ups pass through.
            if (!_isActive)
            {
                return;
            }

            _view.Cursor = _defaultCursor;
            _defaultCursor = null;
            _isActive = false;
            _host.Release(this);
            e.Handled = true;
        }
    }
}
