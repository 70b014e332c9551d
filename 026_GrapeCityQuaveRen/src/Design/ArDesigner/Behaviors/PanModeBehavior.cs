/*
 * Scrolls the design view by dragging. A left-button drag while pan mode is on, or a middle-button
 * drag while it is off, moves the scroll position by the pointer's movement. Mouse down starts the
 * drag and captures the behaviors group, each mouse move shifts the scroll position by the
 * distance since the previous event, and mouse up releases the capture. While pan mode is on,
 * every mouse event and double-click is marked handled, so later behaviors in the group do not act
 * on them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
    internal sealed class PanModeBehavior : BehaviorBase
    {
        private readonly BehaviorsGroup _group;
        /// <summary>
        /// Queried on each event rather than cached, so switching pan mode takes effect at once,
        /// even in the middle of a gesture.
        /// </summary>
        private readonly Func<bool> _isPanMode;
        private readonly ScrollableView _view;
        /// <summary>
        /// True between the mouse down that starts a drag and the matching mouse up; it keeps a
        /// second drag from starting.
        /// </summary>
        private bool _isActive;
        private Cursor _hand1Cursor;
        private Cursor _hand2Cursor;
        /// <summary>
        /// Pointer position at the previous drag event, in view coordinates; it is reset on every
        /// move so each delta stays incremental.
        /// </summary>
        private Point _startPoint = Point.Empty;

        /// <summary>
        /// Constructs PanModeBehavior
        /// </summary>
        /// <param name="isPanMode">Function which will return pan mode state.</param>
        public PanModeBehavior(Func<bool> isPanMode, ScrollableView view, BehaviorsGroup group)
            : base(group)
        {
            if (view == null)
                throw new ArgumentNullException(nameof(view));
            if (group == null)
                throw new ArgumentNullException(nameof(group));

            _group = group;
            _isPanMode = isPanMode;
            _view = view; 
        }

        public override void OnDoubleClick(Glyph glyph, BehaviorEventArgs e)
        {
            if (_isPanMode())
                e.Handled = true;
        }

        public override void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
        {
            // A press that is already handled, or one made while a drag is running, is left alone,
            // so pressing a second button mid-drag does not restart the drag.
            if (e.Handled || _isActive)
                return;

            if ((e.Button == MouseButtons.Left && _isPanMode()) || (e.Button == MouseButtons.Middle && !_isPanMode()))
            {
                _startPoint = new Point(e.X, e.Y);
                _view.Cursor = ClickCursor;
                _group.Capture(this, true);
                e.Handled = _isActive = true;
            }

            if (_isPanMode())
                e.Handled = true;
        }

        public override void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e)
        {
            if (_isPanMode())
                _view.Cursor = _isActive ? ClickCursor : DefaultCursor;

            if (_isActive)
            {
                var origin = _view.ScrollPosition;
                // Example: previous point (100,100), pointer now at (110,95) and scroll position
                // (0,50) give a new scroll position of (10,45).
                var x = origin.X + (e.X - _startPoint.X);
                var y = origin.Y + (e.Y - _startPoint.Y);
                _startPoint = new Point(e.X, e.Y);
                _view.ScrollPosition = new Point(x, y);
                e.Handled = true;
            }

            if (_isPanMode())
                e.Handled = true;
        }

        public override void OnMouseUp(Glyph glyph, BehaviorMouseEventArgs e)
        {
            if (_isActive)
            {
                _view.Cursor = DefaultCursor;
                _isActive = false;
                _group.Release(this);
                e.Handled = true;
            }

            if (_isPanMode())
                e.Handled = true;
        }

        /// <summary>
        /// Both cursors are built once from embedded resource bytes and kept in their fields for
        /// later events.
        /// </summary>
        private Cursor DefaultCursor
        {
            get
            {
                if (_hand1Cursor != null) return _hand1Cursor;
                _hand1Cursor = new Cursor(new MemoryStream(CommonResources.Hand1));
                return _hand1Cursor;   
            }
        }

        private Cursor ClickCursor
        {
            get
            {
                if (_hand2Cursor != null) return _hand2Cursor;
                _hand2Cursor = new Cursor(new MemoryStream(CommonResources.Hand2));
                return _hand2Cursor;
            }
        }
    }
}
