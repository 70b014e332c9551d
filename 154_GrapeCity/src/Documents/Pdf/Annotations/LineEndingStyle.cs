namespace GrapeCity.Documents.Pdf.Annotations
{
    /// <summary>
    /// Line ending shapes of line and polyline annotations (the names of the LE entry).
    /// </summary>
    internal enum LineEndingStyle
    {
        None,
        Square,
        Circle,
        Diamond,
        OpenArrow,
        ClosedArrow,
        Butt,
        ROpenArrow,
        RClosedArrow,
        Slash
    }
}
