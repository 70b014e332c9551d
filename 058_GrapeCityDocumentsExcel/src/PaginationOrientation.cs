namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Specifies the page orientation for page breaks.
    /// </summary>
    public enum PaginationOrientation
    {
        /// <summary>
        /// Horizontal orientation.
        /// </summary>
        Horizontal,
        /// <summary>
        /// Vertical orientation.
        /// </summary>
        Vertical
    }
}
