namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Vertical anchoring of drawing text.
    /// </summary>
    public enum VerticalAnchor
    {
        AnchorTop,
        AnchorBottom,
        AnchorMiddle,
    }
}
