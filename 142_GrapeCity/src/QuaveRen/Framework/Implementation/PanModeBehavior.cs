/*
 * Implements click-and-drag panning of a ScrollViewer's content with the left mouse button. _mode
 * has three states. It moves from Off to LeftMouseButtonPressed when a press inside the viewport
 * captures the mouse. It becomes On once the pointer moves more than THRESHOLD units in either
 * axis, and returns to Off on mouse up, lost capture, disabling or detaching. While On, each mouse
 * move sets both scroll offsets so the content follows the pointer, and the cursor switches
 * between an idle hand and an active hand.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using GrapeCity.QuaveRen.Viewer.Wpf;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
    public class PanModeBehavior : ScrollBehavior
    {
        /// <summary>
        /// The cursors are built once from embedded resource bytes and shared by every instance.
        /// </summary>
        private static readonly Cursor PanCursor = new Cursor(new MemoryStream(WpfResources.Hand1));
        private static readonly Cursor PanActiveCursor = new Cursor(new MemoryStream(WpfResources.Hand2));
        private enum PanMode
        {
            Off,
            LeftMouseButtonPressed,
            On
        }
        private PanMode _mode;
        private Point _offsetAtStart;

        /// <summary>
        /// A pan in progress survives being re-enabled. Any other change ends it, shows the idle
        /// cursor only when enabled, and releases capture.
        /// </summary>
        protected override void OnIsEnabledChanged(bool isEnabled)
        {
            if (_mode != PanMode.Off && isEnabled)
            {
                return;
            }
            _mode = PanMode.Off;
            if (HostObject == null)
            {
                return;
            }
            HostObject.Cursor = isEnabled ? PanCursor : null;
            HostObject.ReleaseMouseCapture();
        }

        protected override void Attach(ScrollViewer host)
        {
            host.PreviewMouseDown += HostOnPreviewMouseDown;
            host.PreviewMouseUp += HostOnPreviewMouseUp;
            host.MouseMove += HostOnMouseMove;
            host.LostMouseCapture += HostOnLostMouseCapture;
        }

        protected override void Detach(ScrollViewer host)
        {
            host.Cursor = null;
            host.PreviewMouseDown -= HostOnPreviewMouseDown;
            host.PreviewMouseUp -= HostOnPreviewMouseUp;
            host.MouseMove -= HostOnMouseMove;
            host.LostMouseCapture -= HostOnLostMouseCapture;
            host.ReleaseMouseCapture();
            _mode = PanMode.Off;
        }

        /// <summary>
        /// Capturing the mouse keeps move and up events coming to the host even when the pointer
        /// leaves it during a drag.
        /// </summary>
        internal void PerformMouseLeftButtonDown()
        {
            if (_mode != PanMode.Off)
            {
                return;
            }
            _mode = PanMode.LeftMouseButtonPressed;
            HostObject.Cursor = PanActiveCursor;
            HostObject.CaptureMouse();
        }

        internal void PerformMouseLeftButtonUp()
        {
            if (_mode == PanMode.Off)
            {
                return;
            }
            _mode = PanMode.Off;
            // If releasing capture raises LostMouseCapture, _mode is already Off at that point, so
            // that handler returns early.
            HostObject.Cursor = IsEnabled ? PanCursor : null;
            HostObject.ReleaseMouseCapture();
        }

        /// <summary>
        /// Covers capture being taken away by something outside this class, resetting state without
        /// touching capture again.
        /// </summary>
        private void HostOnLostMouseCapture(object sender, MouseEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }
            if (_mode == PanMode.Off)
            {
                return;
            }
            _mode = PanMode.Off;
            HostObject.Cursor = IsEnabled ? PanCursor : null;
        }

        private void HostOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }
            switch (e.ChangedButton)
            {
                case MouseButton.Left:
                    if (!IsEnabled)
                    {
                        return;
                    }
                    // Presses to the right of or below the viewport, such as on the scroll bars,
                    // are not turned into pans.
                    var pointOnHost = e.GetPosition(HostObject);
                    if (pointOnHost.X > HostObject.ViewportWidth)
                    {
                        return;
                    }
                    if (pointOnHost.Y > HostObject.ViewportHeight)
                    {
                        return;
                    }
                    PerformMouseLeftButtonDown();
                    e.Handled = true;
                    break;
            }
        }

        private void HostOnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }
            // Any button release while the host holds capture ends the pan; the event is consumed
            // only when the behavior is enabled.
            if (!HostObject.IsMouseCaptured)
            {
                return;
            }
            PerformMouseLeftButtonUp();
            e.Handled = IsEnabled;
        }

        private const int THRESHOLD = 4;
        /// <summary>
        /// Compares each axis separately rather than the distance. A delta of (3, 5) is outside
        /// because 5 &gt; 4, while (4, 4) is not.
        /// </summary>
        private static bool OutsideThreshold(Point currentPoint, Point center)
        {
            double xDelta = currentPoint.X - center.X;
            double yDelta = currentPoint.Y - center.Y;
            Point actual = new Point(xDelta, yDelta);

            if (Math.Abs(actual.X) > THRESHOLD)
            {
                return true;
            }

            return Math.Abs(actual.Y) > THRESHOLD;
        }

        private void HostOnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }
            if (!IsEnabled)
            {
                return;
            }
            var actualPoint = e.GetPosition(HostObject);
            switch (_mode)
            {
                case PanMode.Off:
                    HostObject.Cursor = PanCursor;
                    break;
                case PanMode.LeftMouseButtonPressed:
                    if (OutsideThreshold(actualPoint, _offsetAtStart))
                    {
                        // Stores the scroll offset plus the pointer position, so later moves only
                        // need to subtract the pointer. With HorizontalOffset 100 and X 50 it
                        // stores 150, and moving to X 60 scrolls to 90, so the content moves with
                        // the pointer.
                        _offsetAtStart = new Point(HostObject.HorizontalOffset + actualPoint.X, HostObject.VerticalOffset + actualPoint.Y);
                        _mode = PanMode.On;
                    }
                    break;
            }

            if (_mode != PanMode.On)
            {
                return;
            }
            HostObject.ScrollToHorizontalOffset(_offsetAtStart.X - actualPoint.X);
            HostObject.ScrollToVerticalOffset(_offsetAtStart.Y - actualPoint.Y);
            e.Handled = true;
        }
    }
}
