using System;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Rendering.Core;

namespace GrapeCity.QuaveRen.Rendering.Components.ToC
{
	/// <summary>
	/// A service that handles the registration and resolution of bookmarks.
	/// </summary>
	public sealed class BookmarkService : IBookmarkService
	{
		private readonly IMetadataDictionary _metadata;
		private readonly int _startPageNumber;

		/// <summary>
		/// Creates a new instance of <see cref="BookmarkService"/> for a given metadata dictionary.
		/// </summary>
		/// <param name="metadata">A metadata dictionary specific to the reporting output format.</param>
		/// <param name="startPageNumber">An start page number when the report is rendered across multiple separate sections with different page numbering.</param>
		public BookmarkService(IMetadataDictionary metadata, int startPageNumber = 1)
		{
			if (metadata == null)
				throw new ArgumentNullException("metadata");
			_metadata = metadata;
			_startPageNumber = startPageNumber;
		}

		/// <summary>
		/// Resolves the specified bookmark to the corresponding page number and, if possible,
		/// an area within the page.
		/// </summary>
		/// <param name="bookmark">The bookmark to lookup.</param>
		/// <returns>A nullable page number corresponding to the location of the bookmark in the rendered document.</returns>
		public int? ResolvePageNumber(string bookmark)
		{
			IMetadataDictionaryEntry bookmarkEntry = FindBookmark(_metadata, bookmark);
			// Returns null when the bookmark is unknown or its area has no page.
			if (bookmarkEntry != null && bookmarkEntry.LayoutArea != null && bookmarkEntry.LayoutArea.Page != null)
				return bookmarkEntry.LayoutArea.Page.PageNumber + (_startPageNumber - 1);
			return null;
		}

		private static IMetadataDictionaryEntry FindBookmark(IMetadataDictionary metadata, string bookmark)
		{
			IMetadataDictionary bookmarks = metadata[".Bookmarks"] as IMetadataDictionary;
			if (bookmarks == null)
				return null;
			return bookmarks[bookmark];
		}

		internal static bool RegisterBookmark(IMetadataDictionary metadata, string bookmark, ILayoutArea area)
		{
			// Null metadata makes registration a no-op that returns false, while an empty bookmark
			// name throws.
			if (metadata == null)
				return false;
			if (string.IsNullOrEmpty(bookmark))
				throw new ArgumentNullException("bookmark");

			IMetadataDictionary bookmarks = metadata[".Bookmarks"] as IMetadataDictionary;
			if (bookmarks == null)
			{
				// The ".Bookmarks" sub-dictionary is created on the first registration. Until
				// then, FindBookmark returns null for every name.
				bookmarks = new MetadataDictionary(".Bookmarks", null);
				metadata.Add(bookmarks);
			}

			// The first registration of a name wins. A duplicate returns false and keeps the area
			// recorded first.
			if (bookmarks[bookmark] != null)
				return false;

			// The bookmark name serves as both ID and contents, and Name returns ID, so the entry
			// is keyed by the bookmark name.
			bookmarks.Add(new BookmarkEntry(area, bookmark, bookmark));
			return true;
		}
	}

	internal sealed class BookmarkEntry : IMetadataDictionaryEntry
	{
		public BookmarkEntry(ILayoutArea area, string id, string bookmark)
		{
			LayoutArea = area;
			ID = id;
			Contents = bookmark;
		}

		public IReportItem ReportItem
		{
			get { return LayoutArea.ReportItem; }
		}

		public ILayoutArea LayoutArea { get; set; }

		public GrapeCity.QuaveRen.Extensibility.Drawing.RectangleFEx VisualRectangle
		{
			get { return GrapeCity.QuaveRen.Extensibility.Drawing.RectangleFEx.Empty; }
		}

		public IVisualShape VisualShape
		{
			get { return GrapeCity.QuaveRen.Rendering.Components.VisualShape.Empty; }
		}

		public object Contents { get; private set; }

		public MetadataType ContentType
		{
			get { return MetadataType.Bookmark; }
		}

		public string ID { get; private set; }

		public string Name
		{
			get { return ID; }
		}
	}
}
