/*
 * Wraps a subform control, created by the factory for ControlId.Subform, exposing the name of the
 * object it embeds.
 */
namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper.Controls
{
    internal class AccessSubreport : AccessControlBase
    {
        public AccessSubreport(object unmanagedControlObject) : base(unmanagedControlObject)
        {
        }

        public string SourceObjectName => (string) AccessHelper.GetProperty(UnmanagedObject, "sourceObject");
    }
}
