namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>The regression a trendline draws (c:trendlineType: exp, linear, log, movingAvg, poly, power).</summary>
    public enum TrendlineType
    {
        Exponential,
        Linear,
        Logarithmic,
        MovingAverage,
        Polynomial,
        Power,
    }
}
