/*
 * Reads and writes bookmarks and the table of contents in a report's metadata dictionary and turns
 * them into page numbers shifted by a start page. RegisterBookmark stores each bookmark name once
 * in a ".Bookmarks" sub-dictionary, which it creates on first use. ResolvePageNumber looks names
 * up in that sub-dictionary. ExtractTocBookmarks walks the ".TOC" dictionary recursively and
 * builds TocTreeNode trees from it.
 */
using System;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;

namespace GrapeCity.QuaveRen.Rendering.Components.ToC
{
	public sealed class BookmarkService : IBookmarkService
	{
		private const string BookmarkKey = ".Bookmarks";

		private readonly IMetadataDictionary _metadata;
		private readonly int _startPageNumber;

		/// <summary>
		/// The default start page of 1 leaves page numbers unshifted.
		/// </summary>
		public BookmarkService(IMetadataDictionary metadata, int startPageNumber = 1)
		{
			if (metadata == null) throw new ArgumentNullException(nameof(metadata));
			_metadata = metadata;
			_startPageNumber = startPageNumber;
		}

		public int? ResolvePageNumber(string bookmark)
		{
			var entry = FindBookmark(_metadata, bookmark);
			if (entry != null)
			{
				if (entry.LayoutArea?.Page != null)
				{
					// The shift maps layout page 1 to the start page: with a start page of 5,
					// layout page 3 resolves to 7.
					return entry.LayoutArea.Page.PageNumber + (_startPageNumber - 1);
				}
			}

			return null;
		}

		/// <summary>
		/// The table of contents (the ".TOC" metadata) as a tree under an unnamed root; null when the
		/// report has none. Pages are shifted by the start page number as in ResolvePageNumber.
		/// </summary>
		public TocTreeNode ExtractTocBookmarks()
		{
			var toc = _metadata[".TOC"] as IMetadataDictionary;
			return toc == null ? null : AddKids(new TocTreeNode(string.Empty), toc);
		}

		private TocTreeNode AddKids(TocTreeNode node, IMetadataDictionary entries)
		{
			foreach (IMetadataDictionaryEntry entry in entries)
			{
				// An entry without a placed page gets page 0, whereas ResolvePageNumber returns
				// null in that case.
				var page = entry.LayoutArea?.Page == null ? 0 : entry.LayoutArea.Page.PageNumber + (_startPageNumber - 1);
				var kid = new TocTreeNode(entry.Name, page);
				node.Kids.Add(kid);
				// An entry that is itself a dictionary adds its own entries under its node, so the
				// tree mirrors the nesting of the metadata.
				if (entry is IMetadataDictionary children)
					AddKids(kid, children);
			}
			return node;
		}

		private static IMetadataDictionaryEntry FindBookmark(IMetadataDictionary metadata, string bookmark)
		{
			var dictionary = metadata[BookmarkKey] as IMetadataDictionary;
			if (dictionary != null)
			{
				return dictionary[bookmark];
			}

			return null;
		}

		internal static bool RegisterBookmark(IMetadataDictionary metadata, string bookmark, ILayoutArea area)
		{
			// When metadata is null, the method returns false without validating the bookmark
			// name.
			if (metadata != null)
			{
				if (string.IsNullOrEmpty(bookmark))
					throw new ArgumentNullException(nameof(bookmark));
				var dictionary = metadata[BookmarkKey] as IMetadataDictionary;
				if (dictionary == null)
				{
					dictionary = new MetadataDictionary(BookmarkKey, null);
					metadata.Add(dictionary);
				}
				// A name that is already registered keeps its first area, and the call reports
				// false.
				if (dictionary[bookmark] != null) return false;
				dictionary.Add(new BookmarkEntry(area, bookmark, bookmark));
				return true;
			}

			return false;
		}
	}
}
