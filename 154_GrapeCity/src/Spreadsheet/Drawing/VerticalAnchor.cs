namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>Where text sits vertically in a shape; numbered as <see cref="GrapeCity.Spreadsheet.VerticalAlignment"/>, which the text body stores.</summary>
    public enum VerticalAnchor : byte
    {
        Top = 0,
        Middle = 1,
        Bottom = 2,
        Justify = 3,
        Distributed = 4,
    }
}
