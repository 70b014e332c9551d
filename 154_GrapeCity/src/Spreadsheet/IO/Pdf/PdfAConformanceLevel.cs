namespace GrapeCity.Spreadsheet.IO.Pdf
{
    /// <summary>
    /// None is 0 and the default. Level 1 has only A and B members, while levels 2 and 3 also have
    /// U.
    /// </summary>
    public enum PdfAConformanceLevel
    {
        /// <summary>
        /// Not defined.
        /// </summary>
        None,
        /// <summary>
        /// Level A, level 1.
        /// </summary>
        PdfA1a,
        /// <summary>
        /// Level B, level 1.
        /// </summary>
        PdfA1b,

        /// <summary>
        /// Level A, level 2.
        /// </summary>
        PdfA2a,
        /// <summary>
        /// Level B, level 2.
        /// </summary>
        PdfA2b,
        /// <summary>
        /// Level U, level 2.
        /// </summary>
        PdfA2u,

        /// <summary>
        /// Level A, level 3.
        /// </summary>
        PdfA3a,
        /// <summary>
        /// Level B, level 3.
        /// </summary>
        PdfA3b,
        /// <summary>
        /// Level U, level 3.
        /// </summary>
        PdfA3u,
    }
}
