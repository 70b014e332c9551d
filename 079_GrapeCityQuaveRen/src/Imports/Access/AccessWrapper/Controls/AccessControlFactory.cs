/*
 * Turns a raw control object into the matching typed wrapper by reading its ControlType and
 * switching on it as a ControlId.
 */
namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper.Controls
{
    internal sealed class AccessControlFactory
    {
        /// <summary>
        /// Private so the class is used only through its static method.
        /// </summary>
        private AccessControlFactory()
        {
        }

        public static AccessControlBase
            CreateControl(object unmanagedControl)
        {
            switch (GetControlType(unmanagedControl))
            {
                case ControlId.CheckBox:
                    return new AccessCheckbox(unmanagedControl);
                case ControlId.TextBox:
                    return new AccessTextbox(unmanagedControl);
                case ControlId.Label:
                    return new AccessLabel(unmanagedControl);
                case ControlId.Line:
                    return new AccessLine(unmanagedControl);
                case ControlId.Rectangle:
                    return new AccessRectangle(unmanagedControl);
                case ControlId.Image:
                    return new AccessEmbeddedImage(unmanagedControl);
                case ControlId.Subform:
                    return new AccessSubreport(unmanagedControl);
                case ControlId.PageBreak:
                    return new AccessPagebreak(unmanagedControl);
                // Every unlisted type falls back to AccessUnsupportedControl, so CreateControl
                // never returns null.
                default:
                    return new AccessUnsupportedControl(unmanagedControl);
            }
        }

        private static ControlId GetControlType(object unmanagedControl)
        {
            // ControlType is unboxed as byte before the enum cast, so the wrapped value must be a
            // boxed byte or the cast throws InvalidCastException.
            return (ControlId)(byte) AccessHelper.GetProperty(unmanagedControl, "ControlType");
        }
    }
}
