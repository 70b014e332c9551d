namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// Shape drawn where two stroked segments meet.
    /// </summary>
    internal enum PenLineJoin
    {
        Bevel,
        Miter,
        Round
    }
}
