namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>A soft edge preset of the shape format API (Type1..Type6; None: no soft edge).</summary>
    public enum SoftEdgeType
    {
        None = 0,
        Type1 = 1,
        Type2 = 2,
        Type3 = 3,
        Type4 = 4,
        Type5 = 5,
        Type6 = 6,
    }
}
