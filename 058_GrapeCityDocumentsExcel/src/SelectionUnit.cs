namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The unit the selection is made of.
    /// </summary>
    internal enum SelectionUnit
    {
        Cell,
    }
}
