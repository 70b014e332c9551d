/*
 * Wraps a line control; it derives straight from AccessControlBase, so it has no fill settings,
 * only LineSlant.
 */
namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper.Controls
{
    internal class AccessLine : AccessControlBase
    {
        public AccessLine(object unmanagedControlObject) : base(unmanagedControlObject)
        {
        }

        public bool LineSlant => (bool) AccessHelper.GetProperty(UnmanagedObject, "LineSlant");
    }
}
