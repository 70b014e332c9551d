namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC
{
	/// <summary>
	/// Resolves table-of-contents bookmarks to the page numbers they were laid out on.
	/// </summary>
	public interface IBookmarkService
	{
		/// <summary>
		/// Page number of the bookmark, or null when it is not found.
		/// </summary>
		int? ResolvePageNumber(string bookmark);
	}
}
