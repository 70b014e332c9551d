namespace GrapeCity.Spreadsheet.IO
{
    /// <summary>
    /// The format Workbook.SaveAs writes. OpenXMLWorkbook (xlsx) is the default of SaveAs and of a new
    /// workbook; the macro-enabled kind (xlsm) takes the same package writer; CSV writes the used range of
    /// one sheet, Html one sheet, PDF the exported sheets.
    /// </summary>
    public enum FileFormat
    {
        OpenXMLWorkbook = 0,
        OpenXMLWorkbookMacroEnabled = 1,
        CSV = 2,
        Html = 3,
        PDF = 4,
    }
}
