namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents content of a fixed page.
	/// </summary>
	public interface IFixedPageContent : IDocumentMapItem, ISectionRegion
	{
		/// <summary>
		/// Gets the pages.
		/// </summary>
		IItemCollection<IPage> Pages { get; }
	}
}
