using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Web.Models
{
    /// <summary>
    /// Represents the result of bookmarks infomation.
    /// </summary>
    public class GetBookmarksResult : RetValueBase
    {
        /// <summary>
        /// Represents the level of the first child.
        /// </summary>
        public int FromChild { get; set; }
        /// <summary>
        /// Represents total count of this bookmarks level.
        /// </summary>
        public int ChildrenCount { get; set; }
        /// <summary>
        /// Represents the collection of bookmarks.
        /// </summary>
        public List<BookmarkResult> Bookmarks { get; set; }
    }
}
