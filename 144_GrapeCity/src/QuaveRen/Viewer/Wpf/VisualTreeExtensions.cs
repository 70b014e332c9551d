using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    /// <summary>
    /// Walks of the WPF visual tree that the viewer's views use (held in no part; written from their callers).
    /// </summary>
    internal static class VisualTreeExtensions
    {
        public static IEnumerable<DependencyObject> GetVisualChildren(this DependencyObject element)
        {
            var count = VisualTreeHelper.GetChildrenCount(element);
            for (var i = 0; i < count; i++)
                yield return VisualTreeHelper.GetChild(element, i);
        }

        public static IEnumerable<T> GetAllVisualChildrenAndSelf<T>(this DependencyObject element) where T : DependencyObject
        {
            if (element is T self)
                yield return self;
            foreach (var child in element.GetVisualChildren())
                foreach (var item in child.GetAllVisualChildrenAndSelf<T>())
                    yield return item;
        }

        public static IEnumerable<DependencyObject> GetVisualAncestorsAndSelf(this DependencyObject element)
        {
            for (var e = element; e != null; e = VisualTreeHelper.GetParent(e))
                yield return e;
        }

        /// <summary>The element's bounds in the other element's coordinates, or null when they share no visual tree.</summary>
        public static Rect? GetBoundsRelativeTo(this FrameworkElement element, Visual other)
        {
            try
            {
                return element.TransformToVisual(other).TransformBounds(new Rect(0, 0, element.ActualWidth, element.ActualHeight));
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>Runs the action once, after the element's next layout pass.</summary>
        public static void InvokeOnLayoutUpdated(this FrameworkElement element, Action action)
        {
            EventHandler handler = null;
            handler = (sender, e) =>
            {
                element.LayoutUpdated -= handler;
                action();
            };
            element.LayoutUpdated += handler;
        }
    }
}
