namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// How a stored colour is given (RGB, theme, index, automatic).
    /// </summary>
    internal enum ColorDataKind
    {
        None,
        RGB,
        Auto,
        Theme,
        Index,
    }
}
