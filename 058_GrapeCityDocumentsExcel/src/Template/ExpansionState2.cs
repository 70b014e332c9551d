namespace GrapeCity.Documents.Excel.Template
{
    /// <summary>
    /// How far a template cell has been expanded.
    /// </summary>
    public enum ExpansionState2
    {
        NotFilled,
        Expanding,
        Expanded,
        NotExpanded,
        Calculated,
        Filled,
    }
}
