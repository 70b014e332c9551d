/*
 * Lets derived behaviors draw a rubber-band rectangle on one page of the viewer inside a
 * ScrollViewer. A left-button press hit-tests the mouse into page coordinates in inches, stores
 * the start point and puts a zero-size Frame into PaneViewModel.SelectionFrame. Each move rebuilds
 * that frame from the start point to the current point, and the release hands the final frame to
 * OnSelectionFinished and clears it. IsActive links the three handlers: moves and releases do
 * nothing unless a press set it. Derived classes decide through CanActivate whether a press starts
 * selecting, and react to changes through OnSelectionFrameChanged.
 */
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.QuaveRen.Viewer.Wpf.Internal;
using GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage;
using GrapeCity.Viewer.Common.Model.Interactivity;
using Rect = GrapeCity.Viewer.Common.Rect;
using Size = System.Windows.Size;
using Point = System.Windows.Point;
using Cursors = System.Windows.Input.Cursors;
using Frame = GrapeCity.Viewer.Common.Model.Frame;
using ViewType = GrapeCity.Viewer.Common.Model.ViewType;
using System;
namespace GrapeCity.QuaveRen.Framework.Implementation
{
    /// <summary>
    /// Provides base implementation for behaviors which are selecting a region of page.
    /// </summary>
    /// <seealso cref="ScrollBehavior" />
    public abstract class SelectionBehaviorBase : ScrollBehavior
    {
        /// <summary>
        /// Start of the drag in page inches, the fixed corner that each mouse move measures the
        /// rectangle from.
        /// </summary>
        private PointF _start;

        /// <summary>
        /// Defines whether interactive action actually started.
        /// </summary>
        protected bool IsActive;
        private Cursor _prevCursor;

        /// <summary>
        /// Invoked when selection finished. Override method to implement specific selection action on different mouse events.
        /// </summary>
        /// <param name="currentSelectionFrame">The current selection frame.</param>
        /// <param name="mouseButtonEventArgs">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        protected abstract void OnSelectionFinished(Frame currentSelectionFrame, MouseButtonEventArgs mouseButtonEventArgs);

        /// <summary>
        /// Determines when interactive action can start.
        /// </summary>
        /// <returns>
        /// <c>true</c> if interactive action can activate, <c>false</c> if not.
        /// </returns>
        protected abstract bool CanActivate();

        /// <summary>
        /// Invoked when selection frame changed. Override method to to handle action on mouse position changes.
        /// </summary>
        /// <param name="selectionFrame">The selection frame.</param>
        /// <param name="mouseEventArgs">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        protected abstract void OnSelectionFrameChanged(Frame selectionFrame, MouseEventArgs mouseEventArgs);

        /// <inheritdoc />
        protected override void Attach(ScrollViewer host)
        {
            base.Attach(host);

            host.PreviewMouseLeftButtonDown += OnMouseDown;
            host.MouseMove += OnMouseMove;
            // Preview (tunneling) events for press and release reach the ScrollViewer before its
            // content, so setting Handled keeps the click from reaching page elements.
            host.PreviewMouseLeftButtonUp += OnMouseUp;
        }

        /// <inheritdoc />
        protected override void Detach(ScrollViewer host)
        {
            base.Detach(host);

            host.PreviewMouseLeftButtonDown -= OnMouseDown;
            host.MouseMove -= OnMouseMove;
            host.PreviewMouseLeftButtonUp -= OnMouseUp;
        }

        void CaptureMouse(Cursor cursor)
        {
            // The cursor is saved only on the first capture, so a repeated call does not record
            // the cross cursor as the one to restore.
            if (!HostObject.IsMouseCaptured)
                _prevCursor = HostObject.Cursor;
            HostObject.Cursor = cursor;
            HostObject.CaptureMouse();
        }

        void ReleaseMouse()
        {
            if (HostObject.IsMouseCaptured)
            {
                HostObject.Cursor = _prevCursor;
                _prevCursor = null;
                HostObject.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// Gets or sets the current selection frame.
        /// </summary>
        /// <value>
        /// The current selection frame.
        /// </value>
        protected Frame CurrentSelectionFrame
        {
            // The frame is held by the pane view model, not by this behavior, so other code
            // reading SelectionFrame sees the rectangle as it changes.
            get { return PaneViewModel.SelectionFrame; }
            set { PaneViewModel.SelectionFrame = value; }
        }

        void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left || PaneViewModel == null)
                return;

            if (!CanActivate())
                return;

            IsActive = true;
            var hit = HitTest(e);
            // A press outside any valid page yields an empty hit and starts no frame; CanActivate
            // is asked again after the hit test.
            if (hit.IsEmpty || !CanActivate())
                return;

            _start = hit.Point;
            var point = hit.Point;
            CurrentSelectionFrame = new Frame(hit.PageIndex, new Rect(point.X, point.Y, 0, 0));
            OnSelectionFrameChanged(PaneViewModel.SelectionFrame, e);
            CaptureMouse(Cursors.Cross);
            e.Handled = true;
        }

