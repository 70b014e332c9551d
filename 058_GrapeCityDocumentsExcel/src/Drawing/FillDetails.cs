namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// How many colours a gradient fill blends.
    /// </summary>
    public enum FillDetails
    {
        OneColor,
        TwoColors,
        PresetColors,
        ColorNone,
        MultiColor,
    }
}
