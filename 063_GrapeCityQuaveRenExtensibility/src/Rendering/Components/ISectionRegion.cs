namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents a section itenm for rendering.
    /// </summary>
    public interface ISectionRegion
    {
        /// <summary>
        /// Flag that marks this region as starting a new section.
        /// </summary>
        bool NewSection { get; }
    }
}
