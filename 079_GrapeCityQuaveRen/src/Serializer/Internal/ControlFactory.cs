using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Imports.Access;
using Microsoft.Win32;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    /// <summary>
    /// Creates wrappers for unmanaged control objects.
    /// </summary>
    internal sealed class ControlFactory
    {
        /// <summary>
        /// Private constructor to prevent instantiating the factory class.
        /// </summary>
        private ControlFactory()
        {
        }

        /// <summary>
        /// Creates the wrapper matching the type of the given control.
        /// </summary>
        /// <param name="unmanagedControl">The unmanaged control.</param>
        /// <returns>The control wrapper.</returns>
        public static ControlBase CreateControl(object unmanagedControl)
        {
            // The wrapper type is chosen once from the host's ControlType, and that choice fixes
            // which properties are available.
            ControlId controlType = GetControlType(unmanagedControl);

            switch (controlType)
            {
                case ControlId.CheckBox:
                    return new CheckBoxControl(unmanagedControl);
                case ControlId.TextBox:
                    return new TextBoxControl(unmanagedControl);
                case ControlId.Label:
                    return new LabelControl(unmanagedControl);
                case ControlId.Line:
                    return new LineControl(unmanagedControl);
                case ControlId.PageBreak:
                    return new PageBreakControl(unmanagedControl);
                case ControlId.Rectangle:
                    return new RectangleControl(unmanagedControl);
                case ControlId.Image:
                    return new ImageControl(unmanagedControl);
                case ControlId.Subform:
                    return new SubformControl(unmanagedControl);
                // Unlisted types such as combo boxes or option groups still get a wrapper with the
                // common position and border properties.
                default:
                    return new GenericControl(unmanagedControl);
            }
        }

        /// <summary>
        /// Gets the type of the control.
        /// </summary>
        /// <param name="unmanagedControl">The unmanaged control.</param>
        /// <returns>type of given control.</returns>
        private static ControlId GetControlType(object unmanagedControl)
        {
            // The ControlType value arrives boxed as a byte and must be unboxed as byte before the
            // enum cast; unboxing it directly as ControlId would throw.
            return (ControlId)(byte)AccessHelper.GetProperty(unmanagedControl, "ControlType");
        }
    }
}
