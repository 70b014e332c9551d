namespace GrapeCity.QuaveRen.Extensibility.Printing
{
    /// <summary>
    /// Specifies the placement of report pages when multiple pages are printed on a single sheet of paper.
    /// </summary>
    public enum PageOrder
    {
        /// <summary>
        /// The pages are placed in a horizontal line.
        /// </summary>
        Horizontal,

        /// <summary>
        /// The pages are placed in a reversed horizontal line.
        /// </summary>
        HorizontalReversed,

        /// <summary>
        /// The pages are placed in a vertical line.
        /// </summary>
        Vertical,

        /// <summary>
        /// The pages are placed in a reversed vertical line.
        /// </summary>
        VerticalReversed
    }
}
