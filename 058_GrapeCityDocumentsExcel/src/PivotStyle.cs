namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// A style of a pivot report item name in the sheet JSON: the pivot area (kept as its raw JSON)
    /// and the cell format.
    /// </summary>
    internal class PivotStyle
    {
        public string PivotArea { get; set; }

        public CellFormat3 Style { get; set; }
    }
}
