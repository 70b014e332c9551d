namespace GrapeCity.Documents.Excel.PDF
{
    /// <summary>
    /// PDF annotation flags.
    /// </summary>
    [System.Flags]
    internal enum AnnotationFlags
    {
        Print = 1,
        NoView = 2,
        Hidden = 4,
    }
}
