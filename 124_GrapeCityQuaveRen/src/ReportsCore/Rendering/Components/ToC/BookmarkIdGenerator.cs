/*
 * Hands out one stable bookmark id per object, in the form __toc-N, with N counting up from the
 * starting counter.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.ToC
{
    internal sealed class BookmarkIdGenerator
    {
        private int _bookmarkId = 1234;
        /// <summary>
        /// Keys are compared with each object's own equality.
        /// </summary>
        internal readonly IDictionary<object, string> _bookmarks = new Dictionary<object, string>();

        public string GetOrCreateBookmark(object item)
        {
            var id = GetBookmark(item);
            if (!string.IsNullOrEmpty(id))
            {
                return id;
            }

            // The counter is incremented before use, so the first id is __toc-1235.
            _bookmarkId++;
            id = $"__toc-{_bookmarkId}";
            _bookmarks.Add(item, id);
            return id;
        }

        public string GetBookmark(object item)
        {
            // An unknown item yields null.
            _bookmarks.TryGetValue(item, out var id);
            return id;
        }
    }
}
