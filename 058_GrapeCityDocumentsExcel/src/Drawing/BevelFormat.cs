namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Preset bevel kinds of a shape's 3-D format.
    /// </summary>
    public enum BevelFormat
    {
        BevelNone,
        BevelRelaxedInset,
        BevelCircle,
        BevelSlope,
        BevelCross,
        BevelAngle,
        BevelSoftRound,
        BevelConvex,
        BevelCoolSlant,
        BevelDivot,
        BevelRiblet,
        BevelHardEdge,
        BevelArtDeco,
    }
}
