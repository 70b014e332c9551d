/*
 * Gathers the bookmark names set on report items across laid-out pages and records each one as an
 * entry in a ".Bookmarks" metadata dictionary under the given root. The per-page Build reuses that
 * dictionary, or creates and attaches it on first use. It then walks the body, header and footer
 * areas recursively and adds entries whose IDs are not yet present.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using Extensibility.Layout;
	using Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.Rendering.Components;
	using System.Collections.Generic;
	using System.Linq;

	internal static class BookmarkBuilder
	{
		public static void Build(IMetadataDictionary root, IEnumerable<ILayoutPage> pages)
		{
			if (root == null)
			{
				return;
			}

			// A null root returns before the pages are enumerated.
			foreach(var page in pages)
			{
				Build(root, page);
			}
		}

		public static void Build(IMetadataDictionary root, ILayoutPage page)
		{
			if (root == null)
			{
				return;
			}
			var map = root[".Bookmarks"] as IMetadataDictionary;
			// The new dictionary is added to the root, so later pages find and reuse it.
			if (map == null)
			{
				map = new MetadataDictionary(".Bookmarks", null);
				root.Add(map);
			}
			// Where is lazy, so each check runs after earlier Adds in the loop; an ID already
			// present, even from this page, is skipped.
			var missingBookmarks = GetBookmarks(page).Where(x => map[x.ID] == null);
			foreach (var bookmark in missingBookmarks)
			{
				map.Add(bookmark);
			}
		}

		private static IEnumerable<IMetadataDictionaryEntry> GetBookmarks(ILayoutPage page)
		{
			var bookmarks = Enumerable.Empty<IMetadataDictionaryEntry>();
			if (page.BodyArea != null && page.BodyArea.Children != null)
			{
				// Body bookmarks come first, then header, then footer.
				bookmarks = bookmarks.Concat(page.BodyArea.Children.SelectMany(child => GetBookmarks(child), (child, entry) => entry));
			}
			if (page.Header != null && page.Header.Children != null)
			{
				bookmarks = bookmarks.Concat(page.Header.Children.SelectMany(child => GetBookmarks(child), (child, entry) => entry));
			}
			if (page.Footer != null && page.Footer.Children != null)
			{
				bookmarks = bookmarks.Concat(page.Footer.Children.SelectMany(child => GetBookmarks(child), (child, entry) => entry));
			}
			return bookmarks;
		}

		private static IEnumerable<IMetadataDictionaryEntry> GetBookmarks(ILayoutArea area)
		{
			var bookmarks = GetBookmarkNames(area).Select(bookmark => CreateBookmarkEntry(bookmark, area));
			if (area.Children != null)
			{
				// An area's own bookmark precedes its children's, giving depth-first, parent-first
				// order.
				return bookmarks.Concat(area.Children.SelectMany(child => GetBookmarks(child), (child, entry) => entry));
			}
			return bookmarks;
		}

		/// <summary>
		/// Create a new instance of the bookmark entry.
		/// </summary>
		private static IMetadataDictionaryEntry CreateBookmarkEntry(string bookmark, ILayoutArea area)
		{
			return new LayoutAreaEntry(bookmark, string.Empty, area);
		}

		/// <summary>
		/// Get the bookmark name in a one-element sequence instance or empty sequence if the area has no bookmark.
		/// </summary>
		private static IEnumerable<string> GetBookmarkNames(ILayoutArea area)
		{
			if (area.ReportItem != null)
			{
				var bookmark = area.ReportItem.Bookmark;
				// A null or empty bookmark yields no entry.
				if (!string.IsNullOrEmpty(bookmark))
				{
					return new[] { bookmark };
				}
			}
			return Enumerable.Empty<string>();
		}
	}
}
