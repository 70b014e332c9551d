using System;
using System.Windows;
using System.Windows.Input;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Turns pinch gestures (manipulation events) and, where asked, Ctrl + mouse wheel on an element
    /// into zoom events: ZoomStarted, ZoomDelta with the scale and translation since the start, and
    /// ZoomCompleted. Each wheel notch scales by a tenth.
    /// </summary>
    public class C1ZoomHelper
    {
        private const double WheelNotch = 120;
        private const double WheelStep = 1.1;

        private readonly UIElement _element;
        private readonly bool _handleEvents;
        private double _wheelScale = 1;

        public C1ZoomHelper(UIElement element, bool zoomWithCtrlWheel = true, bool zoomWithPinch = true, bool handleEvents = true)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            _element = element;
            _handleEvents = handleEvents;
            if (zoomWithPinch)
            {
                _element.IsManipulationEnabled = true;
                _element.ManipulationStarted += OnManipulationStarted;
                _element.ManipulationDelta += OnManipulationDelta;
                _element.ManipulationCompleted += OnManipulationCompleted;
            }
            if (zoomWithCtrlWheel)
                _element.PreviewMouseWheel += OnMouseWheel;
        }

        public event EventHandler<C1ZoomStartedEventArgs> ZoomStarted;
        public event EventHandler<C1ZoomDeltaEventArgs> ZoomDelta;
        public event EventHandler<C1ZoomCompletedEventArgs> ZoomCompleted;

        private void OnManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            if (ZoomStarted != null)
                ZoomStarted(_element, new C1ZoomStartedEventArgs(e, C1PointerDeviceType.Touch, e.ManipulationOrigin, e.ManipulationContainer));
            e.Handled = _handleEvents;
        }

        private void OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            Vector scale = e.CumulativeManipulation.Scale;
            Vector translation = e.CumulativeManipulation.Translation;
            if (ZoomDelta != null)
                ZoomDelta(_element, new C1ZoomDeltaEventArgs(e, C1PointerDeviceType.Touch, (scale.X + scale.Y) / 2, new Point(translation.X, translation.Y)));
            e.Handled = _handleEvents;
        }

        private void OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            if (ZoomCompleted != null)
                ZoomCompleted(_element, new C1ZoomCompletedEventArgs(e, C1PointerDeviceType.Touch));
            e.Handled = _handleEvents;
        }

        // One wheel event is a whole zoom gesture: started, one delta and completed.
        private void OnMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (!KeyboardUtil.Ctrl)
                return;

            _wheelScale = Math.Pow(WheelStep, e.Delta / WheelNotch);
            if (ZoomStarted != null)
                ZoomStarted(_element, new C1ZoomStartedEventArgs(e, C1PointerDeviceType.Mouse, e.GetPosition(_element), _element));
            if (ZoomDelta != null)
                ZoomDelta(_element, new C1ZoomDeltaEventArgs(e, C1PointerDeviceType.Mouse, _wheelScale, new Point()));
            if (ZoomCompleted != null)
                ZoomCompleted(_element, new C1ZoomCompletedEventArgs(e, C1PointerDeviceType.Mouse));
            e.Handled = _handleEvents;
        }
    }

    public class C1ZoomStartedEventArgs : C1InputEventArgs
    {
        private readonly Point _origin;
        private readonly IInputElement _originContainer;

        internal C1ZoomStartedEventArgs(RoutedEventArgs originalArgs, C1PointerDeviceType pointerType, Point origin, IInputElement originContainer)
            : base(originalArgs, pointerType)
        {
            _origin = origin;
            _originContainer = originContainer;
        }

        /// <summary>Where the gesture started, relative to the element given.</summary>
        public new Point GetPosition(UIElement relativeTo)
        {
            var container = _originContainer as UIElement;
            if (container == null || relativeTo == null || container == relativeTo)
                return _origin;
            return container.TranslatePoint(_origin, relativeTo);
        }
    }

    public class C1ZoomDeltaEventArgs : C1InputEventArgs
    {
        internal C1ZoomDeltaEventArgs(RoutedEventArgs originalArgs, C1PointerDeviceType pointerType, double uniformCumulativeScale, Point cumulativeTranslation)
            : base(originalArgs, pointerType)
        {
            UniformCumulativeScale = uniformCumulativeScale;
            CumulativeTranslation = cumulativeTranslation;
        }

        /// <summary>The scale since the gesture started: 2 is twice the size it began at.</summary>
        public double UniformCumulativeScale { get; private set; }

        public Point CumulativeTranslation { get; private set; }
    }

    public class C1ZoomCompletedEventArgs : C1InputEventArgs
    {
        internal C1ZoomCompletedEventArgs(RoutedEventArgs originalArgs, C1PointerDeviceType pointerType)
            : base(originalArgs, pointerType)
        {
        }
    }
}
