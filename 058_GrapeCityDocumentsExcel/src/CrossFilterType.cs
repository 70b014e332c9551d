namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Cross filtering of slicers.
    /// </summary>
    internal enum CrossFilterType
    {
        none,
    }
}
