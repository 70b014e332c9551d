/*
 * Wraps a check box control, created by AccessControlFactory for ControlId.CheckBox, adding only
 * its bound ControlSource string.
 */
namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper.Controls
{
    internal class AccessCheckbox : AccessControlBase
    {
        public AccessCheckbox(object unmanagedControlObject) : base(unmanagedControlObject)
        {
        }

        public string ControlSource => (string) AccessHelper.GetProperty(UnmanagedObject, "ControlSource");
    }
}
