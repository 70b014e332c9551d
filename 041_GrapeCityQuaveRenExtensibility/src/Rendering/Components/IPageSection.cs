using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Encapsulates the behavior of a PageSection in a fixed page list.
    /// </summary>
    public interface IPageSection : IReportItemContainer
    {
        /// <summary>
        /// Gets a value indicating whether to print on first page.
        /// </summary>
        bool PrintOnFirstPage { get; }
        /// <summary>
        /// Gets a value indicating the height of the page section.
        /// </summary>
        Length Height { get; }
        /// <summary>
        /// Gets a value indicating whether to print on last page.
        /// </summary>
        bool PrintOnLastPage { get; }
        /// <summary>
        /// Gets the style to be applied to the segment.
        /// </summary>
        IStyle Style { get; }
        /// <summary>
        /// Gets a reportt associated with the page section.
        /// </summary>
        IReport Parent { get; }
    }
}
