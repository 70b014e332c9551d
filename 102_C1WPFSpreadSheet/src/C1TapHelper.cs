/*
 * Detects single and double taps on a UIElement from mouse and touch routed events and raises
 * Tapped or DoubleTapped with the originating event wrapped in C1TappedEventArgs. A tap is a
 * pointer-down followed by a pointer-up near the same spot: the down handler stores the position
 * in _lastPos and the up handler measures against it. Double taps come from two independent paths:
 * mouse left-button-down with ClickCount 2, and two ManipulationStarted events close in time and
 * space, which use their own fields _lastTime and _lastDoubleTapPos. All handlers are attached in
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Input;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Represents a tap interaction (click).
    /// </summary>
    /// <remarks>This event does not handle multi touch clicks (multi fingers)
    /// and treats "mouse-ups" as clicks.
    /// By default handled events are not treated as click events.
    /// To enable this behaviour set <c>handledEventsToo = true</c></remarks>
    public class C1TapHelper
    {
        #region events
        /// <summary>
        /// Maximum milliseconds between two ManipulationStarted events for them to count as a
        /// double tap.
        /// </summary>
        const int DoubleClickTime = 400;
        /// <summary>
        /// Compared against the squared distance, so 4.0 allows a radius of 2 units of
        /// GetPosition's coordinate space. A move of (1,1) gives 2, which counts; (2,1) gives 5,
        /// which does not.
        /// </summary>
        const double DoubleClickDistance = 4.0;

        UIElement _element;
        bool _handledEventsToo;
        /// <summary>
        /// Written by TapPointerDown and read by TapPointerUp. It holds default(Point) at start and
        /// after a down event that is skipped as handled.
        /// </summary>
        Point _lastPos;
        Point _lastDoubleTapPos;
        DateTime _lastTime;

        EventHandler<C1TappedEventArgs> _tapped;
        EventHandler<C1TappedEventArgs> _doubleTapped;
        /// <summary>
        /// Initializes the Tapped and DoubleTapped gestures.
        /// </summary>
        /// <param name="element">The element that responds to input movements.</param>
        /// <param name="handledEventsToo">Specifies if handled events should be treated as taps too.</param>
        public C1TapHelper(UIElement element, bool handledEventsToo = false)
        {
            _element = element;
            _handledEventsToo = handledEventsToo;
            InitializeClick();
            InitializeDoubleClick();
        }
        /// <summary>
        /// Occurs when the element is tapped.
        /// </summary>
        public event EventHandler<C1TappedEventArgs> Tapped
        {
            add { _tapped = (EventHandler<C1TappedEventArgs>)Delegate.Combine(_tapped, value); }
            remove { _tapped = (EventHandler<C1TappedEventArgs>)Delegate.Remove(_tapped, value); }
        }
        /// <summary>
        /// Occurs when the element is double tapped.
        /// </summary>
        public event EventHandler<C1TappedEventArgs> DoubleTapped
        {
            add { _doubleTapped = (EventHandler<C1TappedEventArgs>)Delegate.Combine(_doubleTapped, value); }
            remove { _doubleTapped = (EventHandler<C1TappedEventArgs>)Delegate.Remove(_doubleTapped, value); }
        }
        #endregion

        #region click events
        private void InitializeClick()
        {
            _lastPos = default(Point);
            // Mouse-down is always received, even when already handled, so TapPointerDown can
            // overwrite _lastPos on every press and decide for itself by checking GetIsHandled.
            // The other three handlers follow _handledEventsToo.
            _element.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(TapPointerDown), handledEventsToo: true);
            _element.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(TapPointerUp), _handledEventsToo);
            _element.AddHandler(UIElement.TouchDownEvent, new RoutedEventHandler(TapPointerDown), _handledEventsToo);
            _element.AddHandler(UIElement.TouchUpEvent, new RoutedEventHandler(TapPointerUp), _handledEventsToo);
        }

        private void FinalizeClick()
        {
            _element.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(TapPointerDown));
            _element.RemoveHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(TapPointerUp));
            _element.RemoveHandler(UIElement.TouchDownEvent, new RoutedEventHandler(TapPointerDown));
            _element.RemoveHandler(UIElement.TouchUpEvent, new RoutedEventHandler(TapPointerUp));
        }

        void TapPointerDown(object sender, RoutedEventArgs e)
        {
            // A skipped down resets the stored position instead of leaving the previous press's
            // point. The following up then counts as a tap only if it lands within the distance of
            // the element's origin.
            if (C1InputEventArgs.GetIsHandled(e) && _handledEventsToo == false)
                _lastPos = default(Point);
            else
                _lastPos = C1InputEventArgs.GetPosition(e, _element);
        }

        void TapPointerUp(object sender, RoutedEventArgs e)
        {
            // Position work is skipped entirely when nothing subscribes to Tapped.
            if (_tapped != null)
            {
                var point = C1InputEventArgs.GetPosition(e, _element);
                var xDif = _lastPos.X - point.X;
                var yDif = _lastPos.Y - point.Y;

                // The up point is measured from the last recorded down point. An up without a
                // preceding down is compared with whatever _lastPos still holds.
                if (xDif * xDif + yDif * yDif <= DoubleClickDistance)
                {
                    _tapped(_element, new C1TappedEventArgs(e));
                }
            }
        }
        #endregion

        #region double click events
        private void InitializeDoubleClick()
        {
            _lastPos = default(Point);
            _lastTime = default(DateTime);
            // Touch double taps go through manipulation start, while mouse double clicks use the
            // ClickCount handler registered next.
            _element.AddHandler(UIElement.ManipulationStartedEvent, new System.EventHandler<ManipulationStartedEventArgs>(DoubleTapPointerDown), _handledEventsToo);
            _element.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(DoubleTapMouseLeftButtonDown), _handledEventsToo);

        }

        private void FinalizeDoubleClick()
        {
            _element.RemoveHandler(UIElement.ManipulationStartedEvent, new EventHandler<ManipulationStartedEventArgs>(DoubleTapPointerDown));
            _element.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(DoubleTapMouseLeftButtonDown));
        }
        private void DoubleTapMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The third click of a fast series has ClickCount 3, so only the second click of a
            // series raises DoubleTapped here.
            if (e.ClickCount == 2 && _doubleTapped != null)
            {
                _doubleTapped(_element, new C1TappedEventArgs(e));
            }
        }

        private void DoubleTapPointerDown(object sender, RoutedEventArgs e)
        {
            if (_doubleTapped != null)
            {
                // Wall-clock time from DateTime.Now, so it can jump if the system clock changes.
                var time = DateTime.Now;
                var point = C1InputEventArgs.GetPosition(e, _element);
                // With _lastTime at default(DateTime), the elapsed time is enormous, so the first
                // start never fires and is only recorded below.
                if (time.Subtract(_lastTime).TotalMilliseconds <= DoubleClickTime)
                {
                    var xDif = _lastDoubleTapPos.X - point.X;
                    var yDif = _lastDoubleTapPos.Y - point.Y;

                    if (xDif * xDif + yDif * yDif <= DoubleClickDistance)
                    {
                        _doubleTapped(_element, new C1TappedEventArgs(e));
                        // Clearing both fields makes a third quick start begin a new pair rather
                        // than raising a second double tap.
                        _lastDoubleTapPos = default(Point);
                        _lastTime = default(DateTime);
                        return;
                    }
                }
                // 1st pointer down
                _lastTime = time;
                // The double-tap position is kept apart from the single-tap logic, so the touch-down
                // handler does not overwrite it.
                _lastDoubleTapPos = point;
            }
        }
        #endregion

    }
}
