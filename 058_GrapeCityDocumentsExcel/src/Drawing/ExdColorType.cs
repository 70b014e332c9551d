namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Colour kinds of an extended colour.
    /// </summary>
    internal enum ExdColorType
    {
        NoFill,
    }
}
