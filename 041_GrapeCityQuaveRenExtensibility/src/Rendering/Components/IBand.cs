namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Encapsulates common functionality for a Band type ReportItem.
    /// </summary>
    public interface IBand : IReportItem, IReportItemContainer
    {
        /// <summary>
        /// Gets a value indicating whether the band can expand vertically to fit its contents.
        /// </summary>
        bool CanGrow { get; }
        /// <summary>
        /// Gets a value indicating whether the band can shrink vertically to fit its contents.
        /// </summary>
        bool CanShrink { get; }
        /// <summary>
        /// Gets a value indicating whether all small page splits and column breaks should be moved in to the same page or column.
        /// </summary>
        bool KeepTogether { get; }
        /// <summary>
        /// Gets a value indicating whether the PageBreak should occur at the start of the band.
        /// </summary>
        bool PageBreakAtStart { get; }
        /// <summary>
        /// Gets a value indicating whether the PageBreak should occur at the end of the band.
        /// </summary>
        bool PageBreakAtEnd { get; }
    }
}
