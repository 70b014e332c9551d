namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents a band element that can cotain a variable number of child report items (reportitems) inside. 
	/// </summary>
	public interface IFixedPage : IDataRegion
	{
		/// <summary>
		/// Gets the collection of fixed page content definitions.
		/// </summary>
		IItemCollection<IFixedPageContent> Contents { get; }

		/// <summary>
		/// Gets the style that belongs to the fixed page.
		/// </summary>
		IStyle GetStyle(int pageIndex);
	}
}
