/*
 * Builds the bookmark tree shown in the viewer sidebar from one of two sources. A layout tree's
 * ".TOC" metadata entry is walked depth-first, and each nested entry becomes a child node. A
 * section document's flat bookmark list is turned into a tree by splitting each label at
 * backslashes. Page numbers are 1-based in both sources and are stored as 0-based indices. Both
 * paths return a synthetic root node, or null when there is no source to read.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win
{
    internal static class InteractivityExtensions
    {
        /// <summary>
        /// Extracts bookmarks from layout tree.
        /// </summary>
        public static TocTreeNode ExtractBookmarks(this ILayoutTree layoutTree)
        {
            // Any missing link in the chain (null tree, null dictionary, or no ".TOC" entry)
            // returns null rather than an empty root.
            if (layoutTree != null && layoutTree.MetadataDictionary != null && layoutTree.MetadataDictionary[".TOC"] != null)
            {
                // The synthetic root points at page index 0, and every real bookmark hangs beneath
                // it.
                TocTreeNode rootBookmark = new TocTreeNode(new Bookmark("DDR document", 0));
                return ExtractBookmarks(layoutTree.MetadataDictionary[".TOC"], rootBookmark);
            }
            return null;
        }

        /// <summary>
        /// Returns the same parent it was given. An entry that is not itself a dictionary is a leaf
        /// and adds nothing.
        /// </summary>
        private static TocTreeNode ExtractBookmarks(IMetadataDictionaryEntry tocEntry, TocTreeNode parent)
        {
            IMetadataDictionary children = tocEntry as IMetadataDictionary;
            if (children != null)
            {
                foreach (IMetadataDictionaryEntry child in children)
                {
                    ILayoutArea area = child.LayoutArea;
                    // For example, PageNumber 3 becomes index 2. Each area coordinate is divided
                    // by 1440 before being stored.
                    var bookmark = new Bookmark(child.Name, child.LayoutArea.Page.PageNumber - 1, new GrapeCity.Viewer.Common.Rect(area.Left / 1440d, area.Top / 1440d, area.Width / 1440d, area.Height / 1440d));
                    // The node returned by Add becomes the parent for this entry's own children,
                    // so nesting in the metadata is mirrored in the tree.
                    ExtractBookmarks(child, parent.Add(bookmark));
                }
            }
            return parent;
        }

        public static TocTreeNode ExtractBookmarks(this SectionDocument document)
        {
            if (document == null)
            {
                return null;
            }

            TocTreeNode rootBookmark = new TocTreeNode(new Bookmark(document.Name, 0));
            foreach (GrapeCity.QuaveRen.Document.Section.Bookmark bookmark in document.Bookmarks)
            {
                // An out-of-range index is still passed on, and ProcessBookmarks then keeps an
                // empty rectangle for it.
                ProcessBookmarks(document, rootBookmark, bookmark.Label, bookmark.Offset, bookmark.PageNumber - 1);
            }
            return rootBookmark;
        }

        private static void ProcessBookmarks(SectionDocument document, TocTreeNode rootNode, string label, float offset, int pageIndex)
        {
            // An empty remainder ends the recursion.
            if (string.IsNullOrEmpty(label))
            {
                return;
            }

            string firstPart;
            string secondPart = null;
            // For example, "Chapter\Part\Item" splits into "Chapter" and "Part\Item". The next
            // call splits "Part" and "Item", and the last call gets "Item" with a null rest.
            int slashIndex = label.IndexOf('\\');
            if (slashIndex == -1)
            {
                firstPart = label;
            }
            else
            {
                firstPart = label.Substring(0, slashIndex);
                secondPart = label.Substring(slashIndex + 1);
            }

            var rect = Rect.Empty;
            // The rectangle spans the full page width from the offset down to the bottom. For
            // example, height 11 and offset 3 give top 3 and height 8.
            if (pageIndex >= 0 && pageIndex < document.Pages.Count)
            {
                GrapeCity.QuaveRen.Document.Section.Page page = document.Pages[pageIndex];
                rect = new Rect(0, offset, page.Width, page.Height - offset);
            }

            // A leaf is matched by the whole bookmark, while an intermediate segment is matched by
            // name alone. So "A\x" and "A\y" share one "A" node, which keeps the page and
            // rectangle of whichever bookmark created it.
            Bookmark bookmark = new Bookmark(firstPart, pageIndex, rect);
            // find if the same child node already exists. If does not - add new one
            TocTreeNode child = string.IsNullOrEmpty(secondPart) ? rootNode.Get(bookmark) : rootNode.Get(firstPart);
            // add bookmark's child
            ProcessBookmarks(document, child ?? rootNode.Add(bookmark), secondPart, offset, pageIndex);
        }
    }
}
