namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Copy cell method
    /// </summary>
    internal enum FillOption
    {
        /// <summary>
        /// Copy cells
        /// </summary>
        CopyCells,

        /// <summary>
        /// Fill series
        /// </summary>
        FillSeries,

        /// <summary>
        /// Fill formatting only
        /// </summary>
        FillFormattingOnly,

        /// <summary>
        /// Fill without formatting
        /// </summary>
        FillWithoutFormatting,

        /// <summary>
        /// Clear values
        /// </summary>
        FlearValues,

        /// <summary>
        /// Fill with auto series
        /// </summary>
        Auto
    }
}
