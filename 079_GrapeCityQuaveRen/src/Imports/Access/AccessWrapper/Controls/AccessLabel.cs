/*
 * Wraps a label control, created by the factory for ControlId.Label, adding its Caption text to
 * the text control settings.
 */
namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper.Controls
{
    internal class AccessLabel : AccessTextControlBase
    {
        public AccessLabel(object unmanagedControlObject) : base(unmanagedControlObject)
        {
        }

        public string Caption => (string) AccessHelper.GetProperty(UnmanagedObject, "Caption");
    }
}
