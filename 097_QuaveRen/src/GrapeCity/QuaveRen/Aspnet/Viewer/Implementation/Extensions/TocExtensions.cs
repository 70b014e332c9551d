/*
 * Builds a table-of-contents tree from a section document's bookmarks. Each bookmark label is
 * split on backslashes into a path, and the path is walked under a synthetic "$root" node.
 * Existing nodes are reused and missing ones are added with the bookmark's page number.
 */
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Aspnet.Viewer.Implementation.Extensions
{
    internal static class TocExtensions
    {
        public const string TocStreamName = ".toc.json";

        /// <summary>
        /// Returns the "$root" node whose children are the top-level bookmark groups. Bookmarks are
        /// merged into the tree in document order.
        /// </summary>
        public static TocTreeNode ExtractBookmarks(this SectionDocument document)
        {
            TocTreeNode root = new TocTreeNode(new BookMark("$root", 0));
            foreach (Bookmark bookmark in document.Bookmarks)
            {
                ProcessRpxBookmarks(document, root, bookmark.Label, bookmark.PageNumber);
            }
            return root;
        }

        private static void ProcessRpxBookmarks(SectionDocument document, TocTreeNode rootNode, string label, int pageIndex)
        {
            if (string.IsNullOrEmpty(label))
                return;

            string part1;
            string part2 = null;
            // Only the first backslash splits the label. For example, "A\B\C" gives part1 "A" and
            // part2 "B\C", and the remainder is split again on recursion.
            int sep = label.IndexOf('\\');
            if (sep == -1)
            {
                part1 = label;
            }
            else
            {
                part1 = label.Substring(0, sep);
                part2 = label.Substring(sep + 1);
            }

            if (pageIndex >= 0 && pageIndex < document.Pages.Count)
            {
                _ = document.Pages[pageIndex];
            }

            BookMark b1 = new BookMark(part1, pageIndex);

            TocTreeNode node;
            // The last segment is looked up by its BookMark value, and intermediate segments are
            // looked up by label text alone.
            node = string.IsNullOrEmpty(part2) ? rootNode.Get(b1) : rootNode.Get(part1);

            if (node == null)
            {
                // Add current bookmark/page
                node = rootNode.Add(b1);
            }

            // Descends into the found or added node. A null or empty remainder ends the recursion
            // at the top of the next call.
            ProcessRpxBookmarks(document, node, part2, pageIndex);
        }
    }
}
