namespace GrapeCity.DataVisualization.Options
{
  /// <summary>
  /// Represents set element config. 
  /// </summary>
  public interface IParallelPlotConfigOption : IPlotConfigOption, IOption
  {
    /// <summary>
    /// Represents the configuration of the Parallel plot.
    /// </summary>
    IParallelOption parallel { get; set; }
  }
}
