namespace GrapeCity.DataVisualization.Options
{
  /// <summary>
  /// Represents the configuration of the Parallel plot.
  /// </summary>
  public interface IParallelConfigOption : IOption
  {
    /// <summary>
    /// Parallel axis settings.
    /// </summary>
    IParallelAxisOption axis { get; set; }
  }
}
