namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Kinds of path segments of a shape's outline.
    /// </summary>
    public enum PathCommandKind
    {
        MoveTo,
        ArcTo,
        LnTo,
        Close,
        CubicBezTo,
        QuadBezTo,
    }
}
