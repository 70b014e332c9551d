namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Changes reported for shapes.
    /// </summary>
    public enum ShapeChangeKind
    {
        Hidden,
        UnHidden,
        Insert,
        Delete,
    }
}
