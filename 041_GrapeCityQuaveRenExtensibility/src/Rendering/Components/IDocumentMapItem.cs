namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Provides methods to interact with document creation.
    /// </summary>
    public interface IDocumentMapItem
    {
        /// <summary>
        /// Gets the Document map label for this item.
        /// </summary>
        string Label { get; }
    }
}
