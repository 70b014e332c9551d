namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The segment a free-form node ends: a straight line or a Bezier curve.</summary>
    public enum SegmentType
    {
        Line = 0,
        Curve = 1,
    }
}
