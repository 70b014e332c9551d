namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Encapsulates the behaviour of a Rectangle item.
    /// </summary>
    public interface IRectangle : IShape, IReportItem, IReportItemContainer
    {
        /// <summary>
        /// Gets a value indicating whether to break the page before a Rectangle.
        /// </summary>
        bool PageBreakAtStart { get; }
        /// <summary>
        /// Gets a value indicating whether to break the page after a Rectangle.
        /// </summary>
        bool PageBreakAtEnd { get; }
    }
}
