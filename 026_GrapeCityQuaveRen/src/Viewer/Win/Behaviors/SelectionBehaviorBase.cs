/*
 * Drags a rectangular selection frame on one page of a view, using the left mouse button or a pan
 * gesture. Begin hit-tests the pointer, captures the host, switches to a cross cursor and stores a
 * zero-size frame in the pane model. Moves rebuild the frame from the start point and the current
 * point while both stay on the same page. End passes the final frame to OnSelectionFinished,
 * restores the cursor, clears the frame and releases the capture. Subclasses react through the two
 * abstract hooks.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using Point = System.Drawing.Point;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
    internal abstract class SelectionBehaviorBase : BehaviorBase
    {
        /// <summary>
        /// One shared argument object with no button and no keys, passed to the hooks when input
        /// comes from a gesture rather than the mouse.
        /// </summary>
        private static readonly BehaviorMouseEventArgs MouseEventArgsEmpty = new BehaviorMouseEventArgs(new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0), Keys.None);
        protected readonly Func<bool> CanActivate;
        protected readonly BehavioralView View;
        private readonly IBehaviorsHost _host;
        protected bool IsActive;
        protected BehavioralView.HitTestInfo Start;
        protected Cursor Cursor;
        protected ReportPaneModel Pane;
        protected ViewerModel Viewer;

        /// <summary>
        /// Viewer and Pane are assigned only when getModels invokes the callback it receives. A
        /// null host is replaced by a NullBehaviorsHost.
        /// </summary>
        protected SelectionBehaviorBase(Func<bool> canActivate, BehavioralView view, Action<Action<ViewerModel, ReportPaneModel>> getModels, IBehaviorsHost host)
        {
            if (getModels == null)
            {
                throw new ArgumentNullException(nameof(getModels));
            }
            CanActivate = canActivate;
            View = view;
            _host = host ?? new NullBehaviorsHost();
            getModels((model, paneModel) =>
            {
                Viewer = model;
                Pane = paneModel;
            }
                );
        }

        public override void OnMouseDown(BehaviorMouseEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }

            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            if (!CanActivate())
            {
                return;
            }

            if (SelectionBegin(e.Location, e))
                e.Handled = true;
        }

        protected abstract void OnSelectionFrameChanged(Frame f, BehaviorMouseEventArgs mouseState);
        protected abstract void OnSelectionFinished(Frame currentFrame, BehaviorMouseEventArgs mouseState);

        private void FireSelectionChanged(BehaviorMouseEventArgs e)
        {
            // The frame is read back from the pane model, so hooks see the value that was just
            // stored there.
            OnSelectionFrameChanged(CurrentSelectionFrame, e);
        }

        protected Frame CurrentSelectionFrame
        {
            get
            {
                return Pane.SelectionFrame;
            }
        }

        public override void OnMouseMove(BehaviorMouseEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }
            if (SelectionMoving(e.Location, e))
            {
                e.Handled = true;
                e.CursorUpdated = true;
            }
        }

        private bool SelectionBegin(Point location, BehaviorMouseEventArgs e)
        {
            if (_host.IsCaptured())
            {
                return false;
            }

            var hitInfo = View.HitTest(location.X, location.Y);
            // A press that hits nothing still returns true, so the event is marked handled even
            // though no selection starts.
            if (hitInfo.IsEmpty)
            {
                return true;
            }
            Start = hitInfo;
            Cursor = View.Cursor;
            View.Cursor = Cursors.Cross;
            var p = PagePointFromView(hitInfo.Point);
            var rect = new Rect(p.X, p.Y, 0, 0);
            Pane.SelectionFrame = new Frame(hitInfo.PageIndex, rect);
            FireSelectionChanged(e);
            _host.Capture(this);
            // IsActive is set last; SelectionMoving and SelectionEnd do nothing until it is true.
            IsActive = true;
            return true;
        }

        private bool SelectionMoving(Point location, BehaviorMouseEventArgs e)
        {
            if (!IsActive)
            {
                return false;
            }
            var hitInfo = View.HitTest(location.X, location.Y);
            // Points outside any page, or on a page other than the start page, are reported as
            // handled but leave the previous frame unchanged.
            if (hitInfo.IsEmpty)
            {
                return true;
            }
            if (Start.PageIndex != hitInfo.PageIndex)
            {
                return true;
            }
            var porg = PagePointFromView(Start.Point);
            var p = PagePointFromView(hitInfo.Point);
            // Min and max normalize the corners so any drag direction yields a positive size.
            // Start (10, 20) and current (4, 30) give left 4, top 20, width 6 and height 10.
            var left = Math.Min(porg.X, p.X);
            var right = Math.Max(porg.X, p.X);
            var top = Math.Min(porg.Y, p.Y);
            var bottom = Math.Max(porg.Y, p.Y);
            var r = RectangleF.FromLTRB(left, top, right, bottom);
            var currec = new Rect(r.X, r.Y, r.Width, r.Height);
            Pane.SelectionFrame = new Frame(hitInfo.PageIndex, currec);
            FireSelectionChanged(e);
            return true;
        }

        private bool SelectionEnd(Point location, BehaviorMouseEventArgs e)
        {
            if (!IsActive)
            {
                return false;
            }
            // The hook sees the final frame before it is reset to Frame.Empty below.
            OnSelectionFinished(CurrentSelectionFrame, e);
            View.Cursor = Cursor;
            IsActive = false;
            Start = BehavioralView.HitTestInfo.Empty;
            Pane.SelectionFrame = Frame.Empty;
            _host.Release(this);
            return true;
        }

        /// <summary>
        /// Mouse up ends a selection with any button and without the CanActivate check.
        /// </summary>
        public override void OnMouseUp(BehaviorMouseEventArgs e)
        {
            if (SelectionEnd(e.Location, e))
                e.Handled = true;
        }

        public override void OnGesture(GestureEventArgs e)
        {
            if (e.Handled)
                return;
            // Unlike mouse input, the gesture end and move phases also require CanActivate.
            if (!CanActivate())
                return;
            if (e.GestureType == GestureType.Pan && ProcessPanGesture(e))
            {
                e.Handled = true;
            }
        }

        private bool ProcessPanGesture(GestureEventArgs e)
        {
            if (e.IsBegin)
            {
                return SelectionBegin(e.Location, MouseEventArgsEmpty);
            }
            if (e.IsEnd)
            {
                return SelectionEnd(e.Location, MouseEventArgsEmpty);
            }
            return SelectionMoving(e.Location, MouseEventArgsEmpty);
        }
    }
}
