/*
 * Collects bookmark entries from laid-out pages into a ".Bookmarks" sub-dictionary of a metadata
 * root. The public overloads find or create that sub-dictionary. The private overloads walk each
 * page's body, header and footer areas depth-first and turn every report item's non-empty Bookmark
 * into an entry tied to its area. When a bookmark name repeats, the first one met keeps the entry.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Layout
{
	internal static class BookmarkMapBuilder
	{
		public static void Build(IMetadataDictionary root, IEnumerable<ILayoutPage> pages)
		{
			if (root == null)
				return;
			foreach (var page in pages)
				Build(root, page);
		}

		public static void Build(IMetadataDictionary root, ILayoutPage page)
		{
			if (root == null)
				return;
			var map = root[".Bookmarks"] as IMetadataDictionary;
			if (map == null)
			{
				map = new MetadataDictionary(".Bookmarks", default(ILayoutArea));
				root.Add(map);
			}

			// The Where filter runs lazily, one entry at a time, after the previous entry was
			// added, so a repeat later on the same page is skipped as well as one already stored
			// from an earlier page.
			foreach (var entry in Build(page).Where(x => map[x.ID] == null))
				map.Add(entry);
		}

		private static IEnumerable<IMetadataDictionaryEntry> Build(ILayoutPage page)
		{
			IEnumerable<IMetadataDictionaryEntry> result = Enumerable.Empty<IMetadataDictionaryEntry>();
			if (page.BodyArea != null && page.BodyArea.Children != null)
				result = result.Concat(page.BodyArea.Children.SelectMany(child => Build(child), (child, entry) => entry));
			if (page.Header != null && page.Header.Children != null)
				result = result.Concat(page.Header.Children.SelectMany(child => Build(child), (child, entry) => entry));
			if (page.Footer != null && page.Footer.Children != null)
				result = result.Concat(page.Footer.Children.SelectMany(child => Build(child), (child, entry) => entry));
			return result;
		}

		private static IEnumerable<IMetadataDictionaryEntry> Build(ILayoutArea area)
		{
			// Pre-order: the area's own bookmark comes before those of its descendants, so on
			// duplicates the outer area wins.
			var entries = GetBookmarks(area).Select(bookmark => CreateEntry(bookmark, area));
			if (area.Children != null)
				return entries.Concat(area.Children.SelectMany(child => Build(child), (child, entry) => entry));
			return entries;
		}

		private static IMetadataDictionaryEntry CreateEntry(string bookmark, ILayoutArea area)
		{
			return new MetadataDictionaryEntry(bookmark, string.Empty, area);
		}

		private static IEnumerable<string> GetBookmarks(ILayoutArea area)
		{
			if (area.ReportItem == null)
				return Enumerable.Empty<string>();
			var bookmark = area.ReportItem.Bookmark;
			if (!string.IsNullOrEmpty(bookmark))
				return new[] { bookmark };
			return Enumerable.Empty<string>();
		}
	}
}
