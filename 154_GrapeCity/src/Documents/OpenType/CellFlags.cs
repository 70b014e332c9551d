namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Layout marks of a recognised text token (TextToken.Style).
    /// </summary>
    [System.Flags]
    internal enum CellFlags
    {
        None = 0,
        Attached = 1,
        LineBreakBefore = 2,
        b = 4
    }
}
