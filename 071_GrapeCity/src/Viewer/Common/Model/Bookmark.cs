namespace GrapeCity.Viewer.Common.Model
{
	/// <summary>
	/// Represents position of bookmark inside report document
	/// </summary>
	public struct Bookmark
	{
		/// <summary>
		/// An empty bookmark, bookmark with an <c>null</c> <see cref="Name"/>.
		/// </summary>
		public static readonly Bookmark Empty;

		private readonly string _name;

		/// <summary>
		/// Gets the name of the bookmark.
		/// </summary>
		public string Name => _name;

		/// <summary>
		/// Specifies the page where bookmark can be found
		/// </summary>
		public readonly int PageIndex;
		/// <summary>
		/// Specifies the area of the bookmark
		/// </summary>
		public readonly Rect Area;

		/// <summary>
		/// Indicates whether this is an Empty bookmark.
		/// </summary>
		public bool IsEmpty => string.IsNullOrEmpty(Name);

		/// <summary>
		/// Creates a bookmark at the specified page
		/// </summary>
		/// <param name="name">The name of the bookmark</param>
		/// <param name="pageIndex">Index of the page where bookmark located</param>
		public Bookmark(string name, int pageIndex) : this(name, pageIndex, Rect.Empty)
		{
		}

		/// <summary>
		/// Creates a new instance of a bookmark
		/// </summary>
		/// <param name="name">The name of the bookmark</param>
		/// <param name="pageIndex">Index of the page where bookmark located</param>
		/// <param name="area">Area of the page where bookmark should focus</param>
		public Bookmark(string name, int pageIndex, Rect area)
		{
			_name = name;
			PageIndex = pageIndex;
			Area = area;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// A null name hashes like an empty name, which stays consistent with Equals because
			// equal names give equal hashes.
			return (_name ?? string.Empty).GetHashCode() ^ PageIndex ^ Area.GetHashCode();
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			if (!(obj is Bookmark)) return false;
			var that = (Bookmark) obj;
			// Name comparison is ordinal, so a null name and an empty name are not equal here,
			// though IsEmpty is true for both.
			return this._name == that._name && this.PageIndex == that.PageIndex && this.Area.Equals(that.Area);
		}

		/// <summary>
		/// Tests whether two bookmarks are the same.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static bool operator ==(Bookmark a, Bookmark b)
		{
			// Bookmark is a struct, so both arguments are boxed separately and this check is never
			// true; equality always comes from Equals.
			if (ReferenceEquals(a, b)) return true;
			return a.Equals(b);
		}

		/// <summary>
		/// Tests whether two bookmarks are not the same.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static bool operator !=(Bookmark a, Bookmark b)
		{
			return !(a == b);
		}
	}
}
