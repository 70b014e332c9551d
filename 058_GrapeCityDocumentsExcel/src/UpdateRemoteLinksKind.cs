namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Whether remote links update when the workbook opens.
    /// </summary>
    internal enum UpdateRemoteLinksKind
    {
        Prompt,
    }
}
