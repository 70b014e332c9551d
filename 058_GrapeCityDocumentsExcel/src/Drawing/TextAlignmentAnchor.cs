namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Horizontal alignment of drawing text.
    /// </summary>
    public enum TextAlignmentAnchor
    {
        Left,
        Mixed,
        Center,
        Right,
        Distribute,
        Justify,
    }
}
