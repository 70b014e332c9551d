namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Represents a link object.
    /// </summary>
    public interface ILinkItem : IBordered
    {
        /// <summary>
        /// Gets the link URI.
        /// </summary>
        string Link { get; }
        /// <summary>
        /// Gets the link text used in a tool tip.
        /// </summary>
        string Title { get; }
    }
}
