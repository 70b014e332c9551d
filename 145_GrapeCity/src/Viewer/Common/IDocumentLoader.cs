namespace GrapeCity.Viewer.Common
{
    /// <summary>
    /// Represents the abstraction of loaded document stream.
    /// </summary>
    public interface IDocumentLoader
    {
        /// <summary>
        /// Loads object from file or from stream.
        /// </summary>
        void Load(ILoadableFromFileAndStream obj);

        /// <summary>
        /// Gets document format type.
        /// </summary>
        DocumentFormat DocumentFormat { get; }
    }
}
