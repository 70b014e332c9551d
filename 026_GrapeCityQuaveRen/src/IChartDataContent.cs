/// <summary>
///  Stores data to build the chart.
/// </summary>
public interface IChartDataContent
{
    /// <summary>
    /// Gets plot data.
    /// </summary>
    /// <value>
    /// Data within.
    /// </value>
    object Data { get; }
}
