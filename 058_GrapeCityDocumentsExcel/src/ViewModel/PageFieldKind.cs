namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Fields a header or footer may show (page number, date, ...).
    /// </summary>
    internal enum PageFieldKind
    {
        None,
        PageNumber,
        Date,
        Time,
        PageCount,
        CurrentOfTotal,
        TwoDimensionPageNumber,
        DateTime,
    }
}
