using GrapeCity.QuaveRen.Extensibility.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing
{
    /// <summary>
    /// Represents a destination on a page.
    /// </summary>
    public interface IDestination
    {
        /// <summary>
        /// Gets the page number.
        /// </summary>
        int PageNumber { get; }

        /// <summary>
        /// Gets the area on the page.
        /// </summary>
        RectangleFEx Area { get; }
    }
}
