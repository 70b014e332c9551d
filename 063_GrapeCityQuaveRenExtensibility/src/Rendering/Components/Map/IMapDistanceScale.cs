namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    /// <summary>
    /// Represents the distance scale of a Map for rendering.
    /// </summary>
    public interface IMapDistanceScale : IMapDockableSubItem
    {
        /// <summary>
        /// Colours and scale factor of the distance scale.
        /// </summary>
        GrapeCity.QuaveRen.Extensibility.Drawing.ColorEx ScaleColor { get; }
        GrapeCity.QuaveRen.Extensibility.Drawing.ColorEx ScaleBorderColor { get; }
        /// <summary>
        /// Factor applied to the distance scale.
        /// </summary>
        double ScaleFactor { get; }
    }
}
