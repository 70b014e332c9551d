using System.Windows;
using System.Windows.Input;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Base of the gesture events the helpers raise: wraps the mouse, stylus or touch event that
    /// caused it and tells which kind of device that was.
    /// </summary>
    public class C1InputEventArgs : RoutedEventArgs
    {
        public C1InputEventArgs(RoutedEventArgs originalArgs)
            : this(originalArgs, GetPointerType(originalArgs))
        {
        }

        internal C1InputEventArgs(RoutedEventArgs originalArgs, C1PointerDeviceType pointerType)
        {
            OriginalEventArgs = originalArgs;
            PointerDeviceType = pointerType;
            if (originalArgs != null)
                Source = originalArgs.Source;
        }

        public RoutedEventArgs OriginalEventArgs { get; private set; }

        public C1PointerDeviceType PointerDeviceType { get; private set; }

        public new object OriginalSource
        {
            get { return OriginalEventArgs != null ? OriginalEventArgs.OriginalSource : null; }
        }

        /// <summary>Setting it marks the original event handled too, so other handlers skip it.</summary>
        public new bool Handled
        {
            get { return base.Handled; }
            set
            {
                base.Handled = value;
                if (OriginalEventArgs != null && value)
                    OriginalEventArgs.Handled = true;
            }
        }

        public Point GetPosition(UIElement relativeTo)
        {
            return GetPosition(OriginalEventArgs, relativeTo);
        }

        /// <summary>The pointer position of a mouse, stylus or touch event relative to the element.</summary>
        public static Point GetPosition(RoutedEventArgs args, UIElement relativeTo)
        {
            var c1Args = args as C1InputEventArgs;
            if (c1Args != null)
                return c1Args.GetPosition(relativeTo);

            var touch = args as TouchEventArgs;
            if (touch != null)
                return touch.GetTouchPoint(relativeTo).Position;

            var stylus = args as StylusEventArgs;
            if (stylus != null)
                return stylus.GetPosition(relativeTo);

            var mouse = args as MouseEventArgs;
            if (mouse != null)
                return mouse.GetPosition(relativeTo);

            return Mouse.GetPosition(relativeTo);
        }

        public static bool GetIsHandled(RoutedEventArgs args)
        {
            return args != null && args.Handled;
        }

        /// <summary>Touch for touch events, Pen for stylus events or mouse events a stylus raised, else Mouse.</summary>
        public static C1PointerDeviceType GetPointerType(RoutedEventArgs args)
        {
            if (args is TouchEventArgs)
                return C1PointerDeviceType.Touch;

            var c1Args = args as C1InputEventArgs;
            if (c1Args != null)
                return c1Args.PointerDeviceType;

            if (args is StylusEventArgs || (args is MouseEventArgs && ((MouseEventArgs)args).StylusDevice != null))
                return C1PointerDeviceType.Pen;

            return C1PointerDeviceType.Mouse;
        }
    }
}
