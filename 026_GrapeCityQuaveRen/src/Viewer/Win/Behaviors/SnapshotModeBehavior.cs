/*
 * Lets the user drag a rectangle over a view, with the left mouse button or a pan gesture, and
 * copies the screen pixels inside it to the clipboard as an image. Begin captures the host and
 * sets a cross cursor. Each move updates the view's SnapshotRectangle and repaints the area
 * covering the old and new rectangles. End releases the capture, clips the rectangle to the
 * display area, copies it, briefly flashes it and clears the drawn rectangle. The start point, end
 * point and active flag carry the drag between calls.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
    internal class SnapshotModeBehavior : BehaviorBase
    {
        private readonly Func<bool> _canEnter;
        private readonly ScrollableView _whereToDraw;
        private readonly IBehaviorsHost _host;
        private Point _startPoint;
        private Point _endPoint;
        private bool _active;
        private Rectangle? _selectionRectangle;

        public SnapshotModeBehavior(Func<bool> canEnter, ScrollableView owner, IBehaviorsHost host)
        {
            if (canEnter == null)
            {
                throw new ArgumentNullException(nameof(canEnter));
            }
            if (owner == null)
            {
                throw new ArgumentNullException(nameof(owner));
            }
            if (host == null)
            {
                throw new ArgumentNullException(nameof(host));
            }

            _canEnter = canEnter;
            _whereToDraw = owner;
            _host = host;
        }

        private bool CanEnter
        {
            get
            {
                return _canEnter();
            }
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

            if (!CanEnter)
            {
                return;
            }

            if (SnapshotBegin(e.Location))
                e.Handled = true;
        }

        public override void OnMouseUp(BehaviorMouseEventArgs e)
        {
            if (SnapshotEnd(e.Location))
                e.Handled = true;
        }

        public override void OnMouseMove(BehaviorMouseEventArgs e)
        {
            if (SnapshotMoving(e.Location))
                e.Handled = true;
        }

        public override void OnGesture(GestureEventArgs e)
        {
            // CanEnter gates every gesture phase, including the end, whereas mouse moves and mouse
            // ups are handled whenever a drag is active.
            if (!CanEnter)
                return;
            if (e.Handled)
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
                return SnapshotBegin(e.Location);
            }
            if (e.IsEnd)
            {
                return SnapshotEnd(e.Location);
            }
            return SnapshotMoving(e.Location);
        }

        private bool SnapshotBegin(Point startPoint)
        {
            if (_host.IsCaptured())
            {
                return false;
            }

            _host.Capture(this);
            _active = true;
            _startPoint = _endPoint = startPoint;
            _whereToDraw.Cursor = Cursors.Cross;
            return true;
        }

        [ExcludeFromCodeCoverage] // internals of our framework will not be covered
        private bool SnapshotMoving(Point location)
        {
            if (!_active)
                return false;

            // The repaint region is the union of the previous rectangle grown by 5 and the new one
            // grown by 2. For start (10, 10) and previous end (30, 20), (10, 10, 20, 10) becomes
            // (5, 5, 30, 20).
            var oldRectangle = CreateSelectionRectangle(_startPoint, _endPoint);
            oldRectangle.Inflate(5, 5);

            var newRectangle = CreateSelectionRectangle(_startPoint, location);
            newRectangle.Inflate(2, 2);

            var rectangleToRedraw = Rectangle.Union(oldRectangle, newRectangle);

            // The view receives the inflated rectangle, not the exact selection.
            _whereToDraw.SnapshotRectangle = newRectangle;
            _whereToDraw.Invalidate(rectangleToRedraw, true);

            _endPoint = location;
            return true;
        }

        private bool SnapshotEnd(Point location)
        {
            if (!_active)
                return false;

            _host.Release(this);
            _endPoint = location;
            _active = false;

            var rect = CreateSelectionRectangle(_startPoint, _endPoint);
            // Only the part inside the display rectangle is copied, and a zero width or height
            // skips both the copy and the flash.
            rect.Intersect(_whereToDraw.DisplayRectangle);
            if (rect.Width * rect.Height != 0)
            {
                CopySelectionToClipboard(_whereToDraw, rect);

                //makeing selection image copied.
                ControlPaint.FillReversibleRectangle(_whereToDraw.RectangleToScreen(rect), Color.Transparent);
                // Filling the same reversible rectangle twice, 100 ms apart, inverts the area and
                // then restores it. The sleep blocks the calling thread meanwhile.
                Thread.Sleep(100);
                ControlPaint.FillReversibleRectangle(_whereToDraw.RectangleToScreen(rect), Color.Transparent);
            }

            _whereToDraw.SnapshotRectangle = null;
            // Inflated by 5, the same margin used for the old rectangle while moving, before
            // repainting.
            rect.Inflate(5, 5);
            _whereToDraw.Invalidate(rect, true);
            return true;
        }

        #region Private helpers

        private static Rectangle CreateSelectionRectangle(Point p1, Point p2)
        {
            var topLeft = new Point(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y));
            var bottomRight = new Point(Math.Max(p1.X, p2.X), Math.Max(p1.Y, p2.Y));
            return new Rectangle(topLeft, new Size(bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y));
        }

        private static void CopySelectionToClipboard(Control owner, Rectangle area)
        {
            // The area is converted to screen coordinates because CopyFromScreen reads from the
            // screen, so whatever is visible at that spot, even on top of the view, is what gets
            // copied.
            var vrect = owner.RectangleToScreen(area);
            using (var bmp = new Bitmap(area.Width, area.Height))
            {
                using (var graph = Graphics.FromImage(bmp))
                {
                    graph.CopyFromScreen(vrect.Location, Point.Empty, vrect.Size);
                    Clipboard.SetImage(bmp);
                }
            }
        }

        #endregion
    }
}
