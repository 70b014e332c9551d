using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Represents section of layout.
    /// </summary>
    public interface IContentRange
    {
        /// <summary>
        /// Report item that contains section of content.
        /// </summary>
        IReportItem Owner { get; }
    }
}
