namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// Gets or sets the scanning direction for bar codes.
    /// </summary>
    public enum BarCodeDirection
    {
        /// <summary>
        /// Left to right
        /// </summary>
        LeftToRight,
        /// <summary>
        /// Right to left
        /// </summary>
        RightToLeft,
        /// <summary>
        /// Top to bottom
        /// </summary>
        TopToBottom,
        /// <summary>
        /// Bottom to top
        /// </summary>
        BottomToTop,
    }
}
