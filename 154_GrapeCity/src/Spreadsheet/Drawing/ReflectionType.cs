namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>A reflection preset of the shape format API (Type1..Type9; None: no reflection).</summary>
    public enum ReflectionType
    {
        None = 0,
        Type1 = 1,
        Type2 = 2,
        Type3 = 3,
        Type4 = 4,
        Type5 = 5,
        Type6 = 6,
        Type7 = 7,
        Type8 = 8,
        Type9 = 9,
    }
}
