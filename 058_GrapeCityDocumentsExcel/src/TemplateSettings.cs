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
    /// Read by WorkbookDocument as Workbook3.ks (a member Workbook3 does not declare yet); its meaning
    /// is not clear from that single caller, so it keeps the caller's name. Nothing sets it yet.
    /// </summary>
    public bool b { get; set; }
}
