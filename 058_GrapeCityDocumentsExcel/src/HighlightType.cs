namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Specified the visual appearance of the annotation.
    /// </summary>
    internal enum HighlightType
    {
        /// <summary>
        /// The member names are lower case.
        /// </summary>
        circle,
        dogear,
        icon
    }
}
