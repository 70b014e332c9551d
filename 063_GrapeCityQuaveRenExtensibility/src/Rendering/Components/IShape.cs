using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents a Shape for rendering.
    /// </summary>
    public interface IShape : IReportItem
    {
        #region public
        #region properties
        /// <summary>
        /// Corner radii for the shape; each corner is its own Length, next to a Default.
        /// </summary>
        IRoundingRadius RoundingRadius { get; }
        /// <summary>
        /// ShapeStyle
        /// </summary>
        ShapeStyle ShapeStyle { get; }
        #endregion
        #endregion
    }
}
