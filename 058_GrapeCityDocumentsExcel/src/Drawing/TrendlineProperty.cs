namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Trendline properties a node sets itself (bit flags).
    /// </summary>
    [System.Flags]
    internal enum TrendlineProperty
    {
        Backward = 1,
        DisplayEquation = 2,
        DisplayRSquared = 4,
        Forward = 8,
        Intercept = 16,
        InterceptIsAuto = 32,
        Name = 64,
        NameIsAuto = 128,
        Order = 256,
        Period = 512,
        Type = 1024,
    }
}
