/*
 * Builds the viewer's table-of-contents trees from two sources. A layout tree's ".TOC" metadata
 * entry is walked recursively, and each area is divided by LayoutWorkItem.TwipsPerInch. A section
 * document's flat bookmark list is parsed from labels written as backslash-separated paths and
 * merged into shared parent nodes. In both cases, 1-based page numbers become 0-based page indexes
 * in the resulting bookmarks.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Temp;
using GrapeCity.Viewer.Common.Model;
using SD = GrapeCity.QuaveRen.Document;
using SDS = GrapeCity.QuaveRen.Document.Section;
using VD = GrapeCity.Viewer.Common.Model;
using SizeF = GrapeCity.QuaveRen.Extensibility.Rendering.SizeF;

namespace GrapeCity.QuaveRen.Viewer.Win
{
  internal static class InteractivityExtensions
  {
    public static VD.TocTreeNode ExtractBookmarks(this ILayoutTree layoutTree)
    {
      // Returns null when there is no tree, no metadata dictionary, or no ".TOC" entry; otherwise
      // the root carries a fixed caption.
      if (layoutTree?.MetadataDictionary != null && layoutTree.MetadataDictionary[".TOC"] != null)
      {
        var rootNode = new VD.TocTreeNode(new VD.Bookmark("DDR document"));
        return ExtractBookmarks(layoutTree.MetadataDictionary[".TOC"], rootNode);
      }

      return null;
    }

    private static VD.TocTreeNode ExtractBookmarks(IMetadataDictionaryEntry tocEntry, VD.TocTreeNode parent)
    {
      // An entry that is not a dictionary is a leaf. Each child's new node becomes the parent for
      // its own children, so the tree depth follows the metadata nesting.
      if (tocEntry is IMetadataDictionary childrenDictionary)
      {
        foreach (IMetadataDictionaryEntry childEntry in childrenDictionary)
        {
          var area = childEntry.LayoutArea;
          // The bookmark keeps a 0-based page index and the area divided by TwipsPerInch.
          VD.Bookmark bookmark = new VD.Bookmark(childEntry.Name, childEntry.LayoutArea.Page.PageNumber - 1, 
            new VD.Rect(area.Left / LayoutWorkItem.TwipsPerInch, area.Top / LayoutWorkItem.TwipsPerInch, 
            area.Width / LayoutWorkItem.TwipsPerInch, area.Height / LayoutWorkItem.TwipsPerInch));
          ExtractBookmarks(childEntry, parent.Add(bookmark));
        }
      }

      return parent;
    }

    public static VD.TocTreeNode ExtractBookmarks(this GrapeCity.QuaveRen.Document.SectionDocument document)
    {
      // A null document yields null; a document with no bookmarks yields a root with no children.
      if (document == null)
      {
        return null;
      }

      var root = new VD.TocTreeNode(new VD.Bookmark(document.Name));

      foreach (SDS.Bookmark bookmark in document.Bookmarks)
      {
        ProcessBookmarks(document, root, bookmark.Label, bookmark.Offset, bookmark.PageNumber - 1);
      }

      return root;
    }

    private static void ProcessBookmarks(SD.SectionDocument document, VD.TocTreeNode rootNode, string label, float offset, int pageIndex)
    {
      if(string.IsNullOrEmpty(label))
      {
        return;
      }

      // Splitting happens at the first backslash: "A\B\C" gives "A" and "B\C". Each recursive call
      // consumes one level, and the call with a null remainder returns at the empty check.
      var slashIndex = label.IndexOf('\\');
      string leftPart, rightPart;

      if (slashIndex == -1)
      {
        leftPart = label;
        rightPart = null;
      }
      else
      {
        leftPart = label.Substring(0, slashIndex);
        rightPart = label.Substring(slashIndex + 1);
      }

      var targetRect = VD.Rect.Empty;
      // The target spans the full page width from the offset down to the page bottom; a page index
      // outside the document keeps Rect.Empty.
      if (pageIndex >= 0 && pageIndex < document.Pages.Count)
      {
        var page = document.Pages[pageIndex];
        targetRect = new VD.Rect(0, offset, page.Width, (page.Height - offset));
      }
        

      VD.Bookmark bookmark = new VD.Bookmark(leftPart, pageIndex, targetRect);
      // Intermediate segments are matched by label alone, so paths that share a prefix reuse one
      // parent. The last segment is matched by the whole bookmark. When nothing matches, a new
      // node is added.
      var node = !string.IsNullOrEmpty(rightPart)
        ? rootNode.Get(leftPart)
        : rootNode.Get(bookmark);

      ProcessBookmarks(document, node ?? rootNode.Add(bookmark), rightPart, offset, pageIndex);
    }
  }
}
