namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// These values are stored as a byte, so keep them fixed.
    /// </summary>
    internal enum PivotFormatAction : byte
    {
        Formatting=0,
        // No action given: the schema's default, formatting, which the writer leaves out.
        None=Formatting,
        Blank=1,
        DrillType=2,
        FormulaType=3
    }
}
