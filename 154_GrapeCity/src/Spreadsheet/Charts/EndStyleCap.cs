namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    ///  Specifies the cap.
    /// </summary>
    public enum EndStyleCap
    {
        /// <summary>
        /// Specifies the cap type.
        /// </summary>
        Cap,
        /// <summary>
        /// Specifies the no cap type.
        /// </summary>
        NoCap,
        /// <summary>
        /// The error bars of a series differ in their end style.
        /// </summary>
        Undefine,
    }
}
