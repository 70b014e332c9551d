/*
 * Gives copied bookmarks temporary names that carry a process-wide marker, and later turns those
 * names back into readable names that do not clash. CopyBookmark names each copy as base name +
 * copyMarker + a GUID + '_' + a running counter. IsCopyName recognizes such names.
 * ResolveBookmarkCopies groups the marked bookmarks by base name, orders each group by counter and
 * renames every member. The marker and the counter are static, so all callers in the process share
 * them, and only copies made with this process's GUID are recognized.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Core
{
	internal static class BookmarkCopies
    {
        #region Variables
        const char Separator = '_';
        static string copyMarker;

        /// <summary>
        /// Built once, on first use, from copyMarker, which the static constructor has already set.
        /// The GUID makes the marker differ from one process run to the next.
        /// </summary>
        static string UniqueMarker
        {
            get
            {
                if (uniqueMarker == null)
                {
                    uniqueMarker = $"{copyMarker}{Guid.NewGuid()}{Separator}";
                }

                return uniqueMarker;
            }
        }

        static string uniqueMarker;
        static long copyCounter;

        #endregion

        #region Fix Dup Bookmarks

        static BookmarkCopies()
        {
            copyMarker = $"{Separator}gc{Separator}copy{Separator}";
        }

        public static void ResolveBookmarkCopies(GrapeCity.Documents.Word.Body body,
            bool isFinal)
        {
            var groups = body.BookmarksByName
                .Where(pair => pair.Value.Name.Contains(UniqueMarker))
                .Select(pair => pair.Value)
                .GroupBy(bookmark => bookmark.Name.Substring(0, bookmark.Name.IndexOf(UniqueMarker)));

            if (!groups.Any())
            {
                return;
            }

            foreach (var grp in groups)
            {
                // Sorts by the number after the last '_', which is the copyCounter value, so
                // renaming follows creation order. A base name that itself contains '_' or digits
                // does not disturb this, because the counter always comes last.
                var bookmarks = grp
                      .OrderBy(bookmark => int.Parse(bookmark.Name.Substring(bookmark.Name.LastIndexOf('_') + 1)))
                      .ToList();

                var count = bookmarks.Count();

                for (var i = 0; i != count; i++)
                {
                    var bk = bookmarks[i];

                    var bookmarkName = bk.Name.Substring(0, bk.Name.IndexOf(UniqueMarker));

                    // A lone copy takes back its base name when no bookmark holds that name.
                    // Otherwise each copy gets the base name + copyMarker + its position, for
                    // example "Intro_gc_copy_0" and "Intro_gc_copy_1".
                    if (count == 1 &&
                        !body.BookmarksByName
                            .ContainsKey(bookmarkName))
                    {
                        bk.Name = bookmarkName;
                    }
                    else
                    {
                        bk.Name = MakeUniqueName(body, bookmarkName, i);
                    }
                }
            }
        }

        public static GrapeCity.Documents.Word.Bookmark CopyBookmark(
            GrapeCity.Documents.Word.Body body,
            GrapeCity.Documents.Word.Bookmark bookmark)
        {
            return bookmark.CopyWithName(body, MakeCopyName(bookmark));
        }

        public static bool IsCopyName(string name)
        {
            return name.Contains(UniqueMarker);
        }

        static string MakeUniqueName(
            GrapeCity.Documents.Word.Body body,
            string baseName,
            int index)
        {

            var bookmarkName = $"{baseName}{copyMarker}{index}";

            // When the name is taken, this appends '_' and counts up from 1 ("Intro_gc_copy_0_1",
            // then "Intro_gc_copy_0_2", and so on) until the body has no bookmark of that name.
            if (body.BookmarksByName
                .ContainsKey(bookmarkName))
            {
                index = 0;

                var name =
                    $"{bookmarkName}{Separator}";

                do
                {
                    index++;
                    bookmarkName = $"{name}{index}";
                } while (body.BookmarksByName
                        .ContainsKey(bookmarkName));
            }

            return bookmarkName;
        }

        static string MakeCopyName(
            GrapeCity.Documents.Word.Bookmark bookmark)
        {

            var name = GetCopyPrefix(bookmark.Name);

            // The counter increases on every copy and is never reset, so two copies of one
            // bookmark never share a suffix.
            return $"{name}{copyCounter++}";
        }

        /// <summary>
        /// Strips any marker that is already present, so copying a copy yields one marker, not two:
        /// "Intro" + marker + "3" becomes "Intro" + marker.
        /// </summary>
        static string GetCopyPrefix(string name)
        {
            var index = name.IndexOf(UniqueMarker);
            if (index != -1)
            {
                name = name.Substring(0, index);
            }

            return name + UniqueMarker;
        }

        #endregion
    }
}
