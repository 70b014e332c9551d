namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The range tags of a sheet's cells, whole rows and whole columns, gathered once for both the
    /// sheet data writer and the style table writer.
    /// </summary>
    internal class SheetRanges2
    {
        public RunList<string> Cells { get; set; }

        public RunList<string> Rows { get; set; }

        public RunList<string> Columns { get; set; }
    }
}
