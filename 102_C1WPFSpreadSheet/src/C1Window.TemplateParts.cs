/*
 * Looks up the named template parts after a template is applied and wires each optional part's
 * behaviour when it is present. If any lookup reports a problem it throws, except in design mode
 * or when no template is set. Only when every part checks out does it set the three visual state
 * groups and run the post-template setup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace C1.WPF.SpreadSheet
{
    partial class C1Window
    {
        internal FrameworkElement _elementDrag;
        internal FrameworkElement _elementRoot;
        internal Button _elementClose;
        internal Border _elementResize;
        internal FrameworkElement _elementContent;
        internal Button _elementMaximize;
        internal Button _elementMinimize;

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application
        ///     code or internal processes (such as a rebuilding layout pass) call <see cref="ApplyTemplate"/>. 
        ///     In simplest terms, this means the method is called just before a UI element 
        ///     displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Each lookup passes this text by ref to ApplyTemplateHelper.VerifyTemplateChild, and
            // the result is read once all lookups are done. Any non-empty text at that point means
            // at least one part failed and the template is rejected.
            string errors = string.Empty;

            base.OnApplyTemplate();

            // Drag, Close, Resize, Maximize and Minimize are optional (required is false), so
            // their Initialize methods run only when the part exists. Root and Content are
            // required because OnAfterApplyTemplate and the resize bounds read them without null
            // checks.
            _elementDrag = GetTemplateChild<FrameworkElement>(DragElementName, false, ref errors);
            if (_elementDrag != null) InitializeDragPart();
            _elementRoot = GetTemplateChild<FrameworkElement>(RootElementName, true, ref errors);
            _elementClose = GetTemplateChild<Button>(CloseElementName, false, ref errors);
            if (_elementClose != null) InitializeClosePart();
            _elementResize = GetTemplateChild<Border>(ResizeElementName, false, ref errors);
            if (_elementResize != null) InitializeResizePart();
            _elementContent = GetTemplateChild<FrameworkElement>(ContentElementName, true, ref errors);
            _elementMaximize = GetTemplateChild<Button>(MaximizeElementName, false, ref errors);
            if (_elementMaximize != null) InitializeMaximizePart();
            _elementMinimize = GetTemplateChild<Button>(MinimizeElementName, false, ref errors);
            if (_elementMinimize != null) InitializeMinimizePart();
            if (!String.IsNullOrEmpty(errors))
            {
                // With no template at all, the collected errors are ignored and the method returns
                // quietly.
                if (Template == null) return;
                // In design mode the failure is not thrown, but neither the visual states nor
                // OnAfterApplyTemplate run.
                if (!PlatformIndependent.IsInDesignMode(this))
                {
                    throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Template cannot be applied to C1Window.\nDetails: {0}", errors));
                }
            }
            else
            {
                // Transitions are off so the first display jumps straight to the current active,
                // window and drag states.
                ChangeVisualStateActive(false);
                ChangeVisualStateWindowState(false);
                ChangeVisualStateDrag(false);
                OnAfterApplyTemplate();
            }
        }

        /// <summary>
        /// Returns null when the part is missing or is not a T, because of the as-cast.
        /// Required-ness only affects what gets appended to errors.
        /// </summary>
        private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
        {
            DependencyObject child = GetTemplateChild(childName);
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, child, required, ref errors);
            return child as T;
        }

        /// <summary>
        /// Reads from the root element's resource dictionary instead of the visual tree, so a
        /// missing key yields null rather than an exception.
        /// </summary>
        private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class
        {
            object resource = root.Resources[resourceName];
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, resource, required, ref errors);
            return resource as T;
        }

        /// <summary>
        /// Storyboard-typed shortcut for the generic resource lookup.
        /// </summary>
        private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
        { 
            return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
        }
    }
}
