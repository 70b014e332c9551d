namespace GrapeCity.Spreadsheet.IO
{
    /// <summary>
    /// What an ExcelPackageReader reads: a whole workbook document, a shape put on the clipboard
    /// (its drawing part only) or a theme part.
    /// </summary>
    internal enum ExcelPackageFormat
    {
        SpreadsheetDocument,
        ClipboardInternalShape,
        Theme,
    }
}
