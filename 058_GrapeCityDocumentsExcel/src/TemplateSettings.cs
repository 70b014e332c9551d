/// <summary>
/// Workbook settings kept for templates (IWorkbook2.TemplateSettingsValue; global namespace, as
/// IWorkbook2 names it). Members as the callers use them.
/// </summary>
internal class TemplateSettings
{
    /// <summary>
    /// Whether tables show their header rows (WorkbookOptions2 reads and writes it).
    /// Starts true: tables show their headers unless told otherwise (TO VERIFY against a saved template).
    /// </summary>
    public bool ShowTableHeaders { get; set; } = true;

    /// <summary>
    /// Read by WorkbookDocument as Workbook3.IsReadOnlyBook (its explicit member was named `ks`, the
    /// one bool of Workbook3 it left unimplemented). Nothing sets it yet, so a workbook is not
    /// read-only; TO VERIFY for the books of external links.
    /// </summary>
    public bool b { get; set; }

    /// <summary>Set on a throw-away clone (JsonSheetPrinter's print workbook).</summary>
    public bool IsTemporary { get; set; }
}
