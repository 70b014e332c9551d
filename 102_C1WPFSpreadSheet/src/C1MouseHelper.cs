using System;
using System.Windows;
using System.Windows.Input;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Raises the mouse gestures an element has no event of its own for: a click (left button
    /// pressed and released on it), a double click, a context-menu request (right button up) and
    /// the wheel, with its delta and position, all on the given element.
    /// </summary>
    public class C1MouseHelper
    {
        private readonly UIElement _element;

        public C1MouseHelper(UIElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            _element = element;
            _element.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown), true);
            _element.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnMouseLeftButtonUp), true);
            _element.AddHandler(UIElement.MouseRightButtonUpEvent, new MouseButtonEventHandler(OnMouseRightButtonUp), true);
            _element.AddHandler(UIElement.MouseWheelEvent, new System.Windows.Input.MouseWheelEventHandler(OnMouseWheel), true);
        }

        private bool _leftButtonPressed;

        public event MouseEventHandler MouseClick;

        public event MouseButtonEventHandler MouseDoubleClick;

        public event MouseButtonEventHandler ContextMenuInvoked;

        public event EventHandler<MouseWheelEventArgs> MouseWheel;

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _leftButtonPressed = true;
            if (e.ClickCount == 2 && MouseDoubleClick != null)
                MouseDoubleClick(_element, e);
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_leftButtonPressed && MouseClick != null)
                MouseClick(_element, e);
            _leftButtonPressed = false;
        }

        private void OnMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (ContextMenuInvoked != null)
                ContextMenuInvoked(_element, e);
        }

        private void OnMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (MouseWheel == null)
                return;

            var args = new MouseWheelEventArgs(e.Delta, e.GetPosition(_element));
            MouseWheel(_element, args);
            if (args.Handled)
                e.Handled = true;
        }

        public void FinalizeMouse()
        {
            _element.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown));
            _element.RemoveHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnMouseLeftButtonUp));
            _element.RemoveHandler(UIElement.MouseRightButtonUpEvent, new MouseButtonEventHandler(OnMouseRightButtonUp));
            _element.RemoveHandler(UIElement.MouseWheelEvent, new System.Windows.Input.MouseWheelEventHandler(OnMouseWheel));
        }
    }
}
