/*
 * Builds a bookmark tree for a section document's table of contents. Each bookmark label is split
 * on backslashes into a path, and the path is walked down from a "$root" node. Missing nodes are
 * created along the way, so bookmarks that share a prefix end up under the same parent.
 */
using System.Linq;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Aspnet.Viewer.Implementation.Extensions
{
    internal static class TocExtensions
    {
        public const string TocStreamName = ".toc.json";

        public static Aspnetcore.Viewer.Implementation.TocTreeNode ExtractBookmarks(this SectionDocument document)
        {
            var root = new Aspnetcore.Viewer.Implementation.TocTreeNode(new Aspnetcore.Viewer.Implementation.BookMark("$root", 0));
            foreach (Bookmark b in document.Bookmarks)
            {
                ProcessRpxBookmarks(document, root, b.Label, b.PageNumber);
            }

            return root;
        }

        /// <summary>
        /// Handles one path segment per call and then recurses on the rest. For example, "A\B" on
        /// page 3 first finds or adds "A" (with page 3) and then "B" (page 3) under it. An inner
        /// node keeps the page of the first bookmark that created it.
        /// </summary>
        private static void ProcessRpxBookmarks(
            GrapeCity.QuaveRen.Document.SectionDocument document,
            Aspnetcore.Viewer.Implementation.TocTreeNode rootNode,
            string label,
            int pageIndex)
        {
            if (string.IsNullOrEmpty(label))
            {
                // An empty remainder ends the recursion. This covers both a finished path and a
                // label ending in a backslash.
                return;
            }

            string nodeName;
            string nextLabel = null;

            int level = label.IndexOf('\\');
            if (level == -1)
            {
                nodeName = label;
            }
            else
            {
                nodeName = label.Substring(0, level);
                nextLabel = label.Substring(level + 1);
            }

            if (pageIndex >= 0 && pageIndex < document.Pages.Count)
            {
                var _ = document.Pages[pageIndex];
            }

            var bookmark = new Aspnetcore.Viewer.Implementation.BookMark(nodeName, pageIndex);

            // The last segment is matched on its whole bookmark, name and page, while an inner
            // segment is matched on its name only.
            var node = string.IsNullOrEmpty(nextLabel) ? rootNode.Get(bookmark) : rootNode.Get(nodeName);

            ProcessRpxBookmarks(document, node ?? rootNode.Add(bookmark), nextLabel, pageIndex);
        }
    }
}
