namespace GrapeCity.Spreadsheet.Win
{
    internal static class DifferentialFormatExtensions
    {
        /// <summary>
        /// Sets the format (a table area's) to what the grid's style info holds: its fill, font,
        /// alignment and protection (SpreadWorkbook.ToStyleFormat).
        /// </summary>
        internal static void CopyFrom(this DifferentialFormat format, BaseStyleInfo styleInfo, Workbook workbook)
        {
            var source = SpreadWorkbook.ToStyleFormat(styleInfo);
            format.Fill = source.Fill;
            format.Font = source.Font;
            format.Alignment = source.Alignment;
            format.Protection = source.Protection;
        }
    }
}
