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
        System.Drawing.Color ScaleColor { get; }
        System.Drawing.Color ScaleBorderColor { get; }
        /// <summary>
        /// Factor applied to the distance scale.
        /// </summary>
        double ScaleFactor { get; }
    }
}
