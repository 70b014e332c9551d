/*
 * Wraps any control the factory does not map, naming it by the wrapped object's runtime type
 * without reading properties.
 */
namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper.Controls
{
    internal sealed class AccessUnsupportedControl : AccessControlBase
    {
        public AccessUnsupportedControl(object unmanagedControlObject) : base(unmanagedControlObject)
        {
        }

        public string AccessItemName => UnmanagedObject.GetType().FullName;
    }
}
