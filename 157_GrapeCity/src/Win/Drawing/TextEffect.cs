namespace GrapeCity.Win.Drawing
{
    /// <summary>
    /// The 3D look of drawn text (TextFormat.TextEffect; TextRender's emphasis effect draws None flat and the others with
    /// light and shadow copies); written from those callers.
    /// </summary>
    internal enum TextEffect
    {
        None,
        Raised,
        Depressed,
        Embossed,
        Engraved,
    }
}
