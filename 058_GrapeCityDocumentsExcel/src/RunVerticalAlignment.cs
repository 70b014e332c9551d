namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Vertical alignment of a rich text run.
    /// </summary>
    internal enum RunVerticalAlignment
    {
        baseline,
    }
}
