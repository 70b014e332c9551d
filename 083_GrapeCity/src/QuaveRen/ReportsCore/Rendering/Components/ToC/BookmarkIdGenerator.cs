/*
 * Gives each item one bookmark name for table-of-contents entries: the first request stores a new
 * name, and later requests return the stored one.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.ToC
{
	/// <summary>
	/// A simple object to handle bookmark name conversions for ToC entries.
	/// </summary>
	internal sealed class BookmarkIdGenerator
	{
		private int _bookmarkId = 1234;
		internal readonly IDictionary<object, string> _bookmarks = new Dictionary<object, string>();

		public string GetOrCreateBookmark(object item)
		{
			string bookmark = GetBookmark(item);
			if (!string.IsNullOrEmpty(bookmark))
				return bookmark;

			// Incremented before use, so the first name is "__toc-1235".
			_bookmarkId++;
			bookmark = "__toc-" + _bookmarkId;
			_bookmarks.Add(item, bookmark);

			return bookmark;
		}

		public string GetBookmark(object item)
		{
			string bookmark;
			if (_bookmarks.TryGetValue(item, out bookmark))
				return bookmark;
			// On a miss TryGetValue leaves bookmark null, so null is returned.
			return bookmark;
		}
	}
}
