/*
 * Wraps a rectangle control; all of its members come from AccessBackgroundControlBase and its
 * bases.
 */
namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper.Controls
{
    internal class AccessRectangle : AccessBackgroundControlBase
    {
        public AccessRectangle(object unmanagedControlObject) : base(unmanagedControlObject)
        {
        }
    }
}
