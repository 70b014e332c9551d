namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>A value axis scale: linear, or logarithmic (c:logBase).</summary>
    public enum ScaleType
    {
        Linear,
        Logarithmic,
    }
}
