namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
    /// <summary>
    /// Represents a series marker.
    /// </summary>
    public interface IMarker 
    {
        /// <summary>
        /// Type of marker.
        /// </summary>
        MarkerType Type { get; }

        /// <summary>
        /// Style of marker.
        /// </summary>
        IStyle Style { get; }

        /// <summary>
        /// Size of marker.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length Size { get; }
    }
}
