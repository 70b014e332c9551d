namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// What makes a cell non-empty for WorksheetDataExtensions.IsEmpty and the sheet's data enumerator: its value, its own
    /// formula (CellFormula: not a row/column formula's wrapper), any formula, or a value and either. The "And" names are the
    /// unions of the two names they spell.
    /// </summary>
    internal enum IncludeContents
    {
        Data = 1,
        CellFormula = 2,
        DataAndCellFormula = Data | CellFormula,
        Formula = 4,
        DataAndFormula = Data | Formula,
    }
}
