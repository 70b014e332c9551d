namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines a collection of fixed pages.
	/// </summary>
	public interface IFixedPagesCollection
	{
		/// <summary>
		/// Gets the page by index.
		/// </summary>
		/// <param name="pageIndex">Index of the page.</param>
		IPage this[int pageIndex] { get; }

		/// <summary>
		/// Gets the number of pages in the collection.
		/// </summary>
		int Count { get; }
	}
}
