/*
 * Lists the action kinds: none, bookmark, hyperlink, drillthrough, slice and apply parameters.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal enum DesignActionType
    {
        None,
        Bookmark,
        Hyperlink,
        Drillthrough,
        Slice,
		ApplyParameters
    }
}