        void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!IsActive || PaneViewModel == null)
                return;

            var hit = HitTest(e);
            if (hit.IsEmpty)
                return;

            var current = PaneViewModel.SelectionFrame;
            // Points on another page are ignored, so the frame never spans two pages; it keeps its
            // last size until the mouse returns to the frame's page.
            if (current.PageIndex != hit.PageIndex)
                return;

            var point = hit.Point;
            // Min and max order the corners so dragging up or left still gives a positive size.
            // Example: start (2, 3) and mouse at (1, 5) give left 1, right 2, top 3, bottom 5, so
            // the frame is x 1, y 3, width 1, height 2.
            var left = Math.Min(_start.X, point.X);
            var right = Math.Max(_start.X, point.X);
            var top = Math.Min(_start.Y, point.Y);
            var bottom = Math.Max(_start.Y, point.Y);
            var selRect = RectangleF.FromLTRB(left, top, right, bottom);
            var rect = new Rect(selRect.X, selRect.Y, selRect.Width, selRect.Height);
            CurrentSelectionFrame = new Frame(hit.PageIndex, rect);
            OnSelectionFrameChanged(PaneViewModel.SelectionFrame, e);
            e.Handled = true;
        }

        void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsActive || PaneViewModel == null)
                return;

            // Capture is released before the derived action runs, then the frame and start point
            // are reset so the next press starts fresh.
            ReleaseMouse();
            OnSelectionFinished(CurrentSelectionFrame, e);
            CurrentSelectionFrame = Frame.Empty;
            _start = PointF.Empty;
            e.Handled = true;
            IsActive = false;
        }

        PagePoint HitTest(MouseEventArgs e)
        {
            var x = 0d;
            var y = 0d;
            var pos = new Point(x, y);
            var pageIndex = -1;
            switch (Model.ViewType)
            {
                case ViewType.SinglePage:
                    var pageElement = FindPageUiElement(HostObject);
                    // Without a page element there is nothing to measure against, so the hit is
                    // empty.
                    if (pageElement == null)
                        return PagePoint.Empty;
                    pos = e.MouseDevice.GetPosition(pageElement);
                    // The position is clamped to the page's rendered bounds, so a drag past an
                    // edge stops at that edge; dividing by Zoom then turns rendered units into
                    // unzoomed ones.
                    pos.X = Math.Max(0, pos.X);
                    pos.Y = Math.Max(0, pos.Y);
                    pos.X = Math.Min(pageElement.RenderSize.Width, pos.X);
                    pos.Y = Math.Min(pageElement.RenderSize.Height, pos.Y);
                    pageIndex = Model.CurrentPageIndex;
                    pos = new Point(pos.X / Model.Zoom, pos.Y / Model.Zoom);
                    break;
                default:
                    // In the other view types GetLocationInPage maps the point to a page and
                    // reports its index; if the content is not a VirtualViewsControl, the index
                    // stays -1 and the hit is empty.
                    var container = HostObject.Content as VirtualViewsControl;
                    if (container != null)
                    {
                        var position = e.MouseDevice.GetPosition(container);
                        var point = container.GetLocationInPage(position, out pageIndex);
                        pos = new Point(point.X / Model.Zoom, point.Y / Model.Zoom);
                    }
                    break;
            }

            // Only interactive documents and an index within the page count give a hit.
            if (Model.Document is IInteractiveDocument
                && pageIndex >= 0
                && pageIndex < Model.Document.PageCount)
            {
                // Dividing by 96 turns WPF device-independent units into inches: at zoom 2 a point
                // at (192, 96) on the page becomes (96, 48) unzoomed and (1, 0.5) in inches.
                return new PagePoint(pageIndex, new PointF((float) (pos.X / 96d), (float) (pos.Y / 96d)));
            }

            return PagePoint.Empty;
        }
    }
}
