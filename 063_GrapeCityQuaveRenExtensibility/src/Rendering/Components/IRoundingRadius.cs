using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents the elements of RoundingRadius for rendering.
    /// </summary>
    public interface IRoundingRadius
    {
        /// <summary>
        /// Default.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length Default { get; }

        /// <summary>
        /// TopLeft.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length TopLeft { get; }

        /// <summary>
        /// TopRight.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length TopRight { get; }

        /// <summary>
        /// BottomLeft
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length BottomLeft { get; }

        /// <summary>
        /// BottomRight.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length BottomRight { get; }
    }
}
