using System;
using System.Windows;
using System.Windows.Data;

namespace C1.WPF.SpreadSheet
{
    /// <summary>Checks the parts and resources a control template gives a control.</summary>
    internal static class ApplyTemplateHelper
    {
        /// <summary>
        /// Adds a line to errors when a required part or resource is missing, or when one that is
        /// there is not of the expected type.
        /// </summary>
        internal static void VerifyTemplateChild(Type expectedType, string kind, string name, object child, bool required, ref string errors)
        {
            string error = null;
            if (child == null)
            {
                if (required)
                    error = string.Format("Can't find {0} '{1}'.", kind, name);
            }
            else if (!expectedType.IsInstanceOfType(child))
            {
                error = string.Format("The {0} '{1}' is a {2}, not a {3}.", kind, name, child.GetType().Name, expectedType.Name);
            }

            if (error != null)
                errors = string.IsNullOrEmpty(errors) ? error : errors + Environment.NewLine + error;
        }
    }

    internal static class BindingExtensions
    {
        /// <summary>Binds the target's property to the path on the source object.</summary>
        internal static BindingExpressionBase Bind(this FrameworkElement target, DependencyProperty property, object source, string path, BindingMode mode = BindingMode.OneWay)
        {
            return target.SetBinding(property, new Binding(path) { Source = source, Mode = mode });
        }
    }
}
