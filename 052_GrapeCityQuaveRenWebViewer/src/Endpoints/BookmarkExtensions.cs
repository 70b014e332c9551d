/*
 * Builds a tree of BookmarkNode objects under a placeholder "$root" node, from one of two sources.
 * The first is a section document's flat bookmark list, where a backslash in a label separates
 * nesting levels. The second is the ".TOC" entry of a metadata dictionary, whose nested entries
 * are walked recursively. Both paths return the root node, whose label and page are not real
 * bookmark data.
 */
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal static class BookmarkExtensions
	{
		public const string TocStreamName = ".toc.json";

		public static BookmarkNode ExtractBookmarks(this SectionDocument document)
		{
			BookmarkNode rootNode = new BookmarkNode(new Bookmark2("$root", 0, ""));
			foreach (Bookmark bookmark in document.Bookmarks)
			{
				AddBookmark(document, rootNode, bookmark.Label, bookmark.PageNumber);
			}
			return rootNode;
		}

		/// <summary>
		/// Splits off the first backslash-separated segment, finds or creates a child node for it,
		/// then recurses on the rest of the label. Recursion stops when the remaining text is null
		/// or empty. Example: "A\B" on page 3 reuses or adds node "A", then adds "B" beneath it,
		/// both with page 3.
		/// </summary>
		private static void AddBookmark(SectionDocument document, BookmarkNode rootNode, string label, int pageIndex)
		{
			if (string.IsNullOrEmpty(label))
			{
				return;
			}
			string text = null;
			int num = label.IndexOf('\\');
			string label2;
			if (num == -1)
			{
				label2 = label;
			}
			else
			{
				label2 = label.Substring(0, num);
				text = label.Substring(num + 1);
			}
			Bookmark2 bookmark = new Bookmark2(label2, pageIndex, "");
			// An intermediate segment is looked up by label alone, and the last segment by the
			// whole Bookmark2 value. A new child is added only when the lookup returns null.
			BookmarkNode node = (string.IsNullOrEmpty(text) ? rootNode.Get(bookmark) : rootNode.Get(label2)) ?? rootNode.Add(bookmark);
			AddBookmark(document, node, text, pageIndex);
		}

		public static BookmarkNode ExtractBookmarks(this IMetadataDictionary metadata)
		{
			BookmarkNode rootNode = new BookmarkNode(new Bookmark2("$root", 0, ""));
			// A null dictionary skips the indexer and passes null, which the type test below
			// rejects, so an empty root comes back.
			AddTocEntries(metadata?[".TOC"], rootNode);
			return rootNode;
		}

		private static void AddTocEntries(IMetadataDictionaryEntry tocEntry, BookmarkNode rootNode)
		{
			if (tocEntry is IMetadataDictionary metadataDictionary)
			{
				foreach (IMetadataDictionaryEntry item in metadataDictionary)
				{
					ILayoutArea layoutArea = item.LayoutArea;
					if (layoutArea != null)
					{
						// An entry with no layout area is skipped together with its children. Each
						// added node carries the entry's page number and ID, and the entry is
						// walked again in case it holds nested entries.
						AddTocEntries(item, rootNode.Add(new Bookmark2(item.Name, layoutArea.Page.PageNumber, item.ID)));
					}
				}
			}
		}
	}
}
