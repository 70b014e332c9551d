namespace GrapeCity.QuaveRen.Extensibility.Printing
{
    /// <summary>
    /// Provides values for capability how pages are scaled on print.
    /// </summary>
    public enum PageScaling
    {
        /// <summary>
        /// No scaling is applied.
        /// </summary>
        None,

        /// <summary>
        /// Two-up printout in duplex mode where each page is scaled 50% is applied.
        /// </summary>
        Booklet,

        /// <summary>
        /// The pages is scaled to exactly fit the printable page area (e.g. the proportions of paper size and page size can be changed).
        /// </summary>
        FitToPrintableArea,

        /// <summary>
        /// The pages is scaled down to fit the printable page area.
        /// </summary>
        ShrinkToPrintableArea,
        /// <summary>
        /// Several pages per report page is applied.
        /// </summary>
        MultiplePages
    }
}
