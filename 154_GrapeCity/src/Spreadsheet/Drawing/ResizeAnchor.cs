namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// The handle of a selected drawing object that a resize drags: a corner or the middle of a side.
    /// </summary>
    public enum ResizeAnchor
    {
        None,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        BottomLeft,
        Left
    }
}
