/*
 * Drives a left-button drag that builds a selection frame on one page and hands it to subclasses.
 * A press that CanActivate allows starts a zero-size frame at the hit point and captures the mouse
 * with a cross cursor. Moves over the same page stretch the frame between the start point and the
 * pointer. The release restores the cursor, reports the final frame and clears it. The frame is
 * stored on the pane model, and its coordinates come from a hit test that clamps to the page and
 * converts to inches.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.QuaveRen.Viewer.Wpf.Framework.Implementation;
using GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using ViewTypeViewModel = GrapeCity.Viewer.Common.ViewModel.ViewTypeViewModel;
using Point = System.Windows.Point;
using Frame = GrapeCity.Viewer.Common.Model.Frame;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
    /// <summary>
    /// Provides functionality of the rectangle selection behavior 
    /// (the one that is used, for example, to drag a selection rectangle on PDF to copy some text).
    /// </summary>
    public abstract class SelectionBehaviorBase : ScrollBehavior
    {
        /// <summary>
        /// The press point, in the same page coordinates as the frame; it is one corner of every
        /// frame built during the drag.
        /// </summary>
        private System.Drawing.PointF _start;
        /// <summary>
        /// Set on an allowed press and cleared on release. Moves and releases do nothing while it
        /// is false.
        /// </summary>
        protected bool IsActive;
        /// <summary>
        /// The cursor in effect before capture, put back on release.
        /// </summary>
        private Cursor _prevCursor;

        protected abstract void OnSelectionFinished(Frame currentSelectionFrame, MouseButtonEventArgs mouseButtonEventArgs);

        protected abstract bool CanActivate();

        protected abstract void OnSelectionFrameChanged(Frame selectionFrame, MouseEventArgs mouseEventArgs);

        protected override void Attach(ScrollViewer host)
        {
            base.Attach(host);
            host.PreviewMouseLeftButtonDown += OnMouseDown;
            host.MouseMove += OnMouseMove;
            host.PreviewMouseLeftButtonUp += OnMouseUp;
        }

        protected override void Detach(ScrollViewer host)
        {
            base.Detach(host);
            host.PreviewMouseLeftButtonDown -= OnMouseDown;
            host.MouseMove -= OnMouseMove;
            host.PreviewMouseLeftButtonUp -= OnMouseUp;
        }

        private void CaptureMouse(Cursor cursor)
        {
            // The old cursor is saved only when capture is not yet held, so a repeated capture
            // cannot save the cross cursor as the one to restore.
            if (!HostObject.IsMouseCaptured)
            {
                _prevCursor = HostObject.Cursor;
            }

            HostObject.Cursor = cursor;
            HostObject.CaptureMouse();

            Trace.WriteLine(string.Concat(
                "Capture mouse: ",
                cursor
            ));
        }

        private void ReleaseMouse()
        {
            // Without capture there is nothing to restore, so the saved cursor is left untouched.
            if (!HostObject.IsMouseCaptured)
            {
                return;
            }
            HostObject.Cursor = _prevCursor;
            _prevCursor = null;
            HostObject.ReleaseMouseCapture();

            Trace.WriteLine("Release mouse");
        }

        /// <summary>
        /// The selection rectangle
        /// </summary>
        protected Frame CurrentSelectionFrame
        {
            // Reads and writes the pane model's SelectionFrame, so the frame is state held by the
            // pane model and needs PaneViewModel to be set.
            get
            {
                return PaneViewModel.SelectionFrame;
            }
            set
            {
                PaneViewModel.SelectionFrame = value;
            }
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            //ignore all but left mouse
            if (e.ChangedButton != MouseButton.Left || PaneViewModel == null)
            {
                return;
            }

            // CanActivate is asked before the hit test and again after it. The press stays
            // unhandled if either answer is no or nothing was hit.
            if (!CanActivate())
            {
                return;
            }

            IsActive = true;

            var hitInfo = HitTest(e);
            if (hitInfo.IsEmpty || !CanActivate())
            {
                return;
            }

            // The start point fixes one corner, and the first frame is a zero-size rectangle at
            // that point on the hit page.
            _start = hitInfo.Point;
            var point = hitInfo.Point;
            CurrentSelectionFrame = new Frame(hitInfo.PageIndex, new GrapeCity.Viewer.Common.Rect(point.X, point.Y, 0, 0));
            OnSelectionFrameChanged(PaneViewModel.SelectionFrame, e);
            // Capturing keeps move and release events coming to the host while the pointer drags
            // outside it.
            CaptureMouse(Cursors.Cross);
            e.Handled = true;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!IsActive || PaneViewModel == null)
            {
                return;
            }

            var hit = HitTest(e);
            if (hit.IsEmpty)
            {
                return;
            }

            // Moves over a different page are ignored, so a selection stays on the page where it
            // started.
            if (PaneViewModel.SelectionFrame.PageIndex != hit.PageIndex)
            {
                return;
            }

            var currentPoint = hit.Point;

            // The frame spans from the start point to the pointer in any direction. For example,
            // start (2, 5) and pointer (1, 7) give left 1, top 5, right 2, bottom 7, which is a
            // rectangle at (1, 5) sized 1 x 2.
            var left = Math.Min(_start.X, currentPoint.X);
            var right = Math.Max(_start.X, currentPoint.X);
            var top = Math.Min(_start.Y, currentPoint.Y);
            var bottom = Math.Max(_start.Y, currentPoint.Y);

            var rectF = RectangleF.FromLTRB(left, top, right, bottom);
            var selectionRect = new GrapeCity.Viewer.Common.Rect(rectF.X, rectF.Y, rectF.Width, rectF.Height);

            CurrentSelectionFrame = new Frame(hit.PageIndex, selectionRect);
            OnSelectionFrameChanged(PaneViewModel.SelectionFrame, e);

            e.Handled = true;
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsActive || PaneViewModel == null)
            {
                return;
            }

            // Capture and cursor are released before subclasses handle the final frame. The frame
            // is cleared only after they have seen it.
            ReleaseMouse();

            OnSelectionFinished(CurrentSelectionFrame, e);

            CurrentSelectionFrame = Frame.Empty;
            _start = System.Drawing.PointF.Empty;
            e.Handled = true;

            IsActive = false;
        }

        private HitTestInfo HitTest(MouseEventArgs e)
        {
            Point point = new Point(0, 0);
            int pageIndex = -1;
            if (Model.ViewType == ViewType.SinglePage)
            {
                var ui = FindPageUiElement();

                if (ui is null)
                {
                    return HitTestInfo.Empty;
                }
                point = e.MouseDevice.GetPosition(ui);
                // The pointer is clamped into the rendered page rather than rejected, so dragging
                // past an edge pins the frame to it; for example, X 850 on a page 800 wide becomes
                // 800.
                point.X = Math.Max(0, point.X);
                point.Y = Math.Max(0, point.Y);
                var size = ui.RenderSize;
                point.X = Math.Min(size.Width, point.X);
                point.Y = Math.Min(ui.RenderSize.Height, point.Y);
                pageIndex = Model.CurrentPageIndex;
                // Dividing by zoom and then by 96 gives unzoomed inches; for example, 192 at zoom
                // 2 becomes 1.0.
                point = new Point(point.X / Model.Zoom, point.Y / Model.Zoom);
            }
            else
            {
                var vview = HostObject.Content as VirtualViewsControl;
                if (vview != null)
                {
                    var position = e.MouseDevice.GetPosition(vview);
                    var location = vview.GetLocationInPage(position, out pageIndex);
                    point = new Point(location.X / Model.Zoom, location.Y / Model.Zoom);
                }
            }

            // A document that is not interactive, or a page index outside 0 to PageCount - 1,
            // gives Empty, so no selection starts or grows.
            if (Model.Document is GrapeCity.Viewer.Common.Model.Interactivity.IInteractiveDocument && pageIndex >= 0 && pageIndex < Model.Document.PageCount)
            {
                return new HitTestInfo(pageIndex, new PointF((float)(point.X / 96), (float)(point.Y / 96)));
            }
            return HitTestInfo.Empty;
        }
    }
}
