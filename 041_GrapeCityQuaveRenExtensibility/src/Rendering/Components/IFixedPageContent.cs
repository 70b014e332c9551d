namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents content of fixed page.
    /// </summary>
    public interface IFixedPageContent : IDocumentMapItem
    {
        /// <summary>
        /// Gets fixed page content pages.
        /// </summary>
        IItemCollection<IPage> Pages { get; }
    }
}
