namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents a header band.
    /// </summary>
    public interface IHeaderBand : IBand
    {
        /// <summary>
        /// Gets a value indicating whether to repeat header band on all new pages.
        /// </summary>
        bool RepeatOnNewPage { get; }
    }
}
