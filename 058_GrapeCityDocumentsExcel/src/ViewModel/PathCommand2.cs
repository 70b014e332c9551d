namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Kinds of path segments a drawn outline is made of.
    /// </summary>
    internal enum PathCommand2
    {
        MoveTo,
        LnTo,
        Close,
        ArcTo,
        CubicBezTo,
        QuadBezTo,
    }
}
