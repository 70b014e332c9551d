namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Specifies the page orientation for a worksheet.
    /// </summary>
    public enum PageOrientation
    {
        /// <summary>
        /// Portrait orientation.
        /// </summary>
        Portrait,
        /// <summary>
        /// Landscape orientation.
        /// </summary>
        Landscape
    }
}
