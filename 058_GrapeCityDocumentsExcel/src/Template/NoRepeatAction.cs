namespace GrapeCity.Documents.Excel.Template
{
    /// <summary>
    /// What a template does with a block whose data has no rows to repeat.
    /// </summary>
    public enum NoRepeatAction
    {
        None,
        ClearCells,
        DeleteRows,
        DeleteColumns,
        DeleteBoth,
    }
}
