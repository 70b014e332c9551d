namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Direction a shape's light comes from.
    /// </summary>
    public enum LightingDirection
    {
        LightingTopLeft,
        LightingTop,
        LightingTopRight,
        LightingLeft,
        LightingNone,
        LightingRight,
        LightingBottomLeft,
        LightingBottom,
        LightingBottomRight,
    }
}
