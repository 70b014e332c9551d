/*
 * Merges with a given item and returns the result as an untyped object.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal interface IMergeable
    {
        object Merge(object item);
    }
}
