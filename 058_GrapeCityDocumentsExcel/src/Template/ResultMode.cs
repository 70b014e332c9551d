namespace GrapeCity.Documents.Excel.Template
{
    /// <summary>
    /// How a template cell repeats its data.
    /// </summary>
    internal enum ResultMode
    {
        Normal,
        Repeat,
        List,
        Merge,
    }
}
