namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Specifies the type of a worksheet.
    /// </summary>
    public enum SheetType
    {
        /// <summary>
        /// A standard Excel worksheet.
        /// </summary>
        Worksheet = 0,
        /// <summary>
        /// A chart worksheet. By default, the spreadjs designer supports only the worksheet type.
        /// </summary>
        Chart = 1
    }
}
