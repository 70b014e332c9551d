namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents a footer band.
    /// </summary>
    public interface IFooterBand : IBand
    {
        /// <summary>
        /// Gets a value indicating whether to repeat the footer band on a new paegs.
        /// </summary>
        bool RepeatOnNewPage { get; }
        /// <summary>
        /// Gets a value indicating whether the footer band is printed at the bottom of the page.
        /// </summary>
        bool PrintAtBottom { get; }
    }
}
