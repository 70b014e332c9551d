using System;
using System.Windows;

namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// Struct containing information for bookmark reports
    /// </summary>
    public struct Bookmark
    {
        /// <summary>
        /// Empty bookmark.
        /// </summary>
        public static readonly Bookmark Empty;

        /// <summary>
        /// Bookmark value
        /// </summary>
        private readonly string _name;
        /// <summary>
        /// Page Index of the bookmarked item
        /// </summary>
        public readonly int PageIndex;

        /// <summary>
        /// Bound of the bookmarked item
        /// </summary>
        public readonly Rect Area;

        /// <summary>
        /// Bookmark name.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets whether the bookmark is uninitialized.
        /// </summary>
        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(Name); }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="pageIndex">PageIndex</param>
        public Bookmark(string name, int pageIndex) : this(name, pageIndex, Rect.Empty)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="pageIndex">PageIndex</param>
        /// <param name="area">Area</param>
        public Bookmark(string name, int pageIndex, Rect area)
        {
            _name = name;
            PageIndex = pageIndex;
            Area = area;
        }

        public override int GetHashCode()
        {
            // A null name hashes the same as an empty one; that agrees with Equals, which treats
            // null and empty as different, since equal values still get equal hashes.
            return (_name ?? string.Empty).GetHashCode() ^ PageIndex ^ Area.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Bookmark))
                return false;
            var other = (Bookmark)obj;
            // Names are compared by ordinal string equality, so case matters.
            return (_name == other._name && PageIndex == other.PageIndex && Area.Equals(other.Area));
        }

        public static bool operator ==(Bookmark a, Bookmark b)
        {
            // Both operands are boxed separately, so ReferenceEquals is always false here and
            // equality always comes from Equals.
            if (ReferenceEquals(a, b))
                return true;

            return a.Equals(b);
        }

        public static bool operator !=(Bookmark a, Bookmark b)
        {
            return !(a == b);
        }
    }
}
