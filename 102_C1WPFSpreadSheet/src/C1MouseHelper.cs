using System;
using System.Windows;
using System.Windows.Input;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Raises the mouse gestures an element has no event of its own for: a double click, a
    /// context-menu request (right button up) and the wheel, all on the given element.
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
            _element.AddHandler(UIElement.MouseRightButtonUpEvent, new MouseButtonEventHandler(OnMouseRightButtonUp), true);
            _element.AddHandler(UIElement.MouseWheelEvent, new MouseWheelEventHandler(OnMouseWheel), true);
        }

        public event MouseButtonEventHandler MouseDoubleClick;

        public event MouseButtonEventHandler ContextMenuInvoked;

        public event MouseWheelEventHandler MouseWheel;

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2 && MouseDoubleClick != null)
                MouseDoubleClick(_element, e);
        }

        private void OnMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (ContextMenuInvoked != null)
                ContextMenuInvoked(_element, e);
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (MouseWheel != null)
                MouseWheel(_element, e);
        }

        public void FinalizeMouse()
        {
            _element.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown));
            _element.RemoveHandler(UIElement.MouseRightButtonUpEvent, new MouseButtonEventHandler(OnMouseRightButtonUp));
            _element.RemoveHandler(UIElement.MouseWheelEvent, new MouseWheelEventHandler(OnMouseWheel));
        }
    }
}
