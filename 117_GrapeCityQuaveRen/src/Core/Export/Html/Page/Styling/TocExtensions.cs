/*
 * Builds the table-of-contents tree from a bookmark service and rewrites the node Ids into link
 * targets. GetLinkedTocTree extracts the tree and passes it to ApplyLinkTargets, which walks it
 * depth first and replaces each descendant's Id with the provider's link target while leaving the
 * root's Id unchanged. The tree is changed in place and its root is returned. A null service gives
 * null, and a null provider returns the tree untouched.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    internal static class TocExtensions
    {
        internal static TocTreeNode GetLinkedTocTree(this BookmarkService bookmarkService, ILinkProvider linkProvider)
        {
            return ApplyLinkTargets(bookmarkService?.ExtractTocBookmarks(), linkProvider);
        }

        private static TocTreeNode ApplyLinkTargets(TocTreeNode node, ILinkProvider linkProvider)
        {
            var kids = node?.Kids;
            if (kids == null)
            {
                return node;
            }

            if (linkProvider == null)
            {
                return node;
            }

            foreach (var kid in kids)
            {
                kid.Id = linkProvider.BookmarkLinkTarget(kid.Id);
                ApplyLinkTargets(kid, linkProvider);
            }

            return node;
        }
    }
}
