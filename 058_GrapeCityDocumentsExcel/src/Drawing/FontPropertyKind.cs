namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Font properties a node sets itself (bit flags); the others come from its parent.
    /// </summary>
    [System.Flags]
    public enum FontPropertyKind
    {
        Size = 1,
        Bold = 2,
        Italic = 4,
        Strikethrough = 8,
        Subscript = 16,
        Superscript = 32,
        Underline = 64,
        ThemeFont = 128,
        Name = 256,
        Color = 512,
    }
}
