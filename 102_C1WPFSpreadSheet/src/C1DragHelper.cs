using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Turns pointer presses and moves on an element into drag gestures: DragStarting when the
    /// pointer is pressed, DragStarted once it has moved past the threshold, DragDelta for each
    /// move (then for the inertial glide, where the mode allows it) and DragCompleted at the end.
    /// Translation is limited to the axes the mode allows; with a rail mode a drag that starts
    /// along one axis stays on it.
    /// </summary>
    public class C1DragHelper
    {
        // Deceleration of the inertial glide, in device independent pixels per millisecond squared.
        private const double DefaultDeceleration = 0.002;
        private const double MinimumInertiaVelocity = 0.05;

        private readonly UIElement _element;
        private readonly bool _handledEventsToo;
        private readonly bool _useTouch;
        private readonly bool _useRightButton;
        private C1DragHelperMode _mode;
        private double _initialThreshold;
        private bool _captureElementOnPointerPressed;

        private bool _pressed;
        private bool _started;
        private C1PointerDeviceType _pointerType;
        private C1DragDirection _direction;
        private Point _origin;
        private Point _lastPosition;
        private Point _cumulative;
        private Point _velocity;
        private long _lastMoveTicks;
        private double _deceleration;
        private readonly Stopwatch _clock = Stopwatch.StartNew();

        public C1DragHelper(UIElement element, C1DragHelperMode mode = C1DragHelperMode.TranslateXY, double initialThreshold = 0,
            bool captureElementOnPointerPressed = true, bool handledEventsToo = false, bool useTouch = false, bool useRightButton = false)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            _element = element;
            _mode = mode;
            _initialThreshold = initialThreshold;
            _captureElementOnPointerPressed = captureElementOnPointerPressed;
            _handledEventsToo = handledEventsToo;
            _useTouch = useTouch;
            _useRightButton = useRightButton;

            _element.AddHandler(_useRightButton ? UIElement.MouseRightButtonDownEvent : UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnPointerPressed), _handledEventsToo);
            _element.AddHandler(UIElement.MouseMoveEvent, new MouseEventHandler(OnPointerMoved), _handledEventsToo);
            _element.AddHandler(_useRightButton ? UIElement.MouseRightButtonUpEvent : UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnPointerReleased), _handledEventsToo);
            _element.LostMouseCapture += OnLostCapture;
            if (_useTouch)
            {
                _element.AddHandler(UIElement.TouchDownEvent, new EventHandler<TouchEventArgs>(OnPointerPressed), _handledEventsToo);
                _element.AddHandler(UIElement.TouchMoveEvent, new EventHandler<TouchEventArgs>(OnPointerMoved), _handledEventsToo);
                _element.AddHandler(UIElement.TouchUpEvent, new EventHandler<TouchEventArgs>(OnPointerReleased), _handledEventsToo);
            }
        }

        public event EventHandler<C1DragStartingEventArgs> DragStarting;
        public event EventHandler<C1DragStartedEventArgs> DragStarted;
        public event EventHandler<C1DragDeltaEventArgs> DragDelta;
        public event EventHandler<C1DragInertiaStartedEventArgs> DragInertiaStarted;
        public event EventHandler<C1DragCompletedEventArgs> DragCompleted;

        public UIElement Element { get { return _element; } }

        /// <summary>Stops listening to the element; a drag under way is completed first.</summary>
        public void FinalizeDrag()
        {
            Complete(null);
            _element.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnPointerPressed));
            _element.RemoveHandler(UIElement.MouseRightButtonDownEvent, new MouseButtonEventHandler(OnPointerPressed));
            _element.RemoveHandler(UIElement.MouseMoveEvent, new MouseEventHandler(OnPointerMoved));
            _element.RemoveHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnPointerReleased));
            _element.RemoveHandler(UIElement.MouseRightButtonUpEvent, new MouseButtonEventHandler(OnPointerReleased));
            _element.RemoveHandler(UIElement.TouchDownEvent, new EventHandler<TouchEventArgs>(OnPointerPressed));
            _element.RemoveHandler(UIElement.TouchMoveEvent, new EventHandler<TouchEventArgs>(OnPointerMoved));
            _element.RemoveHandler(UIElement.TouchUpEvent, new EventHandler<TouchEventArgs>(OnPointerReleased));
            _element.LostMouseCapture -= OnLostCapture;
        }

        /// <summary>Ends the drag, or its inertial glide, and raises DragCompleted.</summary>
        internal void Complete(RoutedEventArgs originalArgs)
        {
            CompositionTarget.Rendering -= OnInertiaFrame;
            bool wasStarted = _started;
            _pressed = false;
            _started = false;
            if (_element.IsMouseCaptured)
                _element.ReleaseMouseCapture();

            if (wasStarted && DragCompleted != null)
                DragCompleted(_element, new C1DragCompletedEventArgs(this, originalArgs, _pointerType, _cumulative));
        }

        private void OnPointerPressed(object sender, RoutedEventArgs e)
        {
            if (_pressed)
                return;

            // A press during an inertial glide ends it.
            if (_started)
                Complete(e);

            _pointerType = C1InputEventArgs.GetPointerType(e);
            var starting = new C1DragStartingEventArgs(this, e, _pointerType, _mode, _captureElementOnPointerPressed, _initialThreshold);
            if (DragStarting != null)
                DragStarting(_element, starting);
            if (starting.Cancel)
                return;

            _mode = starting.Mode;
            _captureElementOnPointerPressed = starting.CaptureElementOnPointerPressed;
            _initialThreshold = starting.InitialThreshold;

            _pressed = true;
            _origin = _lastPosition = C1InputEventArgs.GetPosition(e, null);
            _cumulative = new Point();
            _velocity = new Point();
            _lastMoveTicks = _clock.ElapsedMilliseconds;
            if (_captureElementOnPointerPressed && !(e is TouchEventArgs))
                _element.CaptureMouse();
        }

        private void OnPointerMoved(object sender, RoutedEventArgs e)
        {
            if (!_pressed)
                return;

            Point position = C1InputEventArgs.GetPosition(e, null);
            if (!_started)
            {
                double dx = position.X - _origin.X, dy = position.Y - _origin.Y;
                if (Math.Abs(dx) + Math.Abs(dy) < Math.Max(_initialThreshold, double.Epsilon))
                    return;

                _started = true;
                _direction = Math.Abs(dx) > 2 * Math.Abs(dy) ? C1DragDirection.Horizontal
                    : Math.Abs(dy) > 2 * Math.Abs(dx) ? C1DragDirection.Vertical
                    : C1DragDirection.Diagonal;
                if (DragStarted != null)
                    DragStarted(_element, new C1DragStartedEventArgs(this, e, _pointerType, C1InputEventArgs.GetPosition(e, _element), _direction));
                _lastPosition = _origin;
            }

            Point delta = Restrict(new Point(position.X - _lastPosition.X, position.Y - _lastPosition.Y));
            long now = _clock.ElapsedMilliseconds;
            double elapsed = Math.Max(1, now - _lastMoveTicks);
            _velocity = new Point(delta.X / elapsed, delta.Y / elapsed);
            _lastMoveTicks = now;
            _lastPosition = position;
            RaiseDelta(e, delta, false);
        }

        private void OnPointerReleased(object sender, RoutedEventArgs e)
        {
            if (!_pressed)
                return;

            _pressed = false;
            if (_element.IsMouseCaptured)
                _element.ReleaseMouseCapture();

            bool glide = _started && _mode.IsInertial()
                && Math.Abs(_velocity.X) + Math.Abs(_velocity.Y) > MinimumInertiaVelocity
                && _clock.ElapsedMilliseconds - _lastMoveTicks < 100;
            if (!glide)
            {
                Complete(e);
                return;
            }

            var inertia = new C1DragInertiaStartedEventArgs(this, e, _pointerType, _velocity, DefaultDeceleration);
            if (DragInertiaStarted != null)
                DragInertiaStarted(_element, inertia);
            _deceleration = inertia.DesiredDeceleration;
            _lastMoveTicks = _clock.ElapsedMilliseconds;
            CompositionTarget.Rendering += OnInertiaFrame;
        }

        private void OnLostCapture(object sender, MouseEventArgs e)
        {
            if (_pressed && _captureElementOnPointerPressed)
                Complete(e);
        }

        // Moves on by the velocity and slows it down each frame until the glide stops.
        private void OnInertiaFrame(object sender, EventArgs e)
        {
            long now = _clock.ElapsedMilliseconds;
            double elapsed = Math.Max(1, now - _lastMoveTicks);
            _lastMoveTicks = now;

            double speed = Math.Sqrt(_velocity.X * _velocity.X + _velocity.Y * _velocity.Y);
            double newSpeed = Math.Max(0, speed - _deceleration * elapsed);
            if (newSpeed < MinimumInertiaVelocity / 5 || speed == 0)
            {
                Complete(null);
                return;
            }

            _velocity = new Point(_velocity.X * newSpeed / speed, _velocity.Y * newSpeed / speed);
            RaiseDelta(null, new Point(_velocity.X * elapsed, _velocity.Y * elapsed), true);
        }

        private Point Restrict(Point delta)
        {
            bool x = _mode.TranslateX(), y = _mode.TranslateY();
            if (_direction == C1DragDirection.Horizontal && _mode.TranslateRailX())
                y = false;
            else if (_direction == C1DragDirection.Vertical && _mode.TranslateRailY())
                x = false;
            return new Point(x ? delta.X : 0, y ? delta.Y : 0);
        }

        private void RaiseDelta(RoutedEventArgs e, Point delta, bool isInertial)
        {
            _cumulative = new Point(_cumulative.X + delta.X, _cumulative.Y + delta.Y);
            if (DragDelta != null)
                DragDelta(_element, new C1DragDeltaEventArgs(this, e, _pointerType, delta, _cumulative, isInertial));
        }
    }
}
