/*
 * Static extension helpers for WPF controls, grouped into several areas: walking the visual and
 * logical trees (including across open popups), clipping, scrolling and hit testing, building
 * transforms between elements, creating data bindings, and reading or writing values through
 * dotted and indexed property paths by reflection. C1TransformToVisual calls GetTransformChain
 * once or twice to record the path between two elements. It then calls ProcessTransformChain to
 * turn each path into transforms. GetAccumulatedClip combines GetParentsPopup and
 * C1TransformToVisual to intersect every clip above an element. The only shared state is the
 * private binding marker, which lets SetBinding recognise and replace bindings it created earlier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Represents a set of extensions.
    /// </summary>
    public static class Extensions
    {
        #region FrameworkElement

        /// <summary>
        /// Gets the first parent of the specified type.
        /// </summary>
        /// <typeparam name="T">The type of parent to find.</typeparam>
        /// <param name="elem">The element to start searching from.</param>
        /// <returns>An element from the visual tree that is the first ascending parent of the specified type.</returns>
        public static T FindParent<T>(this FrameworkElement elem)
            where T : FrameworkElement
        {
            // A null element gives null; the element itself is never tested, only its ancestors.
            if (elem == null)
                return default(T);

            var e = elem;
            // The climb stops at the first visual parent that is not a FrameworkElement, so
            // ancestors above such a visual are never reached.
            while ((VisualTreeHelper.GetParent(e) as FrameworkElement) != null)
            {
                e = VisualTreeHelper.GetParent(e) as FrameworkElement;
                if (e is T)
                    return e as T;
            }

            return default(T);
        }

        /// <summary>
        /// Gets a list of all parents of this element.
        /// </summary>
        /// <param name="elem">The element to start searching upwards from.</param>
        /// <returns>
        /// A list of all elements containing specified element, from nearest to the furthest.
        /// </returns>
        public static IList<FrameworkElement> GetAllParents(this FrameworkElement elem)
        {
            // Ordered nearest first and excluding the element itself; the list is empty for a null
            // element or when the visual parent is not a FrameworkElement.
            var list = new List<FrameworkElement>();
            if (elem == null)
                return list;

            var e = elem;
            while ((VisualTreeHelper.GetParent(e) as FrameworkElement) != null)
            {
                e = VisualTreeHelper.GetParent(e) as FrameworkElement;
                list.Add(e);
            }

            return list;
        }

        /// <summary>
        /// Returns parents of specified element
        /// </summary>
        /// <param name="elem">Root element</param>
        /// <param name="includeSelf">Include in the result list root element</param>
        internal static IEnumerable<FrameworkElement> GetParents(this FrameworkElement elem, bool includeSelf = true)
        {
            // As an iterator this runs only when enumerated, so it sees the tree as it is at that
            // moment; with includeSelf left true the element comes first.
            if (elem == null)
                yield break;

            if (includeSelf)
                yield return elem;

            var e = elem;
            while ((VisualTreeHelper.GetParent(e) as FrameworkElement) != null)
            {
                e = VisualTreeHelper.GetParent(e) as FrameworkElement;
                yield return e;
            }
        }

        /// <summary>
        /// Gets a list of all children of this element.
        /// </summary>
        /// <param name="elem">The parent of the children to search.</param>
        /// <returns>
        /// A list of all elements within the specified element.
        /// </returns>
        internal static IEnumerable<T> GetAllChildren<T>(this FrameworkElement elem)
            where T : FrameworkElement
        {
            // For a null element the sequence holds one default (null) item rather than being
            // empty.
            if (elem == null)
            {
                yield return default(T);
                yield break;
            }

            // The start element is yielded itself when it matches, followed by descendants in
            // depth-first pre-order.
            if (elem is T)
                yield return (elem as T);

            for(var i = 0; i < VisualTreeHelper.GetChildrenCount(elem); i++)
            {
                var child = VisualTreeHelper.GetChild(elem, i) as FrameworkElement;

                // A child that is not a FrameworkElement is skipped together with its whole
                // subtree.
                if (child == null)
                    continue;

                foreach (var grandChild in GetAllChildren<T>(child))
                {
                    yield return grandChild;
                }
            }
        }

        /// <summary>
        /// Searches the element itself first and then each ancestor, so a group declared on the
        /// nearest element wins; a null root or no match gives null.
        /// </summary>
        public static VisualStateGroup GetVisualStateGroup(this FrameworkElement root, string groupName)
        {
            var parents = GetParents(root);

            foreach (var p in parents)
            {
                IList list = VisualStateManager.GetVisualStateGroups(p);
                foreach (var item in list)
                {
                    var group = item as VisualStateGroup;
                    if (group != null && group.Name == groupName)
                        return group;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns all parents including popup parents
        /// </summary>
        internal static List<FrameworkElement> GetParentsPopup(this FrameworkElement current)
        {
            // The list starts with the element passed in and ends with the topmost element
            // reached; a null start gives an empty list.
            var res = new List<FrameworkElement>();
            while (true)
            {
                if (current == null)
                {
                    break;
                }
                res.Add(current);
                var parent = VisualTreeHelper.GetParent(current) as FrameworkElement;
                if (parent != null)
                {
                    current = parent;
                }
                else
                {
                    // An element with no visual parent may be the Child of a Popup; if that popup
                    // is open, the walk resumes at the popup's logical parent, and the popup
                    // itself is not added.
                    var popup = current.Parent as Popup;
                    if (popup != null && popup.IsOpen)
                    {
                        current = (FrameworkElement)popup.Parent;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Gets root element of elements tree
        /// </summary>
        /// <param name="elem">Element of required tree</param>
        internal static FrameworkElement GetRoot(this FrameworkElement elem)
        {
            // Follows the logical Parent chain, not the visual tree, and stops at the first parent
            // that is not a FrameworkElement.
            var last = elem;
            while (last.Parent as FrameworkElement != null)
            {
                last = (FrameworkElement)last.Parent;
            }
            return last;
        }

        /// <summary>
        /// Removes an elements from a parent.
        /// </summary>
        /// <param name="elem">The element.</param>
        internal static void RemoveFromParent(this FrameworkElement elem)
        {
            if (elem == null)
                return;

            // How to detach depends on the visual parent's type; an element with no visual parent
            // is left alone.
            var parent = VisualTreeHelper.GetParent(elem);

            if (parent == null)
                return;

            // Each container type is emptied in its own way: panels and items controls lose only
            // this element, content hosts and popups get null, and a Border gets a new empty
            // Border as its child; any other parent type throws.
            if (parent is Panel)
            {
                (parent as Panel).Children.Remove(elem);
            }
            else if (parent is ContentControl)
            {
                (parent as ContentControl).Content = null;
            }
            else if (parent is ContentPresenter)
            {
                (parent as ContentPresenter).Content = null;
            }
            else if (parent is ItemsControl)
            {
                (parent as ItemsControl).Items.Remove(elem);
            }
            else if (parent is Border)
            {
                (parent as Border).Child = new Border();
            }
            else if (parent is Popup)
            {
                (parent as Popup).Child = null;
            }
            else
                throw new ArgumentException(string.Format("Cannot remove an element from a {0}", elem.Parent.GetType().Name));
        }

        internal static FrameworkElement FindChild(this FrameworkElement root, Predicate<FrameworkElement> pred)
        {
            // Breadth-first search that includes the root, so the shallowest match wins; elements
            // that are not FrameworkElement are not tested but their children are still queued,
            // and a null root returns null.
            var queue = new Queue<DependencyObject>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                var depObj = queue.Dequeue();
                if (depObj is FrameworkElement && pred(depObj as FrameworkElement))
                    return depObj as FrameworkElement;

                if (depObj != null)
                {
                    for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                    {
                        queue.Enqueue(VisualTreeHelper.GetChild(depObj, i));
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets clip bounds on elements tree
        /// </summary>
        /// <param name="element">Element of tree, which has popups as parent of elements</param>
        /// <param name="location">Pass Mouse.GetPosition(element) coordinates to get intersection with clip of popped element</param>
        /// <param name="clipParentRenderSize">Direct predicate on what clip do not include into search by bounds of RenderSize</param>
        internal static Rect GetAccumulatedClip(this FrameworkElement element, Point location, Predicate<FrameworkElement> clipParentRenderSize = null)
        {
            // The accumulated clip starts as the full size of the root visual and only shrinks as
            // each clip is intersected into it.
            var root = PlatformIndependent.C1GetRootVisual(element) as FrameworkElement;
            var accumClip = new Rect(0, 0, root.ActualWidth, root.ActualHeight);
            // Intersects a clip, given in a control's own coordinates and shifted by that
            // control's origin, with the running clip held in accumClip.
            Action<Rect, Point> rectClip = (clip, local) =>
            {
                clip.X += local.X;
                clip.Y += local.Y;
                // The new right and bottom edges are taken before X and Y change, because Right
                // and Bottom of accumClip depend on them. Example: running clip (0,0,800,600),
                // clip (0,0,200,100) at origin (50,40) gives (50,40,200,100).
                var x = Math.Min(accumClip.Right, clip.Right);
                var y = Math.Min(accumClip.Bottom, clip.Bottom);

                accumClip.X = Math.Max(accumClip.X, clip.X);
                accumClip.Y = Math.Max(accumClip.Y, clip.Y);
                // Width and height are clamped at zero because Rect rejects negative sizes;
                // disjoint rectangles give an empty overlap.
                accumClip.Width = Math.Max(x - accumClip.X, 0);
                accumClip.Height = Math.Max(y - accumClip.Y, 0);
            };

            // Covers the element and every ancestor, crossing open popups; the last entry is the
            // topmost element and is the coordinate space for all clips.
            var controls = element.GetParentsPopup();
            foreach (var control in controls)
            {
                // Origin of each control in the topmost element's coordinates, used to shift its
                // clips into that shared space.
                var point = control.C1TransformToVisual(controls.Last()).Transform(new Point(0, 0));
                if (control.Clip != null)
                {
                    rectClip(control.Clip.Bounds, point);
                }

                var layoutClip = LayoutInformation.GetLayoutClip(control);
                if (layoutClip != null)
                {
                    rectClip(layoutClip.Bounds, point);
                }
                // With no predicate every control's RenderSize also clips; a predicate can leave
                // some controls' render bounds out.
                if (clipParentRenderSize == null || clipParentRenderSize(control))
                    rectClip(new Rect(0, 0, control.RenderSize.Width, control.RenderSize.Height), point);
            }
            
            // Only the origin moves into coordinates relative to location; width and height reduce
            // to the accumulated ones. Example: clip (10,20,100,50) with location (4,5) gives
            // (6,15,100,50).
            return new Rect(
                accumClip.X - location.X,
                accumClip.Y - location.Y,
                (accumClip.Width + accumClip.X) - location.X - (accumClip.X - location.X),
                (accumClip.Height + accumClip.Y) - location.Y - (accumClip.Y - location.Y));
        }

        internal static Rect GetAccumulatedClip(this FrameworkElement element, Predicate<FrameworkElement> clipParentRenderSize = null)
        {
            // Also note that if the element isn't propertly parented, element.TransformToVisual()
            // will throw an exception. This usually means that the element wasn't properly
            // loaded, and thus should not be executed.
            // See http://forums.silverlight.net/forums/p/129903/288534.aspx

            var location = new Point();
            try
            {
                location = element.C1TransformToVisual(PlatformIndependent.C1GetRootVisual(element)).Transform(new Point(0, 0));
            }
            catch (ArgumentException)
            {
                return new Rect();
            }

            // location is the element's origin relative to the root visual, which the overload
            // above subtracts from the clip.
            return element.GetAccumulatedClip(location, clipParentRenderSize);
        }

        /// <summary>
        /// Stored as ConverterParameter on bindings made by SetBinding so that a later call can
        /// tell its own bindings apart from ones set elsewhere.
        /// </summary>
        private static object _bindingMarker = new object();

        /// <summary>
        /// Binds the element's input method enabled flag and preferred IME state to the same
        /// properties on source, so the element follows source.
        /// </summary>
        internal static void BindInputMethodProperties(this FrameworkElement element, FrameworkElement source)
        {
            #region IsInputMethodEnabled

            var binding = new Binding();
            binding.Source = source;
            binding.Path = new PropertyPath(InputMethod.IsInputMethodEnabledProperty);

            element.SetBinding(InputMethod.IsInputMethodEnabledProperty, binding);

            #endregion // IsInputMethodEnabled

            #region PreferredImeState

            binding = new Binding();
            binding.Source = source;
            binding.Path = new PropertyPath(InputMethod.PreferredImeStateProperty);

            element.SetBinding(InputMethod.PreferredImeStateProperty, binding);

            #endregion // PreferredImeState
        }

        internal static Size ActualSize(this FrameworkElement element)
        {
            return new Size(element.ActualWidth, element.ActualHeight);
        }

        /// <summary>
        /// Copies each plain Setter of the style into a local value; triggers, event setters and
        /// BasedOn styles are not applied.
        /// </summary>
        internal static void ApplyStyle(this FrameworkElement element, Style style)
        {
            foreach (var setter in style.Setters.OfType<Setter>())
            {
                var valueObj = setter.Value;

                // A DoubleCollection is rebuilt item by item so the element gets its own
                // collection instead of the instance held by the style.
                if (setter.Value is DoubleCollection)
                {
                    var newValue = new DoubleCollection();
                    foreach (var item in setter.Value as DoubleCollection)
                    {
                        var doubleValue = item;
                        newValue.Add(doubleValue);
                    }

                    valueObj = newValue;
                }

                element.SetValue(setter.Property, valueObj);
            }
        }

        /// <summary>
        /// Turns a lambda such as x =&gt; x.Owner.Name into the path "Owner.Name" and sets source
        /// as well; the assertions only run in debug builds.
        /// </summary>
        internal static Binding From<T>(this Binding binding, T source, Expression<Func<T, object>> expr)
        {
            // delayed Source and Path assignment currently not supported
            Debug.Assert(binding.Source == null);
            Debug.Assert(binding.Path == null || binding.Path.Path == "");

            binding.Source = source;
            binding.Path = new PropertyPath(GetPropertyPath(expr));

            return binding;
        }

        /// <summary>
        /// Same as above but leaves Source alone, so the binding resolves against the DataContext
        /// or whatever Source it already has.
        /// </summary>
        internal static Binding From<T>(this Binding binding, Expression<Func<T, object>> expr)
        {
            // delayed Path assignment currently not supported
            Debug.Assert(binding.Path == null || binding.Path.Path == "");

            binding.Path = new PropertyPath(GetPropertyPath(expr));

            return binding;
        }

        /// <summary>
        /// Both generic overloads turn the lambda into a path string and fall through to the
        /// internal overload, so they get its rule about existing values.
        /// </summary>
        public static void SetBinding<T>(this FrameworkElement target, DependencyProperty dp, T source, Expression<Func<T, object>> expr)
        {
            SetBinding(target, dp, source, GetPropertyPath(expr), null);
        }

        public static void SetBinding<T>(this FrameworkElement target, DependencyProperty dp, T source, Expression<Func<T, object>> expr, IValueConverter converter)
        {
            SetBinding(target, dp, source, GetPropertyPath(expr), converter);
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any call to it fails to compile.
        /// </summary>
        [Obsolete("Use generic overload instead in order to check sourceProperty existence at compilation time.", true)]
        public static void SetBinding(this FrameworkElement target, DependencyProperty dp, object source, string sourcePropertyName)
        {
            SetBinding(target, dp, source, sourcePropertyName, null);
        }

        internal static void SetBinding(this FrameworkElement target, DependencyProperty dp, object source, string sourcePropertyName, IValueConverter converter)
        {
            // A binding is set only when the property has no local value or already holds a
            // binding made here (recognised by the marker), so a value or binding set elsewhere is
            // never replaced.
            var currentValueOfProperty = target.ReadLocalValue(dp);
            var bindingExpr = currentValueOfProperty as BindingExpression;
            if (object.ReferenceEquals(currentValueOfProperty, DependencyProperty.UnsetValue)
                || (bindingExpr != null && object.ReferenceEquals(bindingExpr.ParentBinding.ConverterParameter, _bindingMarker)))
            {
                target.SetBinding(dp,
                    new Binding(sourcePropertyName)
                    {
                        Source = source,
                        Converter = converter,
                        ConverterParameter = _bindingMarker
                    });
                
                // clear same value setter from style, if any.
                if (target.Style != null
                    && target.Style.Contains(dp))
                {
                    target.ClearValue(dp);
                }
            }
        }

        /// <summary>
        /// Invalidates measure on the element and, recursively, on every FrameworkElement below it
        /// in the visual tree; children that are not FrameworkElement stop the descent.
        /// </summary>
        internal static void InvalidateVisualTree(this FrameworkElement target)
        {
            target.InvalidateMeasure();
            for(var i = 0; i < VisualTreeHelper.GetChildrenCount(target); i++)
            {
                var child = VisualTreeHelper.GetChild(target, i) as FrameworkElement;
                if (child != null)
                {
                    InvalidateVisualTree(child);
                }
            }
        }

        internal static void InvalidateVisualTree(this FrameworkElement target, FrameworkElement from)
        {
            // Invalidates measure from from upward, both ends included, stopping at target; if
            // target is not an ancestor of from, every ancestor up to the top is invalidated.
            var parents = from.GetParents();
            foreach (var parent in parents)
            {
                parent.InvalidateMeasure();

                if (parent == target)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Same recursion as InvalidateVisualTree, but invalidates arrange instead of measure.
        /// </summary>
        internal static void InvalidateVisualTreeArrange(this FrameworkElement target)
        {
            target.InvalidateArrange();
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(target); i++)
            {
                var child = VisualTreeHelper.GetChild(target, i) as FrameworkElement;
                if (child != null)
                {
                    InvalidateVisualTreeArrange(child);
                }
            }
        }

        /// <summary>
        /// Looks only at the style's own Setters, not at BasedOn styles or triggers.
        /// </summary>
        internal static bool Contains(this Style style, DependencyProperty dependencyProperty)
        {
            foreach (var setter in style.Setters.OfType<Setter>())
            {
                if (setter.Property == dependencyProperty)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion  // FrameworkElement

        #region ScrollViewer

        internal static void ScrollIntoView(this ScrollViewer sv, FrameworkElement elem)
        {
            // Transforming the current scroll offsets out of the element gives its position in
            // scroll content coordinates. Example: element at (30,10) in the viewport with
            // horizontal offset 100 gives (130,10).
            var current = (elem.C1TransformToVisual(sv).Transform(new Point(sv.HorizontalOffset, sv.VerticalOffset)));
            var rect = new Rect(current, new Point(current.X + elem.ActualWidth, current.Y + elem.ActualHeight));
            sv.ScrollIntoView(rect);
        }

        internal static void ScrollIntoView(this ScrollViewer sv, Rect r)
        {
            // Each axis scrolls only when needed: to the leading edge if the rectangle starts
            // before the offset, otherwise so the trailing edge lines up with the viewport end.
            // Example: offset 0, viewport 200, rectangle 150 to 260 scrolls to 60. When the
            // rectangle is wider than the viewport, its leading edge wins.
            if(sv.HorizontalOffset > r.Left)
            {
                sv.ScrollToHorizontalOffset(r.Left);
            }
            else if (sv.HorizontalOffset < r.Right - sv.ViewportWidth)
            {
                sv.ScrollToHorizontalOffset(r.Right - sv.ViewportWidth);
            }
            if (sv.VerticalOffset > r.Top)
            {
                sv.ScrollToVerticalOffset(r.Top);
            }
            else if (sv.VerticalOffset < r.Bottom - sv.ViewportHeight)
            {
                sv.ScrollToVerticalOffset(r.Bottom - sv.ViewportHeight);
            }
        }

        internal static bool IsVisible(this ScrollViewer sv, Rect r)
        {
            // True only when the whole rectangle, shifted by the viewer's left and top padding,
            // lies inside the viewport on both axes.
            return sv.HorizontalOffset <= r.Left + sv.Padding.Left && sv.HorizontalOffset >= r.Right - sv.ViewportWidth + sv.Padding.Left
                   && sv.VerticalOffset <= r.Top + sv.Padding.Top && sv.VerticalOffset >= r.Bottom - sv.ViewportHeight + sv.Padding.Top;
        }
        #endregion // ScrollViewer

        #region Run

        internal static Run Copy(this Run run)
        {
            // Copies only the listed font, text, language and decoration properties; the original
            // Run's other properties are not carried over.
            return new Run
            {
                FontFamily = run.FontFamily,
                FontSize = run.FontSize,
                FontStretch = run.FontStretch,
                FontStyle = run.FontStyle,
                FontWeight = run.FontWeight,
                Foreground = run.Foreground,
                Language = run.Language,
                Text = run.Text,
                TextDecorations = run.TextDecorations
            };
        }

        #endregion // Run

        #region System.Windows.Orientation

        internal static System.Windows.Controls.Orientation Opposite(this System.Windows.Controls.Orientation value)
        {
            // Any value other than Horizontal maps to Horizontal.
            if (value == System.Windows.Controls.Orientation.Horizontal)
                return System.Windows.Controls.Orientation.Vertical;
            return System.Windows.Controls.Orientation.Horizontal;
        }

        #endregion // System.Windows.Orientation

        #region Visibility

        internal static Visibility ToVisibility(this bool b)
        {
            // false maps to Collapsed, never to Hidden.
            return b ? Visibility.Visible : Visibility.Collapsed;
        }

        internal static bool ToBool(this Visibility v)
        {
            // Both Hidden and Collapsed give false.
            return v == Visibility.Visible;
        }

        #endregion // Visibility

        #region Object Reflection

        /// <summary>
        /// Typed reader: a null target gives default(T), an empty path returns the target itself
        /// when it is a T, and a value that is not a T throws on the cast.
        /// </summary>
        internal static T GetPropertyValue<T>(this object target, string path)
        {
            if (target == null)
                return default(T);

            if (string.IsNullOrEmpty(path))
            {
                if (target is T)
                    return (T)target;
                return default(T);
            }

            // For a custom type descriptor, a property whose name equals the whole path is read
            // directly and DBNull becomes default(T); with no match the reflection path below is
            // used.
            var customPropertyDescriptor = target as ICustomTypeDescriptor;

            if (customPropertyDescriptor != null)
            {

                foreach (PropertyDescriptor propertyDescriptor in customPropertyDescriptor.GetProperties())
                {
                    if (propertyDescriptor.Name == path)
                    {
                        object propertyValue = propertyDescriptor.GetValue(target);
                        return propertyValue == DBNull.Value ? default(T) : (T)propertyValue;
                    }
                }
            }

            // A null result, including a missing property, gives default(T).
            var value = GetPropertyValue(target, path);
            if (value == null)
                return default(T);

            return (T)value;
        }

        /// <summary>
        /// Resolves a path one segment at a time by calling itself, so "A.B[2]" reads A, then B,
        /// then the int indexer on B; a null target gives null and an empty path returns the
        /// target.
        /// </summary>
        internal static object GetPropertyValue(this object target, string path)
        {
            if (target == null)
                return null;

            if (string.IsNullOrEmpty(path))
                return target;

            // Dots are checked before brackets, so "A[0].B" splits at the dot first into "A[0]"
            // and then "B".
            if (path.Contains("."))
            {
                object propertyTarget = target.GetPropertyValue(path.Substring(0, path.IndexOf('.')));
                return propertyTarget.GetPropertyValue(path.Substring(path.IndexOf('.') + 1));
            }

            // For "Items[2]", part1 is "Items" and part2 is "2"; the property is read first, then
            // "[2]" is read on its value.
            if (path.Contains("["))
            {
                var part1 = path.Substring(0, path.IndexOf('['));
                var part2 = path.Substring(path.IndexOf('[') + 1, path.IndexOf(']') - path.IndexOf('[') - 1);
                PropertyInfo pi = null;
                int index;
                // A numeric index uses the indexer that takes an int; a bare "[2]" targets the
                // current object's indexer.
                if (int.TryParse(part2, out index))
                {
                    if (string.IsNullOrEmpty(part1))
                    {
                        pi = target.GetType().GetProperty("Item", new Type[] { typeof(int) });
                        return pi.GetValue(target, new object[] { index });
                    }

                    var propertyTarget = target.GetPropertyValue(part1);
                    return propertyTarget.GetPropertyValue(path.Substring(path.IndexOf('['), path.IndexOf(']') - path.IndexOf('[') + 1));
                }

                // Any text that does not parse as an int is passed as a string key, so "[Name]"
                // calls the indexer that takes a string.
                if (string.IsNullOrEmpty(part1))
                {
                    pi = target.GetType().GetProperty("Item", new Type[] { typeof(string) });
                    return pi.GetValue(target, new object[] { part2 });
                }

                var obj = target.GetPropertyValue(part1);
                return obj.GetPropertyValue(path.Substring(path.IndexOf('['), path.IndexOf(']') - path.IndexOf('[') + 1));
            }

            // A plain name is read as a public property; an unknown name gives null.
            var type = target.GetType();
            var propertyInfo = type.GetProperty(path);
            if (propertyInfo == null)
                return null;
            return propertyInfo.GetValue(target, null);
        }

        /// <summary>
        /// Follows the same path rules as GetPropertyValue, reading every segment except the last
        /// and then writing the last through the converting SetValue below; a null target or empty
        /// path does nothing.
        /// </summary>
        internal static void SetPropertyValue<T>(this object target, string path, T value, IValueConverter converter, object converterParameter, CultureInfo culture)
        {
            if (target == null || string.IsNullOrEmpty(path))
                return;

            if (path.Contains("."))
            {
                var propertyTarget = target.GetPropertyValue(path.Substring(0, path.IndexOf('.')));
                propertyTarget.SetPropertyValue(path.Substring(path.IndexOf('.') + 1), value, converter, converterParameter, culture);
                return;
            }

            if (path.Contains("["))
            {
                var part1 = path.Substring(0, path.IndexOf('['));
                var part2 = path.Substring(path.IndexOf('[') + 1, path.IndexOf(']') - path.IndexOf('[') - 1);
                PropertyInfo pi = null;
                int index;
                if (int.TryParse(part2, out index))
                {
                    if (string.IsNullOrEmpty(part1))
                    {
                        pi = target.GetType().GetProperty("Item", new Type[] { typeof(int) });
                        pi.SetValue(target, value, new object[] { index }, converter, converterParameter, culture);
                    }
                    else
                    {
                        var propertyTarget = target.GetPropertyValue(part1);
                        propertyTarget.SetPropertyValue(path.Substring(path.IndexOf('['), path.IndexOf(']') - path.IndexOf('[') + 1), value, converter, converterParameter, culture);
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(part1))
                    {
                        pi = target.GetType().GetProperty("Item", new Type[] { typeof(string) });
                        pi.SetValue(target, value, new object[] { part2 }, converter, converterParameter, culture);
                    }
                    else
                    {
                        var obj = target.GetPropertyValue(part1);
                        obj.SetPropertyValue(path.Substring(path.IndexOf('['), path.IndexOf(']') - path.IndexOf('[') + 1), value, converter, converterParameter, culture);
                    }
                }
            }
            else
            {
                // A plain name is written as a public property of the target's runtime type.
                var type = target.GetType();
                var propertyInfo = type.GetProperty(path);
                propertyInfo.SetValue(target, value, null, converter, converterParameter, culture);
            }
        }

        internal static void SetValue(this PropertyInfo propertyInfo, object target, object value, object[] index, IValueConverter converter, object converterParameter, CultureInfo culture)
        {
            // The converter runs only when the value's exact runtime type differs from the
            // property type, so even a subclass value is converted; with no converter the value is
            // set as is.
            if (converter != null && propertyInfo.PropertyType != value.GetType())
            {
                value = converter.Convert(value, propertyInfo.PropertyType, converterParameter, culture);
            }

            propertyInfo.SetValue(target, value, index);
        }

        public static T New<T>(this Type type)
        {
            // Looks up a public constructor with no parameters and throws
            // InvalidOperationException when there is none.
            var ctr = type.GetConstructor(new Type[0]);
            if (ctr == null)
                throw new InvalidOperationException(string.Format("Cannot find a default constructor for type {0}", type.FullName));

            var res = (T)ctr.Invoke(new object[0]);
            return res;
        }

        public static T New<T>(this Type type, Action<T> initializers)
        {
            // The initializer, when given, runs on the new instance before it is returned.
            var res = Extensions.New<T>(type);

            if (initializers != null)
            {
                initializers(res);
            }

            return res;
        }
        
        #endregion // Object Reflection

        #region Type

        public static Type GetNonNullableType(this Type type)
        {
            // For a Nullable type the underlying type is returned, for example int? gives int; any
            // other type is returned unchanged.
            if (IsNullableType(type))
            {
                return type.GetGenericArguments()[0];
            }
            return type;
        }

        public static bool IsNullableType(this Type type)
        {
            return type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
        }

        public static bool IsNumeric(this Type type)
        {
            // The type must match exactly, so Nullable numeric types, char and enums all give
            // false.
            return type == typeof(Double) || type == typeof(Single) ||
                   type == typeof(Int32) || type == typeof(UInt32) ||
                   type == typeof(Int64) || type == typeof(UInt64) ||
                   type == typeof(Int16) || type == typeof(UInt16) ||
                   type == typeof(SByte) || type == typeof(Byte) ||
                   type == typeof(Decimal);
        }

        public static bool IsNumericIntegral(this Type type)
        {
            return type == typeof(Int32) || type == typeof(UInt32) ||
                   type == typeof(Int64) || type == typeof(UInt64) ||
                   type == typeof(Int16) || type == typeof(UInt16) ||
                   type == typeof(SByte) || type == typeof(Byte);
        }

        public static bool IsNumericIntegralSigned(this Type type)
        {
            return type == typeof(Int32) ||
                   type == typeof(Int64) ||
                   type == typeof(Int16) ||
                   type == typeof(SByte);
        }

        public static bool IsNumericIntegralUnsigned(this Type type)
        {
            return type == typeof(UInt32) ||
                   type == typeof(UInt64) ||
                   type == typeof(UInt16) ||
                   type == typeof(Byte);
        }

        public static bool IsNumericNonIntegral(this Type type)
        {
            return type == typeof(Double) || type == typeof(Single) ||
                   type == typeof(Decimal);
        }

        #endregion // Type

        #region EnumList

        public static IList<T> GetEnumValues<T>(this Type enumType)
        {
            // A null type throws ArgumentNullException and a type that is not an enum throws
            // InvalidOperationException.
            if (enumType == null)
                throw new ArgumentNullException("enumType");
            if (!enumType.IsEnum)
                throw new InvalidOperationException(string.Format("{0} should be a an EnumType", enumType.Name));

            var values = new List<T>();
            // An enum's public fields include an instance field marked as a special name; that
            // field is skipped so only the declared members remain.
            var fields = enumType.GetFields();
            foreach (var field in fields)
            {
                if (!field.IsSpecialName)
                {
                    var value = (T)field.GetValue(enumType);
                    // Members that share a value are added only once, so aliases do not repeat.
                    if (!values.Contains(value))
                    {
                        values.Add(value); 
                    }
                }
            }
            return values;
        }

        #endregion // EnumList

        #region Popup

        /// <summary>
        /// Binds relativeElement of popup to position changes.
        /// </summary>
        /// <remarks>
        /// Binds relativeElement of popup to position changes, applies specified matching locations for the given <see cref="FrameworkElement"/> source and popup itself, when they are intersected.
        /// Then gets on load ActualWidth and ActualHeight of popup to apply appropriate matching to popup location and offsets.
        /// </remarks>
        public static void MakeRelative(this Popup popup, FrameworkElement relativeElement, Func<List<AnchorMatching>> getLocations)
        {
            // Constructs a C1RelativePopup from the arguments and discards the reference; this
            // method keeps no state of its own.
            new C1RelativePopup(relativeElement, getLocations, popup);
        }

        /// <summary>
        /// Does the same, but gets additional Func for getting position of a Popup
        /// </summary>
        public static void MakeRelative(this Popup popup, FrameworkElement relativeElement, Func<List<AnchorMatching>> getLocations, Func<Point> getPosition, Func<Point> getReferencePosition)
        {
            new C1RelativePopup(relativeElement, getLocations, getPosition, getReferencePosition, popup);
        }

        internal static void MakeRelative(this Popup popup, FrameworkElement relativeElement, Func<List<AnchorMatching>> getLocations, bool ignoreFlowDirection)
        {
            new C1RelativePopup(relativeElement, getLocations, popup, ignoreFlowDirection);
        }

        internal static void MakeRelative(this Popup popup, FrameworkElement relativeElement, Func<List<AnchorMatching>> getLocations, Func<Point> getPosition, Func<Point> getReferencePosition, bool ignoreFlowDirection)
        {
            new C1RelativePopup(relativeElement, getLocations, getPosition, getReferencePosition, popup, ignoreFlowDirection);
        }

        #endregion

        #region Uri
        public static Uri GetAbsoluteUri(string uriString)
        {
            if (!uriString.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                if (uriString.StartsWith("/"))
                {
                    uriString = uriString.Substring(1);
                }

                // When hosted in a browser the base is the page source; otherwise it is the
                // location of the entry assembly.
                var absoluteUri = (BrowserInteropHelper.IsBrowserHosted) ? BrowserInteropHelper.Source : new Uri(Assembly.GetEntryAssembly().Location);
                string appPath = absoluteUri.AbsoluteUri.Split('#')[0];
                int index = appPath.LastIndexOf('/');

                uriString = appPath.Substring(0, index + 1) + uriString;
            }
            return new Uri(uriString, UriKind.Absolute);
        }
        #endregion // Uri

        /// <summary>
        /// Follows one child index per level. Example: indices 0 and 1 return the second child of
        /// the first child; with no indices the object itself is returned.
        /// </summary>
        internal static DependencyObject GetVisualPath(this DependencyObject obj, params int[] childIndices)
        {
            for (var i = 0; i < childIndices.Length; i++)
            {
                obj = VisualTreeHelper.GetChild(obj, childIndices[i]);
            }
            return obj;
        }

        /// <summary>
        /// Sets a two-way binding on source's property whose Source is target, so the two values
        /// stay in step both ways.
        /// </summary>
        internal static void Bind(FrameworkElement source, DependencyProperty sourceDProperty, FrameworkElement target, string targetPropertyPath)
        {
            source.SetBinding(
                sourceDProperty, new Binding(targetPropertyPath) { Mode = BindingMode.TwoWay, Source = target }
                );
        }

        /// <summary>
        /// Delegates directly to the point-based HitTest below.
        /// </summary>
        internal static IEnumerable<UIElement> HitTestProjectionWorkaround(this UIElement element, Point intersectingPoint)
        {
            return element.HitTest(intersectingPoint);
        }

        /// <summary>
        /// Climbs visual parents and, at the top of a tree, continues from a Popup that is the
        /// logical parent; the result is null when the last object reached is not a UIElement.
        /// </summary>
        internal static UIElement GetTopMostParent(this UIElement element)
        {
            DependencyObject target = element;
            while (true)
            {
                var parent = VisualTreeHelper.GetParent(target);
                if (parent is UIElement)
                    target = parent as UIElement;
                else if (parent != null)
                    target = parent;
                else
                {
                    var fw = target as FrameworkElement;
                    if (fw == null)
                        break;

                    if (fw.Parent is Popup)
                        target = fw.Parent;
                    else
                        break;
                }
            }

            return target as UIElement;
        }

        internal static IEnumerable<UIElement> HitTest(this UIElement element, Point intersectingPoint)
        {
            var hitResult = new List<UIElement>();
            if (element == null)
                return hitResult;

            var top = PlatformIndependent.C1GetRootVisual(element);
            if (top == null)
                return hitResult;
            // The point is taken in root visual coordinates and translated into the element's own
            // coordinates before the input hit test.
            var posOnRoot = top.TranslatePoint(intersectingPoint, element);

            var parent = element.InputHitTest(posOnRoot) as DependencyObject;

            // The result list runs from the deepest hit upward and stops once the element itself
            // is added; a miss gives an empty list.
            if (parent != null)
            {
                UIElement ui;
                do
                {
                    ui = parent as UIElement;
                    if (ui != null)
                        hitResult.Add(ui);

                    // Content elements such as text elements are not visuals, so their logical
                    // Parent is used instead of the visual parent.
                    var contentElement = parent as FrameworkContentElement;
                    if (contentElement != null)
                    {
                        parent = contentElement.Parent;
                    }
                    else
                    {
                        // VisualTreeHelper.GetParent throws for objects that are not visuals; that
                        // ends the walk instead of failing the hit test.
                        try
                        {
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                        catch
                        {
                            parent = null;
                        }
                    }
                } while (!Equals(ui, element) && parent != null);
            }

            return hitResult;
        }

        internal static IEnumerable<UIElement> HitTest(this UIElement element, Rect intersectingRect)
        {
            var hitResult = new List<UIElement>();
            if (element == null)
                return hitResult;

            var top = PlatformIndependent.C1GetRootVisual(element);
            if (top == null)
                return hitResult;
            
            // The rectangle's top left corner is moved from root coordinates into the element's
            // coordinates, keeping its size.
            Rect rect = new Rect(top.TranslatePoint(intersectingRect.TopLeft, element), intersectingRect.Size);
            DependencyObject hitResultO = null;
            // The filter skips any hidden, not hit-test visible or disabled element together with
            // its children; the result callback keeps only the first hit and stops.
            VisualTreeHelper.HitTest(element, filterTarget => 
                {
                    var ui = filterTarget as UIElement;
                    if (ui != null && (!ui.IsVisible || !ui.IsHitTestVisible || !ui.IsEnabled))
                    {
                        return HitTestFilterBehavior.ContinueSkipSelfAndChildren;
                    }
                    return HitTestFilterBehavior.Continue;
                }, 
                result =>
                {
                    hitResultO = result.VisualHit;
                    return HitTestResultBehavior.Stop;
                }, 
                new GeometryHitTestParameters(new RectangleGeometry(rect)));

            if (hitResultO != null)
            {
                UIElement hitElement;
                do
                {
                    hitElement = hitResultO as UIElement;
                    if (hitElement != null)
                        hitResult.Add(hitElement);

                    // As in the point overload, hits are collected from the deepest upward until
                    // the element itself is added.
                    hitResultO = VisualTreeHelper.GetParent(hitResultO);
                } while (!Equals(hitElement, element) && hitResultO != null);
            }

            return hitResult;
        }

        /// <summary>
        /// Builds a transform from element coordinates to visual coordinates, crossing popups; a
        /// null visual means the root visual, and any exception yields an identity transform.
        /// </summary>
        public static GeneralTransform C1TransformToVisual(this UIElement element, UIElement visual)
        {
            try
            {
                if (visual == null)
                    visual = PlatformIndependent.C1GetRootVisual(element);

                if (visual == null)
                    return new MatrixTransform() { Matrix = Matrix.Identity };

                // Determine the transform chains leading up to and including both root and element
                IList<Visual> pathToVisual;
                IList<Transform> nonStandardTransforms;
                // True when visual is element itself or one of its ancestors. pathToVisual then
                // holds the chain from element up to visual, and nonStandardTransforms holds a
                // popup hop transform or null for each link.
                bool visualIsAncestor = GetTransformChain(element, new UIElement[] { visual }, out pathToVisual, out nonStandardTransforms);

                IList<Visual> pathToElement = null;
                IList<Transform> inverseTransformsFromElement = null;
                int index;
                // When visual is an ancestor the whole chain is used; otherwise a second chain is
                // walked up from visual until it meets pathToVisual. If they never meet, identity
                // is returned, and index ends just past the shared ancestor.
                if (visualIsAncestor)
                {
                    index = pathToVisual.Count;
                }
                else
                {
                    // Determine the boundary at which the paths diverge and perform a hit test to see if
                    // the two paths cross.  If they don't cross, the elements must be in different trees,
                    // and no transform relationship exists.
                    if (!GetTransformChain(visual, pathToVisual, out pathToElement, out inverseTransformsFromElement))
                        return Transform.Identity;

                    index = pathToVisual.IndexOf(pathToElement[pathToElement.Count - 1]) + 1;
                }

                // Create the transform in two parts and then combine to form one TransformGroup.
                // One part moves from the element to the root if it is an ancestor, or to the branching point
                // with the 'visual' element if it is not.
                // The other part (if needed) moves from the branching point down to the 'visual' element.

                TransformGroup combinedTransformGroup = new TransformGroup();
                // First half: from element up to visual, or up to the shared ancestor.
                ProcessTransformChain(combinedTransformGroup, pathToVisual, nonStandardTransforms, index);

                // Second half: from visual up to the shared ancestor; each transform added for it
                // is then replaced by its inverse so it maps downward instead of upward.
                if (!visualIsAncestor)
                {
                    TransformCollection childCollection = combinedTransformGroup.Children;
                    int lastEntry = childCollection.Count;
                    ProcessTransformChain(combinedTransformGroup, pathToElement, inverseTransformsFromElement, pathToElement.Count);

                    // Inverse the second half of the transformation: as we move down the tree with this component,
                    // we're decreasing the effect of the transform, so we must divide by it, instead
                    // of multiply.

                    for (int i = lastEntry; i < childCollection.Count; i++)
                        childCollection[i] = childCollection[i].Inverse as Transform;
                }

                // Optimization
                if (combinedTransformGroup.Children.Count == 1)
                    return combinedTransformGroup.Children[0];

                // With no entries, for example when element and visual are the same, the empty
                // group acts as identity.
                return combinedTransformGroup;
            }
            catch
            {
                return new MatrixTransform() { Matrix = Matrix.Identity };
            }
        }

        /// <summary>
        /// Walks upward from descendant, moving to the logical Popup parent whenever an element is
        /// a popup's child and to the visual parent otherwise; true when ancestor is reached,
        /// including when both are the same object.
        /// </summary>
        internal static bool IsAncestorOfPopupAware(this UIElement ancestor, DependencyObject descendant)
        {
            while (true)
            {
                if (descendant == null)
                    return false;

                if (ancestor == descendant)
                    return true;

                var el = descendant as FrameworkElement;
                if (el != null)
                {
                    var parentPopup = el.Parent as Popup;
                    if (parentPopup != null)
                    {
                        descendant = parentPopup;
                        continue;
                    }
                }

                descendant = VisualTreeHelper.GetParent(descendant);
            }
        }

        /// <summary>
        /// Records the chain from transformSource upward together with a parallel list of
        /// transforms. Null marks an ordinary parent link for ProcessTransformChain to measure
        /// later, and identity or a translation marks a popup hop. Returns true as soon as a target
        /// is reached.
        /// </summary>
        private static bool GetTransformChain(Visual transformSource,
            IList<Visual> transformTargets,
            out IList<Visual> parentChain,
            out IList<Transform> nonStandardTransforms)
        {
            parentChain = new List<Visual>();
            nonStandardTransforms = new List<Transform>();
            parentChain.Add(transformSource);

            // When the source is itself a target, the chain has one entry marked identity.
            if (transformTargets.IndexOf(transformSource) >= 0)
            {
                nonStandardTransforms.Add(Transform.Identity);
                return true;
            }

            nonStandardTransforms.Add(null);

            Visual child = transformSource;
            Visual parent = (Visual)VisualTreeHelper.GetParent(child);

            while (parent != null)
            {
                Popup childPopup = child as Popup;
                Popup parentPopup = parent as Popup;
                
                Transform transform = null;
                Visual nextParent = null;

                // A popup node contributes its horizontal and vertical offsets as a translation,
                // or identity when both are zero.
                if (childPopup != null)
                {
                    transform =
                        childPopup.HorizontalOffset == 0 && childPopup.VerticalOffset == 0
                            ? Transform.Identity
                            : new TranslateTransform(
                                childPopup.HorizontalOffset, childPopup.VerticalOffset);
                }
                else if (parentPopup != null)
                {
                    transform = Transform.Identity;
                    nextParent = parentPopup.PlacementTarget;
                }

                if (nextParent == null)
                    nextParent = (Visual)VisualTreeHelper.GetParent(parent);

                // A parent with no visual parent may be a popup's logical child; the walk then
                // continues to that popup.
                if (nextParent == null && parentPopup == null)
                {
                    var popup = (parent as FrameworkElement).Parent as Popup;
                    if (popup != null)
                        nextParent = popup;
                }

                parentChain.Add(parent);
                nonStandardTransforms.Add(transform);

                // Reaching any target ends the walk with success; running out of parents returns
                // false.
                if (transformTargets.IndexOf(parent) >= 0)
                    return true;

                child = parent;
                parent = nextParent;
            }

            return false;
        }

        /// <summary>
        /// Turns one recorded chain into transforms, treating chainLength entries from the start.
        /// Ordinary runs between popup hops become one TransformToAncestor each, and each hop
        /// transform is added between them.
        /// </summary>
        private static void ProcessTransformChain(
            TransformGroup transformGroup,
            IList<Visual> elementChain,
            IList<Transform> nonStandardTransforms,
            int chainLength)
        {
            Debug.Assert(chainLength <= elementChain.Count);

            Visual currentRoot = elementChain[0];
            Visual previousElement = currentRoot;
            TransformCollection transformsOut = transformGroup.Children;

            // Example: chain E, A, P, B with transforms null, null, T, null and length 4 gives E
            // to A, then T, then P to B. At P the run from E ends at the previous element, A,
            // before T is added, and the final run from P closes at B.
            for (int i = chainLength - 1, forwardIdx = 1; forwardIdx <= i; forwardIdx++)
            {
                Transform transform = nonStandardTransforms[forwardIdx];
                Visual element = elementChain[forwardIdx];

                if (transform != null)
                {
                    if (currentRoot != previousElement)
                        AddToTransformCollection(transformsOut,
                            currentRoot.TransformToAncestor(previousElement));

                    currentRoot = element;
                    transformsOut.Add(transform);
                }
                else if (forwardIdx == i)
                    AddToTransformCollection(transformsOut,
                        currentRoot.TransformToAncestor(element));

                previousElement = element;
            }
        }

        /// <summary>
        /// Flattens a TransformGroup into its children so the output collection never holds nested
        /// groups.
        /// </summary>
        private static void AddToTransformCollection(TransformCollection transformCollection,
            GeneralTransform transform)
        {
            TransformGroup group = transform as TransformGroup;
            if (group != null)
            {
                foreach (Transform innerTransform in group.Children)
                    transformCollection.Add(innerTransform);
            }
            else
                transformCollection.Add((Transform)transform);
        }

        /// <summary>
        /// Writes the focused element's name, or "no-name", with its type name to debug output, or
        /// "null" when nothing has keyboard focus; Debug.WriteLine runs only in debug builds.
        /// </summary>
        internal static void WriteFocusedElement()
        {
            var el = PlatformIndependent.GetKeyboardFocusedElement();

            var name = el == null ? null : (string)el.GetValue(FrameworkElement.NameProperty);
            var elname = string.IsNullOrEmpty(name)
                ? "no-name"
                : name;

            var focusInfo = el == null
                    ? "null"
                    : string.Format("{0} ({1})", elname, el.GetType().Name);

            Debug.WriteLine("Focus= {0}", focusInfo);
        }

        #region Mouse capturing

        /// <summary>
        /// If any element already holds the capture, no new capture is tried and the result says
        /// whether that element is this one; otherwise capture is tried only while the left or
        /// right button is pressed.
        /// </summary>
        internal static bool TryCaptureMouse(this UIElement element)
        {
            if (Mouse.Captured != null)
                return Mouse.Captured == element;
            if (Mouse.LeftButton != MouseButtonState.Pressed && Mouse.RightButton != MouseButtonState.Pressed)
                return false;

            return element.CaptureMouse();
        }

        #endregion // Mouse capturing

        #region Items host

        /// <summary>
        /// Yields one entry per visual child, null for children that are not FrameworkElement.
        /// </summary>
        internal static IEnumerable<FrameworkElement> GetVisualChildren(this FrameworkElement node)
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(node); i++)
            {
                yield return (VisualTreeHelper.GetChild(node, i) as FrameworkElement);
            }
        }

        /// <summary>
        /// Depth-first over the visual tree. A child that is not a FrameworkElement is yielded as
        /// null and its subtree is skipped.
        /// </summary>
        internal static IEnumerable<FrameworkElement> GetLogicalDescendents(this FrameworkElement node)
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(node); i++)
            {
                var child = (VisualTreeHelper.GetChild(node, i) as FrameworkElement);
                yield return child;

                if (child == null)
                    continue;

                foreach (var grandchild in child.GetLogicalDescendents())
                {
                    yield return grandchild;
                }
            }
        }

        /// <summary>
        /// Throws for a null control and returns null when no panel can be found.
        /// </summary>
        internal static System.Windows.Controls.Panel GetItemsHost(this System.Windows.Controls.ItemsControl control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            // When the first item has a generated container, that container's visual parent is
            // taken as the panel.
            var item = control.ItemContainerGenerator.ContainerFromIndex(0);
            if (item != null)
            {
                return VisualTreeHelper.GetParent(item) as System.Windows.Controls.Panel;
            }
            // Otherwise it searches the first visual child's subtree for an ItemsPresenter and
            // takes its first visual child as the panel, which also covers a control with no
            // generated containers.
            var container = control.GetVisualChildren().FirstOrDefault();
            if (container != null)
            {
                var p = container.GetLogicalDescendents().OfType<System.Windows.Controls.ItemsPresenter>().FirstOrDefault();
                if (p != null && VisualTreeHelper.GetChildrenCount(p) > 0)
                {
                    return VisualTreeHelper.GetChild(p, 0) as System.Windows.Controls.Panel;
                }
            }
            return null;
        }

        #endregion // Items host

        #region Point

        /// <summary>
        /// Euclidean distance. Example: (0,0) to (3,4) gives 5.
        /// </summary>
        public static double Distance(this Point p1, Point p2)
        {
            return Math.Sqrt(Math.Pow(p2.X - p1.X, 2) + Math.Pow(p2.Y - p1.Y, 2));
        }

        #endregion // Point

        #region IEnumerable<>

        /// <summary>
        /// Stops at the first value found in the list; with no values the result is false.
        /// </summary>
        public static bool ContainsAny<T>(this List<T> list, params T[] values)
        {
            var result = false;
            foreach (var t in values)
            {
                result = list.Contains(t);
                if (result)
                    break;
            }

            return result;
        }

        #endregion // IEnumerable<>

        #region Expression Helpers

        /// <summary>
        /// Walks the lambda body down to its parameter and gathers member names from the outermost
        /// inward, so they are reversed at the end. Example: x =&gt; x.Owner.Name gathers "Name",
        /// "Owner" and returns "Owner.Name".
        /// </summary>
        internal static string GetPropertyPath<T>(Expression<Func<T, object>> expression)
        {
            IList<string> propertyNames = new List<string>();

            System.Linq.Expressions.Expression propertyOwner = expression.Body;

            while (propertyOwner.NodeType != ExpressionType.Parameter)
            {
                switch (propertyOwner.NodeType)
                {
                    case ExpressionType.Convert:
                    case ExpressionType.MemberAccess:
                        // A Convert node appears when a value-type member is boxed to object; its
                        // operand is taken as the member access.
                        MemberExpression innerMemberExpression = (propertyOwner.NodeType == ExpressionType.MemberAccess) ?
                            (MemberExpression)propertyOwner :
                            (MemberExpression)((UnaryExpression)propertyOwner).Operand;

                        // Only properties and fields may appear in the path; other member kinds
                        // throw InvalidOperationException.
                        if (innerMemberExpression.Member.MemberType != MemberTypes.Property && innerMemberExpression.Member.MemberType != MemberTypes.Field)
                        {
                            throw new InvalidOperationException("The member '" + innerMemberExpression.Member.Name + "' is a " + innerMemberExpression.Member.MemberType + " but a Property or Field is expected.");
                        }

                        propertyNames.Add(innerMemberExpression.Member.Name);

                        propertyOwner = innerMemberExpression.Expression;
                        break;

                    // Method calls, and any node other than member access or conversion
                    // (constants, for example), throw InvalidOperationException, so only plain
                    // member chains on the parameter are accepted.
                    case ExpressionType.Call:
                        MethodCallExpression innerMethodCallExpression = (MethodCallExpression)propertyOwner;
                        throw new InvalidOperationException("The member '" + innerMethodCallExpression.Method.Name + "' is a method call but a Property or Field was expected.");

                    default:
                        throw new InvalidOperationException("The expression NodeType '" + propertyOwner.NodeType + "' is not supported, expected MemberAccess, Convert, or Call.");
                }
            }

            return string.Join(".", propertyNames.Reverse().ToArray());
        }

        #endregion  // Expression Helpers

        #region Visual Or Logical Parent

        /// <summary>
        /// The visual parent is preferred; the logical Parent is used only when there is no visual
        /// parent, and an object that is not a FrameworkElement then gives null.
        /// </summary>
        internal static DependencyObject GetVisualOrLogicalParent(this DependencyObject obj)
        {
            var visualParent = VisualTreeHelper.GetParent(obj);
            if (visualParent != null)
                return visualParent;

            var fe = obj as FrameworkElement;
            if (fe == null) return null;

            return fe.Parent;
        }

        /// <summary>
        /// True when parent is reached through visual or logical parents, including when both are
        /// the same object; false once the chain runs out.
        /// </summary>
        internal static bool IsVisualOrLogicalParentOf(this DependencyObject parent, DependencyObject descendant)
        {
            while (true)
            {
                if (descendant == null)
                    return false;

                if(Equals(descendant, parent))
                    return true;

                descendant = descendant.GetVisualOrLogicalParent();
            }
        }

        #endregion
    }
}
