namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Passes a licence notice text (evaluation watermark, licence exceptions) through before it
    /// is shown. Written from its callers (Workbook, WorkbookDocument, CellRange, HtmlSheetExporter); the
    /// code base holds no further processing for these texts, so the text looked up in the
    /// resources is returned as it is.
    /// </summary>
    internal static class ResourceFormatter
    {
        public static string Format(string text) => text;
    }
}
