namespace C1.WPF.SpreadSheet
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Threading;
    using System.Xml;
    
    internal static class PlatformIndependent
    {
        #region PlatformAbstractionLayer
        internal static T C1LoadXaml<T>(String strXaml) where T : class
        {
            return (T)XamlReader.Load(XmlReader.Create(new StringReader(strXaml)));
        }

        /// <summary>
        /// Determines whether the element's topmost parent is a window or a WinForms host.
        /// </summary>
        internal static bool IsInVisualTree(this FrameworkElement elem)
        {
            FrameworkElement parentElement = elem;
            FrameworkElement temp = null;
            // Climbs the logical parent first, then the visual parent, and stops at the first
            // ancestor that is not a FrameworkElement; a detached element is its own root.
            while ((temp = (parentElement.Parent ?? VisualTreeHelper.GetParent(parentElement)) as FrameworkElement) != null)
                parentElement = temp;
            return parentElement is Window || IsWinFormsHost(parentElement);
        }

        /// <summary>
        /// In general, elements hosted in WinForms container don't have visual tree root anyway: 
        /// VisualTreeHelper.GetParent(container) returns null. In case its not null and hosted in WinForms still,
        /// then we consider WinForms container as visual tree root.
        /// The host is recognized by its type full name.
        /// </summary>
        private static bool IsWinFormsHost(FrameworkElement elem)
        {
            UIElement content = elem;
            // An AdornerDecorator root is unwrapped so the check looks at its child.
            if (elem is AdornerDecorator) content = ((AdornerDecorator)elem).Child;
            // Matched by type name, so no reference to the WinForms integration assembly is
            // required.
            return content.GetType().FullName == "System.Windows.Forms.Integration.AvalonAdapter";
        }

        internal static void C1BeginInvoke(this FrameworkElement elem, Action action)
        {
            elem.Dispatcher.BeginInvoke(action);
        }

        internal static DispatcherOperation BeginInvoke(this Dispatcher dispatcher, Action action)
        {
            // Background priority runs the action after pending input and render work.
            return dispatcher.BeginInvoke(DispatcherPriority.Background, action);
        }

        internal static UIElement C1GetRootVisual(this UIElement element)
        {
            return element.GetTopMostParent();
        }

        internal static FrameworkElement C1GetLogicalFocusedElement(this FrameworkElement relativeToElement)
        {
            if (relativeToElement == null) return null;
            DependencyObject focusScope = FocusManager.GetFocusScope(relativeToElement);
            if (focusScope == null) return null;
            return FocusManager.GetFocusedElement(focusScope) as FrameworkElement;
        }

        internal static FrameworkElement GetKeyboardFocusedElement()
        {
            // Returns null when nothing has focus or the focused element is not a
            // FrameworkElement.
            return Keyboard.FocusedElement as FrameworkElement;
        }

        internal static Int32 C1GetPlatformKeyCode(this KeyEventArgs e)
        {
            // Converts the WPF Key to its Win32 virtual-key code.
            return KeyInterop.VirtualKeyFromKey(e.Key);
        }

        /// <summary>
        /// Default content control template was null (empty) on WPF.
        /// </summary>
        internal static ControlTemplate AdjustContentControlTemplate(ControlTemplate template)
        {
            if (template == null)
            {
                // Falls back to a template that holds only a ContentPresenter.
                template = C1LoadXaml<ControlTemplate>(@"
					<ControlTemplate
						xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'
						TargetType='ContentControl'
					>
						<ContentPresenter />
					</ControlTemplate>
				");
            }
            else if (!template.IsSealed && template.TargetType == null)
            {
                // A sealed template cannot be modified, so TargetType is set only on unsealed
                // templates that lack it.
                template.TargetType = typeof(ContentControl);
            }

            return template;
        }

        /// <summary>
        /// Gets whether the given object is in design mode.
        /// </summary>
        internal static Boolean IsInDesignMode(DependencyObject obj)
        {
            return DesignerProperties.GetIsInDesignMode(obj);
        }
        #endregion

        /// <summary>
        /// Ratio between 96 and 72 DPI.
        /// </summary>
        public static double DPI = 96.0 / 72.0;
    }
}
